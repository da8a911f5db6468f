using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests
{
    [Fact]
    public void PassengersBoardAtLoadAndPayAtGoal()
    {
        using Play play = new Play();
        play.Home().Do("call MenuManager BtnPlay", "call MenuManager BtnMissionsPlay", "call MenuManager BtnCity").Round();
        Assert.Equal("City", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("TaxiYellow(Clone)"));
        play.Drive(() => CarController.ins.GetComponentsInChildren<People>().Length > 0);
        Assert.Equal("2", play.Text("MenuGUI/CarBalloon/Value"));
        play.Drive(() => Security.score > 0);
        Assert.Equal(2, Security.score);
        Assert.Equal("2", play.Text("MenuGUI/Game/Score"));
        Assert.True(Security.coin >= 2);
        Assert.Equal(1, MainManager.loopCount);
        Assert.False(MainManager.gameEnded);
    }
}

public class TrafficTests
{
    [Fact]
    public void PedestriansTurnTheirLanesRedThenYellowThenGreenAndTrafficWaitsForGreen()
    {
        using Play play = new Play();
        play.Home().Round();
        RoadLane lane = GameManager.ins.lanes[0];
        var seen = new System.Collections.Generic.List<LaneState>();
        var waiting = new System.Collections.Generic.HashSet<TrafficCar>();
        bool stoppedAtRed = false, ranRed = false;
        for (int i = 0; i < 500 && !(seen.Contains(LaneState.YellowLight) && lane.state == LaneState.Open && Time.time > 30f); i++)
        {
            play.Do("wait 0.1");
            if (seen.Count == 0 || seen.Last() != lane.state) seen.Add(lane.state);
            stoppedAtRed |= lane.state == LaneState.RedLight && lane.cars.Any(c => !c.driving);
            foreach (RoadLane road in GameManager.ins.lanes)
                foreach (TrafficCar car in road.cars)
                    if (road.state == LaneState.Open) waiting.Remove(car);
                    else if (!car.driving) waiting.Add(car);
                    else ranRed |= waiting.Contains(car);
        }
        Assert.Equal(new[] { LaneState.Open, LaneState.RedLight, LaneState.YellowLight, LaneState.Open }, seen.Take(4));
        Assert.True(stoppedAtRed);
        Assert.False(ranRed);
    }

    [Fact]
    public void PeopleStillWalkToThePathwaysAfterTheQueueWasEmptyOnce()
    {
        using Play play = new Play();
        play.Home().Round();
        var waiting = new System.Collections.Generic.List<People>();
        while (Time.time < 31f)
        {
            waiting.AddRange(GameManager.ins.stationPeoples);
            GameManager.ins.stationPeoples.Clear();
            play.Do("wait 0.02");
        }
        Assert.DoesNotContain(waiting, p => p.pathWay != null);
        GameManager.ins.stationPeoples.AddRange(waiting);
        play.Do("wait 50");
        Assert.Contains(waiting, p => p && p.pathWay != null);
    }

    [Fact]
    public void TrafficPassingCloseIsANearMissWorthACoin()
    {
        using Play play = new Play();
        play.Home().Round().Drive(() => MainManager.nearmissCount > 0);
        Assert.Equal(1, MainManager.nearmissCount);
        Assert.Equal(1 + 20 * MainManager.coinCount + Security.score, Security.coin);
    }

    [Fact]
    public void BonusesAreCountedAndTakeEffect()
    {
        using Play play = new Play();
        play.Home().Round().Drive(() => MainManager.nitroCount + MainManager.stopLightCount + MainManager.coinCount > 0);
        if (MainManager.stopLightCount > 0) Assert.All(GameManager.ins.lanes, l => Assert.Equal(LaneState.RedLight, l.state));
        if (MainManager.nitroCount > 0) Assert.True(CarController.ins.transform.Find("nitro").GetComponent<ParticleSystem>().enableEmission);
        if (MainManager.coinCount > 0) Assert.True(Security.coin >= 20);
        Assert.Equal(1, MainManager.nitroCount + MainManager.stopLightCount + MainManager.coinCount);
    }

