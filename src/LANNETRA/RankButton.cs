/*
 * Opens the leaderboard UI through SocialService on click. The button is visible on the start
 * scene and the debriefing view and hidden in every other state.
 */
namespace LANNETRA
{
    using UnityEngine;
    using UnityEngine.UI;
    using Welsaro.Core;

    [RequireComponent(typeof(Button))]
    public class RankButton : GlowButton
    {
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
            SocialService.ShowLeaderboardUI();
        }
        #endregion

        #region Glow Button

        protected override void OnMenuStateChangedHandler(object stateObject)
        {
            var state = (MenuState)(int)stateObject;

            if (state == MenuState.SceneStart || state == MenuState.Debriefing)
            {
                this.FadeIn();
            }
            else
            {
				// Hiding is instant only for NotInit; other states fade out.
				this.FadeOut(state == MenuState.NotInit, true);
            }
        }
        #endregion
    }

}
