/*
 * Holds game-wide state in static members: fixed store constants, per-run counters, and player
 * values that are persisted through UserPrefs. Most persisted values are cached in private fields,
 * where a negative number (or null) means "not loaded yet". Getters load from storage on first
 * read. Setters update the cache and write through at once, so cache and storage agree as long as
 * every write goes through these properties. The static constructor runs before any member is
 * first used and sets up the display, ads and tmpCoin. The notification helpers cancel and
 * reschedule four stored notification IDs, using Next to find the coming Saturday.
 */
using UnityEngine;

public static class MainManager
{
    // store specific data
    public const string gameName = "Loop Taxi";
    public const string gameBundle = "mobi.garnodor.looptaxi";
    public const string gameVersion = "1.46";
    public const int gameVersionCode = 36;
    public const string settingsURL = "http://s.garnodor.example/looptaxi/sync.php";
    public const string inviteURL = "http://s.garnodor.example/looptaxi";
    public const string moreGamesUrl = "market://search?q=pub:Garnodor";
    public const string plusOneURL = "https://market.android.com/details?id=mobi.garnodor.looptaxi";
    public const string rateURL = "market://details?id=mobi.garnodor.looptaxi";

    // Game global
    public static Maps currentMap;
    public static int difficulty = 1;
    public static bool gameEnded;
    public static bool gamePaused;
    public static Texture playerPhoto;
    public static int tmpCoin;
    public static int tmpTicket;

    /// <summary>
    /// These start at -1 so the getters load from storage on first read. A stored ID of 0 means
    /// nothing is scheduled, and CancelAllNotifications relies on that.
    /// </summary>
    private static int _dailyBonusPushID = -1;
    private static int _recall1PushID = -1;
    private static int _recall2PushID = -1;
    private static int _saturdayPushID = -1;

    private static string _playerName = string.Empty;
    /// <summary>
    /// -1 marks a value not yet read. playerLevel checks for exactly -1, while the other getters
    /// treat any negative value as unloaded.
    /// </summary>
    private static int _playerLevel = -1;
    private static int _playerCoin = -1;
    private static int _playerTicket = -1;
    private static int _launchCount = -1;
    private static int _rateShow = -1;
    private static string _pushToken = null;

    /// <summary>
    /// Per-run counters kept only in memory; nothing in this class persists them.
    /// </summary>
    private static int _nearmissCount;
    private static int _nitroCount;
    private static int _coinCount;
    private static int _stopLightCount;
    private static int _nonStopCount;
    private static int _loopCount;

    public static int nearmissCount { get { return _nearmissCount; } set { _nearmissCount = value; } }
    public static int nitroCount { get { return _nitroCount; } set { _nitroCount = value; } }
    public static int coinCount { get { return _coinCount; } set { _coinCount = value; } }
    public static int stopLightCount { get { return _stopLightCount; } set { _stopLightCount = value; } }
    public static int nonStopCount { get { return _nonStopCount; } set { _nonStopCount = value; } }
    public static int loopCount { get { return _loopCount; } set { _loopCount = value; } }

    public static string playerName
    {
        get
        {
            // The name is read from storage on every get, so the cached field is overwritten each
            // time. When it is empty, a name is built from the localized "Driver" text and a
            // number from Random.Range(100000, 999999), whose upper bound is exclusive, e.g.
            // "Driver 482913". It is written back so later reads return the same name.
            _playerName = UserPrefs.GetString("PlayerName", string.Empty);
            if (_playerName == string.Empty)
            {
                _playerName = I2.Loc.LocalizationManager.GetTranslation("Driver") + " " + Random.Range(100000, 999999);
            }

            UserPrefs.SetString("PlayerName", _playerName);

            return _playerName;
        }
        set
        {
            _playerName = value;
            UserPrefs.SetString("PlayerName", _playerName);
        }
    }

    public static int playerCoin
    {
        get
        {
            if (_playerCoin < 0)
            {
                _playerCoin = UserPrefs.GetInt("PlayerCoin", 0);
            }

            return _playerCoin;
        }
        set
        {
            _playerCoin = value;

            // Negative balances are clamped to 0 before storing; setting -30 stores 0. This also
            // keeps the cache out of the negative "not loaded" range.
            if (_playerCoin < 0)
            {
                _playerCoin = 0;
            }

            UserPrefs.SetInt("PlayerCoin", _playerCoin);
        }
    }

    public static int playerLevel
    {
        get
        {
            if (_playerLevel == -1)
            {
                _playerLevel = UserPrefs.GetInt("Level", 1);
            }

            return _playerLevel;
        }
        set
        {
            _playerLevel = value;
            UserPrefs.SetInt("Level", _playerLevel);
        }
    }