    [Fact]
    public void BonusesKeepComingAfterEachStopHasHeldOne()
    {
        using Play play = new Play();
        play.Home().Round();
        int stops = GameManager.ins.carPos.transform.Cast<Transform>().Count(t => t.name == "Stop");
        var seen = new System.Collections.Generic.HashSet<BonusScript>();
        for (int i = 0; i < 240 && seen.Count <= stops; i++)
        {
            play.Do("wait 0.5");
            seen.UnionWith(Object.FindObjectsOfType<BonusScript>());
        }
        Assert.True(seen.Count > stops);
    }

    [Fact]
    public void ACrashEndsTheRunWithTheGameOverPage()
    {
        using Play play = new Play();
        play.Home().Round().Do("call MenuManager BtnGasDown");
        for (int i = 0; i < 600 && !MainManager.gameEnded; i++) play.Do("wait 0.1");
        Assert.True(MainManager.gameEnded);
        Assert.True(CarController.ins.transform.Find("fire").GetComponent<ParticleSystem>().enableEmission);
        Assert.Equal("CameraCrash", GameManager.ins.crashAnim.lastPlayed);
        play.Do("wait 1.1");
        Assert.Equal(Pages.GameOver, MenuManager.ins.currentPage);
    }

    [Fact]
    public void StandingStillAtAStopCallsTheTowTruck()
    {
        using Play play = new Play();
        play.Home().Round().Do("call MenuManager BtnGasDown", "wait 0.3", "call MenuManager BtnGasUp", "wait 9");
        Assert.True(CarController.ins.caught);
        Assert.NotNull(CarController.ins.GetComponent<ConfigurableJoint>());
        Assert.Equal(MainManager.nearmissCount - 20, Security.coin);
        Assert.Equal(Pages.GameOver, MenuManager.ins.currentPage);
    }

    [Fact]
    public void PauseAndResumeByButtonBackgroundAndBackKey()
    {
        using Play play = new Play();
        play.Home().Round().Do("call MenuManager BtnPause");
        Assert.Equal((Pages.Pause, 0f), (MenuManager.ins.currentPage, Time.timeScale));
        play.Do("call MenuManager BtnResume");
        Assert.Equal((Pages.Game, 1f), (MenuManager.ins.currentPage, Time.timeScale));
        play.Do("pause");
        Assert.Equal(Pages.Pause, MenuManager.ins.currentPage);
        play.Do("resume", "key Escape");
        Assert.Equal(Pages.Game, MenuManager.ins.currentPage);
        play.Do("key Escape");
        Assert.True(MainManager.gamePaused);
    }

    [Fact]
    public void TheTutorialShowsOnTheFirstRoundOnly()
    {
        using Play play = new Play();
        play.Home().Do("call MenuManager BtnPlay", "call MenuManager BtnMissionsPlay", "call MenuManager BtnCity", "wait 0.1");
        Assert.True(play.Active("MenuGUI/Tutorial"));
        Assert.Equal(0f, Time.timeScale);
        play.Do("call MenuManager BtnHideTutorial", "call MenuManager BtnPause", "call MenuManager BtnHome", "call MenuManager BtnPlay", "call MenuManager BtnMissionsPlay", "call MenuManager BtnCity", "wait 0.1");
        Assert.False(play.Active("MenuGUI/Tutorial"));
        Assert.True(UserPrefs.GetBool("TutorialShowed"));
    }

    [Fact]
    public void AFinishedMissionShowsItsBannerAndStaysFinished()
    {
        using Play play = new Play();
        MissionsManager.Mission first = MissionsManager.instance.GetMissionById(1);
        play.Home().Round().Drive(() => first.isFinished);
        Assert.Equal(first.title, play.Text("MenuGUI/Game/MissionFinished/title"));
        Assert.Equal("MissionFinishedShow", play.Popup("MenuGUI/Game/MissionFinished"));
        play.Do("wait 3.1");
        Assert.Equal("MissionFinishedHide", play.Popup("MenuGUI/Game/MissionFinished"));
        Assert.True(UserPrefs.GetBool("missFinish1"));
    }

