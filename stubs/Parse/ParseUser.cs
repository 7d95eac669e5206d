// Stand-in for the Parse SDK's ParseUser: a row of the "_User" class; CurrentUser is the signed-in one
// (set by ParseFacebookUtils.LogInAsync, cleared by LogOut).
using UnityEngine;

namespace Parse
{
	public class ParseUser : ParseObject
	{
		internal const string UserClassName = "_User";

		public ParseUser() : base(UserClassName) { }

		public static ParseUser CurrentUser { get; internal set; }

		public static void LogOut()
		{
			CurrentUser = null;
			Debug.Log("Parse: logged out");
		}
	}
}
