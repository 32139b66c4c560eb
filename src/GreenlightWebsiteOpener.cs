/*
 * Logs a greenlightOpened analytics event tagged with the inspector-set origin and the seconds
 * since startup, then opens a web page through Application.OpenURL.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class GreenlightWebsiteOpener : MonoBehaviour
{
    [SerializeField]
    private string source = "unknown";
    public void OpenWebsite()
    {
        string eventName = "greenlightOpened";
        Dictionary<string, object> eventProperties = new Dictionary<string, object> {
            { "origin", source },
            { "timeElapsed", Time.time }
        };
        Analytics.CustomEvent(eventName, eventProperties);

        Application.OpenURL("http://www.studio.example/greenlight");
    }
}
