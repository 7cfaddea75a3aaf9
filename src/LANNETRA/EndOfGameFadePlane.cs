/*
 * Keeps a canvas group hidden until the main menu enters the debriefing state, then activates it
 * and tweens its alpha up to a set level. Awake caches the canvas group, zeroes its alpha,
 * deactivates the object and subscribes to menu changes, so it must run before any menu
 * notification arrives.
 */
using DG.Tweening;
using Welsaro.Core;
using UnityEngine;

namespace LANNETRA
{
	[RequireComponent(typeof(CanvasGroup))]
	public class EndOfGameFadePlane : MonoBehaviour
	{
		[SerializeField, Range(0f, 255f)]
		private float targetTransparency = 80f;

		[SerializeField]
		private float fadeInTime = 0.5f;

		private float targetTransparencyFloat;

		private CanvasGroup canvasGroup;

		private void Awake()
		{
			canvasGroup = GetComponent<CanvasGroup>();

			if (canvasGroup == null)
			{
				Debug.LogErrorFormat("No CanvasGroup on {0}", this.name);
			}

			canvasGroup.alpha = 0f;
			gameObject.SetActive(false);

			// The setting is on a 0 to 255 scale, so 80 gives an alpha of about 0.31.
			targetTransparencyFloat = targetTransparency / 255f;
			NotificationManager.AddListener(Notifications.MainMenuStateChangedEvent, OnMenuStateChangedHandler);
		}

		public void OnMenuStateChangedHandler(object stateObject)
		{
			var menuState = (MenuState)stateObject;

			if (menuState == MenuState.Debriefing)
			{
				gameObject.SetActive(true);
				canvasGroup.DOFade(targetTransparencyFloat, fadeInTime);
			}
		}

		private void OnDestroy()
		{
			NotificationManager.RemoveListener(Notifications.MainMenuStateChangedEvent, OnMenuStateChangedHandler);
		}
	}
}
