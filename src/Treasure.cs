/*
 * Ends the level once TreasureHealth reaches zero or below, and the Complete flag makes this
 * happen only once. GameManager is marked as won with firing stopped, the chest animator and
 * effect start, and coins are credited. Sound, saving the coin total and the completion screen
 * then follow through timed Invoke calls at 0.65, 1 and 2 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Treasure : MonoBehaviour
{
    public int TreasureHealth;
    bool Complete;
    public int DiamondToEarn;
    public GameObject effect;
    public GameObject TrunkDoor;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (!Complete && TreasureHealth <= 0)
        {
            Complete = true;
            GameManager._gameManager.LevelComplete = true;
            GameManager._gameManager.CanFire = false;
            GameManager._gameManager.GameStarted = false;
            StartAnim();
        }
    }
    void StartAnim()
    {
        // The animator on the first child stays disabled until now, so enabling it starts the
        // chest animation.
        transform.GetChild(0).GetComponent<Animator>().enabled = true;
        effect.SetActive(true);
        // Only the part of the level's coins not yet counted is added: with levelCoin 50 and
        // currentCoin 30, totalCoin grows by 20 and currentCoin becomes 50.
        Common.LevelParam.instance.totalCoin += FindObjectOfType<LevelScript>().levelCoin - GameManager._gameManager.currentCoin;
        GameManager._gameManager.currentCoin = FindObjectOfType<LevelScript>().levelCoin;

        // Invoke finds these methods by their name strings, so renaming a method breaks its call
        // without a compile error.
        Invoke("PlaySound", 0.65f);
        Invoke("SetCoin", 1f);
        Invoke("LevelComplete", 2f);
    }
    void PlaySound()
    {
        if (SoundManager._soundManager)
        {
            SoundManager._soundManager.play("ft_chest");
        }
    }
    void SetCoin()
    {
        // Caps the stored total at 999000 before saving, so a total of 999500 is saved as 999000.
        if (Common.LevelParam.instance.totalCoin >= 999000)
        {
            Common.LevelParam.instance.totalCoin = 999000;
        }
        PlayerPrefs.SetInt(Common.GameDataManager.TotalCoin, Common.LevelParam.instance.totalCoin);

        FindObjectOfType<InGameUI>().ShowCoin(Common.LevelParam.instance.totalCoin);
    }

    void LevelComplete()
    {
        FindObjectOfType<InGameUI>().ongamecomplete();
        SoundManager._soundManager.play("Win");
    }
    IEnumerator FinalAct()
    {
        FindObjectOfType<LevelScript>().ringMaterials[FindObjectOfType<LevelScript>().ringMaterials.Length - 1].material.color = Color.white;
        LeanTween.moveLocalY(gameObject, transform.localPosition.y + 10, 1);
        yield return new WaitForSeconds(1);
        LeanTween.moveLocalY(gameObject, transform.localPosition.y - 10, 0.2f).setEaseInQuad();
        yield return new WaitForSeconds(0.2f);
        transform.parent = null;
        LeanTween.rotateX(TrunkDoor, transform.localEulerAngles.x - 90, 1);

        Quaternion rotation = Quaternion.LookRotation(FindObjectOfType<PlayerController>().transform.position - transform.position);
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, 1);

        yield return new WaitForSeconds(1f);
        FindObjectOfType<LevelScript>().ConfetiEffect.SetActive(true);

        yield return new WaitForSeconds(2f);
        FindObjectOfType<InGameUI>().ongamecomplete();


        SoundManager._soundManager.play("Win");

    }
}
