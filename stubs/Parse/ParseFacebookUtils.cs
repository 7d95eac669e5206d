// Stand-in for the Parse SDK's ParseFacebookUtils: signs in the user linked to a Facebook id, creating
// that user on the first sign-in, and makes it ParseUser.CurrentUser.
using System;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse
{
	public static class ParseFacebookUtils
	{
		// The user's field that links it to its Facebook id.
		const string FacebookIdKey = "facebookId";

		public static Task<ParseUser> LogInAsync(string userId, string accessToken, DateTime expiration)
		{
			if (string.IsNullOrEmpty(userId))
			{
				return Task.FromException<ParseUser>(new ArgumentException("A Facebook user id is needed.", "userId"));
			}
			ParseUser user = new ParseQuery<ParseUser>(ParseUser.UserClassName).findNow().FirstOrDefault(u => u.ContainsKey(FacebookIdKey) && (string)u[FacebookIdKey] == userId);
			if (user == null)
			{
				user = new ParseUser();
				user[FacebookIdKey] = userId;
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
	}
}
