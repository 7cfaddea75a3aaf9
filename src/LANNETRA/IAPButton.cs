/*
 * Shows the remove-ads purchase button in the shop while ads are not yet removed. If the shop
 * opens before IAPService is initialized, shouldShow remembers the request and the
 * ServiceInitialized handler fades the button in later. A successful purchase restore hides it.
 * Listeners are attached once, the first time the object is enabled.
 */
namespace LANNETRA
{
    using MobileNativeDialogs;

    using UnityEngine;
    using UnityEngine.UI;
    using Welsaro.Core;

    [RequireComponent(typeof(Button))]
    public class IAPButton : GlowButton
    {
        /// <summary>
        /// A pending show request from the shop state, cleared when it is served or when the menu
        /// leaves the shop.
        /// </summary>
        private bool shouldShow;

        /// <summary>
        /// Guards OnEnable, which runs again each time a fade reactivates the GameObject; without
        /// it the handlers would be subscribed once per activation.
        /// </summary>
        private bool initialized;

        #region Glow Button

        protected override void OnMenuStateChangedHandler(object stateObject)
        {
            var state = (MenuState)(int)stateObject;
            if (state == MenuState.Shop && !IAPService.AdsRemoved)
            {
                if (IAPService.IsServiceInitialized())
                {
                    this.FadeIn();
                }
                else
                {
                    this.shouldShow = true;
                }
            }
            else
            {
                this.FadeOut(state == MenuState.NotInit, true);
                this.shouldShow = false;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            IAPService.PurchasesRestored -= IAPService_PurchasesRestored;
            IAPService.ServiceInitialized -= this.IAPService_ServiceInitialized;
        }

        /// <summary>
        /// OnEnable runs before Start, so the listeners exist from the first activation on.
        /// </summary>
        void OnEnable()
        {
            // Only when the IAP button is activated
            if (!this.initialized)
            {
                IAPService.PurchasesRestored += IAPService_PurchasesRestored;

				// NOTE: Check if the service has been already started
                if (!IAPService.IsServiceInitialized())
                {
					IAPService.ServiceInitialized += this.IAPService_ServiceInitialized;
                }

				this.initialized = true;
            }
        }

        /// <summary>
        /// Unsubscribes only on success, so the handler keeps listening after a failed
        /// initialization.
        /// </summary>
        private void IAPService_ServiceInitialized(bool success)
        {
            if(success)
            {
                IAPService.ServiceInitialized -= this.IAPService_ServiceInitialized;

                if (!IAPService.AdsRemoved && this.shouldShow)
                {
                    this.FadeIn();
                    this.shouldShow = false;
                }
            }
        }

        private void IAPService_PurchasesRestored(bool success)
        {
            if(success)
            {
                IAPService.PurchasesRestored -= IAPService_PurchasesRestored;
                // Fades out with animation once purchases are restored; the listener is dropped
                // first, so this happens only once.
                this.FadeOut(false, true);
            }
        }
        #endregion

        #region Unity Engine

        protected override void Start()
        {
            base.Start();

            if (this.Button != null)
            {
                this.Button.onClick.AddListener(this.OnClicked);
            }
        }
        #endregion

        #region Unity Button

		private void OnClicked()
        {
			// The purchase is requested even when the service is not ready; the alert then tells
			// the player that the store has no products yet.
			IAPService.BuyRemoveAds();

            if (!IAPService.IsServiceInitialized())
            {
                MobileNative.Alert("Apple Platform Error", "IAP not ready, store has not provided products yet", "Close");
            }
        }
        #endregion
    }

}
