/*
 * Tests of start-up and the menu: data tables, saved progress and its one-time migration, remote
 * config, the rating panel, command errors, the lasting sound manager, screenshots, level looks
 * and RotateScript's four modes. Most call Start without Play to stay on the menu; Restart keeps
 * the saved prefs, which lets a test check what survives a second run.
 */
using System.IO;
using System.Linq;
using Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using RemoteConfig = Firebase.RemoteConfig.FirebaseRemoteConfig;

public class StartTests : GameTest
{
    [Fact]
    public void Start_LoadsTablesRestoresProgressMigratingOnceAndPlayOpensSavedLevel()
    {
        // Prefs are seeded before Start so that start-up restores from them.
        PlayerPrefs.SetInt(GameDataManager.NewLevel, 3);
        PlayerPrefs.SetInt(GameDataManager.BulletATK, 2);
        PlayerPrefs.SetInt(GameDataManager.TotalCoin, 500);
        Start();
        // Five levels and 101 upgrade rows load from the tables.
        Assert.Equal(5, GameDataManager.instance.levelData.Count);
        Assert.Equal(101, GameDataManager.instance.upgradeData.Count);
        // A saved BulletATK of 2 starts as grade 20, and after Restart it is still 20, so the
        // conversion runs once rather than at each start.
        Assert.Equal(new[] { 20, 0, 0 }, Param.currentGrade);
        Assert.Equal(500, Param.totalCoin);
        Assert.Equal(3, Param.levelIndex);
        // Ads, purchases and remote config are all ready right after start.
        Assert.True(CommonCode.AdsManager.instance.isRewardedVideoValid(AdsID.AdmobRewardVideoID));
        Assert.True(CommonCode.AdsManager.instance.isInterstitialValid(AdsID.AdmobInterstitialID));
        Assert.True(CommonCode.IAPManager.Instance.Initialized);
        Assert.Contains("RemoteConfig configured and ready!", Log);

        Restart();
        Assert.Equal(20, Param.currentGrade[0]);
        // Play opens the saved level 3.
        Do("click Play", "wait 0.1");
        Assert.Equal("Level3", Scene);
    }

    [Fact]
    public void LevelSetUp_SpawnsPlayerWorldAndGravityAndShowsTheHud()
    {
        Play();
        // Starting a level spawns these clones from prefabs.
        foreach (string spawned in new[] { "Player(Clone)", "MoonDemo 1(Clone)", "Target(Clone)", "Floor(Clone)" })
        {
            Assert.NotNull(Find(spawned));
        }
        Assert.False(Find("Water").activeSelf);
        Assert.True(Find("Ground0").activeSelf);
        // The level sets gravity to -16 and places the camera rig at (0, 6, -10) in its parent.
        Assert.Equal(-16, Physics.gravity.y);
        Assert.Equal(new Vector3(0, 6, -10), Camera.main.transform.parent.localPosition);
        Assert.False(UI.GameComplete.activeSelf || UI.LevelFail.activeSelf);
        Assert.Equal("LEVEL 1", UI.levelText.text);
        Assert.Equal("52000K", UI.coin.text);
        // At the first step the steps panel shows its second child and hides the third.
        Assert.True(UI.steps.GetChild(1).gameObject.activeSelf);
        Assert.False(UI.steps.GetChild(2).gameObject.activeSelf);
        Assert.Contains("GameAnalytics progression event Start Level1", Log);
    }

    [Fact]
    public void RemoteConfig_DefaultsStandUntilTheServerServesValues()
    {
        // With no server file the defaults, ad level 3 and interval 60, stand and the failed fetch
        // is logged.
        Start();
        Assert.Equal(3, RemoteConfig.GetValue(GameRemoteConfig.AdLevel).LongValue);
        Assert.Equal(60, RemoteConfig.GetValue(GameRemoteConfig.AdInterval).LongValue);
        Assert.Contains("Fetch failed for unknown reason", Log);

        // Once the server file exists, Restart fetches it and the values become 1 and 30.
        File.WriteAllText(RemoteConfig.ServerFile, "ad_level=1\nad_interval=30\n");
        Restart();
        Assert.Equal(1, RemoteConfig.GetValue(GameRemoteConfig.AdLevel).LongValue);
        Assert.Equal(30, RemoteConfig.GetValue(GameRemoteConfig.AdInterval).LongValue);
        Assert.Contains("GameRemoteConfig-AdLevel:1", Log);
    }

