// Stand-in for the native sharing plug-in (Sharing): keeps every store page opened for rating and every
// support e-mail composed, readable by tests, and logs them. Nothing is opened or sent.
using System.Collections.Generic;
using UnityEngine;

public class Sharing
{
	public class Email
	{
		public string body;
	}

	static Sharing instance;

	public static Sharing Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new Sharing();
			}
			return instance;
		}
	}

	/// <summary>The store pages OpenRateApp opened (Google Play links), in order.</summary>
	public static readonly List<string> openedUrls = new List<string>();

	/// <summary>The e-mails ShareEmail composed, in order.</summary>
	public readonly List<Email> emails = new List<Email>();

	public static void OpenRateApp(string appId)
	{
		string url = "market://details?id=" + appId;
		openedUrls.Add(url);
		Debug.Log("Sharing: open " + url);
	}

	public void ShareEmail(string body, string attachmentPath, string subject, string recipient)
	{
		emails.Add(new Email { body = body });
		Debug.Log("Sharing: e-mail to " + recipient + " \"" + subject + "\"" + (attachmentPath != null ? " with " + attachmentPath : "") + ", " + (body ?? "").Length + " characters");
	}
}
