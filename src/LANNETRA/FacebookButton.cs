/*
 * Shows a button on the debriefing view that opens the configured Facebook page through
 * SocialUtility, and hides itself in every other menu state.
 */
namespace LANNETRA
{
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Button))]
    public class FacebookButton : GlowButton
    {

        #region Inspector Variables

        /// <summary>
        /// Passed together with facebookPage to SocialUtility.OpenFacebookPage; an empty value is
        /// reported as an error in Start.
        /// </summary>
        [SerializeField]
        protected string facebookId = "YOUR_FACEBOOK_PAGE_ID";

        [SerializeField]
        protected string facebookPage = "examplegamestudio";

        #endregion

        #region Glow Button

        protected override void OnMenuStateChangedHandler(object stateObject)
        {
            var state = (MenuState)(int)stateObject;

            // NOTE: The facebook button is only available on the debriefing view
            if (state == MenuState.Debriefing)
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

        #region Unity Engine

        protected override void Start()
        {
            base.Start();

            if (this.Button != null)
            {
                this.Button.onClick.AddListener(this.OnClicked);
            }

            // This only logs; the click listener is still registered and would pass the empty id
            // along.
            if (string.IsNullOrEmpty(this.facebookId))
            {
                Debug.LogErrorFormat("You must provide an Fadebook Id on {0}", this.name);
            }
        }
        #endregion

        #region Unity Button

        private void OnClicked()
        {
			SocialUtility.OpenFacebookPage(this.facebookId, this.facebookPage);
        }
        #endregion
    }

}
