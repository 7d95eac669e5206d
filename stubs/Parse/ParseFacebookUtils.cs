// Stand-in for the Parse SDK's ParseFacebookUtils: signs in the user linked to a Facebook id, creating
// that user on the first sign-in, and makes it ParseUser.CurrentUser.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse
{
	public static class ParseFacebookUtils
	{
		public static Task<ParseUser> LogInAsync(string userId, string accessToken, DateTime expiration)
		{
			if (string.IsNullOrEmpty(userId))
			{
				return Task.FromException<ParseUser>(new ArgumentException("A Facebook user id is needed.", "userId"));
			}
			ParseUser user = new ParseQuery<ParseUser>(ParseUser.UserClassName).findNow().FirstOrDefault(u => facebookId(u) == userId);
			if (user == null)
			{
				user = new ParseUser();
				user["authData"] = new Dictionary<string, object> {
					{ "facebook", new Dictionary<string, object> {
						{ "id", userId },
						{ "access_token", accessToken },
						{ "expiration_date", expiration.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'") },
					} },
				};
				ParseClient.save(user);
				Debug.Log("Parse: signed up user " + user.ObjectId + " for Facebook id " + userId);
			}
			else
			{
				Debug.Log("Parse: logged in user " + user.ObjectId + " for Facebook id " + userId);
			}
			ParseUser.CurrentUser = user;
			return Task.FromResult(user);
		}

		static string facebookId(ParseUser user)
		{
			object authData;
			object facebook;
			object id;
			if (user.fields.TryGetValue("authData", out authData) && authData is IDictionary<string, object> auth
				&& auth.TryGetValue("facebook", out facebook) && facebook is IDictionary<string, object> fb
				&& fb.TryGetValue("id", out id))
			{
				return id as string;
			}
			return null;
		}
	}
}
