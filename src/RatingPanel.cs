/*
 * Star rating dialog. The OK button opens the store URL only for a five-star grade, then reports
 * the grade and leaves hiding the panel to its callback. The close button reports and then hides
 * the panel itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class RatingPanel : MonoBehaviour
{
    public Button OKBtn;
    public Button CloseBtn;

    public StarChanging StarChanging;
    public static string URL;
    public Action<int> OnRatingOKBtnClick;
    public Action OnRatingCloseBtnClick;

    public void OnCloseClick()
    {
        if (OnRatingCloseBtnClick!=null)
        {
            OnRatingCloseBtnClick();
        }
        gameObject.SetActive(false);
    }

    public void OnOKClick()
    {
        if (StarChanging.Grade == 5) {
            Application.OpenURL(URL);
        }
        if (OnRatingOKBtnClick!=null)
        {
            OnRatingOKBtnClick(StarChanging.Grade);
        }
    }
}
