/*
 * Restarts the level through GameManager. The button shows on the debriefing view or when
 * MagnetTouchController signals a timeout. Both paths pass ignoreFade so they can override a fade
 * that is still running.
 */
namespace LANNETRA
{
    using UnityEngine;
    using UnityEngine.UI;
    using Welsaro.Core;

    [RequireComponent(typeof(Button))]
    public class RetryButton : GlowButton
    {
        #region Unity Engine

        protected override void Start()
        {
            base.Start();

            if (this.Button != null)
            {
                this.Button.onClick.AddListener(this.OnClicked);
            }

            // NOTE: We need to add a listener for the timeout
            MagnetTouchController.Instance.TimeOutStarted += this.OnTimeoutStarted;
        }

        /// <summary>
        /// true fades in and false fades out, ignoring any tween in progress; with ignoreFade,
        /// FadeIn also runs when the object is already active.
        /// </summary>
        private void OnTimeoutStarted(bool show)
        {
            if (show)
            {
                this.FadeIn(ignoreFade: true);
            }
            else
            {
                this.FadeOut(ignoreFade: true);
            }
        }
        #endregion

        #region Unity Button

        private void OnClicked()
        {
            GameManager.Instance.RetryLevel();
        }
        #endregion

        #region Glow Button
        protected override void OnMenuStateChangedHandler(object stateObject)
        {
            var state = (MenuState)(int)stateObject;

            if (state == MenuState.Debriefing)
            {
                this.FadeIn(ignoreFade: true);
            }
            else
            {
                // The third argument is ignoreFade, so leaving debriefing hides the button even in
                // the middle of a fade.
                this.FadeOut(state == MenuState.NotInit, true, true);
            }
        }
        #endregion
    }

}
