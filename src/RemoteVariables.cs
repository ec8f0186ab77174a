using UnityEngine;

/// <summary>
/// Gameplay, price and server values tuned from Unity remote settings, each read under its own
/// name. The initial values are the defaults used until remote settings hold one.
/// </summary>
public static class RemoteVariables
{
    public static float FingerSpeed = 8f;
    public static float FingerSensitivity = 4f;
    public static float ForwardSpeed = 8f;
    public static float CammeraFollowSpeed = 0.1f;
    public static float JumpHeight = 1.5f;
    public static int UpSpeedScore = 30;
    public static float UpSpeedMax = 1.3f;
    public static float FixLatency = 0f;

    public static int Block_Total = 8;
    public static float Block_MaxDistance = 3f;
    public static float Block_PerfectSize = 0.2f;
    public static int Block_PerfectTrigger = 5;
    public static int Block_BadTrigger = 3;
    public static float Block_DeltaSize = 0.2f;
    public static float Block_MinSize = 0.6f;
    public static float Block_MaxSize = 1.6f;
    public static float Block_Sag = 0.2f;

    // Spawner draws Random.Range(0, DiamondsRate * timeScale) == 1, so below 2 no diamond appears.
    public static float DiamondsRate = 5f;
    public static int BallPrice = 100;
    public static int ThemePrice = 200;
    public static float AdsTime = 60f;
    public static int MaxContinue = 1;
    public static int UnlockAllSongs = 0;
    public static int DefaultTheme = 0;
    public static int BurstMarketing = 0;

    // ConfigPath must end in songconfig.csv: the language file's URL is built by replacing it.
    public static string ConfigPath = "YOUR_SERVER_URL/songconfig.csv";
    public static string DataPath = "YOUR_SERVER_URL/";

    /// <summary>
    /// True once remote settings have reported fresh values; RemoteFilesData.IsReady waits for it.
    /// </summary>
    public static bool loaded = false;

    /// <summary>
    /// Takes the last fetched values at once and again whenever remote settings are updated.
    /// </summary>
    static RemoteVariables()
    {
        RemoteSettings.Updated += new RemoteSettings.UpdatedEventHandler(HandleRemoteUpdate);
        Load();
    }

    static void HandleRemoteUpdate()
    {
        Load();
        loaded = true;
    }

    /// <summary>
    /// A name missing from remote settings keeps its current value.
    /// </summary>
    static void Load()
    {
        FingerSpeed = RemoteSettings.GetFloat("FingerSpeed", FingerSpeed);
        FingerSensitivity = RemoteSettings.GetFloat("FingerSensitivity", FingerSensitivity);
        ForwardSpeed = RemoteSettings.GetFloat("ForwardSpeed", ForwardSpeed);
        CammeraFollowSpeed = RemoteSettings.GetFloat("CammeraFollowSpeed", CammeraFollowSpeed);
        JumpHeight = RemoteSettings.GetFloat("JumpHeight", JumpHeight);
        UpSpeedScore = RemoteSettings.GetInt("UpSpeedScore", UpSpeedScore);
        UpSpeedMax = RemoteSettings.GetFloat("UpSpeedMax", UpSpeedMax);
        FixLatency = RemoteSettings.GetFloat("FixLatency", FixLatency);

        Block_Total = RemoteSettings.GetInt("Block_Total", Block_Total);
        Block_MaxDistance = RemoteSettings.GetFloat("Block_MaxDistance", Block_MaxDistance);
        Block_PerfectSize = RemoteSettings.GetFloat("Block_PerfectSize", Block_PerfectSize);
        Block_PerfectTrigger = RemoteSettings.GetInt("Block_PerfectTrigger", Block_PerfectTrigger);
        Block_BadTrigger = RemoteSettings.GetInt("Block_BadTrigger", Block_BadTrigger);
        Block_DeltaSize = RemoteSettings.GetFloat("Block_DeltaSize", Block_DeltaSize);
        Block_MinSize = RemoteSettings.GetFloat("Block_MinSize", Block_MinSize);
        Block_MaxSize = RemoteSettings.GetFloat("Block_MaxSize", Block_MaxSize);
        Block_Sag = RemoteSettings.GetFloat("Block_Sag", Block_Sag);

        DiamondsRate = RemoteSettings.GetFloat("DiamondsRate", DiamondsRate);
        BallPrice = RemoteSettings.GetInt("BallPrice", BallPrice);
        ThemePrice = RemoteSettings.GetInt("ThemePrice", ThemePrice);
        AdsTime = RemoteSettings.GetFloat("AdsTime", AdsTime);
        MaxContinue = RemoteSettings.GetInt("MaxContinue", MaxContinue);
        UnlockAllSongs = RemoteSettings.GetInt("UnlockAllSongs", UnlockAllSongs);
        DefaultTheme = RemoteSettings.GetInt("DefaultTheme", DefaultTheme);
        BurstMarketing = RemoteSettings.GetInt("BurstMarketing", BurstMarketing);

        ConfigPath = RemoteSettings.GetString("ConfigPath", ConfigPath);
        DataPath = RemoteSettings.GetString("DataPath", DataPath);
    }
}
