using System;
using System.Collections.Generic;
using CyreRa;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
    // The Splash and Menu scenes: every object, name and inspector field the menu scripts look up.
    public static class MenuScene
    {
        public static void Splash(Host host)
        {
            GameObject transition = Root("SceneTransition", true, typeof(SceneTransition));
            SceneTransition st = transition.GetComponent<SceneTransition>();
            st.blackScreen = Node(transition, "BlackScreen");
            st.blackScreenPanel = st.blackScreen.AddComponent<UIPanel>();
            st.blackScreenPanel.alpha = 0f;
            st.loadingGui = Hidden(transition, "Loading");
            Label(st.loadingGui, "Text", I2.Loc.ScriptLocalization.Loading);
            st.loadedGui = Hidden(transition, "Loaded");
            st.posterGui = Hidden(transition, "Poster");
            st.gameHints = new[] { Hidden(transition, "Hints/Controls"), Hidden(transition, "Hints/Nitro") };
            Btn(transition, "BtnMenu", st, "GoToMenu");
            Root("Splash", true, typeof(SplashScreen)).GetComponent<SplashScreen>().mainSceneName = "Menu";
        }

        public static void Menu(Host host)
        {
            SoundManager sound = Root("SoundManager", false, typeof(SoundManager)).GetComponent<SoundManager>();
            OnlineSettings online = Root("OnlineSettings", false, typeof(OnlineSettings)).GetComponent<OnlineSettings>();
            Settings(online);
            Root("MissionsManager", false, typeof(MissionsManager));
            Root("EventSystem", false, typeof(EventSystem));
            Root("Sun", false, typeof(Light)).transform.eulerAngles = new Vector3(50, -30, 0);

            GameObject carsList = CarsList();
            GameObject carShow = Root("CarShow");
            Node(carShow, "CarPivot");
            Camera carShowCamera = Add<Camera>(carShow, "Camera");
            carShow.SetActive(false);

            GameObject gui = Root("MenuGUI", true, typeof(MenuManager));
            MenuManager menu = gui.GetComponent<MenuManager>();
            sound.audioMusic = Sound(gui, "music");
            sound.audioMusic.loop = true;
            sound.audioMusic.volume = 0f;
            sound.audioAmbiance = Sound(Node(sound.gameObject, "Ambiance"), "ambiance");
            sound.pool = Pool();
            Camera guiCam = Add<Camera>(gui, "GuiCamera");
            guiCam.depth = 2;

            menu.carsList = carsList;
            foreach (Transform car in carsList.transform.Find("Canvas/Scroll View/Content"))
                car.gameObject.AddComponent<Button>().onClick.AddPersistentListener(menu, "SelectCar", car.gameObject);
            menu.carShow = carShow;
            menu.invisibleMat = new Material("Invisible");
            menu.googlePlusTexture = BlankSprite();
            menu.gameOfferIcon = Blank();
            menu.sunRotation = new Vector3(55, 11, 177);

            Header(gui, menu);
            Footer(gui, menu);
            Pages(gui, menu);
            Game(gui, menu);
            GameOver(gui, menu);

            CarBalloon balloon = Add<CarBalloon>(gui, "CarBalloon");
            balloon.guiCam = guiCam;
            balloon.valueLabel = Label(balloon.gameObject, "Value");
            balloon.titleLabel = Label(balloon.gameObject, "Title");
            menu.carBalloon = balloon;

            GameObject popups = Node(gui, "Popups");
            menu.continueBox = ContinueBox(popups, host);
            Store(popups, host, menu);
            SettingsPopup(popups, host, carsList);
            Daily(popups, host, menu);
            Stats(popups, host);
            MissionsPopup(popups, host);
            Prize(popups, host, carShow, carShowCamera);
            Exit(popups, host);
            Network(popups, host);
            BonusGames(popups, host, menu);
            Find(popups, host);
            Small<WheelManager>(popups, host, "Wheel").tickets = Label(popups, "Wheel/Popup/Tickets");
            Small<WordManager>(popups, host, "Word").tickets = Label(popups, "Word/Popup/Tickets");
            Message(popups, host);

            HomeScene();
        }

        static void Settings(OnlineSettings online)
        {
            online.coinPacks = new List<CoinPackData>
            {
                new CoinPackData { id = "coin1", coins = 1000 },
                new CoinPackData { id = "coin2", coins = 5000 },
                new CoinPackData { id = "coin3", coins = 15000 },
            };
            online.ticketPacks = new List<TicketPackData>
            {
                new TicketPackData { id = "ticket1", tickets = 5 },
                new TicketPackData { id = "ticket2", tickets = 15 },
                new TicketPackData { id = "ticket3", tickets = 50 },
            };
            online.carPacks = new List<CarPackData>();
            List<string> skus = new List<string> { "coin1", "coin2", "coin3", "ticket1", "ticket2", "ticket3" };
            foreach (Prefabs.CarSpec car in Prefabs.Cars)
            {
                if (car.product == "") continue;
                online.carPacks.Add(new CarPackData { id = car.product, name = car.name });
                skus.Add(car.product);
            }
            online.skus = skus.ToArray();
        }

        static AudioPool[] Pool()
        {
            List<AudioPool> pool = new List<AudioPool>();
            foreach (AudioType type in Enum.GetValues(typeof(AudioType)))
                pool.Add(new AudioPool { name = type.ToString(), type = type, clips = Clips(type.ToString().ToLower()) });
            return pool.ToArray();
        }

        // The 3D car list of the cars page, and the legacy NGUI grid.
        static GameObject CarsList()
        {
            GameObject list = Root("CarsList");
            GameObject scroll = Node(list, "Canvas/Scroll View", typeof(ScrollRectSnap));
            GameObject content = Node(scroll, "Content");
            scroll.GetComponent<ScrollRectSnap>().content = content.transform;
            GameObject grid = Node(list, "Scroll View/UIGrid", typeof(UICenterOnChild), typeof(CarGrid));
            float x = 0;
            foreach (Prefabs.CarSpec spec in Prefabs.Cars)
            {
                At(content, spec.name, x, 0, 0);
                Prefabs.Car(spec).transform.SetParent(content.transform.Find(spec.name), false);
                At(grid, spec.name, x, 0, 0);
                Prefabs.Car(spec).transform.SetParent(grid.transform.Find(spec.name), false);
                x += 6;
            }
            return list;
        }

        static void Header(GameObject gui, MenuManager menu)
        {
            menu.headerGui = Node(gui, "Header");
            menu.coinsGO = Node(menu.headerGui, "Coins");
            menu.headerCoin = Label(menu.coinsGO, "Text");
            Label(menu.coinsGO, "Text/Anim").gameObject.AddComponent<Animator>();
            menu.ticketsGO = Node(menu.headerGui, "Tickets");
            menu.headerTicket = Label(menu.ticketsGO, "Text");
            Label(menu.ticketsGO, "Text/Anim").gameObject.AddComponent<Animator>();
            menu.levelGO = Node(menu.headerGui, "Level");
            menu.textPlayerLevel = Label(menu.levelGO, "Text");
            menu.btnBack = Btn(menu.headerGui, "BtnBack", menu, "BtnBack").gameObject;
            menu.googlePlusObj = Btn(menu.headerGui, "GooglePlus", menu, "BtnGoogleLogin").gameObject;
            menu.btnLogin = menu.googlePlusObj;
            Add<Image>(menu.googlePlusObj, "Photo");
            Label(menu.googlePlusObj, "Label");
            Node(menu.googlePlusObj, "Logout");
            menu.debugLog = Label(gui, "DebugLog");
        }

        static void Footer(GameObject gui, MenuManager menu)
        {
            menu.footerGui = Node(gui, "Footer");
            GameObject buttons = menu.footerButtons = Node(menu.footerGui, "Buttons");
            Btn(buttons, "BtnDailyBonus", menu, "BtnDailyBonus");
            Btn(buttons, "BtnStoreCoins", menu, "BtnStoreCoins");
            Btn(buttons, "BtnStoreTickets", menu, "BtnStoreTickets");
            Btn(buttons, "BtnCars", menu, "BtnCarsHome");
            Btn(buttons, "BtnMissions", menu, "BtnMissions");
            menu.missionsNotificationCountGO = Node(buttons, "BtnMissions/Count");
            Label(menu.missionsNotificationCountGO, "count");

            GameObject offers = menu.footerFreeOffers = Node(menu.footerGui, "FreeOffers");
            Btn(offers, "BtnRateUs", null, null);
            Btn(offers, "BtnPlusOne", null, null);
            Btn(offers, "BtnInvite", null, null);
            Btn(offers, "BtnFreeOffers", null, null);
            menu.gameOfferId = Node(offers, "BtnGameOffer/GameId");
            Btn(offers, "BtnGameOffer", menu, "BtnGame", menu.gameOfferId);
            Add<Image>(offers, "BtnGameOffer/Icon");
            Hidden(offers, "BtnGameOffer/bg");
            Btn(offers, "BtnMoreGames", menu, "BtnMoreGames");
            Label(offers, "Balloon/Label");

            menu.dropUpMenuGui = Node(gui, "DropUpMenu");
            Switch(menu.dropUpMenuGui, "BtnMenu", false, menu, "OnMenuButtonToggle");
            GameObject panel = Hidden(menu.dropUpMenuGui, "BtnMenu/buttonsPanel");
            Btn(panel, "BtnStats", menu, "BtnStats");
            Btn(panel, "BtnSettings", menu, "BtnSettings");
            Btn(panel, "BtnAchievements", menu, "BtnAchievements");
            Btn(panel, "BtnLeaderBoard", menu, "BtnLeaderBoard");
            Btn(panel, "BtnGPGMissions", menu, "BtnGPGMissions");
            Btn(panel, "BtnMoreGames", menu, "BtnMoreGames");
            Hidden(menu.dropUpMenuGui, "BtnMenu/close");
            Node(menu.dropUpMenuGui, "BtnMenu/tree_line");
            menu.dropUpMenuBgGO = Hidden(gui, "DropUpMenuBg");
        }

        static void Pages(GameObject gui, MenuManager menu)
        {
            menu.homeGui = Node(gui, "Home");
            Label(menu.homeGui, "BestScore");
            Label(menu.homeGui, "DailyScore");
            Btn(menu.homeGui, "BtnPlay", menu, "BtnPlay");
            Btn(menu.homeGui, "BtnBonusGames", null, null);
            menu.watchAndEarnButtonGO = Btn(menu.homeGui, "WatchAndEarn", menu, "BtnWatchAndEarnClicked").gameObject;
            menu.watchAndEarnButtonGO.SetActive(false);

            menu.missionsGui = Node(gui, "Missions", typeof(MissionManager));
            MissionManager missions = menu.missionsGui.GetComponent<MissionManager>();
            missions.scrollContent = Node(menu.missionsGui, "List");
            missions.missionItem = menu.missionItem = Prefabs.MissionItem();
            missions.title = menu.missionsTitle = Label(menu.missionsGui, "Title");
            menu.missionsList = missions.scrollContent.transform;
            Btn(menu.missionsGui, "BtnPlay", menu, "BtnMissionsPlay");
            Btn(menu.missionsGui, "BtnMissions", menu, "BtnMissions");
            menu.missionsGui.SetActive(false);

            menu.mapsGui = Node(gui, "Maps");
            menu.maps = new GameObject[5];
            foreach (Maps map in Enum.GetValues(typeof(Maps)))
            {
                GameObject m = menu.maps[(int)map] = Node(menu.mapsGui, map.ToString());
                Label(m, "Name", I2.Loc.LocalizationManager.GetTranslation(map.ToString()));
                Label(m, "BtnBuy/Label");
                Btn(m, "BtnBuy", menu, "PlayMap", map);
                Btn(m, "BtnPlay", menu, map == Maps.City ? "BtnCity" : "Btn" + map);
                Node(m, "lock");
                Label(m, "score");
            }
            menu.mapsGui.SetActive(false);

            menu.carsGui = Node(gui, "Cars");
            menu.carName = Label(menu.carsGui, "CarName");
            menu.speedSlider = Node(menu.carsGui, "Speed", typeof(Slider));
            Label(menu.speedSlider, "value");
            menu.passengerSlider = Node(menu.carsGui, "Capacity", typeof(Slider));
            Label(menu.passengerSlider, "value");
            GameObject buttons = menu.carListButtons = Node(menu.carsGui, "Buttons");
            Btn(buttons, "BtnSelect", menu, "BtnCarSelect");
            Label(buttons, "BtnBuy/Text");
            Btn(buttons, "BtnBuy", menu, "BtnCarBuy");
            Label(buttons, "BtnCoin/Text");
            Btn(buttons, "BtnCoin", menu, "BtnCarCoin");
            menu.carFilterListButtons = Node(menu.carsGui, "Filters");
            string[] filters = { "All", "Taxi", "Sport", "Service", "Military" };
            for (int i = 0; i < filters.Length; i++)
            {
                Add<Image>(menu.carFilterListButtons, filters[i]);
                Btn(menu.carFilterListButtons, filters[i], menu, "ChangeCarFilter", i);
            }
            menu.carsGui.SetActive(false);
        }

        static void Game(GameObject gui, MenuManager menu)
        {
            GameObject game = menu.gameGui = Node(gui, "Game");
            menu.scoreLabel = Label(game, "Score", "0");
            menu.addScore = Label(game, "Score/Add");
            menu.addScoreAnim = menu.addScore.gameObject.AddComponent<Animation>();
            menu.coinLabel = Label(game, "Coins", "0");
            menu.addCoin = Label(game, "Coins/Add");
            menu.addCoinAnim = menu.addCoin.gameObject.AddComponent<Animation>();
            menu.airportTimer = Label(game, "AirportTimer");
            GameObject finished = Node(game, "MissionFinished");
            finished.AddComponent<Animator>().clips = MissionFinishedClips;
            Label(finished, "title");
            Node(finished, "prize");
            Node(finished, "coin");
            Node(finished, "check");
            Held(game, "BtnGas", menu, "BtnGasDown", "BtnGasUp");
            Held(game, "BtnBreak", menu, "BtnBreakDown", "BtnBreakUp");
            Btn(game, "BtnPause", menu, "BtnPause");
            game.SetActive(false);

            menu.tutorialGui = Hidden(gui, "Tutorial");
            Label(menu.tutorialGui, "Controls", I2.Loc.ScriptLocalization.TutorialControls);
            Btn(menu.tutorialGui, "BtnHide", menu, "BtnHideTutorial");

            menu.pauseGui = Hidden(gui, "Pause");
            Label(menu.pauseGui, "Title", I2.Loc.ScriptLocalization.Paused);
            Btn(menu.pauseGui, "BtnResume", menu, "BtnResume");
            Btn(menu.pauseGui, "BtnHome", menu, "BtnHome");

            menu.loadingGui = Hidden(gui, "Loading");
            Label(menu.loadingGui, "Text", I2.Loc.ScriptLocalization.Loading);
            GameObject spinner = Node(menu.loadingGui, "Spinner", typeof(Animation), typeof(AnimPlay));
            spinner.GetComponent<Animation>().clip = new AnimationClip("Spin") { wrapMode = WrapMode.Loop };
            spinner.GetComponent<AnimPlay>().playOnEnable = true;
        }

        static void GameOver(GameObject gui, MenuManager menu)
        {
            GameObject over = menu.gameOverGui = Node(gui, "GameOver", typeof(CanvasGroup), typeof(GameOverUIController));
            GameOverUIController controller = over.GetComponent<GameOverUIController>();
            controller.scrollContent = Node(over, "Missions");
            controller.missionItem = menu.missionItem;
            controller.title = Label(over, "Title", I2.Loc.ScriptLocalization.GameOver);
            Label(over, "Score/Score");
            Label(over, "Coin/Coin");
            Label(over, "BestScore/Score");
            Btn(over, "BtnHome", menu, "BtnHome");
            Btn(over, "BtnReplay", menu, "BtnReplay");
            Btn(over, "BtnCars", menu, "BtnCarsGameOver");
            menu.doubleCoinsButtonGO = Btn(over, "DoubleCoins", menu, "BtnWatchAndEarnClickedGameOver").gameObject;
            GameObject boxes = menu.boxes = Node(over, "Boxes");
            Label(boxes, "Balloon/Label");
            Node(boxes, "BoxGift", typeof(Animation));
            Btn(boxes, "BoxGift", menu, "BtnGift");
            Btn(boxes, "BoxVideo", menu, "BtnVideo");
            Btn(boxes, "BoxRate", menu, "BtnRate");
            menu.boxGameId = Node(boxes, "BoxGame/GameId");
            Btn(boxes, "BoxGame", menu, "BtnGame", menu.boxGameId);
            Label(boxes, "BoxGame/Label");
            Add<Image>(boxes, "BoxGame/Icon");
            over.SetActive(false);
        }

        // A popup: an Animator that plays PopupOpen and PopupClose.
        static GameObject Popup(GameObject parent, Host host, string name, params Type[] components)
        {
            GameObject popup = Node(parent, name, components);
            popup.AddComponent<Animator>().clips = PopupClips;
            host.popups.Add(popup);
            return popup;
        }

        // As the game's clips do: PopupOpen shows the Popup child and sets the CanvasGroup's alpha to 1, PopupClose the reverse.
        static void PopupClips(Animator animator, string state)
        {
            if (state != "PopupOpen" && state != "PopupClose") return;
            bool open = state == "PopupOpen";
            Transform inside = animator.transform.Find("Popup");
            if (inside != null) inside.gameObject.SetActive(open);
            CanvasGroup group = animator.GetComponent<CanvasGroup>();
            if (group != null) group.alpha = open ? 1f : 0f;
        }

        // As the game's clips do: MissionFinishedShow brings the banner's title in (ShowMissionFinished sets its icons first),
        // MissionFinishedHide takes the banner's insides out.
        static void MissionFinishedClips(Animator animator, string state)
        {
            if (state == "MissionFinishedShow") animator.transform.Find("title").gameObject.SetActive(true);
            if (state != "MissionFinishedHide") return;
            foreach (Transform inside in animator.transform) inside.gameObject.SetActive(false);
        }

        static ContinueBox ContinueBox(GameObject popups, Host host)
        {
            GameObject box = Popup(popups, host, "ContinueBox", typeof(CanvasGroup), typeof(ContinueBox));
            ContinueBox cb = box.GetComponent<ContinueBox>();
            Label(box, "Popup/Title", I2.Loc.ScriptLocalization.ContinueQuestion);
            cb.ticketLabel = Label(box, "Popup/Tickets");
            cb.timerSlider = Add<Image>(box, "Popup/Timer");
            Btn(box, "Popup/BtnYes", cb, "BtnYes");
            Btn(box, "Popup/BtnNo", cb, "BtnNo");
            return cb;
        }

        static void Store(GameObject popups, Host host, MenuManager menu)
        {
            GameObject store = Popup(popups, host, "Store", typeof(StoreManager));
            StoreManager sm = store.GetComponent<StoreManager>();
            Transform footer = menu.footerFreeOffers.transform;
            footer.Find("BtnRateUs").GetComponent<Button>().onClick.AddPersistentListener(sm, "BtnRate");
            footer.Find("BtnPlusOne").GetComponent<Button>().onClick.AddPersistentListener(sm, "BtnPlusOne");
            footer.Find("BtnInvite").GetComponent<Button>().onClick.AddPersistentListener(sm, "BtnInviteFriends");
            footer.Find("BtnFreeOffers").GetComponent<Button>().onClick.AddPersistentListener(sm, "ShowFreeOffers");
            string[] tabs = { "TabCoin", "TabTicket", "TabFree" };
            sm.tabToggles = new Toggle[3];
            for (int i = 0; i < 3; i++)
                sm.tabToggles[i] = Switch(store, "Tabs/" + tabs[i], false, sm, "ListTab", Node(store, "Tabs/" + tabs[i]));
            sm.coinList = Node(store, "CoinList");
            sm.coinListContent = Node(sm.coinList, "Content");
            sm.ticketList = Node(store, "TicketList");
            sm.ticketListContent = Node(sm.ticketList, "Content");
            for (int i = 1; i <= 3; i++)
            {
                Pack(sm, sm.coinListContent, "coin" + i);
                Pack(sm, sm.ticketListContent, "ticket" + i);
            }
            GameObject free = sm.freeList = sm.freeListContent = Node(store, "FreeList");
            GameObject offer = Node(free, "GameOffer");
            Label(offer, "name");
            Label(offer, "url");
            Label(offer, "value");
            Add<Image>(offer, "icon");
            Btn(free, "GameOffer", sm, "BtnGameOffers", offer);
            string[,] offers = { { "RateUs", "BtnRate" }, { "WatchVideo", "BtnVideo" }, { "GoogleLogin", "BtnGoogleLogin" }, { "InviteFriends", "BtnInviteFriends" }, { "GooglePlusOne", "BtnPlusOne" } };
            for (int i = 0; i < offers.GetLength(0); i++)
            {
                Label(free, offers[i, 0] + "/coins");
                Btn(free, offers[i, 0], sm, offers[i, 1]);
            }
            sm.emptyLabel = Label(store, "Empty");
            Btn(store, "BtnClose", sm, "Close");
        }

        static void Pack(StoreManager sm, GameObject content, string id)
        {
            Label(content, id + "/value");
            Label(content, id + "/price");
            Btn(content, id, sm, "BtnPurchaseCoin", Node(content, id));
        }

        static void SettingsPopup(GameObject popups, Host host, GameObject carsList)
        {
            GameObject settings = Popup(popups, host, "Settings", typeof(CanvasGroup), typeof(SettingManager));
            SettingManager sm = settings.GetComponent<SettingManager>();
            GameObject popup = Node(settings, "Popup");
            sm.langLabel = Label(popup, "Language");
            sm.langList = Node(popup, "LangList", typeof(Dropdown));
            sm.langList.GetComponent<Dropdown>().onValueChanged.AddPersistentListener(sm, "OnLanguageChanged");
            sm.langListContent = Node(popup, "LangList/Content");
            sm.langItem = Node(popup, "LangList/Content/Item");
            sm.sounds = Switch(popup, "Sounds", true, sm, "SoundsOnChange");
            sm.music = Switch(popup, "Music", true, sm, "MusiceOnChange");
            sm.notifications = Switch(popup, "Notifications", true, sm, "NotificationsOnChange");
            sm.carList = carsList.transform.Find("Canvas/Scroll View/Content");
            Btn(popup, "BtnLanguage", sm, "BtnLanguageSelect");
            Btn(popup, "BtnSave", sm, "SaveGame");
            Btn(popup, "BtnLoad", sm, "LoadGame");
            Btn(popup, "BtnClose", sm, "Close");
        }

        static void Daily(GameObject popups, Host host, MenuManager menu)
        {
            GameObject daily = Popup(popups, host, "DailyBonus", typeof(DailyBonus));
            DailyBonus db = daily.GetComponent<DailyBonus>();
            db.dayObjects = new GameObject[7];
            for (int i = 0; i < 7; i++)
            {
                GameObject day = db.dayObjects[i] = At(daily, "Days/Day" + (i + 1), i * 120, 0, 0);
                Label(day, "PanelTop/Title");
                Hidden(day, "PanelTop/Selected");
                Label(day, "PanelTop/TicketCount");
                Label(day, "PanelTop/CoinCount");
                Label(day, "PanelBottom/Timer").gameObject.SetActive(false);
                Hidden(day, "PanelBottom/Collected");
            }
            db.rewardBtn = Btn(daily, "BtnReward", db, "BtnReward").transform;
            db.footerIcon = menu.footerButtons.transform.Find("BtnDailyBonus").gameObject;
            db.ticketSprites = new[] { BlankSprite() };
            Btn(daily, "BtnClose", db, "Close");
        }

        static void Stats(GameObject popups, Host host)
        {
            GameObject stats = Popup(popups, host, "Stats", typeof(StatsManager));
            StatsManager sm = stats.GetComponent<StatsManager>();
            sm.bars = new Slider[7];
            sm.scores = new Text[7];
            for (int i = 0; i < 7; i++)
            {
                sm.bars[i] = Add<Slider>(stats, "Bars/Bar" + i);
                sm.scores[i] = Label(stats, "Bars/Bar" + i + "/Score");
            }
            sm.mapName = Label(stats, "MapName");
            sm.bestScore = Label(stats, "BestScore");
            sm.dailyScore = Label(stats, "DailyScore");
            sm.totalPlay = Label(stats, "TotalPlay");
            Btn(stats, "BtnLeft", sm, "BtnLeft");
            Btn(stats, "BtnRight", sm, "BtnRight");
            Btn(stats, "BtnClose", sm, "Close");
        }

        static void MissionsPopup(GameObject popups, Host host)
        {
            GameObject missions = Popup(popups, host, "MissionsPopup", typeof(MissionsUIController));
            MissionsUIController mc = missions.GetComponent<MissionsUIController>();
            mc.scrollContent = Node(missions, "Scroll/Content", typeof(GridLayoutGroup));
            mc.missionsPanelItem = Prefabs.MissionPanelItem();
            mc.spriteGrayButton = mc.spriteGrayButtonDisabled = mc.spriteYellowButton = BlankSprite();
            mc.scrollTexture = Blank();
            Btn(missions, "BtnClose", mc, "buttonCloseClicked");
        }

        static void Prize(GameObject popups, Host host, GameObject carShow, Camera carShowCamera)
        {
            GameObject prize = Popup(popups, host, "PrizeBox", typeof(PrizeBox));
            PrizeBox pb = prize.GetComponent<PrizeBox>();
            pb.msgLabel = Label(prize, "Message");
            pb.btnPlay = Btn(prize, "BtnPlay", pb, "BtnOk").gameObject;
            Btn(prize, "BtnOk", pb, "BtnOk");
            pb.carShow = carShow;
            pb.carShowCamera = carShowCamera;
        }

        static void Exit(GameObject popups, Host host)
        {
            GameObject exit = Node(popups, "Exit", typeof(ExitBox));
            ExitBox eb = exit.GetComponent<ExitBox>();
            eb.exitBoxGui = Popup(exit, host, "ExitBoxGui");
            Label(eb.exitBoxGui, "Title", I2.Loc.ScriptLocalization.QuitConfirm);
            eb.freeGames = Node(eb.exitBoxGui, "FreeGames");
            eb.appItem = Node(eb.freeGames, "Apps/AppItem");
            Add<Image>(eb.appItem, "icon");
            Label(eb.appItem, "name");
            Label(eb.appItem, "url");
            Btn(eb.freeGames, "Apps/AppItem", eb, "GotoApp", eb.appItem);
            eb.appItem.SetActive(false);
            Btn(eb.exitBoxGui, "BtnYes", eb, "BtnYes");
            Btn(eb.exitBoxGui, "BtnNo", eb, "Close");
            eb.exitBoxGui.SetActive(false);
        }

        static void Network(GameObject popups, Host host)
        {
            GameObject network = Popup(popups, host, "NetworkBanner", typeof(NetworkManager));
            NetworkManager nm = network.GetComponent<NetworkManager>();
            nm.banner = Add<RawImage>(network, "Banner");
            Btn(network, "Banner", nm, "BtnBanner");
            Btn(network, "BtnClose", nm, "Close");
        }

        static void BonusGames(GameObject popups, Host host, MenuManager menu)
        {
            GameObject bonus = Popup(popups, host, "BonusGames", typeof(CanvasGroup), typeof(BonusGamesManager));
            BonusGamesManager bm = bonus.GetComponent<BonusGamesManager>();
            Btn(bonus, "Popup/BtnWheel", bm, "BtnBonusWeel");
            Btn(bonus, "Popup/BtnFind", bm, "BtnBonusFind");
            Btn(bonus, "Popup/BtnWord", bm, "BtnBonusWord");
            Btn(bonus, "Popup/BtnClose", bm, "Close");
            menu.homeGui.transform.Find("BtnBonusGames").GetComponent<Button>().onClick.AddPersistentListener(bm, "Show");
        }

        static void Find(GameObject popups, Host host)
        {
            GameObject find = Popup(popups, host, "FindGame", typeof(CanvasGroup), typeof(FindManager));
            FindManager fm = find.GetComponent<FindManager>();
            fm.tickets = Label(find, "Popup/Tickets");
            fm.label = Label(find, "Popup/Label");
            fm.colors = new[] { new Color(1, 0.8f, 0.1f), new Color(0.3f, 0.7f, 1f), new Color(0.6f, 0.9f, 0.2f), new Color(1, 0.4f, 0.4f) };
            fm.bigWheel = fm.bigWheelSpin = BlankSprite();
            fm.prizeObjs = new GameObject[9];
            for (int i = 0; i < fm.prizeObjs.Length; i++)
            {
                GameObject box = fm.prizeObjs[i] = Node(find, "Popup/Boxes/Box" + i);
                Add<Image>(box, "Prize");
                Label(box, "Prize/value");
                Node(box, "spin", typeof(Animation), typeof(Image));
                Label(box, "id");
                Btn(find, "Popup/Boxes/Box" + i, fm, "BtnPrize", box);
            }
            PrizeItem Item(int id, PrizeTypes type, int prize, int percent, string car = "")
            {
                return new PrizeItem { id = id, prizeType = type, prize = prize, percent = percent, car = car };
            }
            fm.prizeItems = new[]
            {
                Item(1, PrizeTypes.Coin, 50, 20), Item(2, PrizeTypes.Coin, 100, 15), Item(3, PrizeTypes.Coin, 200, 12),
                Item(4, PrizeTypes.Coin, 500, 8), Item(5, PrizeTypes.Coin, 1000, 4), Item(6, PrizeTypes.Ticket, 1, 15),
                Item(7, PrizeTypes.Ticket, 2, 10), Item(8, PrizeTypes.Ticket, 3, 6), Item(9, PrizeTypes.FreeCar, 0, 3, "TaxiGreen"),
                Item(10, PrizeTypes.FreeCar, 0, 2, "SportCarRed"),
            };
            Btn(find, "Popup/BtnWheel", fm, "BtnBonusWeel");
            Btn(find, "Popup/BtnWord", fm, "BtnBonusWord");
            Btn(find, "Popup/BtnClose", fm, "Close");
        }

        static T Small<T>(GameObject popups, Host host, string name) where T : MonoBehaviour
        {
            GameObject popup = Popup(popups, host, name, typeof(CanvasGroup), typeof(T));
            Btn(popup, "Popup/BtnClose", popup.GetComponent<T>(), "Close");
            return popup.GetComponent<T>();
        }

        static void Message(GameObject popups, Host host)
        {
            GameObject box = Popup(popups, host, "MessageBox", typeof(MessageBox));
            MessageBox mb = box.GetComponent<MessageBox>();
            Label(box, "Popup/Text");
            Label(box, "Popup/ButtonOk/Label");
            Btn(box, "Popup/ButtonOk", mb, "BtnOk");
            Label(box, "Popup/ButtonCancel/Label");
            Btn(box, "Popup/ButtonCancel", mb, "BtnCancel");
            Label(box, "Popup/ButtonFull/Label");
            Btn(box, "Popup/ButtonFull", mb, "BtnOk");
            Node(box, "Popup/Waiting");
        }

        // Traffic passing behind the menu.
        static void HomeScene()
        {
            GameObject home = Root("HomeScene");
            RoadLane[] lanes = { MapScene.Lane(home, "Lane0", 0, 40, false), MapScene.Lane(home, "Lane1", 0, 45, true) };
            HomeScene hs = home.AddComponent<HomeScene>();
            hs.lanes = lanes;
            hs.cars = new[] { Prefabs.Traffic("Sedan", VehicleTypes.Normal), Prefabs.Traffic("Van", VehicleTypes.Normal), Prefabs.Traffic("Ambulance", VehicleTypes.Emergency) };
        }
    }
}
