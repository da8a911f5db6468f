/*
 * Runs the menu and in-game UI of a driving game and ties it to game state held in the static
 * fields of MainManager and Security. Every screen change goes through ChangePage, which first
 * hides every panel and then turns on the ones for the requested page. A run starts with PlayGame,
 * which resets the run counters and loads the map's scene. GameEnd or GameContinue waits one
 * second before GameOver, which credits the run's coins, saves the score and picks a promo box and
 * an interstitial. Car choice and purchase, the timed gift box and rewarded-video payouts share
 * currentCar, backToGameOver, boxTimePeriod, lastBoxTime and currentWatchEarnType. Play Games and
 * ad events are subscribed in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;
using CyreRa;
using I2.Loc;
using UnbiasedTimeManager;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One instance is reached through the static ins property and kept alive across scene loads, so
/// its panels and timers carry over from the menu into each map scene and back.
/// </summary>
public class MenuManager : MonoBehaviour
{
    public GameObject headerGui;
    public GameObject footerGui;
    public GameObject footerButtons;
    public GameObject homeGui;
    public GameObject carsGui;
    public GameObject carsList;
    public GameObject carShow;
    public GameObject mapsGui;

    public GameObject missionsGui;
    public Transform missionsList;
    public GameObject missionItem;

    public GameObject gameGui;
    public GameObject pauseGui;
    public GameObject loadingGui;
    public GameObject gameOverGui;
    public GameObject btnLogin;
    public GameObject btnBack;
    public GameObject carListButtons;
    public GameObject carFilterListButtons;
    public GameObject tutorialGui;
    public GameObject dropUpMenuGui;
    public GameObject dropUpMenuBgGO;

    public ContinueBox continueBox;

    public Text missionsTitle;

    public Text airportTimer;
    public Text carName;
    public Text coinLabel;
    public Text addCoin;
    public Animation addCoinAnim;
    public Text scoreLabel;
    public Text addScore;
    public Animation addScoreAnim;

    public Text headerCoin;
    public Text headerTicket;
    public Text textPlayerLevel;

    public GameObject speedSlider;
    public GameObject passengerSlider;
    public Material invisibleMat;
    public GameObject boxes;
    public GameObject boxGameId;
    public GameObject footerFreeOffers;
    public GameObject gameOfferId;

    public GameObject googlePlusObj;

    public Sprite googlePlusTexture;
    public Texture2D gameOfferIcon;

    public CarBalloon carBalloon;
    public GameObject[] maps;

    public GameObject watchAndEarnButtonGO;
    public GameObject doubleCoinsButtonGO;

    public Text debugLog;

    public Vector3 sunRotation;

    public GameObject coinsGO;
    public GameObject ticketsGO;
    public GameObject levelGO;
    public GameObject missionsNotificationCountGO;

    /// <summary>
    /// Set by BtnCarsHome (false) and BtnCarsGameOver (true), and read by BtnBack and BtnCarSelect
    /// to decide whether leaving the Cars page returns to GameOver or to Home.
    /// </summary>
    public bool backToGameOver;

    [HideInInspector]
    public string currentCarName;
    [HideInInspector]
    public string selectedCarName;
    [HideInInspector]
    public CarController currentCar;
    [HideInInspector]
    public Pages currentPage;
    /// <summary>
    /// Coins promised by the game offer now shown in BoxGame; ShowBox sets it and uses it for the
    /// balloon label.
    /// </summary>
    [HideInInspector]
    public int boxGamePrize;
    /// <summary>
    /// Seconds to wait between gift boxes. It is loaded from a key that includes today's date,
    /// grown by BtnGift and clamped to giftBoxTimeMax in ShowBox.
    /// </summary>
    private int boxTimePeriod;
    /// <summary>
    /// Unix seconds of the last gift-box claim, persisted under LastBoxTime; ShowBox and
    /// GiftBoxTimer count down from lastBoxTime + boxTimePeriod.
    /// </summary>
    private int lastBoxTime;
    /// <summary>
    /// Records which button started the rewarded video. mediationRewardedComplete uses it to choose
    /// the payout, and mediationRewardedLoaded uses it to decide whether to show the buttons.
    /// </summary>
    public WatchAndEarnTypes currentWatchEarnType;

    private static MenuManager _ins;
    private Pages page;

    /// <summary>
    /// Looks the instance up with FindObjectOfType on first access and caches it in _ins. If none
    /// exists yet the result is null and the search runs again on the next access.
    /// </summary>
    public static MenuManager ins
    {
        get
        {
            if (_ins == null)
                _ins = FindObjectOfType<MenuManager>();

            return _ins;
        }
    }

    void Awake()
    {
        // Keeps the manager alive through the SceneManager.LoadScene call in PlayGame.
        DontDestroyOnLoad(gameObject);
        // carsList is marked as well so the car picker and its CarController objects also survive
        // scene loads.
        DontDestroyOnLoad(carsList);
    }

    void Start()
    {
        // The key ends with today's date text, so on a new day no value is found and the period
        // starts again at 0; BtnGift then sets it to giftBoxTimeMin.
        boxTimePeriod = UserPrefs.GetInt("BoxTimePeriod" + DateTime.Today.ToString(), 0);
        lastBoxTime = UserPrefs.GetInt("LastBoxTime", 0);
        // TaxiYellow is the car used when none has been saved yet.
        currentCarName = UserPrefs.GetString("CurrentCar", "TaxiYellow");
        selectedCarName = currentCarName;

        // Opens on Home, then fills the coin and ticket header and sets tmpCoin so later
        // RefreshCoin calls animate from this value.
        ChangePage(Pages.Home);
        SetCoin();
        SetGooglePlus();
        SoundManager.ins.FadeInMusic();

        // Starts in-app purchasing with the product ids from OnlineSettings.
        Singleton<IAP>.Instance.InitializePurchasing(OnlineSettings.ins.skus);
    }

    /// <summary>
    /// A banner can finish loading after the player has already left GameOver, the only page that
    /// requests one. In that case it is destroyed here so banners never stay on other pages.
    /// </summary>
    void OnBannerLoaded()
    {
        if (currentPage != Pages.GameOver)
        {
            Singleton<Mediation>.Instance.DestroyBanner();
        }
    }

    void Update()
    {
        // The Escape key (the Android back button) is routed through the same logic as the
        // on-screen back button.
        if (Input.GetKeyDown(KeyCode.Escape))
            BtnBack();
    }

    /// <summary>
    /// Shows the missions badge with the number of uncollected rewards; with zero the badge is
    /// hidden rather than showing 0.
    /// </summary>
    public void UpdateMissionsNotificationsCount()
    {
        int count = MissionsManager.instance.GetUncollectedRewardsCount();
        if (count > 0)
        {
            missionsNotificationCountGO.SetActive(true);
            GetChild.FindLabel(missionsNotificationCountGO, "count").text = count.ToString();
        }
        else
        {
            missionsNotificationCountGO.SetActive(false);
        }
    }

    /// <summary>
    /// Each call refreshes ad caches and clears every panel before enabling the target page's
    /// panels. A Pages value with no branch below leaves everything hidden. The level label is
    /// written again inside the Home branch because HideAllGui can raise playerLevel after the
    /// first write.
    /// </summary>
    public void ChangePage(Pages page)
    {
        textPlayerLevel.text = MainManager.playerLevel.ToString(); 
        CacheAds();
        HideAllGui();
        currentPage = page;
        if (page == Pages.Home)
        {
            textPlayerLevel.text = MainManager.playerLevel.ToString();
            headerGui.SetActive(true);
            coinsGO.SetActive(true);
            ticketsGO.SetActive(true);
            levelGO.SetActive(true);
            footerGui.SetActive(true);
            footerButtons.SetActive(true);
            homeGui.SetActive(true);
            btnLogin.SetActive(true);
            dropUpMenuGui.SetActive(true);

            GetChild.FindLabel(homeGui, "BestScore").text = StatsManager.ins.GetHighScore(MainManager.currentMap).ToString();
            GetChild.FindLabel(homeGui, "DailyScore").text = StatsManager.ins.GetDailyScore(MainManager.currentMap).ToString();
            SoundManager.ins.StopAllSounds();
            Singleton<Analytics>.Instance.LogScreen("Ana Sayfa");
            ShowWatchAndEarn(true);

            UpdateMissionsNotificationsCount();
        }
        else if (page == Pages.Missions)
        {
            headerGui.SetActive(true);
            coinsGO.SetActive(false);
            ticketsGO.SetActive(false);
            missionsGui.SetActive(true);
            btnBack.SetActive(true);

            Singleton<Analytics>.Instance.LogScreen("Görevler");
        }
        else if (page == Pages.Cars)
        {
            // The Cars page points the first Light found at a fixed angle for the car showcase.
            Light sun = FindObjectOfType<Light>();
            sun.transform.eulerAngles = new Vector3(55, 11, 177);
            headerGui.SetActive(true);
            coinsGO.SetActive(true);
            ticketsGO.SetActive(false);
            carsGui.SetActive(true);
            carsList.SetActive(true);
            btnBack.SetActive(true);

            Singleton<Analytics>.Instance.LogScreen("Araba Seç");
        }
        else if (page == Pages.Maps)
        {
            headerGui.SetActive(true);
            coinsGO.SetActive(false);
            ticketsGO.SetActive(false);
            mapsGui.SetActive(true);
            btnBack.SetActive(true);

            Singleton<Analytics>.Instance.LogScreen("Harita Seç");
        }
        else if (page == Pages.Game)
        {
            gameGui.SetActive(true);
        }
        else if (page == Pages.GameOver)
        {
            // The panel is forced fully opaque whatever alpha its CanvasGroup was left at, before
            // it is shown.
            gameOverGui.GetComponent<CanvasGroup>().alpha = 1;
            gameOverGui.SetActive(true);
            // The banner is only requested when ads have not been removed. OnBannerLoaded destroys
            // it if the page has changed by the time it loads.
            if (!UserPrefs.GetBool("AdsHide", false))
            {
                Singleton<Mediation>.Instance.RequestBanner(AdPosition.Bottom);
            }
        }
        else if (page == Pages.Pause)
        {
            pauseGui.SetActive(true);
        }
        else if (page == Pages.Loading)
        {
            loadingGui.SetActive(true);
        }
    }

    /// <summary>
    /// Returns the UI to a blank state: banner destroyed, transient labels cleared and every panel
    /// hidden. ChangePage then enables only what the new page needs.
    /// </summary>
    void HideAllGui()
    {
        Singleton<Mediation>.Instance.DestroyBanner();
        // Clears the floating +/- texts that RefreshCoin leaves on the header labels so they don't
        // reappear on the next page.
        GetChild.FindLabel(headerCoin.gameObject, "Anim").text = string.Empty;
        GetChild.FindLabel(headerTicket.gameObject, "Anim").text = string.Empty;
        airportTimer.text = string.Empty;
        headerGui.SetActive(false);
        coinsGO.SetActive(false);
        ticketsGO.SetActive(false);
        levelGO.SetActive(false);
        footerGui.SetActive(false);
        footerButtons.SetActive(false);
        homeGui.SetActive(false);
        carsGui.SetActive(false);
        mapsGui.SetActive(false);
        gameGui.SetActive(false);
        pauseGui.SetActive(false);
        loadingGui.SetActive(false);
        gameOverGui.SetActive(false);
        btnBack.SetActive(false);
        btnLogin.SetActive(false);
        carsList.SetActive(false);
        missionsGui.SetActive(false);
        dropUpMenuGui.SetActive(false);
        // Unchecking the toggle collapses the drop-up menu, so it is closed the next time the Home
        // footer appears.
        GetChild.Object(dropUpMenuGui, "BtnMenu").GetComponent<Toggle>().isOn = false;
        addScore.text = string.Empty;
        addCoin.text = string.Empty;
        // Because this runs on every page change, a finished mission set raises playerLevel here.
        if (MissionsManager.instance.IsCurrentMissionsFinished())
            MainManager.playerLevel++;
    }

    /// <summary>
    /// Rebuilds the car preview under CarPivot from the prefab at
    /// Resources/Cars/&lt;currentCarName&gt;. Destroy takes effect at the end of the frame, so
    /// walking the children by index while destroying them still reaches each one.
    /// </summary>
    public void ShowCurrentCar()
    {
        carShow.SetActive(true);
        Transform carPivot = GetChild.Object(carShow, "CarPivot").transform;
        for (int i = 0; i < carPivot.childCount; i++)
            Destroy(carPivot.GetChild(i).gameObject);
        GameObject go = Instantiate(Resources.Load("Cars/" + currentCarName)) as GameObject;
        // The new car is parented under CarPivot and its local transform is reset, so it sits
        // exactly on the pivot at prefab scale.
        go.transform.parent = GetChild.Object(carShow, "CarPivot").transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Sets each map card to unlocked (play button and best score) or locked (buy button with the
    /// level needed). Element i of maps is treated as the Maps value with the same number, so the
    /// array order must follow the enum.
    /// </summary>
    public void InitMaps()
    {
        // The level locks are refreshed before the per-map flags below are read.
        MissionsManager.CheckLevelLocks();

        for (int i = 0; i < maps.Length; i++)
        {
            Maps mapType = (Maps)i;

            // City is always playable; other maps need their flag saved under the enum name.
            if (UserPrefs.GetBool(mapType.ToString(), false) || mapType == Maps.City)
            {
                GetChild.Object(maps[i], "BtnBuy").SetActive(false);
                GetChild.Object(maps[i], "BtnPlay").SetActive(true);
                GetChild.Object(maps[i], "lock").SetActive(false);
                GetChild.Object(maps[i], "score").SetActive(true);
                GetChild.FindLabel(maps[i], "score").text = StatsManager.ins.GetHighScore(mapType).ToString();
            }
            else
            {
                GetChild.Object(maps[i], "BtnBuy").SetActive(true);
                GetChild.Object(maps[i], "BtnPlay").SetActive(false);
                GetChild.Object(maps[i], "lock").SetActive(true);
                GetChild.Object(maps[i], "score").SetActive(false);
                // The LevelX text has %1 replaced by the level from MissionsManager.mapLevels for
                // the same index.
                GetChild.FindLabel(maps[i], "BtnBuy", "Label").text = LocalizationManager.GetTranslation("LevelX").Replace("%1", MissionsManager.mapLevels[i].ToString());
            }
        }


    }

    /// <summary>
    /// Picks at most one promo box for the game over screen. A ready gift box wins first. Otherwise
    /// a roll of 0–99 tries the rate box when below 30 and the game offer when below 90, and falls
    /// back to the gift box in countdown mode. For example, a roll of 50 skips the rate box and
    /// tries an offer, while 95 goes straight to the countdown.
    /// </summary>
    void ShowBox()
    {
        HideBoxes();

        bool shown = false;

        // Caps a stored period that grew past the maximum in BtnGift.
        if (boxTimePeriod > OnlineSettings.ins.settings.giftBoxTimeMax)
        {
            boxTimePeriod = OnlineSettings.ins.settings.giftBoxTimeMax;
        }

        // Current time as whole seconds since 1970-01-01, taken from UnbiasedTime rather than
        // DateTime.Now.
        int timeNow = (int)Singleton<UnbiasedTime>.Instance.Now().Subtract(new DateTime(1970, 1, 1)).TotalSeconds;

        // Example: lastBoxTime 1000, period 600, now 1700 gives 1000+600−1700 = −100, so the box
        // is ready.
        if (lastBoxTime + boxTimePeriod - timeNow <= 0)
        {
            ShowGiftBox();
            shown = true;
        }
        else
        {
            int showRandom = UnityEngine.Random.Range(0, 100);

            #region Rate Us
            // The rate box is limited to three showings by MainManager.rateShow, and it is shown
            // only if the rateUs pack exists, is enabled and has not been collected.
            if (!shown && showRandom < 30 && MainManager.rateShow < 3)
            {
                FreePackData data = OnlineSettings.GetFreePackWithID("rateUs");

                if (data != null)
                {
                    if (!data.collected && data.show)
                    {
                        if (data.coins > 0)
                        {
                            // The balloon shows the coin reward with thousands separators followed
                            // by a yellow © coin mark.
                            GetChild.FindLabel(boxes, "Balloon", "Label").text = string.Format("+{0:n0}<color=#FED518>©</color>", data.coins);
                            GetChild.Object(boxes, "Balloon").SetActive(true);
                        }
                        else
                        {
                            GetChild.Object(boxes, "Balloon").SetActive(false);
                        }

                        GetChild.Object(boxes, "BoxRate").SetActive(true);

                        MainManager.rateShow++;

                        shown = true;
                        Singleton<Analytics>.Instance.LogEvent("Kutular", "Yorum Yap", "Gösterildi");
                    }
                }
            }
            #endregion

            #region Game Offer
            if (!shown && showRandom < 90)
            {
                GameOfferData data = GetGameOffer();

                if (data != null)
                {
                    GetChild.Object(boxes, "BoxGame").SetActive(true);
                    boxGamePrize = data.coins;
                    GetChild.FindLabel(boxes, "BoxGame", "Label").text = data.name;
                    // The offer id is stored as the name of boxGameId; BtnGame receives a
                    // GameObject and logs its name when the box is tapped.
                    ins.boxGameId.name = data.id;
                    Image icon = GetChild.FindImage(boxes, "BoxGame", "Icon");

                    if (data.texture != null)
                    {
                        // A downloaded icon is turned into a sprite covering the whole texture.
                        // The fallback icon is cut at a fixed 100×100 rect, so gameOfferIcon must
                        // be at least that large.
                        icon.sprite = Sprite.Create(data.texture, new Rect(0, 0, data.texture.width, data.texture.height), new Vector2(0, 0));
                    }
                    else
                    {
                        icon.sprite = Sprite.Create(gameOfferIcon, new Rect(0, 0, 100, 100), new Vector2(0, 0));
                    }

                    if (boxGamePrize > 0)
                    {
                        GetChild.FindLabel(boxes, "Balloon", "Label").text = string.Format("+{0:n0}<color=#FED518>©</color>", boxGamePrize);
                        GetChild.Object(boxes, "Balloon").SetActive(true);
                    }
                    else
                    {
                        GetChild.Object(boxes, "Balloon").SetActive(false);
                    }

                    Singleton<Analytics>.Instance.LogEvent("Kutular", "Oyun İndir", "Gösterildi");

                    shown = true;
                }
            }
            #endregion

            // Fallback: the gift box is shown frozen and not clickable, and its balloon becomes a
            // countdown refreshed every second by GiftBoxTimer until the box is ready.
            if (!shown)
            {
                shown = true;
                GetChild.Object(boxes, "BoxGift").SetActive(true);
                GetChild.Object(boxes, "BoxGift").GetComponent<Animation>().Stop();
                GetChild.FindButton(boxes, "BoxGift").interactable = false;
                GetChild.Object(boxes, "Balloon").SetActive(true);
                InvokeRepeating("GiftBoxTimer", 0, 1);
            }
        }
    }

    /// <summary>
    /// Weighted random pick among offers that are not collected and whose package is not installed.
    /// Each qualifying offer is added percent times. For example, A with percent 3 and B with
    /// percent 1 give [A,A,A,B], so A is chosen 3 times in 4. Offers with percent 0 or less are
    /// never picked. Returns null when the offer list is null or nothing qualifies.
    /// </summary>
    public GameOfferData GetGameOffer()
    {
        if (OnlineSettings.ins.settings.gameOffers != null)
        {
            List<GameOfferData> result = new List<GameOfferData>();

            for (int i = 0; i < OnlineSettings.ins.settings.gameOffers.Count; i++)
            {
                if (!OnlineSettings.ins.settings.gameOffers[i].collected && !Sharing.IsAppInstalled(OnlineSettings.ins.settings.gameOffers[i].package))
                {
                    for (int j = 0; j < OnlineSettings.ins.settings.gameOffers[i].percent; j++)
                    {
                        result.Add(OnlineSettings.ins.settings.gameOffers[i]);
                    }
                }
            }

            if (result.Count > 0)
            {
                int rand = UnityEngine.Random.Range(0, result.Count);
                return result[rand];
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// The ready state: box animated and clickable, countdown balloon hidden.
    /// </summary>
    void ShowGiftBox()
    {
        GetChild.Object(boxes, "BoxGift").SetActive(true);
        GetChild.Object(boxes, "BoxGift").GetComponent<Animation>().Play();
        GetChild.FindButton(boxes, "BoxGift").interactable = true;
        GetChild.Object(boxes, "Balloon").SetActive(false);
        Singleton<Analytics>.Instance.LogEvent("Kutular", "Hediye Kutusu", "Gösterildi");
    }

    /// <summary>
    /// Writes the remaining wait as hh:mm:ss into the balloon, and switches the box to ready once
    /// the wait is over. Example: 3725 s left gives hour 1, minutes floor(62.08)−60 = 2, seconds
    /// 3725−3600−120 = 5, shown as 01:02:05.
    /// </summary>
    void GiftBoxTimer()
    {
        int timeNow = (int)Singleton<UnbiasedTime>.Instance.Now().Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
        float timeleft = lastBoxTime + boxTimePeriod - timeNow;
        if (timeleft > 0)
        {
            float s_hour = Mathf.Floor(timeleft / 3600);
            float s_min = Mathf.Floor(timeleft / 60) - s_hour * 60;
            float s_sec = Mathf.Floor(timeleft) - s_hour * 3600 - (s_min) * 60;
            string timer = string.Format("{0:00}:{1:00}:{2:00}", s_hour, s_min, s_sec);
            GetChild.FindLabel(boxes, "Balloon", "Label").text = timer;
        }
        else
        {
            ShowGiftBox();
            // Stops the repeating InvokeRepeating call from ShowBox once the box is ready.
            CancelInvoke("GiftBoxTimer");
        }
    }

    void HideBoxes()
    {
        // The countdown is cancelled first so a pending tick can't bring the box back after it is
        // hidden.
        CancelInvoke("GiftBoxTimer");

        GetChild.Object(boxes, "Balloon").SetActive(false);
        GetChild.Object(boxes, "BoxGift").SetActive(false);
        GetChild.Object(boxes, "BoxVideo").SetActive(false);
        GetChild.Object(boxes, "BoxRate").SetActive(false);
        GetChild.Object(boxes, "BoxGame").SetActive(false);
    }

    /// <summary>
    /// Shows an interstitial only when all of these hold: at least three launches, ads not removed,
    /// at least interstitialsMinInterval seconds since the last one, and today's count below
    /// interstitialsDailyLimit. This check uses the device clock.
    /// </summary>
    void ShowAds()
    {
        if (MainManager.launchCount < 3)
            return;

        if (UserPrefs.GetBool("AdsHide", false))
            return;

        int lastAdShowedTime = UserPrefs.GetInt("LastAdShowedTime", 0);
        int now = (int)DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;

        // The daily counter key holds the short date text, so each day starts counting from 0.
        int dailyAdShow = UserPrefs.GetInt("DailyAdShow_" + DateTime.Now.ToShortDateString(), 0);

        // Example: interval 120, last show at 1000 and now 1100 gives 1120 < 1100, which is false,
        // so nothing is shown.
        if (lastAdShowedTime + OnlineSettings.ins.settings.interstitialsMinInterval < now)
        {
            if (dailyAdShow < OnlineSettings.ins.settings.interstitialsDailyLimit)
            {
                DisplayInterstitial();
                // Both counters are updated after DisplayInterstitial returns, including when it
                // only requested a new ad because none was ready.
                UserPrefs.SetInt("DailyAdShow_" + DateTime.Now.ToShortDateString(), dailyAdShow + 1);
                UserPrefs.SetInt("LastAdShowedTime", now);
            }
        }
    }

    /// <summary>
    /// Adds to the run score, which never drops below zero, and flashes the change. Example: score
    /// 5 and point −8 give score 0, while the label shows -8.
    /// </summary>
    public void AddScore(int point)
    {
        Security.score += point;
        if (Security.score < 0)
            Security.score = 0;

        if (point > 0)
            addScore.text = "+" + point;
        else
            addScore.text = point.ToString();

        scoreLabel.text = Security.score.ToString();
        addScoreAnim.Play();
    }

    /// <summary>
    /// Adds to the run's coins without a lower bound. Gains are shown white with a plus; zero or a
    /// loss is shown red without a plus.
    /// </summary>
    public void AddCoin(int newCoin)
    {
        Security.coin += newCoin;
        if (newCoin > 0)
        {
            addCoin.text = "+" + newCoin + "<color=#FED518>©</color>";
            addCoin.color = new Color(1, 1, 1, 1);
        }
        else
        {
            addCoin.text = newCoin + "<color=#FED518>©</color>";
            addCoin.color = new Color(1, 0.1f, 0.1f, 1);
        }
        

        coinLabel.text = Security.coin.ToString();
        addCoinAnim.Play();
    }

    /// <summary>
    /// Plays the mission-finished banner in the game UI with the mission's title and a check mark;
    /// the prize and coin parts are hidden.
    /// </summary>
    public void ShowMissionFinished(int missionId)
    {
        SoundManager.ins.PlayFromPool(AudioType.DAILY_SCORE);

        Singleton<Analytics>.Instance.LogEvent("Missions", "Finished", "mission" + missionId);
        MissionsManager.Mission mission = MissionsManager.instance.GetMissionById(missionId);

        Transform missionFinished = gameGui.transform.Find("MissionFinished");
        missionFinished.Find("title").GetComponent<Text>().text = mission.title;
        missionFinished.Find("prize").gameObject.SetActive(false);
        missionFinished.Find("coin").gameObject.SetActive(false);
        missionFinished.Find("check").gameObject.SetActive(true);
        Animator anim = missionFinished.GetComponent<Animator>();
        anim.Play("MissionFinishedShow");
    }

    public void HideMissionFinished()
    {
        Animator anim = gameGui.transform.Find("MissionFinished").GetComponent<Animator>();
        anim.Play("MissionFinishedHide");
    }

    public void ResetMissionFinished()
    {
        Animator anim = gameGui.transform.Find("MissionFinished").GetComponent<Animator>();
        // Starts the hide state at normalized time 100, far past the end of the clip, so the
        // banner jumps straight to its hidden pose without animating.
        anim.Play("MissionFinishedHide", -1, 100);
    }

    /// <summary>
    /// -1 clears the timer. Any other value is shown as 00:ss, with the float rounded by the "00"
    /// format; for example, 7.6 gives 00:08.
    /// </summary>
    public void SetTimer(float timer)
    {
        if (timer == -1)
        {
            airportTimer.text = string.Empty;
        }
        else
        {
            airportTimer.text = string.Format("{0:00}:{1:00}", 0, timer);
        }
    }

    /// <summary>
    /// Animates the difference between MainManager.playerCoin and tmpCoin, the value last written
    /// to the header. A gain of 50 (tmp 100, player 150) shows +50 and restarts AddCoin2 from its
    /// start, and the header number changes one second later. A loss updates the header at once.
    /// </summary>
    public void RefreshCoin()
    {
        if (MainManager.playerCoin > MainManager.tmpCoin)
        {
            GetChild.FindLabel(headerCoin.gameObject, "Anim").text = "+" + (MainManager.playerCoin - MainManager.tmpCoin);
            GetChild.Object(headerCoin.gameObject, "Anim").GetComponent<Animator>().Play("AddCoin2", -1, 0f);
            GetChild.Object(headerCoin.gameObject, "Anim").GetComponent<Animator>().Play("AddCoin2");
            Invoke("SetCoin", 1f);
        }
        else if (MainManager.playerCoin < MainManager.tmpCoin)
        {
            GetChild.FindLabel(headerCoin.gameObject, "Anim").text = (MainManager.playerCoin - MainManager.tmpCoin).ToString();
            GetChild.Object(headerCoin.gameObject, "Anim").GetComponent<Animator>().Play("RemoveCoin2", -1, 0f);
            GetChild.Object(headerCoin.gameObject, "Anim").GetComponent<Animator>().Play("RemoveCoin2");
            SetCoin();
        }
        else
        {
            SetCoin();
        }
    }

    /// <summary>
    /// Writes coins and tickets to the header and syncs tmpCoin and tmpTicket, so the next
    /// RefreshCoin measures from here. Any open bonus-game popups also refresh their ticket counts.
    /// </summary>
    void SetCoin()
    {
        headerCoin.text = MainManager.playerCoin.ToString();
        headerTicket.text = MainManager.playerTicket.ToString();
        MainManager.tmpCoin = MainManager.playerCoin;
        MainManager.tmpTicket = MainManager.playerTicket;

        if (WheelManager.ins.popupState)
        {
            WheelManager.ins.RefreshTickets();
        }
        if (WordManager.ins.popupState)
        {
            WordManager.ins.RefreshTickets();
        }
        if (FindManager.ins.popupState)
        {
            FindManager.ins.RefreshTickets();
        }
    }

    /// <summary>
    /// Leaves a run or pause for Home. It restores time and audio and marks the game ended so
    /// StartMusic fades the menu music in. The back sound plays now and again 0.1 s later through
    /// PlayBackSound.
    /// </summary>
    public void BtnHome()
    {
        Time.timeScale = 1;
        MainManager.gameEnded = true;
        AudioListener.pause = false;
        SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
        Invoke("PlayBackSound", 0.1f);
        StartMusic();
        ChangePage(Pages.Home);
    }

    /// <summary>
    /// Handles one back press by closing the first open popup in this order; only one thing closes
    /// per press. If none is open, it steps back by page. A MessageBox of the Wait type swallows
    /// the press without closing.
    /// </summary>
    public void BtnBack()
    {
        if (NetworkManager.ins.popupState)
        {
            NetworkManager.ins.Close();
        }
        else if (MessageBox.popupState)
        {
            if (MessageBox.messageType != MessageBoxTypes.Wait)
            {
                MessageBox.Close();
            }
        }
        else if (PrizeBox.ins.popupState)
        {
            PrizeBox.ins.Close();
        }
        else if (DailyBonus.ins.popupState)
        {
            DailyBonus.ins.Close();
        }
        else if (StoreManager.ins.popupState)
        {
            StoreManager.ins.Close();
        }
        else if (SettingManager.ins.popupState)
        {
            SettingManager.ins.Close();
        }
        else if (MissionsUIController.ins.popupState)
        {
            MissionsUIController.ins.Close();
        }
        else if (BonusGamesManager.ins.popupState)
        {
            BonusGamesManager.ins.Close();
        }
        else if (WheelManager.ins.popupState)
        {
            WheelManager.ins.Close();
        }
        else if (FindManager.ins.popupState)
        {
            FindManager.ins.Close();
        }
        else if (WordManager.ins.popupState)
        {
            WordManager.ins.Close();
        }
        else if (StatsManager.ins.popupState)
        {
            StatsManager.ins.Close();
        }
        else if (continueBox.popupState)
        {
            continueBox.BtnNo();
        }
        else if (ExitBox.ins.popupState)
        {
            ExitBox.ins.Close();
        }
        else if (currentPage == Pages.Home)
        {
            // Back on Home asks to exit instead of changing page.
            ExitBox.ins.Show();
        }
        else if (currentPage == Pages.Game)
        {
            BtnPause();
        }
        else if (currentPage == Pages.Pause)
        {
            BtnResume();
        }
        else if (currentPage == Pages.Missions)
        {
            ChangePage(Pages.Home);
            SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
        }
        else if (currentPage == Pages.Maps)
        {
            // Maps steps back to Missions, the page that opens Maps through BtnMissionsPlay.
            ChangePage(Pages.Missions);
            SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
        }
        else if (currentPage == Pages.Cars)
        {
            if (backToGameOver)
                ChangePage(Pages.GameOver);
            else
                ChangePage(Pages.Home);

            SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
        }
        else
        {
            // Every other page, such as GameOver or Loading, returns to Home.
            ChangePage(Pages.Home);
            SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
        }
    }

    /// <summary>
    /// Pausing only works from the Game page. With timeScale 0, Invoke delays and WaitForSeconds
    /// stop until resume.
    /// </summary>
    public void BtnPause()
    {
        if (currentPage == Pages.Game)
        {
            SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
            MainManager.gamePaused = true;
            Time.timeScale = 0;
            AudioListener.pause = true;
            ChangePage(Pages.Pause);
        }
    }

    public void BtnResume()
    {
        MainManager.gamePaused = false;
        Time.timeScale = 1;
        AudioListener.pause = false;
        ChangePage(Pages.Game);

        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
    }

    public void BtnCarsHome()
    {
        backToGameOver = false;
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
        ChangePage(Pages.Cars);
        ShowCar(currentCarName);
    }

    public void BtnCarsGameOver()
    {
        backToGameOver = true;
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
        ChangePage(Pages.Cars);
        ShowCar(currentCarName);
    }

    public void BtnMaps()
    {
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
        ChangePage(Pages.Maps);
    }

    /// <summary>
    /// On GameOver this replays the same map; anywhere else it opens the Missions page first.
    /// </summary>
    public void BtnPlay()
    {
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
        if (currentPage == Pages.GameOver)
        {
            PlayGame(MainManager.currentMap);
        }
        else
        {
            ChangePage(Pages.Missions);
        }
    }

    /// <summary>
    /// The map cards are filled after the page is shown, so lock states reflect the current level.
    /// </summary>
    public void BtnMissionsPlay()
    {
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
        ChangePage(Pages.Maps);
        InitMaps();
    }

    public void BtnReplay()
    {
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
        AudioListener.pause = false;
        PlayGame(MainManager.currentMap);
    }

    /// <summary>
    /// City is started directly with no unlock check, matching InitMaps where City is always open.
    /// </summary>
    public void BtnCity()
    {
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
        PlayGame(Maps.City);
    }

    public void BtnUpstate()
    {
        PlayMap(Maps.Upstate);
    }

    public void BtnMilitary()
    {
        PlayMap(Maps.Military);
    }

    public void BtnAirport()
    {
        PlayMap(Maps.Airport);
    }

    public void BtnFarm()
    {
        PlayMap(Maps.Farm);
    }

    /// <summary>
    /// Starts a map if its flag saved under the enum name is set. Otherwise it shows RequireLevel
    /// with %1 replaced by the map's required level.
    /// </summary>
    public void PlayMap(Maps mapType)
    {
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
        if (UserPrefs.GetBool(mapType.ToString(), false))
        {
            PlayGame(mapType);
        }
        else
        {
            string message = LocalizationManager.GetTranslation("RequireLevel");
            message = message.Replace("%1", MissionsManager.GetMapLevel(mapType).ToString());

            MessageBox.Show(message, MessageBoxTypes.OnlyOk, AlertTypes.Warning);
        }
    }

    public void BtnStoreCoins()
    {
        StoreManager.ins.Show(ListTypes.Coin);
    }

    public void BtnStoreTickets()
    {
        StoreManager.ins.Show(ListTypes.Ticket);
    }

    public void BtnSettings()
    {
        SettingManager.ins.Show();
    }

    public void BtnDailyBonus()
    {
        DailyBonus.ins.Show();
    }

    public void BtnStats()
    {
        StatsManager.ins.Show();
    }

    /// <summary>
    /// The order matters: the map is stored before ResetGame, and the Loading page is up before the
    /// blocking scene load. The scene is loaded by the enum name, so each Maps value needs a scene
    /// with the same name.
    /// </summary>
    public void PlayGame(Maps map)
    {
        MainManager.currentMap = map;
        ResetGame();
        ChangePage(Pages.Loading);
        SoundManager.ins.FadeOutMusic();
        SceneManager.LoadScene(map.ToString());
    }

    /// <summary>
    /// Zeroes every per-run counter and label and clears the ended/paused flags. CancelInvoke()
    /// drops every pending Invoke on this component, such as a delayed GameOver, Continue,
    /// StartMusic, SetCoin or the gift countdown.
    /// </summary>
    public void ResetGame()
    {
        Time.timeScale = 1;
        Security.score = 0;
        Security.coin = 0;
        MainManager.nearmissCount = 0;
        MainManager.nitroCount = 0;
        MainManager.coinCount = 0;
        MainManager.stopLightCount = 0;
        MainManager.nonStopCount = 0;
        MainManager.loopCount = 0;
        coinLabel.text = "0";
        scoreLabel.text = "0";
        MainManager.gameEnded = false;
        MainManager.gamePaused = false;
        MainManager.difficulty = 1;
        Security.score = 0;
        carBalloon.Reset();
        CancelInvoke();
    }

    /// <summary>
    /// Ends the run with a chance to continue. The gameEnded flag makes repeat calls do nothing,
    /// and GameManager's coroutines and invokes are stopped. A continue is offered after 1 s only
    /// when the map already has a high score above 0 and loopCount is at least 3; otherwise
    /// GameOver follows after 1 s.
    /// </summary>
    public void GameContinue()
    {
        if (MainManager.gameEnded)
        {
            return;
        }
        MainManager.gameEnded = true;
        GameManager.ins.StopAllCoroutines();
        GameManager.ins.CancelInvoke();

        int score = StatsManager.ins.GetHighScore(MainManager.currentMap);
        if (score > 0)
        {
            if (MainManager.loopCount >= 3)
            {
                Invoke("Continue", 1f);
            }
            else
            {
                Invoke("GameOver", 1f);
            }
        }
        else
        {
            Invoke("GameOver", 1f);
        }
    }

    void Continue()
    {
        continueBox.Show();
    }

    /// <summary>
    /// Ends the run without offering a continue; the same gameEnded guard blocks repeats.
    /// </summary>
    public void GameEnd()
    {
        if (MainManager.gameEnded)
        {
            return;
        }
        MainManager.gameEnded = true;
        GameManager.ins.StopAllCoroutines();
        GameManager.ins.CancelInvoke();
        Invoke("GameOver", 1f);
    }

    /// <summary>
    /// The page is switched first, because HideAllGui clears the coin labels. Then the run's coins
    /// are added to the wallet and RefreshCoin animates the gain.
    /// </summary>
    public void GameOver()
    {
        ChangePage(Pages.GameOver);

        MainManager.playerCoin += Security.coin;
        RefreshCoin();

        GetChild.FindLabel(gameOverGui, "Score", "Score").text = Security.score.ToString();
        GetChild.FindLabel(gameOverGui, "Coin", "Coin").text = Security.coin.ToString();
        // The best-score label is read before SetScore below is called with this run's score.
        GetChild.FindLabel(gameOverGui, "BestScore", "Score").text = LocalizationManager.GetTranslation("best") + " : " + StatsManager.ins.GetHighScore(MainManager.currentMap).ToString();
        doubleCoinsButtonGO.SetActive(true);

        // The watch-and-earn (double coins) offer is shown only when the run earned coins.
        if (Security.coin > 0)
        {
            ShowWatchAndEarn(true);
        }
        else
        {
            ShowWatchAndEarn(false);
        }

        SoundManager.ins.PlayFromPool(AudioType.GAME_OVER);
        // After 1 s, StartMusic fades music in only if gameEnded is still true; a replay within
        // that second has already cancelled the call in ResetGame.
        Invoke("StartMusic", 1f);

        StatsManager.ins.SetScore(MainManager.currentMap, Security.score);

        StopTrafficSounds();

        Singleton<PGS>.Instance.IncrementEvent("YOUR_PGS_EVENT_ID_TOTAL_SCORE", Security.score);
        Singleton<PGS>.Instance.IncrementEvent("YOUR_PGS_EVENT_ID_TOTAL_COIN", Security.coin);
        Singleton<PGS>.Instance.IncrementEvent("YOUR_PGS_EVENT_ID_NEAR_MISS", MainManager.nearmissCount);
        Singleton<PGS>.Instance.IncrementEvent("YOUR_PGS_EVENT_ID_NITRO", MainManager.nitroCount);

        Singleton<Analytics>.Instance.LogEvent("Oyun Bitti", "Coin", Security.coin.ToString());

        // The promo box and interstitial checks run last, once the game over screen is filled.
        ShowBox();
        ShowAds();
    }

    /// <summary>
    /// Silences every TrafficCar left in the scene so their sounds don't play under the game over
    /// screen.
    /// </summary>
    private void StopTrafficSounds()
    {
        TrafficCar[] cars = FindObjectsOfType<TrafficCar>();
        foreach (TrafficCar car in cars)
        {
            car.StopSound();
        }
    }

    void StartMusic()
    {
        if (MainManager.gameEnded)
        {
            SoundManager.ins.FadeInMusic();
        }
    }

    /// <summary>
    /// Refreshes the sign-in label 0.2 s later, retranslates mission titles and, when notifications
    /// are enabled (the default), schedules them again.
    /// </summary>
    public void LanguageChanged()
    {
        Invoke("SetGooglePlus", 0.2f);
        MissionsManager.instance.RetranslateMissions();

        if (UserPrefs.GetBool("Notifications", true))
            MainManager.SetupAllNotifications();
    }

    /// <summary>
    /// Objects with no CarController among their children are ignored.
    /// </summary>
    public void CarSelected(GameObject obj)
    {
        CarController cc = obj.transform.GetComponentInChildren<CarController>();
        if (cc != null)
        {
            CarSelected(cc);
        }
    }

    /// <summary>
    /// Makes the given car current and fills the info panel. The speed shown is twice
    /// CarController.speed. An available car gets Select. A locked one gets a coin button when
    /// price &gt; 0 and a store button when it has a product id, showing the store price when
    /// StoreManager has it and a localized Buy otherwise.
    /// </summary>
    public void CarSelected(CarController carValues)
    {
        currentCar = carValues;
        selectedCarName = currentCar.name;
        carName.text = LocalizationManager.GetTranslation(currentCar.name);
        GetChild.FindLabel(speedSlider, "value").text = (currentCar.speed * 2).ToString();
        GetChild.FindLabel(passengerSlider, "value").text = currentCar.capacity.ToString();
        if (currentCar.avaiable)
        {
            GetChild.Object(carListButtons, "BtnSelect").SetActive(true);
            GetChild.Object(carListButtons, "BtnBuy").SetActive(false);
            GetChild.Object(carListButtons, "BtnCoin").SetActive(false);
        }
        else
        {
            GetChild.Object(carListButtons, "BtnSelect").SetActive(false);
            if (currentCar.price > 0)
            {
                GetChild.Object(carListButtons, "BtnCoin").SetActive(true);
                // n0 adds thousands separators, so a price of 5000 shows as 5,000 in an English
                // culture.
                GetChild.FindLabel(carListButtons, "BtnCoin", "Text").text = string.Format("{0:n0}", (currentCar.price));
            }
            else
            {
                GetChild.Object(carListButtons, "BtnCoin").SetActive(false);
            }

            if (currentCar.product != string.Empty)
            {
                GetChild.Object(carListButtons, "BtnBuy").SetActive(true);
                if (StoreManager.ins.productInfos != null &&
				    StoreManager.ins.productInfos.ContainsKey(currentCar.product) && 
				    StoreManager.ins.productInfos[currentCar.product] != null)
                    GetChild.FindLabel(carListButtons, "BtnBuy", "Text").text = StoreManager.ins.productInfos[currentCar.product].price;
                else
                    GetChild.FindLabel(carListButtons, "BtnBuy", "Text").text = LocalizationManager.GetTranslation("Buy");
            }
            else
            {
                GetChild.Object(carListButtons, "BtnBuy").SetActive(false);
            }
        }
    }

    /// <summary>
    /// type is the index of the tapped filter button: every button is reset to white, then that one
    /// is greyed to mark it.
    /// </summary>
    public void ChangeCarFilter(int type)
    {
        int childCount = carFilterListButtons.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            carFilterListButtons.transform.GetChild(i).GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }

        carFilterListButtons.transform.GetChild(type).GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1);
    }

    public void BtnCarSelect()
    {
        CarSelect(backToGameOver);
    }

    /// <summary>
    /// Saves the current car's GameObject name as the car for future runs, then returns to GameOver
    /// or Home. The map cards are refreshed because a level-up may have happened.
    /// </summary>
    public void CarSelect(bool returnGameOver)
    {
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
        currentCarName = currentCar.gameObject.name;
        UserPrefs.SetString("CurrentCar", currentCarName);

        Singleton<Analytics>.Instance.LogEvent("Arabalar", "Seçildi", currentCarName);
        if (MissionsManager.instance.IsCurrentMissionsFinished())
            MainManager.playerLevel++;

        if (returnGameOver)
            ChangePage(Pages.GameOver);
        else
            ChangePage(Pages.Home);
        
        InitMaps();
    }

    /// <summary>
    /// Buys the current car with coins. RefreshCoin shows the loss and UnlockCurrentCar refreshes
    /// the buttons. Without enough coins, a Yes/No box offers the coin store through its messageOk
    /// handler. Nothing happens when no car is current.
    /// </summary>
    public void BtnCarCoin()
    {
        if (currentCar != null)
        {
            if (MainManager.playerCoin >= currentCar.price)
            {
                SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
                MainManager.playerCoin -= currentCar.price;
                RefreshCoin();
                UnlockCurrentCar();
                Singleton<Analytics>.Instance.LogEvent("Arabalar", "Satın Alındı (Coin)", currentCar.name);
            }
            else
            {
                MessageBox.Show(LocalizationManager.GetTranslation("NotEnoughCoins"), MessageBoxTypes.YesNo, AlertTypes.Warning);
                MessageBox.messageOk += delegate
                {
                    StoreManager.ins.Show(ListTypes.Coin);
                };
            }
        }
    }

    /// <summary>
    /// Starts a store purchase of the current car's product id.
    /// </summary>
    public void BtnCarBuy()
    {
        if (currentCar != null)
        {
            SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
            StoreManager.ins.ProductPurchase(currentCar.product);
        }
    }

    /// <summary>
    /// Unlocks the current car and redraws its buttons. Two car names also unlock a Play Games
    /// achievement.
    /// </summary>
    public void UnlockCurrentCar()
    {
        if (currentCar == null)
            return;

        currentCar.UnlockCar();
        CarSelected(currentCar);

        if (currentCar.name == "Police")
            PlayCenter.UnlockAchievement("YOUR_PGS_ACHIEVEMENT_ID_POLICE");

        if (currentCar.name == "TankBrown")
            PlayCenter.UnlockAchievement("YOUR_PGS_ACHIEVEMENT_ID_TANK");
    }

    /// <summary>
    /// Relies on ShowCar making the named car current; if no button matches, currentCar is left
    /// unchanged.
    /// </summary>
    public void UnlockCar(string name)
    {
        ShowCar(name);
        UnlockCurrentCar();
    }

    public void GotoCar(string name)
    {
        ChangePage(Pages.Cars);
        ShowCar(name);
    }

    /// <summary>
    /// Scrolls the car list to the entry with this name and, if ScrollRectSnap finds it, makes it
    /// current.
    /// </summary>
    public void ShowCar(string name)
    {
        Transform go = carsList.transform.Find("Canvas/Scroll View");
        ScrollRectSnap scrollComponent = go.GetComponent<ScrollRectSnap>();
        GameObject result = scrollComponent.GoToButton(name);
        if (result != null)
        {
            CarSelected(result);
        }
    }

    public void SelectCar(GameObject carObject)
    {
        ShowCar(carObject.name);
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
    }

    /// <summary>
    /// Unlocks every car in the list whose CarController has the given product id, reading the
    /// CarController on the first child of each grid entry.
    /// </summary>
    public void UnlockCarProduct(string productId)
    {
        GameObject uiGrid = GetChild.Object(carsList, "Scroll View", "UIGrid");

        for (int i = 0; i < uiGrid.transform.childCount; i++)
        {
            if (uiGrid.transform.GetChild(i).GetChild(0) != null &&
            uiGrid.transform.GetChild(i).GetChild(0).GetComponent<CarController>().product == productId)
            {
                uiGrid.transform.GetChild(i).GetChild(0).GetComponent<CarController>().UnlockCar();
            }
        }
    }

    /// <summary>
    /// Freezes time while the tutorial is up; BtnHideTutorial restores it and saves that the
    /// tutorial was seen.
    /// </summary>
    public void ShowTutorial()
    {
        Time.timeScale = 0;
        tutorialGui.SetActive(true);
    }

    public void BtnHideTutorial()
    {
        Time.timeScale = 1;
        UserPrefs.SetBool("TutorialShowed", true);
        tutorialGui.SetActive(false);
    }

    /// <summary>
    /// Gas and brake buttons send press (true) and release (false) to the player's car and are
    /// ignored once the run has ended or is paused.
    /// </summary>
    public void BtnGasDown()
    {
        if (MainManager.gameEnded || MainManager.gamePaused)
        {
            return;
        }

        CarController.ins.Gas(true);
    }

    public void BtnGasUp()
    {
        if (MainManager.gameEnded || MainManager.gamePaused)
        {
            return;
        }

        CarController.ins.Gas(false);
    }

    public void BtnBreakDown()
    {
        if (MainManager.gameEnded || MainManager.gamePaused)
        {
            return;
        }

        CarController.ins.Break(true);
    }

    public void BtnBreakUp()
    {
        if (MainManager.gameEnded || MainManager.gamePaused)
        {
            return;
        }

        CarController.ins.Break(false);
    }

    /// <summary>
    /// When signed in, this asks for confirmation, then signs out and resets the button to the
    /// default photo and sign-in label. When signed out, it clears rejectedSignIn and starts
    /// authentication; the result arrives through the PGS events handled below.
    /// </summary>
    public void BtnGoogleLogin()
    {
        if (PlayCenter.IsSignedIn())
        {
            SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
            MessageBox.Show(LocalizationManager.GetTranslation("SignoutConfirm"), MessageBoxTypes.YesNo, AlertTypes.Warning);
            MessageBox.messageOk += delegate
            {
                PlayCenter.SignOut();
                GetChild.FindImage(googlePlusObj, "Photo").sprite = googlePlusTexture;
                GetChild.FindLabel(googlePlusObj, "Label").text = LocalizationManager.GetTranslation("Signin");
                GetChild.Object(googlePlusObj, "Logout").SetActive(false);
            };
        }
        else
        {
            SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
            MainManager.rejectedSignIn = false;
            PlayCenter.Authenticate();
        }
    }

    /// <summary>
    /// Claims the gift box and lengthens the wait before the next one. 0 becomes giftBoxTimeMin, a
    /// value below max is multiplied by giftBoxTimeFactor, and anything else is set to max. Example
    /// with min 600, factor 2, max 3600: 600, 1200, 2400, then 4800, which ShowBox clamps back to
    /// 3600.
    /// </summary>
    public void BtnGift()
    {
        HideBoxes();

        if (boxTimePeriod == 0)
        {
            boxTimePeriod = OnlineSettings.ins.settings.giftBoxTimeMin;
        }
        else if (boxTimePeriod < OnlineSettings.ins.settings.giftBoxTimeMax)
        {
            boxTimePeriod *= OnlineSettings.ins.settings.giftBoxTimeFactor;
        }
        else
        {
            boxTimePeriod = OnlineSettings.ins.settings.giftBoxTimeMax;
        }

        // The period is saved under today's key and the claim time under LastBoxTime, so the
        // countdown survives restarts.
        UserPrefs.SetInt("BoxTimePeriod" + DateTime.Today.ToString(), boxTimePeriod);
        lastBoxTime = (int)Singleton<UnbiasedTime>.Instance.Now().Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
        UserPrefs.SetInt("LastBoxTime", lastBoxTime);
        // The gift is always one ticket.
        PrizeItem prizeItem = new PrizeItem();
        prizeItem.prizeType = PrizeTypes.Ticket;
        prizeItem.prize = 1;

        PrizeBox.ins.Show(prizeItem);
        Singleton<Analytics>.Instance.LogEvent("Kutular", "Hediye Kutusu", "Tıklandı");
    }

    public void BtnVideo()
    {
        HideBoxes();
        StoreManager.ins.BtnVideo();
        Singleton<Analytics>.Instance.LogEvent("Kutular", "Video İzle", "Tıklandı");
    }

    public void BtnRate()
    {
        HideBoxes();
        StoreManager.ins.BtnRate();
        Singleton<Analytics>.Instance.LogEvent("Kutular", "Yorum Yap", "Tıklandı");
    }

    public void BtnMoreGames()
    {
        Application.OpenURL(MainManager.moreGamesUrl);
        Singleton<Analytics>.Instance.LogEvent("Menu Butonları", "Diğer Oyunlar", string.Empty);
    }

    /// <summary>
    /// id is the GameObject whose name carries the offer id set in ShowBox.
    /// </summary>
    public void BtnGame(GameObject id)
    {
        HideBoxes();
        StoreManager.ins.BtnGameOffers(id);
        Singleton<Analytics>.Instance.LogEvent("Kutular", "Oyun İndir", id.name);
    }

    public void BtnAchievements()
    {
        Singleton<Analytics>.Instance.LogEvent("Menu Butonları", "Başarılar", string.Empty);
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
        PlayCenter.ShowAchievements();
    }

    public void BtnLeaderBoard()
    {
        Singleton<Analytics>.Instance.LogEvent("Menu Butonları", "Skor Tablosu", string.Empty);
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
        PlayCenter.ShowLeaderboards();
    }

    public void BtnGPGMissions()
    {
        Singleton<Analytics>.Instance.LogEvent("Menu Butonları", "GPG Görevler", string.Empty);
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
        PlayCenter.ShowMissions();
    }

    public void BtnMissions()
    {
        Singleton<Analytics>.Instance.LogEvent("Menu Butonları", "Görevler", string.Empty);
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
        MissionsUIController.ins.Show();
    }

    /// <summary>
    /// The type is set before the video starts so mediationRewardedComplete pays the main-menu
    /// reward; the buttons are hidden while the video runs.
    /// </summary>
    public void BtnWatchAndEarnClicked()
    {
        currentWatchEarnType = WatchAndEarnTypes.MainMenu;
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
        ShowWatchAndEarn(false);
        Singleton<Mediation>.Instance.ShowRewardBasedVideo();
        Debug.Log("WatchAndEarnMainMenu");
    }

    public void BtnWatchAndEarnClickedGameOver()
    {
        currentWatchEarnType = WatchAndEarnTypes.GameOver;
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
        Singleton<Mediation>.Instance.ShowRewardBasedVideo();
        Debug.Log("WatchAndEarnMainMenuGameOever");
    }

    /// <summary>
    /// Pays out a finished rewarded video based on currentWatchEarnType. MainMenu gives 50 coins.
    /// GameOver adds the run's coins a second time, since GameOver already added them once; for
    /// example, a 30-coin run ends with 60 credited, which is the amount shown. Missions hands off
    /// to the missions UI for its doubled collect.
    /// </summary>
    void mediationRewardedComplete(string reward)
    {
        if (currentWatchEarnType == WatchAndEarnTypes.MainMenu)
        {
            MainManager.playerCoin += 50;
            ins.RefreshCoin();
            Singleton<Analytics>.Instance.LogEvent("AD", "WatchAndEarn50", "Collected");
        }
        else if (currentWatchEarnType == WatchAndEarnTypes.GameOver)
        {
            MainManager.playerCoin += Security.coin;
            ins.RefreshCoin();
            doubleCoinsButtonGO.SetActive(false);
            Singleton<Analytics>.Instance.LogEvent("AD", "WatchAndEarnX2", "Collected");
            MessageBox.Show(LocalizationManager.GetTranslation("collected").Replace("%1", string.Format("{0:n0}<color=#FED518>©</color>", Security.coin * 2)), MessageBoxTypes.OnlyOk, AlertTypes.Congrats);
        }
        else if (currentWatchEarnType == WatchAndEarnTypes.MissionsEarnX2)
        {
            MissionsUIController.ins.CollectSelectedMissionX2();
        }


        RefreshCoin();
        // Clearing the run's coins makes a later GameOver payout add nothing more.
        Security.coin = 0;
        SoundManager.ins.PlayFromPool(AudioType.UI_PURCHASE);
        Invoke("PlayRewardSound", 0.1f);
        CacheAds();
        Debug.Log("mediationRewardedComplete");
    }

    void PlayRewardSound()
    {
        SoundManager.ins.PlayFromPool(AudioType.UI_PURCHASE);
    }

    void PlayBackSound()
    {
        SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
    }

    void mediationRewardedClosed()
    {
        CacheAds();
        Debug.Log("mediationRewardedClosed");
    }

    /// <summary>
    /// A newly loaded video shows the buttons only if the last request came from the main menu;
    /// otherwise they stay hidden.
    /// </summary>
    void mediationRewardedLoaded()
    {
        if (currentWatchEarnType == WatchAndEarnTypes.MainMenu)
        {
            ShowWatchAndEarn(true);
        }
        else
        {
            ShowWatchAndEarn(false);
        }
        Debug.Log("mediationRewardedLoaded");
    }

    void mediationInterstitialLoaded()
    {
        Debug.Log("Interstitial loaded.");
    }

    /// <summary>
    /// Changes to the buttons are queued on Dispatcher instead of being made directly, since this
    /// also runs from ad callbacks. When no video is ready, it only requests one; the buttons then
    /// appear through mediationRewardedLoaded.
    /// </summary>
    void ShowWatchAndEarn(bool enabled)
    {
        if (enabled)
        {
            if (Singleton<Mediation>.Instance.IsRewardedReady())
            {
                Dispatcher.Instance().Enqueue(() =>
                {
                    watchAndEarnButtonGO.SetActive(true);
                    doubleCoinsButtonGO.SetActive(true);
                    Debug.Log("ShowWatchAndEarn:ready");
                });
            }
            else
            {
                Singleton<Mediation>.Instance.RequestRewardBasedVideo();
                Singleton<Analytics>.Instance.LogEvent("AD", "Fetch", "watchAndEarn");
                Debug.Log("ShowWatchAndEarn:not ready. Requesting started.");
            }
        }
        else
        {
            Dispatcher.Instance().Enqueue(() =>
            {
                watchAndEarnButtonGO.SetActive(false);
                doubleCoinsButtonGO.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Requests a rewarded video whenever none is ready, even with ads removed. An interstitial is
    /// requested only when ads are not removed and the game has been launched at least three times.
    /// </summary>
    public static void CacheAds()
    {
        if (!Singleton<Mediation>.Instance.IsRewardedReady())
        {
            Singleton<Mediation>.Instance.RequestRewardBasedVideo();
            Singleton<Analytics>.Instance.LogEvent("AD", "Fetch", "watchAndEarn");
        }

        if (UserPrefs.GetBool("AdsHide", false))
            return;

        if (MainManager.launchCount < 3)
            return;

        if (!Singleton<Mediation>.Instance.IsInterstitialReady())
        {
            Singleton<Mediation>.Instance.RequestInterstitial();
            Singleton<Analytics>.Instance.LogEvent("AD", "Fetch", "Interstitial");
        }
    }

    /// <summary>
    /// Shows an interstitial if one is ready. Otherwise it logs the miss and requests one, so a
    /// later call can succeed.
    /// </summary>
    public static void DisplayInterstitial()
    {
        if (UserPrefs.GetBool("AdsHide", false))
            return;

        if (MainManager.launchCount < 3)
            return;

        if (Singleton<Mediation>.Instance.IsInterstitialReady())
        {
            Singleton<Analytics>.Instance.LogEvent("AD", "Interstitial", "AdMob");
            Singleton<Mediation>.Instance.ShowInterstitial();
        }
        else
        {
            Singleton<Analytics>.Instance.LogEvent("AD", "Interstitial", "FAILED");
            Singleton<Mediation>.Instance.RequestInterstitial();
        }
    }

    /// <summary>
    /// Same rules as DisplayInterstitial, for rewarded videos.
    /// </summary>
    public static void DisplayRewarded()
    {
        if (UserPrefs.GetBool("AdsHide", false))
            return;

        if (MainManager.launchCount < 3)
            return;

        if (Singleton<Mediation>.Instance.IsRewardedReady())
        {
            Singleton<Analytics>.Instance.LogEvent("AD", "Rewarded", "AdMob");
            Singleton<Mediation>.Instance.ShowRewardBasedVideo();
        }
        else
        {
            Singleton<Analytics>.Instance.LogEvent("AD", "Rewarded", "FAILED");
            Singleton<Mediation>.Instance.RequestRewardBasedVideo();
        }
    }

    /// <summary>
    /// The handlers are added to static events, so they are removed in OnDisable to keep a disabled
    /// or destroyed manager from being called.
    /// </summary>
    void OnEnable()
    {
        PGS.OnAuthenticationSucceededEvent += AuthenticationSucceeded;
        PGS.OnAuthenticationFailedEvent += AuthenticationFailed;
        PGS.OnUserSignedOutEvent += SignOutSucceeded;
        PGS.OnQuestClaimedRewardsForQuestMilestoneEvent += QuestCompleted;

        Mediation.mediationRewardedCompleteEvent += mediationRewardedComplete;
        Mediation.mediationRewardedClosedEvent += mediationRewardedClosed;
        Mediation.mediationRewardedLoadedEvent += mediationRewardedLoaded;
        Mediation.mediationInterstitialLoadedEvent += mediationInterstitialLoaded;
        Mediation.mediationBannerLoadedEvent += OnBannerLoaded;
    }

    void OnDisable()
    {
        PGS.OnAuthenticationSucceededEvent -= AuthenticationSucceeded;
        PGS.OnAuthenticationFailedEvent -= AuthenticationFailed;
        PGS.OnUserSignedOutEvent -= SignOutSucceeded;
        PGS.OnQuestClaimedRewardsForQuestMilestoneEvent -= QuestCompleted;

        Mediation.mediationRewardedCompleteEvent -= mediationRewardedComplete;
        Mediation.mediationRewardedClosedEvent -= mediationRewardedClosed;
        Mediation.mediationRewardedLoadedEvent -= mediationRewardedLoaded;
        Mediation.mediationInterstitialLoadedEvent -= mediationInterstitialLoaded;
        Mediation.mediationBannerLoadedEvent -= OnBannerLoaded;
    }

    private void QuestCompleted(PGS.QuestMilestone quest)
    {
        StartCoroutine(ClaimQuest(quest));
    }

    /// <summary>
    /// Parses the quest reward JSON as key/value strings and shows each known reward (unlockcar,
    /// wincoins, wintickets) in the prize box. Unknown keys still count toward the total. Between
    /// rewards it waits 2 s, closes the box and waits 0.5 s; the last reward stays open. Example:
    /// {"wincoins":"100","wintickets":"2"} shows 100 coins, then 2 tickets.
    /// </summary>
    private IEnumerator ClaimQuest(PGS.QuestMilestone quest)
    {
        Dictionary<string, string> rewardData =
               Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(quest.rewardData);

        if (rewardData != null)
        {
            int rewardCount = 0;
            foreach (var item in rewardData)
            {
                bool found = false;
                rewardCount++;

                PrizeItem newPrize = new PrizeItem();
                if (item.Key == "unlockcar")
                {
                    newPrize.prizeType = PrizeTypes.FreeCar;
                    newPrize.car = item.Value;
                    found = true;
                }
                else if (item.Key == "wincoins")
                {
                    newPrize.prizeType = PrizeTypes.Coin;
                    // int.Parse throws on a non-numeric value, which ends the coroutine.
                    newPrize.prize = int.Parse(item.Value);
                    found = true;
                }
                else if (item.Key == "wintickets")
                {
                    newPrize.prizeType = PrizeTypes.Ticket;
                    newPrize.prize = int.Parse(item.Value);
                    found = true;
                }

                if (found)
                {
                    PrizeBox.ins.Show(newPrize);
                    if (rewardCount < rewardData.Count)
                    {
                        // WaitForSeconds runs on scaled time, so while timeScale is 0 the sequence
                        // stalls until play resumes.
                        yield return new WaitForSeconds(2.0f);
                        PrizeBox.ins.Close();
                        yield return new WaitForSeconds(0.5f);
                    }
                }
            }
        }
    }

    private void AuthenticationSucceeded()
    {
        // The parameterless event is forwarded with an empty player id.
        AuthenticationSucceeded(string.Empty);
    }

    private void AuthenticationSucceeded(string playerID)
    {
        MainManager.rejectedSignIn = false;
        SetGooglePlus();
    }

    /// <summary>
    /// Failure and sign-out both mark the sign-in as rejected and redraw the login button.
    /// </summary>
    private void AuthenticationFailed(string errorCode)
    {
        MainManager.rejectedSignIn = true;
        SetGooglePlus();
    }

    private void SignOutSucceeded()
    {
        MainManager.rejectedSignIn = true;
        SetGooglePlus();
    }

    /// <summary>
    /// Opens or closes the drop-up menu panel, swaps the close and tree_line icons and toggles the
    /// dimming background, with a matching sound.
    /// </summary>
    public void OnMenuButtonToggle(bool isOn)
    {
        GetChild.Object(dropUpMenuGui, "BtnMenu", "buttonsPanel").SetActive(isOn);
        

        if (isOn)
        {
            SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
            GetChild.Object(dropUpMenuGui, "BtnMenu", "close").SetActive(true);
            GetChild.Object(dropUpMenuGui, "BtnMenu", "tree_line").SetActive(false);
            dropUpMenuBgGO.SetActive(true);
        }
        else
        {
            GetChild.Object(dropUpMenuGui, "BtnMenu", "close").SetActive(false);
            GetChild.Object(dropUpMenuGui, "BtnMenu", "tree_line").SetActive(true);
            SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
            dropUpMenuBgGO.SetActive(false);
        }
    }

    /// <summary>
    /// When signed in, this shows the player's name and the logout control and starts the avatar
    /// download. Otherwise it shows the default photo (when one is assigned), the Signin text and
    /// no logout control.
    /// </summary>
    public void SetGooglePlus()
    {
        if (PlayCenter.IsSignedIn())
        {
            MainManager.playerName = Singleton<PGS>.Instance.GetLocalPlayerInfo().name;
            GetChild.FindLabel(googlePlusObj, "Label").text = MainManager.playerName;
            Debug.Log("PlayerNameSet" + MainManager.playerName);
            GetChild.Object(googlePlusObj, "Logout").SetActive(true);
            StartCoroutine(DownloadGooglePlusPhoto());
        }
        else
        {
            if (googlePlusTexture != null)
            {
                GetChild.FindImage(googlePlusObj, "Photo").sprite = googlePlusTexture;
            }
            GetChild.FindLabel(googlePlusObj, "Label").text = LocalizationManager.GetTranslation("Signin");
            GetChild.Object(googlePlusObj, "Logout").SetActive(false);
        }
    }

    /// <summary>
    /// Downloads the avatar from the player's avatarUrl and turns the whole image into a sprite; on
    /// a download error the current photo is kept.
    /// </summary>
    private IEnumerator DownloadGooglePlusPhoto()
    {
        if (PlayCenter.IsSignedIn())
        {
            WWW photo = new WWW(Singleton<PGS>.Instance.GetLocalPlayerInfo().avatarUrl);
            yield return photo;
            if (photo.error == null)
            {
                Image profilePic = GetChild.FindImage(googlePlusObj, "Photo");
                profilePic.sprite = Sprite.Create(photo.texture, new Rect(0, 0, photo.texture.width, photo.texture.height), new Vector2(0, 0));
            }
        }
    }

    public void DebugMessage(string message)
    {
    }
}
