/*
 * Reads the held pointer each frame and acts on the shared GameManager flags. Nothing happens
 * while the level is complete or failed, while the pointer is up, or while it is over UI. The
 * first press-down starts the game. After that, holding drains the energy by each frame's
 * deltaTime and fires a Bullet every 1 / fireRate seconds. Each shot also charges the big-bullet
 * button. When the energy runs out, it goes through LevelScript.Fail.
 */
using Common;
using UnityEngine;

/// <summary>
/// The tank: the first press on the game area starts the level, holding it fires at fireRate shots a
/// second while the energy (timefirfire seconds) lasts, and each shot charges the big bullet.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public bool IsMoving;
    public Vector3 oriPos;
    public float fireRate;
    public float maxTime;
    public float timefirfire;
    public GameObject[] tanks;

    const float BulletSpeed = 20;
    float nextShot;

    void Awake()
    {
        ChooseTank();
    }

    void Update()
    {
        GameManager gameManager = GameManager._gameManager;
        if (gameManager.LevelComplete || gameManager.levelFail || !Input.GetMouseButton(0) || InputHelper.IsPointerOverUI())
        {
            return;
        }
        if (!gameManager.GameStarted && Input.GetMouseButtonDown(0))
        {
            gameManager.GameStarted = true;
            gameManager.CanFire = true;
        }
        if (!gameManager.GameStarted || !gameManager.CanFire)
        {
            return;
        }
        timefirfire -= Time.deltaTime;
        if (Time.time >= nextShot)
        {
            // The next shot is timed from the current shot, so a fireRate of 5 gives one bullet
            // each 0.2 s, about every sixth 1/30 s frame.
            nextShot = Time.time + 1 / fireRate;
            Fire("Bullet").GetComponent<BulletScript>().ATK = gameManager.bulletATK;
            ChargeBigBullet();
        }
        if (timefirfire <= 0)
        {
            timefirfire = 0;
            FindObjectOfType<LevelScript>().Fail();
        }
    }

    void ChargeBigBullet()
    {
        InGameUI gameUI = FindObjectOfType<InGameUI>();
        // Child 1 of the bullet button is the Fill picture, so the order of the button's children
        // matters here.
        UnityEngine.UI.Image fill = gameUI.bulletButton.transform.GetChild(1).GetComponent<UnityEngine.UI.Image>();
        if (fill.fillAmount < 1)
        {
            // Each shot adds 0.1, clamped at 1, so ten shots from empty fill it, and the bullet
            // image is then switched once.
            fill.fillAmount = Mathf.Min(1, fill.fillAmount + 0.1f);
            if (fill.fillAmount >= 1)
            {
                gameUI.SetBulletImage(0);
            }
        }
    }

    GameObject Fire(string prefab)
    {
        GameObject bullet = Instantiate(Resources.Load<GameObject>(prefab), transform.position + Vector3.up * 0.5f, transform.rotation);
        bullet.GetComponent<Rigidbody>().velocity = transform.forward * BulletSpeed;
        return bullet;
    }

    public void FireBigBullet()
    {
        // The big bullet carries five times the current attack.
        Fire("BigBullet").GetComponent<BigBulletScript>().ATK = GameManager._gameManager.bulletATK * 5;
    }

    public void ChooseTank()
    {
        for (int i = 0; i < tanks.Length; i++)
        {
            // Only the tank whose index equals tankIndex stays active; an index outside the array
            // leaves every tank hidden.
            tanks[i].SetActive(i == LevelParam.instance.tankIndex);
        }
    }
}
