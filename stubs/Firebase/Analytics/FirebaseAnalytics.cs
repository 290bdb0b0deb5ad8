// Stand-in for Firebase's Firebase.Analytics.FirebaseAnalytics: no analytics service; prints what it is given.
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, Parameter parameter)
        {
            Debug.Log($"[Analytics] {name} {parameter.Name}={parameter.Value}");
        }

        public static void SetCurrentScreen(string screenName, string screenClass)
        {
            Debug.Log($"[Analytics] screen {screenName} ({screenClass})");
        }
    }
}
