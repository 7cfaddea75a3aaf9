/*
 * Base class for menu buttons that show and hide themselves as the main menu changes state. Start
 * caches the Button and subscribes OnMenuStateChangedHandler to the menu-state notification. It
 * then calls the handler once with NotInit, so overriding subclasses start hidden. OnDestroy
 * removes the subscription. Subclasses decide visibility in the handler and call FadeIn or
 * FadeOut. These tween the target graphic's alpha with DOTween and activate or deactivate the
 * GameObject.
 */
namespace LANNETRA
{
    using DG.Tweening;
    using Welsaro.Core;
    using JetBrains.Annotations;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Button))]
    public class GlowButton : MonoBehaviour
    {
        [Header("Fade related parameters")]

        [SerializeField]
        [Tooltip("Time in seconds for the button to fade in")]
        private float FadeInTime = 0.25f;

        [SerializeField]
        [Tooltip("Time in seconds for the button to fade out")]
        private float FadeOutTime = 0.25f;

        /// <summary>
        /// True while a fade tween runs; further fades are ignored during it unless ignoreFade is
        /// set.
        /// </summary>
        protected bool IsFading { get; private set; }

        /// <summary>
        /// Cached in Start, so it is null until base.Start has run.
        /// </summary>
        protected Button Button;

        #region Unity MonoBehaviour

        protected virtual void Start()
        {
            this.Button = this.GetComponent<Button>();

            NotificationManager.AddListener(Notifications.MainMenuStateChangedEvent, this.OnMenuStateChangedHandler);

            // NOTE: We show the button with sequence, we should manage buttons begavior here
            this.OnMenuStateChangedHandler(MenuState.NotInit);
        }

        protected virtual void OnDestroy()
        {
            NotificationManager.RemoveListener(Notifications.MainMenuStateChangedEvent, this.OnMenuStateChangedHandler);
        }
        #endregion

        #region Events Handlers

        [UsedImplicitly]
        protected virtual void OnMenuStateChangedHandler(object stateObject)
        {
            // Overriden by subclasses
        }
        #endregion

        #region Fade in and out methods
        /// <summary>
        /// Without ignoreFade, does nothing if a fade is running or the object is already active,
        /// so repeated state events don't restart the tween. Immediate mode sets alpha to 1 and
        /// activates the object. Otherwise the object is activated first so the tween can run, and
        /// input stays disabled until the fade completes.
        /// </summary>
        protected void FadeIn(bool immediately = false, bool ignoreFade = false)
        {
            if (!ignoreFade)
            {
                if (this.IsFading || this.gameObject.activeSelf)
                {
                    return;
                }
            }

            if (immediately)
            {
                var color = this.Button.targetGraphic.color;
                color.a = 1f;
                this.Button.targetGraphic.color = color;
                this.gameObject.SetActive(true);
            }
            else
            {
                this.Button.interactable = false;
                this.IsFading = true;
                this.gameObject.SetActive(true);
                this.Button.targetGraphic.DOFade(1.0f, this.FadeInTime).OnComplete(
                        () =>
                        {
                            this.IsFading = false;
                            this.Button.interactable = true;
                        });
            }
        }

        /// <summary>
        /// Parsed as (!ignoreFade &amp;&amp; IsFading) || !activeSelf, so an inactive object always
        /// returns, while ignoreFade only skips the fading check. With deactivate false, the object
        /// stays active but fully transparent.
        /// </summary>
        protected void FadeOut(bool immediately = false, bool deactivate = true, bool ignoreFade = false)
        {
            if (!ignoreFade && this.IsFading || !this.gameObject.activeSelf)
            {
                return;
            }

            if (immediately)
            {
                var color = this.Button.targetGraphic.color;
                color.a = 0f;
                this.Button.targetGraphic.color = color;
                this.gameObject.SetActive(!deactivate);
            }
            else
            {
                this.Button.interactable = false;
                this.IsFading = true;
                this.Button.targetGraphic.DOFade(0.0f, this.FadeOutTime).OnComplete(
                    () =>
                    {
                        // Deactivation waits for the tween to finish so the fade stays visible.
                        this.gameObject.SetActive(!deactivate);
                        this.IsFading = false;
                        this.Button.interactable = true;
                    });
            }
        }
        #endregion

    }

}
