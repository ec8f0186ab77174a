// Stand-in for the Google Play Games plug-in: declarations only of the types AN_GPGSTypes.cs names.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }
    public class GoogleApiClient { }
    public class PendingResult<R> { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject { }
}

namespace GooglePlayGames
{
    public class TokenClient { }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration { }
}

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration { }
    public enum CommonStatusCodes { Success }
    public class PlayerStats { }
    public enum Gravity { TOP, BOTTOM }
}
