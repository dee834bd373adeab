/*
 * Light projectile that lives 0.8 seconds and reacts to trigger contacts by the collider's name,
 * much like the heavy bullet, but it removes one block per obstacle hit and destroys itself on
 * that hit. Target hits pass ATK to the current chunk's AttackChunk with 0 as the third argument.
 * Each physics step turns it to face along its velocity, and a solid collision with a "Stop" piece
 * fails the level once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletScript : MonoBehaviour
{
    public float ATK;

    // Use this for initialization
    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.8f);
        Destroy(this.gameObject);
    }

    void OnTriggerEnter(Collider incoming)
    {
        if (incoming.name.Contains("Obstacle"))
        {
            if (SoundManager._soundManager)
            {
                SoundManager._soundManager.play("Hit");
            }
            // Sinks the struck block's stack by one unit over 0.04 seconds.
            LeanTween.moveLocalY(incoming.transform.parent.gameObject, incoming.transform.parent.transform.position.y - 1, 0.04f).setEaseInSine();
            // The struck block is tagged and then detached, so it no longer moves with the stack.
            incoming.gameObject.AddComponent<ObstacleDestroy>();
            GameManager._gameManager.ObstaclesDestroyed++;
            FindObjectOfType<LevelScript>().showNum--;
            GameManager._gameManager.CurrentObstaclestoDestroy--;
            PlayerPrefs.SetInt("Shots", PlayerPrefs.GetInt("Shots") + 1);
            incoming.transform.parent = null;
            // The bullet is destroyed on its first obstacle, so it needs no guard flag like the
            // heavy bullet's.
            Destroy(gameObject);
        }

        if (incoming.name.Contains("Diamond"))
        {
            if (SoundManager._soundManager)
            {
                SoundManager._soundManager.play("Win");
            }
            // Adds one to the saved "Gem" count and removes both objects.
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
            GameObject hitEffect = Resources.Load<GameObject>("Treasure1");
            Instantiate(hitEffect, incoming.transform.position, incoming.transform.rotation);
            // The chest loses one health, and the objective and shown counts each drop by one.
            incoming.GetComponent<Treasure>().TreasureHealth--;
            GameManager._gameManager.CurrentObstaclestoDestroy--;
            FindObjectOfType<LevelScript>().showNum--;
            Destroy(this.gameObject);
        }

        if (incoming.name.Contains("Target"))
        {
            Camera.main.transform.parent.GetComponent<Animator>().Play("CameraShake");
            LevelScript levelScript = FindObjectOfType<LevelScript>();
            int removed = 0; float damage = 0;
            // True is passed when ATK reaches the remaining shown count.
            if (ATK >= levelScript.showNum)
            {
                removed = levelScript.currentChunk.AttackChunk(ATK, ref damage, 0, true);
            }
            else
            {
                removed = levelScript.currentChunk.AttackChunk(ATK, ref damage, 0, false);
            }
            if (removed > 0)
            {
                if (SoundManager._soundManager)
                {
                    SoundManager._soundManager.play("explosion");
                }
                levelScript.currentChunk.HitMove();
                GameManager._gameManager.ObstaclesDestroyed += removed;
                // Damage comes back through the ref argument and is truncated before it is
                // subtracted, and the result is clamped at zero below.
                levelScript.showNum -= (int)damage;
                if (levelScript.showNum < 0)
                {
                    levelScript.showNum = 0;
                }
                FindObjectOfType<InGameUI>().ShowBloodBar(levelScript.showNum, levelScript.totalNum);
                GameManager._gameManager.CurrentObstaclestoDestroy -= removed;
                PlayerPrefs.SetInt("Shots", PlayerPrefs.GetInt("Shots") + removed);
            }
            // Unlike the heavy bullet, this one is destroyed after any target hit, even when
            // nothing was removed.
            Destroy(gameObject);
        }
    }
    void FixedUpdate()
    {
        // The Rigidbody's velocity direction sets the facing on every physics step.
        transform.forward = GetComponent<Rigidbody>().velocity.normalized;
    }

    /// <summary>
    /// Only non-trigger collisions arrive here, separately from the trigger handling above.
    /// </summary>
    void OnCollisionEnter(Collision incoming)
    {
        if (incoming.collider.name.Contains("Stop"))
        {
            // The levelFail check makes the fail screen and sound happen once, even if several
            // bullets hit.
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
}
