using System;
using UnityEngine;
using Xunit;
using Rules = MissionsManager.MissionRules;
using RuleType = MissionsManager.RuleType;
using Status = MissionsManager.MissionStatus;

public class MissionRuleTests
{
    static Rules With(RuleType type, int value)
    {
        Rules rules = new Rules();
        rules.AddRule(type, value);
        return rules;
    }

    [Theory]
    [InlineData(RuleType.CollectedNitro)]
    [InlineData(RuleType.CollectedStopLight)]
    [InlineData(RuleType.CollectedCoin)]
    [InlineData(RuleType.EarnedCoin)]
    [InlineData(RuleType.TransportPassanger)]
    [InlineData(RuleType.NearPassCount)]
    [InlineData(RuleType.LoopCount)]
    public void CountRulesFinishWhenTheCountReachesTheValue(RuleType type)
    {
        Rules rules = With(type, 3);
        Action<int> set = type switch
        {
            RuleType.CollectedNitro => rules.SetCollectedNitro,
            RuleType.CollectedStopLight => rules.SetCollectedStopLight,
            RuleType.CollectedCoin => rules.SetCollectedCoin,
            RuleType.EarnedCoin => rules.SetEarnedCoin,
            RuleType.TransportPassanger => rules.SetTransportPassanger,
            RuleType.NearPassCount => rules.SetNearPassCount,
            _ => rules.SetLoopCount,
        };
        set(2);
        Assert.Equal(Status.Unfinished, rules.GetMissionsStatus());
        set(3);
        Assert.Equal(Status.Finished, rules.GetMissionsStatus());
    }

    [Fact]
    public void TimeRulesCountMinutesAndTimeLeft()
    {
        Rules elapsed = With(RuleType.ElapsedTime, 2);
        elapsed.SetElapsedTime(119);
        Assert.Equal(Status.Unfinished, elapsed.GetMissionsStatus());
        elapsed.SetElapsedTime(120);
        Assert.Equal(Status.Finished, elapsed.GetMissionsStatus());
        Rules left = With(RuleType.TimeLeft, 1);
        left.SetTimeLeft(0);
        Assert.Equal(Status.Unfinished, left.GetMissionsStatus());
        left.SetTimeLeft(1);
        Assert.Equal(Status.Finished, left.GetMissionsStatus());
    }

    [Fact]
    public void CarAndMapRulesNeedThatCarOnThatMapAlongWithTheCounts()
    {
        Rules rules = With(RuleType.TransportPassanger, 2);
        rules.AddRule(RuleType.CarType, (int)InGameCarTypes.TaxiGreen);
        rules.AddRule(RuleType.MapType, (int)Maps.Upstate);
        rules.SetTransportPassanger(2);
        rules.SetCarType((int)InGameCarTypes.TaxiYellow);
        rules.SetMapType((int)Maps.Upstate);
        Assert.Equal(Status.Unfinished, rules.GetMissionsStatus());
        rules.SetCarType((int)InGameCarTypes.TaxiGreen);
        Assert.Equal(Status.Finished, rules.GetMissionsStatus());
        rules.SetMapType((int)Maps.City);
        Assert.Equal(Status.Unfinished, rules.GetMissionsStatus());
    }

    [Fact]
    public void ARuleOfZeroIsAlwaysMet()
    {
        Assert.Equal(Status.Finished, With(RuleType.CarType, 0).GetMissionsStatus());
    }

    [Fact]
    public void TitlesFillInTheCarAndNumbersInTheCurrentLanguage()
    {
        using Play play = new Play();
        MissionsManager.Mission mission = new MissionsManager.Mission(99, 1, MissionsManager.MissionType.Mission1, "", PrizeTypes.Coin, "", 10, "5:4;9:12");
        Assert.Equal("Transport 4 passengers with the Police", mission.title);
        I2.Loc.LocalizationManager.CurrentLanguage = "Turkish";
        mission.TranslateTitle();
        Assert.Equal("Polis ile 4 yolcu taşı", mission.title);
        Assert.Equal("no such term", I2.Loc.LocalizationManager.GetTranslation("no such term"));
    }
}

