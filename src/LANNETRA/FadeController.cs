/*
 * Fades a full-screen overlay graphic between opaque and clear to cover scene changes. FadeIn
 * activates the object and tweens the overlay to opaque; FadeOut starts it opaque, tweens it clear
 * and then deactivates the object. Both run their callback, when one is given, after the tween
 * ends.
 */
using System;
using DG.Tweening;
using Welsaro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace LANNETRA
{
	public class FadeController : Singleton<FadeController>
	{
		[SerializeField]
		private Graphic fadeOverlay;

		[SerializeField]
		private float fadeInTime = 0.2f;

		[SerializeField]
		private float fadeOutTime = 0.2f;

		/// <summary>
		/// Static, so only the first Init in the app's run clears the overlay at once.
		/// </summary>
		private static bool firstRun = true;

		public override void Init()
		{
			base.Init();

			if (fadeOverlay == null)
			{
				Debug.LogErrorFormat("No fadeOverlay graphics assigned on FadeController");
				return;
			}

			if (firstRun)
			{
				// fade immediately to zero the first time the app starts
				fadeOverlay.DOFade(0, 0);
				firstRun = false;
			}
		}

		public void FadeOut(Action onComplete = null)
		{
			if (fadeOverlay == null)
			{
				Debug.LogError("fadeOverlay field is null");
				return;
			}

			// A zero-duration CrossFadeAlpha sets the canvas renderer's alpha to full, which is
			// separate from the color alpha that the tween below lowers.
			fadeOverlay.CrossFadeAlpha(1f, 0, true);
			fadeOverlay.DOFade(0, fadeOutTime)
					   .OnComplete(()=>
			                {
								gameObject.SetActive(false);

								if (onComplete != null)
								{
									onComplete();
								}
							});
		}

		public void FadeIn(Action onComplete)
		{
			if (fadeOverlay == null)
			{
				Debug.LogError("fadeOverlay field is null");
				return;
			}

			gameObject.SetActive(true);

			fadeOverlay.DOFade(1, fadeInTime)
					   .OnComplete(()=>
			                {
				                if (onComplete != null)
				                {
					                onComplete();
				                }
			                });
		}
	}
}
