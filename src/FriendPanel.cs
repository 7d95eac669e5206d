/*
 * Shows a small leaderboard of the player's friends for one level. loadAndShow copies the friends'
 * ids and full names into parallel lists, grows the panel into view and starts the load coroutine.
 * load queries stored results for those ids on the level, sorts them by the level's scoring rule
 * and fills the bars in rank order, marking the player's own bar and any podium medal. In plays
 * the panel's entry animation and then reveals the bars one after another. updateUserResultFrom
 * can later overwrite the player's displayed result, but only after load has found the player's
 * bar.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Diagnostics;
using System.Globalization;
using Parse;

public class FriendPanel : MonoBehaviour
{
	private int levelid;

	public float userResult = -1f;

	private List<string> _friendsIds;

	private List<string> _friendsNames;

	private List<string> _results;

	private GameLevelConfig config;

	public UserBarSmall[] userBars;

	public CompletedDelegate completedDelegate;

	public bool withMedal;

	public int medalIndex;

	private UserBarSmall currentUserBar;

	private GameObject loader;

	private int barShowed;

	private void Start()
	{
		hideBars();
		// The panel starts collapsed to zero height; loadAndShow scales it back to full size over
		// one second.
		transform.localScale = new Vector3(1f, 0f, 1f);
	}

	private void Update()
	{
	}

	private void hideBars()
	{
		foreach (UserBarSmall userBarSmall in userBars)
		{
			userBarSmall.gameObject.SetActive(false);
		}
	}

	public void loadAndShow(GameLevelConfig _config, List<UserProfileData> datas)
	{
		iTween.ScaleTo(gameObject, Vector3.one, 1f);
		hideBars();
		UnityEngine.Debug.Log(" Friends Panel load and show with friends count " + datas.Count);
		config = _config;
        levelid = config.levelNumber;
		// _friendsIds and _friendsNames are parallel lists: index k of each describes the same
		// friend, which getNameById relies on.
		_friendsIds = new List<string>();
		_friendsNames = new List<string>();
		for (int i = 0; i < datas.Count; i++)
		{
			_friendsIds.Add(datas[i].userId);
			_friendsNames.Add(datas[i].userName + " " + datas[i].userSurname);
		}
		StartCoroutine("load");
	}

	private IEnumerator load()
	{
        var query = new ParseQuery<ParseObject>("Result").WhereContainedIn("fbid", _friendsIds).WhereEqualTo("levelid", levelid).OrderByDescending("result");
        var task = query.FindAsync();
        yield return new WaitForTaskCompletion(task);
        // A failed query leaves the board empty.
        IEnumerable<ParseObject> scores = task.IsFaulted ? new List<ParseObject>() : task.Result;
        List<KeyValuePair<string, float>> list = new List<KeyValuePair<string, float>>();
        foreach (ParseObject score in scores)
        {
            // Levels numbered below 1 are tutorial levels, and only results carrying a tutorial
            // field count for them.
            if (levelid < 1)
            {
                if (!score.ContainsKey("tutorial"))
                    continue;
            }
            list.Add(new KeyValuePair<string, float>((string)score["fbid"], score.Get<float>("result")));
            
        }
        // Re-sorts locally. Timed levels rank the smallest result first and Endless levels the
        // largest. Example: results 12.4 and 9.8 put 9.8 first on a timed level and 12.4 first on
        // Endless.
        list.Sort(delegate (KeyValuePair<string, float> a, KeyValuePair<string, float> b)
        {
            float diff = a.Value - b.Value;
            if (config.module is GameplayModuleEndless)
                diff *= -1f;
            return diff < 0f ? -1 : diff == 0 ? 0 : 1;
        });

        int i = 0;
        foreach (KeyValuePair<string, float> pair in list)
        {
            if (i >= userBars.Length)
                break;
            UserBarSmall userbar = userBars[i];
            userbar.gameObject.SetActive(true);
            
            userbar.titleText.text = getNameById(pair.Key);
            // A result whose id has no name in the friend list has its bar destroyed and takes no
            // rank, since i is not advanced.
            if (userbar.titleText.text == string.Empty)
            {
                Object.Destroy(userbar.gameObject);
                continue;
            }
            userbar.currentFBid = pair.Key;
            userbar.rankText.text = WrittenNumber.writtenNumber(i + 1);
            // Only the player's own result may be newer on this device than on the server.
            userbar.userResult = pair.Key == Facebook.Unity.AccessToken.CurrentAccessToken.UserId ? checkUpdateResult(pair.Value) : pair.Value;
            updateResultOnFriendBar(userbar, userbar.userResult);
            if (userbar.currentFBid == Facebook.Unity.AccessToken.CurrentAccessToken.UserId)
            {
                currentUserBar = userbar;
                // A podium place gives the player the medal of that place (0 gold, 1 silver, 2 bronze).
                withMedal = i < 3;
                if (withMedal)
                {
                    medalIndex = i;
                    userbar.userPlace = i + 1;
                    userbar.medalIndex = medalIndex;
                    userbar.giveMedal();
                }
                if (i == 0)
                {
                    ScoreScene currentScene = Globals.Instance.scenesSwitcher.currentScene as ScoreScene;
                    if (currentScene != null)
                        currentScene.bestUrl = userbar.url;
                }
            }
            ++i;
        }
        Destroy(loader);
        if (completedDelegate != null)
            completedDelegate();
    }
	

	/// <summary>
	/// Picks the better of the server result and the result stored in the local profile. Endless
	/// prefers the higher value. Other modes prefer the lower one and treat a local 0 as no result.
	/// Example: server 12.5 and local 10.2 on a timed level return 10.2, while local 0 returns
	/// 12.5.
	/// </summary>
	private float checkUpdateResult(float result)
	{
		float resultForLevel = Globals.Instance.gameController.userProfile.getResultForLevel(config.levelNumber);
		if (config.module is GameplayModuleEndless)
		{
			if (resultForLevel > result)
			{
				return resultForLevel;
			}
		}
		else if (resultForLevel < result && resultForLevel != 0f)
		{
			return resultForLevel;
		}

		return result;
	}

	public void updateUserResultFrom(float result)
	{
		if (currentUserBar == null)
		{
			return;
		}
		updateResultOnFriendBar(currentUserBar, result);
	}

	/// <summary>
	/// Endless shows the raw number. Other modes cut the text to four characters and append the
	/// localized seconds word, so 12.3456 shows as 12.3 and 9.87654 as 9.87.
	/// </summary>
	private void updateResultOnFriendBar(UserBarSmall userbar, float result)
	{
		if (config.module is GameplayModuleEndless)
		{
			userbar.infoText.text = result.ToString();
		}
		else
		{
			string text = result.ToString();
			if (text.Length > 4)
			{
				text = result.ToString().Substring(0, 4);
			}
			userbar.infoText.text = text + " " + Localization.Localize("Seconds");
		}
	}

	/// <summary>
	/// Linear search of the id list. It returns an empty string when the id is not a loaded friend,
	/// and load uses that to drop the result.
	/// </summary>
	public string getNameById(string fbid)
	{
		for (int i = 0; i < _friendsIds.Count; i++)
		{
			if (_friendsIds[i] == fbid)
			{
				return _friendsNames[i];
			}
		}
		return string.Empty;
	}

	public void In()
	{
		GetComponent<Animator>().Play("In");
		Globals.Instance.gameController.AddChildCoroutine(showNextBar(), 0f);
	}

	/// <summary>
	/// Reveals one bar every 0.3 seconds by rescheduling itself until every bar has played. Each
	/// later bar animates slower: bar 0 runs at speed 1 and bar 3 at 0.7. barShowed is never reset,
	/// so the sequence runs once per panel.
	/// </summary>
	private IEnumerator showNextBar()
	{
		yield return new WaitForSeconds(0.3f);
		UserBarSmall userbar = userBars[barShowed];
		Animator an = userbar.GetComponent<Animator>();
		an.speed = 1f - 0.1f * (float)barShowed;
		an.Play("In");
		barShowed++;
		if (barShowed < userBars.Length)
		{
			Globals.Instance.gameController.AddChildCoroutine(showNextBar(), 0f);
		}
	}
}
