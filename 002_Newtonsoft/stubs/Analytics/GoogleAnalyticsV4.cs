// Plain stand-in for the Google Analytics for Unity plug-in component: prints what it is asked.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public string bundleVersion;

    public void LogScreen(string title)
    {
        Debug.Log("GA: screen " + title);
    }

    public void LogException(string exceptionDescription, bool isFatal)
    {
        Debug.Log("GA: exception " + exceptionDescription);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("GA: event " + eventCategory + "/" + eventAction + "/" + eventLabel + " " + value);
    }
}
