/*
 * Holds a material and two float settings set in the inspector; it has no behavior.
 */
using UnityEngine;

public class Timed : MonoBehaviour
{
	public Material m_Mat;
	public float m_fTime;
	//Destruktion Speed
	public float m_fDestruktionSpeed = 0.1f;
}
