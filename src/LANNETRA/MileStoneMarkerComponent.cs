/*
 * Places a distance marker along the level's vertical axis, and swaps its text color and arrow
 * sprite once the ball has passed it. Setting Distance moves the marker, rewrites its label and
 * makes it visible. Update compares the ball's distance each frame and only changes the visuals
 * when the passed state flips.
 */
namespace LANNETRA
{
	using UnityEngine;
	using UnityEngine.UI;

	public class MileStoneMarkerComponent : MonoBehaviour
	{
		[SerializeField]
		private Color normalTextColor = Color.white;

		[Tooltip("The component containing the distance text")]
		[SerializeField]
		private Text textComponent;

		[Tooltip("The marker image component used for the arrow")]
		[SerializeField]
		private Image markerImageComponent;

		[Header("Normal state")]
		[SerializeField]
		private Sprite normalImage;

		[Header("Behind Ball state")]
		[Tooltip("The marker image shown after the ball has passed by")]
		[SerializeField]
		private Sprite behindBallImage;
		[SerializeField]
		private Color behindBallTextColor;

		private bool behindBall = false;

		/// <summary>
		/// Starting at int.MaxValue makes the marker count as ahead of the ball until a distance is
		/// set.
		/// </summary>
		int distance = int.MaxValue;
		public int Distance {
			get { return distance; }
			set
			{
				// A set made while the ball controller is absent is dropped, and the stored
				// distance stays unchanged.
				if (value != distance && MagnetBallController.Instance != null)
				{
					// For example, a start y of 2, a distance of 50 and a divider of 0.1 give y =
					// 7; x and z are always zero.
					this.transform.position = new Vector3(0f, MagnetBallController.Instance.StartPosition.y + value * MagnetBallController.Instance.DistanceScaleDivider);
					textComponent.text = value + " m";
					distance = value;
					GetComponent<CanvasGroup>().alpha = 1f;
				}
			}
		}

		private void Update()
		{
			if (MagnetBallController.Instance == null) return;

			bool newBehindBall = MagnetBallController.Instance.DistanceInLevel > distance;
			if(newBehindBall != behindBall) {
				if(newBehindBall) {
					SwitchMarkerTo(behindBallTextColor, behindBallImage);
				} else {
					SwitchMarkerTo(normalTextColor, normalImage);
				}

				behindBall = newBehindBall;
			}
		}

		private void SwitchMarkerTo(Color textColor, Sprite markerImg)
		{
			textComponent.color = textColor;
			markerImageComponent.sprite = markerImg;
		}
	}
}
