/*
 * Grows the object to 1.5 times its scale over 0.5 s, fades each mesh in meshesh out over 0.3 s,
 * then destroys the object after 0.5 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TreasureEffect : MonoBehaviour {
    public GameObject[] meshesh;
	// Use this for initialization
	IEnumerator Start () {

        LeanTween.scale(gameObject,transform.localScale * 1.5f, 0.5f) ;

        foreach (GameObject child in meshesh) {
            LeanTween.alpha(child, 0 , 0.3f);
        } 
        
        yield return new WaitForSeconds(0.5f);

       Destroy( gameObject);


    }
}
