using System.Linq;
using CyreRa;
using UnityEngine;
using Xunit;

public class AccountTests
{
    [Fact]
    public void PlayGamesSignsInAndOutAndPaysClaimedQuests()
    {
        using Play play = new Play();
        play.Home().Do("call MenuManager BtnGoogleLogin");
        Assert.Equal("Play Games Player", play.Text("MenuGUI/Header/GooglePlus/Label"));
        Assert.True(play.Active("MenuGUI/Header/GooglePlus/Logout"));
        PlayCenter.UnlockAchievement("ACHIEVEMENT_SCORE_7_ID");
        play.Do("call MenuManager OnMenuButtonToggle true", "call MenuManager BtnAchievements", "call MenuManager BtnLeaderBoard", "call MenuManager BtnGPGMissions");
        Assert.Contains("Play Games Achievements:\n  ACHIEVEMENT_SCORE_7_ID", play.output.ToString().Replace("\r", ""));
        play.Do("call PGS ClaimQuestMilestone {\"wincoins\":\"100\",\"wintickets\":\"2\"}");
        Assert.Equal("+100<color=#FED518>©</color>", play.Text("MenuGUI/Popups/PrizeBox/Message"));
        play.Do("wait 2.6");
        Assert.Equal(100, MainManager.playerCoin);
        Assert.Equal(4, MainManager.playerTicket);
        play.Do("call MenuManager BtnGoogleLogin");
        Assert.Equal("Sign out of Google Play Games?", play.Message);
        play.Do("call MessageBox BtnOk");
        Assert.False(PlayCenter.IsSignedIn());
        Assert.Equal("Sign in", play.Text("MenuGUI/Header/GooglePlus/Label"));
    }

    [Fact]
    public void SettingsTogglesAndLanguageChangeTheGame()
    {
        using Play play = new Play();
        play.Home().Do("call MenuManager OnMenuButtonToggle true", "call MenuManager BtnSettings", "click MenuGUI/Popups/Settings/Popup/Sounds");
        Assert.False(SoundManager.ins.sounds);
        Assert.False(UserPrefs.GetBool("Music", true));
        Assert.False(play.Find("MenuGUI").GetComponent<AudioSource>().isPlaying);
        play.Do("click MenuGUI/Popups/Settings/Popup/Notifications");
        Assert.Empty(Notification.Scheduled);
        play.Do("call SettingManager OnLanguageChanged 1");
        Assert.Equal("Turkish", play.Text("MenuGUI/Popups/Settings/Popup/Language"));
        Assert.Equal("Sarı Taksi ile 2 yolcu taşı", MissionsManager.instance.GetMissionById(1).title);
        play.Do("wait 0.3");
        Assert.Equal("Giriş Yap", play.Text("MenuGUI/Header/GooglePlus/Label"));
    }

    [Fact]
    public void ASavedGameLoadsBackAfterConfirmation()
    {
        using Play play = new Play();
        play.Home().Do("call MenuManager BtnStoreCoins", "call StoreManager BtnRate", "pause", "wait 3.5", "resume", "call MessageBox BtnOk", "call StoreManager Close");
        play.Do("call MenuManager BtnGoogleLogin", "call MenuManager OnMenuButtonToggle true", "call MenuManager BtnSettings", "call SettingManager SaveGame");
        Assert.Equal("Game saved. Load a saved game now?", play.Message);
        play.Do("call MessageBox BtnCancel", "call MenuManager BtnWatchAndEarnClicked");
        Assert.Equal(150, UserPrefs.GetInt("PlayerCoin"));
        play.Do("call SettingManager LoadGame", "wait 0.1");
        Assert.Equal("Warning\nYour current game will be replaced. Load?", play.Message);
        play.Do("call MessageBox BtnOk", "wait 0.6");
        Assert.Equal(100, UserPrefs.GetInt("PlayerCoin", -1));
        Assert.Equal(2, UserPrefs.GetInt("PlayerTicket", -1));
        Assert.True(UserPrefs.GetBool("rateUs"));
        Assert.Equal("Game loaded\nRestart the game to go on", play.Message);
        play.Do("call MessageBox BtnOk");
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void LoadingWithNoSaveFails()
    {
        using Play play = new Play();
        play.Home().Do("call MenuManager BtnGoogleLogin", "call MenuManager OnMenuButtonToggle true", "call MenuManager BtnSettings", "call SettingManager LoadGame", "wait 0.1");
        Assert.Equal("The game could not be loaded", play.Message);
    }

    [Fact]
    public void TheNetworkBannerOpensOnceAndOpensItsUrl()
    {
        using Play play = new Play();
        Assert.Equal("PopupOpen", play.Popup("MenuGUI/Popups/NetworkBanner"));
        Assert.NotNull(NetworkManager.ins.banner.texture);
        play.Do("call NetworkManager BtnBanner");
        Assert.Contains("OpenURL market://details?id=com.example.parking", play.output.ToString());
        Assert.Equal("PopupClose", play.Popup("MenuGUI/Popups/NetworkBanner"));
        play.Relaunch();
        Assert.Null(play.Popup("MenuGUI/Popups/NetworkBanner"));
    }

    [Fact]
    public void SceneTransitionFadesAndLoadsTheMenu()
    {
        using Play play = new Play();
        play.Home().Round().Do("call SceneTransition GoToMenu", "wait 1");
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.Equal(1f, SceneTransition.ins.blackScreenPanel.alpha);
        Assert.False(SceneTransition.ins.state);
    }
}
