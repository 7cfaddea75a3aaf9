/*
 * Fades this object's CanvasGroup in while the main menu is in one of activeStates and out in any
 * other state. It follows menu-state notifications and applies the current state at Start.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Welsaro.Core;

namespace LANNETRA {

	[RequireComponent(typeof(CanvasGroup))]
	public class HideElementInUIStateComponent : MonoBehaviour
    {
        /// <summary>
        /// Defaults to Start and Debriefing.
        /// </summary>
        [SerializeField]
        private MenuState[] activeStates = new MenuState[] { MenuState.Start, MenuState.Debriefing };
        public MenuState[] ActiveStates
        {
            get
            {
                return activeStates;
            }
        }
		[SerializeField]
		private float fadeInDuration = 0.2f;
		private CanvasGroup canvasGroup;
		
		void Start () {
			canvasGroup = GetComponent<CanvasGroup>();
			NotificationManager.AddListener(Notifications.MainMenuStateChangedEvent, OnMenuStateChangedHandler);
			OnMenuStateChangedHandler(MainMenuController.MenuState);
		}

		void OnDestroy()
		{
			NotificationManager.RemoveListener(Notifications.MainMenuStateChangedEvent, OnMenuStateChangedHandler);
		}
		
		protected void OnMenuStateChangedHandler(object stateObject)
		{
			var menuState = (MenuState)((int)stateObject);
			if(activeStates.Contains(menuState))
			{
				canvasGroup.DOFade(1f, fadeInDuration);
			}
			else if(menuState == MenuState.NotInit)
			{
				// NotInit hides at once with a zero-length fade; other inactive states fade out
				// over fadeInDuration.
				canvasGroup.DOFade(0f, 0f);
			}
            else
            {
				canvasGroup.DOFade(0f, fadeInDuration);
            }
		}
	}
}
