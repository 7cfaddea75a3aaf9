// Stand-in for Unity's Social API (the platform's sign-in and leaderboards): the local player
// signs in at once, and reported scores are kept in memory, the best per player and leaderboard.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IScore
    {
        string leaderboardID { get; }

        string userID { get; }

        long value { get; }
    }

    public interface ILocalUser
    {
        string id { get; }

        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static readonly LocalUser player = new LocalUser();
        private static readonly List<Score> scores = new List<Score>();

        public static ILocalUser localUser
        {
            get { return player; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Score best = scores.Find(s => s.leaderboardID == board && s.userID == player.id);
            if (best == null)
            {
                scores.Add(new Score(board, player.id, score));
            }
            else if (score > best.value)
            {
                best.value = score;
            }
            callback?.Invoke(player.authenticated);
        }

        public static void LoadScores(string board, Action<IScore[]> callback)
        {
            callback(scores.Where(s => s.leaderboardID == board).OrderByDescending(s => s.value).ToArray<IScore>());
        }

        // For tests: the leaderboard as a new install finds it.
        internal static void ClearScores()
        {
            scores.Clear();
        }

        public static void ShowLeaderboardUI()
        {
            // Prints the scores to the log instead of opening the platform's leaderboard screen.
            Debug.Log("[Leaderboard] " + (scores.Count == 0 ? "no scores" : string.Join(", ",
                scores.OrderByDescending(s => s.value).Select(s => s.leaderboardID + ": " + s.userID + " " + s.value))));
        }

        private sealed class LocalUser : ILocalUser
        {
            public string id
            {
                get { return "LocalPlayer"; }
            }

            public bool authenticated { get; private set; }

            /// <summary>
            /// Sign-in always succeeds and the callback runs before Authenticate returns, whereas
            /// Unity's Social on a device reports later and can report false.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback(true);
            }
        }

        private sealed class Score : IScore
        {
            public Score(string board, string user, long value)
            {
                leaderboardID = board;
                userID = user;
                this.value = value;
            }

            public string leaderboardID { get; }

            public string userID { get; }

            public long value { get; set; }
        }
    }
}
