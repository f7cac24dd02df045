// Stand-in for the ad service: ads are ready once initialised, and Show answers FINISHED from the
// stand-in network unless a test's own call to TestSetup chose otherwise.
using System;

public enum AdType { INTERSTITIAL, REWARDED }
public enum AdResult { FINISHED, SKIPPED, NOT_AVAILABLE }

public static class AdsManager
{
    public const string Network = "stand-in";
    static bool initialized;
    static AdResult answer = AdResult.FINISHED;

    public static void Initialize() => initialized = true;
    public static bool IsAvailable(AdType type) => initialized;

    public static void Show(AdType type, Action<AdResult, string> callback)
    {
        AdResult result = IsAvailable(type) ? answer : AdResult.NOT_AVAILABLE;
        Console.WriteLine("Ad " + type + ": " + result);
        callback(result, Network);
    }

    // For tests only.
    public static void TestSetup(bool initialized, AdResult answer)
    {
        AdsManager.initialized = initialized;
        AdsManager.answer = answer;
    }
}
