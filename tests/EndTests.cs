/*
 * Tests for how a level ends: the win panel and its Next paths, the interstitial gated by remote
 * config, the one-time rating panel, the coin video, and the fail, revive and fail-panel flows.
 * Each test rides on GameTest's fresh start, drives the game with Play, Win and typed commands,
 * and reads results through the UI, Game, Level and Param lookups and the captured Log. Prefs and
 * the remote file are written before Play, since starting the game reads them.
 */
using System;
using System.IO;
using Common;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using RemoteConfig = Firebase.RemoteConfig.FirebaseRemoteConfig;

public class EndTests : GameTest
{
    [Fact]
    public void LevelComplete_WinPanelUnlocksTheNextLevelRaisesTheEventAndCollectGoesOn()
    {
        // The handler is added before Play and removed in finally, because the event is static and
        // would otherwise go on counting wins in later tests.
        int raised = 0;
        EventHandler handler = (sender, args) => raised++;
        GameEvents.OnGameComplete += handler;
        try
        {
            Play();
            Win();
        }
        finally
        {
            GameEvents.OnGameComplete -= handler;
        }
        Assert.Equal(1, raised);
        Assert.True(UI.GameComplete.activeSelf);
        Assert.False(UI.HUDUI.activeSelf);
        // Winning level 1 saves 2 as the new level before any button on the win panel is pressed.
        Assert.Equal(2, PlayerPrefs.GetInt(GameDataManager.NewLevel));
        Assert.Contains("GameAnalytics progression event Complete Level1", Log);
        // The 0.1-second wait lets the scene load that SceneManager defers to the end of the
        // frame.
        Do("click HandleButton", "wait 0.1");
        Assert.Equal("Level2", Scene);
        Assert.Equal(2, Param.levelIndex);
    }

    /// <summary>
    /// The first row has no server file, so the default ad level of 3 (see StartTests) keeps level
    /// 1 ad-free; the other rows differ only in the interval, so 600 seconds blocks the ad within
    /// this short run and 0 lets it show.
    /// </summary>
    [Theory]
    [InlineData(null, false)]
    [InlineData("ad_level=0\nad_interval=600", false)]
    [InlineData("ad_level=0\nad_interval=0", true)]
    public void Interstitial_ShowsFromTheRemoteAdLevelAfterTheCooldown(string remote, bool shown)
    {
        // Written before Play, because GameTest deleted the file and start-up reads it.
        if (remote != null)
        {
            File.WriteAllText(RemoteConfig.ServerFile, remote);
        }
        Play();
        Win();
        Assert.Equal(shown, Log.Contains("InterstitialAd shown"));
    }

    [Fact]
    public void RatingPanel_ShowsOnceHoweverOftenLevelTwoIsWon()
    {
        Play(2);
        Win();
        Assert.True(Find("RatingPanel").activeSelf);
        // Restart replays level 2, so the second win is a second chance for the panel to open.
        Do("click Close", "click Restart", "wait 0.5");
        Win();
        Assert.False(Find("RatingPanel").activeSelf);
        Assert.Equal(1, GameRatingPanel.Instance.GetRatingPanelShowCount());
    }

    [Fact]
    public void CoinVideo_MultipliesTheLevelCoinsThatCollectAdds()
    {
        // From 1000 the total ends at 1300, where a plain collect adds 100 (see the chest test in
        // LevelTests).
        PlayerPrefs.SetInt(GameDataManager.TotalCoin, 1000);
        Play();
        Win();
        Transform content = UI.GameComplete.transform.GetChild(0);
        // The Watch button's second child holds the offer label; Trim drops the padding around it.
        Assert.Equal("100 X ?", content.Find("Watch").GetChild(1).GetComponent<Text>().text.Trim());
        Do("click Watch", "wait 0.2");
        Assert.Equal("2", content.Find("CoinBG").GetChild(2).GetComponent<Text>().text);
        Assert.True(content.Find("Collect").gameObject.activeSelf);
        Do("click Collect", "wait 0.1");
        Assert.Equal(1300, Param.totalCoin);
    }

