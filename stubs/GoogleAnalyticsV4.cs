// Stand-in for the Google Analytics plugin: prints each event instead of sending it.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("Analytics event " + eventCategory + " | " + eventAction);
    }
}
