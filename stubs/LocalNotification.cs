// Stand-in for the Android device notifications plug-in (LocalNotification): keeps the pending
// reminders by id and prints them; no device shows them.
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    public class Reminder
    {
        public long delay, timeout;
        public string title, message;
    }

    public static Dictionary<int, Reminder> pending = new Dictionary<int, Reminder>();

    public static void SendRepeatingNotification(int id, long delay, long timeout, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon)
    {
        pending[id] = new Reminder { delay = delay, timeout = timeout, title = title, message = message };
        Debug.Log("Reminder " + id + " every " + timeout + " s: " + title + ": " + message);
    }

    public static void CancelNotification(int id)
    {
        if (pending.Remove(id)) Debug.Log("Reminder " + id + " cancelled");
    }
}
