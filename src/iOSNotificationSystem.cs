using UnityEngine;
using System;

using System.Runtime.InteropServices;

public class iOSNotificationSystem : MonoBehaviour {

	
	#if UNITY_IOS
    [DllImport ("__Internal")]
    private static extern void _localNotification(string message, int year, int month, int day, int hour, int minute, int second);
    #endif 
	#if UNITY_IOS   
    [DllImport ("__Internal")]
    private static extern void _clearNotifications();
    #endif 
	#if UNITY_IOS
    [DllImport ("__Internal")]
    private static extern void _registerForNotif();
    #endif
     	
	public static void SendNotification(string text, DateTime fireDate) {
		#if UNITY_IOS
		_localNotification(text, fireDate.Year, fireDate.Month, fireDate.Day, fireDate.Hour, fireDate.Minute, fireDate.Second);
		#endif 
	}

    public static void RegisterForNotif() {
		#if UNITY_IOS
        _registerForNotif();
		#endif
	}
	
	public static void CancelAllNotifications() {
		#if UNITY_IOS
		_clearNotifications();
		#endif
	}
	
	void OnClick()
	{
		if (!GetComponents<UIToggle>()[0].value) //если при клике галочка не стоит, то запускаем уведомление
		{
            PlayerPrefs.SetInt("noteStatus", 0);
			CancelAllNotifications();
			
			SendNotification(Localization.Get("Notice_" + UnityEngine.Random.Range(1, 4)), DateTime.Now.AddDays(1));
			
			print("Уведомление ИОС отправлено");
		}
		else //отменяем если галочка уже стоит
		{
            PlayerPrefs.SetInt("noteStatus", 1);
            CancelAllNotifications();
			print("Уведомление ИОС отменено");
		}		
	}
}