public class PrefsTests
{
    [Fact]
    public void UserPrefsRoundTripUnderEncodedKeys()
    {
        using Play play = new Play();
        UserPrefs.SetInt("Coins", -42);
        UserPrefs.SetLong("Big", 1L << 40);
        UserPrefs.SetFloat("Half", 0.5f);
        UserPrefs.SetString("Name", "Şoför");
        UserPrefs.SetBool("Flag", true);
        Assert.Equal((-42, 1L << 40, 0.5f, "Şoför", true), (UserPrefs.GetInt("Coins"), UserPrefs.GetLong("Big"), UserPrefs.GetFloat("Half"), UserPrefs.GetString("Name"), UserPrefs.GetBool("Flag")));
        Assert.False(PlayerPrefs.HasKey("Coins"));
        Assert.Equal((7, "x", false), (UserPrefs.GetInt("Missing", 7), UserPrefs.GetString("Missing", "x"), UserPrefs.GetBool("Missing")));
        UserPrefs.DeleteKey("Coins");
        Assert.False(UserPrefs.HasKey("Coins"));
        play.Relaunch();
        Assert.Equal("Şoför", UserPrefs.GetString("Name"));
    }

    [Fact]
    public void SecurityKeepsScoreAndCoinObfuscatedAndHashesMd5()
    {
        Security.score = 12;
        Security.coin = -3;
        Security.timer = 1.5f;
        Assert.Equal((12, -3, 1.5f), (Security.score, Security.coin, Security.timer));
        Assert.Equal("MTI=", Security.secInt(12));
        Assert.Equal(0, Security.unSecInt(string.Empty));
        Assert.Equal("héllo", Security.unSecString(Security.secString("héllo")));
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Security.Md5Sum("abc"));
    }
}

public class StatsTests
{
    [Fact]
    public void SetScoreKeepsTheBestTheDailyTheAverageAndThePlayCount()
    {
        using Play play = new Play();
        StatsManager.ins.SetScore(Maps.City, 10);
        StatsManager.ins.SetScore(Maps.City, 4);
        Assert.Equal((10, 10, 7, 2), (StatsManager.ins.GetHighScore(Maps.City), StatsManager.ins.GetDailyScore(Maps.City), StatsManager.ins.GetAverageScore(Maps.City), UserPrefs.GetInt("CityTotalPlay")));
        Assert.Equal((10, 4), (UserPrefs.GetInt("CityScoreStats_5"), UserPrefs.GetInt("CityScoreStats_6")));
        StatsManager.ins.SetScore(Maps.City, 0);
        Assert.Equal(4, StatsManager.ins.GetAverageScore(Maps.City));
        UserPrefs.SetString("Today", DateTime.Today.AddDays(-1).ToString());
        Assert.Equal(0, StatsManager.ins.GetDailyScore(Maps.City));
        StatsManager.ins.SetScore(Maps.City, 3);
        Assert.Equal((10, 3), (StatsManager.ins.GetHighScore(Maps.City), StatsManager.ins.GetDailyScore(Maps.City)));
        Assert.Equal(0, StatsManager.ins.GetHighScore(Maps.Upstate));
    }

    [Fact]
    public void ThePopupShowsTodaysScoreAfterADayChange()
    {
        using Play play = new Play();
        StatsManager.ins.SetScore(Maps.City, 5);
        UserPrefs.SetString("Today", DateTime.Today.AddDays(-1).ToString());
        play.Home().Do("call MenuManager OnMenuButtonToggle true", "call MenuManager BtnStats");
        Assert.Equal("0", play.Text("MenuGUI/Popups/Stats/DailyScore"));
    }
}

public class DailyBonusTests
{
    static void Due(int daysFromToday) { UserPrefs.SetString("NextBonusDate", DateTime.Today.AddDays(daysFromToday).ToShortDateString()); }

