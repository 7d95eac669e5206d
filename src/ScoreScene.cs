/*
 * Shows the end-of-level result screen and applies the result to the player's profile.
 * StartManually must be called with the finished module. It takes the result (module.nextNumber
 * minus one for endless levels, elapsed time otherwise), converts it to stars and forces a loss at
 * zero stars. It then updates the games count, best result, unlocked level and hearts, saves, and
 * schedules delayed effects with Invoke: the cup, the friends leaderboard through
 * cloudResultReady, and particles through Shift. When the leaderboard finishes loading it may add
 * a medal, which waits for the cup when both appear. restart, gotoMap and nextLevel play out
 * animations through end, fade out with disappear and hand off to the scene switcher, and the
 * object is destroyed once fading out completes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using Facebook.Unity;
using Parse;

public class ScoreScene : UIScene
{
	public Canvas scoreCanvas;
	public CanvasGroup canvasGroup;
	public Text mainText;

	[SerializeField]Image bg;
	[SerializeField]Image zigzag;
	[SerializeField]ScoreStars stars;
	[SerializeField]Text title;
	[SerializeField]GameObject win;
	[SerializeField]GameObject lost;

	[SerializeField]Animator rewards;
	[SerializeField]Animator cup;
	[SerializeField]Animator medal;

	GameplayModule module;
	float result;

	GameController gameController;
	bool won;

	[SerializeField]FriendPanel friendsPanel;

	[SerializeField]GameObject particles;

	[SerializeField]Sprite[] medalSprites;
	[SerializeField]Image medalIcon;

	enum MedalNames
	{
		Gold,Silver,Bronze
	}

	int countedStars;

	[SerializeField]Text medalRibbonText;
	[SerializeField]Text cupRibbonText;

	public string bestUrl;

	float currentResultAnimated;
	bool panelShowed;
	bool willBeCup;
	bool offlineBetterResult = true;

	new void Start ()
	{
		canvasGroup.alpha = 0f;
	}

	public void StartManually(GameplayModule _module)
	{
		canvasGroup.alpha			= 0f;
		module						= _module;
		// Resets the shown value to zero before the count-up starts from currentResultAnimated.
		textUpdated(0f);

		if(module is GameplayModuleEndless)
		{
			result=(module.nextNumber-1);
		}
		else
		{
			result = module.timeElapsed;
		}

		gameController = Globals.Instance.gameController;

		countedStars = countStarsForModule(module, result);

		// Zero stars turns a win into a loss on the module itself. For example, an endless result
		// below okgoodperfect[0] counts as lost.
		if(countedStars < 1)
		{
			module.won = false;
		}
       

		won = module.won;

		animateMainTextTo(result);

		win.SetActive(won);
		lost.SetActive(!won);

		gameController.userProfile.data.gamesCompleted++;
		Debug.Log("<color=white>Total Games Played </color>(this install) : " + gameController.userProfile.data.gamesCompleted);


		if(won)
		{
			// Tints the background with the level's shadow colour, with its alpha lowered by 0.35.
			bg.color = zigzag.color = module.levelConfig.shadowColor - (new Color(0, 0, 0, 0.35f));
			
			title.text = Localization.Localize("Win");
			title.text = string.Format(title.text, module.levelConfig.levelNumber);
			title.color 		= module.levelConfig.uiColor;
			mainText.color 		= module.levelConfig.uiColor;

			stars.setStarsCount(countedStars);

			float oldResult = gameController.userProfile.getResultForLevel(module.levelConfig.levelNumber);

			// For endless levels a higher result is better. For timed levels a lower one is
			// better, and a stored 0 counts as no earlier result, so an old 42.5 s against a new
			// 40.1 s is a new best.
			offlineBetterResult = false;

			if(module is GameplayModuleEndless)
			{
				if(oldResult < result)
					offlineBetterResult = true;
			}
			else
			{
				if(oldResult > result || oldResult == 0)
					offlineBetterResult = true;
			}

			Debug.Log(" √ offline better result - "+offlineBetterResult);

			if(offlineBetterResult)
			{
				// The cloud is sent the result only when a userId is set, and cloudResultReady is
				// called back when that finishes. Without a new best, the leaderboard is instead
				// shown after 3 s.
				gameController.userProfile.saveResultForLevel(module.levelConfig.levelNumber, result, countedStars);
				
				if(gameController.userProfile.data.userId != string.Empty)
					Globals.Instance.parseController.sendResultForLevel(Globals.Instance.gameController.userProfile.data.userId, module.levelConfig.levelNumber, result, countedStars, (module is GameplayModuleEndless), cloudResultReady);
				willBeCup = true;
				// The cup appears 3.5 s later. willBeCup lets addMedal know to wait for it.
				Invoke("addCup", 2f+1.5f);
			}
			else
			{
				Invoke("cloudResultReady", 3f);
			}

			// The next level is unlocked only when the level just played was the highest one
			// unlocked, so replaying an earlier level unlocks nothing.
			if(gameController.userProfile.data.lastLevelPlayed == gameController.userProfile.data.lastLevelUnlocked)
			{
				gameController.userProfile.data.lastLevelUnlocked++;

				Analytica.logEvent("LevelUnlocked", new Dictionary<string,string>(){
					{"levelId", module.levelConfig.levelNumber.ToString()}});

				Debug.Log("lastLevelUnlocked +1");
			}

			NNAudio.playAudioOn("Audio/SFX/Events/ScoreWin", gameObject, Vector3.zero, 0.4f);
			NNAudio.playAudioOn("Audio/SFX/Events/ScoreTimeCounter", gameObject, Vector3.zero, 1.5f);
		}
		else
		{
			// On a loss, particles and title are re-pointed to children of the lost panel, so
			// Shift and enableParticles later act on the loss particles.
			particles = lost.transform.Find("YouLostParticles").gameObject;
			enableParticles(false);

			title = lost.transform.Find("Title").GetComponent<Text>();
			title.text = Localization.Localize("Lost");

			gameController.userProfile.heartsNumDecrease();

			NNAudio.playAudioOn("Audio/SFX/Events/ScoreLost", gameObject);
		}
		
		gameController.Save();
		gameController.userProfile.Save();

		module.reset();

		canvasGroup.blocksRaycasts = true;

		Audio audio = Globals.Instance.audio;

		audio.highPass(Audio.MixerModes.scoreMode);

		if(won)
		{
			// The particle delay grows with the stars: 3 stars give 2.5 + 1.5 = 4 s.
			Invoke("Shift", 2.5f+0.5f*countedStars);
		}
		else
		{
			audio.musicGameplay.disappear();

			audio.musicLegend.appear();

			Invoke("Shift", 0.5f);
		}
	}

	public void animateMainTextTo(float _to)
	{
		// Counts up from the last shown value after a 0.5 s delay, lasting 1.5 s plus 0.3 s per
		// star, so 2 stars take 2.1 s. textUpdated redraws each step and textAnimated punches the
		// scale at the end.
		iTween.ValueTo(gameObject, iTween.Hash
			               ("from", currentResultAnimated,
			               "to", _to,
			               "time", (1.5f+0.3f*countedStars),
			               "delay", 0.5f,
			               "easetype", iTween.EaseType.easeInOutCirc,
			               "oncomplete", "textAnimated", "oncompletetarget", gameObject,
			               "onupdate", "textUpdated", "onupdatetarget", gameObject
			               ));
	}

	void textUpdated(float value)
	{
		currentResultAnimated = value;

		if(module is GameplayModuleEndless)
		{
			// Endless results show as whole numbers and timed results as minutes and seconds.
			mainText.text = ((int)value).ToString();
		}
		else
		{
			mainText.text = Utils.FloatToTime(value, "0:00.00");
		}
	}

	void textAnimated()
	{
		iTween.PunchScale(mainText.gameObject, Vector3.one/5f, 3f);
	}

	public void cloudResultReady()
	{
		Debug.Log("Score Scene: result sent");

		if(FB.IsLoggedIn)
		{
			// The delegate is set before loading so completion reaches leaderBoardLoaded.
			// panelShowed keeps the In animation to one play if this runs again.
			friendsPanel.completedDelegate = leaderBoardLoaded;
			friendsPanel.loadAndShow(module.levelConfig, gameController.userProfile.friendsDatas);
			
			if(!panelShowed)
				friendsPanel.In();

			panelShowed = true;
		}

	}

	public void leaderBoardLoaded()
	{
		bool withMedal = friendsPanel.withMedal;

		if(withMedal)
		{
			addMedal();

			int medalIndex = friendsPanel.medalIndex;
			// medalIndex picks both the sprite and the ribbon text, so index 0 shows "#1".
			medalIcon.sprite = medalSprites[medalIndex];

			MedalNames[] values = (MedalNames[]) System.Enum.GetValues(typeof(MedalNames));

			object medalName = values.GetValue(medalIndex);

			medalRibbonText.text = "#"+(medalIndex+1);
		}
	}

	void Shift()
	{
		Debug.Log("win shift");

		if(won)
		{
			if(countedStars == 3)
			{
				enableParticles(true);
			}
		}
		else
		{
			enableParticles(true);
		}
	}

	void enableParticles(bool _enabled = true)
	{
		particles.gameObject.SetActive(_enabled);
		enableEmission(_enabled);
	}

	void enableEmission(bool _enabled)
	{
		ParticleSystem[] particleSystems = particles.GetComponentsInChildren<ParticleSystem>();

		foreach(ParticleSystem ps in particleSystems)
		{
			ps.enableEmission = _enabled;
		}
	}

	void addMedal()
	{
		// When a new record also brings a cup, the medal retries every 0.4 s until addCup has run.
		// It then plays the rewards "Shift" animation before showing the medal.
		if(offlineBetterResult && willBeCup)
		{
			if(cupShowed)
			{
				rewards.Play("Shift");
			}
			else
			{
				Invoke("addMedal", 0.4f);
				return;
			}
		}

		medal.gameObject.SetActive(true);
		medal.enabled = true;
		medal.Play("Go");

		NNAudio.playAudioOn("Audio/SFX/Events/NewMedal", medal.gameObject);
	}

	bool cupShowed = false;

	void addCup()
	{
		cupShowed = true;
		cup.gameObject.SetActive(true);
		cup.enabled = true;
		cupRibbonText.text = Localization.Localize("NewRecord").ToUpper();
		cup.Play("Go");
      

		NNAudio.playAudioOn("Audio/SFX/Events/NewRecord", cup.gameObject);    
	}


	/// <summary>
	/// Endless levels earn one star per threshold reached: with thresholds 10, 20 and 30, a result
	/// of 25 gives 2 stars. Timed levels always earn one star plus one for each of the first two
	/// thresholds not exceeded: with 30 and 45, a time of 40 gives 2 stars and 25 gives 3.
	/// </summary>
	public static int countStarsForModule(GameplayModule module, float result)
	{
		int[] okgoodperfect = module.levelConfig.okgoodperfect;
		int starsCount = 0;

		if(module is GameplayModuleEndless)
		{
			if(result >= okgoodperfect[0])
				starsCount++;
			if(result >= okgoodperfect[1])
				starsCount++;
			if(result >= okgoodperfect[2])
				starsCount++;
		}
		else
		{
			starsCount++;
			if(result <= okgoodperfect[0])
				starsCount++;
			if(result <= okgoodperfect[1])
				starsCount++;
		}

		return starsCount;
	}

	public void showLives()
	{
		LegendScene.addLivesPopup();
	}

	void Update()
	{
		// Sways the zigzag horizontally by sin(time) × 5, so it moves between -5 and 5 units.
		if(win)
		{
			zigzag.GetComponent<RectTransform>().anchoredPosition = 
				new Vector2(Mathf.Sin(Time.time)/2f*10f, 0);
		}
	}

	public void restart()
	{
		// Without hearts and without unlimited lives, this only opens the lives popup.
		if(Globals.Instance.gameController.userProfile.data.heartsNum <= 0 && !Globals.Instance.gameController.userProfile.data.unlimitedLives)
		{
			LegendScene.addLivesPopup();
			return;
		}

		end();
		
		// The 0.8 s delay lets the Out animations started by end play before gameplay reappears.
		Invoke("laterRestart", 0.8f);
	}

	void laterRestart()
	{
		disappear(1f);
		Globals.Instance.scenesSwitcher.transitions.transitionOUT(0, 2f);
		Globals.Instance.scenesSwitcher.gameplayScene.prepareField();
		Globals.Instance.scenesSwitcher.gameplayScene.appear();

		Audio audio = Globals.Instance.audio;
		audio.highPass(Audio.MixerModes.defaultMode);
	}

	public override void appear (float delay = -1.0f, float time = -1.0f)
	{
		if(delay < 0.0f)
		{
			// A negative delay falls back to the global default animation time.
			delay = Globals.Instance.defaultAnimationTime;
		}

		gameObject.SetActive(true);
		enableColliders(false);
		fadeTo(1f, delay, "appearingStarted", "appearingCompleted");

		scoreCanvas.worldCamera = Globals.Instance.cameras.uiCamera.currentCamera;

		particles.gameObject.SetActive(false);
	}
	
	void fadeTo(float to, float delay, string start, string complete)
	{
		Debug.Log("score scene fade to "+ to+" "+gameObject+" canvas = "+canvasGroup);
		
		// Stops any running tween on this object first, so an appearing fade and a disappearing
		// fade don't both drive the alpha.
		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, iTween.Hash
			("name", "SceneAppearing",
			 "from", canvasGroup.alpha,
			 "to", to,
			 "time", 1f,
			 "delay", delay,
			 "onupdatetarget", gameObject,
			 "onupdate", "onFadingUpdate",
			 "easetype", iTween.EaseType.easeInOutCirc,
			 "onstart", start,
			 "onstarttarget", gameObject,
			 "oncomplete",complete,
			 "oncompletetarget", gameObject
			));
	}
	
	void onFadingUpdate(float value)
	{
		canvasGroup.alpha = value;
	}
	
	public override void disappear (float delay = 0f, float time = -1.0f)
	{
		// An inactive screen is left alone. The pending Invokes are then cancelled so the
		// leaderboard or particles don't pop up during the fade.
		if(!gameObject.activeSelf) return;

		if(delay < 0.0f)
		{
			delay = Globals.Instance.defaultAnimationTime;
		}
		
		canvasGroup.blocksRaycasts = false;
		enableColliders(false);
		fadeTo(0f, delay, "disappearingStarted", "disappearingCompleted");

		CancelInvoke("checkUpdateResult");
		CancelInvoke("cloudResultReady");
		CancelInvoke("Shift");
		enableEmission(false);
	}

	public void gotoMap()
	{
		preloadLegend();
		Invoke("delayedGotoMap", 0.3f);
	}



	void end()
	{
		if(won)
		{
			stars.flaresOut();

			// The friends panel is animated out only if it was actually shown.
			if(FB.IsLoggedIn && panelShowed)
				friendsPanel.GetComponent<Animator>().Play("Out");

			win.GetComponent<Animator>().Play("Out");
		}
		else
		{
			lost.GetComponent<Animator>().Play("Out");
		}

		Debug.Log("win.GetComponent<Animator>() = "+win.GetComponent<Animator>());
	}

	void delayedGotoMap()
	{
		end();
		disappear(2f);
		Globals.Instance.scenesSwitcher.gotoMap(1.7f);  

		Audio audio = Globals.Instance.audio;
		audio.musicGameplay.disappear();
		audio.musicLegend.appear();
	}

	void preloadLegend()
	{
		int curStage = Globals.Instance.gameController.lastStage;

		// Loads the stage prefabs around the current one, so curStage 4 loads Stage4, Stage5 and
		// Stage6.
		for(int i = curStage-1; i < curStage+2; i++)
		{
			Resources.Load("Prefabs/Legend/Stages/Stage"+(i+1));
		}
	}
	
	public void nextLevel()
	{
		preloadLegend();

		Invoke("delayedNextLevel", 0.2f);
	}

	void delayedNextLevel()
	{
		end();
		disappear(1f);
		Invoke("nextLevelCall", 1f);
		// At 0.3 s the transition covers the screen in the level's background colour; at 1 s
		// nextLevelCall switches to the map and next level.
		Invoke("transition", 0.3f);
	}

	void nextLevelCall()
	{
		Globals.Instance.scenesSwitcher.gotoMapAndNextLevel();
	}

	void transition()
	{
		Globals.Instance.scenesSwitcher.transitions.transitionIN(5, module.levelConfig.bgColor);
	}

	public override void disappearingCompleted()
	{	base.disappearingCompleted();
		// Each score screen is destroyed after it fades out, so it is used only once.
		Destroy(gameObject);
	}
}
