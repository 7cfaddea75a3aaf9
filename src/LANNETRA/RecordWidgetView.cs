/*
 * Shows the player's best distance as text and fades it with the main menu state. In the start
 * state the text is refreshed and faded in; in every other state it is faded out. Init subscribes
 * to menu state changes and replays the current start or gameplay state, and HandleDestroy
 * unsubscribes.
 */
using System.Globalization;
using DG.Tweening;
using Welsaro.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LANNETRA
{
    [RequireComponent(typeof(CanvasGroup))]
    public class RecordWidgetView : Singleton<RecordWidgetView>
    {
        [Tooltip("The record text object")]
        [SerializeField]
        private TextMeshProUGUI recordText;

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
        }

        public void FadeOut()
        {
            // Tweens only the text's alpha over 0.2 seconds.
            recordText.DOFade(0, 0.2f);
        }

        public void FadeIn()
        {
            recordText.DOFade(1, 0.2f);
        }

        protected override void HandleDestroy()
        {
            base.HandleDestroy();

            NotificationManager.RemoveListener(Notifications.MainMenuStateChangedEvent, OnMenuStateChangedHandler);
        }

        private void UpdateRecordText()
        {
            // Invariant culture keeps a decimal point in the number on every device locale; the b
            // tags render bold in TextMeshPro.
            recordText.text = string.Format(CultureInfo.InvariantCulture,"BEST: <b>{0} M</b>", SocialService.CurrentUserRecord);
        }

        private void OnMenuStateChangedHandler(object stateObject)
        {
            MenuState menuState = (MenuState) (int) stateObject;
            // Logs every state change at warning level.
            Debug.LogWarning("Menu state changed on RecordWidgetView to " + menuState);

            if (menuState == MenuState.Start)
            {
                UpdateRecordText();
                FadeIn();
            }
            else
            {
                FadeOut();
            }
        }
    }
}
