using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class Sharing
{
	public static Sharing Instance { get; set; }
	public static void OpenRateApp(string appId) { }
	public void ShareEmail(string body, string attachmentPath, string subject, string recipient) { }
}
