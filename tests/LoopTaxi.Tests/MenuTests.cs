using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void SettingsComeFromTheServerAndReachTheStoreExitBoxAndBanner()
    {
        using Play play = new Play();
        Assert.Contains("rateUs", UserPrefs.GetString("Settings"));
        Assert.Equal("+100", play.Text("MenuGUI/Footer/FreeOffers/Balloon/Label"));
        Assert.Equal("Parking Master", play.Text("MenuGUI/Popups/Store/FreeList/offer_parking/name"));
        Assert.Equal(100, OnlineSettings.ins.settings.gameOffers[0].texture.width);
        Assert.Contains("Bus Driver", play.Find("MenuGUI/Popups/Exit/ExitBoxGui/FreeGames/Apps").GetComponentsInChildren<UnityEngine.UI.Text>(true).Select(t => t.text));
        Assert.Equal("PopupOpen", play.Popup("MenuGUI/Popups/NetworkBanner"));
    }

    [Fact]
    public void WithNoServerTheErrorIsLoggedAndTheDefaultSettingsStay()
    {
        using Play play = new Play(online: false);
        Assert.Contains("OnlineSettings : ", play.log.ToString());
        Assert.Empty(OnlineSettings.ins.settings.freePacks);
        Assert.Equal("", UserPrefs.GetString("Settings"));
        Assert.False(play.Active("MenuGUI/Footer/FreeOffers/Balloon"));
    }

    [Fact]
    public void MissionsPageListsTheLevelsMissionsAndTheLevelRisesWhenAllAreFinished()
    {
        using Play play = new Play();
        play.Home().Do("call MenuManager BtnPlay");
        Transform list = play.Find("MenuGUI/Missions/List").transform;
        Assert.Equal(3, list.childCount);
        Assert.Equal("Transport 2 passengers with the Yellow Taxi", list.GetChild(0).Find("title").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("Level 1 Missions", play.Text("MenuGUI/Missions/Title"));
        UserPrefs.SetBool("missFinish1", true);
        play.Do("key Escape", "call MenuManager BtnPlay");
        Assert.True(list.GetChild(0).Find("check").gameObject.activeSelf);
        Assert.False(list.GetChild(1).Find("check").gameObject.activeSelf);
        UserPrefs.SetBool("missFinish2", true);
        UserPrefs.SetBool("missFinish3", true);
        play.Do("key Escape", "call MenuManager BtnPlay");
        Assert.Equal(2, MainManager.playerLevel);
        Assert.Equal("Level 2 Missions", play.Text("MenuGUI/Missions/Title"));
    }

    [Fact]
    public void MapsPageLocksMapsByLevel()
    {
        using Play play = new Play();
        play.Home().Do("call MenuManager BtnPlay", "call MenuManager BtnMissionsPlay");
        Assert.True(play.Active("MenuGUI/Maps/City/BtnPlay"));
        Assert.True(play.Active("MenuGUI/Maps/Upstate/lock"));
        Assert.Equal("Level 3", play.Text("MenuGUI/Maps/Upstate/BtnBuy/Label"));
        play.Do("call MenuManager PlayMap Upstate");
        Assert.Equal("This map opens at level 3", play.Message);
        play.Do("call MessageBox BtnOk", "call MenuManager BtnCity", "wait 0.1");
        Assert.Equal("City", Application.loadedLevelName);
    }

    [Fact]
    public void BackButtonStepsBackThenAsksToExitAndExitAppsOpen()
    {
        using Play play = new Play();
        play.Home().Do("call MenuManager BtnPlay", "call MenuManager BtnMissionsPlay", "key Escape");
        Assert.True(play.Active("MenuGUI/Missions"));
        play.Do("key Escape", "key Escape");
        Assert.Equal("PopupOpen", play.Popup("MenuGUI/Popups/Exit/ExitBoxGui"));
        play.Do("call ExitBox GotoApp MenuGUI/Popups/Exit/ExitBoxGui/FreeGames/Apps/newItem#2");
        Assert.Contains("OpenURL market://details?id=com.example.bus", play.output.ToString());
        play.Do("call ExitBox BtnYes");
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void TheExitBoxListsEachAppOnceWhenTheSettingsArriveAgain()
    {
        using Play play = new Play();
        play.Relaunch();
        Transform apps = play.Find("MenuGUI/Popups/Exit/ExitBoxGui/FreeGames/Apps").transform;
        Assert.Equal(OnlineSettings.ins.settings.exitApps.Count, apps.Cast<Transform>().Count(t => t.name == "newItem"));
    }

    [Fact]
    public void DropUpMenuAndFooterButtonsOpenTheirPopups()
    {
        using Play play = new Play();
        play.Home().Do("click MenuGUI/DropUpMenu/BtnMenu");
        Assert.True(play.Active("MenuGUI/DropUpMenu/BtnMenu/buttonsPanel"));
        Assert.True(play.Active("MenuGUI/DropUpMenuBg"));
        play.Do("call MenuManager BtnMoreGames", "call MenuManager BtnStats", "call MenuManager BtnSettings",
            "call MenuManager BtnDailyBonus", "call MenuManager BtnMissions", "call MenuManager BtnStoreTickets");
        Assert.Contains("OpenURL market://search?q=pub:Garnodor", play.output.ToString());
        foreach (string popup in new[] { "Stats", "Settings", "DailyBonus", "MissionsPopup", "Store" })
            Assert.Equal("PopupOpen", play.Popup("MenuGUI/Popups/" + popup));
        Assert.True(play.Active("MenuGUI/Popups/Store/TicketList"));
        play.Do("call MenuManager BtnStoreCoins");
        Assert.True(play.Active("MenuGUI/Popups/Store/CoinList"));
        Assert.False(play.Active("MenuGUI/Popups/Store/TicketList"));
    }

    [Fact]
    public void MessageBoxRunsTheCallersHandlers()
    {
        using Play play = new Play();
        int ok = 0, cancel = 0;
        MessageBox.Show("Sure?", MessageBoxTypes.YesNo, AlertTypes.Warning);
        MessageBox.messageOk += () => ok++;
        MessageBox.messageCancel += () => cancel++;
        Assert.Equal("Yes", play.Text("MenuGUI/Popups/MessageBox/Popup/ButtonOk/Label"));
        play.Do("call MessageBox BtnCancel");
        Assert.Equal((0, 1), (ok, cancel));
        MessageBox.Show("Again?", MessageBoxTypes.OkCancel, AlertTypes.Info);
        MessageBox.messageOk += () => ok++;
        Assert.Equal("Cancel", play.Text("MenuGUI/Popups/MessageBox/Popup/ButtonCancel/Label"));
        play.Do("call MessageBox BtnOk");
        Assert.Equal((1, 1), (ok, cancel));
        MessageBox.Show("Wait", MessageBoxTypes.Wait);
        Assert.True(play.Active("MenuGUI/Popups/MessageBox/Popup/Waiting"));
        MessageBox.Dismiss();
        Assert.False(MessageBox.popupState);
        MessageBox.Show("Cancel only", MessageBoxTypes.OnlyCancel);
        MessageBox.messageCancel += () => cancel++;
        MessageBox.Close();
        Assert.Equal((1, 2), (ok, cancel));
    }
}
