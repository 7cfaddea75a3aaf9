/*
 * The IsMuteButton flag selects whether this instance acts as the mute or the unmute button. The
 * button is visible only when pressing it would change the mute state. That state is stored in
 * PlayerPrefs, where 0 means muted and 1, the default, means unmuted. It is pushed back to
 * GameManager at Start.
 */
namespace LANNETRA
{
    using UnityEngine;
    using UnityEngine.UI;
    using Welsaro.Core;

    [RequireComponent(typeof(Button))]
    public class MuteButton : GlowButton
    {
        #region Inspector Variables
        [Header("Button Type")]

        [SerializeField]
        [Tooltip("Defines if this is the mute or unmute button")]
        private bool IsMuteButton;
        #endregion

        private const string MuteButtonKey = "com.mivelia.lannetra.muteState";

        #region Unity Engine

        protected override void Start()
        {
            base.Start();

            if (this.Button != null)
            {
                this.Button.onClick.AddListener(this.OnClicked);
            }

            // Replays the stored state at startup; with no saved value, the default 1 means
            // unmuted.
            this.OnMuteChanged(PlayerPrefs.GetInt(MuteButtonKey, 1) == 0);
            GameManager.Instance.OnMuteChanged += this.OnMuteChanged;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            GameManager.Instance.OnMuteChanged -= this.OnMuteChanged;
        }
        #endregion

        #region Unity Button
        private void OnClicked()
        {
            GameManager.Instance.ToggleMute();
        }

        /// <summary>
        /// Example: with muted true and IsMuteButton true, the mute button hides and the unmute
        /// button shows at once. The state is also saved, and GameManager is toggled only when it
        /// disagrees, so a change raised by GameManager does not toggle it back.
        /// </summary>
        private void OnMuteChanged(bool muted)
        {
            if (muted != this.IsMuteButton)
            {
                this.FadeIn(true);
            }
            else
            {
                this.FadeOut(true, true);
            }

            PlayerPrefs.SetInt(MuteButtonKey, muted ? 0 : 1);

            if(muted != GameManager.Instance.IsMuted)
            {
                GameManager.Instance.ToggleMute();
            }
        }
        #endregion

        #region Glow Button
        protected override void OnMenuStateChangedHandler(object stateObject)
        {
            var state = (MenuState)(int)stateObject;

            if (state == MenuState.SceneStart)
            {
				// On the start scene only the button whose action differs from the current state
				// fades in; the other is left as it is.
				if (this.IsMuteButton != GameManager.Instance.IsMuted)
				{
					this.FadeIn();
				}
            }
            else
            {
				this.FadeOut(state == MenuState.NotInit, true);
            }
        }
        #endregion
    }
}
