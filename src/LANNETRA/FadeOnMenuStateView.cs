/*
 * Tweens the alpha of every child SpriteRenderer and of this object's CanvasGroup in response to
 * main-menu state notifications. The target is stateAlpha when the new state equals
 * stateToChangeIn, and normalAlpha for any other state. The cached renderer and canvas-group
 * references are refreshed one frame-end after enabling and after any change to the child list.
 */
using System.Collections;
using DG.Tweening;
using Welsaro.Core;
using UnityEngine;

namespace LANNETRA
{
	/// <summary>
	/// Fades the sprites and the canvas group of this object to a special alpha while the main menu is in a defined state
	/// </summary>
	public class FadeOnMenuStateView : MonoBehaviour
	{
		[SerializeField, Tooltip("The state in which the <c>stateAlpha</c> is to be shown")]
		MenuState stateToChangeIn;

		[SerializeField, Tooltip("The regular alpha to be used")]
		float normalAlpha;

		[SerializeField, Tooltip("The the special alpha to be used in the defined state")]
		float stateAlpha;

		[SerializeField, Tooltip("Time in second for the transition to the faded out state")]
		float transitionTime;

		SpriteRenderer[] renderers;
		CanvasGroup canvasGroup;
		/// <summary>
		/// True while a refresh coroutine is pending, so overlapping requests are dropped.
		/// </summary>
		bool updateChildren;

		void Start()
		{
			// On first activation OnEnable has already started a refresh and set the flag, so this
			// call ends at once.
			StartCoroutine(this.UpdateChildrens());
			NotificationManager.AddListener(Notifications.MainMenuStateChangedEvent, OnMenuStateChangedHandler);
		}

		private void OnEnable()
		{
			StartCoroutine(this.UpdateChildrens());
		}

		private void OnDisable()
		{
			// Deactivation stops the coroutine, so the flag is cleared here; otherwise a refresh
			// cut short would block every later one.
			updateChildren = false;
		}

		void OnDestroy()
		{
			NotificationManager.RemoveListener(Notifications.MainMenuStateChangedEvent, OnMenuStateChangedHandler);
		}

		void OnMenuStateChangedHandler(object stateObject)
		{
			// The payload arrives as a boxed int, so it is unboxed to int before the cast to the
			// enum.
			MenuState state = (MenuState)(int)stateObject;

			if (state == stateToChangeIn)
			{
				UpdateAlpha(stateAlpha);
			}
			else
			{
				UpdateAlpha(normalAlpha);
			}
		}

		void UpdateAlpha(float alpha)
		{
			if (renderers != null && renderers.Length > 0)
			{
				for(int i = 0; i < renderers.Length; i++)
				{
					renderers[i].DOFade(alpha, transitionTime);
				}
			}
			if (canvasGroup != null)
			{
				canvasGroup.DOFade(alpha, transitionTime);
			}
		}

		void OnTransformChildrenChanged()
		{
			StartCoroutine(UpdateChildrens());
		}

		IEnumerator UpdateChildrens()
		{
			//If it is already updating children, return immediately
			if (updateChildren)
			{
				yield break;
			}

			updateChildren = true;

			// Waiting until the end of the frame lets children that were added or removed in this
			// frame appear in the search.
			yield return new WaitForEndOfFrame();
			renderers = GetComponentsInChildren<SpriteRenderer>();
			canvasGroup = GetComponent<CanvasGroup>();

			updateChildren = false;
		}

	}
}
