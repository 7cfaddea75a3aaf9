namespace LANNETRA
{
	using System;
	using UnityEngine;

	/// <summary>
	/// The player's input: a touch on the start screen or in gameplay pulls the ball toward the
	/// touched point. During gameplay it also notices when the launched ball has gone a while
	/// without a touch.
	/// </summary>
	public class MagnetTouchController : MonoBehaviour
	{
		[SerializeField]
		[Tooltip("Force per world unit between the ball and the touch, scaled by the ball's mass")]
		private float pullStrength = 50f;

		[SerializeField]
		[Tooltip("Seconds of gameplay without a touch before the time-out starts")]
		private float timeOutSeconds = 5f;

		private float lastTouchTime;

		private bool timeOutRunning;

		public static MagnetTouchController Instance { get; private set; }

		/// <summary>
		/// True when the time-out starts, false on the touch that ends it.
		/// </summary>
		public event Action<bool> TimeOutStarted;

		private void Awake()
		{
			Instance = this;
		}

		private void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		private void Update()
		{
			MagnetBallController ball = MagnetBallController.Instance;
			if (ball == null)
			{
				return;
			}

			MenuState state = MainMenuController.MenuState;
			bool pulling = (state == MenuState.Start || state == MenuState.Gameplay) && !ball.Paused;
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch touch = Input.GetTouch(i);
				if (pulling && touch.phase == TouchPhase.Began)
				{
					this.Pull(ball, touch.position);
				}
			}

			if (state == MenuState.Gameplay && ball.Started && !this.timeOutRunning && Time.time - this.lastTouchTime >= this.timeOutSeconds)
			{
				this.timeOutRunning = true;
				this.RaiseTimeOutStarted(true);
			}
		}

		/// <summary>
		/// The force points from the ball to the touched world point and grows with its distance;
		/// the ball's velocity is reset so it turns toward the touch.
		/// </summary>
		private void Pull(MagnetBallController ball, Vector2 screenPoint)
		{
			Vector3 point = Camera.main.ScreenToWorldPoint(screenPoint);
			point.z = ball.Transform.position.z;
			ball.ApplyForce(ball.Direction(point) * this.pullStrength * ball.Mass, true);

			this.lastTouchTime = Time.time;
			if (this.timeOutRunning)
			{
				this.timeOutRunning = false;
				this.RaiseTimeOutStarted(false);
			}
		}

		private void RaiseTimeOutStarted(bool started)
		{
			if (this.TimeOutStarted != null)
			{
				this.TimeOutStarted(started);
			}
		}
	}
}
