/*
 * Finds the panel's UI pieces by child position in Awake, so that other code can reach them
 * through these hidden fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeContent : MonoBehaviour
{
    [HideInInspector]
    public Text descript;
    [HideInInspector]
    public Image slider;
    [HideInInspector]
    public Text needCoin;
    [HideInInspector]
    public Image coin;
    [HideInInspector]
    public Image Upgrade;
    [HideInInspector]
    public Text UpgradeText;
    [HideInInspector]
    public int needCoinNum;
    [HideInInspector]
    public Text levelText;
    public Sprite[] UpgradeImage;
    public Sprite[] CoinImage;

    void Awake() {
        // These lookups depend on hierarchy order. Child 1 is the slider, child 2 is the Upgrade
        // image whose children 0, 1 and 2 are the label, the cost text and the coin, child 3 is
        // the description, and child 5 is the level text. Reordering the children breaks these
        // lookups.
        descript = transform.GetChild(3).GetComponent<Text>();
        slider = transform.GetChild(1).GetComponent<Image>();
        needCoin = transform.GetChild(2).GetChild(1).GetComponent<Text>();
        coin = transform.GetChild(2).GetChild(2).GetComponent<Image>();
        UpgradeText = transform.GetChild(2).GetChild(0).GetComponent<Text>();
        Upgrade = transform.GetChild(2).GetComponent<Image>();
        levelText = transform.GetChild(5).GetComponent<Text>();
    }
}
