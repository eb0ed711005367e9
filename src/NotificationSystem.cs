/*
 * Schedules or cancels a daily repeating local notification, tracking its id in PlayerPrefs under
 * "notifid". A toggle click records its state in "noteStatus" and either reschedules the
 * notification or cancels it.
 */
using UnityEngine;
public class NotificationSystem:MonoBehaviour
{
    public static void SendNote()
    {
        // Each send gets a new id, and CancelNote reads the latest one.
        PlayerPrefs.SetInt("notifid", PlayerPrefs.GetInt("notifid", 0) + 1);
        LocalNotification.SendRepeatingNotification(PlayerPrefs.GetInt("notifid", 0), 86400, 86400, "Mechanicus", GetNotification(), new Color32(255, 68, 68, 255), false, false, true, "app_icon");
    }

    public static void CancelNote()
    {
        LocalNotification.CancelNotification(PlayerPrefs.GetInt("notifid", 0));
    }

    static string GetNotification()
    {
        // The integer Random.Range excludes its upper bound, so this picks Notice_1 to Notice_3.
        return (Localization.Get("Notice_" + Random.Range(1, 4)));
    }

    void OnClick()
    {
        if (!GetComponents<UIToggle>()[0].value)
        {
            PlayerPrefs.SetInt("noteStatus", 0);
            // Cancelling before sending stops the earlier notification from repeating alongside
            // the new one.
            CancelNote();
            SendNote();
            print("Уведомление отправлено");
        }
        else
        {
            PlayerPrefs.SetInt("noteStatus", 1);
            CancelNote();
        }
    }
}
