using UnityEngine;

public class takeScreenShot : MonoBehaviour {

	string resolution;

	public KeyCode key = KeyCode.G;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Filenames include the resolution and a counter kept in PlayerPrefs, so captures persist
		// across sessions without overwriting.
		if (Input.GetKeyDown (key)) {
			resolution = "" + Screen.width + "X" + Screen.height;
			ScreenCapture.CaptureScreenshot (Application.productName + "_ScreenShot-" + resolution + "-"  + PlayerPrefs.GetInt ("number", 0) +".png");
			PlayerPrefs.SetInt ("number", PlayerPrefs.GetInt ("number", 0) + 1);
		}
	}
}
