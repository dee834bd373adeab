/*
 * Persistent singleton that loads CSV tables and copies saved progress from PlayerPrefs into
 * LevelParam.instance. Awake keeps the first instance and reads the level and upgrade tables.
 * Start migrates old upgrade grades once, fills LevelParam, and then builds the boom-force tables
 * that gravity setup reads. Until Start has run, BoomForceData and LevelToBoomForce are null.
 * Inspector fields level, coin, clear, buyTank and deleteAD override saved state on each launch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    public class GameDataManager : MonoBehaviour
    {
        public static GameDataManager instance;
        public Dictionary<int, int> levelData;
        public Dictionary<int, ArrayList> upgradeData;
        const string path = "CSV/leveldata";
        const string upgradePath = "CSV/upgradedata";
        [HideInInspector]
        public ReadBoomForceTable BoomForceData;
        [HideInInspector]
        public ReadTable LevelToBoomForce;

        public static string LodeMode = "LODEMODE";
        public static string NewLevel = "NEWLEVEL";
        public static string TotalCoin = "TOTALCOIN";
        public static string BulletATK = "BULLETATK";
        public static string FireRate = "FIRERATE";
        public static string TimeFire = "TIMEFIRE";
        public static string QuitGameTime = "QUITGAMETIME";
        public static string CoinBuffTime = "COINBUFFTIME";

        public static string TankIndex = "TANKINDEX";


        public bool clear;
        public int level;
        public int coin;

        public bool buyTank;
        public bool deleteAD;

        void Awake()
        {
            // A duplicate is destroyed and stops here, so the tables and debug flags apply once.
            if (instance)
            {
                DestroyImmediate(gameObject);
                return;
            }
            else
            {
                DontDestroyOnLoad(gameObject);
                instance = this;
            }

            ReadLevelTable levelTable = new ReadLevelTable(path);
            levelData = levelTable.orderedLevelID;

            ReadUpgradeTable upgrade = new ReadUpgradeTable(upgradePath);
            upgradeData = upgrade.upgradeData;


            // A nonzero inspector level overwrites the saved NEWLEVEL on every launch.
            if (level != 0)
            {
                PlayerPrefs.SetInt(NewLevel, level);
            }

            // DeleteAll runs after the NEWLEVEL write, so clear also wipes the level that was just
            // set.
            if (clear)
            {
                PlayerPrefs.DeleteAll();
            }
        }

        // Use this for initialization
        void Start()
        {
            FixOldLevels();

            InitLevelParam();

            BoomForceData = new ReadBoomForceTable("CSV/BoomForceData");
            LevelToBoomForce = new ReadBoomForceTable("CSV/attackeffect");


        }

        void InitLevelParam()
        {
            // Index 0 holds the bullet ATK grade, 1 the fire rate grade and 2 the time fire grade,
            // and GameManager reads index 1 for gravity.
            LevelParam.instance.currentGrade = new int[3];
            // 52000000 is used only when no TOTALCOIN has been saved.
            LevelParam.instance.totalCoin = PlayerPrefs.GetInt(TotalCoin, 52000000);
            LevelParam.instance.currentGrade[0] = PlayerPrefs.GetInt(BulletATK, 0);
            LevelParam.instance.currentGrade[1] = PlayerPrefs.GetInt(FireRate, 0);
            LevelParam.instance.currentGrade[2] = PlayerPrefs.GetInt(TimeFire, 0);
            LevelParam.instance.coinBuffTime = PlayerPrefs.GetFloat(CoinBuffTime, 0);
            string lastGameTimeStr = PlayerPrefs.GetString(QuitGameTime, string.Empty);
            long lastGameTime = 0;
            if (lastGameTimeStr != string.Empty)
            {
                // long.Parse throws if the saved string is not a whole number.
                lastGameTime = long.Parse(lastGameTimeStr);
            }
            long timeNow = TimeHelper.GetTimeNow();

            // Example with a saved buff of 120, a quit time of 1000 and now at 1030: the buff
            // becomes 90. With no saved quit time, the full timeNow is subtracted.
            float secondsAway = timeNow - lastGameTime;
            LevelParam.instance.coinBuffTime -= secondsAway;
            LevelParam.instance.tankIndex = PlayerPrefs.GetInt(TankIndex, 0);

            if (buyTank)
            {
                GameIAPManager.Instance.SetIAPStatus("com.fire.balls.shooter.tank1");
            }

            if (coin != 0)
            {
                // The coin bonus changes only the in-memory total; this code does not save it.
                LevelParam.instance.totalCoin += coin;
            }
            if (deleteAD)
            {
                GameIAPManager.Instance.SetIAPStatus(GameIAPManager.IDs.NoAds);
            }
        }

        void FixOldLevels()
        {
            // The DidFixIt flag makes the migration run only once, unless clear deletes the flag.
            if (PlayerPrefs.GetInt("DidFixIt", 0) == 0)
            {
                PlayerPrefs.SetInt("DidFixIt", 1);

                int grade = PlayerPrefs.GetInt(BulletATK, 0);
                if (grade > 0)
                {
                    // Each saved grade above zero is scaled by ten, so 3 becomes 30. This runs
                    // before InitLevelParam reads the grades.
                    PlayerPrefs.SetInt(BulletATK, grade * 10);
                }

                grade = PlayerPrefs.GetInt(FireRate, 0);
                if (grade > 0)
                {
                    PlayerPrefs.SetInt(FireRate, grade * 10);
                }

                grade = PlayerPrefs.GetInt(TimeFire, 0);
                if (grade > 0)
                {
                    PlayerPrefs.SetInt(TimeFire, grade * 10);
                }
            }
        }
    }
}
