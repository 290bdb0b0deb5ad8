// Stand-in for Firebase's Firebase.Crashlytics.Crashlytics: no crash reporting service; prints what it is given.
using System;
using UnityEngine;

namespace Firebase.Crashlytics
{
    public static class Crashlytics
    {
        public static void Log(string message)
        {
            Debug.Log("[Crashlytics] " + message);
        }

        /// <summary>
        /// Firebase would record a non-fatal issue here; this only prints it.
        /// </summary>
        public static void LogException(Exception exception)
        {
            Debug.Log("[Crashlytics] exception: " + exception);
        }

        public static void SetCustomKey(string key, string value)
        {
            Debug.Log($"[Crashlytics] {key}={value}");
        }

        public static void SetUserId(string identifier)
        {
            Debug.Log("[Crashlytics] user " + identifier);
        }
    }
}
