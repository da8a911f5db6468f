// Stand-in for the CyreRa plug-in library: ads (Mediation), billing (IAP), Play Games (PGS), analytics, sharing, notifications, Dispatcher.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using Newtonsoft.Json;
using UnityEngine;

namespace CyreRa
{
    // Ads: a request makes the ad ready and raises its loaded event; a ready rewarded video pays when shown.
    public class Mediation
    {
        public static Mediation Instance { get { return Singleton<Mediation>.Instance; } }

        public static event Action<string> mediationRewardedCompleteEvent;
        public static event Action mediationRewardedClosedEvent;
        public static event Action mediationRewardedLoadedEvent;
        public static event Action mediationInterstitialLoadedEvent;
        public static event Action mediationBannerLoadedEvent;

        bool rewardedReady;
        bool interstitialReady;

        public void Init(string appId, string bannerUnitId, string interstitialUnitId, string rewardedUnitId) { }
        public bool IsRewardedReady() { return rewardedReady; }
        public bool IsInterstitialReady() { return interstitialReady; }

        public void RequestRewardBasedVideo()
        {
            rewardedReady = true;
            mediationRewardedLoadedEvent?.Invoke();
        }

        public void ShowRewardBasedVideo()
        {
            if (!rewardedReady) return;
            rewardedReady = false;
            Engine.Out.WriteLine("Ad: rewarded video watched");
            mediationRewardedCompleteEvent?.Invoke("reward");
            mediationRewardedClosedEvent?.Invoke();
        }

        public void RequestInterstitial()
        {
            interstitialReady = true;
            mediationInterstitialLoadedEvent?.Invoke();
        }

        public void ShowInterstitial()
        {
            if (!interstitialReady) return;
            interstitialReady = false;
            Engine.Out.WriteLine("Ad: interstitial shown");
        }

        public void RequestBanner(AdPosition position) { mediationBannerLoadedEvent?.Invoke(); }
        public void DestroyBanner() { }
    }

    public class SkuInfo
    {
        public string productId;
        public string price;
        public double decimalPrice;
        public long price_amount_micros;
        public string price_currency_code;
    }

    // Billing: no store here, so every purchase answers unpaid unless a test's own call says otherwise.
    public class IAP
    {
        public static IAP Instance { get { return Singleton<IAP>.Instance; } }

        public static event Action initializedEvent;
        public static event Action<List<SkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> purchaseSuccessfulEvent;
        public static event Action<string> purchaseFailedEvent;

        bool nextPurchasePaid;

        public void InitializePurchasing(string[] skus) { initializedEvent?.Invoke(); }
        public void queryInventory(string[] skus) { queryInventorySucceededEvent?.Invoke(new List<SkuInfo>()); }

        // Answers later, as the store's own purchase screen does.
        public void BuyProductWithId(string productId)
        {
            bool paid = nextPurchasePaid;
            nextPurchasePaid = false;
            Dispatcher.Instance().Enqueue(() =>
            {
                if (paid) purchaseSuccessfulEvent?.Invoke(productId);
                else purchaseFailedEvent?.Invoke("unpaid: no billing service");
            });
        }

        internal void PayNextPurchase() { nextPurchasePaid = true; }
    }

    // Google Play Games: sign-in succeeds; achievements, events and scores are recorded; cloud saves are files beside the prefs.
    public class PGS
    {
        public static PGS Instance { get { return Singleton<PGS>.Instance; } }

        public class PlayerInfo
        {
            public string name;
            public string playerId;
            public string avatarUrl;
        }

        public class QuestMilestone
        {
            public string rewardData;
        }

        public class SnapshotMetadata
        {
            public string Name;
            public string Description;
            public long Saved;
        }

        public class Snapshot
        {
            public SnapshotMetadata Metadata;
            public byte[] Data;
        }

        public static event Action<string> OnAuthenticationSucceededEvent;
        public static event Action<string> OnAuthenticationFailedEvent;
        public static event Action OnUserSignedOutEvent;
        public static event Action<QuestMilestone> OnQuestClaimedRewardsForQuestMilestoneEvent;
        public static event Action<SnapshotMetadata> OnSnapshotListUserSelectedSnapshotEvent;
        public static event Action OnSnapshotListUserRequestedNewSnapshotEvent;
        public static event Action<Snapshot> OnLoadSnapshotSucceededEvent;
        public static event Action<string> OnLoadSnapshotFailedEvent;

        bool signedIn;
        readonly List<string> achievements = new List<string>();
        readonly Dictionary<string, int> events = new Dictionary<string, int>();
        readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        public void SignIn()
        {
            signedIn = true;
            OnAuthenticationSucceededEvent?.Invoke(GetLocalPlayerInfo().playerId);
        }

        public void SignOut()
        {
            signedIn = false;
            OnUserSignedOutEvent?.Invoke();
        }

        public bool IsSignedIn() { return signedIn; }

        public PlayerInfo GetLocalPlayerInfo()
        {
            return new PlayerInfo { name = "Play Games Player", playerId = "player-1", avatarUrl = "https://api.example/avatar.png" };
        }

        public void UnlockAchievement(string achievementId) { if (!achievements.Contains(achievementId)) achievements.Add(achievementId); }
        public void IncrementAchievement(string achievementId, int numSteps) { UnlockAchievement(achievementId + " +" + numSteps); }
        public void IncrementEvent(string eventId, int numSteps) { events[eventId] = (events.TryGetValue(eventId, out int n) ? n : 0) + numSteps; }
        public void SubmitScore(string leaderboardId, long score) { if (!scores.TryGetValue(leaderboardId, out long best) || score > best) scores[leaderboardId] = score; }

