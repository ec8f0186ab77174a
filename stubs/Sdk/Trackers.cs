// Stand-ins for the AppsFlyer and Tapstream tracking SDKs: they record and print the calls.
using System;
using System.Collections.Generic;

public static class AppsFlyer
{
    public static readonly List<string> calls = new List<string>();
    static void Record(string call) { calls.Add(call); Console.WriteLine("[appsflyer] " + call); }
    public static void setAppsFlyerKey(string key) => Record("setAppsFlyerKey " + key);
    public static void setAppID(string appID) => Record("setAppID " + appID);
    public static void init(string devKey) => Record("init " + devKey);
}

public class Tapstream
{
    public class Config { }
    public static readonly List<string> calls = new List<string>();
    /// <summary>
    /// This stub only records the account name; the real SDK starts a tracker with it.
    /// </summary>
    public static void Create(string accountName, string developerSecret, Config config)
    {
        calls.Add("Create " + accountName);
        Console.WriteLine("[tapstream] create " + accountName);
    }
}
