// Stand-in for Unity Ads' (legacy) UnityEngine.Advertisements.Advertisement: no ad service; once initialized, an ad "plays"
// to its end at once (else it fails), printing what it is asked.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        // Unity Ads supports the game's platform (Android).
        public static bool isSupported => true;
        public static bool isInitialized { get; private set; }

        static Advertisement()
        {
            Engine.Resetting += () => isInitialized = false;
        }

        public static void Initialize(string gameId, bool testMode)
        {
            Debug.Log($"[Ads] Initialize game {gameId} (test mode {testMode})");
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized && !string.IsNullOrEmpty(placementId);
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            var result = IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed;
            Debug.Log($"[Ads] Show {placementId}: {result}");
            showOptions?.resultCallback?.Invoke(result);
        }
    }
}
