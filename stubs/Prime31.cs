// Stand-ins for the Prime31 plug-ins: Play Games sign-in, billing, the Facebook dialog, AdMob and
// Chartboost. Sign-in succeeds for a local player; billing answers unpaid unless a test says otherwise.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public static class GPGManager
    {
        public static event Action<string> reloadDataForKeySucceededEvent;
        public static event Action userSignedOutEvent;
        public static event Action<string> authenticationFailedEvent;

        /// <summary>
        /// These events fire synchronously inside the calling method, so handlers run before
        /// authenticate or signOut returns, unlike the plug-in, whose answers arrive later from the
        /// device.
        /// </summary>
        internal static void SignedIn() { if (reloadDataForKeySucceededEvent != null) reloadDataForKeySucceededEvent("Achievements"); }
        internal static void SignedOut() { if (userSignedOutEvent != null) userSignedOutEvent(); }
        internal static void Failed(string error) { if (authenticationFailedEvent != null) authenticationFailedEvent(error); }
    }

    public static class PlayGameServices
    {
        static bool signedIn;
        public static readonly HashSet<string> achievements = new HashSet<string>();      // Host reads them.
        public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();   // Host reads them.
        public static string signInError;   // Host (tests): the next sign-ins fail with this error.

        public static bool isSignedIn() { return signedIn; }
        public static string getAuthToken() { return signedIn ? "local-player" : null; }

        public static void authenticate()
        {
            if (signInError != null) { GPGManager.Failed(signInError); return; }
            signedIn = true;
            GPGManager.SignedIn();
        }

        public static void signOut()
        {
            signedIn = false;
            GPGManager.SignedOut();
        }

        public static void unlockAchievement(string achievementId, bool showsCompletionNotification) { achievements.Add(achievementId); }
        public static void submitScore(string leaderboardId, long score, string scoreTag) { scores[leaderboardId] = score; }
        public static void showLeaderboards() { Debug.Log("Leaderboards: " + string.Join(", ", scores)); }
        public static void showAchievements() { Debug.Log("Achievements: " + string.Join(", ", achievements)); }
    }

    public class GooglePurchase
    {
        public string productId;
        public override string ToString() { return productId; }
    }

    public class GoogleSkuInfo
    {
        public string productId;
        public string price;
    }

    public static class GoogleIABManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        internal static void Supported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
        /// <summary>
        /// The purchase list is always empty, so querying the inventory never restores an earlier
        /// purchase.
        /// </summary>
        internal static void Inventory(List<GoogleSkuInfo> skus) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(new List<GooglePurchase>(), skus); }
        internal static void Bought(string sku) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(new GooglePurchase { productId = sku }); }
        internal static void Failed(string error, int response) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }
        internal static void Consumed(string sku) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(new GooglePurchase { productId = sku }); }
    }

    public static class GoogleIAB
    {
        public enum Answer { Unpaid, Paid, AlreadyOwned }
        public static Answer answer = Answer.Unpaid;                          // Host (tests only) sets it.
        public static readonly List<GoogleSkuInfo> inventory = new List<GoogleSkuInfo>();   // Host fills it: the store's catalogue.

        public static void init(string publicKey) { GoogleIABManager.Supported(); }

        public static void queryInventory(string[] skus)
        {
            GoogleIABManager.Inventory(inventory.FindAll(s => Array.IndexOf(skus, s.productId) >= 0));
        }

        public static void purchaseProduct(string sku)
        {
            if (answer == Answer.Paid) GoogleIABManager.Bought(sku);
            else if (answer == Answer.AlreadyOwned) GoogleIABManager.Failed("Item Already Owned", 7);
            else GoogleIABManager.Failed("Purchase not paid", 1);
        }

        /// <summary>
        /// Reports success for any sku, whether it was bought or not.
        /// </summary>
        public static void consumeProduct(string sku) { GoogleIABManager.Consumed(sku); }
    }

    public static class FacebookManager
    {
        public static event Action<string> dialogCompletedWithUrlEvent;
        internal static void Completed(string url) { if (dialogCompletedWithUrlEvent != null) dialogCompletedWithUrlEvent(url); }
    }

    // The dialog completes at once with the address of the post.
    public static class FacebookAndroid
    {
        public static void showDialog(string dialogType, Dictionary<string, string> parameters)
        {
            FacebookManager.Completed(parameters["link"] + "#post");
        }
    }

    public static class AdMobAndroid
    {
        public static void requestInterstital(string adUnitId) { }
        /// <summary>
        /// Always true, so an interstitial counts as ready without any request having loaded it.
        /// </summary>
        public static bool isInterstitalReady() { return true; }
        public static void displayInterstital() { Debug.Log("AdMob interstitial"); }
    }

    public static class ChartboostAndroid
    {
        public static void init(string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession) { }
        public static void cacheInterstitial(string location) { }
        /// <summary>
        /// Always true, so a location counts as cached even if cacheInterstitial was never called
        /// for it.
        /// </summary>
        public static bool hasCachedInterstitial(string location) { return true; }
        public static void showInterstitial(string location) { Debug.Log("Chartboost interstitial " + location); }
    }

    public static class DateTimeExtensions
    {
        public static long toEpochTime(this DateTime self)
        {
            return (long)(self.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }
    }
}
