/*
 * Persistent owner of the rating panel. It points the panel's link at the app's store page and
 * counts in PlayerPrefs how often the panel has been shown, so the panel is offered only until its
 * first showing.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GameRatingPanel : MonoBehaviour
{
    public static GameRatingPanel Instance;
    
    public RatingPanel RatingPanelRef;
    public const string KeyRatingPanelShowCount = "GameRatingPanel.RatingPanelShowCount";
    
    // Start is called before the first frame update
    void Start()
    {
        DontDestroyOnLoad(gameObject);
        Instance = this;
        
        RatingPanel.URL = "market://details?id="+Application.identifier;
        RatingPanelRef.OnRatingOKBtnClick = (stars) =>
        {
            RatingPanelRef.gameObject.SetActive(false);
        };
    }

    public bool NeedShowRatingPanel()
    {
        // A missing key reads as 0, so this is true only before the first ShowPanel on this
        // device.
        if (GetRatingPanelShowCount() <= 0)
        {
            return true;
        }
        return false;
    }
    
   public void ShowPanel()
    {
        RatingPanelRef.gameObject.SetActive(true);
        SetRatingPanelShowCount(GetRatingPanelShowCount() + 1);
    }
    
    public void SetRatingPanelShowCount( int count)
    {
        PlayerPrefs.SetInt(KeyRatingPanelShowCount,count);
    }
    
    public int GetRatingPanelShowCount()
    {
        return PlayerPrefs.GetInt(KeyRatingPanelShowCount, 0);
    }
}
