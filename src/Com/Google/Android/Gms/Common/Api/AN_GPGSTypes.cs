/*
 * Declares C# interfaces shaped after Google Play services Java types: a result that carries a
 * Status, a callback typed to such a result, getters for player statistics, and a stats service
 * whose loadPlayerStats returns a pending result for an API client. IClientImpl groups
 * per-platform hooks that build a platform configuration from the client configuration, create a
 * token client, fetch player stats through a native API client pointer and pass them with a status
 * code to a callback, and set where popups appear.
 */
using UnityEngine;
using System;
using GooglePlayGames;

namespace Com.Google.Android.Gms.Common.Api
{
    public interface Result
    {
        Status getStatus();
    }

    /// <summary>
    /// The constraint lets a callback read getStatus from any result it receives.
    /// </summary>
    public interface ResultCallback<R> where R : Result
    {
        void onResult(R arg_Result_1);
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface PlayerStats
    {
        float getAverageSessionLength();
        float getChurnProbability();
        int getDaysSinceLastPlayed();
        int getNumberOfPurchases();
        int getNumberOfSessions();
        float getSessionPercentile();
        float getSpendPercentile();
        float getSpendProbability();
        float getHighSpenderProbability();
        float getTotalSpendNext28Days();
    }

    public interface Stats
    {
        Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
    }

    /// <summary>
    /// Adds the loaded PlayerStats to the status that every Result carries.
    /// </summary>
    public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result
    {
        PlayerStats getPlayerStats();
    }
}

namespace GooglePlayGames
{
    /// <summary>
    /// Reports progress for an id and answers success or failure through the callback.
    /// </summary>
    internal delegate void ReportProgress(string id, double progress, System.Action<bool> callback);
    internal interface IClientImpl
    {
        GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration(GooglePlayGames.BasicApi.PlayGamesClientConfiguration clientConfig);
        TokenClient CreateTokenClient(bool reset);
        void GetPlayerStats(System.IntPtr apiClientPtr, Action<GooglePlayGames.BasicApi.CommonStatusCodes, GooglePlayGames.BasicApi.PlayerStats> callback);
        void SetGravityForPopups(System.IntPtr apiClient, GooglePlayGames.BasicApi.Gravity gravity);
    }
}
