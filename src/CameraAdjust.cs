using UnityEngine;

/// <summary>
/// Has no behaviour.
/// </summary>
public class CameraAdjust : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }
}
