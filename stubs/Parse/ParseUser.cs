using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse
{
	public class ParseUser : Parse.ParseObject
	{
		public ParseUser() : base("_User") { }
		public static ParseUser CurrentUser { get; set; }
		public static void LogOut() { }
	}
}
