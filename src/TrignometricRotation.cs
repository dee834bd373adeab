/*
 * Swings the local Euler angles around their start values along a sine wave driven by time since
 * level load, so objects with the same frequency stay in phase.
 */
using UnityEngine;

public class TrignometricRotation : MonoBehaviour {

    public Vector3 AngleLimit;
    public Vector3 RotationFrequency;
    Vector3 FinalRotation ,StartRotation;

    void Start() {
        StartRotation = transform.localEulerAngles;
    }


    void Update () {
        // For example, AngleLimit.x 15 with RotationFrequency.x 1 sweeps x between start-15 and
        // start+15 degrees every 2π seconds.
        FinalRotation.x = StartRotation.x + Mathf.Sin(Time.timeSinceLevelLoad * RotationFrequency.x) * AngleLimit.x;
        FinalRotation.y = StartRotation.y + Mathf.Sin(Time.timeSinceLevelLoad * RotationFrequency.y) * AngleLimit.y;
        FinalRotation.z = StartRotation.z + Mathf.Sin(Time.timeSinceLevelLoad * RotationFrequency.z) * AngleLimit.z;
        transform.localEulerAngles = new Vector3(FinalRotation.x, FinalRotation.y, FinalRotation.z);
    }
    
}
