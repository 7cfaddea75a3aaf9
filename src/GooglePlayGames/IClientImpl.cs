using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native.PInvoke;
namespace GooglePlayGames
{
    /// <summary>
    /// This is an interface that represents the external dependencies that the platform will rely on to complete
    /// it's operation.
    /// </summary>
    internal interface IClientImpl
    {
        /// <summary>
        /// Creates the platform configuration for initializing the Game Services SDK.
        /// </summary>
        /// <returns>The platform configuration.</returns>
        PlatformConfiguration CreatePlatformConfiguration();
        /// <summary>
        /// Creates the token client to access OAuth tokens for accessing Google Services.
        /// </summary>
        /// <returns>the token client.</returns>
        /// <param name="playerId">The player id of the player being authenticated</param>
        /// <param name="reset">If set to <c>true</c> the token client will be reset before returning.</param>
        TokenClient CreateTokenClient(string playerId, bool reset);
        /// <summary>
        /// Loads stats through a native API client pointer. The callback gets a status code and the
        /// stats.
        /// </summary>
        void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback);
    }
}
