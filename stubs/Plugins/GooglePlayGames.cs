// Stand-in for the sign-in SDK (Google Play Games and its Android bindings): empty types, named by
// the SDK interfaces kept in src/ (IClientImpl, TokenClient, InvitationReceivedDelegate, Stats,
// Stats_LoadPlayerStatsResult) so they compile. No job of the game calls them.

public class PlayerStats
{
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration
    {
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes
    {
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation
    {
    }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }

    public class GoogleApiClient
    {
    }

    public class PendingResult<R>
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
