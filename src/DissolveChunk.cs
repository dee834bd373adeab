using UnityEngine;

public class DissolveChunk : MonoBehaviour
{
    Material mt;
    float counter;
    bool startDissolve;
    // Start is called before the first frame update
    void Start()
    {
        // Reading .material gives this renderer its own material copy, so each chunk dissolves
        // independently.
        mt = GetComponent<MeshRenderer>().material;
        counter = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (startDissolve)
        {
            // _Amount rises by 1 per second with no upper limit once the dissolve starts.
            counter += Time.deltaTime;
            mt.SetFloat("_Amount", counter);
        }
    }
    void OnCollisionEnter(Collision collision)
    {
        // Any object whose name contains "Floor" triggers the dissolve, and it never stops.
        if (collision.gameObject.name.Contains("Floor"))
        {
            startDissolve = true;
        }
    }
}
