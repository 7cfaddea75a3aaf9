/*
 * Shows distance milestones along the track and a marker at the player's best distance. Init
 * subscribes to menu state changes and replays the current start or gameplay state. It then clones
 * the distance marker template once per milestone, leaving out any milestone that falls almost on
 * the record. In the start and gameplay states the object is shown and a coroutine positions the
 * record marker once the ball exists; other states hide the object. HandleDestroy removes the
 * listener.
 */
using System.Collections;
using DG.Tweening;
using Welsaro.Core;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace LANNETRA
{
    public class RecordMarkerView : Singleton<RecordMarkerView>
    {
        [Header("Canvas 3D")]
        [Tooltip("Distance marker visualizing the players current progress")]
        [SerializeField]
        private RectTransform _distanceMarker;

        [SerializeField]
        [Tooltip("text representing the marker for the last record distance")]
        private RectTransform _lastRecordMarker;

        [SerializeField]
        [Tooltip("Distance text visualizing the players current progress")]
        private Text distanceText;

        /// <summary>
        /// Set by the game manager's start event and never cleared in this class.
        /// </summary>
        private bool gameStarted;

        private CanvasGroup recordGroup;

        [Tooltip("The distance between distance markers")]
        [SerializeField]
        private int distanceBetweenMarkers = 50;

        [Tooltip("Number of distance markers to create")]
        [SerializeField]
        private int distanceMarkerCount = 50;

        /// <summary>
        /// Half-width of the skip window around the record, as a fraction of the marker spacing.
        /// </summary>
        private float percentageForHideDistanceMarker = 0.05f;

        [SerializeField]
        [Tooltip("text representing the marker for the last record distance")]
        private Text recordText;

        /// <summary>
        /// Set once by SetupDistance after the game has started and the ball exists.
        /// </summary>
        private bool setup;
        /// <summary>
        /// Records below this leave the last-record marker hidden.
        /// </summary>
        private const float MinimumDistanceForRecord = 1f; 

        public override void Init()
        {
            base.Init();

			NotificationManager.AddListener(Notifications.MainMenuStateChangedEvent, OnMenuStateChangedHandler);

            if (MainMenuController.Instance.IsStartscreen)
            {
                OnMenuStateChangedHandler(MenuState.Start);
            }

            if (MainMenuController.Instance.IsGameplay)
            {
                OnMenuStateChangedHandler(MenuState.Gameplay);
            }

            GameManager.Instance.OnGameStarted += () => gameStarted = true;

            recordGroup = _lastRecordMarker.GetComponent<CanvasGroup>();

            // spawn milestones
            for (int i = 1; i <= distanceMarkerCount; i++)
            {
                // With spacing 50 the window is 50 * 0.05 = 2.5 either side; a record of 148 skips
                // the 150 milestone, since 145.5 < 150 < 150.5.
                if (i*distanceBetweenMarkers > (SocialService.CurrentUserRecord - distanceBetweenMarkers*percentageForHideDistanceMarker) 
                    && i*distanceBetweenMarkers < (SocialService.CurrentUserRecord + distanceBetweenMarkers*percentageForHideDistanceMarker))
                {
                    continue;
                }
                // Clones are made while the template is still active, so they start visible; the
                // template itself is hidden after the loop.
                GameObject instantiated = GameObject.Instantiate<GameObject>(_distanceMarker.gameObject);
                instantiated.transform.SetParent(_distanceMarker.transform.parent);
                instantiated.GetComponent<MileStoneMarkerComponent>().Distance = i*distanceBetweenMarkers;
            }

            _distanceMarker.gameObject.SetActive(false);
        }

        protected override void HandleDestroy()
        {
            base.HandleDestroy();

            NotificationManager.RemoveListener(Notifications.MainMenuStateChangedEvent, OnMenuStateChangedHandler);
        }

        private void SetupDistance()
        {
            if (setup)
            {
                return;
            }
            setup = true;
        }

        
        private void LateUpdate()
        {
            if (!gameStarted)
            {
                // Before the game starts, the record marker's group is held fully opaque;
                // afterwards it is no longer forced.
                recordGroup.alpha = 1f;
                return;
            }
            if (MagnetBallController.Instance != null)
            {
                if (!setup)
                {
                    SetupDistance();
                }

                if (MagnetBallController.Instance.Paused)
                {
                    return;
                }
            }
        }

        private void OnMenuStateChangedHandler(object stateObject)
        {
            MenuState menuState = (MenuState) (int) stateObject;

            if (menuState == MenuState.Gameplay || menuState == MenuState.Start)
            {
                // Activated before PositionLastRecord, because a coroutine cannot start on an
                // inactive object.
                gameObject.SetActive(true);
                distanceText.text = "0 M";
                // Hidden until the coroutine places it, so it never shows at a stale position.
                _lastRecordMarker.gameObject.SetActive(false);
                PositionLastRecord();
            }
            else
            {
                gameObject.SetActive(false);
                // After a new record, both the distance marker template and the record marker are
                // hidden.
                if (GameManager.Instance.NewRecord)
                {
                    _distanceMarker.gameObject.SetActive(false);
                    _lastRecordMarker.gameObject.SetActive(false);
                }
            }
        }

        public void PositionLastRecord()
        {
            StartCoroutine(DoPositionLastRecord());
        }

        private IEnumerator DoPositionLastRecord()
        {
            if (SocialService.CurrentUserRecord < MinimumDistanceForRecord)
            {
                yield break;
            }
            // Waits frame by frame, since the ball may not exist yet when the menu state changes.
            while (MagnetBallController.Instance == null)
            {
                yield return null;
            }

            // Record 120 with a divider of 0.5 puts the marker 60 units above the start; z is 0.
            _lastRecordMarker.position = MagnetBallController.Instance.StartPosition + new Vector3(0, SocialService.CurrentUserRecord* MagnetBallController.Instance.DistanceScaleDivider);
            _lastRecordMarker.gameObject.SetActive(true);
        }
    }
}
