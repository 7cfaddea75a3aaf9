/*
 * Counts a level's time down once the game manager signals the start. It raises events when the
 * shown whole-second value drops, while the countdown window is reached, and when time runs out.
 * The timer stops itself at the end, or when the menu enters debriefing. StartTimer unsubscribes
 * from the game start, so later start signals do not restart it.
 */
namespace LANNETRA
{
	using System;
	using Welsaro.Core;
	using UnityEngine;

	public class GameTimer : Singleton<GameTimer>
	{
		[SerializeField] [Tooltip("Available time in the level, measured in seconds")]
		private float totalGameTime = 55f;

		[SerializeField] [Tooltip("Time at which the countdown starts")]
		private float countdownStartTime = 5.0f;

		/// <summary>
		/// Subtracted before rounding up in RemainingTime, so the shown value reaches zero
		/// timeShift seconds before the raw time does.
		/// </summary>
		[SerializeField] [Tooltip("Virtual timeshift for end of countdown")]
		private int timeShift = 1;

		private int previousRemainingTime = 0;
		private float remainingTime;
		private bool timerStarted;

		#region Unity functions

		#region GameObject

		public event Action OnTimerEnded;

		public event Action OnCountdownStarted;

		public event Action OnCountdownWillChange;

		#endregion

		#endregion

		public float TotalGameTime {
			get {
				return totalGameTime;
			}
		}

		public int RemainingTime {
			// For example, a raw 3.2 with a shift of 1 gives CeilToInt(2.2) = 3, and a raw 1.0
			// gives 0, which ends the timer.
			get { return Mathf.CeilToInt(remainingTime - timeShift); }
		}

		public bool TimerStarted
		{
			get { return timerStarted; }
		}

		public override void Init()
		{
			base.Init();

			remainingTime = totalGameTime;

			GameManager.Instance.OnGameStarted += HandleOnGameStarted;
			NotificationManager.AddListener(Notifications.MainMenuStateChangedEvent, OnMenuStateChangedHandler);

			OnMenuStateChangedHandler(MenuState.NotInit);
		}

		void OnMenuStateChangedHandler(object stateObject)
		{
			var menuState = (MenuState)stateObject;

			if (menuState == MenuState.Debriefing)
			{
				timerStarted = false;
			}
		}

		private void LateUpdate()
		{
			if (timerStarted == false)
			{
				return;
			}

			// Taken before the subtraction so that a drop in the shown whole second can be
			// detected within this frame.
			this.previousRemainingTime = RemainingTime;

			remainingTime -= Time.smoothDeltaTime;

			// The chane in the timer value is invisible to the player
			// So we need to let the ui know, so it can update its text
			if (RemainingTime < this.previousRemainingTime)
			{
				if (OnCountdownWillChange != null)
				{
					OnCountdownWillChange();
				}
			}

			// The end event fires once, because clearing timerStarted makes later frames return
			// early.
			if (RemainingTime <= 0)
			{
				if (OnTimerEnded != null)
				{
					OnTimerEnded();
				}

				timerStarted = false;

			}
			else
			{
				// Compares the raw time, not the shifted value, and raises the event on every
				// frame inside the window, not just the first.
				if (remainingTime <= countdownStartTime)
				{
					if (OnCountdownStarted != null)
					{
						OnCountdownStarted();
					}
				}
			}
		}

		private void HandleOnGameStarted()
		{
			StartTimer();
		}

		private void StartTimer()
		{
			Debug.LogWarning("GameTimer:StartTimer");
			timerStarted = true;
			GameManager.Instance.OnGameStarted -= HandleOnGameStarted;
			remainingTime = totalGameTime;
		}

		/// <summary>
		/// Clearing the events drops all subscribers when the singleton is destroyed, and the
		/// destroyed timer stops listening to the menu and the game's start.
		/// </summary>
		protected override void HandleDestroy()
		{
			OnCountdownStarted = null;
			OnCountdownWillChange = null;
			OnTimerEnded = null;
			NotificationManager.RemoveListener(Notifications.MainMenuStateChangedEvent, OnMenuStateChangedHandler);
			GameManager.Instance.OnGameStarted -= HandleOnGameStarted;
		}
	}
}
