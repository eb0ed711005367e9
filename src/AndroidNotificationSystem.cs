/*
 * Keeps one repeating localized notification scheduled under the id stored as "notifid" while the
 * first UIToggle reads false, and cancels it when the toggle reads true.
 */
using System;
using UnityEngine;

public class AndroidNotificationSystem : MonoBehaviour
{
	public static void SendNote()
	{
		// Each send increments the stored id, so CancelNote has to run first, while the id still
		// points to the earlier notification.
		PlayerPrefs.SetInt("notifid", PlayerPrefs.GetInt("notifid", 0) + 1);
		LocalNotification.SendRepeatingNotification(PlayerPrefs.GetInt("notifid", 0), 43200L, 43200L, "Mechanicus", GetNotification(), new Color32(byte.MaxValue, 68, 68, byte.MaxValue), false, false, true, "app_icon");
	}

	public static void CancelNote()
	{
		LocalNotification.CancelNotification(PlayerPrefs.GetInt("notifid", 0));
	}

	private static string GetNotification()
	{
		// The integer Range excludes its upper bound, so the key is Notice_1, Notice_2 or
		// Notice_3.
		return Localization.Get("Notice_" + UnityEngine.Random.Range(1, 4));
	}

	private void OnClick()
	{
		if (!GetComponents<UIToggle>()[0].value)
		{
			PlayerPrefs.SetInt("noteStatus", 0);
			CancelNote();
			SendNote();
			Debug.Log("Уведомление отправлено");
		}
		else
		{
			PlayerPrefs.SetInt("noteStatus", 1);
			CancelNote();
		}
	}
}
