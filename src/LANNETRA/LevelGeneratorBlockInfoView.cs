using Welsaro.Core;
using UnityEngine;

namespace LANNETRA
{
	/// <summary>
	/// Holds the data of a level block and shows its animated elements only while the <see cref="MagnetBallController"/> is near
	/// </summary>
	public class LevelGeneratorBlockInfoView : MonoBehaviour
	{
		/// <summary>
		/// Length of the block in the world - after this distance the next block will be placed
		/// </summary>
		[Tooltip("Length of the block in the world - after this distance the next block will be placed")]
		public int BlockLength = 0;

		/// <summary>
		/// Reference to the transform of the GemSpawn Position on this tile
		/// </summary>
		[Tooltip("Reference to the transform of the GemSpawn Position on this tile")]
		public Transform GemPosition;

		/// <summary>
		/// The distance the ball must be before the block in order to show the dynamic elements.
		/// </summary>
		[SerializeField, Tooltip("The minimum distance the ball must be before the beginning of the block for its dynamic elements to render.")]
		private float hideDistanceBefore = 140;

		/// <summary>
		/// The distance the ball must be after the block in order to show the dynamic elements.
		/// </summary>
		[SerializeField, Tooltip("The maximum distance the ball must be after the end of the block for its dynamic elements to render.")]
		float hideDistanceAfter = 240;

		DG.Tweening.DOTweenAnimation[] animations;
		DG.Tweening.DOTweenPath[] paths;

		private Transform myTransform;

		/// <summary>
		/// Starts true on the assumption that the children start active. The first out-of-range
		/// frame deactivates them.
		/// </summary>
		private bool wasVisible = true;

		void Start()
		{
			myTransform = transform;
			// Collected once here. Children added later are not tracked, and the arrays keep
			// referring to objects after they are deactivated.
			animations = GetComponentsInChildren<DG.Tweening.DOTweenAnimation>();
			paths = GetComponentsInChildren<DG.Tweening.DOTweenPath>();

			// GetComponentsInChildren returns empty arrays rather than null. The handler is
			// subscribed only when there is something to kill.
			if ((animations != null && animations.Length > 0) || (paths != null && paths.Length > 0))
			{
				// GameTimer.Instance must already exist when this Start runs.
				GameTimer.Instance.OnTimerEnded += OnTimerEnded;
			}
		}

		void OnTimerEnded()
		{
			// Unsubscribes itself, so the kill runs only once per block.
			GameTimer.Instance.OnTimerEnded -= OnTimerEnded;
			if (animations != null)
			{
				for (int i = 0; i < animations.Length; i++)
				{
					animations[i].DOKill();
				}
			}

			if (paths != null)
			{
				for (int i = 0; i < paths.Length; i++)
				{
					paths[i].DOKill();
				}
			}
		}

		void LateUpdate()
		{
			//Calculate the distance between this level and the ball and save wether it is in display range.
			float dist = myTransform.position.y - MagnetBallController.Instance.Transform.position.y;
			// With 140 and 240, dist 100 is visible, dist 150 is hidden, and dist -250 is hidden.
			bool visible = dist < hideDistanceBefore && -dist < hideDistanceAfter;

			//If the state changed, update the dynamic objects.
			if (visible != wasVisible)
			{
				// Toggled only when the result changes, so SetActive is not called every frame.
				SetDynamicObjectsVisible(visible);
				wasVisible = visible;
			}
		}

		/// <summary>
		/// Sets dynamic icon containing object in this level visible or invisible.
		/// </summary>
		/// <param name="visible">If set to <c>true</c> visible and renderes the objects, otherwise makes them invisible.</param>
		void SetDynamicObjectsVisible(bool visible)
		{
			if (animations != null)
			{
				foreach(var anim in animations)
				{
					// Deactivates the whole object carrying the tween, including any other
					// children under it.
					anim.gameObject.SetActive(visible);
				}
			}
			if (paths != null)
			{
				foreach (var path in paths)
				{
					path.gameObject.SetActive(visible);
				}
			}
		}

	}
}
