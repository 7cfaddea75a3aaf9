namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// How we set up leaderboard span.
    /// </summary>
    public enum LeaderboardTimeSpan
    {
        /// <summary>
        /// Retrieve scores for the daily span.
        /// </summary>
        Daily = 1,
        /// <summary>
        /// Retrieve scores for the weekly span.
        /// </summary>
        Weekly = 2,
        /// <summary>
        /// Retrieve scores for for all time.
        /// </summary>
        AllTime = 3
    }
}
