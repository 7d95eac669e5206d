/*
 * Keeps the player's profile and per-level results in step between the local UserProfile and a
 * Parse backend, using the Facebook id as identity. UpdateParseUser starts ParseLogin. After
 * logging in, ParseLogin runs updateUserProfile, which copies profile fields onto the Parse user,
 * merges progress in whichever direction is ahead and saves. Level results go up through
 * sendResultForLevel and checkAndSaveResult, which keep the better of the cloud and new values.
 * receiveResultFromCloud writes cloud rows back into the local profile. Each Parse task is awaited
 * by yielding once per frame until it completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Parse;
using UnityEngine;

public class ParseController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// The coroutine is started by its name, so renaming ParseLogin breaks this call.
	/// </summary>
	public void UpdateParseUser()
	{
		if (Facebook.Unity.FB.IsLoggedIn)
		{
			
			StartCoroutine("ParseLogin");
			
		}
		else
		{
			Debug.Log("FBLoginCallback: User canceled login");
		}
	}

	/// <summary>
	/// Sends a UserLoggedOut event keyed by the profile's Facebook id, then logs out of both
	/// Facebook and Parse.
	/// </summary>
	public void ParseFBLogout()
	{

		string eventName = "UserLoggedOut";
		Dictionary<string,string> parameters = new Dictionary<string,string>();
		parameters.Add("fbid",Globals.Instance.gameController.userProfile.data.userId);
		Analytica.logEvent(eventName,parameters);

		Facebook.Unity.FB.LogOut();
		ParseUser.LogOut();
	}

	IEnumerator ParseLogin()
	{

		Debug.Log("<color=green>Parse Logging in</color> "+Facebook.Unity.FB.IsLoggedIn);

		if (Facebook.Unity.FB.IsLoggedIn) {

			Debug.Log("AccessToken.CurrentAccessToken.UserId = " + Facebook.Unity.AccessToken.CurrentAccessToken.UserId);
			Debug.Log("AccessToken.CurrentAccessToken.TokenString received");
		
			// The Facebook user id and token become the Parse login. DateTime.Now is passed as the
			// token expiry.
			var loginTask = ParseFacebookUtils.LogInAsync (Facebook.Unity.AccessToken.CurrentAccessToken.UserId, Facebook.Unity.AccessToken.CurrentAccessToken.TokenString, DateTime.Now);

			// Polling once per frame keeps the main thread free while the network call runs.
			while(!loginTask.IsCompleted)
			{
				yield return null;
			}

			// On failure neither the profile id nor the cloud data is touched.
			if (loginTask.IsFaulted || loginTask.IsCanceled)
			{
				Debug.Log("error "+loginTask.Exception);
			}
			else
			{
				Debug.Log("success "+loginTask.Result);
				Globals.Instance.gameController.userProfile.data.userId = Facebook.Unity.AccessToken.CurrentAccessToken.UserId;

				// The profile sync runs only when there is a non-empty Facebook id. It receives
				// the shared profile object, not a copy.
				if ( (Facebook.Unity.AccessToken.CurrentAccessToken.UserId!=null)&&(Facebook.Unity.AccessToken.CurrentAccessToken.UserId!=string.Empty))
				{
					StartCoroutine("updateUserProfile",Globals.Instance.gameController.userProfile);
				}
				
			}

		}
	}

	/// <summary>
	/// Changes both the Parse user and the local profile. The fields written here reach the server
	/// only through the SaveAsync at the end.
	/// </summary>
	IEnumerator updateUserProfile(UserProfile userProfile)
	{
		ParseUser user = ParseUser.CurrentUser;
		user["fbid"] = userProfile.data.userId;
		// Empty names are skipped so they do not overwrite names already stored on the server.
		if (userProfile.data.userName!=string.Empty)
			user["name"] = userProfile.data.userName;
		if (userProfile.data.userSurname!=string.Empty)
			user["surname"] = userProfile.data.userSurname;
		user["hearts"] = userProfile.data.heartsNum;
		user["heartTime"] = userProfile.data.lastHeartTime;
		user["lastLevelPlayed"] = userProfile.data.lastLevelPlayed;
		
		// The local count wins: the server value is read only for logging and is then replaced.
		int timeBoostsServer = 0;
		if (user.ContainsKey("timeBoosts"))
		{
			int.TryParse(user["timeBoosts"].ToString(),out timeBoostsServer);

			Debug.Log("previously "+timeBoostsServer+" boosts on server.");

		}

		user["timeBoosts"] = userProfile.data.timeBoostsNum;

		bool serverUnlimitedLives = false;
		if (user.ContainsKey("unlimitedLives"))
		{
			bool.TryParse(user["unlimitedLives"].ToString(),out serverUnlimitedLives);
			
			Debug.Log("previously "+serverUnlimitedLives+" unlimited lives on server.");
			
		}

		
		// Unlimited lives can only be switched on here. A false local flag leaves the server value
		// unchanged.
		if (userProfile.data.unlimitedLives)
		{
			user["unlimitedLives"] = true;
		}


		int gamesCompletedOnServer = 0;
		if (user.ContainsKey("gamesCompleted"))
		{
			int.TryParse(user["gamesCompleted"].ToString(),out gamesCompletedOnServer);
			
			Debug.Log("previously "+gamesCompletedOnServer+" games completed on server.");




			// Takes the larger count. For example, with local 3 and server 5, the local count
			// becomes 5 and 5 is written back.
			if (gamesCompletedOnServer > userProfile.data.gamesCompleted)
			{
				userProfile.data.gamesCompleted = gamesCompletedOnServer;
			}

		}

		user["gamesCompleted"] = userProfile.data.gamesCompleted;

		// A user with no stored value starts at 1. If the key exists but does not parse, TryParse
		// sets this to 0.
		int serverLastLevelUnlocked = 1;
		if (user.ContainsKey("lastLevelUnlocked"))
		{
			int.TryParse(user["lastLevelUnlocked"].ToString(),out serverLastLevelUnlocked);


		}
		Debug.Log("øøø currently last level unlocked on server = "+serverLastLevelUnlocked);


		Dictionary<string,string> parameters = new Dictionary<string,string>();
		parameters.Add("fbid",Facebook.Unity.AccessToken.CurrentAccessToken.UserId);

		// Local is ahead. For example, with local 12 and server 9, the server gets 12 and the
		// local results for levels 1 to 11 are uploaded.
		if (userProfile.data.lastLevelUnlocked >serverLastLevelUnlocked)
		{
			
			//CLOUD IS OLDER! SYNCHRONIZE
			Debug.Log("≥≥≥≥≥ User ahead of Cloud. Updating");
			user["lastLevelUnlocked"] = userProfile.data.lastLevelUnlocked; 
			sendOfflineResultsFromTo(1,userProfile.data.lastLevelUnlocked);

			parameters.Add("action","updateToCloud");
			Analytica.logEvent("ProgressSynced",parameters);

		}
		
		// Cloud is ahead: results for levels 1 up to the level below the server value are fetched
		// first, then the local value is raised. When both values are equal, neither branch runs
		// and no analytics event is sent.
		if (userProfile.data.lastLevelUnlocked<serverLastLevelUnlocked)
		{
			
			Debug.Log("∑∑∑∑∑ Cloud is newer. Updating local data.");
			receiveCloudResultsFromTo(1,serverLastLevelUnlocked);

			userProfile.data.lastLevelUnlocked = serverLastLevelUnlocked; 

			parameters.Add("action","updateFromCloud");
			Analytica.logEvent("ProgressSynced",parameters);

		}

		
		var saveTask =user.SaveAsync();
		
		// The log that follows runs whether the save succeeded or failed.
		while(!saveTask.IsCompleted)
		{
			yield return null;
		}
		Debug.Log("user updated : Completed Profile saving on Cloud ");
	
	}


	/// <summary>
	/// Uploads stored results for levels from up to to-1, skipping those with result 0. The timed
	/// flag is passed as moreBetter. Levels divisible by 6 therefore keep higher results, and all
	/// other levels keep lower ones.
	/// </summary>
	void sendOfflineResultsFromTo(int from, int to)
	{
		Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> Send Offline Results From "+from+" to "+to);
		UserProfile profile = Globals.Instance.gameController.userProfile;
		for(int i = from;i<to; i++ )
		{
			float result = profile.getResultForLevel(i);
			if (result == 0)
				continue;

			float stars = profile.getStarsForLevel(i);

			bool timed = ((i%6)==0);
			if ((profile.data.userId!=null)&&(profile.data.userId!=string.Empty))
			{
			
				sendResultForLevel(profile.data.userId,i,result,(int)stars,timed);
			
			}
		}
	}

	/// <summary>
	/// Each level gets its own child coroutine. Random.Range(0,1) uses the integer overload, whose
	/// upper bound is exclusive, so it always yields 0.
	/// </summary>
	void receiveCloudResultsFromTo(int from, int to)
	{
		Debug.Log("<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<< Receive Cloud Results From "+from+" to "+to);

		for(int i = from;i<to; i++ )
		{
			// The -1 result and stars are unused. Only fbid and levelId feed the query.
			ResultData data = ResultData.ResultDataFrom(Globals.Instance.gameController.userProfile.data.userId,i,-1,-1);

			Globals.Instance.gameController.AddChildCoroutine(receiveResultFromCloud(data),UnityEngine.Random.Range(0,1));



		}

	}

	IEnumerator receiveResultFromCloud(ResultData data)
	{
		// The LINQ expression becomes a Parse query on the Result class filtered by user and
		// level.
		ParseQuery<ParseObject> query = from result in ParseObject.GetQuery("Result")
			where result.Get<string>("fbid") == data.fbid
				where result.Get<int>("levelid") == data.levelId
				select result;
		
		var queryTask = query.FindAsync();
		while(!queryTask.IsCompleted)
		{
			yield return null;
			
		}

		if (queryTask.IsFaulted || queryTask.IsCanceled)
		{
			Debug.Log("error "+queryTask.Exception);
			yield break;
		}
		
		ParseObject[] results = queryTask.Result.ToArray();

		// Every matching row is written into the local profile in turn.
		foreach (ParseObject obj in results)
		{
			Debug.Log("^^^ obtaining Cloud result. and saving locally");
			saveLocalResultForLevelFromCloudObject(obj);

		}
	}
	
	/// <summary>
	/// Flattens the profile into strings. Numbers are turned into text with ToString.
	/// </summary>
	public static Dictionary<string,string> DictionaryFromUserProfile(UserProfile userProfile)
	{
		
		Dictionary<string,string> dataDict = new Dictionary<string,string>();
		
		dataDict["fbid"] = userProfile.data.userId;
		dataDict["name"] = userProfile.data.userName;
		dataDict["surname"] = userProfile.data.userSurname;
		
		dataDict["hearts"] = userProfile.data.heartsNum.ToString();
		dataDict["heartTime"] = userProfile.data.lastHeartTime.ToString();
		dataDict["lastLevelUnlocked"] = userProfile.data.lastLevelUnlocked.ToString();
		dataDict["lastLevelPlayed"] = userProfile.data.lastLevelPlayed.ToString();
		
		return dataDict;
	}	


	/// <summary>
	/// A null or empty id, or a zero result, is dropped before any query. The integer
	/// Random.Range(1,5) yields 1 to 4.
	/// </summary>
	public void sendResultForLevel(string fbid, int levelid, float result, int stars, bool moreBetter = true, OperationCompletedDelegate completed = null)
	{
		if (fbid == null)
			return;
		if (fbid == string.Empty)
			return;
		if (result == 0)
			return;

		ResultData data = ResultData.ResultDataFrom(fbid,levelid,result,stars,moreBetter,completed);
		
		Globals.Instance.gameController.AddChildCoroutine(checkAndSaveResult(data),UnityEngine.Random.Range(1,5));
	}


	/// <summary>
	/// If no row exists for this user and level, saveNewResult creates one. If a row exists, it is
	/// updated only when the new result is better; otherwise the local profile takes the cloud
	/// values. The completed callback runs once on every path, before any save finishes.
	/// </summary>
	IEnumerator checkAndSaveResult(ResultData resultData)
	{

		ParseQuery<ParseObject> query = from result in ParseObject.GetQuery("Result")
											where result.Get<string>("fbid") == resultData.fbid
												where result.Get<int>("levelid") == resultData.levelId
													select result;
		Debug.Log("query "+query);
		var queryTask = query.FindAsync();

		while(!queryTask.IsCompleted)
		{
			yield return null;

		}

		Debug.Log("check result query finished");

		if (queryTask.IsFaulted || queryTask.IsCanceled)
		{
			// The result stays in the local profile.
			Debug.Log("error "+queryTask.Exception);
			if (resultData.completed!=null)
				resultData.completed();
			yield break;
		}

		ParseObject[] results = queryTask.Result.ToArray();

		Debug.Log("user results for this level -> "+results.Length);
		// Only the first row is handled, because both branches below end the coroutine.
		foreach (ParseObject obj in results)
		{
			if (resultData.completed!=null)
				resultData.completed();

			
			float existingResult = float.Parse(obj["result"].ToString());

			Debug.Log("Cloud existing result for [level"+resultData.levelId+"] is "+existingResult);
			bool newResultIsBetter = true;

			// Higher must be strictly better. For example, with cloud 120 and new 120, the new
			// result is not better.
			if ((resultData.moreBetter==true) && (existingResult >= resultData.result))
			{
				newResultIsBetter = false;
			}
			// Lower wins here, but a cloud value of 0 or below counts as no result. For example,
			// cloud 45.5 and new 40 is better, and cloud 0 and new 90 is also better.
			if (resultData.moreBetter==false)
			{
				//nonuò competere con gli default o errori.
				if (existingResult > 0)
				{
					if (existingResult <= resultData.result)
					{
						newResultIsBetter = false;
					}
				}
				else
				{
					newResultIsBetter = true;
				}
			}


			if (!newResultIsBetter)
			{
				Debug.Log("øø New result is not better! Abort");
				//aggiorniamo comunque il localresult
				saveLocalResultForLevelFromCloudObject(obj);
				yield break;

			}
			else
			{
				
				Debug.Log("√√ here's better result for Cloud");


				// The row is updated in place. The save is not awaited, and its completion only
				// logs.
				obj["result"] = resultData.result;
				obj["stars"] = resultData.stars;

				var saveTask = obj.SaveAsync().ContinueWith(t =>  {Debug.Log("result updated");
				});

			}

			yield break;
		}
		Debug.Log("new result");
		if (resultData.completed!=null)
			resultData.completed();


		Globals.Instance.gameController.AddChildCoroutine(saveNewResult(resultData),0);


	}


	/// <summary>
	/// Reads levelid, result and stars from their string forms. A value that does not parse throws
	/// here.
	/// </summary>
	public void saveLocalResultForLevelFromCloudObject(ParseObject obj)
	{
		int levelId = int.Parse(obj["levelid"].ToString());
		
		float result = float.Parse(obj["result"].ToString());
		int stars = int.Parse(obj["stars"].ToString());

		Globals.Instance.gameController.userProfile.saveResultForLevel(levelId,result,stars);

	}
	
	/// <summary>
	/// The only caller passes no existingObject, so a new Result row is created. The save starts
	/// after a one-second wait.
	/// </summary>
	IEnumerator saveNewResult(ResultData resultData,ParseObject existingObject = null)
	{

		ParseObject resultObject;
		if (existingObject == null)
		{
			resultObject = new ParseObject("Result");

		}
		else
		{
			resultObject = existingObject;

		}
	
		resultObject["levelid"] = resultData.levelId;
		resultObject["result"] = resultData.result;
		resultObject["stars"] = resultData.stars;
		resultObject["fbid"] = resultData.fbid;

		ResultData.printResultData(resultData);

		yield return new WaitForSeconds(1);

		var saveTask = resultObject.SaveAsync().ContinueWith(t =>  {Debug.Log("Cloud result created");
		});
	}



}
