namespace LANNETRA
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.SceneManagement;
	using UnityEngine.UI;
	using Welsaro.Core;

	/// <summary>
	/// The game's state across levels: gems, the round's start and end, mute and level loading.
	/// It is kept across scene loads and boots the game's services.
	/// </summary>
	public class GameManager : Singleton<GameManager>
	{
		private const string GemCountKey = "com.mivelia.lannetra.gemCount";

		private readonly Dictionary<string, Text> cachedTexts = new Dictionary<string, Text>();

		private bool gameOverReported;

		private bool startScreenOnLoad = true;

		public event Action OnGameStarted;

		/// <summary>
		/// Raised with the change, after the count has changed.
		/// </summary>
		public event Action<int> OnGemsChanged;

		public event Action<bool> OnMuteChanged;

		public int GemCount
		{
			get { return PlayerPrefs.GetInt(GemCountKey, 0); }
		}

		public bool IsMuted { get; private set; }

		/// <summary>
		/// Whether the last round ended with a new best distance.
		/// </summary>
		public bool NewRecord { get; private set; }

		public override void Init()
		{
			base.Init();
			DontDestroyOnLoad(this.gameObject);
			TelbetorPromo.Create();
		}

		public void ReportGemChange(int change)
		{
			PlayerPrefs.SetInt(GemCountKey, this.GemCount + change);
			if (this.OnGemsChanged != null)
			{
				this.OnGemsChanged(change);
			}
		}

		public bool CanBuyItemForGems(int price)
		{
			return this.GemCount >= price;
		}

		public void BuyItemForGems(int price)
		{
			this.ReportGemChange(-price);
		}

		public void ReportGameStart()
		{
			this.gameOverReported = false;
			if (this.OnGameStarted != null)
			{
				this.OnGameStarted();
			}
		}

		/// <summary>
		/// Ends the round once, whoever reports it first: the ball stops, its distance is recorded,
		/// the end texts and the round's bonus are set and the debriefing shows.
		/// </summary>
		public void ReportGameOver()
		{
			if (this.gameOverReported)
			{
				return;
			}
			this.gameOverReported = true;

			int distance = 0;
			MagnetBallController ball = MagnetBallController.Instance;
			if (ball != null)
			{
				ball.Pause();
				distance = ball.DistanceInLevel;
			}
			this.NewRecord = SocialService.RecordDistance(distance);

			foreach (KeyValuePair<string, Text> cached in this.cachedTexts)
			{
				if (cached.Value != null)
				{
					// The new-record pair shows after a record, the other pair otherwise.
					cached.Value.gameObject.SetActive(cached.Key.Contains("NewRecord") == this.NewRecord);
					if (cached.Key.StartsWith("UI_TextDistance"))
					{
						cached.Value.text = string.Format("{0} M", distance);
					}
				}
			}

			BonusButtonService.ChooseBonus();
			if (!IAPService.AdsRemoved)
			{
				TelbetorPromo.RequestTelbetorPromo();
			}
			MainMenuController.Instance.ShowSceneDebriefing();
		}

		public void ClearCache()
		{
			this.cachedTexts.Clear();
		}

		public void CacheText(string key, Text text)
		{
			this.cachedTexts[key] = text;
		}

		/// <summary>
		/// Mute silences every sound through the listener.
		/// </summary>
		public void ToggleMute()
		{
			this.IsMuted = !this.IsMuted;
			AudioListener.volume = this.IsMuted ? 0f : 1f;
			if (this.OnMuteChanged != null)
			{
				this.OnMuteChanged(this.IsMuted);
			}
		}

		/// <summary>
		/// A fresh level: the scene loads again. It opens on the start screen, or straight in a
		/// running round when showStartScreen is false.
		/// </summary>
		public void LoadGameLevel(bool showStartScreen)
		{
			this.startScreenOnLoad = showStartScreen;
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
		}

		public void RetryLevel()
		{
			this.LoadGameLevel(true);
		}

		/// <summary>
		/// Shows the loaded level's first screen; MainMenuController calls it once the level is up.
		/// </summary>
		public void StartLevel()
		{
			if (this.startScreenOnLoad)
			{
				MainMenuController.Instance.ShowSceneStart();
			}
			else
			{
				MainMenuController.Instance.ShowSceneGameplay();
				this.ReportGameStart();
			}
			this.startScreenOnLoad = true;
		}
	}
}
