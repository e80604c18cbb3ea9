// Stand-in-only (no Unity or SDK type): the accounts the host configures for the Google Play Games and
// Facebook stand-ins, and Reset() that clears the state of every service stand-in (for tests).
using System.Collections.Generic;

public static class StandInAccounts
{
    public static string GoogleId, GoogleName, FacebookId, FacebookName;
    public static List<(string Id, string Name)> Friends = new();

    public static void Reset()
    {
        GoogleId = GoogleName = FacebookId = FacebookName = null;
        Friends = new();
        GooglePlayGames.PlayGamesPlatform.Reset();
        Facebook.Unity.FB.Reset();
        GoogleMobileAds.Api.MobileAds.Reset();
        UnityEngine.Purchasing.UnityPurchasing.Reset();
    }
}
