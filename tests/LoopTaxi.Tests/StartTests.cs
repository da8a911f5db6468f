using CyreRa;
using Xunit;

public class StartTests
{
    [Fact]
    public void SplashLoadsTheMenuWithTheHomeLabels()
    {
        using Play play = new Play();
        Assert.Equal("Menu", UnityEngine.Application.loadedLevelName);
        Assert.Equal("1", play.Text("MenuGUI/Header/Level/Text"));
        Assert.Equal("0", play.Text("MenuGUI/Header/Coins/Text"));
        Assert.Equal("2", play.Text("MenuGUI/Header/Tickets/Text"));
        Assert.Equal("0", play.Text("MenuGUI/Home/BestScore"));
        Assert.True(play.Find("MenuGUI").GetComponent<UnityEngine.AudioSource>().volume > 0.5f);
        Assert.Equal("Buy", play.Text("MenuGUI/Popups/Store/CoinList/Content/coin1/price"));
        Assert.True(StoreManager.ins.productInfos.ContainsKey("coin1"));
        Assert.True(System.Linq.Enumerable.Count(Notification.Scheduled) >= 3);
    }
}
