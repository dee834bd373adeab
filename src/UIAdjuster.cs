using UnityEngine;

/// <summary>
/// Only holds references; no behaviour runs here.
/// </summary>
public class UIAdjuster : MonoBehaviour {
    public GameObject[] UIS;
    public GameObject store;
    // Use this for initialization
    void Start () {
		
	}
}
