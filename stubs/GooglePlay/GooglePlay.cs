// Stand-in for the Android native plugin's Google Play services: sign-in, leaderboard, dialogs and
// messages, app invites, in-app billing and AdMob. No device and no Google account: sign-in connects
// at once, the leaderboard keeps the scores submitted in this run, dialogs print, and billing
// answers unpaid (a purchase fails and nothing is owned) unless a test's own call switches it to paid.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class SA_Singleton<T> where T : SA_Singleton<T>, new()
{
    static T _instance;

    public static T Instance { get { return _instance ?? (_instance = new T()); } }

    public static T instance { get { return Instance; } }

    public static bool IsDestroyed { get { return false; } }
}

public enum GPConnectionState { STATE_UNCONFIGURED, STATE_DISCONNECTED, STATE_CONNECTING, STATE_CONNECTED }

public class GooglePlayConnectionResult
{
    public int code;

    public bool IsSuccess { get { return code == 0; } }
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
    public static event Action ActionPlayerConnected = delegate { };
    public static event Action ActionPlayerDisconnected = delegate { };
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived = delegate { };

    public static GPConnectionState State = GPConnectionState.STATE_DISCONNECTED;

    public void Connect() { Connect(null); }

    public void Connect(string accountName)
    {
        // Connects at once with code 0, so IsSuccess is true; the real sign-in is asynchronous and
        // can fail.
        State = GPConnectionState.STATE_CONNECTED;
        ActionConnectionResultReceived(new GooglePlayConnectionResult());
        ActionPlayerConnected();
    }
}

public class GooglePlayerTemplate
{
    public string playerId;
}

public enum GPBoardTimeSpan { TODAY, WEEK, ALL_TIME }

public enum GPCollectionType { GLOBAL, FRIENDS }

public class GPScore
{
    public long LongScore;
}

public class GPLeaderBoard
{
    public string Id;
    public readonly Dictionary<string, long> scores = new Dictionary<string, long>();

    public GPScore GetCurrentPlayerScore(GPBoardTimeSpan span, GPCollectionType collection)
    {
        // Ignores span and collection: every query gives the player's best score of this run, 0
        // when none was submitted.
        scores.TryGetValue(GooglePlayManager.Instance.player.playerId, out long score);
        return new GPScore { LongScore = score };
    }
}

public class GooglePlayResult
{
    public bool isSuccess;
    public string message = "";
}

public class GP_LeaderboardResult : GooglePlayResult
{
    public GPLeaderBoard Leaderboard;
}

public class GPGameRequest
{
    public string playload;
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
    public static event Action<GP_LeaderboardResult> ActionScoreSubmited = delegate { };
    public static event Action<GooglePlayResult> ActionScoresListLoaded = delegate { };
    public static event Action<List<GPGameRequest>> ActionGameRequestsAccepted = delegate { };
    public static event Action<string> ActionOAuthTokenLoaded = delegate { };
    public static event Action<List<string>> ActionAvailableDeviceAccountsLoaded = delegate { };

    readonly Dictionary<string, GPLeaderBoard> _boards = new Dictionary<string, GPLeaderBoard>();

    /// <summary>One player per running copy of the game.</summary>
    public GooglePlayerTemplate player = new GooglePlayerTemplate { playerId = "player" + Environment.ProcessId };
    public List<string> deviceGoogleAccountList = new List<string>();
    public string loadedAuthToken = "";

    GPLeaderBoard Board(string id)
    {
        if (!_boards.TryGetValue(id, out GPLeaderBoard board)) _boards[id] = board = new GPLeaderBoard { Id = id };
        return board;
    }

    /// <summary>Keeps the player's best score on the board and reports the submit.</summary>
    public void SubmitScore(string leaderboardName, long score)
    {
        GPLeaderBoard board = Board(leaderboardName);
        board.scores.TryGetValue(player.playerId, out long best);
        // Keeps the higher score regardless of the board's sort order, in memory only.
        board.scores[player.playerId] = Math.Max(best, score);
        ActionScoreSubmited(new GP_LeaderboardResult { isSuccess = true, message = "score submitted", Leaderboard = board });
    }

    /// <summary>Prints the board named so, with every player's score on it.</summary>
    public void ShowLeaderBoard(string leaderboardName)
    {
        GPLeaderBoard board = Board(leaderboardName);
        // Only logs the board; the real call opens the Google Play leaderboard screen.
        Debug.Log("Leaderboard " + leaderboardName + ":" + (board.scores.Count == 0 ? " no scores" : ""));
        foreach (KeyValuePair<string, long> entry in board.scores) Debug.Log("  " + entry.Key + " " + entry.Value);
    }
}

public enum AndroidDialogResult { YES, NO, CLOSED }

public class AndroidDialog
{
    public event Action<AndroidDialogResult> ActionComplete = delegate { };

    /// <summary>Prints the dialog; no one answers it.</summary>
    public static AndroidDialog Create(string title, string message, string yes, string no)
    {
        Debug.Log("Dialog: " + title + ": " + message + " [" + yes + "] [" + no + "]");
        // ActionComplete is never raised, so a caller waiting for YES or NO gets no answer.
        return new AndroidDialog();
    }
}

public class AndroidMessage
{
    public static AndroidMessage Create(string title, string message)
    {
        Debug.Log("Message: " + title + ": " + message);
        return new AndroidMessage();
    }
}

public static class AN_PoupsProxy
{
    public static void showMessage(string title, string message) { AndroidMessage.Create(title, message); }
}

