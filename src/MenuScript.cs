using Common;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start, in the Menu scene: starts the store and turns the saved progress into the level to play.
/// </summary>
public class MenuScript : MonoBehaviour
{
    void Start()
    {
        if (!CommonCode.IAPManager.Instance.Initialized)
        {
            GameIAPManager.Instance.Init();
        }
        LevelParam.instance.levelIndex = PlayerPrefs.GetInt(GameDataManager.NewLevel, 1);
    }

    public void Play()
    {
        SceneManager.LoadScene("Level" + GameDataManager.instance.levelData[LevelParam.instance.levelIndex]);
    }
}
