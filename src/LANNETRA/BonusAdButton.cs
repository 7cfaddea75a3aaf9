/*
 * Shows a bonus button that plays a rewarded ad and grants gems when the ad finishes successfully.
 * The button lives either on the debriefing view or in the shop, chosen by triggerSCN. The shop
 * variant shows only while the player holds fewer than 100 gems, the opposite of the lottery
 * button's threshold. A click subscribes to the ad service's finish event, requests the ad and
 * hides the button. The finish handler pays out, unsubscribes and tells BonusButtonService the ad
 * is done.
 */
namespace LANNETRA
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    using Welsaro.Core;

    public class BonusAdButton : GlowButton, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        private FreeGiftAnimation freeGiftAnimation;

        [SerializeField]
        private Image overlay;

        [SerializeField]
        private int gemReward = 20;

        [SerializeField]
        private Text rewardText;

        [SerializeField]
        private TriggerSCN triggerSCN;

        /// <summary>
        /// The shop variant shows only below this gem count; for example 99 gems shows it and 100
        /// hides it.
        /// </summary>
        private const int gemCountToAppearInShop = 100;

        #region Event Handlers

        /// <summary>
        /// The overlay goes fully opaque while pressed and transparent on release, which gives a
        /// press highlight.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            overlay.color = new Color(1f, 1f, 1f, 1f);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            overlay.color = new Color(1f, 1f, 1f, 0f);
        }

        protected override void Start()
        {
            base.Start();

            if (this.Button != null)
            {
                this.Button.onClick.AddListener(this.OnClicked);
            }

            this.rewardText.text = string.Format("+ {0}", this.gemReward);

            // base.Start has just hidden the button with the NotInit state, so the shop rule is
            // applied again when the menu is already in the shop.
            if (MainMenuController.MenuState == MenuState.Shop)
            {
                this.OnMenuStateChangedHandler(MenuState.Shop);
            }
        }

        /// <summary>
        /// Unsubscribing here covers a button that is destroyed while an ad it requested is still
        /// pending.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Remove the incentivized ad finished listener
            AdService.IncentivizedAdFinished -= AdService_IncentivizedAdFinished;
        }

        /// <summary>
        /// The listener is removed after every result, successful or not, so each click gets
        /// exactly one payout decision. Only a successful finish grants gemReward, plays the bonus
        /// sound and sends the gem analytics event.
        /// </summary>
        private void AdService_IncentivizedAdFinished(bool adFinishedSuccessful)
        {
            if (adFinishedSuccessful)
            {
                Debug.LogWarning("INCENT: Successful ad finish");
                this.freeGiftAnimation.StartAnimation(this.gemReward);
                SoundManager.PlaySFX(SoundManager.LoadFromGroup("SND_BONUS"));

                GameManager.Instance.ReportGemChange(this.gemReward);

                UnityEngine.Analytics.Analytics.CustomEvent("gems", new Dictionary<string, object>
                {
                    {"adGems", gemReward}
                });

            }

            // Remove the incentivized ad finished listener
            AdService.IncentivizedAdFinished -= AdService_IncentivizedAdFinished;

            if (triggerSCN == TriggerSCN.SCN_END)
            {
                this.FadeOut(true, true);
            }

            // BonusButtonService is notified on every finish, including ads that did not complete.
            BonusButtonService.BonusButtonAdFinished();
        }
        #endregion

        #region Unity Button

        protected void OnClicked()
        {
            // Add incentivized ad finished listener
            AdService.IncentivizedAdFinished += AdService_IncentivizedAdFinished;
            AdService.ShowIncentivizedAd();

            // The button hides at once after the ad is requested, so it cannot be pressed again
            // while the ad runs.
            this.FadeOut(true, true);
        }

        #endregion

        #region Glow Button

        protected override void OnMenuStateChangedHandler(object stateObject)
        {
            var state = (MenuState)(int)stateObject;

            if (this.triggerSCN == TriggerSCN.SCN_END)
            {
                // The debriefing variant needs the debriefing view, the service's ad-run flag and
                // a ready rewarded ad; any other combination hides it.
                if (state == MenuState.Debriefing && BonusButtonService.IsAdRun && AdService.IsIncentivizedAdReady)
                {
    				// NOTE: Bonus reward only available when the debriefing view is showed
    				this.FadeIn();
                }
                else
                {
    				// Hiding is instant only for NotInit; every other state fades the button out.
    				this.FadeOut(state == MenuState.NotInit, true);
                }
            }
            else if (this.triggerSCN == TriggerSCN.SCN_SHOP)
            {
                if (state == MenuState.Shop && GameManager.Instance.GemCount < gemCountToAppearInShop && AdService.IsIncentivizedAdReady)
                {
                    this.FadeIn();
                }
                else
                {
                    this.FadeOut(state == MenuState.NotInit, true);
                }
            }
        }
        #endregion

    }

}
