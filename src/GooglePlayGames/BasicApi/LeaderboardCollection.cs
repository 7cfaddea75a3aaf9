namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// A collection which encapsulates please utilize social and/or public sets.
    /// </summary>
    public enum LeaderboardCollection
    {
        /// <summary>
        /// Values start at 1, so 0 is not a valid member.
        /// </summary>
        Public = 1,
        Social = 2,
    }
}
