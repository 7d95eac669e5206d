using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public static class LocalNotification
{
	public static void CancelNotification(int id) { }
}