        public void ShowAchievements() { Print("Achievements", achievements); }
        public void ShowLeaderboards() { Print("Leaderboards", scores.Select(s => s.Key + ": " + s.Value)); }
        public void ShowLeaderboard(string leaderboardId) { Print("Leaderboard", scores.Where(s => s.Key == leaderboardId).Select(s => s.Key + ": " + s.Value)); }
        public void ShowQuestList() { Print("Quests (events)", events.Select(e => e.Key + ": " + e.Value)); }

        static void Print(string title, IEnumerable<string> lines)
        {
            Engine.Out.WriteLine("Play Games " + title + ":");
            foreach (string line in lines) Engine.Out.WriteLine("  " + line);
        }

        // Lets the host or a test claim a quest milestone whose rewards are the given JSON.
        public void ClaimQuestMilestone(string rewardData)
        {
            OnQuestClaimedRewardsForQuestMilestoneEvent?.Invoke(new QuestMilestone { rewardData = rewardData });
        }

        static string SnapshotFolder { get { return Path.Combine(Application.persistentDataPath, "snapshots"); } }

        public static void SaveSnapshot(string name, bool createIfMissing, byte[] data, string description)
        {
            Directory.CreateDirectory(SnapshotFolder);
            Snapshot snapshot = new Snapshot { Data = data, Metadata = new SnapshotMetadata { Name = name, Description = description, Saved = DateTime.UtcNow.Ticks } };
            File.WriteAllText(Path.Combine(SnapshotFolder, name + ".json"), JsonConvert.SerializeObject(snapshot));
        }

        static IEnumerable<Snapshot> Snapshots()
        {
            if (!Directory.Exists(SnapshotFolder)) return new Snapshot[0];
            return Directory.GetFiles(SnapshotFolder, "*.json").Select(f => JsonConvert.DeserializeObject<Snapshot>(File.ReadAllText(f)));
        }

        // The list picks the newest save; like Play Games, it answers later, not inside the call.
        public static void ShowSnapshotList(int maxNumToDisplay, string title, bool allowAdd, bool allowDelete)
        {
            Snapshot newest = Snapshots().OrderByDescending(s => s.Metadata.Saved).FirstOrDefault();
            Dispatcher.Instance().Enqueue(() =>
            {
                if (newest == null) OnLoadSnapshotFailedEvent?.Invoke("no saved game");
                else OnSnapshotListUserSelectedSnapshotEvent?.Invoke(newest.Metadata);
            });
        }

        public static void LoadSnapshot(string name)
        {
            Snapshot found = Snapshots().FirstOrDefault(s => s.Metadata.Name == name);
            Dispatcher.Instance().Enqueue(() =>
            {
                if (found == null) OnLoadSnapshotFailedEvent?.Invoke("no saved game named " + name);
                else OnLoadSnapshotSucceededEvent?.Invoke(found);
            });
        }
    }

    public class Analytics
    {
        public static Analytics Instance { get { return Singleton<Analytics>.Instance; } }

        public string AdvertisingID() { return ""; }
        public void LogScreen(string screen) { Engine.Out.WriteLine("Analytics screen: " + screen); }
        public void LogEvent(string category, string action, string label) { Engine.Out.WriteLine("Analytics event: " + category + " / " + action + " / " + label); }
        public void LogEvent(string category, string action, string label, long value) { LogEvent(category, action, label + " / " + value); }

        public void LogItem(string transactionId, string name, string sku, string category, double price, long priceMicros, string currency)
        {
            Engine.Out.WriteLine("Analytics item: " + name + " " + price + " " + currency);
        }
    }

    public enum SharingMethod { EMAIL }

    public static class Sharing
    {
        static readonly HashSet<string> installed = new HashSet<string>();

        // Host-facing: the player installs an app on the device.
        public static void Install(string package) { installed.Add(package); }
        public static bool IsAppInstalled(string package) { return installed.Contains(package); }
        public static bool isMethodAvailable(SharingMethod method) { return method == SharingMethod.EMAIL; }
        public static void EmailInvite(string subject, string text) { Engine.Out.WriteLine("Invite e-mail: " + subject + " | " + text); }
        public static void PlusOne(string url) { Engine.Out.WriteLine("PlusOne: " + url); }
    }

    public static class Notification
    {
        static readonly List<int> scheduled = new List<int>();
        static int lastId;

        public static IEnumerable<int> Scheduled { get { return scheduled; } }

        public static int scheduleNotification(int delaySeconds, string title, string message, string ticker, string tag)
        {
            scheduled.Add(++lastId);
            return lastId;
        }

        public static void cancelNotification(int id) { scheduled.Remove(id); }
    }

    public static class Tools
    {
        public static string referrer { get { return ""; } }
    }

    // Runs queued actions in a later Update.
    public class Dispatcher : MonoBehaviour
    {
        static Dispatcher instance;
        readonly Queue<Action> queue = new Queue<Action>();

        public static Dispatcher Instance()
        {
            if (!instance)
            {
                GameObject go = new GameObject("Dispatcher");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<Dispatcher>();
            }
            return instance;
        }

        public void Enqueue(Action action) { queue.Enqueue(action); }

        void Update()
        {
            for (int n = queue.Count; n > 0; n--) queue.Dequeue()();
        }
    }
}
