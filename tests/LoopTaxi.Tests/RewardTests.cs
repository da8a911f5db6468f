using System;
using UnityEngine;
using Xunit;

public class RewardTests
{
    // Taps the boxes in turn until three of a prize win it; nine boxes always hold three of one of the four prizes.
    static void WinAFindGame(Play play)
    {
        for (int i = 0; i < 9 && !PrizeBox.ins.popupState; i++) play.Do("call FindManager BtnPrize MenuGUI/Popups/FindGame/Popup/Boxes/Box" + i, "wait 2.1");
    }

    [Fact]
    public void MissionsPopupCollectsThePrizeAndTheHomeCountFollows()
    {
        using Play play = new Play(before: p => UserPrefs.SetBool("missFinish2", true));
        play.Home();
        Assert.Equal("1", play.Text("MenuGUI/Footer/Buttons/BtnMissions/Count/count"));
        play.Do("call MenuManager BtnMissions", "show", "click MenuGUI/Popups/MissionsPopup/Scroll/Content/MissionPanelItem(Clone)#2/AreaRight/buttonCollect");
        Assert.Contains("MissionPanelItem(Clone)#2/title = Collect 1 nitro items", play.output.ToString());
        Transform second = play.Find("MenuGUI/Popups/MissionsPopup/Scroll/Content").transform.GetChild(1);
        Assert.Equal(50, MainManager.playerCoin);
        Assert.True(second.Find("AreaRight/iconCheck").gameObject.activeSelf);
        Assert.False(play.Active("MenuGUI/Footer/Buttons/BtnMissions/Count"));
        Assert.Equal("You collected 50<color=#FED518>©</color>", play.Message);
    }

    [Fact]
    public void TheDailyBonusPopsUpWhenDueAndPaysOnceADay()
    {
        using Play play = new Play(before: p => UserPrefs.SetString("NextBonusDate", DateTime.Today.ToShortDateString()));
        play.Do("wait 0.5");
        Assert.Equal("PopupOpen", play.Popup("MenuGUI/Popups/DailyBonus"));
        Assert.True(play.Active("MenuGUI/Popups/DailyBonus/BtnReward"));
        Assert.Equal("Day 1", play.Text("MenuGUI/Popups/DailyBonus/Days/Day1/PanelTop/Title"));
        play.Do("call DailyBonus BtnReward");
        Assert.Equal(3, MainManager.playerTicket);
        Assert.Equal(1, UserPrefs.GetInt("LastBonusDay"));
        Assert.True(play.Active("MenuGUI/Popups/DailyBonus/Days/Day1/PanelBottom/Collected"));
        Assert.False(play.Active("MenuGUI/Popups/DailyBonus/BtnReward"));
        play.Do("wait 3.1");
        Assert.Equal("PopupClose", play.Popup("MenuGUI/Popups/DailyBonus"));
    }

    [Fact]
    public void StatsPopupShowsTheLastScoresAndChangesMap()
    {
        using Play play = new Play();
        StatsManager.ins.SetScore(Maps.City, 4);
        StatsManager.ins.SetScore(Maps.City, 2);
        play.Home().Do("call MenuManager OnMenuButtonToggle true", "call MenuManager BtnStats");
        Assert.Equal(("4", "2"), (play.Text("MenuGUI/Popups/Stats/Bars/Bar5/Score"), play.Text("MenuGUI/Popups/Stats/Bars/Bar6/Score")));
        Assert.Equal(0.5f, StatsManager.ins.bars[6].value);
        Assert.Equal(("City", "4", "2"), (play.Text("MenuGUI/Popups/Stats/MapName"), play.Text("MenuGUI/Popups/Stats/BestScore"), play.Text("MenuGUI/Popups/Stats/TotalPlay")));
        play.Do("call StatsManager BtnLeft");
        Assert.Equal(("Farm", "0"), (play.Text("MenuGUI/Popups/Stats/MapName"), play.Text("MenuGUI/Popups/Stats/TotalPlay")));
        play.Do("call StatsManager BtnRight", "call StatsManager BtnRight");
        Assert.Equal("Upstate", play.Text("MenuGUI/Popups/Stats/MapName"));
    }