    [Fact]
    public void RatingPanel_StarsFollowThePointerOkAndClose()
    {
        Start();
        // ShowPanel is called directly; hovering Star4 lights the first four stars and enables OK.
        GameRatingPanel.Instance.ShowPanel();
        StarChanging stars = Object.FindObjectOfType<StarChanging>();
        Do("hover Star4");
        Assert.Equal(new[] { true, true, true, true, false }, stars.Stars.Select(s => s.activeSelf));
        Assert.True(stars.OKBtn.interactable);
        // OK with four stars closes the panel without opening the store page.
        Do("click OK");
        Assert.False(Find("RatingPanel").activeSelf);
        Assert.DoesNotContain("OpenURL", Log);

        // Showing again clears the stars and disables OK, so the click is refused and the panel
        // stays open.
        GameRatingPanel.Instance.ShowPanel();
        Assert.False(stars.OKBtn.interactable);
        Assert.Equal("> button OK is not interactable", Answer("click OK"));
        Assert.True(Find("RatingPanel").activeSelf);
        Assert.All(stars.Stars, s => Assert.False(s.activeSelf));
        // Five stars then OK open the store page for this app's identifier.
        Do("hover Star5", "click OK");
        Assert.Contains("Application.OpenURL market://details?id=" + Application.identifier, Log);

        GameRatingPanel.Instance.ShowPanel();
        Do("click Close");
        Assert.False(Find("RatingPanel").activeSelf);
    }

    [Fact]
    public void Example_AnswersAMistypedCommandAndTheGameGoesOn()
    {
        // Each mistake gets an answer and raises no error, so Dispose's check of Engine.Errors
        // still passes and Play works afterwards.
        Start();
        Assert.Equal("> unknown key: g (keys: G)", Answer("key g"));
        Assert.Equal("> not a number of seconds: abc", Answer("wait abc"));
        Assert.Equal("> unknown command: jump", Answer("jump"));
        Do("click Play", "wait 0.1");
        Assert.Equal("Level1", Scene);
    }

    [Fact]
    public void Sounds_BackgroundMusicAtStartNamedSoundsOnCallOneManager()
    {
        // Background music starts at Start, and play logs each named sound.
        Start();
        Assert.Contains("Sound BG", Log);
        SoundManager first = SoundManager._soundManager;
        first.play("coins");
        Assert.Contains("Sound coins", Log);
        Do("click Play", "wait 0.5", "tap");
        RunOutOfEnergy();
        // Failing a level and going Home reloads Menu, yet the first SoundManager stays and no
        // second one is made.
        Do("wait 6", "click Home", "wait 0.5");
        Assert.Same(first, SoundManager._soundManager);
        Assert.Single(Engine.Objects, go => go.name == "SoundManager");
    }

    [Fact]
    public void Screenshot_OnG_NumberedAcrossRuns()
    {
        // Old screenshots are deleted so the numbering starts from 0.
        foreach (string old in Directory.GetFiles(Dir, "*.png"))
        {
            File.Delete(old);
        }
        Play();
        Do("key G", "key G");
        Restart();
        // Two shots, a restart, then a third: files 0, 1 and 2 all exist, so the count carries
        // across runs.
        Do("click Play", "wait 0.5", "key G");
        for (int n = 0; n < 3; n++)
        {
            Assert.True(File.Exists(Application.productName + "_ScreenShot-1080X1920-" + n + ".png"));
        }
    }

