/*
 * Gives the children of this object, except the first, alternating materials and, if enabled, a
 * doubling rotation and a random horizontal scale when the object starts.
 */
using UnityEngine;

public class ApplyMaterial : MonoBehaviour
{
    public Material[] Mats;
    public bool Isrot;
    public Vector3 r;
    bool flip;
    public bool applymesh;
    public bool scale;
    // Start is called before the first frame update
    void Start()
    {
         
        // Child 0 is skipped and keeps its material and transform, and each later child needs a
        // MeshRenderer.
        for (int i = 1; i < transform.childCount; i++)
        {
            // flip starts false, so child 1 gets Mats[1], child 2 gets Mats[0], and so on, which
            // means Mats needs at least two entries.
            flip = !flip;
            int matIndex = 0;
            if (flip)
            {
                matIndex = 1;
            }
            
            

            transform.GetChild(i).GetComponent<MeshRenderer>().material = Mats[matIndex];
            // r doubles before each use and stays changed in the field: r = (10,0,0) gives child 1
            // (20,0,0) and child 2 (40,0,0).
            r += r;
            if (Isrot)
            {
                transform.GetChild(i).transform.localEulerAngles = new Vector3(r.x, r.y, r.z);
            }
            // Both factors are drawn on every pass even when scale is off, and the Y scale is
            // never changed.
            float scaleX = Random.Range(0.5f, 1.3f);
            float scaleZ = Random.Range(0.5f, 1.3f);
            if (scale)
            {
                Vector3 localScale = transform.GetChild(i).transform.localScale;
                transform.GetChild(i).transform.localScale = new Vector3(localScale.x * scaleX, localScale.y, localScale.z * scaleZ);
            }
        }
    }
 

    // Update is called once per frame
    void Update()
    {
        
    }
}