    [Fact]
    public void FindAndWinCostsATicketAndThreeOfAPrizeWinIt()
    {
        using Play play = new Play();
        play.Home().Do("call BonusGamesManager Show", "call BonusGamesManager BtnBonusFind", "wait 0.2");
        Assert.Equal("PopupOpen", play.Popup("MenuGUI/Popups/FindGame"));
        Assert.Equal("<color=#5bac2f>®</color>2", play.Text("MenuGUI/Popups/FindGame/Popup/Tickets"));
        WinAFindGame(play);
        Assert.True(PrizeBox.ins.popupState);
        Assert.Equal(1, MainManager.playerTicket);
        play.Do("key Escape");
        MainManager.playerTicket = 0;
        play.Do("call FindManager BtnPrize MenuGUI/Popups/FindGame/Popup/Boxes/Box0");
        Assert.Equal("Not enough tickets. Go to the store?", play.Message);
        play.Do("call MessageBox BtnCancel", "call FindManager BtnBonusWeel", "wait 0.3");
        Assert.Equal("PopupOpen", play.Popup("MenuGUI/Popups/Wheel"));
        play.Do("call WheelManager Close", "call BonusGamesManager Show", "call BonusGamesManager BtnBonusWord", "wait 0.2");
        Assert.Equal("PopupOpen", play.Popup("MenuGUI/Popups/Word"));
        UserPrefs.SetBool("TaxiGreen_Avaiable", true);
        UserPrefs.SetBool("SportCarRed_Avaiable", true);
        for (int i = 0; i < 100; i++) Assert.DoesNotContain(FindManager.ins.ChooseWinningPiece(4), p => p.prizeType == PrizeTypes.FreeCar);
    }

    [Fact]
    public void TwentyFindGamesInARowEachEndWithAPrize()
    {
        using Play play = new Play();
        MainManager.playerTicket = 20;
        play.Home().Do("call BonusGamesManager Show", "call BonusGamesManager BtnBonusFind", "wait 0.2");
        bool done = System.Threading.Tasks.Task.Run(() =>
        {
            for (int game = 0; game < 20; game++)
            {
                WinAFindGame(play);
                Assert.True(PrizeBox.ins.popupState);
                play.Do("key Escape");
            }
        }).Wait(TimeSpan.FromSeconds(60));
        Assert.True(done);
    }

    [Fact]
    public void ACarPrizeUnlocksTheCarAndOkShowsItOnTheCarsPage()
    {
        using Play play = new Play();
        play.Home().Do("call BonusGamesManager Show", "call BonusGamesManager BtnBonusFind", "wait 0.2", "call PGS ClaimQuestMilestone {\"unlockcar\":\"TaxiPink\"}");
        Assert.True(play.Active("MenuGUI/Popups/PrizeBox/BtnPlay"));
        Assert.True(UserPrefs.GetBool("TaxiPink_Avaiable"));
        play.Do("call PrizeBox BtnOk");
        Assert.Equal("PopupClose", play.Popup("MenuGUI/Popups/FindGame"));
        Assert.Equal(Pages.Cars, MenuManager.ins.currentPage);
        Assert.Equal("Pink Taxi", play.Text("MenuGUI/Cars/CarName"));
    }

    [Fact]
    public void TheGiftBoxGivesATicketAndLengthensTheWait()
    {
        using Play play = new Play();
        play.Home().Round().Do("call MenuManager BtnGasDown", "wait 0.3", "call MenuManager BtnGasUp", "wait 9");
        Assert.Equal(Pages.GameOver, MenuManager.ins.currentPage);
        Assert.True(play.Active("MenuGUI/GameOver/Boxes/BoxGift"));
        play.Do("click MenuGUI/GameOver/Boxes/BoxGift");
        Assert.Equal("1<color=#5bac2f>®</color>", play.Text("MenuGUI/Popups/PrizeBox/Message"));
        play.Do("wait 3.1");
        Assert.Equal(3, MainManager.playerTicket);
        Assert.Equal(60, UserPrefs.GetInt("BoxTimePeriod" + DateTime.Today));
        MenuManager.ins.BtnGift();
        Assert.Equal(120, UserPrefs.GetInt("BoxTimePeriod" + DateTime.Today));
        MenuManager.ins.BtnRate();
        Assert.Contains("OpenURL market://details?id=com.example.looptaxi", play.output.ToString());
    }
}
