/*
 * Heavy projectile that lives 1.8 seconds and reacts to trigger contacts by the name of the
 * collider it enters. Obstacle hits sink the struck stack and tag up to five of its blocks,
 * diamond and treasure hits pay rewards, and "Stop" pieces are removed unless the tank index is 0.
 * Target hits pass ATK to the current chunk's AttackChunk. Each branch updates shared counters on
 * the GameManager singleton and the LevelScript, and adds to the "Shots" PlayerPrefs key. The name
 * checks are separate ifs using Contains, so a name matching several words runs each matching
 * branch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BigBulletScript : MonoBehaviour
{
    public float ATK;

    bool hitObstacle;

    bool hitStop;

    // Use this for initialization
    IEnumerator Start()
    {
        hitObstacle = false;
        hitStop = false;
        // Runs whether or not anything was hit.
        yield return new WaitForSeconds(1.8f);
        Destroy(gameObject);
    }

    void OnTriggerEnter(Collider incoming)
    {
        // Only the first obstacle counts, because hitObstacle is set and the bullet's own collider
        // is disabled below, although the bullet itself stays alive until its timer ends.
        if (incoming.name.Contains("Obstacle"))
        {
            if (hitObstacle)
            {
                return;
            }
            if (!hitObstacle)
            {
                hitObstacle = true;
            }
            // count is the stack's child count minus one, capped at 5: a stack of 4 children gives
            // 3, a stack of 10 gives 5, and a single block gives 0, so nothing is removed.
            int count = incoming.transform.parent.childCount - 1 > 5 ? 5 : incoming.transform.parent.childCount - 1;

            if (SoundManager._soundManager)
            {
                SoundManager._soundManager.play("Hit");
            }
            // Sinks the whole stack by count units over 0.04 seconds, with the parent's world Y
            // used to build a local Y target.
            LeanTween.moveLocalY(incoming.transform.parent.gameObject, incoming.transform.parent.transform.position.y - count, 0.04f).setEaseInSine();
            DestroyObstacle(incoming.transform.parent, count);
            // Every counter moves by the same count that DestroyObstacle was asked to tag.
            GameManager._gameManager.ObstaclesDestroyed += count;
            FindObjectOfType<LevelScript>().showNum -= count;
            GameManager._gameManager.CurrentObstaclestoDestroy -= count;
            PlayerPrefs.SetInt("Shots", PlayerPrefs.GetInt("Shots") + count);
            // The struck obstacle is detached from its stack only when it is among the removed
            // blocks; otherwise it stays in the stack and drops with it.
            if (incoming.GetComponent<ObstacleDestroy>())
            {
                incoming.transform.parent = null;
            }
            // Disabling the collider stops further triggers, but the bullet still flies on.
            GetComponent<Collider>().enabled = false;
        }
        if (incoming.name.Contains("Diamond"))
        {
            if (SoundManager._soundManager)
            {
                SoundManager._soundManager.play("Win");
            }
            // A diamond adds one to the saved "Gem" count and removes both the diamond and this
            // bullet.
            PlayerPrefs.SetInt("Gem", PlayerPrefs.GetInt("Gem") + 1);
            Destroy(incoming.gameObject);
            Destroy(gameObject);
        }

        if (incoming.name.Contains("Treasure"))
        {
            if (SoundManager._soundManager)
            {
                SoundManager._soundManager.play("hit chest");
            }
            // The "Treasure1" prefab is spawned as the hit effect, and the chest loses one health
            // while both counters drop by one.
            GameObject hitEffect = Resources.Load<GameObject>("Treasure1");
            Instantiate(hitEffect, incoming.transform.position, incoming.transform.rotation);
            incoming.GetComponent<Treasure>().TreasureHealth--;
            GameManager._gameManager.CurrentObstaclestoDestroy--;
            FindObjectOfType<LevelScript>().showNum--;
            Destroy(this.gameObject);
        }

        if (incoming.name.Contains("Stop"))
        {
            // With tank index 0, stop pieces are left untouched.
            if (Common.LevelParam.instance.tankIndex == 0)
                return;
            // When the parent's name contains "Group", the whole group is destroyed; otherwise
            // only the struck piece is.
            if (incoming.transform.parent.name.Contains("Group"))
            {
                Destroy(incoming.transform.parent.gameObject);
            }
            else
            {
                Destroy(incoming.gameObject);
            }
        }

        if (incoming.name.Contains("Target"))
        {
            LevelScript levelScript = FindObjectOfType<LevelScript>();
            Camera.main.transform.parent.GetComponent<Animator>().Play("CameraShake");
            int removed = 0;
            float damage = 0;
            // The last argument is true when ATK reaches the remaining shown count; the third
            // argument 1 differs from the 0 passed by BulletScript.
            if (ATK >= levelScript.showNum)
            {
                removed = levelScript.currentChunk.AttackChunk(ATK, ref damage, 1, true);
            }
            else
            {
                removed = levelScript.currentChunk.AttackChunk(ATK, ref damage, 1, false);
            }
            if (removed > 0)
            {
                if (SoundManager._soundManager)
                {
                    SoundManager._soundManager.play("Catapult explosion");
                }
                levelScript.currentChunk.HitMove();
                GameManager._gameManager.ObstaclesDestroyed += removed;
                // AttackChunk reports removed pieces in its return value and the damage through its
                // ref argument; the shown count is cut by the truncated damage and clamped at zero.
                levelScript.showNum -= (int)damage;
                if (levelScript.showNum < 0)
                {
                    levelScript.showNum = 0;
                }
                // The bar is shown using the clamped count against totalNum.
                FindObjectOfType<InGameUI>().ShowBloodBar(levelScript.showNum, levelScript.totalNum);
                GameManager._gameManager.CurrentObstaclestoDestroy -= removed;


                PlayerPrefs.SetInt("Shots", PlayerPrefs.GetInt("Shots") + removed);

            }

            // The bullet is not destroyed here, but it can no longer trigger anything.
            GetComponent<Collider>().enabled = false;
        }
    }

    /// <summary>
    /// Marks up to count children whose world Y is at or below count for destruction, in child order.
    /// </summary>
    void DestroyObstacle(Transform parent, int count)
    {
        // The array has count slots and marked stops at count, so the first loop can't overrun it
        // even in a larger stack.
        GameObject[] obstacles = new GameObject[count];
        int marked = 0;
        for (int i = 0; i < parent.childCount; i++)
        {
            // Example with count 3 and children at Y 0.5, 1.5, 2.5 and 3.5: the first three are
            // tagged and the fourth is not.
            if (parent.GetChild(i).position.y <= count && marked < count)
            {
                obstacles[marked++] = parent.GetChild(i).gameObject;
            }
        }
        for (int i = 0; i < marked; i++)
        {
            // Adding ObstacleDestroy is what the caller later checks to decide whether the struck
            // block leaves the stack.
            obstacles[i].AddComponent<ObstacleDestroy>();
        }
    }
}
