/*
 * Registers the no-ads and first tank products with IAPManager and stores owned products as
 * PlayerPrefs flags keyed by product ID, where 1 means owned.
 */
using System.Collections.Generic;
using CommonCode;
using UnityEngine;
using UnityEngine.Purchasing;

public class GameIAPManager : MonoBehaviour
{
    public static GameIAPManager Instance;
    static GameIAPManager()
    {
        GameObject container = new GameObject("GameIAPManager");
        DontDestroyOnLoad(container);
        Instance = container.AddComponent<GameIAPManager>();
    }

    public class IDs
    {
        public const string NoAds = "com.fire.balls.shooter.noads";
        public const string TankPre = "com.fire.balls.shooter.tank";
    }

    public void Init()
    {
        Dictionary<string, ProductType> products = new Dictionary<string, ProductType>();
        products.Add(IDs.NoAds, ProductType.NonConsumable);
        // TankPre plus 1 gives the first tank's ID; IsTankValid builds its keys the same way.
        products.Add(IDs.TankPre+1, ProductType.NonConsumable);
        
        IAPManager.Instance.init(products,ConfigAfterRestore);
    }

    void ConfigAfterRestore(string id)
    {
        // Records restored or replayed purchases only for the no-ads ID and tank IDs 1 to 3; any
        // other ID is ignored.
        switch (id)
        {
            case IDs.NoAds:
                SetIAPStatus(id);
                break;
            case "com.fire.balls.shooter.tank1":
                SetIAPStatus(id);
                break;
            case "com.fire.balls.shooter.tank2":
                SetIAPStatus(id);
                break;
            case "com.fire.balls.shooter.tank3":
                SetIAPStatus(id);
                break;
        }
    }

    public bool IsNoAdsValid()
    {
        return PlayerPrefs.GetInt(IDs.NoAds, 0) == 1;
    }

    public bool IsTankValid(int tankId)
    {
        // Example: tankId 2 reads the key TankPre followed by 2, which defaults to 0, meaning not
        // owned.
        return PlayerPrefs.GetInt(IDs.TankPre+tankId, 0) == 1;
    }
    
    public void SetIAPStatus(string id)
    {
        PlayerPrefs.SetInt(id,1);
    }
}
