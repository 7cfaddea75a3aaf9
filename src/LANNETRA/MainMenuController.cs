namespace LANNETRA
{
	using System.Collections;
	using Welsaro.Core;

	/// <summary>
	/// Holds the menu state. Each Show method sets the state and posts it to the listeners.
	/// </summary>
	public class MainMenuController : Singleton<MainMenuController>
	{
		public static MenuState MenuState { get; private set; }

		public bool IsStartscreen
		{
			get { return MenuState == MenuState.Start; }
		}

		public bool IsGameplay
		{
			get { return MenuState == MenuState.Gameplay; }
		}

		/// <summary>
		/// Leaving the debriefing for the start screen loads a fresh level, as a retry does.
		/// </summary>
		public void ShowSceneStart()
		{
			if (MenuState == MenuState.Debriefing)
			{
				GameManager.Instance.LoadGameLevel(true);
				return;
			}
			this.SetState(MenuState.Start);
		}

		public void ShowSceneGameplay()
		{
			this.SetState(MenuState.Gameplay);
		}

		public void ShowSceneShop()
		{
			this.SetState(MenuState.Shop);
		}

		public void ShowSceneDebriefing()
		{
			this.SetState(MenuState.Debriefing);
		}

		/// <summary>
		/// The level's first screen is posted a frame later, once every component's Start has run,
		/// so the NotInit setup in those Starts cannot hide what it shows.
		/// </summary>
		private IEnumerator Start()
		{
			yield return null;
			GameManager.Instance.StartLevel();
		}

		protected override void HandleDestroy()
		{
			MenuState = MenuState.NotInit;
		}

		private void SetState(MenuState state)
		{
			MenuState = state;
			NotificationManager.PostNotification(Notifications.MainMenuStateChangedEvent, (int)state);
		}
	}
}
