// Stand-in for Unity Ads (an ad service): always supported, initialises at once, and Show calls the
// result callback at once with Advertisement.NextResult, which the host sets (Finished unless the
// example or a test sets Skipped or Failed). No ad is shown; each Show is logged and counted.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        // Host side: the result the next ads end with, and how many ads were shown.
        public static ShowResult NextResult { get; set; } = ShowResult.Finished;
        public static int ShowCount { get; private set; }

        static Advertisement()
        {
            Host.Resetting += () =>
            {
                NextResult = ShowResult.Finished;
                ShowCount = 0;
                isInitialized = false;
            };
        }

        public static bool isSupported
        {
            get { return true; }
        }

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowCount++;
            Debug.Log("Advertisement: ad '" + placementId + "' shown, result " + NextResult);
            options?.resultCallback?.Invoke(NextResult);
        }
    }
}
