using CyreRa;
using UnityEngine;
using Xunit;

public class StoreTests
{
    [Fact]
    public void CarsPageShowsSelectsBuysAndUnlocksCars()
    {
        using Play play = new Play();
        play.Home().Do("call MenuManager BtnCarsHome");
        Assert.Equal("Yellow Taxi", play.Text("MenuGUI/Cars/CarName"));
        Assert.True(play.Active("MenuGUI/Cars/Buttons/BtnSelect"));
        play.Do("call MenuManager SelectCar CarsList/Canvas/Scroll View/Content/TaxiGreen");
        Assert.Equal("Green Taxi", play.Text("MenuGUI/Cars/CarName"));
        Assert.Equal("500", play.Text("MenuGUI/Cars/Buttons/BtnCoin/Text"));
        play.Do("call MenuManager BtnCarCoin");
        Assert.Equal("Not enough coins. Go to the store?", play.Message);
        play.Do("call MessageBox BtnOk");
        Assert.Equal("PopupOpen", play.Popup("MenuGUI/Popups/Store"));
        play.Do("call StoreManager Close");
        MainManager.playerCoin = 600;
        play.Do("call MenuManager BtnCarCoin", "call MenuManager BtnCarSelect");
        Assert.Equal(100, MainManager.playerCoin);
        Assert.True(UserPrefs.GetBool("TaxiGreen_Avaiable"));
        Assert.Equal("TaxiGreen", UserPrefs.GetString("CurrentCar"));
        MenuManager.ins.GotoCar("Police");
        play.Do("call MenuManager UnlockCarProduct car_police", "call MenuManager BtnCarBuy");
        Assert.Contains("no control calls MenuManager.UnlockCarProduct", play.output.ToString());
        Assert.False(UserPrefs.GetBool("Police_Avaiable"));
        Assert.Equal("The purchase failed", play.Message);
        IAP.Instance.PayNextPurchase();
        play.Do("call MessageBox BtnOk");
        MenuManager.ins.BtnCarBuy();
        play.Do("call MenuManager SelectCar CarsList/Canvas/Scroll View/Content/TaxiPink", "call MessageBox BtnOk");
        Assert.True(UserPrefs.GetBool("Police_Avaiable"));
        Assert.False(UserPrefs.GetBool("TaxiPink_Avaiable"));
        play.Do("call MenuManager ChangeCarFilter 2", "call CarGrid Centered CarsList/Scroll View/UIGrid/TaxiPink", "wait 0.2");
        Assert.Equal("Pink Taxi", play.Text("MenuGUI/Cars/CarName"));
        Assert.Equal(Vector3.one * 1.25f, play.Find("CarsList/Scroll View/UIGrid/TaxiPink").transform.localScale);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1).r, play.Find("MenuGUI/Cars/Filters/Sport").GetComponent<UnityEngine.UI.Image>().color.r);
    }

    [Fact]
    public void StorePacksGoToBillingAndAPaidPackPays()
    {
        using Play play = new Play();
        play.Home().Do("call MenuManager BtnStoreCoins");
        StoreManager.ins.ProductPurchase("coin1");
        Assert.Equal("Please wait...", play.Message);
        play.Do("wait 0.1");
        Assert.Equal("The purchase failed", play.Message);
        Assert.Equal(0, MainManager.playerCoin);
        play.Do("call MessageBox BtnOk");
        IAP.Instance.PayNextPurchase();
        play.Do("call StoreManager BtnPurchaseCoin MenuGUI/Popups/Store/CoinList/Content/coin3");
        Assert.Equal(15000, MainManager.playerCoin);
        Assert.True(UserPrefs.GetBool("AdsHide"));
        play.Do("call MessageBox BtnOk", "call StoreManager ListTab MenuGUI/Popups/Store/Tabs/TabTicket");
        Assert.True(play.Active("MenuGUI/Popups/Store/TicketList"));
        IAP.Instance.PayNextPurchase();
        play.Do("call StoreManager BtnPurchaseCoin MenuGUI/Popups/Store/TicketList/Content/ticket1");
        Assert.Equal(7, MainManager.playerTicket);
    }

    [Fact]
    public void FreeOffersPayWhenThePlayerComesBack()
    {
        using Play play = new Play();
        int closedWith = -1;
        play.Home().Do("call MenuManager BtnStoreCoins", "click MenuGUI/Popups/Store/Tabs/TabFree", "call StoreManager BtnRate", "pause", "resume");
        Assert.Equal("The process failed", play.Message);
        play.Do("call MessageBox BtnOk", "call StoreManager BtnRate", "pause", "wait 3.5", "resume");
        Assert.Equal(100, MainManager.playerCoin);
        Assert.False(play.Active("MenuGUI/Popups/Store/FreeList/RateUs"));
        play.Do("call MessageBox BtnOk", "call StoreManager BtnGoogleLogin", "call MessageBox BtnOk", "call StoreManager BtnInviteFriends", "pause", "wait 4", "resume");
        Assert.Equal(300, MainManager.playerCoin);
        Assert.Contains("Invite e-mail: Play Loop Taxi with me!", play.output.ToString());
        play.Do("call MessageBox BtnOk", "call StoreManager BtnPlusOne", "wait 5.1");
        Assert.Equal(350, MainManager.playerCoin);
        play.Do("call MessageBox BtnOk", "call StoreManager BtnGameOffers MenuGUI/Popups/Store/FreeList/offer_bus", "pause", "resume");
        Assert.Contains("OpenURL market://details?id=com.example.bus", play.output.ToString());
        Assert.Equal("The process failed", play.Message);
        play.Do("call MessageBox BtnOk", "call StoreManager BtnGameOffers MenuGUI/Popups/Store/FreeList/offer_bus", "pause", "install com.example.bus", "resume");
        Assert.Equal(650, MainManager.playerCoin);
        Assert.Null(play.Find("MenuGUI/Popups/Store/FreeList/offer_bus"));
        StoreManager.closingStoreManagerEvent += (coins, tickets) => closedWith = coins;
        play.Do("call MessageBox BtnOk", "call StoreManager Close");
        Assert.Equal(650, closedWith);
    }

    [Fact]
    public void WatchingAVideoPaysOnHomeDoublesOnGameOverAndOnAMission()
    {
        using Play play = new Play();
        play.Home().Do("call MenuManager BtnWatchAndEarnClicked");
        Assert.Equal(50, MainManager.playerCoin);
        Security.coin = 30;
        MenuManager.ins.GameOver();
        play.Do("call MenuManager BtnWatchAndEarnClickedGameOver");
        Assert.Equal(50 + 30 + 30, MainManager.playerCoin);
        Assert.Equal("You collected 60<color=#FED518>©</color>", play.Message);
        UserPrefs.SetBool("missFinish1", true);
        play.Do("call MessageBox BtnOk", "call MenuManager BtnHome", "call MenuManager BtnMissions",
            "click MenuGUI/Popups/MissionsPopup/Scroll/Content/MissionPanelItem(Clone)/AreaRight/buttonWatchAndEarn");
        Assert.Equal(110 + 100, MainManager.playerCoin);
        Assert.True(MissionsManager.instance.GetMissionById(1).isCollected);
    }
}
