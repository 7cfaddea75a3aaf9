/*
 * Grants a free gem gift on the debriefing view when BonusButtonService's gift flag is set. The
 * reward shrinks with each gift claimed. A counter in PlayerPrefs indexes into gemRewards and is
 * clamped to the last entry.
 */
namespace LANNETRA
{
    using System.Collections.Generic;

    using Analytics = UnityEngine.Analytics.Analytics;

    using UnityEngine;
    using UnityEngine.UI;
    using Welsaro.Core;
    using JetBrains.Annotations;

    public class FreeGiftButton : GlowButton
    {
        #region Inspector Variables
        [SerializeField]
        private FreeGiftAnimation freeGiftAnimation;

        [SerializeField]
        private List<int> gemRewards = new List<int> { 50, 40, 30, 20 };
        #endregion

        /// <summary>
        /// PlayerPrefs key that counts claimed gifts across sessions.
        /// </summary>
        private const string FreeGiftCountKey = "com.mivelia.lannetra.freeGiftCount";

        private int currentReward;

        #region Unity Engine

        protected override void Start()
        {
            base.Start();

            if (this.Button != null)
            {
                this.Button.onClick.AddListener(this.OnClicked);
            }

            // Read once in Start. With the default list, count 0 gives 50, count 2 gives 30, and
            // count 7 clamps to index 3 and gives 20.
            this.currentReward = this.gemRewards[Mathf.Min(PlayerPrefs.GetInt(FreeGiftButton.FreeGiftCountKey, 0), gemRewards.Count - 1)];
        }

        [UsedImplicitly]
        protected void OnClicked()
        {
            FadeController.Instance.FadeIn(() => FadeController.Instance.FadeOut());

            GameManager.Instance.ReportGemChange(this.currentReward);

            this.freeGiftAnimation.StartAnimation(this.currentReward);

            // The counter is raised after paying, so the next Start picks the next smaller reward;
            // currentReward itself is not recalculated until then.
            PlayerPrefs.SetInt(FreeGiftButton.FreeGiftCountKey, PlayerPrefs.GetInt(FreeGiftCountKey, 0) + 1);

            Analytics.CustomEvent("gems", new Dictionary<string, object>
                {
                    { "giftGems", currentReward }
                });

            // The instant hide stops the same gift from being claimed twice in this view.
            this.FadeOut(true, true);
        }

        #endregion

        #region Glow Button

        protected override void OnMenuStateChangedHandler(object stateObject)
        {
            var state = (MenuState)(int)stateObject;
            if (state == MenuState.Debriefing && BonusButtonService.IsGiftRun)
            {
                // NOTE: Bonus reward only available when the debriefing view is showed
                this.FadeIn();
            }
            else
            {
				this.FadeOut(state == MenuState.NotInit, true);
            }
        }

        #endregion
    }
}