    [Fact]
    public void ConsecutiveDaysGrowTheStreakAndAMissedDayStartsItAgain()
    {
        using Play play = new Play();
        Due(0);
        play.Do("call MenuManager BtnDailyBonus", "call DailyBonus BtnReward");
        Due(0);
        play.Do("call MenuManager BtnDailyBonus", "call DailyBonus BtnReward");
        Assert.Equal(2, UserPrefs.GetInt("LastBonusDay"));
        Assert.Equal((150, 4), (MainManager.playerCoin, MainManager.playerTicket));
        Due(1);
        play.Do("call MenuManager BtnDailyBonus");
        Assert.False(play.Active("MenuGUI/Popups/DailyBonus/BtnReward"));
        Assert.Equal(Colors.white, play.Find("MenuGUI/Footer/Buttons/BtnDailyBonus").GetComponent<UnityEngine.UI.Button>().colors.normalColor);
        Due(-1);
        play.Do("call MenuManager BtnDailyBonus", "call DailyBonus BtnReward");
        Assert.Equal(1, UserPrefs.GetInt("LastBonusDay"));
        Assert.Equal((150, 5), (MainManager.playerCoin, MainManager.playerTicket));
        UserPrefs.SetInt("LastBonusDay", 7);
        Due(0);
        play.Do("call MenuManager BtnDailyBonus");
        Assert.Equal(("3", "700"), (play.Text("MenuGUI/Popups/DailyBonus/Days/Day1/PanelTop/TicketCount"), play.Text("MenuGUI/Popups/DailyBonus/Days/Day1/PanelTop/CoinCount")));
        play.Do("call DailyBonus BtnReward");
        Assert.Equal((850, 8), (MainManager.playerCoin, MainManager.playerTicket));
    }
}

public class MessageBoxTests
{
    [Fact]
    public void OnlyOkMessagesWaitForTheOneShowingExceptAWait()
    {
        using Play play = new Play();
        play.Home();
        int secondOk = 0;
        MessageBox.Show("first", MessageBoxTypes.YesNo);
        MessageBox.Show("second", MessageBoxTypes.OnlyOk);
        MessageBox.messageOk += () => secondOk++;
        MessageBox.Show("third", MessageBoxTypes.OnlyOk);
        Assert.Equal("first", play.Message);
        play.Do("call MessageBox BtnOk", "wait 0.3");
        Assert.Equal(("second", 0), (play.Message, secondOk));
        play.Do("call MessageBox BtnOk", "wait 0.3");
        Assert.Equal(("third", 1), (play.Message, secondOk));
        play.Do("call MessageBox BtnOk", "wait 0.3");
        Assert.Null(play.Message);
        MessageBox.Show("wait", MessageBoxTypes.Wait);
        MessageBox.Show("done", MessageBoxTypes.OnlyOk);
        Assert.Equal("done", play.Message);
    }
}

public class OnlineSettingsTests
{
    [Fact]
    public void PacksAreFoundByIdAndWatchVideoIsNeverAFreePack()
    {
        using Play play = new Play();
        Assert.Equal(5000, OnlineSettings.GetCoinPackWithID("coin2").coins);
        Assert.Equal(15, OnlineSettings.GetTicketPackWithID("ticket2").tickets);
        Assert.Equal("Police", OnlineSettings.GetCarPackWithID("car_police").name);
        Assert.Equal(300, OnlineSettings.GetGameOfferWithID("offer_bus").coins);
        Assert.Equal(150, OnlineSettings.GetFreePackWithID("googleLogin").coins);
        Assert.Contains(OnlineSettings.ins.settings.freePacks, p => p.id == "watchVideo");
        Assert.Null(OnlineSettings.GetFreePackWithID("watchVideo"));
        Assert.Null(OnlineSettings.GetCoinPackWithID("coin9"));
        Assert.Null(OnlineSettings.GetGameOfferWithID("rateUs"));
    }
}

public class BackButtonTests
{
    [Fact]
    public void BackClosesTheTopPopupInOrderThenStepsBackAPage()
    {
        using Play play = new Play();
        play.Home().Do("call MenuManager OnMenuButtonToggle true", "call MenuManager BtnStats", "call BonusGamesManager Show", "call MenuManager BtnMissions",
            "call MenuManager BtnSettings", "call MenuManager BtnStoreCoins", "call MenuManager BtnDailyBonus", "call MenuManager BtnPlay");
        MessageBox.Show("hello", MessageBoxTypes.OnlyOk);
        string[] order = { "MessageBox", "DailyBonus", "Store", "Settings", "MissionsPopup", "BonusGames", "Stats" };
        foreach (string popup in order)
        {
            Assert.Equal("PopupOpen", play.Popup("MenuGUI/Popups/" + popup));
            play.Do("key Escape");
            Assert.Equal("PopupClose", play.Popup("MenuGUI/Popups/" + popup));
        }
        Assert.Equal(Pages.Missions, MenuManager.ins.currentPage);
        MessageBox.Show("wait", MessageBoxTypes.Wait);
        play.Do("key Escape");
        Assert.True(MessageBox.popupState);
        MessageBox.Dismiss();
        play.Do("key Escape");
        Assert.Equal(Pages.Home, MenuManager.ins.currentPage);
    }
}