    [Fact]
    public void Next_PastTheLastLevelReturnsToTheMenu()
    {
        // Level 5 is the last of the five levels loaded at start, so Next leads to Menu.
        Play(5);
        Win();
        Do("click HandleButton", "wait 0.1");
        Assert.Equal("Menu", Scene);
        Assert.Equal(1, PlayerPrefs.GetInt(GameDataManager.LodeMode));
    }

    [Fact]
    public void StopHit_FailsAndAVideoRevivesOncePerAttempt()
    {
        Play(3);
        Do("tap");
        Shoot("Bullet", "Stop");
        Assert.True(Game.levelFail);
        Assert.Contains("Sound Fail", Log);
        // The recover panel shows after 1.5 seconds, by which time its countdown image has drained
        // to between 0.7 and 0.95.
        Do("wait 1.5");
        Assert.True(UI.LevelRecover.activeSelf);
        Assert.InRange(UI.imageDown.fillAmount, 0.7f, 0.95f);
        // Lowering the energy first makes the revive's refill to maxTime visible.
        Level.playerControl.timefirfire = 1;
        Do("click Revive", "wait 0.2");
        Assert.False(Game.levelFail);
        Assert.True(Game.GameStarted);
        Assert.False(UI.LevelRecover.activeSelf);
        Assert.Equal(Level.playerControl.maxTime, Level.playerControl.timefirfire);

        // GameTest sets recoverCount to 1 for every test, so this second Stop hit in the same
        // attempt gets no revive offer and goes straight to the fail panel.
        Shoot("Bullet", "Stop");
        Do("wait 0.6");
        Assert.False(UI.LevelRecover.activeSelf);
        Assert.True(UI.LevelFail.activeSelf);
    }

    [Fact]
    public void VideoClosedEarly_RevivesNotAndTheCountdownGoesOnToTheFailPanel()
    {
        RewardBasedVideoAd.closeEarly = true;
        Play();
        Do("tap");
        RunOutOfEnergy();
        // With the video closed early no reward arrives, so the level stays failed and the
        // countdown runs on.
        Do("click Revive", "wait 0.5");
        Assert.True(Game.levelFail);
        Do("wait 5");
        Assert.True(UI.LevelFail.activeSelf);
        Transform content = UI.LevelFail.transform.GetChild(0);
        // On this fail panel BuyTank is shown and Watch is not.
        Assert.True(content.Find("BuyTank").gameObject.activeSelf);
        Assert.False(content.Find("Watch").gameObject.activeSelf);
        Assert.Contains("GameAnalytics progression event Fail Level1", Log);
        Do("click Home", "wait 0.1");
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void CollectOnTheFailPanel_RestartsTheLevel()
    {
        Play();
        Do("tap");
        RunOutOfEnergy();
        Assert.True(Game.levelFail);
        Do("wait 6");
        // Kept to show the reload destroyed it: Unity's overloaded == reports a destroyed object
        // as null.
        GameManager failed = Game;
        Do("click HandleButton", "wait 0.1");
        Assert.True(failed == null);
        Assert.Equal("Level1", Scene);
        Assert.False(Game.levelFail);
    }

    [Fact]
    public void WithoutAds_TheReviveIsFree()
    {
        // PayForTest makes the store approve purchases; ShopTests shows them declined otherwise.
        StoreStandIn.PayForTest();
        Play();
        Do("click TankStore", "click ADS/Buy", "wait 0.2", "click Close", "tap");
        Assert.True(GameIAPManager.Instance.IsNoAdsValid());
        Assert.False(UI.ads[0].gameObject.activeSelf);
        RunOutOfEnergy();
        // Once no-ads is owned the revive button reads Continue and revives at once, with no
        // rewarded video.
        Assert.Equal("Continue", UI.LevelRecover.transform.GetChild(0).GetChild(1).GetChild(1).GetComponent<Text>().text);
        Do("click Revive");
        Assert.False(Game.levelFail);
        Assert.DoesNotContain("RewardBasedVideoAd shown", Log);
    }
}
