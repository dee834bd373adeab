using UnityEngine;
using UnityEngine.UI;

public class StarChanging : MonoBehaviour
{
    public GameObject[] Stars;
    public Button OKBtn;
    [HideInInspector]
    public int Grade;
    
    /// <summary>
    /// Puts the stars back to their initial state when the panel closes.
    /// </summary>
    void OnDisable () {
        // The OK button stays disabled until a star is chosen again.
        foreach (var item in Stars) {
            item.SetActive(false);
        }
        OKBtn.interactable = false;
    }

    /// <summary>
    /// Changes the stars shown on the panel.
    /// </summary>
    /// <param name="grade">1 to 5</param>
    public void ChangeStar (int grade) {
        // An out-of-range grade is logged but still applied: above 5 lights all stars, below 1
        // lights none.
        if (grade < 1 || grade > 5) {
            Debug.LogError("Grade Error:" + grade);
        }

        Grade = grade;

        // Stars must hold at least 5 entries.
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
