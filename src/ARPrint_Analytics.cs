using UnityEngine;

/// <summary>
/// Reports what is opened, by company and title, to the analytics plugin.
/// </summary>
public class ARPrint_Analytics : MonoBehaviour
{
    public GoogleAnalyticsV4 googleAnalytics;

    public void Create(string company, string title)
    {
        googleAnalytics.LogEvent(company, title, string.Empty, 0);
    }
}
