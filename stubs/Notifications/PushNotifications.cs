// Stand-in for the push/local notifications plug-in (PushNotifications, LocalNotification): keeps every
// notification scheduled and not cancelled, readable by tests, and logs what it is given. Nothing is shown.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PushNotifications
{
	public class Notification
	{
		public int id;
		public string message;
		public DateTime fireDate;
	}

	static PushNotifications instance;
	int lastId;

	public static PushNotifications Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new PushNotifications();
			}
			return instance;
		}
	}

	/// <summary>Notifications scheduled and not cancelled, in the order they were scheduled.</summary>
	public readonly List<Notification> scheduled = new List<Notification>();

	public void ScheduleNotificationWithMessage(string message, DateTime fireDate)
	{
		lastId++;
		scheduled.Add(new Notification { id = lastId, message = message, fireDate = fireDate });
		Debug.Log("Notification " + lastId + " scheduled for " + fireDate.ToString("yyyy-MM-dd HH:mm:ss") + ": " + message);
	}

	internal void cancel(int id)
	{
		scheduled.RemoveAll(n => n.id == id);
	}
}

public static class LocalNotification
{
	public static void CancelNotification(int id)
	{
		PushNotifications.Instance.cancel(id);
		Debug.Log("Notification " + id + " cancelled");
	}
}
