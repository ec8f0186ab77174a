// Stand-in for the Unity Ads SDK: initializes, is ready, and a shown ad plays for a second of frames,
// isShowing meanwhile, then reports its result (Finished unless the host's `ad` command or a test sets
// another) through resultCallback.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions { public Action<ShowResult> resultCallback; }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }
        public static bool isShowing { get; private set; }
        public static bool ready;
        public static ShowResult result;

        public static void Initialize(string gameId, bool testMode) { isInitialized = true; Console.WriteLine("[ads] initialized " + gameId); }
        public static bool IsReady(string placementId) => isInitialized && ready && !isShowing;

        public static void Show(string placementId, ShowOptions options)
        {
            isShowing = true;
            Console.WriteLine("[ads] show " + placementId);
            Engine.Later(() =>
            {
                isShowing = false;
                Console.WriteLine("[ads] " + placementId + " " + result);
                options?.resultCallback?.Invoke(result);
            }, 1);
        }

        internal static void Reset() { isInitialized = isShowing = false; ready = true; result = ShowResult.Finished; }
    }
}
