/*
 * Breaks a voxel body apart chunk by chunk and pays coins for each chunk removed. Awake loads the
 * chunk positions, and Start then sets how many chunks each 10 points of attack removes and how
 * many coins each chunk pays, using level-wide totals. AttackChunk turns attack into a chunk count
 * and calls attacked once per chunk. attacked asks FindAttackedChunk for the next chunk, makes it
 * a physics body, throws it with a force from the data tables, and updates and saves the coin
 * total. FireBulletCount, kept by AttackChunk, links how fast hits come to how hard chunks fly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VoxelImporter;

[ExecuteInEditMode]
[RequireComponent(typeof(VoxelChunksObject))]
public class VoxelChunksBody : MonoBehaviour
{
    public HashSet<Vector3Int> ChunksPositionContainer;
    public List<Vector3Int> vec;
    string[] effectPath = new string[] { "Explosion_1", "Explosion_2" };
    float onceHealth;
    int currentHealth;
    int onceCoin;
    PlayerController Player;
    LevelScript level;
    InGameUI gameUI;
    float offset;
    bool explosion;
    float currentOffset;

    int FireBulletCount;
    long PreFireTime = -1;

    public int ChunksCount
    {
        get { return ChunksPositionContainer.Count; }
    }

    void Awake()
    {
        Player = FindObjectOfType<PlayerController>();
        // Duplicate positions in vec collapse into one entry here, so ChunksCount can be less than
        // vec.Count.
        ChunksPositionContainer = new HashSet<Vector3Int>(vec);
    }

    void Start()
    {
        level = FindObjectOfType<LevelScript>();
        gameUI = FindObjectOfType<InGameUI>();
        int totalNum = level.totalNum;
        // Example: 45 chunks with totalNum 20 gives onceHealth 2.25, so currentHealth is 2 and
        // offset is 0.25. When onceHealth is below 1, currentHealth is forced to 1 and offset
        // becomes negative.
        onceHealth = ChunksCount * 10f / totalNum;
        Debug.Log(onceHealth);
        currentHealth = Mathf.FloorToInt(onceHealth);
        if (currentHealth <= 0)
        {
            currentHealth = 1;
        }
        Debug.Log(currentHealth);
        offset = onceHealth - currentHealth;

        int levelCoinNum = 0;

        // The last chunk index gets 40% of levelCoin by itself, and the other chunks share 40%
        // between them. With a single chunk, index 0 is the last one, so the division by Length -
        // 1 is never reached.
        if (level.i == level.Chunks.Length - 1)
        {
            levelCoinNum = Mathf.FloorToInt(level.levelCoin * 0.4f);
        }
        else
        {
            levelCoinNum = Mathf.FloorToInt(level.levelCoin * 0.4f / (level.Chunks.Length - 1));
        }
        // levelCoinNum / ChunksCount is integer division before FloorToInt. For example, 400 coins
        // split over 2 chunks gives 200, and over 50 chunks that pays 4 coins per chunk.
        onceCoin = Mathf.FloorToInt(levelCoinNum / ChunksCount);
        if (onceCoin <= 0)
        {
            onceCoin = 1;
        }

    }

    /// <summary>
    /// Coroutine that removes one chunk every 0.1 s, using effect type 0, until no positions
    /// remain.
    /// </summary>
    IEnumerator AutoAttacked()
    {
        while (ChunksPositionContainer.Count > 0)
        {
            attacked(0);
            yield return new WaitForSeconds(0.1f);
        }


    }
    public int AttackChunk(float atk, ref float hurt, int type, bool last = false)
    {
        explosion = true;
        if (ChunksCount <= 0)
        {
            return 0;
        }
        int removeCount = 0;
        if (last)
        {
            removeCount = ChunksCount;
        }
        else
        {
            // The cast binds to atk before the division, so the fraction is dropped first: atk 25
            // gives 2 * currentHealth, and atk below 10 gives 0. The fractional remainder builds
            // up in currentOffset and pays out one extra chunk each time it passes 1.
            removeCount = (int)atk / 10 * currentHealth;
            currentOffset += offset * (atk / 10f);
            while (currentOffset > 1f)
            {
                currentOffset--;
                removeCount++;

            }
        }

        // A hit that would clear everything is clamped to the chunks left, and it reports
        // level.showNum as hurt instead of atk.
        if (removeCount >= ChunksCount)
        {
            hurt = level.showNum;
            removeCount = ChunksCount;
        }
        else
        {
            hurt = atk;
        }
        // Hits more than 1250 ms apart start a new burst. FireBulletCount counts hits inside the
        // burst and selects the force row in GetBoomForce.
        if (getTimestamp() - PreFireTime > 1250)
        {
            FireBulletCount = 0;
        }
        FireBulletCount++;

        PreFireTime = getTimestamp();

        for (int i = 0; i < removeCount; i++)
        {
            if (type==1)
            {
                // For type 1, the explosion effect is re-armed on the first and last chunk of this
                // hit. attacked clears the flag after each effect it spawns.
                if (i==0||i==removeCount-1)
                {
                    explosion = true;
                }
            }
            attacked(type);
        }

        return removeCount;
    }

    void attacked(int type)
    {
        // This sentinel has a coordinate sum of -297, so any chunk whose coordinates sum to more
        // than that replaces it in FindAttackedChunk.
        Vector3Int targetPos = Vector3Int.one * -99;

        GameObject removeObj = FindAttackedChunk(ref targetPos);
        if (removeObj != null)
        {
            ChunksPositionContainer.Remove(targetPos);
            removeObj.AddComponent<DissolveChunk>();
            Rigidbody rig = MakeChunkPhysics(removeObj);
            rig.AddForce(GetBoomForce(), ForceMode.VelocityChange);
            rig.drag = GetDrag();
            if (explosion)
            {
                // effectPath has two entries, so type must be 0 or 1.
                GameObject explosionEffect = Instantiate(Resources.Load<GameObject>(effectPath[type]), removeObj.transform.position, Quaternion.identity);
                explosion = false;
                Destroy(explosionEffect, 1f);
            }
            Common.LevelParam.instance.totalCoin += onceCoin;
            GameManager._gameManager.currentCoin += onceCoin;
            // Only totalCoin is capped at 999000. currentCoin keeps growing, and the capped total
            // is written to PlayerPrefs for every chunk.
            if (Common.LevelParam.instance.totalCoin >= 999000)
            {
                Common.LevelParam.instance.totalCoin = 999000;
            }
            PlayerPrefs.SetInt(Common.GameDataManager.TotalCoin, Common.LevelParam.instance.totalCoin);
            gameUI.ShowCoin(Common.LevelParam.instance.totalCoin);
            Destroy(removeObj, 2);
        }
    }

    GameObject FindAttackedChunk(ref Vector3Int targetPosition)
    {
        if (ChunksPositionContainer.Count <= 0)
        {
            return null;
        }
        // The layer map is built lazily on the first call. After that it is updated only here,
        // while attacked removes the same position from ChunksPositionContainer.
        if (collection == null)
        {
            collection = new Dictionary<int, HashSet<Vector3Int>>();
            foreach (Vector3Int position in ChunksPositionContainer)
            {
                if (collection.ContainsKey(position.y) == false)
                {
                    collection.Add(position.y, new HashSet<Vector3Int>());
                }
                collection[position.y].Add(position);
            }
        }

        int max = -999;
        int min = 999;

        foreach (int i in collection.Keys)
        {
            if (i > max)
            {
                max = i;
            }
            if (i < min)
            {
                min = i;
            }
        }

        int index = 0;

        // Normally the highest layer (largest y) is taken first; when reverse is set, the lowest
        // layer is taken first.
        if (reverse)
        {
            index = min;
        }
        else
        {
            index = max;
        }


        foreach (Vector3Int pos in collection[index])
        {

            // The strict > keeps the first chunk met when two chunks have the same coordinate sum.
            if (pos.x + pos.y + pos.z > targetPosition.x + targetPosition.y + targetPosition.z)
            {
                targetPosition = pos;
            }
        }
        collection[index].Remove(targetPosition);
        // Empty layers are dropped so that the min/max scan only sees layers that still hold
        // chunks.
        if (collection[index].Count <= 0)
        {
            collection.Remove(index);
        }

        // The chunk child is found by its name, which is built from the position as "Chunk(x, y,
        // z)".
        return transform.Find("Chunk(" + targetPosition.x + ", " + targetPosition.y + ", " + targetPosition.z + ")").gameObject;
    }

    Rigidbody MakeChunkPhysics(GameObject chunkObj)
    {
        Rigidbody rig = chunkObj.AddComponent<Rigidbody>();
        chunkObj.AddComponent<BoxCollider>();
        rig.mass = 250;
        // attacked replaces this drag right away with a value from GetDrag.
        rig.drag = 0.65f;
        return rig;
    }

    public void HitMove()
    {
        transform.parent.GetComponent<Animator>().Play("Hit");
    }

    Vector3 ori;

    bool move;

    float counter;
    void Update()
    {
        if (move)
        {
            if (counter < 0.08f)
            {
                counter += Time.deltaTime;
                // Over 0.08 s the x angle moves from ori.x - 3 back to ori.x. For example, at
                // counter 0.04 it is ori.x - 1.5.
                transform.localEulerAngles = new Vector3(ori.x - 3 * (1 - (counter / 0.08f)), ori.y, ori.z);
            }
            else
            {
                counter = 0;
                move = false;

            }
        }
    }

    Vector3 GetBoomForce()
    {
        Vector3 rtnValue = Vector3.zero;
        int fireRateGrade = Common.LevelParam.instance.currentGrade[1];
        // The fire-rate grade, offset by 3, selects a row whose column 1 is the highest usable
        // burst count. Later hits in a long burst reuse that capped row.
        int boomForceRow = int.Parse(Common.GameDataManager.instance.LevelToBoomForce.DataArray[fireRateGrade + 3][1]);

        int fireNum = FireBulletCount <= boomForceRow ? FireBulletCount : boomForceRow;

        string[] boomForce = Common.GameDataManager.instance.BoomForceData.DataArray[fireNum];

        // Each axis uses the int Random.Range, whose upper bound is exclusive. The summed vector
        // is applied in attacked as VelocityChange.
        rtnValue += Vector3.up * Random.Range(int.Parse(boomForce[ReadBoomForceTable.UpA]), int.Parse(boomForce[ReadBoomForceTable.UpB]));
        rtnValue += Vector3.right * Random.Range(int.Parse(boomForce[ReadBoomForceTable.RightA]), int.Parse(boomForce[ReadBoomForceTable.RightB]));
        rtnValue += Vector3.forward * Random.Range(int.Parse(boomForce[ReadBoomForceTable.ForwardA]), int.Parse(boomForce[ReadBoomForceTable.ForwardB]));
        return rtnValue;
    }

    float GetDrag()
    {
        int fireRateGrade = Common.LevelParam.instance.currentGrade[1];
        int boomForceRow = int.Parse(Common.GameDataManager.instance.LevelToBoomForce.DataArray[fireRateGrade + 3][1]);
        // Unlike GetBoomForce, drag always uses the capped row, no matter how many hits came in
        // the burst.
        string[] boomForce = Common.GameDataManager.instance.BoomForceData.DataArray[boomForceRow];
        return Random.Range(float.Parse(boomForce[ReadBoomForceTable.DragA]), float.Parse(boomForce[ReadBoomForceTable.DragB]));
    }

    Dictionary<int, HashSet<Vector3Int>> collection;

    public bool reverse;

    /// <summary>
    /// Milliseconds since the Unix epoch in UTC; used for the 1250 ms burst window.
    /// </summary>
    public static long getTimestamp()
    {
        return (long)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalMilliseconds;
    }
}
