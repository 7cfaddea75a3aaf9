/*
 * Runs a highscore button that is visible only in activeStates and alternates between the player's
 * record and the world record. Menu-state notifications enable or disable it. The first entry into
 * an active state shows the local record and asks SocialService to load highscores. That result
 * decides whether the world record joins the rotation, replaces the local record, or the button is
 * hidden. Update counts swapTimer down and crossfades the two text CanvasGroups, and record
 * updates force both texts to re-run their localization.
 */
using System.Linq;
using Welsaro.Core;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace LANNETRA {
    public class HighscoreDisplay : MonoBehaviour
    {
        public enum HighscoreDisplayMode
        {
            MY_RECORD,
            WORLD_RECORD,
        }

        public MenuState[] activeStates;
		public float wholeObjectfadeInDuration;
        /// <summary>
        /// How many seconds have to pass for the highscores to swap
        /// </summary>
        [Tooltip("How many seconds have to pass for the highscores to swap")]
        public float swapHighscoresTime;
        /// <summary>
        /// How many seconds for the fade effect
        /// </summary>
        [Tooltip("How many seconds for the fade effect")]
        public float textFadeInTime;

        public CanvasGroup textHighscoreMe;
        public CanvasGroup textHighscoreWorld;
        /// <summary>
        /// Localize components on the two texts; OnLocalize(true) forces them to refresh when
        /// records change.
        /// </summary>
        private I2.Loc.Localize localizeHighscoreMe, localizeHighscoreWorld;

        /// <summary>
        /// Guards setup: moving between two active states keeps the current rotation instead of
        /// restarting it.
        /// </summary>
        private bool active;
        private float swapTimer;
        private bool showWorldRecord;
        private bool showLocalRecord;
        private HighscoreDisplayMode currentDisplayMode;
        private Button highscoreButton;
        private CanvasGroup highscoreCanvasGroup;

        void Awake() {
            active = false;
            // The CanvasGroup and Button are fetched before the state is applied, because the
            // handler may disable them at once.
            highscoreCanvasGroup = GetComponent<CanvasGroup>();
            highscoreButton = GetComponent<Button>();

            NotificationManager.AddListener(Notifications.MainMenuStateChangedEvent, OnMenuStateChangedHandler);
            OnMenuStateChangedHandler(MainMenuController.MenuState);

            SocialService.RecordsUpdated += SocialService_RecordsUpdated;
            localizeHighscoreMe = textHighscoreMe.GetComponent<I2.Loc.Localize>();
            localizeHighscoreWorld = textHighscoreWorld.GetComponent<I2.Loc.Localize>();
            SocialService_RecordsUpdated();
        }

        private void SocialService_RecordsUpdated() {
            localizeHighscoreMe.OnLocalize(true);
            localizeHighscoreWorld.OnLocalize(true);
        }

        private void OnDestroy()
        {
            NotificationManager.RemoveListener(Notifications.MainMenuStateChangedEvent, OnMenuStateChangedHandler);
            SocialService.RecordsUpdated -= SocialService_RecordsUpdated;
        }

        private void OnMenuStateChangedHandler(object stateObject) {
            var menuState = (MenuState)(int)stateObject;
            if (activeStates.Contains(menuState)) {
                if (!active) {
                    EnableHighscoreButton();
                    active = true;
                    swapTimer = swapHighscoresTime;

                    showLocalRecord = true;
                    showWorldRecord = false;
                    currentDisplayMode = HighscoreDisplayMode.MY_RECORD;
                    textHighscoreMe.alpha = 1f;
                    textHighscoreWorld.alpha = 0f;


                    SocialService.LoadHighscores((bool loadedScores) => {
                        // The world record joins the rotation only when the user is authenticated.
                        showWorldRecord = SocialService.IsUserAuthenticated;

                        // With no local score, e.g. record 0 and last distance 0, the button hides
                        // at once if loading failed or the global record is below 1; otherwise
                        // only the world record is shown.
                        if (Mathf.Max(
                            SocialService.CurrentUserRecord,
                            SocialService.LastUserDistance) < 1) {
                            if (!loadedScores || SocialService.CurrentGlobalRecord < 1) {
                                active = false;
                                DisableHighscoreButton(true);
                            } else {
                                showLocalRecord = false;
                                FadeToWorldRecord();
                            }
                        }
                    });
                }
            }
            else
            {
                active = false;
                DisableHighscoreButton();
            }

		}
		
		void DisableHighscoreButton(bool immediately = false)
		{
			if(immediately)
			{
				// Killing running tweens keeps an earlier fade-in from restoring the alpha.
				highscoreCanvasGroup.DOKill();
				highscoreCanvasGroup.alpha = 0f;
			}
			else
			{
				highscoreCanvasGroup.DOFade(0f, wholeObjectfadeInDuration);
			}
			// Both paths stop clicks and raycasts right away, even while the fade runs.
			highscoreButton.interactable = false;
			highscoreCanvasGroup.interactable = false;
			highscoreCanvasGroup.blocksRaycasts = false;
		}

		void EnableHighscoreButton()
		{
			highscoreCanvasGroup.DOFade(1f, wholeObjectfadeInDuration);
			highscoreButton.interactable = true;
			highscoreCanvasGroup.interactable = true;
			highscoreCanvasGroup.blocksRaycasts = true;
        }

        void Update()
        {
            if (active)
            {
                // Example with swapHighscoresTime 5: the local record shows for 5 s, then the
                // world record for 5 s, and so on. The timer resets to the full value, so any
                // overshoot is dropped.
                if (swapTimer > 0)
                {
                    swapTimer -= Time.deltaTime;
                }
                else
                {
                    if (currentDisplayMode == HighscoreDisplayMode.MY_RECORD && showWorldRecord)
                    {
                        FadeToWorldRecord();
                    }
                    else if ((currentDisplayMode == HighscoreDisplayMode.WORLD_RECORD || !showWorldRecord) && showLocalRecord)
                    {
                        FadeToLocalRecord();
                    }
                    swapTimer = swapHighscoresTime;
                }
            }
        }

        void FadeToLocalRecord()
        {
            currentDisplayMode = HighscoreDisplayMode.MY_RECORD;
            textHighscoreMe.DOFade(1f, textFadeInTime);
            textHighscoreWorld.DOFade(0f, textFadeInTime);
        }

        void FadeToWorldRecord()
        {
            currentDisplayMode = HighscoreDisplayMode.WORLD_RECORD;
            textHighscoreMe.DOFade(0f, textFadeInTime);
            textHighscoreWorld.DOFade(1f, textFadeInTime);
        }
	}
}
