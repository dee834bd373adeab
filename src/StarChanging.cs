using UnityEngine;
using UnityEngine.UI;

public class StarChanging : MonoBehaviour
{
    public GameObject[] Stars;
    public Button OKBtn;
    [HideInInspector]
    public int Grade;
    
    /// <summary>
    /// 当页面关闭时恢复到初始状态
    /// </summary>
    void OnDisable () {
        foreach (var item in Stars) {
            item.SetActive(false);
        }
        OKBtn.interactable = false;
    }

    /// <summary>
    /// Change页面上的星级
    /// </summary>
    /// <param name="grade">) 1-5</param>
    public void ChangeStar (int grade) {
        if (grade < 1 || grade > 5) {
            Debug.LogError("Grade Error:" + grade);
        }

        Grade = grade;

        for (int i = 0; i < 5; i++) {
            if (i < grade) {
                Stars[i].SetActive(true);
            }
            else {
                Stars[i].SetActive(false);
            }
        }
        OKBtn.interactable = true;
    }
}
