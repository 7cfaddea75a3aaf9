using GooglePlayGames.BasicApi;
using System;
namespace GooglePlayGames
{
    /// <summary>
    /// This abstraction class is used to plug in the native games client SDK which uses protocol buffers in place of PODs.
    /// 
    /// This class is a first class citizen in the IClientImpl and will be used to fetch OAuth tokens based on Android
    /// accounts and package fingerprints.
    /// </summary>
    internal interface TokenClient
    {
        /// <summary>
        /// Gets the email address associated with the account being used to provide OAuth tokens.
        /// 
        /// This will block until the email address associated with this token client is available.
        /// 
        /// Calling this will force the current thread to block until this is ready.
        /// </summary>
        /// <returns>the email address for an account</returns>
        string GetEmail();
        /// <summary>
        /// The asynchronous form of GetEmail, which passes a status code together with the email,
        /// so it does not block the caller.
        /// </summary>
        void GetEmail(Action<CommonStatusCodes, string> callback);
        /// <summary>
        /// Gets an OAuth 2.0 access token to be used to refer to the currently signed in player
        /// to external servers. 
        /// 
        /// This token will refer to the server's client (based on the bundle id used to create this
        /// token client) and the currently signed in user.
        /// 
        /// This will block until the token has been fetched.
        /// </summary>
        /// <returns>the access token or null if rejected.</returns>
        string GetAccessToken();
        /// <summary>
        /// Gets an unambiguous identifier to be used to call your own application's backend.
        /// 
        /// Upon receiving an id token, you can verify that it really corresponds to the user it claims to be:
        /// https://developers.google.com/identity/sign-in/android/backend-auth
        /// 
        /// This method will execute its callback on the UI thread
        /// </summary>
        /// <returns>the id token or null if rejected.</returns>
        void GetIdToken(string serverClientId, Action<string> idTokenCallback);
        /// <summary>
        /// Sets the explanation to be shown when prompting the player for access to their account.
        /// </summary>
        /// <param name="rationale">Rationale.</param>
        void SetRationale(string rationale);
    }
}
