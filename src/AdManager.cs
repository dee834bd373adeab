using GoogleMobileAds.Api;
using UnityEngine;


public class AdManager : MonoBehaviour
{

}
