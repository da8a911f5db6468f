using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests
{
    [Fact]
    public void AirportBarrierTimesTheTicketBetweenEntryAndExit()
    {
        using Play play = new Play();
        play.Home().Round("Airport").Drive(() => play.Text("MenuGUI/Game/AirportTimer") != "");
        Assert.Equal("00:10", play.Text("MenuGUI/Game/AirportTimer"));
        Assert.NotNull(TicketCover.ins.entryPole.lastPlayed);
        play.Drive(() => TicketCover.ins.exitPole.lastPlayed != null);
        Assert.Equal("", play.Text("MenuGUI/Game/AirportTimer"));
    }

    [Fact]
    public void MilitaryBulletsFlyAlongTheLanesAndExplode()
    {
        using Play play = new Play();
        play.Home().Round("Military");
        bool fired = false;
        for (int i = 0; i < 150 && !GameObject.Find("explosion"); i++)
        {
            play.Do("wait 0.1");
            fired |= Object.FindObjectsOfType<WeaponBullet>().Any(b => b.moving);
        }
        Assert.True(fired);
        GameObject explosion = GameObject.Find("explosion");
        Assert.Null(explosion.transform.parent);
        play.Do("wait 1.1");
        Assert.True(explosion == null);
    }

    [Fact]
    public void UpstateSpeedyCarsPayFiveCoinsAsTheyPass()
    {
        using Play play = new Play();
        int Speedy() => Security.coin - MainManager.nearmissCount - 20 * MainManager.coinCount - Security.score;
        play.Home().Round("Upstate").Drive(() => Speedy() > 0);
        Assert.Equal(5, Speedy());
    }

    [Fact]
    public void TheMenuHasItsOwnTraffic()
    {
        using Play play = new Play();
        play.Do("wait 2");
        Assert.Contains(Object.FindObjectsOfType<TrafficCar>(), c => c.transform.parent.name == "HomeScene" && c.driving);
    }
}