    public static int playerTicket
    {
        get
        {
            if (_playerTicket < 0)
            {
                // A first-time player starts with 2 tickets. Unlike playerCoin, the setter stores
                // the value as given, with no clamping.
                _playerTicket = UserPrefs.GetInt("PlayerTicket", 2);
            }

            return _playerTicket;
        }
        set
        {
            _playerTicket = value;
            UserPrefs.SetInt("PlayerTicket", _playerTicket);
        }
    }

    public static string referrer
    {
        get
        {
            string result = UserPrefs.GetString("Referrer", string.Empty);
            // CyreRa.Tools.referrer is consulted only when nothing is stored. A non-empty result
            // is saved, so the stored value is used on later reads.
            if (result.Equals(string.Empty))
            {
                result = CyreRa.Tools.referrer;

                if (!result.Equals(string.Empty))
                {
                    UserPrefs.SetString("Referrer", result);
                }
            }

            return result;
        }
        set { UserPrefs.SetString("Referrer", value); }
    }

    public static string pushToken
    {
        // The unloaded marker is null, not empty, so an empty stored token is cached and not read
        // again.
        get { if (_pushToken == null) { _pushToken = UserPrefs.GetString("PushToken", string.Empty); } return _pushToken; }
        set { _pushToken = value; UserPrefs.SetString("PushToken", _pushToken); }
    }

    public static int dailyBonusPushID
    {
        get { if (_dailyBonusPushID < 0) { _dailyBonusPushID = UserPrefs.GetInt("dailyBonusPushID", 0); } return _dailyBonusPushID; }
        set { _dailyBonusPushID = value; UserPrefs.SetInt("dailyBonusPushID", _dailyBonusPushID); }
    }

    public static int recall1PushID
    {
        get { if (_recall1PushID < 0) { _recall1PushID = UserPrefs.GetInt("recall1PushID", 0); } return _recall1PushID; }
        set { _recall1PushID = value; UserPrefs.SetInt("recall1PushID", _recall1PushID); }
    }

    public static int recall2PushID
    {
        get { if (_recall2PushID < 0) { _recall2PushID = UserPrefs.GetInt("recall2PushID", 0); } return _recall2PushID; }
        set { _recall2PushID = value; UserPrefs.SetInt("recall2PushID", _recall2PushID); }
    }

    public static int saturdayPushID
    {
        get { if (_saturdayPushID < 0) { _saturdayPushID = UserPrefs.GetInt("saturdayPushID", 0); } return _saturdayPushID; }
        set { _saturdayPushID = value; UserPrefs.SetInt("saturdayPushID", _saturdayPushID); }
    }

    public static string advertising_id
    {
        get
        {
            string result = string.Empty;
            // Calls into Java to get the current Unity activity and ask Google Play services'
            // AdvertisingIdClient for the ID. Any exception is swallowed and the empty string is
            // returned. Nothing is cached, so each read repeats the call.
            try
            {
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaClass client = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient");
                AndroidJavaObject adInfo = client.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", currentActivity);
                result = adInfo.Call<string>("getId");
            }
            catch (System.Exception)
            {
            }

            return result;
        }
    }

    public static bool rejectedSignIn
    {
        // Not cached; storage is read on every get, and the value defaults to true when the key
        // was never set.
        get { return UserPrefs.GetBool("RejectedSignIn", true); }
        set { UserPrefs.SetBool("RejectedSignIn", value); }
    }

    public static int launchCount
    {
        get { if (_launchCount < 0) { _launchCount = UserPrefs.GetInt("LaunchCount", 0); } return _launchCount; }
        set { _launchCount = value; UserPrefs.SetInt("LaunchCount", _launchCount); }
    }

    public static int rateShow
    {
        get { if (_rateShow < 0) { _rateShow = UserPrefs.GetInt("RateShow", 0); } return _rateShow; }
        set { _rateShow = value; UserPrefs.SetInt("RateShow", _rateShow); }
    }

    static MainManager()
    {
        // Targets 60 frames per second and keeps the screen from sleeping.
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Singleton<CyreRa.Mediation>.Instance.Init("YOUR_ADMOB_APP_ID", "YOUR_ADMOB_AD_UNIT_ID_1", "YOUR_ADMOB_AD_UNIT_ID_2", "YOUR_ADMOB_AD_UNIT_ID_3");

        MenuManager.CacheAds();

        // Reading playerCoin here also loads its cache, so tmpCoin starts equal to the stored
        // balance.
        tmpCoin = playerCoin;
    }

    public static void CancelAllNotifications()
    {
        // Each ID is cancelled only when it is nonzero, then reset to 0 and persisted. A second
        // call in a row therefore cancels nothing.
        if (dailyBonusPushID != 0) { CyreRa.Notification.cancelNotification(dailyBonusPushID); dailyBonusPushID = 0; }
        if (recall1PushID != 0) { CyreRa.Notification.cancelNotification(recall1PushID); recall1PushID = 0; }
        if (recall2PushID != 0) { CyreRa.Notification.cancelNotification(recall2PushID); recall2PushID = 0; }
        if (saturdayPushID != 0) { CyreRa.Notification.cancelNotification(saturdayPushID); saturdayPushID = 0; }
    }

