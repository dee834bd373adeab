/*
 * Tests of play inside a level: firing and charging, the big bullet, Stop obstacles, moving
 * between towers, the target's chunks, the boss timer and the chest. Each test plays from
 * GameTest's fresh start, holds the press or waits out game time, then checks positions, counts
 * and UI fills.
 */
using System.Linq;
using Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class LevelTests : GameTest
{
    [Fact]
    public void Shooting_FiresAtTheFireRateFromTheEnergyEachHitTakesOneBlockThatPops()
    {
        Play();
        // The bullet button's second child is the charge image, whose fillAmount rises with each
        // shot fired.
        Image charge = UI.bulletButton.transform.GetChild(1).GetComponent<Image>();
        GameObject tower = Level.Towers[0];
        GameObject bottom = tower.transform.GetChild(0).gameObject;
        // A 0.97-second hold fires at the fire rate and draws on timefirfire; the first hit knocks
        // the bottom block loose, so its parent becomes null.
        Do("press", "wait 0.97", "release");
        Assert.Equal(0.4f, charge.fillAmount, 3);
        Assert.Equal(14, Level.playerControl.timefirfire, 1);
        Assert.Equal(1, PlayerPrefs.GetInt("Gem"));
        Assert.Null(bottom.transform.parent);
        Do("wait 0.2");
        // Each hit lowers the tower by one unit and takes one off the obstacles left, both checked
        // against the saved Shots count.
        Assert.Equal(-PlayerPrefs.GetInt("Shots"), tower.transform.position.y, 3);
        Assert.Equal(4 - PlayerPrefs.GetInt("Shots"), Game.CurrentObstaclestoDestroy);
        // The loose block swells and fades, and 0.5 seconds later it is destroyed.
        Assert.True(bottom.transform.localScale.y > 1);
        Assert.True(bottom.GetComponent<Renderer>().sharedMaterial.color.a < 1);
        Do("wait 0.5");
        Assert.True(bottom == null);
    }

    [Fact]
    public void BigBullet_ChargedByTenShotsFiredByItsButtonTakesFiveBlocks()
    {
        Play(5);
        Image charge = UI.bulletButton.transform.GetChild(1).GetComponent<Image>();
        // Holding fires until the charge is full, which lights the big-bullet effect.
        HoldUntil(() => charge.fillAmount >= 1);
        Assert.True(UI.bulletEffect[0].activeSelf);
        // The wait lets the tank reach step 1, whose tower has 9 obstacles; the big bullet then
        // takes five, leaving 4 blocks and an empty charge.
        Do("wait 3.5");
        Assert.Equal(1, Game.CurrentStep);
        Assert.Equal(9, Game.CurrentObstaclestoDestroy);
        Do("click BulletButton", "wait 0.8");
        Assert.Equal(4, Game.CurrentObstaclestoDestroy);
        Assert.Equal(4, Level.Towers[1].transform.childCount);
        Assert.Equal(0, charge.fillAmount);
        Assert.False(UI.bulletEffect[0].activeSelf);

        // A big shot at a block above the lowest ones, then at the stack's last block, leaves the
        // struck block in the stack, so a normal shot still clears it.
        GameObject top = Find("Obstacle8");
        Shoot("BigBullet", "Obstacle8");
        Assert.Equal(1, Game.CurrentObstaclestoDestroy);
        Shoot("BigBullet", "Obstacle8");
        Assert.Same(Level.Towers[1].transform, top.transform.parent);
        Shoot("Bullet", "Obstacle8");
        Assert.Equal(0, Game.CurrentObstaclestoDestroy);
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(1, false)]
    public void BigBullet_BreaksAStopOnlyFromTankOne(int tank, bool stopStays)
    {
        // The tank choice is saved before Play so the level spawns that tank; either way a big
        // bullet at the Stop does not fail the level, unlike a normal bullet in EndTests.
        PlayerPrefs.SetInt(GameDataManager.TankIndex, tank);
        Play(3);
        Shoot("BigBullet", "Stop");
        Assert.Equal(stopStays, Find("StopGroup") != null);
        Assert.False(Game.levelFail);
    }

    [Fact]
    public void MovingOn_AClearedTowerSendsTheTankAlongTheWaypoints()
    {
        Play();
        // Clearing the first tower starts the move; firing is off on the way, and after 3 seconds
        // in all the tank stands at z = 20 on step 1 facing 5 new obstacles.
        HoldUntil(() => Level.playerControl.IsMoving);
        Do("wait 1");
        Assert.False(Game.CanFire);
        Do("wait 2");
        Assert.Equal(1, Game.CurrentStep);
        Assert.Equal(new Vector3(0, 0, 20), Level.playerControl.transform.position);
        Assert.False(Level.playerControl.IsMoving);
        Assert.True(Game.CanFire);
        Assert.Equal(5, Game.CurrentObstaclestoDestroy);
    }

    [Fact]
    public void Target_HitsKnockChunksOffForCoinsAndTheBodiesFollowEachOther()
    {
        Play();
        // Step 2 is the target stage: only the first chunk group is shown, with 27 pieces to knock
        // off.
        HoldUntil(() => Game.CurrentStep == 2 && Game.CanFire);
        Assert.True(Level.Chunks[0].gameObject.activeSelf);
        Assert.False(Level.Chunks[1].gameObject.activeSelf);
        Assert.Equal(27, Game.CurrentObstaclestoDestroy);
        HoldUntil(() => Level.Chunks[0].ChunksCount < 27);
        Assert.True(Game.currentCoin > 0);
        Assert.NotNull(Find("Explosion_1(Clone)"));
        // The blood bar's fill is showNum over totalNum, so it drops below 1 as chunks go.
        Assert.Equal(Level.showNum / (float)Level.totalNum, UI.bloodBar.transform.GetChild(1).GetComponent<Image>().fillAmount);
        Assert.True(Level.showNum < Level.totalNum);
        // A knocked-off chunk flies upward, and 1.5 seconds later its material's _Amount has risen
        // above 0 as it dissolves.
        GameObject chunk = Engine.Objects.First(go => go.GetComponent<DissolveChunk>() != null);
        Assert.True(chunk.GetComponent<Rigidbody>().velocity.y > 0);
        Do("wait 1.5");
        Assert.True(chunk.GetComponent<Renderer>().sharedMaterial.floats["_Amount"] > 0);

        // Emptying the first group makes the next one current and visible.
        HoldUntil(() => Level.currentChunk == Level.Chunks[1]);
        Assert.Equal(0, Level.Chunks[0].ChunksCount);
        Assert.True(Level.Chunks[1].gameObject.activeSelf);
    }

    [Fact]
    public void BossLevel_TheTargetStageHasSixtySecondsThenTheLevelFails()
    {
        Play(5);
        // Level 5 gives the target stage a 60-second countdown: 30 seconds in, the timer starts
        // with 0:3 and the warning child shows; at 60.5 the level fails, bossLevel clears and the
        // recover panel opens.
        HoldUntil(() => Game.CurrentStep == 2 && Game.CanFire);
        Do("wait 30");
        Assert.True(UI.bloodBar.transform.GetChild(3).gameObject.activeSelf);
        Assert.StartsWith("0:3", UI.downTime.text);
        Assert.False(Game.levelFail);
        Do("wait 30.5");
        Assert.True(Game.levelFail);
        Assert.False(Level.bossLevel);
        Assert.Contains("Sound Fail", Log);
        Assert.True(UI.LevelRecover.activeSelf);
    }

    [Fact]
    public void Chest_HitsSpendItsHealthThenTheRestOfTheCoinsAndTheWin()
    {
        // The chest appears once the target object is gone; hitting it spends its health and wins,
        // and from 1000 saved coins the total becomes 1100 in both Param and the saved prefs.
        PlayerPrefs.SetInt(GameDataManager.TotalCoin, 1000);
        Play();
        HoldUntil(() => Find("Treasure1(Clone)") != null);
        Assert.True(Game.targetObj == null);
        HoldUntil(() => Game.LevelComplete);
        Assert.True(Object.FindObjectOfType<Treasure>().TreasureHealth <= 0);
        Do("wait 2.5");
        Assert.Equal(100, Game.currentCoin);
        Assert.Equal(1100, Param.totalCoin);
        Assert.Equal(1100, PlayerPrefs.GetInt(GameDataManager.TotalCoin));
        Assert.Contains("Sound ft_chest", Log);
        Assert.True(UI.GameComplete.activeSelf);
    }
}
