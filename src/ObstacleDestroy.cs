/*
 * When enabled, unparents the object and swaps its materials' shaders to the game manager's. On
 * start, it disables collision, doubles its scale and fades out, then destroys itself after half a
 * second.
 */
using System.Collections;
using UnityEngine;

public class ObstacleDestroy : MonoBehaviour
{
    void OnEnable()
    {
        transform.parent = null;
        foreach (Material m in GetComponent<MeshRenderer>().materials)
        {
            m.shader = GameManager._gameManager.TochangeShader;
        }
    }

    IEnumerator Start()
    {
        GetComponent<Collider>().enabled = false;

        Vector3 scale = transform.localScale;
        LeanTween.scale(gameObject, scale * 2, 0.5f);
        LeanTween.alpha(gameObject, 0, 0.3f);

        yield return new WaitForSeconds(0.5f);
        Destroy(gameObject);
    }
}
