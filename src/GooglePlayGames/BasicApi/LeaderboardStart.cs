namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Where a leaderboard page starts. Values start at 1, so 0 is not a valid member.
    /// </summary>
    public enum LeaderboardStart
    {
        /// <summary>
        /// Return the top scores.
        /// </summary>
        TopScores = 1,
        /// <summary>
        /// Return scores using PlayerCentered pagination. The requests will selected scores page
        /// based on where that user fits into the scores for the requested time span.
        /// </summary>
        PlayerCentered = 2,
    }
}
