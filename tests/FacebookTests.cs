/*
 * Plays the game through its scenes by clicks and taps, with Host.Run letting game time pass,
 * against the Facebook and Parse APIs. It then checks what ends up in the local profile, in the
 * server's Result rows and user record, and on screen. Each case seeds or reads server rows
 * directly through Parse queries, so it checks what the game itself sent or fetched. The helpers
 * sign in from the logo, open the level popup, and write or fetch results.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using Parse;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Facebook sign-in, friends, the cloud copy of the profile, results and the leaderboard.
/// The local player and friends are those of stubs/Facebook/player.json.
/// </summary>
public class FacebookTests : GameTest
{
	/// <summary>
	/// The player and three friends; the friend list is expected in the order of these three
	/// friends, with the player last.
	/// </summary>
	const string playerId = "100004512873301";
	const string samId = "100003987112045", jamieId = "100006230458817", robinId = "100001774290362";

	UserProfile profile {
		get { return Globals.Instance.gameController.userProfile; }
	}

	void signInFromLogo()
	{
		StartGame();
		Click("ScenesSwitcher/LOGO/Canvas/FBButton");
		Host.Run(1);
	}

	/// <summary>The level popup of map point 1, opened by a tap on it.</summary>
	static LegendPopup openLevelPopup()
	{
		Tap(Find("ScenesSwitcher/LEGEND/LegendPivot/MapPoints/MapPoint1"));
		Host.Run(1.5f);
		return Find("ScenesSwitcher/LEGEND/UICanvas").GetComponentInChildren<LegendPopup>();
	}

	static void serverResult(string fbid, int level, float result, int stars = 2)
	{
		ParseObject row = new ParseObject("Result");
		row["fbid"] = fbid;
		row["levelid"] = level;
		row["result"] = result;
		row["stars"] = stars;
		// Wait blocks until the save ends, so the row is on the server before the game looks for
		// it.
		row.SaveAsync().Wait();
	}

	static List<ParseObject> serverResults(string fbid)
	{
		// Sorted by level id, so index 0 is the lowest level that has a result.
		return ParseObject.GetQuery("Result").WhereEqualTo("fbid", fbid).FindAsync().Result.OrderBy(r => r.Get<int>("levelid")).ToList();
	}

	/// <summary>The server's user of the local player, as a fresh copy.</summary>
	static ParseUser serverUser()
	{
		ParseUser current = ParseUser.CurrentUser;
		// Queried anew rather than read from CurrentUser, so the fields are the ones saved on the
		// server, not the local object's.
		return new ParseQuery<ParseUser>("_User").FindAsync().Result.Single(u => u.ObjectId == current.ObjectId);
	}

	[Fact]
	public void LogoButtonSignsInAndFillsTheProfile()
	{
		signInFromLogo();

		Assert.True(FB.IsLoggedIn);
		FBButton button = Find("ScenesSwitcher/LOGO").GetComponent<LogoScene>().fbButton;
		// Once signed in, the logo's Facebook button is hidden and its label reads Logout.
		Assert.False(button.gameObject.activeSelf);
		Assert.Equal("Logout", button.buttonText.text);

		UserProfileData data = profile.data;
		Assert.Equal(playerId, data.userId);
		Assert.Equal("Alex", data.userName);
		Assert.Equal("Morgan", data.userSurname);
		// The player's avatar is the large picture; friends get the small one.
		Assert.Equal("https://graph.facebook.com/" + playerId + "/picture?type=large", data.avatar);
		Assert.Equal(new[] { samId, jamieId, robinId, playerId }, profile.friendsDatas.Select(f => f.userId));
		Assert.Equal("Jamie", profile.friendsDatas[1].userName);
		Assert.Equal("Chen", profile.friendsDatas[1].userSurname);
		// The local save file is named after the Facebook id.
		Assert.Equal(playerId + ".gd", UserProfile.filename);
		Assert.Equal(playerId, PlayerPrefs.GetString("lastLoggedId", ""));

		// Signed in without the friends permission: the player alone is listed.
		FB.LogInWithReadPermissions(new[] { "public_profile" });
		Globals.Instance.fbController.GetFriends();
		Assert.Equal(new[] { playerId }, profile.friendsDatas.Select(f => f.userId));
	}

	[Fact]
	public void CloudProfileIsMergedBothWays()
	{
		// A local profile ahead of the server sends its results up.
		StartGame();
		profile.data.lastLevelUnlocked = 4;
		profile.data.gamesCompleted = 3;
		profile.saveResultForLevel(1, 12.5f, 3);
		profile.saveResultForLevel(3, 30f, 1);
		Click("ScenesSwitcher/LOGO/Canvas/FBButton");
		// Eight seconds let the sign-in, the profile upload and the result uploads all finish.
		Host.Run(8);

		ParseUser user = serverUser();
		Assert.Equal(playerId, user["fbid"]);
		Assert.Equal("Alex", user["name"]);
		Assert.Equal("Morgan", user["surname"]);
		Assert.Equal(4, user.Get<int>("lastLevelUnlocked"));
		Assert.Equal(3, user.Get<int>("gamesCompleted"));
		// The hearts go up from the profile, whatever their count.
		Assert.Equal(profile.data.heartsNum, user.Get<int>("hearts"));
		List<ParseObject> results = serverResults(playerId);
		Assert.Equal(new[] { 1, 3 }, results.Select(r => r.Get<int>("levelid")));
		Assert.Equal(12.5f, results[0].Get<float>("result"));
		Assert.Equal(1, results[1].Get<int>("stars"));

		// The same player signs in on a new device: the server is ahead and brings its progress down.
		user["gamesCompleted"] = 9;
		user.SaveAsync().Wait();
		// A level-2 result the local profile never had, so it can only come from the server.
		serverResult(playerId, 2, 20f, 2);
		FB.LogOut();
		Restart();
		signInFromLogo();
		// After the restart the profile holds the server's progress: 9 games, level 2's 20 s, and
		// the level 1 and 3 results uploaded earlier.
		Assert.Equal(4, profile.data.lastLevelUnlocked);
		Assert.Equal(9, profile.data.gamesCompleted);
		Assert.Equal(12.5f, profile.getResultForLevel(1));
		Assert.Equal(20f, profile.getResultForLevel(2));
		Assert.Equal(1f, profile.getStarsForLevel(3));
	}

	[Fact]
	public void WonLevelWithABetterResultSendsIt()
	{
		signInFromLogo();
		HandOn(new GameplayModuleClassic(), 1, 20f, 10, true);
		Host.Run(8);
		ParseObject row = serverResults(playerId).Single();
		Assert.Equal(20f, row.Get<float>("result"));
		// A win at 20 s gives three stars, and only one row exists for the level.
		Assert.Equal(3, row.Get<int>("stars"));

		// A slower replay is no better: nothing is sent.
		Click("ScenesSwitcher/SCORE/Canvas/Win/Map");
		Host.Run(4);
		HandOn(new GameplayModuleClassic(), 1, 30f, 10, true);
		Host.Run(8);
		Assert.Equal(20f, serverResults(playerId).Single().Get<float>("result"));

		// With the server out of reach a better result is kept here and the board still opens.
		Click("ScenesSwitcher/SCORE/Canvas/Win/Map");
		Host.Run(4);
		// Only log lines written from here on are checked.
		int from = log.Count;
		ParseClient.offline = true;
		HandOn(new GameplayModuleClassic(), 1, 15f, 10, true);
		Host.Run(8);
		Assert.Equal(15f, profile.getResultForLevel(1));
		// Even offline, the score scene goes through its send step and logs no line beginning
		// "System.".
		Assert.Contains("Score Scene: result sent", log.Skip(from));
		Assert.DoesNotContain(log.Skip(from), l => l.StartsWith("System."));
	}

	[Fact]
	public void LeaderboardRanksFriendsWithThePlayersPlaceAndMedal()
	{
		StartGame();
		profile.saveResultForLevel(1, 22f, 3);
		// The player's 22 s is already on the server, so the slower 30 s win below leaves it in
		// place.
		serverResult(playerId, 1, 22f, 3);
		serverResult(samId, 1, 25f);
		serverResult(jamieId, 1, 30f);
		// A friend's level-2 row must not appear on level 1's board.
		serverResult(samId, 2, 10f);
		Click("ScenesSwitcher/LOGO/Canvas/FBButton");
		Host.Run(1);
		Click("ScenesSwitcher/LOGO/Canvas/Play");
		Host.Run(4);
		HandOn(new GameplayModuleClassic(), 1, 30f, 10, true);
		Host.Run(8);

		const string friends = "ScenesSwitcher/SCORE/Canvas/Win/Friends/";
		// Times rank in ascending order, 22, 25 and 30 s; the third friend has no level-1 result,
		// so there is no fourth bar.
		Assert.Equal(new[] { "Alex Morgan", "Sam Rivera", "Jamie Chen" }, new[] { 0, 1, 2 }.Select(i => Find(friends + "Bar" + i + "/Title").GetComponent<Text>().text));
		Assert.Equal(new[] { "1st", "2nd", "3rd" }, new[] { 0, 1, 2 }.Select(i => Find(friends + "Bar" + i + "/Rank").GetComponent<Text>().text));
		Assert.Equal("22 sec", Find(friends + "Bar0/Info").GetComponent<Text>().text);
		Assert.Null(Find(friends + "Bar3"));
		Assert.NotNull(Find(friends + "Bar0/Medal"));
		Assert.Null(Find(friends + "Bar1/Medal"));
		// First place shows the reward medal as "#1" with the Gold sprite, and only the first bar
		// carries a medal.
		Assert.True(Find("ScenesSwitcher/SCORE/Canvas/Win/Rewards/Medal").activeSelf);
		Assert.Equal("#1", Find("ScenesSwitcher/SCORE/Canvas/Win/Rewards/Medal/Ribbon").GetComponent<Text>().text);
		Assert.Equal("Gold", Find("ScenesSwitcher/SCORE/Canvas/Win/Rewards/Medal/Icon").GetComponent<Image>().sprite.name);

		// The level popup on the map lists the same places.
		Click("ScenesSwitcher/SCORE/Canvas/Win/Map");
		Host.Run(3);
		LegendPopup popup = openLevelPopup();
		// Signed in, the popup hides its login button and lists the same three places.
		Assert.False(popup.FBLogin.gameObject.activeSelf);
		UserBarSmall[] bars = popup.friendsPanel.userBars;
		Assert.Equal(new[] { "Alex Morgan", "Sam Rivera", "Jamie Chen" }, bars.Take(3).Select(b => b.titleText.text));
		Assert.Equal(new[] { "22 sec", "25 sec", "30 sec" }, bars.Take(3).Select(b => b.infoText.text));
		Assert.Equal("3rd", bars[2].rankText.text);
		Assert.True(bars[2].gameObject.activeInHierarchy);
	}

	[Fact]
	public void ALeaderboardLongerThanItsBarsShowsTheFirstFourAndThePlayersMedal()
	{
		StartGame();
		profile.saveResultForLevel(1, 20f, 3);
		string[] ids = { playerId, samId, jamieId, robinId, "100009000000001" };
		for (int i = 0; i < ids.Length; i++)
			serverResult(ids[i], 1, 20f + i);
		Click("ScenesSwitcher/LOGO/Canvas/FBButton");
		Host.Run(1);
		// A fifth friend, added only to the local list, makes five results on the server (20 to 24
		// s), more than the four bars.
		profile.friendsDatas.Add(new UserProfileData { userId = ids[4], userName = "Kim", userSurname = "Lee" });
		Click("ScenesSwitcher/LOGO/Canvas/Play");
		Host.Run(4);
		HandOn(new GameplayModuleClassic(), 1, 30f, 10, true);
		Host.Run(8);

		const string friends = "ScenesSwitcher/SCORE/Canvas/Win/Friends/";
		// Only the four fastest fill the bars, and the player in first still gets the medal.
		Assert.Equal(new[] { "Alex Morgan", "Sam Rivera", "Jamie Chen", "Robin Okafor" }, new[] { 0, 1, 2, 3 }.Select(i => Find(friends + "Bar" + i + "/Title").GetComponent<Text>().text));
		Assert.True(Find("ScenesSwitcher/SCORE/Canvas/Win/Rewards/Medal").activeSelf);
	}

	[Fact]
	public void SettingsButtonSignsOutAndTheLevelPopupOffersTheLogin()
	{
		signInFromLogo();
		Click("ScenesSwitcher/LOGO/Canvas/Play");
		Host.Run(4);
		Click("ScenesSwitcher/LEGEND/UICanvas/Settings/SettingsButton");
		// The settings Facebook button signs out of both Facebook and Parse.
		Click("ScenesSwitcher/LEGEND/UICanvas/Settings/Panel/FBLogin");
		Assert.False(FB.IsLoggedIn);
		Assert.Null(ParseUser.CurrentUser);
		Click("ScenesSwitcher/LEGEND/UICanvas/Settings/SettingsButton");
		Host.Run(1);

		LegendPopup popup = openLevelPopup();
		// Signed out, the popup offers the login button and hides the friends panel.
		Assert.True(popup.FBLogin.gameObject.activeSelf);
		Assert.False(popup.friendsPanel.gameObject.activeSelf);

		// Its login button signs in again and shows the friends.
		Host.pointerOverUI = true;
		popup.FBLogin.GetComponent<Button>().Press();
		Host.pointerOverUI = false;
		Host.Run(1);
		Assert.True(FB.IsLoggedIn);
		Assert.NotNull(ParseUser.CurrentUser);
		Assert.True(popup.friendsPanel.gameObject.activeSelf);
	}

	[Fact]
	public void BetterResultRuleForTimesAndCounts()
	{
		signInFromLogo();
		ParseController parse = Globals.Instance.parseController;
		// Level 7 holds a time of 20 s and level 12 a count of 30, both already on the server.
		serverResult(playerId, 7, 20f, 2);
		serverResult(playerId, 12, 30f, 2);

		// A time: lower is better; a slower one keeps the server's and takes it locally.
		parse.sendResultForLevel(playerId, 7, 26f, 1, false);
		// A count (endless): higher is better.
		parse.sendResultForLevel(playerId, 12, 41f, 3, true);
		Host.Run(6);
		// Rows are sorted by level id, so index 0 is level 7 and index 1 is level 12.
		Assert.Equal(20f, serverResults(playerId)[0].Get<float>("result"));
		// The slower 26 s loses, and the profile takes the server's 20 s.
		Assert.Equal(20f, profile.getResultForLevel(7));
		Assert.Equal(41f, serverResults(playerId)[1].Get<float>("result"));

		parse.sendResultForLevel(playerId, 7, 18f, 3, false);
		parse.sendResultForLevel(playerId, 12, 35f, 2, true);
		Host.Run(6);
		// 18 beats 20 as a time and replaces it, while 35 is lower than 41 as a count and loses,
		// so the profile takes 41.
		Assert.Equal(18f, serverResults(playerId)[0].Get<float>("result"));
		Assert.Equal(41f, serverResults(playerId)[1].Get<float>("result"));
		Assert.Equal(41f, profile.getResultForLevel(12));
		// Better results overwrite the existing rows; no new rows are added.
		Assert.Equal(2, serverResults(playerId).Count);
	}

	[Fact]
	public void TheLivesPopupInvitesFriendsForAHeartEachOncePerDelay()
	{
		signInFromLogo();
		Click("ScenesSwitcher/LOGO/Canvas/Play");
		Host.Run(5);
		profile.data.heartsNum = 1;
		Click(LivesTests.SettingsPath + "LivesSet");
		Host.Run(1);
		GameObject invite = Find(LivesTests.Canvas + "LivesPopup/LivesPanel/Buttons/Invite");
		long delay = Find(LivesTests.Canvas + "LivesPopup").GetComponent<LivesPopup>().inviteTimeoutInTicks;
		Click(LivesTests.Canvas + "LivesPopup/LivesPanel/Buttons/Invite");
		// Starting from one heart, inviting the three friends adds a heart each, giving 4, and the
		// button is then hidden.
		Assert.Equal(4, profile.data.heartsNum);
		Assert.False(invite.activeSelf);

		// Once the delay has passed it shows again; the hearts stop at the maximum.
		Click(LivesTests.Canvas + "LivesPopup/Background");
		Host.Run(1);
		// Moves the last invite back by one full delay, so the delay has passed without waiting.
		profile.data.lastInviteTime -= delay;
		Click(LivesTests.SettingsPath + "LivesSet");
		Host.Run(1);
		Click(LivesTests.Canvas + "LivesPopup/LivesPanel/Buttons/Invite");
		// The second invite would go past the maximum, so the hearts stop at maximumLives.
		Assert.Equal(Globals.Instance.gameController.settingsProfile.maximumLives, profile.data.heartsNum);
	}

	[Fact]
	public void AFailedSignInLeavesThePlayerSignedOutFromTheLogoTheLevelPopupAndTheSettings()
	{
		string file = Path.Combine(AppContext.BaseDirectory, "Facebook", "player.json");
		string player = File.ReadAllText(file);
		// A profile with a name but no id makes the sign-in fail; the finally block puts the
		// original file back.
		File.WriteAllText(file, "{ \"name\": \"Alex Morgan\" }");
		try {
			StartGame();
			Click("ScenesSwitcher/LOGO/Canvas/FBButton");
			Host.Run(1.5f);
			Assert.False(FB.IsLoggedIn);
			Assert.Equal("Login", text("ScenesSwitcher/LOGO/Canvas/FBButton/Text"));

			Click("ScenesSwitcher/LOGO/Canvas/Play");
			Host.Run(4);
			LegendPopup popup = openLevelPopup();
			Host.pointerOverUI = true;
			popup.FBLogin.GetComponent<Button>().Press();
			Host.pointerOverUI = false;
			Host.Run(1);
			Assert.False(FB.IsLoggedIn);
			Assert.True(popup.FBLogin.gameObject.activeSelf);

			Click("ScenesSwitcher/LEGEND/UICanvas/Settings/SettingsButton");
			Click("ScenesSwitcher/LEGEND/UICanvas/Settings/Panel/FBLogin");
			Host.Run(6);
			Assert.False(FB.IsLoggedIn);
			Assert.Equal("Login", text("ScenesSwitcher/LEGEND/UICanvas/Settings/Panel/FBLogin/Text"));
			// All three ways of signing in fail without logging any exception.
			Assert.DoesNotContain(log, l => l.Contains("Exception:"));
		} finally {
			File.WriteAllText(file, player);
		}
	}

	[Fact]
	public void FriendsPopupShowsOneCellPerFriendButThePlayer()
	{
		signInFromLogo();
		FriendsPopup popup = (FriendsPopup)Globals.Instance.cameras.addSharedPopup("FriendsPopup");
		popup.appearWithFriendsArray(profile.friendsDatas);
		Host.Run(1);

		Transform content = popup.m_tableView.content;
		// One cell per friend, without the player, who is last in friendsDatas.
		Assert.Equal(new[] { "Sam Rivera", "Jamie Chen", "Robin Okafor" },
			Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetComponentInChildren<Text>().text));

		// Reloaded, as when the list scrolls, the table hands back used cells: each shows its own row,
		// and the avatar it showed before is let go.
		Sprite avatar = content.GetChild(0).Find("Avatar").GetComponent<Image>().sprite;
		Texture2D texture = avatar.texture;
		popup.m_tableView.ReloadData();
		Host.Run(0.2f);
		// Unity's == on the old sprite and texture is true once they are destroyed, which shows
		// the reused cell let them go.
		Assert.True(avatar == null && texture == null);
		Assert.Equal(new[] { "Sam Rivera", "Jamie Chen", "Robin Okafor" },
			Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetComponentInChildren<Text>().text));
		Assert.Equal(new[] { 1f, 0f, 1f }, Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetComponent<UserBarBig>().image.color.a));
	}

	[Fact]
	public void NameAndSurnameFromFacebookNames()
	{
		Assert.Equal(new[] { "Alex", "" }, FBController.nameAndSurnameFromString("Alex"));
		// The first word is the name and the remaining words are joined with no space as the
		// surname; a single word leaves the surname empty.
		Assert.Equal(new[] { "Mary", "AnnSmith" }, FBController.nameAndSurnameFromString("Mary Ann Smith"));
		// Surrounding quotation marks are stripped before the split.
		Assert.Equal(new[] { "Jose", "Nunez" }, FBController.nameAndSurnameFromString("\"Jose Nunez\""));

		UserProfileData friend = FBController.UserProfileDataFromFBJson(new JSONObject("{\"name\":\"Sam Rivera\",\"id\":\"" + samId + "\"}"));
		Assert.Equal(samId, friend.userId);
		Assert.Equal("Sam", friend.userName);
		Assert.Equal("Rivera", friend.userSurname);
		// A friend built from the JSON gets the small picture URL for its id.
		Assert.Equal("https://graph.facebook.com/" + samId + "/picture?type=small", friend.avatar);
	}
}
