using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class PushNotifications
{
	public static PushNotifications Instance { get; set; }
	public void ScheduleNotificationWithMessage(string message, DateTime fireDate) { }
}
