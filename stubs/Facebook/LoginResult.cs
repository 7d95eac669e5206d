using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Facebook.Unity
{
	internal class LoginResult
	{
		public const string UserIdKey = "UserIdKey";
		public const string ExpirationTimestampKey = "ExpirationTimestampKey";
		public const string PermissionsKey = "PermissionsKey";
		public const string AccessTokenKey = "AccessTokenKey";
	}
}
