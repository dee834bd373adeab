// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK, .Wrapper), written from what the game's
// scripts call. Progression events go through the game's own GA_Progression, as in the SDK, and the
// wrapper logs each event instead of sending it. Compiled into Game.csproj for that reason.
using System.Collections.Generic;
using GameAnalyticsSDK.Events;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined, Start, Complete, Fail }

    public static class GameAnalytics
    {
        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            GA_Progression.NewEvent(progressionStatus, progression01, null);
        }

        public static void NewDesignEvent(string eventName)
        {
            Debug.Log("GameAnalytics design event " + eventName);
        }
    }
}

namespace GameAnalyticsSDK.Wrapper
{
    public static class GA_Wrapper
    {
        public static void AddProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, IDictionary<string, object> fields)
        {
            Debug.Log("GameAnalytics progression event " + progressionStatus + " " + progression01);
        }

        public static void AddProgressionEventWithScore(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score, IDictionary<string, object> fields)
        {
            Debug.Log("GameAnalytics progression event " + progressionStatus + " " + progression01 + " score " + score);
        }
    }
}
