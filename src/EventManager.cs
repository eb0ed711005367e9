/*
 * Keeps one UnityEvent for each event name in a shared static dictionary. StartListening creates
 * the event the first time a name is used and adds the listener, StopListening removes it, and
 * TriggerEvent invokes every listener of that name; stopping or triggering a name that was never
 * started does nothing.
 */
using System.Collections.Generic;
using UnityEngine.Events;

public class EventManager
{
    private static Dictionary<string, UnityEvent> events = new Dictionary<string, UnityEvent>();

    public static void StartListening(string eventName, UnityAction listener)
    {
        UnityEvent thisEvent;
        if (!events.TryGetValue(eventName, out thisEvent))
        {
            thisEvent = new UnityEvent();
            events.Add(eventName, thisEvent);
        }
        thisEvent.AddListener(listener);
    }

    public static void StopListening(string eventName, UnityAction listener)
    {
        UnityEvent thisEvent;
        if (events.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.RemoveListener(listener);
        }
    }

    public static void TriggerEvent(string eventName)
    {
        UnityEvent thisEvent;
        if (events.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.Invoke();
        }
    }
}