    public static void SetupAllNotifications()
    {
        // Cancelling first leaves at most one pending notification per slot. When the
        // "Notifications" pref is false, every slot stays cancelled with ID 0.
        CancelAllNotifications();
        if (UserPrefs.GetBool("Notifications", true))
        {
            // Delays are in seconds: 86400 for one day, 604800 for seven and 2592000 for thirty.
            // The same localized text is passed for both message arguments.
            dailyBonusPushID = CyreRa.Notification.scheduleNotification(1 * 24 * 60 * 60, gameName, I2.Loc.LocalizationManager.GetTranslation("BonusPushMessage"), I2.Loc.LocalizationManager.GetTranslation("BonusPushMessage"), "push1");
            recall1PushID = CyreRa.Notification.scheduleNotification(7 * 24 * 60 * 60, gameName, I2.Loc.LocalizationManager.GetTranslation("Pushmessage"), I2.Loc.LocalizationManager.GetTranslation("Pushmessage"), "push2");
            recall2PushID = CyreRa.Notification.scheduleNotification(30 * 24 * 60 * 60, gameName, I2.Loc.LocalizationManager.GetTranslation("Pushmessage"), I2.Loc.LocalizationManager.GetTranslation("Pushmessage"), "push3");

            // The Saturday reminder is skipped on Thursday and Friday. The delay is measured from
            // midnight today, not the current time: on Monday, Next gives the Saturday 5 days
            // later, so diffSec is 432000. On Saturday it gives the following Saturday, 604800.
            if (System.DateTime.Today.DayOfWeek != System.DayOfWeek.Thursday && System.DateTime.Today.DayOfWeek != System.DayOfWeek.Friday)
            {
                var nextSaturday = System.DateTime.Today.Next(System.DayOfWeek.Saturday);
                var ts = nextSaturday.Subtract(System.DateTime.Today);

                var diffSec = (int) ts.TotalSeconds;
                saturdayPushID = CyreRa.Notification.scheduleNotification(diffSec, gameName, I2.Loc.LocalizationManager.GetTranslation("Pushmessage"), I2.Loc.LocalizationManager.GetTranslation("Pushmessage"), "push4");
            }
        }
    }

    /// <summary>
    /// DateTime extension method, allowed because the class is static. The result is always 1 to 7
    /// days ahead, never the same day, and keeps the time of day of from. From Wednesday (3) to
    /// Saturday (6) adds 3 days. From Saturday (6), target becomes 13, so 7 days are added.
    /// </summary>
    public static System.DateTime Next(this System.DateTime from, System.DayOfWeek dayOfWeek)
    {
        int start = (int)from.DayOfWeek;
        int target = (int)dayOfWeek;
        if (target <= start)
            target += 7;
        return from.AddDays(target - start);
    }

    /// <summary>
    /// Awards one point per passed check, up to 7. Width scores twice at 1920 or more, and system
    /// memory scores twice above 1024 MB. 6–7 points return 2, 3–5 return 1, and 0–2 return 0. For
    /// example, 8 cores, shader level 50, 2048 MB graphics memory, width 1920 and 3000 MB RAM give
    /// 7 points and return 2.
    /// </summary>
    public static int calculateDeviceQualityLevel()
    {
        int points = 0;
        if (SystemInfo.processorCount >= 4)
        {
            points += 1;
        }

        if (SystemInfo.graphicsShaderLevel >= 30)
        {
            points += 1;
        }

        if (SystemInfo.graphicsMemorySize >= 220)
        {
            points += 1;
        }

        if (Screen.width >= 1280)
        {
            points += 1;
        }

        if (Screen.width >= 1920)
        {
            points += 1;
        }

        if (SystemInfo.systemMemorySize > 512)
        {
            points += 1;
        }

        if (SystemInfo.systemMemorySize > 1024)
        {
            points += 1;
        }

        if (points > 5)
        {
            return 2;
        }
        else if (points > 2)
        {
            return 1;
        }
        else
        {
            return 0;
        }

    }

    public static int currentMissionId
    {
        // Kept in ObscuredPrefs rather than UserPrefs and not cached; the mission defaults to 1.
        get { return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("currentMissionId", 1); }
        set { CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("currentMissionId", value); }
    }

    public static bool getIsMissionRewardCollected(int missionId)
    {
        // One key per mission, built as "miss_" plus the ID, e.g. "miss_4"; it defaults to false
        // when never set.
        return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("miss_" + missionId, false);
    }
    public static void setIsMissionRewardCollected(int missionId, bool collected)
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("miss_" + missionId, collected);
    }
}
