using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests
{
    [Fact]
    public void PassengersBoardAtLoadAndPayAtGoal()
    {
        using Play play = new Play();
        play.Home().Do("call MenuManager BtnCity").Round();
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
