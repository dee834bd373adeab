/*
 * Drives the tank and no-ads store panel by toggling children of the ADS, tank and tank1
 * transforms. On enable, and after a restore finishes, UpdateUI reads purchase state from
 * GameIAPManager to pick which children show. Purchase and restore requests go through
 * CommonCode.IAPManager, whose success callbacks update the same children and record status. Tank
 * choices are written to both LevelParam and PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TankStore : MonoBehaviour
{
    public Transform ADS;
    public Transform tank;
    public Transform tank1;
    public GameObject restoreTip;

    void OnEnable()
    {
        UpdateUI();
    }

    private void UpdateUI()
    {
        if (GameIAPManager.Instance.IsNoAdsValid())
        {
            ShowButton(ADS, 1, 2);
        }
        else
        {
            ShowButton(ADS, 2, 1);
        }

        // When tank 1 is owned, the shown buttons follow the selected tank; otherwise tank1 shows
        // child 2 and hides children 3 and 4.
        if (GameIAPManager.Instance.IsTankValid(1))
        {
            ShowButton(Common.LevelParam.instance.tankIndex);
        }
        else
        {
            ShowButton(tank1, 3, 4, 2);
        }
    }

    public void DeleteAD()
    {
        CommonCode.IAPManager.Instance.iap(GameIAPManager.IDs.NoAds, DeleteADSuccess, null);
    }

    void DeleteADSuccess()
    {
        Debug.Log("AD Success");
        ShowButton(ADS, 1, 2);
        GameIAPManager.Instance.SetIAPStatus(GameIAPManager.IDs.NoAds);

        FindObjectOfType<InGameUI>().DeleteAllAD();
    }

    /// <summary>
    /// Hides every listed child except the last, which it shows: ShowButton(ADS, 1, 2) hides child
    /// 1 and shows child 2. At least one index must be passed.
    /// </summary>
    void ShowButton(Transform parent, params int[] childs)
    {
        for (int i = 0; i < childs.Length - 1; i++)
        {
            parent.GetChild(childs[i]).gameObject.SetActive(false);
        }

        parent.GetChild(childs[childs.Length - 1]).gameObject.SetActive(true);
    }

    /// <summary>
    /// Only indexes 0 and 1 change anything; any other value leaves both button groups as they are.
    /// </summary>
    void ShowButton(int tankIndex)
    {
        if (tankIndex == 0)
        {
            ShowButton(tank, 1, 2);
            ShowButton(tank1, 2, 4, 3);
        }
        else if (tankIndex == 1)
        {
            ShowButton(tank, 2, 1);
            ShowButton(tank1, 2, 3, 4);
        }
    }

    public void BuyTank()
    {
        CommonCode.IAPManager.Instance.iap("com.fire.balls.shooter.tank1", BuyTankSuccess, null);
    }

    void BuyTankSuccess()
    {
        Debug.Log("Buy Tank Success");
        Common.LevelParam.instance.tankIndex = 1;
        PlayerPrefs.SetInt(Common.GameDataManager.TankIndex, Common.LevelParam.instance.tankIndex);
        ShowButton(1);

        GameIAPManager.Instance.SetIAPStatus("com.fire.balls.shooter.tank1");
    }

    public void ChooseTankIndex()
    {
        // The clicked object's name must parse as an integer, so tank buttons are named by their
        // index; int.Parse throws otherwise.
        int tankIndex = int.Parse(EventSystem.current.currentSelectedGameObject.name);

        PlayerPrefs.SetInt(Common.GameDataManager.TankIndex, tankIndex);
        Common.LevelParam.instance.tankIndex = tankIndex;
        ShowButton(tankIndex);

        FindObjectOfType<PlayerController>().ChooseTank();
    }

    public void Restore()
    {
        CommonCode.IAPManager.Instance.restore(RestoreFinish);
    }

    private void RestoreFinish()
    {
        UpdateUI();

        restoreTip.SetActive(true);
    }

    public void CloseTip()
    {
        restoreTip.SetActive(false);
    }
}
