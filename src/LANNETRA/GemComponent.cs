/*
 * Collects a gem when any collider enters its trigger. It credits the gem's value to the game
 * manager, fades the sprite out, deactivates the object when the fade ends and plays the
 * collection sound.
 */
namespace LANNETRA
{
	using DG.Tweening;
	using UnityEngine;

	[RequireComponent(typeof(Collider2D), typeof(SpriteRenderer))]
	public class GemComponent : MonoBehaviour
	{
		[SerializeField] [Tooltip("Sound thats being played from the manager upon collision with the ball")]
		private string collectionSound = "SND_GEMCOLLECT";

		[SerializeField] [Tooltip("Value of the gem upon collection")]
		private int gemValue = 1;

		[SerializeField] [Tooltip("Fadeout time upon collection")]
		private float fadeOutTime = 0.25f;

		private SpriteRenderer sprite;

		#region Unity functions

		private void Awake()
		{
			this.sprite = GetComponent<SpriteRenderer>();
		}

		private void OnTriggerEnter2D(Collider2D other)
		{
			GameManager.Instance.ReportGemChange(gemValue);
			// Disabling the collider right away stops triggers during the fade from counting the
			// gem again.
			GetComponent<Collider2D>().enabled = false;
			sprite.DOFade(0, fadeOutTime)
				.OnComplete(() =>
				{
					this.gameObject.SetActive(false);
				});
			SoundManager.PlayImmediately(SoundManager.LoadFromGroup(collectionSound), false, null);
		}

		#endregion
	}
}
