/*
 * Per-scene manager that registers itself as the static _gameManager, which bullets and UI use for
 * counters and level-state flags. Awake spawns the "Player" prefab and hides any player already in
 * the scene. It then moves the camera rig to the player's StartPos, spawns the background, target
 * and floor, sets the ground material, disables Water, and sets gravity from the upgrade tables.
 * Update keeps CurrentObstaclestoDestroy from going below zero.
 */
using UnityEngine;
using SurvivalKit.ProceduralGeneration;

public class GameManager : MonoBehaviour
{
    public static GameManager _gameManager;
    public int ObstaclesDestroyed;
    public bool GameStarted;
    public int CurrentObstaclestoDestroy;
    public bool CanFire;
    public bool LevelComplete;
    public Shader TochangeShader;
    public GameObject RedYelloBox;
    public int CurrentStep;

    public bool timeLess;
    public int adnum;
    public bool levelFail;
    public float bulletATK;
    public int currentCoin;
    public GameObject targetObj;

    string path = "Player";
    string[] bgPath = { "MoonDemo 1", "CityDemo", "japendemo" };
    string targetPath = "Target";
    string wallPath = "Wall";
    string floorPath = "Floor";

    void Awake()
    {
        adnum = 0;
        levelFail = false;
        // Each Awake replaces the static reference, so the most recently woken manager is the one
        // other scripts reach.
        _gameManager = this;
        PlayerController scenePlayer = FindObjectOfType<PlayerController>();
        LevelComplete = false;

        GameObject loadPlayer = Resources.Load<GameObject>(path);
        GameObject playerBody = Instantiate(loadPlayer);
        PlayerController playerControl = playerBody.GetComponent<PlayerController>();
        FindObjectOfType<LevelScript>().playerControl = playerControl;
        if (scenePlayer != null)
        {
            scenePlayer.gameObject.SetActive(false);
        }
        // The camera rig's previous local position is saved in oriPos before it moves to the
        // player's StartPos.
        playerControl.oriPos = Camera.main.transform.parent.localPosition;
        Camera.main.transform.parent.localPosition = playerBody.transform.Find("StartPos").localPosition;

        SetBG(playerControl);
        SetMaterial();
        timeLess = true;
        KillWater();
        InitGravity();
    }

    void InitGravity()
    {
        int fireRateGrade = Common.LevelParam.instance.currentGrade[1];
        // The fire rate grade g picks row g+3 of LevelToBoomForce, so grade 0 reads row 3. Column
        // 1 of that row gives a row index into BoomForceData, whose Gravity column becomes the Y
        // gravity. This needs GameDataManager's Start to have run.
        int boomForceRow = int.Parse(Common.GameDataManager.instance.LevelToBoomForce.DataArray[fireRateGrade + 3][1]);
        float gravity = float.Parse(Common.GameDataManager.instance.BoomForceData.DataArray[boomForceRow][ReadBoomForceTable.Gravity]);
        Physics.gravity = new Vector3(0, gravity, 0);
    }

    void KillWater()
    {
        Water water = FindObjectOfType<Water>();
        if (water != null)
        {
            water.gameObject.SetActive(false);
        }
    }

   

    void SetBG(PlayerController player)
    {
        // levelIndex is raised to at least 1, but the first bgPath entry is loaded whatever the
        // level is.
        if (Common.LevelParam.instance.levelIndex < 1)
        {
            Common.LevelParam.instance.levelIndex = 1;
        }
        GameObject loadBG = Resources.Load<GameObject>(bgPath[0]);
        GameObject levelBG = Instantiate(loadBG);
        // Combines the static children of the spawned background for static batching.
        StaticBatchingUtility.Combine(levelBG);

        GameObject loadTarget = Resources.Load<GameObject>(targetPath);
        targetObj = Instantiate(loadTarget);
        GameObject loadFloor = Resources.Load<GameObject>(floorPath);
        Instantiate(loadFloor);

    }

    void SetMaterial()
    {
        Material levelMat = Resources.Load<Material>("Black");

        // The grandparent of the first tower is treated as the floor, and each child named with
        // "Ground" is activated and its first child gets the "Black" material.
        Transform floor = FindObjectOfType<LevelScript>().Towers[0].transform.parent.parent;
        for (int i = 0; i < floor.childCount; i++)
        {
            if (floor.GetChild(i).name.Contains("Ground"))
            {
                floor.GetChild(i).gameObject.SetActive(true);
                floor.GetChild(i).GetChild(0).GetComponent<MeshRenderer>().material = levelMat;
            }
        }

    }


    // Use this for initialization
    void Start()
    {
        // The ad controller is told that a game has begun.
        GameAdsController.Instance.OnGameBegin();
    }

    // Update is called once per frame
    void Update()
    {
        // Bullets can subtract more than remains, so the count is reset to zero once per frame.
        if (CurrentObstaclestoDestroy <= 0)
        {
            CurrentObstaclestoDestroy = 0;
        }
    }
}