    [Fact]
    public void GameOverBanksCoinsRecordsTheScoreAndShowsTheBoxes()
    {
        using Play play = new Play();
        play.Home().Round().Drive(() => Security.score > 0).Do("call MenuManager BtnGasDown");
        for (int i = 0; i < 900 && MenuManager.ins.currentPage != Pages.GameOver; i++) play.Do("wait 0.1");
        Assert.Equal(Security.score.ToString(), play.Text("MenuGUI/GameOver/Score/Score"));
        Assert.Equal(Security.coin, MainManager.playerCoin);
        Assert.Equal(Security.score, StatsManager.ins.GetHighScore(Maps.City));
        Assert.Equal(1, UserPrefs.GetInt("CityTotalPlay"));
        Assert.Equal(3, play.Find("MenuGUI/GameOver/Missions").transform.childCount);
        Assert.True(play.Active("MenuGUI/GameOver/Boxes/BoxGift"));
        play.Do("call MenuManager BtnCarsGameOver", "key Escape");
        Assert.Equal(Pages.GameOver, MenuManager.ins.currentPage);
        play.Do("call MenuManager BtnHome");
        Assert.Equal(Pages.Home, MenuManager.ins.currentPage);
    }

    [Fact]
    public void TheContinueBoxPaysTicketsToGoOnThenAsksToBuyMore()
    {
        using Play play = new Play(before: p => UserPrefs.SetInt("CityBestScore", 1));
        play.Home().Round().Drive(() => MainManager.loopCount >= 3, 200).Do("call MenuManager BtnGasDown");
        Assert.Equal(3, MainManager.loopCount);
        for (int i = 0; i < 900 && !MenuManager.ins.continueBox.popupState; i++) play.Do("wait 0.1");
        Assert.True(MenuManager.ins.continueBox.popupState);
        Assert.Equal("2", play.Text("MenuGUI/Popups/ContinueBox/Popup/Tickets"));
        play.Do("call ContinueBox BtnYes", "wait 0.1");
        Assert.Equal(0, MainManager.playerTicket);
        Assert.False(MainManager.gameEnded);
        play.Do("call MenuManager BtnGasDown");
        for (int i = 0; i < 900 && !MenuManager.ins.continueBox.popupState; i++) play.Do("wait 0.1");
        Assert.Equal("4", play.Text("MenuGUI/Popups/ContinueBox/Popup/Tickets"));
        play.Do("call ContinueBox BtnYes");
        Assert.Equal("Not enough tickets. Go to the store?", play.Message);
        play.Do("call MessageBox BtnCancel", "wait 3.1");
        Assert.Equal(Pages.GameOver, MenuManager.ins.currentPage);
    }

    [Fact]
    public void InterstitialsShowWithinTheSettingsLimits()
    {
        using Play play = new Play(before: p => MainManager.launchCount = 3);
        play.Home().Round().Do("call MenuManager BtnGasDown", "wait 0.3", "call MenuManager BtnGasUp", "wait 9");
        Assert.Contains("Ad: interstitial shown", play.output.ToString());
        Assert.Equal(1, UserPrefs.GetInt("DailyAdShow_" + System.DateTime.Now.ToShortDateString()));
        play.Do("call MenuManager BtnReplay", "wait 0.1", "call MenuManager BtnGasDown", "wait 0.3", "call MenuManager BtnGasUp", "wait 9");
        Assert.Equal(Pages.GameOver, MenuManager.ins.currentPage);
        Assert.Equal(1, UserPrefs.GetInt("DailyAdShow_" + System.DateTime.Now.ToShortDateString()));
    }
}
