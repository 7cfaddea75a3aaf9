namespace LANNETRA
{
	using System;
	using System.Globalization;
	using System.Linq;
	using I2.Loc;
	using UnityEngine;

	/// <summary>
	/// The player's records and the platform leaderboard. The best distance is kept on the device
	/// and every finished round is reported to the leaderboard. It is also the source of the
	/// {[RecordCurrent]} and {[RecordWorld]} parameters in localized texts.
	/// </summary>
	public static class SocialService
	{
		private const string LeaderboardId = "com.mivelia.lannetra.distance";

		private const string UserRecordKey = "com.mivelia.lannetra.userRecord";

		static SocialService()
		{
			LocalizationManager.ParamManagers.Add(new RecordParameters());
		}

		public static event Action RecordsUpdated;

		public static int CurrentUserRecord
		{
			get { return PlayerPrefs.GetInt(UserRecordKey, 0); }
		}

		/// <summary>
		/// The distance of the last finished round.
		/// </summary>
		public static int LastUserDistance { get; private set; }

		/// <summary>
		/// The best distance on the leaderboard, as last loaded.
		/// </summary>
		public static int CurrentGlobalRecord { get; private set; }

		public static bool IsUserAuthenticated
		{
			get { return Social.localUser.authenticated; }
		}

		/// <summary>
		/// Loads the leaderboard's best distance; the callback says whether any score was loaded.
		/// </summary>
		public static void LoadHighscores(Action<bool> callback)
		{
			Authenticate(authenticated =>
			{
				if (!authenticated)
				{
					callback(false);
					return;
				}
				Social.LoadScores(LeaderboardId, scores =>
				{
					CurrentGlobalRecord = scores.Length > 0 ? (int)scores.Max(score => score.value) : 0;
					RaiseRecordsUpdated();
					callback(scores.Length > 0);
				});
			});
		}

		/// <summary>
		/// Opens the platform's leaderboard screen, which lists the game's boards whatever id is
		/// given.
		/// </summary>
		public static void ShowLeaderboardUI(string leaderboardId = null)
		{
			Authenticate(authenticated =>
			{
				if (authenticated)
				{
					Social.ShowLeaderboardUI();
				}
			});
		}

		/// <summary>
		/// Records a finished round's distance: it is reported to the leaderboard and kept when it
		/// beats the best. Returns whether it was a new best.
		/// </summary>
		public static bool RecordDistance(int distance)
		{
			LastUserDistance = distance;
			bool newRecord = distance > CurrentUserRecord;
			if (newRecord)
			{
				PlayerPrefs.SetInt(UserRecordKey, distance);
			}
			Authenticate(authenticated =>
			{
				if (authenticated)
				{
					Social.ReportScore(distance, LeaderboardId, null);
				}
			});
			RaiseRecordsUpdated();
			return newRecord;
		}

		private static void Authenticate(Action<bool> then)
		{
			if (Social.localUser.authenticated)
			{
				then(true);
			}
			else
			{
				Social.localUser.Authenticate(then);
			}
		}

		private static void RaiseRecordsUpdated()
		{
			if (RecordsUpdated != null)
			{
				RecordsUpdated();
			}
		}

		private sealed class RecordParameters : ILocalizationParamsManager
		{
			public string GetParameterValue(string param)
			{
				switch (param)
				{
					case "RecordCurrent":
						return CurrentUserRecord.ToString(CultureInfo.InvariantCulture);
					case "RecordWorld":
						return CurrentGlobalRecord.ToString(CultureInfo.InvariantCulture);
					default:
						return null;
				}
			}
		}
	}
}
