/*
 * Opens the app-rating flow through SocialUtility with the configured Apple app id. The button is
 * visible on the start scene and the debriefing view.
 */
namespace LANNETRA
{
    using UnityEngine;
    using UnityEngine.UI;
    using Welsaro.Core;

    [RequireComponent(typeof(Button))]
    public class RateButton : GlowButton
    {

        #region Exposed fields
        /// <summary>
        /// Per its tooltip this should be numeric; an empty value only produces an error log in
        /// Start, and clicks still go through.
        /// </summary>
        [SerializeField]
        [Tooltip("Apples App Id to use for the rate button. This will be a numeric")]
        private string appleAppId;

        #endregion

        #region Unity Engine

        protected override void Start()
        {
            base.Start();

            if (this.Button != null)
            {
                this.Button.onClick.AddListener(this.OnClicked);
            }

            if (string.IsNullOrEmpty(this.appleAppId))
            {
                Debug.LogErrorFormat("You must provide an Apple AppId on {0}", this.name);
            }
        }
        #endregion

        #region Unity Button

        private void OnClicked()
        {
            SocialUtility.RateApp(this.appleAppId);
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
