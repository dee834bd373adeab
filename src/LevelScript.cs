/*
 * Drives a level's stages through one shared count, GameManager.CurrentObstaclestoDestroy. Each
 * stage sets it: the obstacles in a tower, the chunks in a target body, or the chest's health.
 * When the count reaches zero and the tank is not moving, Update either opens the next target body
 * or starts a MovePlayer move. When a move sets ReachedNext, the next Update begins the stage at
 * CurrentStep. With two towers, steps 0 and 1 are the towers, step 2 is the target's bodies and
 * step 3 is the chest.
 */
using UnityEngine;

/// <summary>
/// Runs one level's course: the towers one after another, the move between stages, the target's
/// bodies one after another, then the chest. CurrentStep of GameManager is the stage the tank stands at.
/// </summary>
public class LevelScript : MonoBehaviour
{
    public GameObject[] Towers;
    public Transform[] Positions;
    public VoxelChunksBody[] Chunks;
    public int levelCoin;
    public int totalNum;
    public bool bossLevel;
    public MeshRenderer[] ringMaterials;
    public GameObject ConfetiEffect;

    [HideInInspector]
    public PlayerController playerControl;
    [HideInInspector]
    public int i;
    [HideInInspector]
    public VoxelChunksBody currentChunk;
    [HideInInspector]
    public int showNum;
    [HideInInspector]
    public bool ReachedNext;

    float bossTime;

    void Start()
    {
        showNum = totalNum;
        // The coin buff doubles what the level pays.
        if (Common.LevelParam.instance.coinBuffTime > 0)
        {
            // The doubling happens once, in Start, so a buff that runs out mid-level still pays
            // double; a levelCoin of 300 becomes 600.
            levelCoin *= 2;
        }
        BeginStage(0);
    }

    void Update()
    {
        GameManager gameManager = GameManager._gameManager;
        if (ReachedNext)
        {
            // The flag is cleared before the stage begins, so each arrival begins its stage once.
            // It is also checked before the GameStarted test, so a stage is still set up when the
            // game is not running.
            ReachedNext = false;
            BeginStage(gameManager.CurrentStep);
            gameManager.CanFire = true;
        }
        if (!gameManager.GameStarted || gameManager.LevelComplete)
        {
            return;
        }
        // The boss timer runs only while the game is started and not complete, and only at the
        // target stage. When it reaches 60 s, Fail runs and the rest of this frame is skipped.
        if (bossLevel && gameManager.CurrentStep == Towers.Length)
        {
            bossTime += Time.deltaTime;
            FindObjectOfType<InGameUI>().ShowDownTime(bossTime);
            if (bossTime >= 60)
            {
                Fail();
                return;
            }
        }
        if (playerControl.IsMoving || gameManager.CurrentObstaclestoDestroy > 0)
        {
            return;
        }
        // The target's bodies are taken one after another. With two chunk bodies, i steps from 0
        // to 1 once. Once the last body is cleared, the else branch removes the target and moves
        // the tank on.
        if (gameManager.CurrentStep == Towers.Length && i < Chunks.Length - 1)
        {
            i++;
            BeginChunk();
        }
        else if (gameManager.CurrentStep <= Towers.Length)
        {
            if (gameManager.CurrentStep == Towers.Length)
            {
                Destroy(gameManager.targetObj);
            }
            playerControl.IsMoving = true;
            StartCoroutine(playerControl.GetComponent<MovePlayer>().Move(0.5f));
        }
    }

    void BeginStage(int step)
    {
        if (step < Towers.Length)
        {
            int count = 0;
            for (int n = 0; n < Towers[step].transform.childCount; n++)
            {
                // Only children whose name contains "Obstacle" count. Level 1's first tower holds
                // 4 of them, so the stage needs 4 hits.
                if (Towers[step].transform.GetChild(n).name.Contains("Obstacle"))
                {
                    count++;
                }
            }
            GameManager._gameManager.CurrentObstaclestoDestroy = count;
        }
        else if (step == Towers.Length)
        {
            i = 0;
            if (bossLevel)
            {
                FindObjectOfType<InGameUI>().SetBloodBarImage();
            }
            BeginChunk();
        }
        else
        {
            GameManager._gameManager.CurrentObstaclestoDestroy = FindObjectOfType<Treasure>().TreasureHealth;
        }
    }

    void BeginChunk()
    {
        currentChunk = Chunks[i];
        currentChunk.gameObject.SetActive(true);
        showNum = totalNum;
        GameManager._gameManager.CurrentObstaclestoDestroy = currentChunk.ChunksCount;
    }

    /// <summary>
    /// Fails the level as a hit on a Stop does.
    /// </summary>
    public void Fail()
    {
        // The levelFail flag means the failure is handled once, even though the boss timer and the
        // empty energy can both call Fail on later frames.
        if (!GameManager._gameManager.levelFail)
        {
            GameManager._gameManager.levelFail = true;
            GameManager._gameManager.GameStarted = false;
            FindObjectOfType<InGameUI>().OnLevelFail();
            if (SoundManager._soundManager)
            {
                SoundManager._soundManager.play("Fail");
            }
        }
    }
}
