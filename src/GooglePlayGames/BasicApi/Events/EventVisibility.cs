namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// The event visibility to aid in when updating event entities.
    /// </summary>
    public enum EventVisibility
    {
        /// <summary>
        /// No longer visible to the player.
        /// </summary>
        Hidden = 1,
        /// <summary>
        /// Visible to the player.
        /// </summary>
        Revealed = 2
    }
}
