namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Indicates where Play games data should be loaded from.
    /// Cached data will be faster but may be out of date.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// The explicit values should be kept if the enum is ever passed as an int.
        /// </summary>
        ReadCacheOrNetwork = 0,
        ReadNetworkOnly = 1,
    }
}
