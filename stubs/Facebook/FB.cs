// Stand-in for the Facebook SDK for Unity's FB class: a sign-in stand-in for the local player whose
// profile and friends are in Facebook/player.json next to the build output. Init answers at once;
// LogInWithReadPermissions signs that player in and sets AccessToken.CurrentAccessToken; API answers the
// player's fields id, name and friends (those who use the game, absent unless user_friends was granted) as JSON;
// AppRequest answers with the "to" list of the friends the request went to. A failed call gets a plain
// message in Error. Every callback runs at once, on the caller's thread. The sign-in lasts until LogOut
// or the process ends, and counts once Init has run, as the SDK restores a saved sign-in in Init.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
	public sealed class FB
	{
		/// <summary>How long a sign-in's token lasts.</summary>
		static readonly TimeSpan tokenLifetime = TimeSpan.FromDays(60);

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return IsInitialized && AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.ExpirationTime > DateTime.UtcNow; }
		}

		/// <summary>Where the local player's profile is read from.</summary>
		internal static string PlayerFilePath
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Facebook", "player.json"); }
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			Debug.Log("FB: initialized");
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			LoginResult result;
			LocalPlayer player = LocalPlayer.Load();
			if (player == null)
			{
				result = new LoginResult(null, "Login failed: no player profile at " + PlayerFilePath);
			}
			else
			{
				List<string> granted = permissions != null ? permissions.ToList() : new List<string> { "public_profile" };
				string tokenString = Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
				AccessToken.CurrentAccessToken = new AccessToken(tokenString, player.id, DateTime.UtcNow + tokenLifetime, granted);
				result = new LoginResult(AccessToken.CurrentAccessToken.ToJson());
			}
			Debug.Log("FB: login " + (result.Error == null ? "as " + AccessToken.CurrentAccessToken.UserId : "failed: " + result.Error));
			if (callback != null)
			{
				callback(result);
			}
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
			Debug.Log("FB: logged out");
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			GraphResult result = answerGraph(query);
			Debug.Log("FB: API " + query + " -> " + (result.Error ?? "ok"));
			if (callback != null)
			{
				callback(result);
			}
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			AppRequestResult result;
			LocalPlayer player = IsLoggedIn ? LocalPlayer.Load() : null;
			if (player == null)
			{
				result = new AppRequestResult(null, "Not signed in: no request sent.");
			}
			else
			{
				// With no "to" list the player picks in the friend selector: here, all friends.
				IEnumerable<string> recipients = to ?? player.friends.Select(f => f.id);
				result = new AppRequestResult(JsonSerializer.Serialize(new { to = recipients.ToArray() }));
			}
			Debug.Log("FB: app request \"" + message + "\" -> " + (result.Error ?? result.RawResult));
			if (callback != null)
			{
				callback(result);
			}
		}

		// The player's fields named in the query's "fields=" list (id and name without one).
		static GraphResult answerGraph(string query)
		{
			if (!IsLoggedIn)
			{
				return new GraphResult(null, "Not signed in: no answer.");
			}
			LocalPlayer player = LocalPlayer.Load();
			if (player == null)
			{
				return new GraphResult(null, "No player profile at " + PlayerFilePath);
			}

			string fieldList = "id,name";
			int question = (query ?? string.Empty).IndexOf('?');
			if (question >= 0)
			{
				foreach (string parameter in query.Substring(question + 1).Split('&'))
				{
					if (parameter.StartsWith("fields="))
					{
						fieldList = Uri.UnescapeDataString(parameter.Substring("fields=".Length));
					}
				}
			}

			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
				{
					writer.WriteStartObject();
					foreach (string field in fieldList.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
					{
						switch (field)
						{
							case "id": writer.WriteString("id", player.id); break;
							case "name": writer.WriteString("name", player.name); break;
							case "friends":
								// The friends who use the game; the field is absent unless the player granted user_friends.
								if (!AccessToken.CurrentAccessToken.Permissions.Contains("user_friends")) break;
								writer.WriteStartObject("friends");
								writer.WriteStartArray("data");
								foreach (Friend friend in player.friends)
								{
									writer.WriteStartObject();
									writer.WriteString("name", friend.name);
									writer.WriteString("id", friend.id);
									writer.WriteEndObject();
								}
								writer.WriteEndArray();
								writer.WriteEndObject();
								break;
							default:
								return new GraphResult(null, "The stand-in has no field " + field + ".");
						}
					}
					writer.WriteEndObject();
				}
				return new GraphResult(Encoding.UTF8.GetString(stream.ToArray()));
			}
		}

		internal class Friend
		{
			public string id { get; set; }
			public string name { get; set; }
		}

		/// <summary>The local player as player.json gives it.</summary>
		internal class LocalPlayer
		{
			public string id { get; set; }
			public string first_name { get; set; }
			public string last_name { get; set; }
			public List<Friend> friends { get; set; } = new List<Friend>();

			public string name
			{
				get { return (first_name + " " + last_name).Trim(); }
			}

			/// <summary>Reads player.json; null (and a log line) when it is missing or has no id.</summary>
			internal static LocalPlayer Load()
			{
				try
				{
					LocalPlayer player = JsonSerializer.Deserialize<LocalPlayer>(File.ReadAllText(PlayerFilePath));
					if (player == null || string.IsNullOrEmpty(player.id))
					{
						Debug.LogError("FB: " + PlayerFilePath + " gives no player id");
						return null;
					}
					player.friends = player.friends ?? new List<Friend>();
					return player;
				}
				catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is JsonException)
				{
					Debug.LogError("FB: cannot read " + PlayerFilePath + ": " + e.Message);
					return null;
				}
			}
		}
	}
}
