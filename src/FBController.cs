/*
 * Wraps the Facebook SDK for initialization, login and logout, reading the player's profile and
 * friends, and sending app invites. Start finds the GameController and calls FB.Init. Once the SDK
 * is ready, checkFBLogin reads the session state, and an existing session goes through fbLoggedIn.
 * An interactive login reaches fbLoggedIn through FBLoginCallback. fbLoggedIn notifies the
 * GameController, requests the Graph "me" query and updates the Parse user; FBFriendsCallback then
 * fills the profile and its friend list and saves. Static helpers turn Graph JSON into
 * UserProfileData, and several calls go through Globals.Instance.fbController rather than this
 * instance.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

using UnityEngine.UI;
using MiniJSON;

using Facebook.MiniJSON;
using Facebook.Unity;
using Parse;

public class FBController : MonoBehaviour {

	GameController gameController;
	// Use this for initialization
	void Start () 
	{
		gameController = FindObjectOfType<GameController>();
		
		// FacebookInited runs once the SDK is ready, and OnHideUnity is passed as the handler for
		// the game being hidden or shown.
		FB.Init(this.FacebookInited, this.OnHideUnity, null);
	}
	
	// Update is called once per frame
	void Update () 
	{

	}

	public void FacebookInited()
	{
		Debug.Log ("Facebook Inited");
		StartCoroutine("checkFBLogin");
	}

	/// <summary>
	/// Waits one second before reading FB.IsLoggedIn. A restored session then takes the same
	/// fbLoggedIn path as a fresh login.
	/// </summary>
	IEnumerator checkFBLogin()
	{
		yield return new WaitForSeconds(1.0f);

		if(FB.IsLoggedIn)
		{
			fbLoggedIn();

		}
	}

	private void OnHideUnity(bool isGameShown)
	{
		Debug.Log ("OnHideUnity");
	    // Only forwards the event when the game is being hidden and a GameController was found in
	    // Start.
	    if (!isGameShown && gameController != null) 
		{
			gameController.OnHideUnity(isGameShown);
		}
	}

	public void FBLoginWithButton(UnityEngine.UI.Button button) 
	{
		if(FB.IsLoggedIn)
		{
			Globals.Instance.fbController.FBLogoutWithButton(button);
		}
		else
		{
			Globals.Instance.fbController.LoginToFaceBook(FBLoginCallback);
		}
	}

    public void FBLogoutWithButton(UnityEngine.UI.Button button) 
    {
        string eventName = "UserLoggedOut";
        var eventParameters = new Dictionary<string,string>();
        // The event carries the profile's stored userId, read before FB.LogOut clears the session.
        eventParameters.Add("fbid", Globals.Instance.gameController.userProfile.data.userId); 
        Analytica.logEvent(eventName, eventParameters);
    
        FB.LogOut();
    }

	public void LoginToFaceBook(FacebookDelegate<ILoginResult> _callback)
	{
		Debug.Log ("logging to Facebook");
		
		List<string> perms = new List<string>() { "public_profile", "user_friends"};
		FB.LogInWithReadPermissions(perms, _callback);
	}

	public void FBLoginCallback(IResult result)
	{
		// A cancelled or failed login leaves no token to read.
		if (FB.IsLoggedIn)
			Debug.Log ("<color=green>Logged in. ID: " + AccessToken.CurrentAccessToken.UserId+" with result </color>"+result.RawResult);

		// Called whatever the result; fbLoggedIn checks FB.IsLoggedIn itself, so a cancelled or
		// failed login goes no further.
		fbLoggedIn();
	}

	public void fbLoggedIn()
	{
		if(FB.IsLoggedIn)
		{
			// The friends request is asynchronous, so the profile it fills may still be empty when
			// the Parse user is updated on the next line.
			gameController.OnLoggedIn();
			
			Globals.Instance.fbController.GetFriends();
			Globals.Instance.parseController.UpdateParseUser();


            string eventName = "UserLoggedIn";
            var eventParameters = new Dictionary<string,string>();
            eventParameters.Add("fbid", AccessToken.CurrentAccessToken.UserId); 
            Analytica.logEvent(eventName, eventParameters);
		}
	}


	// USER DATA 
	
	// friends data
	public void GetFriends(FacebookDelegate<IGraphResult> _callback)
	{
		// One Graph call returns the name, the id and the friends edge, the three fields
		// FBFriendsCallback reads.
		string query = "me?fields=name,id,friends";
		Debug.Log("FB:"+query);

        FB.API(query, HttpMethod.GET, _callback);
	}


	public void GetFriends ()
	{
		GetFriends(FBFriendsCallback);
		return;
	}

	void FBFriendsCallback(IResult result)
	{
		Debug.Log ("FBFriendsCallback "+result.RawResult);

		
		// On an error the profile and friend list stay as they were and nothing is saved.
		if (result.Error != null)
		{
			return;
		}

		var json  = new JSONObject(result.RawResult);

		string username = json.GetField("name").ToString();
		username = Utils.RemoveSymbolsFromString(username);

		Debug.Log("username = "+username);

		gameController.userProfile.data.userId = Utils.RemoveSymbolsFromString(json.GetField("id").ToString());
		// Splits the cleaned name into first word and remaining words; see
		// nameAndSurnameFromString.
		string[] nameSurname = nameAndSurnameFromString(username);
		gameController.userProfile.data.userName = nameSurname[0];
		gameController.userProfile.data.userSurname = nameSurname[1];

		// Without the friends permission the field is absent, and the player has no friends here.
		var friendsData = json.GetField("friends") != null ? json.GetField("friends").GetField("data") : new JSONObject("[]");

		Debug.Log("friendsData = "+friendsData.ToString());
		
		List<UserProfileData> allData = new List<UserProfileData>();

		foreach(var user in friendsData.list)
		{
			UserProfileData userData = FBController.UserProfileDataFromFBJson(user);

			allData.Add(userData);

			Debug.Log("adding friend to list "+userData.userName);
		}

		// The player's own profile is appended after the friends, so two friends give a list of
		// three.
		allData.Add(Globals.Instance.gameController.userProfile.data);

		gameController.userProfile.friendsDatas = allData;

		gameController.Save();

		if(allData.Count < 1) return;
	}

	public static UserProfileData UserProfileDataFromFBJson(JSONObject user)
	{
		UserProfileData userData = new UserProfileData();
		userData.userId = Utils.RemoveSymbolsFromString(user.GetField("id").ToString());
		
		string[] nameSurname = nameAndSurnameFromString(user.GetField("name").ToString());
		userData.userName = nameSurname[0];
		userData.userSurname = nameSurname[1];
		// The avatar is the Graph picture endpoint for this user id in small size.
		userData.avatar = "https://graph.facebook.com/"+userData.userId+"/picture?type=small";
		return userData;
	}

	public static string[] nameAndSurnameFromString(string str)
	{
		str = Utils.RemoveSymbolsFromString(str);

		// For a cleaned string "A B C" the result is name "A" and surname "BC", since the
		// remaining parts are joined with no separator. A single word gives an empty surname.
		string[] split = str.Split(" ".ToCharArray());
		string name = split[0];
		string surname = string.Empty;

		for(int i = 1; i < split.Length; i++)
			surname += split[i];

		Debug.Log (str+"    ---->    "+name+" : "+surname);

		return new string[]{name, surname};
	}

	public void inviteFriends()
	{
		Debug.Log("Inviting friends");

		FacebookDelegate<IAppRequestResult> fbDelegate = InviteCallback;

		// Sends an app request with the localized message and no preset recipients, filters or
		// extra data. The result goes to InviteCallback.
		FB.AppRequest(Localization.Localize("InviteMessage"), null, null, null, null, "", "", fbDelegate);
	}
	
	private void InviteCallback(IResult result)
	{
		Debug.Log("result = "+result.RawResult);
		
		var json  = new JSONObject(result.RawResult);
		var sentTo = json.GetField("to");
		
		// When the result has no "to" field, no hearts are granted and nothing is saved.
		if(sentTo != null)
		{
			Debug.Log("Sent Invites to "+json.GetField("to").Count+" friends");
			
			int friendsCount = sentTo.Count;
			int fc = 0;
			
			if(friendsCount > 0)
			{

				string eventName = "FacebookFriendsInvited";
				var eventParameters = new Dictionary<string,string>();
				eventParameters.Add("count", friendsCount.ToString()); 
				Analytica.logEvent(eventName, eventParameters);

				
				// Grants one heart per invited friend, so 3 invites call heartsNumIncrease 3
				// times. The invite time is then stamped in ticks and the profile is saved.
				for(; fc < friendsCount; fc++)
				{
					Globals.Instance.gameController.userProfile.heartsNumIncrease();
				}

                Globals.Instance.gameController.userProfile.data.lastInviteTime = DateTime.Now.Ticks;
				Globals.Instance.gameController.userProfile.Save();
			}
		}
		
		
	}

}