public class GP_AppInviteBuilder
{
    public string title;
    public string message;
    public string deepLink;
    public string callToActionText;

    public GP_AppInviteBuilder(string title) { this.title = title; }

    public void SetMessage(string value) { message = value; }

    public void SetDeepLink(string value) { deepLink = value; }

    public void SetCallToActionText(string value) { callToActionText = value; }
}

public class GP_SendAppInvitesResult
{
    public bool IsSucceeded;
    public string Message = "";
    public string[] InvitationIds = new string[0];
}

public class GP_AppInvitesController : SA_Singleton<GP_AppInvitesController>
{
    public static event Action<GP_SendAppInvitesResult> ActionAppInvitesSent = delegate { };

    /// <summary>Prints the dialog, which reports success with no recipients.</summary>
    public void StartInvitationDialog(GP_AppInviteBuilder builder)
    {
        Debug.Log("Invitation dialog: " + builder.title + ": " + builder.message + " " + builder.deepLink);
        ActionAppInvitesSent(new GP_SendAppInvitesResult { IsSucceeded = true });
    }
}

public class GooglePurchaseTemplate
{
    public string SKU;
}

public class GoogleProductTemplate
{
    public string Title;
}

public class AndroidInventory
{
    public readonly List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();
    public readonly List<string> Purchases = new List<string>();

    public bool IsProductPurchased(string sku) { return Purchases.Contains(sku); }
}

public class BillingResult
{
    public bool isSuccess;
    public int response;
    public string message = "";
    public GooglePurchaseTemplate purchase;
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
    public static event Action<BillingResult> ActionProductPurchased = delegate { };
    public static event Action<BillingResult> ActionProductConsumed = delegate { };
    public static event Action<BillingResult> ActionBillingSetupFinished = delegate { };
    public static event Action<BillingResult> ActionRetrieveProducsFinished = delegate { };

    const int BILLING_RESPONSE_RESULT_OK = 0;
    const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;

    readonly List<string> _skus = new List<string>();
    bool _paid;

    public AndroidInventory Inventory = new AndroidInventory();

    /// <summary>For a test's own call only: purchases succeed from then on.</summary>
    public void SwitchToPaidForTest() { _paid = true; }

    public void AddProduct(string sku) { if (!_skus.Contains(sku)) _skus.Add(sku); }

    public void LoadStore()
    {
        ActionBillingSetupFinished(new BillingResult { isSuccess = true, message = "Setup successful." });
    }

    public void RetrieveProducDetails()
    {
        Inventory.Products.Clear();
        // Each product's Title is its sku; no price or description comes from a store.
        foreach (string sku in _skus) Inventory.Products.Add(new GoogleProductTemplate { Title = sku });
        ActionRetrieveProducsFinished(new BillingResult { isSuccess = true, message = "Inventory refreshed." });
    }

    public void Purchase(string sku)
    {
        GooglePurchaseTemplate purchase = new GooglePurchaseTemplate { SKU = sku };
        if (!_paid)
        {
            // Until SwitchToPaidForTest, every purchase fails with the user-canceled response and
            // nothing is added to Inventory.
            ActionProductPurchased(new BillingResult { isSuccess = false, response = BILLING_RESPONSE_RESULT_USER_CANCELED, message = "Purchase not paid", purchase = purchase });
            return;
        }
        // A sku already owned is added again; real billing refuses to buy an owned item until it
        // is consumed.
        Inventory.Purchases.Add(sku);
        ActionProductPurchased(new BillingResult { isSuccess = true, response = BILLING_RESPONSE_RESULT_OK, message = "Purchase successful", purchase = purchase });
    }

    public void Consume(string sku)
    {
        bool owned = Inventory.Purchases.Remove(sku);
        ActionProductConsumed(new BillingResult { isSuccess = owned, response = owned ? BILLING_RESPONSE_RESULT_OK : 8, message = owned ? "Consumed" : "Item not owned", purchase = new GooglePurchaseTemplate { SKU = sku } });
    }
}

public enum GADBannerSize { BANNER, SMART_BANNER }

public class GoogleMobileAdBanner
{
    public bool ShowOnLoad;

    public void Show() { Debug.Log("AdMob banner shown"); }
}

/// <summary>AdMob: loads and shows at once, raising its events.</summary>
public class AndroidAdMobController : SA_Singleton<AndroidAdMobController>
{
    public event Action OnInterstitialLoaded = delegate { };
    public event Action OnInterstitialOpened = delegate { };

    public bool IsInited { get; private set; }
    public string InterstisialUnitId = "";

    public void Init(string adUnitId)
    {
        IsInited = true;
        if (InterstisialUnitId == "") InterstisialUnitId = adUnitId;
    }

    public void SetInterstisialsUnitID(string adUnitId) { InterstisialUnitId = adUnitId; }

    public void LoadInterstitialAd() { OnInterstitialLoaded(); }

    public void ShowInterstitialAd()
    {
        Debug.Log("AdMob interstitial shown");
        OnInterstitialOpened();
    }

    public void StartInterstitialAd()
    {
        // Loads and shows at once with no network and no ad content; the real SDK loads
        // asynchronously.
        LoadInterstitialAd();
        ShowInterstitialAd();
    }

    /// <summary>
    /// Ignores anchor and size; the banner only logs on Show and ShowOnLoad has no effect.
    /// </summary>
    public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size) { return new GoogleMobileAdBanner(); }
}
