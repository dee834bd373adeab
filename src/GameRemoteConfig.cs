/*
 * Supplies the Remote Config defaults for the ad unlock level and the ad cooldown. On Start it
 * begins a fetch and logs both values once remote data is active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameRemoteConfig : FirebaseRemoteConfig
{
    public static Dictionary<string, object> Defaults;
    public const string AdLevel = "ad_level";
    public const string AdInterval = "ad_interval";

    static GameRemoteConfig() {
        Defaults = new Dictionary<string, object>();
        // These apply until a fetch succeeds: ads unlock from level 4, and the cooldown is 60
        // seconds. The cooldown replaces the controller's built-in 90 whenever a level ends with
        // ads allowed.
        Defaults.Add(AdLevel,3); 
        Defaults.Add(AdInterval,60);
    }
		
    public override Dictionary<string, object> getDefaults() {
        return Defaults;
    }
    
    void Start()
    {
        DontDestroyOnLoad(gameObject);
        init(() =>
        {
            Debug.Log("GameRemoteConfig Init Finish");
            Debug.Log("GameRemoteConfig-AdLevel:" +
                           Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(AdLevel).LongValue);
            Debug.Log("GameRemoteConfig-AdInterval:" +
                           Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(AdInterval).LongValue);
        });
        
    }
}
