// The engine's part of the host: builds in code the Menu and Level scenes and the prefabs that the
// Unity project would hold as scene and prefab files, with the children the scripts look up by index
// and name. Art is left out: renderers, sprites, clips and fonts are blank.
using System.Collections.Generic;
using Common;
using ColorTrouble;
using SurvivalKit.ProceduralGeneration;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VoxelImporter;

public static class Scenes
{
    /// <summary>
    /// Level1 to Level5 are registered. Only the last level, where n equals Levels, is a boss
    /// level.
    /// </summary>
    public const int Levels = 5;
    /// <summary>
    /// Each name becomes a Sound with a blank clip of the same name, and only "BG" loops.
    /// LevelScript plays "Fail" from this list.
    /// </summary>
    public static readonly string[] SoundNames = { "BG", "Hit", "Win", "hit chest", "explosion", "Catapult explosion", "Fail", "ft_chest", "coins" };

    public static void Register()
    {
        Engine.RegisterScene("Menu", Menu);
        for (int n = 1; n <= Levels; n++)
        {
            // Each lambda needs its own copy of n. All iterations of a for loop share one
            // variable, so capturing n directly would make every scene build Level(6).
            int level = n;
            Engine.RegisterScene("Level" + n, () => Level(level));
        }
        Engine.RegisterPrefab("Player", Player);
        // The prefab names match the names PlayerController passes to Resources.Load. The plain
        // bullet is a solid 0.4 box, and the big bullet is a 0.8 trigger.
        Engine.RegisterPrefab("Bullet", go => Bullet(go, 0.4f, false).AddComponent<BulletScript>());
        Engine.RegisterPrefab("BigBullet", go => Bullet(go, 0.8f, true).AddComponent<BigBulletScript>());
        Engine.RegisterPrefab("Target", go => Box(go, new Vector3(0, 1.5f, 50), Vector3.one * 3, true));
        // The floor is centred at y -0.5 with height 1, so its top is at y 0. It spans z from -20
        // to 100.
        Engine.RegisterPrefab("Floor", go => Box(go, new Vector3(0, -0.5f, 40), new Vector3(40, 1, 120), false));
        Engine.RegisterPrefab("Treasure1", go =>
        {
            TreasureEffect effect = go.AddComponent<TreasureEffect>();
            effect.meshesh = new[] { Mesh("Mesh0", go.transform), Mesh("Mesh1", go.transform) };
        });
    }