    [Fact]
    public void Looks_TowersTakeAlternateMaterialsAndTurnsTheChestSwaysFontsChange()
    {
        Play();
        Transform tower = Level.Towers[0].transform;
        // Tower blocks 1 to 3 alternate Yellow and Red and turn 10, 20 and 40 degrees about y;
        // block 1 keeps height 1 with a width of 0.5 to 1.3, and the bottom block is not turned.
        Assert.Equal(new[] { "Yellow", "Red", "Yellow" }, Enumerable.Range(1, 3).Select(i => tower.GetChild(i).GetComponent<Renderer>().sharedMaterial.name));
        Assert.Equal(new[] { 10f, 20f, 40f }, Enumerable.Range(1, 3).Select(i => Mathf.RoundToInt(tower.GetChild(i).localEulerAngles.y) * 1f));
        Assert.InRange(tower.GetChild(1).localScale.x, 0.5f, 1.3f);
        Assert.Equal(1, tower.GetChild(1).localScale.y);
        Assert.Equal(Vector3.zero, tower.GetChild(0).localEulerAngles);

        Transform chest = Find("Treasure").transform;
        // Eight samples 0.2 seconds apart; DeltaAngle maps each angle into -180..180 so a small
        // negative sway stays negative. The chest stays within 10 degrees yet moves more than 5.
        float[] sway = Enumerable.Range(0, 8).Select(i => { Do("wait 0.2"); return Mathf.DeltaAngle(0, chest.localEulerAngles.y); }).ToArray();
        Assert.All(sway, y => Assert.InRange(y, -10.01f, 10.01f));
        Assert.True(sway.Max() - sway.Min() > 5);

        // The hint text has been switched to GameFont.
        Assert.Equal("GameFont", Find("Hint").transform.GetChild(0).GetComponent<Text>().font.name);
    }

    [Fact]
    public void RotateScript_TurnsInEachOfItsFourWays()
    {
        Start();
        // Builds a RotateScript with each min equal to its max, so the random start time, stop
        // time and speed come out as exactly 0.5, 1 and 30.
        RotateScript Make(RoataionType type, Vector3 speed)
        {
            RotateScript r = new GameObject(type.ToString()).AddComponent<RotateScript>();
            r.Type = type;
            r.Speed = speed;
            r.RotationFrequency = new Vector3(2, 0, 0);
            r.minStartTime = r.maxStartTime = 0.5f;
            r.minStopTime = r.maxStopTime = 1;
            r.minSpeed = r.maxSpeed = 30;
            return r;
        }
        RotateScript just = Make(RoataionType.JustRotation, new Vector3(0, 90, 0));
        RotateScript stops = Make(RoataionType.RotateAndStop, new Vector3(0, 90, 0));
        RotateScript sine = Make(RoataionType.SineRoation, new Vector3(20, 0, 0));
        RotateScript random = Make(RoataionType.RandomSpeed, new Vector3(0, 0, 0));
        // At 0.8 seconds the stopping one has turned about 45 degrees, half a second at 90 per
        // second, and the sine one is near its 20-degree peak.
        Do("wait 0.8");
        float stopped = stops.transform.localEulerAngles.y;
        Assert.InRange(sine.transform.localEulerAngles.x, 18, 20.01f);
        Do("wait 0.5");
        // Half a second on it has not moved, while the plain one has turned about 117 degrees over
        // 1.3 seconds at 90 per second.
        Assert.Equal(stopped, stops.transform.localEulerAngles.y);
        Assert.InRange(stopped, 40, 50);
        Assert.InRange(just.transform.localEulerAngles.y, 110, 120);
        // RandomSpeed has picked 30 about the y axis.
        Assert.Equal(new Vector3(0, 30, 0), random.Speed);
        Do("wait 0.5");
        // After another 0.5 seconds the stopping one turns again.
        Assert.NotEqual(stopped, stops.transform.localEulerAngles.y);
    }
}
