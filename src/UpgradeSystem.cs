/*
 * Runs the upgrade panel for three stats: power, fire speed and energy. Their grades sit in
 * LevelParam.currentGrade[0], [1] and [2] and select rows of GameDataManager.upgradeData. Start
 * applies each grade's row to GameManager and the player controller and reads the cost of the next
 * grade. Tab clicks swap the shown content, and each upgrade method spends coins, raises a grade,
 * applies and saves it, then refreshes the cost text and affordability markers. Grade 100 is the
 * top: its cost is set to 0, which shows as "Max".
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UpgradeSystem : MonoBehaviour
{
    public Button powerBtn;
    public Button energyBtn;
    public Button speedBtn;
    public UpgradeContent powerContent;
    public UpgradeContent energyContent;
    public UpgradeContent speedContent;
    /// <summary>
    /// Cached in Start; SetAllParam and the speed and energy upgrades reach the player controller
    /// through it.
    /// </summary>
    LevelScript level;

    // Start is called before the first frame update
    void Start()
    {
        // Must be found before SetAllParam, which writes to level.playerControl.
        level = FindObjectOfType<LevelScript>();
        HideContent();
        // SetAllParam runs before SetTips because SetTips judges affordability from the
        // needCoinNum values it fills in.
        SetAllParam();
        powerContent.gameObject.SetActive(true);
        SetTips();
    }

    void SetTips()
    {
        SetVisible(powerContent, powerBtn.transform);

        SetVisible(energyContent, energyBtn.transform);

        SetVisible(speedContent, speedBtn.transform);
    }

    /// <summary>
    /// A stat counts as affordable when it is below max (cost above 0) and its cost fits in
    /// totalCoin. Then the first grandchild under both button children is shown and sprite index 0
    /// and a coloured text are used; otherwise sprite index 1 and grey text are used.
    /// </summary>
    void SetVisible(UpgradeContent content, Transform btn)
    {
        if (content.needCoinNum > 0 && content.needCoinNum <= Common.LevelParam.instance.totalCoin)
        {
            btn.GetChild(0).GetChild(0).gameObject.SetActive(true);
            btn.GetChild(1).GetChild(0).gameObject.SetActive(true);

            content.Upgrade.sprite = content.UpgradeImage[0];
            content.coin.sprite = content.CoinImage[0];

            content.UpgradeText.color = new Color(0.4f, 0.5647059f, 0.007843138f);
        }
        else
        {
            btn.GetChild(0).GetChild(0).gameObject.SetActive(false);
            btn.GetChild(1).GetChild(0).gameObject.SetActive(false);

            content.Upgrade.sprite = content.UpgradeImage[1];
            content.coin.sprite = content.CoinImage[1];

            content.UpgradeText.color = new Color(0.7176471f, 0.7176471f, 0.7176471f);
        }
    }

    /// <summary>
    /// Each stat uses three upgradeData columns of its grade row: power uses 0 for the value, 1 for
    /// the cost and 2 for the label; speed uses 3, 4 and 5; energy uses 6, 7 and 8. The cost shown
    /// is read from the next row, since it is the price of reaching grade index + 1.
    /// </summary>
    void SetAllParam()
    {
        int index = Common.LevelParam.instance.currentGrade[0];
        powerContent.levelText.text = (string)Common.GameDataManager.instance.upgradeData[index][2];
        GameManager._gameManager.bulletATK = (float)Common.GameDataManager.instance.upgradeData[index][0];
        // Grades of 100 or more have no next grade to price, so the cost becomes 0.
        if (index >= 100)
            powerContent.needCoinNum = 0;
        else
            powerContent.needCoinNum = (int)Common.GameDataManager.instance.upgradeData[index + 1][1];
        SetCoinText(powerContent.needCoinNum, powerContent.needCoin);


        index = Common.LevelParam.instance.currentGrade[1];
        speedContent.levelText.text = (string)Common.GameDataManager.instance.upgradeData[index][5];
        level.playerControl.fireRate = (float)Common.GameDataManager.instance.upgradeData[index][3];
        if (index >= 100)
            speedContent.needCoinNum = 0;
        else
            speedContent.needCoinNum = (int)Common.GameDataManager.instance.upgradeData[index + 1][4];
        SetCoinText(speedContent.needCoinNum, speedContent.needCoin);


        index = Common.LevelParam.instance.currentGrade[2];
        energyContent.levelText.text = (string)Common.GameDataManager.instance.upgradeData[index][8];
        level.playerControl.maxTime = (float)Common.GameDataManager.instance.upgradeData[index][6];
        // Fills timefirfire to the new maxTime.
        level.playerControl.timefirfire = level.playerControl.maxTime;
        if (index >= 100)
            energyContent.needCoinNum = 0;
        else
            energyContent.needCoinNum = (int)Common.GameDataManager.instance.upgradeData[index + 1][7];
        SetCoinText(energyContent.needCoinNum, energyContent.needCoin);
    }

    /// <summary>
    /// Formats a cost: 12345 gives "12.3K", 2500 gives "2.50K", 0 or less gives "Max", and 999
    /// stays "999".
    /// </summary>
    void SetCoinText(float needCoinNum, Text needCoin)
    {
        if (needCoinNum >= 10000)
        {
            needCoin.text = (needCoinNum / 1000).ToString("f1") + "K";
        }
        else if (needCoinNum >= 1000)
        {
            needCoin.text = (needCoinNum / 1000).ToString("f2") + "K";
        }
        else if (needCoinNum <= 0)
        {
            needCoin.text = "Max";
        }
        else
            needCoin.text = needCoinNum.ToString();
    }

    public void ShowContent()
    {
        HideContent();

        // Picks content by the clicked object's name; any other name leaves all three hidden,
        // since HideContent already ran.
        switch (EventSystem.current.currentSelectedGameObject.name)
        {
            case "Power":
                ShowButton(powerBtn);
                powerContent.gameObject.SetActive(true);
                break;
            case "Energy":
                ShowButton(energyBtn);
                energyContent.gameObject.SetActive(true);
                break;
            case "Speed":
                ShowButton(speedBtn);
                speedContent.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Resets all three tabs to their unselected child, then shows child 0 on this one and points
    /// targetGraphic at it so the button's colour transitions apply to the visible image.
    /// </summary>
    void ShowButton(Button btn)
    {
        HideButton();
        btn.transform.GetChild(0).gameObject.SetActive(true);
        btn.transform.GetChild(1).gameObject.SetActive(false);
        btn.targetGraphic = btn.transform.GetChild(0).GetComponent<Image>();
    }

    void HideButton()
    {
        powerBtn.transform.GetChild(0).gameObject.SetActive(false);
        powerBtn.transform.GetChild(1).gameObject.SetActive(true);
        powerBtn.targetGraphic = powerBtn.transform.GetChild(1).GetComponent<Image>();

        energyBtn.transform.GetChild(0).gameObject.SetActive(false);
        energyBtn.transform.GetChild(1).gameObject.SetActive(true);
        energyBtn.targetGraphic = energyBtn.transform.GetChild(1).GetComponent<Image>();

        speedBtn.transform.GetChild(0).gameObject.SetActive(false);
        speedBtn.transform.GetChild(1).gameObject.SetActive(true);
        speedBtn.targetGraphic = speedBtn.transform.GetChild(1).GetComponent<Image>();
    }

    void HideContent()
    {
        powerContent.gameObject.SetActive(false);
        energyContent.gameObject.SetActive(false);
        speedContent.gameObject.SetActive(false);
    }

    public void UpgradePower()
    {
        // At max grade the cost is 0, so this check passes and the grade check below does the
        // stopping.
        if (Common.LevelParam.instance.totalCoin >= powerContent.needCoinNum)
        {
            if (Common.LevelParam.instance.currentGrade[0] >= 100)
            {
                return;
            }
            if (SoundManager._soundManager)
            {
                SoundManager._soundManager.play("coins");
            }
            // The cost taken below was computed before this increment and comes from the new
            // grade's column 1. Going from grade 4 to 5 sets bulletATK from row 5, charges row 5's
            // cost, then loads row 6's cost.
            Common.LevelParam.instance.currentGrade[0]++;
            GameManager._gameManager.bulletATK = (float)Common.GameDataManager.instance.upgradeData[Common.LevelParam.instance.currentGrade[0]][0];
            powerContent.levelText.text = (string)Common.GameDataManager.instance.upgradeData[Common.LevelParam.instance.currentGrade[0]][2];

            Common.LevelParam.instance.totalCoin -= powerContent.needCoinNum;
            PlayerPrefs.SetInt(Common.GameDataManager.TotalCoin, Common.LevelParam.instance.totalCoin);
            // Saves the grade index, not the attack value, under this key.
            PlayerPrefs.SetInt(Common.GameDataManager.BulletATK, Common.LevelParam.instance.currentGrade[0]);

            FindObjectOfType<InGameUI>().ShowCoin(Common.LevelParam.instance.totalCoin);

            if (Common.LevelParam.instance.currentGrade[0] >= 100)
                powerContent.needCoinNum = 0;
            else
                powerContent.needCoinNum = (int)Common.GameDataManager.instance.upgradeData[Common.LevelParam.instance.currentGrade[0] + 1][1];

            // SetTips runs after the new cost is stored, so the markers reflect the next upgrade.
            SetTips();
            SetCoinText(powerContent.needCoinNum, powerContent.needCoin);
        }
    }

    public void UpgradeSpeed()
    {
        // Same flow as UpgradePower, using columns 3 to 5 and currentGrade[1].
        if (Common.LevelParam.instance.totalCoin >= speedContent.needCoinNum)
        {
            if (Common.LevelParam.instance.currentGrade[1] >= 100)
            {
                return;
            }
            if (SoundManager._soundManager)
            {
                SoundManager._soundManager.play("coins");
            }
            Common.LevelParam.instance.currentGrade[1]++;
            level.playerControl.fireRate = (float)Common.GameDataManager.instance.upgradeData[Common.LevelParam.instance.currentGrade[1]][3];
            speedContent.levelText.text = (string)Common.GameDataManager.instance.upgradeData[Common.LevelParam.instance.currentGrade[1]][5];

            Common.LevelParam.instance.totalCoin -= speedContent.needCoinNum;
            PlayerPrefs.SetInt(Common.GameDataManager.TotalCoin, Common.LevelParam.instance.totalCoin);
            PlayerPrefs.SetInt(Common.GameDataManager.FireRate, Common.LevelParam.instance.currentGrade[1]);

            FindObjectOfType<InGameUI>().ShowCoin(Common.LevelParam.instance.totalCoin);


            if (Common.LevelParam.instance.currentGrade[1] >= 100)
                speedContent.needCoinNum = 0;
            else
                speedContent.needCoinNum = (int)Common.GameDataManager.instance.upgradeData[Common.LevelParam.instance.currentGrade[1] + 1][4];


            SetTips();
            SetCoinText(speedContent.needCoinNum, speedContent.needCoin);
        }
    }

    public void UpgradeEnergy()
    {
        // Same flow as UpgradePower, using columns 6 to 8 and currentGrade[2]; the energy timer is
        // also refilled to the new maximum.
        if (Common.LevelParam.instance.totalCoin >= energyContent.needCoinNum)
        {
            if (Common.LevelParam.instance.currentGrade[2] >= 100)
            {
                return;
            }
            if (SoundManager._soundManager)
            {
                SoundManager._soundManager.play("coins");
            }
            Common.LevelParam.instance.currentGrade[2]++;
            level.playerControl.maxTime = (float)Common.GameDataManager.instance.upgradeData[Common.LevelParam.instance.currentGrade[2]][6];
            level.playerControl.timefirfire = level.playerControl.maxTime;
            energyContent.levelText.text = (string)Common.GameDataManager.instance.upgradeData[Common.LevelParam.instance.currentGrade[2]][8];

            Common.LevelParam.instance.totalCoin -= energyContent.needCoinNum;
            PlayerPrefs.SetInt(Common.GameDataManager.TotalCoin, Common.LevelParam.instance.totalCoin);
            // Saves the energy grade index under this key.
            PlayerPrefs.SetInt(Common.GameDataManager.TimeFire, Common.LevelParam.instance.currentGrade[2]);

            FindObjectOfType<InGameUI>().ShowCoin(Common.LevelParam.instance.totalCoin);

            if (Common.LevelParam.instance.currentGrade[2] >= 100)
                energyContent.needCoinNum = 0;
            else
                energyContent.needCoinNum = (int)Common.GameDataManager.instance.upgradeData[Common.LevelParam.instance.currentGrade[2] + 1][7];

            SetTips();
            SetCoinText(energyContent.needCoinNum, energyContent.needCoin);
        }
    }
}