    static GameObject Node(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // The node is parented before SetActive, so with active false it starts hidden inside
            // its parent, like an object saved disabled.
            go.transform.parent = parent;
        }
        go.SetActive(active);
        return go;
    }

    static GameObject Place(GameObject go, Vector3 position, Vector3 scale)
    {
        // The position is local to the parent. An obstacle at local y 0.5 + b under Tower1 at z 30
        // sits at world (0, 0.5 + b, 30) when the tower is unscaled.
        go.transform.localPosition = position;
        go.transform.localScale = scale;
        return go;
    }

    static GameObject Mesh(string name, Transform parent, bool active = true)
    {
        GameObject go = Node(name, parent, active);
        go.AddComponent<MeshRenderer>();
        return go;
    }

    static GameObject Box(GameObject go, Vector3 position, Vector3 scale, bool trigger)
    {
        Place(go, position, scale).AddComponent<BoxCollider>().isTrigger = trigger;
        return go;
    }

    static Text Label(string name, Transform parent, string text = "", bool active = true)
    {
        Text label = Node(name, parent, active).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Picture(string name, Transform parent, bool active = true)
    {
        return Node(name, parent, active).AddComponent<Image>();
    }

    /// <summary>A button on the node, its onClick wired as the scene file would.</summary>
    static Button Wire(GameObject go, UnityAction onClick)
    {
        Button button = go.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    static GameObject Bullet(GameObject go, float size, bool trigger)
    {
        Box(go, Vector3.zero, Vector3.one * size, trigger);
        go.AddComponent<MeshRenderer>();
        // Gravity is off, so a bullet keeps the straight velocity that Fire gives it.
        go.AddComponent<Rigidbody>().useGravity = false;
        return go;
    }

    static void Player(GameObject go)
    {
        PlayerController player = go.AddComponent<PlayerController>();
        go.AddComponent<MovePlayer>();
        Place(Node("StartPos", go.transform), new Vector3(0, 6, -10), Vector3.one);
        // The player gets two tank models, each with a Body and Wheel1 to Wheel4. ChooseTank shows
        // only the one at LevelParam.tankIndex.
        player.tanks = new GameObject[2];
        for (int t = 0; t < 2; t++)
        {
            player.tanks[t] = Node("Tank" + t, go.transform);
            player.tanks[t].AddComponent<Animator>();
            Mesh("Body", player.tanks[t].transform);
            for (int w = 1; w <= 4; w++)
            {
                Mesh("Wheel" + w, player.tanks[t].transform);
            }
        }
    }

    static void Menu()
    {
        Node("EventSystem").AddComponent<EventSystem>();
        Node("GameDataManager").AddComponent<GameDataManager>();
        Node("GameRemoteConfig").AddComponent<GameRemoteConfig>();
        Node("GameAdsController").AddComponent<GameAdsController>();

        GameObject rating = Node("GameRatingPanel");
        GameRatingPanel ratingPanel = rating.AddComponent<GameRatingPanel>();
        // The rating panel starts hidden. Each of its five stars carries a Grade from 1 to 5 and a
        // hidden "Full" picture.
        GameObject panel = Node("RatingPanel", rating.transform, false);
        ratingPanel.RatingPanelRef = panel.AddComponent<RatingPanel>();
        StarChanging stars = Node("Stars", panel.transform).AddComponent<StarChanging>();
        stars.Stars = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            GameObject star = Node("Star" + (i + 1), stars.transform);
            star.AddComponent<StarClickHandler>().Grade = i + 1;
            stars.Stars[i] = Picture("Full", star.transform, false).gameObject;
        }
        // Both scripts share one OK Button. It starts not interactable, so "click OK" answers that
        // it is not interactable until something enables it.
        stars.OKBtn = ratingPanel.RatingPanelRef.OKBtn = Wire(Node("OK", panel.transform), ratingPanel.RatingPanelRef.OnOKClick);
        stars.OKBtn.interactable = false;
        ratingPanel.RatingPanelRef.CloseBtn = Wire(Node("Close", panel.transform), ratingPanel.RatingPanelRef.OnCloseClick);
        ratingPanel.RatingPanelRef.StarChanging = stars;

        SoundManager sound = Node("SoundManager").AddComponent<SoundManager>();
        List<Sound> sounds = new List<Sound>();
        foreach (string name in SoundNames)
        {
            sounds.Add(new Sound { name = name, clip = new AudioClip { name = name }, volume = 1, pitch = 1, loop = name == "BG" });
        }
        sound.sounds = sounds.ToArray();

        Node("AdManager").AddComponent<AdManager>();
        MenuScript menu = Node("MenuScript").AddComponent<MenuScript>();
        // Play is a root node, so "click Play" reaches MenuScript.Play without a parent path.
        Wire(Node("Play"), menu.Play);
    }

    static void Level(int n)
    {
        Node("EventSystem").AddComponent<EventSystem>();
        GameObject rig = Node("CameraRig");
        rig.AddComponent<Animator>();
        GameObject camera = Node("Main Camera", rig.transform);
        camera.AddComponent<Camera>();
        camera.AddComponent<takeScreenShot>();
        Node("GameManager").AddComponent<GameManager>();
        Node("Water").AddComponent<Water>();

        LevelScript level = Node("Level").AddComponent<LevelScript>();
        // Level 3 pays 300 coins, or 600 under the coin buff, and sets totalNum to 60.
        level.levelCoin = 100 * n;
        level.totalNum = 30 + 10 * n;
        level.bossLevel = n == Levels;

        // The stages stand 20 apart along z: towers at 10 and 30, the target at 50, the chest at 70,
        // and the tank stops 10 short of each.
        GameObject world = Node("World");
        // The four ground nodes start hidden.
        for (int g = 0; g < 4; g++)
        {
            Mesh("Mesh", Node("Ground" + g, world.transform, false).transform);
        }
        Transform towers = Node("Towers", world.transform).transform;
        level.Towers = new GameObject[2];
        for (int t = 0; t < 2; t++)
        {
            GameObject tower = Place(Node("Tower" + t, towers), new Vector3(0, 0, 10 + 20 * t), Vector3.one);
            ApplyMaterial looks = tower.AddComponent<ApplyMaterial>();
            looks.Mats = new[] { new Material { name = "Red" }, new Material { name = "Yellow" } };
            looks.Isrot = true;
            looks.r = new Vector3(0, 5, 0);
            looks.scale = true;
            // A tower holds 3 + n + t obstacles: Level 1 has 4 and 5, and Level 5 has 8 and 9.
            // BeginStage counts children by the name "Obstacle", so these counts become the hits
            // each tower needs.
            for (int b = 0; b < 3 + n + t; b++)
            {
                // The obstacles are stacked one unit apart, at local y 0.5, 1.5, 2.5 and so on,
                // and each is a trigger.
                Box(Mesh("Obstacle" + b, tower.transform), new Vector3(0, 0.5f + b, 0), Vector3.one, true);
            }
            level.Towers[t] = tower;
        }
        Box(Mesh("Diamond", world.transform), new Vector3(0, 0.5f, 5), Vector3.one * 0.6f, true);
        // Only levels 3 and 4 get the turning Stop group at z 25, between the two towers. Its Stop
        // box is solid, not a trigger.
        if (n == 3 || n == 4)
        {
            GameObject group = Place(Node("StopGroup", world.transform), new Vector3(1.5f, 0, 25), Vector3.one);
            RotateScript turn = group.AddComponent<RotateScript>();
            turn.Type = RoataionType.JustRotation;
            turn.Speed = new Vector3(0, 90, 0);
            Box(Mesh("Stop", group.transform), new Vector3(1.5f, 0.5f, 0), new Vector3(1, 1, 0.5f), false);
        }
        // Pos0 to Pos5 stand at z 10, 20, 30, 40, 50 and 60.
        level.Positions = new Transform[6];
        for (int p = 0; p < 6; p++)
        {
            level.Positions[p] = Place(Node("Pos" + p, world.transform), new Vector3(0, 0, 10 + 10 * p), Vector3.one).transform;
        }

        GameObject target = Place(Node("TargetModel", world.transform), new Vector3(0, 0, 50), Vector3.one);
        target.AddComponent<Animator>();
        level.Chunks = new VoxelChunksBody[2];
        // Each of the two bodies gets 27 cells, from a 3 by 3 by 3 grid. The cells are centred on
        // x and z from -1 to 1 and stacked on y from 0.5 to 2.5, and vec holds the same 27
        // coordinates in the same order.
        for (int c = 0; c < 2; c++)
        {
            GameObject body = Node("Body" + c, target.transform);
            body.AddComponent<VoxelChunksObject>();
            VoxelChunksBody chunks = body.AddComponent<VoxelChunksBody>();
            chunks.vec = new List<Vector3Int>();
            for (int x = 0; x < 3; x++)
            {
                for (int y = 0; y < 3; y++)
                {
                    for (int z = 0; z < 3; z++)
                    {
                        chunks.vec.Add(new Vector3Int(x, y, z));
                        Place(Mesh("Chunk(" + x + ", " + y + ", " + z + ")", body.transform), new Vector3(x - 1, y + 0.5f, z - 1), Vector3.one);
                    }
                }
            }
            // The bodies are hidden once they are built; BeginChunk shows one at a time.
            body.SetActive(false);
            level.Chunks[c] = chunks;
        }

        GameObject chest = Box(Node("Treasure", world.transform), new Vector3(0, 1, 70), Vector3.one * 2, true);
        Treasure treasure = chest.AddComponent<Treasure>();
        // The chest needs 3 + n hits, so 4 on Level 1; BeginStage uses this number for the last
        // stage.
        treasure.TreasureHealth = 3 + n;
        // The chest's Model animator starts disabled, and its Effect starts hidden.
        Node("Model", chest.transform).AddComponent<Animator>().enabled = false;
        treasure.effect = Node("Effect", chest.transform, false);
        treasure.TrunkDoor = Mesh("Door", chest.transform);
        TrignometricRotation sway = chest.AddComponent<TrignometricRotation>();
        sway.AngleLimit = new Vector3(0, 10, 0);
        sway.RotationFrequency = new Vector3(0, 2, 0);
        level.ringMaterials = new[] { Mesh("Ring", world.transform).GetComponent<MeshRenderer>() };
        level.ConfetiEffect = Node("Confetti", world.transform, false);

        Canvas(level);
    }

    static void Canvas(LevelScript level)
    {
        GameObject canvas = Node("Canvas");
        InGameUI ui = canvas.AddComponent<InGameUI>();
        ui.bulletImage = new[] { new Sprite(), new Sprite() };

        GameObject hud = Node("HUD", canvas.transform);
        ui.HUDUI = hud;
        Label("TipText", hud.transform, "Hold to fire");
        Wire(Label("TankStore", hud.transform, "Tanks").gameObject, ui.ShowTankStore);
        ui.levelText = Label("LevelText", hud.transform);
        ui.coin = Label("Coin", hud.transform);
        ui.steps = Node("Steps", hud.transform).transform;
        // The five step pictures start hidden.
        for (int s = 0; s < 5; s++)
        {
            Picture("Step" + s, ui.steps, false);
        }
        // The order of the button's children matters: Icon is child 0 and Fill is child 1, and
        // ChargeBigBullet reads child 1 as the fill image. Fill starts empty.
        ui.bulletButton = Wire(Node("BulletButton", hud.transform), ui.OnBulletButtonDown).gameObject;
        Picture("Icon", ui.bulletButton.transform);
        Picture("Fill", ui.bulletButton.transform).fillAmount = 0;
        ui.bulletEffect = new[] { Node("BulletEffect0", ui.bulletButton.transform, false), Node("BulletEffect1", ui.bulletButton.transform, false) };
        // The blood bar and its boss parts start hidden; the level shows them.
        ui.bloodBar = Node("BloodBar", hud.transform, false);
        Picture("Back", ui.bloodBar.transform);
        Picture("Fill", ui.bloodBar.transform);
        Picture("BossBack", ui.bloodBar.transform, false);
        Picture("BossFill", ui.bloodBar.transform, false);
        ui.downTime = Label("DownTime", hud.transform, "", false);

        ui.coinBuffUI = Node("CoinBuff", hud.transform);
        // Several nodes are named "Watch": under CoinBuff, BuffConfirm and each result panel's
        // Content. When more than one is visible, Click needs a Parent/Name path such as
        // "CoinBuff/Watch".
        GameObject watch = Wire(Node("Watch", ui.coinBuffUI.transform), ui.CoinBuffVideo).gameObject;
        Label("Label", watch.transform, "Double coins ");
        ui.ads = new[] { Picture("AdIcon", watch.transform) };
        Label("Text", Node("Timer", ui.coinBuffUI.transform).transform);
        // The confirm panel starts hidden, and its Collect button stays hidden inside it.
        ui.buffConfirmUI = Node("BuffConfirm", canvas.transform, false);
        Wire(Node("Exit", ui.buffConfirmUI.transform), ui.ExitConfirmUI);
        Wire(Node("Watch", ui.buffConfirmUI.transform), ui.HandleBuffVideoAds);
        Wire(Node("Collect", ui.buffConfirmUI.transform, false), ui.StartCoinBuff);

        Transform fonts = Node("Fonts", hud.transform).transform;
        Label("Text", Node("Title", fonts).transform, "Tank");
        Label("Text", Node("Hint", fonts).transform, "Tap to start");
        fonts.gameObject.AddComponent<ChangeFont>().font = new Font { name = "GameFont" };

        ui.GameComplete = ResultPanel("LevelComplete", canvas.transform, ui);
        ui.LevelFail = ResultPanel("LevelFail", canvas.transform, ui);
        // Child 0 is the Content node that ResultPanel creates first. The Tip, BuyTank and TankBG
        // nodes are added after that panel's own children.
        Transform failContent = ui.LevelFail.transform.GetChild(0);
        Wire(Label("Tip", failContent, "Tank bought", false).gameObject, ui.CloseSuccessTip);
        Wire(Node("BuyTank", failContent), ui.BuyTank);
        Node("TankBG", failContent);

        // The revive panel starts hidden, with a countdown label reading "5".
        ui.LevelRecover = Node("LevelRecover", canvas.transform, false);
        Transform recover = Node("Content", ui.LevelRecover.transform).transform;
        ui.imageDown = Picture("Circle", recover);
        ui.timeDown = Label("TimeDown", ui.imageDown.transform, "5");
        GameObject revive = Wire(Node("Revive", recover), ui.HandleRecoverVideoAds).gameObject;
        Picture("AdIcon", revive.transform);
        Label("Text", revive.transform, "Revive");
        Wire(Node("NoThanks", recover), ui.ShowLevelFail);

        Upgrade(canvas.transform, ui);
        TankStore(canvas.transform, ui);
    }

    // Left open as in the editor: InGameUI.OnEnable closes both result panels.
    static GameObject ResultPanel(string name, Transform canvas, InGameUI ui)
    {
        // The Content layout is the same in both result panels, so the two panels differ only by
        // the extra nodes added to LevelFail.
        GameObject panel = Node(name, canvas);
        Transform content = Node("Content", panel.transform).transform;
        // HandleButton and the hidden Collect button both run CollectCoin.
        Wire(Node("HandleButton", content), ui.CollectCoin);
        Transform watch = Wire(Node("Watch", content), ui.HandleCoinVideoAds).transform;
        Picture("AdIcon", watch);
        Label("Text", watch);
        Wire(Node("Collect", content, false), ui.CollectCoin);
        Transform coinBG = Node("CoinBG", content).transform;
        Label("Title", coinBG, "Coins");
        Label("Amount", coinBG);
        // The Times and Sum labels start hidden.
        Label("Times", coinBG, "", false);
        Label("Sum", coinBG, "", false);
        Wire(Node("Home", content), ui.Home);
        Wire(Node("Restart", content), ui.Restart);
        return panel;
    }

    static void Upgrade(Transform canvas, InGameUI ui)
    {
        // The upgrade panel is created active, so State lists "Upgrade" as open once a Level scene
        // is loaded.
        ui.UpgradeUI = Node("Upgrade", canvas);
        ui.UpgradeUI.AddComponent<Animator>();
        UpgradeSystem upgrade = ui.UpgradeUI.AddComponent<UpgradeSystem>();
        // All three tab buttons run the same ShowContent handler.
        upgrade.powerBtn = UpgradeButton("Power", ui.UpgradeUI.transform, upgrade);
        upgrade.energyBtn = UpgradeButton("Energy", ui.UpgradeUI.transform, upgrade);
        upgrade.speedBtn = UpgradeButton("Speed", ui.UpgradeUI.transform, upgrade);
        upgrade.powerContent = UpgradeContent("PowerContent", ui.UpgradeUI.transform, upgrade.UpgradePower);
        upgrade.energyContent = UpgradeContent("EnergyContent", ui.UpgradeUI.transform, upgrade.UpgradeEnergy);
        upgrade.speedContent = UpgradeContent("SpeedContent", ui.UpgradeUI.transform, upgrade.UpgradeSpeed);
    }

    static Button UpgradeButton(string name, Transform parent, UpgradeSystem upgrade)
    {
        Button button = Wire(Node(name, parent), upgrade.ShowContent);
        // The Selected picture starts hidden and Normal starts shown. Each has a hidden child
        // named "Marker".
        Node("Marker", Picture("Selected", button.transform, false).transform, false);
        Node("Marker", Picture("Normal", button.transform).transform, false);
        return button;
    }

    static UpgradeContent UpgradeContent(string name, Transform parent, UnityAction upgrade)
    {
        GameObject go = Node(name, parent);
        Picture("Icon", go.transform);
        Picture("Slider", go.transform);
        // The Upgrade picture carries the button, and the cost label and coin icon sit inside it.
        // The Descript label reads "Power", "Energy" or "Speed", taken from the node name without
        // "Content".
        Transform button = Wire(Picture("Upgrade", go.transform).gameObject, upgrade).transform;
        Label("UpgradeText", button, "UPGRADE");
        Label("Cost", button);
        Picture("Coin", button);
        Label("Descript", go.transform, name.Replace("Content", ""));
        Label("Name", go.transform);
        Label("Level", go.transform);
        UpgradeContent content = go.AddComponent<UpgradeContent>();
        content.UpgradeImage = new[] { new Sprite { name = "Upgrade" }, new Sprite { name = "UpgradeGrey" } };
        content.CoinImage = new[] { new Sprite { name = "Coin" }, new Sprite { name = "CoinGrey" } };
        return content;
    }

    static void TankStore(Transform canvas, InGameUI ui)
    {
        // The tank store starts hidden and is listed in State as "TankStorePanel".
        ui.tankStore = Node("TankStorePanel", canvas, false);
        TankStore store = ui.tankStore.AddComponent<TankStore>();
        store.ADS = Node("ADS", ui.tankStore.transform).transform;
        Node("Label", store.ADS);
        Wire(Node("Buy", store.ADS), store.DeleteAD);
        Node("Owned", store.ADS, false);
        store.tank = Node("Tank", ui.tankStore.transform).transform;
        Node("Icon", store.tank);
        // The choose buttons are the hidden nodes named "0" and "1", one per tank, and both are
        // wired to ChooseTankIndex.
        Wire(Node("0", store.tank, false), store.ChooseTankIndex);
        Node("Chosen", store.tank);
        store.tank1 = Node("Tank1", ui.tankStore.transform).transform;
        Node("Icon", store.tank1);
        Node("Name", store.tank1);
        // There are two "Buy" nodes, under ADS and under Tank1, so clicking either needs "ADS/Buy"
        // or "Tank1/Buy".
        Wire(Node("Buy", store.tank1), store.BuyTank);
        Wire(Node("1", store.tank1, false), store.ChooseTankIndex);
        Node("Chosen", store.tank1, false);
        store.restoreTip = Wire(Node("RestoreTip", ui.tankStore.transform, false), store.CloseTip).gameObject;
        Wire(Node("Restore", ui.tankStore.transform), store.Restore);
        Wire(Node("Close", ui.tankStore.transform), ui.ExitTankStore);
    }
}
