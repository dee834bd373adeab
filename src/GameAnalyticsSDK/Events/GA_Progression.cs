/*
 * Sends progression analytics events to GA_Wrapper for one, two or three progression levels, with
 * or without a score. Every public overload passes its arguments to one private helper and fills
 * the levels it lacks with null. The helper uses whether a score was given to choose the wrapper
 * call.
 */
using System.Collections.Generic;
using GameAnalyticsSDK;
using GameAnalyticsSDK.Wrapper;

namespace GameAnalyticsSDK.Events
{
    public static class GA_Progression
    {
        #region Public functions

        #region New Event

        /// <summary>
        /// Only the first progression level is sent: levels two and three go through as null, and
        /// there is no score.
        /// </summary>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, IDictionary<string, object> fields)
        {
            CreateEvent(progressionStatus, progression01, null, null, null, fields);
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, IDictionary<string, object> fields)
        {
            CreateEvent(progressionStatus, progression01, progression02, null, null, fields);
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, IDictionary<string, object> fields)
        {
            CreateEvent(progressionStatus, progression01, progression02, progression03, null, fields);
        }

        /// <summary>
        /// The int score is boxed into a nullable int, so a score of zero still counts as present
        /// and selects the with-score wrapper call.
        /// </summary>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, int score, IDictionary<string, object> fields)
        {
            CreateEvent(progressionStatus, progression01, null, null, score, fields);
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score, IDictionary<string, object> fields)
        {
            CreateEvent(progressionStatus, progression01, progression02, null, score, fields);
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score, IDictionary<string, object> fields)
        {
            CreateEvent(progressionStatus, progression01, progression02, progression03, score, fields);
        }

        #endregion 
        #endregion

        /// <summary>
        /// The nullable score is the only switch between the two wrapper calls: HasValue selects
        /// AddProgressionEventWithScore, and null selects AddProgressionEvent without a score. Null
        /// progression levels and fields are passed on unchanged.
        /// </summary>
        private static void CreateEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int? score, IDictionary<string, object> fields)
        {
            if (score.HasValue) GA_Wrapper.AddProgressionEventWithScore(progressionStatus, progression01, progression02, progression03, score.Value, fields);
            else GA_Wrapper.AddProgressionEvent(progressionStatus, progression01, progression02, progression03, fields);
        }
    }
}
