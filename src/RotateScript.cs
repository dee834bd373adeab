/*
 * Rotates the object every frame in the mode chosen by Type. JustRotation and RandomSpeed spin at
 * Speed degrees per second on each axis, and RandomSpeed replaces Speed with a random Y-only value
 * every repeatRate seconds. RotateAndStop applies the same spin only while Rot is true, and Stop
 * and Play flip Rot back and forth through Invoke with random delays. SineRoation instead sets the
 * local angles to the start angles plus a sine-wave offset.
 */
using UnityEngine;

public class RotateScript : MonoBehaviour
{

    public RoataionType Type;
    public Vector3 Speed;
    [Range(0, 10)]
    [Header ("RotateAndStop")]
    public float maxStopTime, minStopTime, maxStartTime, minStartTime;
    [Header("SineRoation")]
    public Vector3 RotationFrequency;
    Vector3 FinalRotation, StartRotation;
    private float timeCount;
    [Range(0, 360)]
    [Header("RandomSpeed")]
    public float maxSpeed;
    [Range(0, 360)]
    public float minSpeed;
    public float repeatRate;
    bool Rot;

    void Start() {
        StartRotation = transform.localEulerAngles;
        timeCount = 0;
        switch (Type)
        {
            case RoataionType.RotateAndStop:
                 Rot = true;
                 // The object spins first for a random time between minStartTime and maxStartTime,
                 // after which Stop and Play keep rescheduling each other.
                 Invoke("Stop", Random.Range(minStartTime, maxStartTime));
                break;
            case RoataionType.RandomSpeed:
                // The first Rand runs after one second, so until then Speed keeps its inspector
                // value.
                InvokeRepeating ("Rand", 1, repeatRate );
                break;
        }
    }

    void Rand() {
        Speed = new Vector3(0, Random.Range(minSpeed, maxSpeed), 0);
    }

    // Update is called once per frame
    void Update()
    {
        switch (Type)
        {
            case RoataionType.JustRotation:
                transform.Rotate(Time.deltaTime * Speed.x, Time.deltaTime * Speed.y, Time.deltaTime * Speed.z);
                break;
            case RoataionType.RotateAndStop:
                if (Rot == true) {
                    transform.Rotate(Time.deltaTime * Speed.x, Time.deltaTime * Speed.y, Time.deltaTime * Speed.z);
                }               
                break;
            case RoataionType.SineRoation:
                // Here Speed is the amplitude: with StartRotation.x 10, Speed.x 30 and
                // RotationFrequency.x 2, x swings between -20 and 40 degrees and repeats every π
                // seconds.
                FinalRotation.x = StartRotation.x + Mathf.Sin(timeCount * RotationFrequency.x) * Speed.x;
                FinalRotation.y = StartRotation.y + Mathf.Sin(timeCount * RotationFrequency.y) * Speed.y;
                FinalRotation.z = StartRotation.z + Mathf.Sin(timeCount * RotationFrequency.z) * Speed.z;

                transform.localEulerAngles = new Vector3(FinalRotation.x, FinalRotation.y, FinalRotation.z);

                timeCount = timeCount + Time.deltaTime;
                break;
            case RoataionType.RandomSpeed:
                transform.Rotate(Time.deltaTime * Speed.x, Time.deltaTime * Speed.y, Time.deltaTime * Speed.z); 
                break; 
        }       
    }

    void Stop() {
        Rot = false;
        Invoke("Play", Random.Range(minStopTime, maxStopTime));
    }

    void Play() {
        Rot = true;
        Invoke("Stop", Random.Range(minStartTime, maxStartTime));
    }
}
