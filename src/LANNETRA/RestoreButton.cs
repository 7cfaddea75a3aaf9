/*
 * Shows a restore-purchases button in the shop while ads are not removed, following the same
 * pattern as IAPButton. A shouldShow flag defers the fade-in until IAPService reports a successful
 * initialization. Listeners are attached once, on first enable, and a successful restore fades the
 * button out. A click asks IAPService to restore and alerts the player when the store is not
 * ready.
 */
namespace LANNETRA
{
    using MobileNativeDialogs;

    using UnityEngine;
    using UnityEngine.UI;
    using Welsaro.Core;

    [RequireComponent(typeof(Button))]
    public class RestoreButton : GlowButton
    {
        /// <summary>
        /// Set when the shop opens before IAP initialization; cleared when it is served or when the
        /// menu leaves the shop.
        /// </summary>
        private bool shouldShow;

        /// <summary>
        /// OnEnable runs on every reactivation; this flag stops duplicate subscriptions.
        /// </summary>
        private bool initialized;

        #region Glow Button

        protected override void OnMenuStateChangedHandler(object stateObject)
        {
            var state = (MenuState)(int)stateObject;

            // Diagnostic only; the next branch does the actual hiding.
            if(state == MenuState.Shop && IAPService.AdsRemoved)
            {
                Debug.Log("RestoreButton not shown because ads are already removed");
            }

            if (state == MenuState.Shop && !IAPService.AdsRemoved)
            {
                if(IAPService.IsServiceInitialized())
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

        /// <summary>
        /// Removes both listeners; removing a handler that was never added or was already removed
        /// has no effect on a C# event.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            IAPService.PurchasesRestored -= IAPService_PurchasesRestored;
            IAPService.ServiceInitialized -= this.IAPService_ServiceInitialized;
        }

        void OnEnable()
        {
            // Only when the restore button is activated
            if(!this.initialized)
            {
                // NOTE: Add listeners on enable because: (a) restore must be 
                // called on gui, (b) other button has already enabled, hiding our button
            	IAPService.PurchasesRestored += IAPService_PurchasesRestored;

                // NOTE: Check if the service has been already started
                if (! IAPService.IsServiceInitialized())
                {
					IAPService.ServiceInitialized += this.IAPService_ServiceInitialized;
                }

				this.initialized = true;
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

        #region Event Handlers

        /// <summary>
        /// Clears shouldShow before fading in; after a failed initialization the handler stays
        /// subscribed.
        /// </summary>
        private void IAPService_ServiceInitialized(bool success)
        {
            if(success)
            {
                IAPService.ServiceInitialized -= this.IAPService_ServiceInitialized;

                if (!IAPService.AdsRemoved && this.shouldShow)
                {
                    this.shouldShow = false;
                    this.FadeIn();
                }
            }
        }

        /// <summary>
        /// A successful restore fades the button out; the listener is removed first, so later
        /// restores don't reach it.
        /// </summary>
        private void IAPService_PurchasesRestored(bool success)
        {
            if(success)
            {
                IAPService.PurchasesRestored -= IAPService_PurchasesRestored;
                this.FadeOut(false, true);
            }
        }
        #endregion

        #region Unity Button

        private void OnClicked()
        {
            // The restore is requested first; the alert only tells the player that the store isn't
            // ready.
            IAPService.RestorePurchases();

			if (!IAPService.IsServiceInitialized())
			{
				MobileNative.Alert("Apple Platform Error", "IAP not ready, store has not provided products yet", "Close");
			}
        }
        #endregion
    }

}
