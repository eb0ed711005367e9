// Stand-in for the analytics service (GoogleAnalyticsV4, EventHitBuilder): every hit is printed,
// nothing is sent.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void StartSession() { print("GA session start"); }

    public void StopSession() { print("GA session stop"); }

    public void LogScreen(string title) { print("GA screen " + title); }

    public void LogEvent(EventHitBuilder builder) { print("GA event " + builder.category + " / " + builder.action + " / " + builder.label); }

    /// <summary>
    /// Tax and shipping are not printed; the analytics plug-in sends them with the transaction.
    /// </summary>
    public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping, string currencyCode)
    {
        print("GA transaction " + transID + " " + affiliation + " " + revenue + " " + currencyCode);
    }

    public void Dispose() { print("GA disposed"); }
}

public class EventHitBuilder
{
    internal string category, action, label;

    public EventHitBuilder SetEventCategory(string value) { category = value; return this; }

    public EventHitBuilder SetEventAction(string value) { action = value; return this; }

    public EventHitBuilder SetEventLabel(string value) { label = value; return this; }
}
