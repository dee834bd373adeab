/*
 * Drives the in-level interface: the opening upgrade panel, the coin display, a timed coin buff,
 * the level complete, fail and recover panels, the big-bullet button and the health bar. Start and
 * Update read and write the shared LevelParam.instance, which survives scene loads and carries the
 * level index, coin total, buff time and tank choice between scenes. When a level fails,
 * OnLevelFail leads to either a five-second recover countdown or the fail panel. Rewarded videos
 * or a no-ads purchase can unlock the recovery, the buff or a coin multiplier. The panel methods
 * set currentPanel before HideCoinButton, CalculateCoin or CollectCoin read it.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

#pragma warning disable 0162
public class InGameUI : MonoBehaviour
{
    public GameObject HUDUI;
    public GameObject GameComplete;
    public GameObject LevelFail;
    public GameObject LevelRecover;
    public Sprite[] bulletImage;
    public Text coin;
    public GameObject UpgradeUI;
    public GameObject coinBuffUI;

    public bool coinBuffIsOn;

    private Text timeText;
    public GameObject buffConfirmUI;
    GameObject currentPanel;

    public GameObject bulletButton;

    public Transform steps;
    public Text levelText;
    /// <summary>
    /// Static, so it survives scene reloads. Recover lowers it, and Next and Restart set it back to
    /// 1, so each attempt at a level allows one recovery.
    /// </summary>
    static int recoverCount = 1;
    /// <summary>
    /// Multipliers handed out in this order by the first four coin videos ever watched, counted
    /// through PlayerPrefs, before GetTimes switches to weighted random picks.
    /// </summary>
    int[] times = { 2, 3, 1, 5 };
    int countTimes = 0;
    public Text timeDown;
    public Image imageDown;
    /// <summary>
    /// While true, Update runs the recover countdown down from the 5 seconds set in
    /// ShowLevelRecover.
    /// </summary>
    private bool recoverDown = false;
    private float recoverDownTime = 0;

    public GameObject[] bulletEffect;
    public Text downTime;
    public GameObject tankStore;
    public Image[] ads;

    /// <summary>
    /// Resets panel visibility each time the object is enabled, so the HUD starts shown and both
    /// result panels start hidden.
    /// </summary>
    void OnEnable()
    {
        HUDUI.SetActive(true);
        GameComplete.SetActive(false);
        LevelFail.SetActive(false);
    }

    private void Start()
    {
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Level" + LevelParam.instance.levelIndex);
        UpgradeUI.SetActive(true);
        if (GameIAPManager.Instance.IsNoAdsValid())
        {
            DeleteAllAD();
        }
        InitCoinBuff();
        SetLevelText();

        // Turns on one step marker per tower. The steps transform needs at least as many children
        // as the level has towers.
        for (int i = 0; i < FindObjectOfType<LevelScript>().Towers.Length; i++)
        {
            steps.GetChild(i).gameObject.SetActive(true);
        }
        ShowCoin(LevelParam.instance.totalCoin);
    }

    private void InitCoinBuff()
    {
        timeText = coinBuffUI.transform.GetChild(1).GetComponentInChildren<Text>();
        SetCoinBuffUI();
    }

    /// <summary>
    /// Picks one of three states. With buff time left it shows the timer (child 1). With no buff
    /// but a rewarded video ready it shows the offer (child 0). Otherwise it hides the whole buff
    /// UI and leaves coinBuffIsOn as it was.
    /// </summary>
    private void SetCoinBuffUI()
    {
        if (LevelParam.instance.coinBuffTime > 0)
        {
            coinBuffIsOn = true;
            SetTimeText(LevelParam.instance.coinBuffTime);
            coinBuffUI.transform.GetChild(0).gameObject.SetActive(false);
            coinBuffUI.transform.GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            if (CommonCode.AdsManager.instance.isRewardedVideoValid(AdsID.AdmobRewardVideoID))
            {
                coinBuffIsOn = false;
                coinBuffUI.transform.GetChild(0).gameObject.SetActive(true);
                coinBuffUI.transform.GetChild(1).gameObject.SetActive(false);
            }
            else
            {
                coinBuffUI.SetActive(false);
            }
        }
    }

    private void SetTimeText(float coinBuffTime)
    {
        // Rounding up keeps the display at 00:00:01 until the time is actually used up. For
        // example, 3725.4 seconds becomes 3726 and shows 01:02:06.
        int countTime = Mathf.CeilToInt(coinBuffTime);
        if (countTime <= 0)
        {
            coinBuffUI.SetActive(false);
            coinBuffIsOn = false;
            return;
        }
        timeText.text = string.Format("{0:d2}:{1:d2}:{2:d2}", countTime / 3600, countTime % 3600 / 60, countTime % 3600 % 60);
        if (countTime <= 10)
        {
            timeText.color = Color.red;
        }
    }


    /// <summary>
    /// With no-ads bought, the confirm dialog skips the video and goes straight to its Collect
    /// button. Otherwise HandleBuffVideoAds reveals Collect after a watched video.
    /// </summary>
    public void CoinBuffVideo()
    {  
        buffConfirmUI.SetActive(true);
        if (GameIAPManager.Instance.IsNoAdsValid())
        {
            ShowCollectButton();
        }
    }

    public void StartCoinBuff()
    {
        // 7200 seconds gives a two-hour buff, shown as 02:00:00.
        LevelParam.instance.coinBuffTime = 7200;
        SetCoinBuffUI();
        buffConfirmUI.SetActive(false);
    }

    public void ExitConfirmUI()
    {
        buffConfirmUI.SetActive(false);
    }

    private void ShowCollectButton()
    {
        buffConfirmUI.transform.Find("Exit").gameObject.SetActive(false);
        buffConfirmUI.transform.Find("Watch").gameObject.SetActive(false);
        buffConfirmUI.transform.Find("Collect").gameObject.SetActive(true);
    }

    void SetLevelText()
    {
        levelText.gameObject.SetActive(true);
        levelText.text = "LEVEL " + LevelParam.instance.levelIndex;
    }

    private void Update()
    {
        // While the upgrade panel is open, the first click or tap that lands outside any UI
        // element starts closing it.
        if (UpgradeUI.activeSelf)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (!InputHelper.IsPointerOverUI())
                {
                    StartCoroutine(HideUpgrade());
                }
            }
        }
        // The buff counts down in real frame time. SetTimeText hides the buff UI and clears the
        // flag once it reaches zero.
        if (coinBuffIsOn)
        {
            LevelParam.instance.coinBuffTime -= Time.deltaTime;
            SetTimeText(LevelParam.instance.coinBuffTime);
        }

        if (LevelParam.instance.coinBuffTime > 0)
        {
            // Saves the current time and the remaining buff to PlayerPrefs every frame while buff
            // time remains.
            SetTime();
        }

        if (recoverDown)
        {
            timeDown.text = Mathf.CeilToInt(recoverDownTime).ToString();
            // Fill runs from 1 down to 0 across the 5-second window.
            imageDown.fillAmount = recoverDownTime / 5f;
            recoverDownTime -= Time.deltaTime;
            if (recoverDownTime <= 0)
            {
                ShowLevelFail();
            }
        }
    }
    /// <summary>
    /// Hides the pre-level widgets and shows the health bar. It then waits 0.5 seconds so the
    /// UiUpgrade animation can play before the panel is switched off.
    /// </summary>
    IEnumerator HideUpgrade()
    {
        if (!coinBuffIsOn)
        {
            coinBuffUI.SetActive(false);
        }
        HUDUI.transform.Find("TipText").gameObject.SetActive(false);
        HUDUI.transform.Find("TankStore").gameObject.SetActive(false);
        bloodBar.SetActive(true);
        levelText.gameObject.SetActive(false);
        UpgradeUI.GetComponent<Animator>().Play("UiUpgrade");
        yield return new WaitForSeconds(0.5f);
        UpgradeUI.SetActive(false);
    }

    private void OnDisable()
    {
    }

    private static void HandleAds()
    {
        GameAdsController.Instance.OnGameFinish();
    }

    public void HandleRecoverVideoAds()
    {  
        // The countdown is paused while the ad plays. RecoverFail resumes it, also when no video
        // is ready, and Recover leaves it off.
        recoverDown = false;
        if (GameIAPManager.Instance.IsNoAdsValid())
        {
            Recover();
        }
        else
        {
            if (CommonCode.AdsManager.instance.isRewardedVideoValid(AdsID.AdmobRewardVideoID))
            {
                CommonCode.AdsManager.instance.rewardedVideo(AdsID.AdmobRewardVideoID, Recover, RecoverFail);
            }   
            else
            {
                RecoverFail();
            }
        }
    }

    /// <summary>
    /// Without a ready video nothing happens, and the confirm dialog keeps its Watch button.
    /// </summary>
    public void HandleBuffVideoAds()
    {
        if (CommonCode.AdsManager.instance.isRewardedVideoValid(AdsID.AdmobRewardVideoID))
        {
            CommonCode.AdsManager.instance.rewardedVideo(AdsID.AdmobRewardVideoID, ShowCollectButton, null);
        }
    }

    public void HandleCoinVideoAds()
    {
        if (CommonCode.AdsManager.instance.isRewardedVideoValid(AdsID.AdmobRewardVideoID))
        {
            CommonCode.AdsManager.instance.rewardedVideo(AdsID.AdmobRewardVideoID, CalculateCoin, null);
        } 
    }

    /// <summary>
    /// Runs as the reward callback of HandleCoinVideoAds. It swaps the result panel's Watch and
    /// HandleButton for Collect, relabels the coin caption and applies a multiplier from GetTimes.
    /// </summary>
    private void CalculateCoin()
    {
        currentPanel.transform.GetChild(0).Find("HandleButton").gameObject.SetActive(false);
        currentPanel.transform.GetChild(0).Find("Watch").gameObject.SetActive(false);
        currentPanel.transform.GetChild(0).Find("Collect").gameObject.SetActive(true);
        currentPanel.transform.GetChild(0).Find("CoinBG").GetChild(0).GetComponent<Text>().text = "Congratulation";
        currentPanel.transform.GetChild(0).Find("CoinBG").GetChild(0).GetComponent<Text>().color = Color.yellow;
        ShowText(currentPanel.transform.GetChild(0).Find("CoinBG").GetChild(1).GetComponent<Text>(), GetTimes());
    }

    /// <summary>
    /// The first four calls return 2, 3, 1 and 5, advancing the stored counter. After that,
    /// Random.Range(1, 101) yields 1 to 100. That gives 1 with 50% chance, 2 with 30%, 3 with 12%,
    /// 4 with 6% and 5 with 2%.
    /// </summary>
    private int GetTimes()
    {
        countTimes = PlayerPrefs.GetInt("CoinCountTimes", 0);
        if (countTimes < 4)
        {
            PlayerPrefs.SetInt("CoinCountTimes", countTimes + 1);
            return times[countTimes];
        }
        int random = Random.Range(1, 101);
        if (random <= 50)
        {
            return 1;
        }
        else if (random <= 80)
        {
            return 2;

        }
        else if (random <= 92)
        {
            return 3;
        }
        else if (random <= 98)
        {
            return 4;
        }
        else
        {
            return 5;
        }
    }

    /// <summary>
    /// The coin figure is written before currentCoin is multiplied, so it shows the pre-bonus
    /// amount. The string named head is passed as the tail argument. With 300 coins and times 3,
    /// sibling 2 reads "3", sibling 3 reads "300 X", and currentCoin becomes 900.
    /// </summary>
    private void ShowText(Text text, int times)
    {
        string head = " X";
        text.gameObject.SetActive(false);
        text.transform.parent.GetChild(2).GetComponent<Text>().text = times.ToString();
        text.transform.parent.GetChild(2).gameObject.SetActive(true);
        text.transform.parent.GetChild(3).GetComponent<Text>().gameObject.SetActive(true);
        ShowCoin(text.transform.parent.GetChild(3).GetComponent<Text>(), GameManager._gameManager.currentCoin, head);
        GameManager._gameManager.currentCoin = GameManager._gameManager.currentCoin * times;
    }

    public void CollectCoin()
    {
        LevelParam.instance.totalCoin += GameManager._gameManager.currentCoin;
        // Caps the saved total at 999,999,999.
        if (LevelParam.instance.totalCoin >= 999999999)
        {
            LevelParam.instance.totalCoin = 999999999;
        }
        PlayerPrefs.SetInt(GameDataManager.TotalCoin, LevelParam.instance.totalCoin);
        ShowCoin(LevelParam.instance.totalCoin);
        // The follow-up action depends on the panel name. LevelComplete moves on to the next level
        // and LevelFail replays the current one.
        if ((currentPanel.name).Contains("LevelComplete"))
        {
            Next();
        }
        else if((currentPanel.name).Contains("LevelFail"))
        {
            Restart();
        }
        
    }
    public void ongamecomplete()
    {
        // Must be set before HideCoinButton, which looks up its Watch and CoinBG children, and
        // before CollectCoin decides where to go next.
        currentPanel = GameComplete;
        HideCoinButton();

        downTime.gameObject.SetActive(false);
        GameComplete.SetActive(true);
        HUDUI.SetActive(false);
        // Stores 1 under the active scene's name to mark that scene as completed.
        PlayerPrefs.SetInt(SceneManager.GetActiveScene().name, 1);
        // The next-level value is saved only while the current index is below the number of
        // entries in levelData.
        if (LevelParam.instance.levelIndex < GameDataManager.instance.levelData.Count)
        {
            PlayerPrefs.SetInt(GameDataManager.NewLevel, LevelParam.instance.levelIndex + 1);
        }
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Level" + LevelParam.instance.levelIndex);
        HandleAds();
        // The rating panel appears when the saved next-level value equals 3, once.
        if (PlayerPrefs.GetInt(GameDataManager.NewLevel, 1) == 3 && GameRatingPanel.Instance.NeedShowRatingPanel())
        {
            GameRatingPanel.Instance.ShowPanel();
        }
        if (GameEvents.OnGameComplete != null)
        {
            GameEvents.OnGameComplete(this, System.EventArgs.Empty);
        }
    }
    /// <summary>
    /// Offers a recovery only if one is left this attempt and either no-ads is owned or a rewarded
    /// video is ready. Otherwise it goes straight to the fail panel.
    /// </summary>
    public void OnLevelFail()
    {
        FindObjectOfType<LevelScript>().bossLevel = false;
        downTime.gameObject.SetActive(false);
        GameManager._gameManager.adnum++;

        if (recoverCount >= 1)
        {
            if (GameIAPManager.Instance.IsNoAdsValid() || CommonCode.AdsManager.instance.isRewardedVideoValid(AdsID.AdmobRewardVideoID))
            {
                // Invoke calls the method by its name string after 0.5 seconds, so renaming
                // ShowLevelRecover or ShowLevelFail silently breaks this call.
                Invoke("ShowLevelRecover", 0.5f);
            }
            else
            {
                Invoke("ShowLevelFail", 0.5f);
            }
        }
        else
        {
            Invoke("ShowLevelFail", 0.5f);
        }
    }

    private void ShowLevelRecover()
    {
        HUDUI.SetActive(false);
        LevelRecover.SetActive(true);
        // With no-ads owned, the button's ad icon is hidden and its label is changed to
        // "Continue".
        if (GameIAPManager.Instance.IsNoAdsValid())
        {
            LevelRecover.transform.GetChild(0).GetChild(1).GetChild(0).gameObject.SetActive(false);
            LevelRecover.transform.GetChild(0).GetChild(1).GetChild(1).GetComponent<Text>().text = "Continue";
        }
        recoverDown = true;
        recoverDownTime = 5;
    }

    /// <summary>
    /// Clears the recover countdown, so it can't fire again after the panel is shown. It is reached
    /// from OnLevelFail or from the countdown expiring in Update.
    /// </summary>
    public void ShowLevelFail()
    { 
        currentPanel = LevelFail;
        HideCoinButton();
        ShowBuyTankButton();
        recoverDownTime = 0;
        recoverDown = false; 
        HUDUI.SetActive(false);
        LevelRecover.SetActive(false);
        LevelFail.SetActive(true); 
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Fail, "Level" + LevelParam.instance.levelIndex);
        HandleAds();
    }

    /// <summary>
    /// Hides the coin-video offer when no coins were earned or no rewarded video is ready.
    /// Otherwise it labels Watch with the amount, e.g. 300 coins shows "         300 X ?".
    /// </summary>
    private void HideCoinButton()
    {
        GameObject watch = currentPanel.transform.GetChild(0).Find("Watch").gameObject;
        GameObject coin = currentPanel.transform.GetChild(0).Find("CoinBG").gameObject;
        if (GameManager._gameManager.currentCoin <= 0 || !CommonCode.AdsManager.instance.isRewardedVideoValid(AdsID.AdmobRewardVideoID))
        {
            watch.SetActive(false);
            coin.SetActive(false);
        }
        else
        {
            ShowCoin(watch.transform.GetChild(1).GetComponent<Text>(), GameManager._gameManager.currentCoin, " X ?","         ");
        }
    }

    #region recover
    /// <summary>
    /// Only restarts the countdown. Update then runs out the remaining time and shows the fail
    /// panel.
    /// </summary>
    private void RecoverFail()
    {
        recoverDown = true;
    }

    /// <summary>
    /// Resumes play: it clears the fail flags, resets the big-bullet button to its uncharged state,
    /// refills the player's timefirfire to maxTime and uses up this attempt's recovery.
    /// </summary>
    private void Recover()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Recover level" + LevelParam.instance.levelIndex);
        GameManager._gameManager.levelFail = false;
        GameManager._gameManager.GameStarted = true;
        HUDUI.SetActive(true);
        LevelRecover.SetActive(false);
        LevelFail.SetActive(false);
        SetBulletImage(1);
        FindObjectOfType<PlayerController>().timefirfire = FindObjectOfType<PlayerController>().maxTime;
        recoverCount--;
    }
    #endregion

    #region next level

    public void Next()
    {
        recoverCount = 1;
        int index = LevelParam.instance.levelIndex;
        // levelIndex is incremented first and then used to look up a scene number. For example, at
        // index 2 it becomes 3 and loads "Level" + levelData[3]. Once the index reaches
        // levelData.Count, it sets LodeMode to 1 and returns to the menu.
        if (index < GameDataManager.instance.levelData.Count)
        {
            index = GameDataManager.instance.levelData[++LevelParam.instance.levelIndex];
            SceneManager.LoadScene("Level" + index);
        }
        else
        {
            PlayerPrefs.SetInt(GameDataManager.LodeMode, 1);
            SceneManager.LoadScene("Menu");
        }
    }
    #endregion

    #region restart

    public void Restart()
    {
        recoverCount = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    #endregion

    public void Home()
    {
        // Sets LodeMode to 0 here. Next sets it to 1 when the last level is finished.
        PlayerPrefs.SetInt(GameDataManager.LodeMode, 0);
        SceneManager.LoadScene("Menu");
    }

    /// <summary>
    /// Index 0 is the ready state: the overlay on the bullet button is hidden and the current
    /// tank's effect is shown. Any other index hides the effect and shows the overlay with zero
    /// fill. bulletEffect is indexed by tankIndex, so it needs an entry per tank.
    /// </summary>
    public void SetBulletImage(int index)
    {
        if (index == 0)
        {
            bulletButton.transform.GetChild(1).gameObject.SetActive(false);
            bulletEffect[LevelParam.instance.tankIndex].SetActive(true);
        }
        else
        {
            bulletEffect[LevelParam.instance.tankIndex].SetActive(false);
            bulletButton.transform.GetChild(1).gameObject.SetActive(true);
            bulletButton.transform.GetChild(1).GetComponent<Image>().fillAmount = 0;
        }
    }

    public void OnBulletButtonDown()
    {
        // Fires only when firing is allowed, the device has no more than one touch, and the
        // overlay fill has reached 1. In this file that fill is only ever reset to 0.
        if (GameManager._gameManager.CanFire && !InputHelper.InputButton() && bulletButton.transform.GetChild(1).GetComponent<Image>().fillAmount >= 1)
        {
            SetBulletImage(1);
            FindObjectOfType<PlayerController>().FireBigBullet();
        }
    }

    public void ShowCoin(float num)
    {
        ShowCoin(coin, num);
    }

    /// <summary>
    /// Abbreviates amounts of 1000 and more with K and fewer decimals as the amount grows. 123456
    /// shows 123K, 12345 shows 12.3K, 1234 shows 1.23K and 999 shows 999.
    /// </summary>
    private void ShowCoin(Text text, float num, string tail = "",string head="")
    {
        if (num >= 100000)
        {
            text.text = head + (num / 1000).ToString("f0") + "K" + tail;
        }
        else if (num >= 10000)
        {
            text.text = head + (num / 1000).ToString("f1") + "K" + tail;
        }
        else if (num >= 1000)
        {
            text.text = head + (num / 1000).ToString("f2") + "K" + tail;
        }
        else
        {
            text.text = head + num.ToString() + tail;
        }
    }

    public void ShowDownTime(float time)
    {
        downTime.gameObject.SetActive(true);
        // Counts down from a 60-second limit, rounding up. For example, time 45.3 gives 15 and
        // shows "0:15", turning red at 10 seconds or less.
        float countdown = Mathf.CeilToInt(60 - time);
        downTime.text = string.Format("{0:d1}:{1:d2}", (int)(countdown / 60), (int)(countdown % 60));
        if (countdown <= 10f)
        {
            downTime.color = Color.red;
        }
    }

    public GameObject bloodBar;

    /// <summary>
    /// Switches the bar from the first pair of child images to the second pair.
    /// </summary>
    public void SetBloodBarImage()
    {
        bloodBar.transform.GetChild(0).gameObject.SetActive(false);
        bloodBar.transform.GetChild(1).gameObject.SetActive(false);
        bloodBar.transform.GetChild(2).gameObject.SetActive(true);
        bloodBar.transform.GetChild(3).gameObject.SetActive(true);
    }

    /// <summary>
    /// Writes the same fraction to both fill images, so whichever pair SetBloodBarImage has shown
    /// stays current. For example, 3 of 4 gives 0.75.
    /// </summary>
    public void ShowBloodBar(int showNum,int totalNum)
    {
        bloodBar.transform.GetChild(1).GetComponent<Image>().fillAmount = showNum * 1f / totalNum;
        bloodBar.transform.GetChild(3).GetComponent<Image>().fillAmount = showNum * 1f / totalNum;
    }

    public void ShowTankStore()
    {
        tankStore.SetActive(true);
    }

    public void ExitTankStore()
    {
        tankStore.SetActive(false);
    }

    /// <summary>
    /// For each ad icon, it strips spaces and carriage returns from the first Text under the icon's
    /// parent, then hides the icon. This tidies labels that had space left for the icon.
    /// </summary>
    public void DeleteAllAD()
    {
        for(int i = 0; i < ads.Length; i++)
        {
            string s = ads[i].transform.parent.GetComponentInChildren<Text>().text;
            ads[i].transform.parent.GetComponentInChildren<Text>().text = s.Replace(" ", string.Empty);
            ads[i].transform.parent.GetComponentInChildren<Text>().text = ads[i].transform.parent.GetComponentInChildren<Text>().text.Replace("\r", string.Empty);
            ads[i].gameObject.SetActive(false);
        }
    }

    private void SetTime()
    {
        // Saving the time along with the remaining buff allows the buff to be worked out after the
        // game is closed.
        PlayerPrefs.SetString(GameDataManager.QuitGameTime, TimeHelper.GetTimeNow().ToString());
        PlayerPrefs.SetFloat(GameDataManager.CoinBuffTime, LevelParam.instance.coinBuffTime);
    }

    public void BuyTank()
    {
        CommonCode.IAPManager.Instance.iap("com.fire.balls.shooter.tank1", BuyTankSuccess, null);
    }

    /// <summary>
    /// Selects tank 1, saves that choice in PlayerPrefs, records the purchase and shows the success
    /// tip on the fail panel.
    /// </summary>
    private void BuyTankSuccess()
    {
        Debug.Log("Buy Tank Success");
        LevelParam.instance.tankIndex = 1;
        PlayerPrefs.SetInt(GameDataManager.TankIndex, LevelParam.instance.tankIndex);
        GameIAPManager.Instance.SetIAPStatus("com.fire.balls.shooter.tank1");
        ShowSuccessTip();
    }

    private void ShowSuccessTip()
    {
        LevelFail.transform.GetChild(0).Find("Tip").gameObject.SetActive(true);
    }

    /// <summary>
    /// Refreshes only the BuyTank button, leaving TankBG as it was when the panel opened.
    /// </summary>
    public void CloseSuccessTip()
    {
        LevelFail.transform.GetChild(0).Find("Tip").gameObject.SetActive(false);
        ShowBuyTankButton(false);
    }

    /// <summary>
    /// Both widgets are shown only while tank 1 is not owned. With start false, TankBG is left
    /// alone.
    /// </summary>
    private void ShowBuyTankButton(bool start = true)
    {
        bool show = !GameIAPManager.Instance.IsTankValid(1);
        LevelFail.transform.GetChild(0).Find("BuyTank").gameObject.SetActive(show);
        if (start)
        {
            LevelFail.transform.GetChild(0).Find("TankBG").gameObject.SetActive(show);
        }
    }
}

namespace Common
{
    public class InputHelper
    {
        /// <summary>
        /// In the editor it checks the mouse. On a device it checks only the first touch and
        /// returns false when there is no touch.
        /// </summary>
        public static bool IsPointerOverUI()
        {
            if (Application.isEditor)
            {
                return UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject();
            }
            else
            {
                if (Input.touchCount > 0)
                {
                    return UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
                }
                return false;
            }
        }

        /// <summary>
        /// On a device this reports true when more than one finger is down, which blocks the
        /// big-bullet fire. In the editor it is always false.
        /// </summary>
        public static bool InputButton()
        {
            if (Application.isEditor)
            {
                return false;
            }
            else
            {
                return Input.touchCount > 1;
            }
        }
    }

    /// <summary>
    /// Plain class with one static instance, so its values stay in memory across scene loads,
    /// unlike the MonoBehaviours that read it.
    /// </summary>
    public class LevelParam
    {
        public int levelIndex;

        public static LevelParam instance = new LevelParam();

        public int totalCoin;

        public int[] currentGrade;

        public float coinBuffTime;

        public int tankIndex;
    }
}
