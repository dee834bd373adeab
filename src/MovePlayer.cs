/*
 * Drives the player along the level's waypoint transforms. Move is run as a coroutine: it tweens
 * the player two waypoints forward, then flags LevelScript, clears PlayerController.IsMoving and
 * advances GameManager.CurrentStep. LateUpdate spins the tank's child parts and turns the player
 * toward the current waypoint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovePlayer : MonoBehaviour
{
    public int Index;
    public Transform[] Pos;
    private Transform tank;
    public float damping = 6.0f;

    // Start is called before the first frame update
    void Start()
    {
        Pos = FindObjectOfType<LevelScript>().Positions;
        tank = GetComponentInChildren<Animator>().transform;
    }

    public IEnumerator Move(float delay)
    {
        tank.GetComponent<Animator>().enabled = false;
        yield return new WaitForSeconds(delay);

        // Pos length is read from whichever MovePlayer the scene lookup returns.
        if(Index < FindObjectOfType<MovePlayer>().Pos.Length)
        {
            GameManager._gameManager.CanFire = false;
            // Move
            if(GameManager._gameManager.CurrentStep > 0)
            {
                Index++;

            }
            LeanTween.move(gameObject, Pos[Index].position, 1f);
            // Each wait matches the one-second tween, so the next move starts only after the
            // previous one ends.
            yield return new WaitForSeconds(1);
            Index++;
            LeanTween.move(gameObject, Pos[Index].position, 1f);
            yield return new WaitForSeconds(1f);
            FindObjectOfType<LevelScript>().ReachedNext = true;
            GetComponent<PlayerController>().IsMoving = false;
            GameManager._gameManager.CurrentStep++;
            tank.GetComponent<Animator>().enabled = true;
        }
    }
    private void LateUpdate()
    {
        if(GetComponent<PlayerController>().IsMoving && !FindObjectOfType<GameManager>().CanFire)
        {
            // Children 1 through 4 each turn -5 degrees about their own X axis every frame.
            for (int x = 1; x < 5; x++)
            tank.GetChild(x).Rotate(-5f, 0f, 0f, Space.Self);
            Quaternion _lookRotation = Quaternion.LookRotation((Pos[Index].position - transform.position));

            // Slerp by deltaTime times damping eases the heading toward Pos[Index] instead of
            // snapping to it.
            transform.rotation = Quaternion.Slerp(transform.rotation, _lookRotation, Time.deltaTime * damping);
        }
        
    }
}
