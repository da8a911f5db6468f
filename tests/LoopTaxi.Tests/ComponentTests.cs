using UnityEngine;
using Xunit;

public class ComponentTests
{
    [Fact]
    public void SmallComponentsAnimateFollowAndShowTheBalloon()
    {
        using Play play = new Play(before: p => UserPrefs.SetInt("FarmBestScore", 1));
        play.Home();
        MenuManager.ins.PlayGame(Maps.Farm);
        Assert.True(play.Find("MenuGUI/Loading/Spinner").GetComponent<AnimPlay>().isPlaying);
        play.Do("wait 0.1", "call MenuManager BtnHideTutorial");
        Quaternion turned = GameObject.Find("Windmill").transform.localRotation;
        play.Do("wait 0.5");
        Assert.NotEqual(turned.x, GameObject.Find("Windmill").transform.localRotation.x);
        play.Drive(() => CarController.ins.GetComponentsInChildren<People>().Length > 0 && CarController.ins.transform.position.z > 20f);
        Assert.True(Camera.main.transform.position.z > -12f);
        Assert.Equal("Best Score", play.Text("MenuGUI/CarBalloon/Title"));
        play.Do("call MenuManager BtnPause", "call MenuManager BtnHome", "call MenuManager BtnMissions");
        UnityEngine.UI.RawImage stripe = play.Find("MenuGUI/Popups/MissionsPopup/Scroll/Content/MissionPanelItem(Clone)/selectedItemBg").GetComponent<UnityEngine.UI.RawImage>();
        play.Do("wait 0.2");
        Assert.True(stripe.uvRect.x < -0.05f);
    }

    [Fact]
    public void PathSplinePlacesAlongThePointsUntilTheEnd()
    {
        using Play play = new Play();
        PathSpline spline = new PathSpline(new Vector3(0, 0, -10), Vector3.zero, new Vector3(0, 0, 10), new Vector3(0, 0, 20), new Vector3(0, 0, 30));
        Transform t = new GameObject("rider").transform;
        play.Do("wait 0.1");
        Assert.True(spline.Place(t, 10f));
        Assert.InRange(t.position.z, 0.01f, 10f);
        for (int i = 0; i < 200 && spline.Place(t, 10f); i++) play.Do("wait 0.02");
        Assert.Equal(20f, t.position.z, 3);
    }

    [Fact]
    public void MainManagerValuesLastAcrossLaunches()
    {
        using Play play = new Play();
        string name = MainManager.playerName;
        Assert.StartsWith("Driver ", name);
        Assert.Equal("", MainManager.referrer);
        MainManager.pushToken = "token-1";
        MainManager.currentMissionId = 7;
        MainManager.setIsMissionRewardCollected(7, true);
        play.Home().Round();
        Assert.Equal(1, MainManager.launchCount);
        play.Relaunch();
        Assert.Equal((name, "token-1", 1, 7), (MainManager.playerName, MainManager.pushToken, MainManager.launchCount, MainManager.currentMissionId));
        Assert.True(MainManager.getIsMissionRewardCollected(7));
        Assert.False(MainManager.getIsMissionRewardCollected(8));
        Assert.Equal(SystemInfo.processorCount >= 4 ? 2 : 1, MainManager.calculateDeviceQualityLevel());
    }
}
