/*
 * Shares a screenshot with a distance message from the debriefing view. On entering debriefing, a
 * DOTween scale tween to the current scale acts as a delay of _delayTime seconds before the
 * fade-in; leaving the view kills that tween. A click captures a screenshot without the excluded
 * objects and then shares it. The new-record message is used when GameManager reports a new
 * record. Localization callbacks rewrite both messages so that string.Format can insert the
 * number.
 */
namespace LANNETRA
{
    using System.Linq;

    using DG.Tweening;

    using UnityEngine;
    using UnityEngine.UI;
    using Welsaro.Core;

    using I2.Loc;
    using JetBrains.Annotations;

    [RequireComponent(typeof(Button))]
    public class ShareButton : GlowButton
	{
        #region Inspector Variables
        [SerializeField]
        private GameObject[] excludeFromScreenshot;

        /// <summary>
        /// string.Format fills {0} with the distance.
        /// </summary>
        [SerializeField]
        private string _shareMessage = "I achieved a distance of {0}m in LANNETRA";
        [SerializeField]
        private string _shareMessageNewRecord = "I achieved a record distance of {0}m in LANNETRA";

        [SerializeField]
        private float _delayTime = 2f;
        #endregion

        #region Unity Engine

        /// <summary>
        /// A missing message logs an error and pauses the editor through Debug.Break.
        /// </summary>
        private void Awake()
        {
            if (string.IsNullOrEmpty(this._shareMessage) || string.IsNullOrEmpty(this._shareMessageNewRecord))
            {
                Debug.LogErrorFormat("You mused provide share messages on {0}", this.name);
                Debug.Break();
            }
        }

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
            // Sharing runs in the callback, after the capture has finished.
            SocialUtility.CaptureScreenshot(this.excludeFromScreenshot.ToList(), this.ShareScreenshot);
		}

        private void ShareScreenshot()
        {
            if (GameManager.Instance.NewRecord)
            {
                // A new record uses CurrentUserRecord; otherwise LastUserDistance fills the
                // placeholder.
                SocialUtility.ShareScreenshot(string.Format(this._shareMessageNewRecord, SocialService.CurrentUserRecord));
            }
            else
            {
                Debug.Log("ereee");
                SocialUtility.ShareScreenshot(string.Format(this._shareMessage, SocialService.LastUserDistance));
            }
        }
        #endregion

        #region Glow Button

        protected override void OnMenuStateChangedHandler(object stateObject)
        {
            var state = (MenuState)(int)stateObject;

            // NOTE: Share Button is only available on the debriefing view
            if (state == MenuState.Debriefing)
            {
				// Scaling to the current scale changes nothing visible; the tween only times the
				// delay.
				this.transform.DOScale(this.transform.localScale, this._delayTime).OnComplete(() =>
					{
						this.StartFadeIn();
					});
            }
            else
            {
				// Stops a pending delay, so the button does not fade in on another screen.
				this.transform.DOKill();
				this.FadeOut(state == MenuState.NotInit, true);
            }
        }

        [UsedImplicitly]
        public void OnShareMessageModifyLocalization()
        {
            if (string.IsNullOrEmpty(Localize.MainTranslation))
            {
                return;
            }

            // Turns the localized token into a format placeholder, so "Record {[RecordCurrent]}m"
            // becomes "Record {0}m". An empty translation keeps the previous message.
            this._shareMessage = Localize.MainTranslation.Replace("{[RecordCurrent]}", "{0}");
        }

        [UsedImplicitly]
        public void OnShareMessageNewRecordModifyLocalization()
        {
            if (string.IsNullOrEmpty(Localize.MainTranslation))
            {
                return;
            }

            // Same rewrite for the new-record message.
            this._shareMessageNewRecord = Localize.MainTranslation.Replace("{[RecordCurrent]}", "{0}");
        }

		/// <summary>
		/// Fades in and restarts the DOTween animations on the GameObject of the first child Text.
		/// </summary>
		private void StartFadeIn()
		{
			this.FadeIn();

			var tween = this.GetComponentInChildren<Text>().gameObject;
			DOTween.Restart(tween);
		}

        #endregion
    }
}
