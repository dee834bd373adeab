/*
 * Tests of the menu shop: coin-paid upgrades and how their costs show, the two-hour coin buff
 * bought with a video, and the tank store's purchases, both declined and paid. Each test starts
 * fresh, seeds the saved coins or grades it needs before Play, and checks Param, the prefs and the
 * shop's labels.
 */
using System.Linq;
using Common;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ShopTests : GameTest
{
    /// <summary>
    /// Looked up on each use, since loading a scene replaces the objects.
    /// </summary>
    static UpgradeSystem Upgrades
    {
        get { return Object.FindObjectOfType<UpgradeSystem>(); }
    }

    static TankStore Store
    {
        get { return Object.FindObjectOfType<TankStore>(); }
    }

    [Fact]
    public void Upgrades_SpendCoinsRaiseTheStatsAndAreSaved()
    {
        PlayerPrefs.SetInt(GameDataManager.TotalCoin, 1000);
        Play();
        // Three upgrades, power, speed and energy, take 300 of the 1000 coins and raise each grade
        // to 1: ATK 11, fire rate 4.06, energy 15.2, and the next power cost shows 162.
        Do("click Upgrade", "click Speed", "click Upgrade", "click Energy", "click Upgrade");
        Assert.Equal(700, Param.totalCoin);
        Assert.Equal(11, Game.bulletATK);
        Assert.Equal(4.06f, Level.playerControl.fireRate);
        Assert.Equal(15.2f, Level.playerControl.timefirfire);
        Assert.Equal("ATK 11", Upgrades.powerContent.levelText.text);
        Assert.Equal("162", Upgrades.powerContent.needCoin.text);
        // The tab clicked last, Energy, stays open, and the game has not started because no tap
        // was sent.
        Assert.True(Upgrades.energyContent.gameObject.activeSelf);
        Assert.False(Upgrades.powerContent.gameObject.activeSelf);
        Assert.Equal(new[] { 700, 1, 1, 1 }, new[] { GameDataManager.TotalCoin, GameDataManager.BulletATK, GameDataManager.FireRate, GameDataManager.TimeFire }.Select(k => PlayerPrefs.GetInt(k)));
        Assert.True(UI.UpgradeUI.activeSelf);
        Assert.False(Game.GameStarted);
    }

    [Fact]
    public void Upgrades_CostFormatsMarkersAndTheMaxGrade()
    {
        // With this flag set, start-up keeps the saved grades as given, unlike StartTests where a
        // saved BulletATK of 2 comes back as 20.
        PlayerPrefs.SetInt("DidFixIt", 1);
        PlayerPrefs.SetInt(GameDataManager.BulletATK, 100);
        PlayerPrefs.SetInt(GameDataManager.FireRate, 9);
        PlayerPrefs.SetInt(GameDataManager.TimeFire, 31);
        PlayerPrefs.SetInt(GameDataManager.TotalCoin, 2000);
        Play();
        // Grade 100 shows Max, and costs in the thousands show with a K: two decimals under ten
        // thousand, one above.
        Assert.Equal("Max", Upgrades.powerContent.needCoin.text);
        Assert.Matches(@"^\d\.\d\dK$", Upgrades.speedContent.needCoin.text);
        Assert.Matches(@"^\d\d\.\dK$", Upgrades.energyContent.needCoin.text);
        // Only the speed button shows the marker under its second child.
        Assert.Equal(new[] { false, true, false }, new[] { Upgrades.powerBtn, Upgrades.speedBtn, Upgrades.energyBtn }.Select(b => b.transform.GetChild(1).GetChild(0).gameObject.activeSelf));
        // At the max grade, and on energy whose cost is above the 2000 coins held, upgrading
        // changes neither grades nor coins.
        Do("click Upgrade", "click Energy", "click Upgrade");
        Assert.Equal(new[] { 100, 9, 31 }, Param.currentGrade);
        Assert.Equal(2000, Param.totalCoin);
    }

    [Fact]
    public void CoinBuff_AVideoBuysTwoHoursKeptAcrossARestartThatDoubleTheLevelCoins()
    {
        Play();
        // Watch opens the buff confirm, whose own Watch plays the video; Collect appears only
        // after a full view.
        Do("click Watch", "click BuffConfirm/Watch", "wait 0.2");
        Assert.True(UI.buffConfirmUI.transform.Find("Collect").gameObject.activeSelf);
        Do("click Collect", "wait 1.5");
        // Two hours are bought, so 1.5 seconds later the timer reads 01:59:59; the level already
        // running still has 100 coins.
        Assert.Equal("01:59:59", UI.coinBuffUI.transform.GetChild(1).GetComponentInChildren<Text>().text);
        Assert.Equal(100, Level.levelCoin);

        // After Restart the saved buff time reads 7190 to 7199 seconds, and the next level starts
        // with its coins doubled to 200.
        Restart();
        Assert.InRange(Param.coinBuffTime, 7190, 7199);
        Do("click Play", "wait 0.5");
        Assert.Equal(200, Level.levelCoin);
    }

    [Fact]
    public void CoinBuff_AVideoClosedEarlyGivesNoCollect()
    {
        RewardBasedVideoAd.closeEarly = true;
        Play();
        Do("click Watch", "click BuffConfirm/Watch", "wait 0.2");
        Assert.False(UI.buffConfirmUI.transform.Find("Collect").gameObject.activeSelf);
        // The command answer names no visible button, and no buff time is saved.
        Assert.StartsWith("> no visible button", Answer("click Collect"));
        Assert.False(Param.coinBuffTime > 0);
    }

    [Fact]
    public void TankStore_PurchasesTheStoreDeclinesGrantNothing()
    {
        Play();
        // Without PayForTest the store declines the tank, the no-ads purchase and the restore.
        Do("click TankStore", "click Tank1/Buy", "wait 0.1", "click ADS/Buy", "wait 0.1", "click Restore", "wait 0.1");
        // The tank select button stays hidden while tank 1 is not owned, and a bare Buy is
        // ambiguous between the two store items.
        Assert.Equal("> no visible button 1", Answer("click 1"));
        Assert.Equal("> 2 visible buttons named Buy: click Parent/Name", Answer("click Buy"));
        Assert.False(GameIAPManager.Instance.IsTankValid(1));
        Assert.False(GameIAPManager.Instance.IsNoAdsValid());
        Assert.Equal(0, Param.tankIndex);
        Assert.True(Store.tank1.GetChild(2).gameObject.activeSelf);
        Assert.True(Store.restoreTip.activeSelf);
        Assert.Contains("PaymentDeclined", Log);
    }

    [Fact]
    public void TankStore_APaidTankIsChosenSwitchedAndRestored()
    {
        StoreStandIn.PayForTest();
        Play();
        Do("click TankStore", "click Tank1/Buy", "wait 0.1");
        Assert.True(GameIAPManager.Instance.IsTankValid(1));
        // Buying selects the tank and saves its index; clicking 0 switches back and swaps which
        // tank model is active.
        Assert.Equal(1, PlayerPrefs.GetInt(GameDataManager.TankIndex));
        Assert.True(Store.tank1.GetChild(4).gameObject.activeSelf);
        Do("click 0");
        Assert.Equal(0, Param.tankIndex);
        Assert.True(Level.playerControl.tanks[0].activeSelf);
        Assert.False(Level.playerControl.tanks[1].activeSelf);
        Assert.True(Store.tank1.GetChild(3).gameObject.activeSelf);

        // Prefs are wiped so that only Restore, which asks the store, can bring ownership back.
        PlayerPrefs.DeleteAll();
        Do("click Restore", "wait 0.1");
        Assert.True(GameIAPManager.Instance.IsTankValid(1));
    }
}
