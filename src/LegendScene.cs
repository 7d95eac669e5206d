/*
 * Drives the scrolling level map: a camera eases vertically toward a target Y kept on the game
 * controller, map points are locked, starred and selected from the user profile, and only the
 * stage prefabs within one stage of the current one stay instantiated. Start places the scene and
 * camera, while StartManually (run when the scene appears or after legendUpdate) rebuilds stages
 * and map point states and starts music and the delayed popups. Selecting a map point reads a
 * level entry from config.json in persistent data and fills a GameLevelConfig with its gameplay
 * module, modificator and stage colors. gotoGamePlay hands that config to the gameplay scene and
 * fades this scene out, and the stage objects are destroyed when the fade completes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

public class LegendScene : UIScene {

	public NNCamera legendCamera;
	public Canvas legendUICanvas;
	public LegendTitle title;
    /// <summary>
    /// Vertical offset of the scene, -stageHeight/3 (-512 for 1536); Update also subtracts it when
    /// working out the current stage.
    /// </summary>
    float startingLegendY;

	/// <summary>
	/// Last mouse screen position while dragging; each frame's drag delta is measured from it and
	/// it is then moved forward.
	/// </summary>
	Vector3		dragOrigin;
	/// <summary>
	/// Scales a drag measured in viewport fractions into world units.
	/// </summary>
	float		dragSpeed = 500;
	/// <summary>
	/// Scroll velocity added to legendTargetY every frame; drags feed it, it decays when released
	/// and is doubled on a fast release.
	/// </summary>
	float		moveY = 0;

	public bool autoChangeLevel;
	/// <summary>
	/// controllable gates clamping, springs, stage changes and input in Update; draggable is reset
	/// on each press so a press that starts on UI does not scroll.
	/// </summary>
	public bool controllable;
	bool draggable;

	public float stageHeight = 1536;
	/// <summary>
	/// Divisor for camera easing: each frame the camera covers 1/smooth of the remaining distance,
	/// so bigger values move it more slowly.
	/// </summary>
	float smooth = 1000;

	/// <summary>
	/// Keyed by zero-based stage index; filled by InstantiateStageNumber and pruned by
	/// reactivateStages.
	/// </summary>
	public Dictionary<int, LegendStage> stages = new Dictionary<int, LegendStage>();
	/// <summary>
	/// Number of loadable stage prefabs (Stage1..Stage10); also the upper bound in
	/// changeStageNumber.
	/// </summary>
	int stagesCount = 10;

	public Transform mapPointsTransform;
	public Transform stagesTransform;
	public List<MapPoint> mapPoints = new List<MapPoint>();

	/// <summary>
	/// Highest scroll target: spreadStages sets it to the top stage's Y (1536 * 9 = 13824) and
	/// recalculateMapPoints may lower it to just below the last unlocked point. Zero turns off the
	/// top cap in Update.
	/// </summary>
	float TopLegendY;
	GameController gameController;
	LegendLinesScript legendLines;

	/// <summary>
	/// Compared with prevAngle3D in Update; a change calls make3D.
	/// </summary>
	[Range(0f, 1f)]
	public float angle3D = 0;
	float prevAngle3D;

	[SerializeField]
	Settings settings;

	/// <summary>
	/// The camera starts a third of a stage below the stored target, so the first frames ease it
	/// upward slowly with smooth at 500. The one-second Invoke re-applies the saved lastStage,
	/// which loads its neighbouring stages and shows its title.
	/// </summary>
	void Start () {
		gameController = Globals.Instance.gameController;
		appearingTime = 2;
		
		Debug.Log ( "LEGEND SCENE START" );

		legendLines = transform.FindChild( "LegendPivot/MapPoints/LegendLines" ).GetComponent<LegendLinesScript>();

		startingLegendY = -stageHeight / 3f;
		gameObject.transform.localPosition = new Vector3( 0, startingLegendY, 0 );

		smooth = 500;
		legendCamera.transform.localPosition = new Vector3( 0, gameController.legendTargetY - stageHeight / 3f, Globals.Instance.defaultCameraPosition.z );

		prepareMapPoints();
		// lastLevelPlayed picks the child named "MapPoint" plus that number; this is null when no
		// such child exists.
		gameController.lastMapPointSelected = mapPointByIndex( gameController.userProfile.data.lastLevelPlayed );

		Invoke( "changeStageNumber", 1 );
        SingleStart();
	}

	/// <summary>
	/// Compares whole names as strings, so "MapPoint10" sorts before "MapPoint2".
	/// </summary>
	static int SortByName(MapPoint o1, MapPoint o2) {
		return o1.name.CompareTo(o2.name);
	}

	/// <summary>
	/// The time argument is ignored; the scene always appears over 2 seconds.
	/// </summary>
	public override void appear(float delay, float time) {
		appearingTime = 2;
		Debug.Log( Time.time + " <color=brown>Legend Scene Appear </color>" + appearingTime );
		base.appear( delay, appearingTime );
	}

	/// <summary>
	/// The selection is cleared before StartManually so recalculateMapPoints does not copy a stale
	/// point's levelid into lastLevelPlayed. zoomCamera(0, 1.4f) tweens back to the default
	/// orthographic size over 1.4 seconds.
	/// </summary>
	public override void appearingStarted() {
        gameController.lastMapPointSelected = null;
		Debug.Log( Time.time + " <color=brown>Legend Scene Appearing Started </color>" + appearingTime );
		StartManually();
		zoomCamera( 0, 1.4f );
		NNAudio.playAudioOn("Audio/SFX/Events/LegendIn", Globals.Instance.scenesSwitcher.gameObject);
		Globals.Instance.scenesSwitcher.transitions.transitionOUT( 3, 2 );
		Globals.Instance.scenesSwitcher.transitions.transitionOUT( 5, 2 );
		base.appearingStarted();
	}

	public override void appearingCompleted() {
		base.appearingCompleted();
	}

	public override void appearingUpdated(float value) {
		base.appearingUpdated(value);
		// Decor strength falls off quadratically: value 0 gives 600, 0.5 gives 150 and 1 gives 0.
		applyNewStrengthToAllDecor((value - 1) * (value - 1) * 600);
	}

	/// <summary>
	/// spreadStages must run before recalculateMapPoints: the first resets TopLegendY to the top
	/// stage and the second may lower it, so reversing them would lose the lowered cap. ratePopup
	/// is cleared so disappearingStarted only closes a popup opened during this visit.
	/// </summary>
	public void StartManually() {
		Debug.Log("LEGEND STAGE START MANUALLY -----------------------------");
		spreadStages();
		recalculateMapPoints();
		controllable = true;
		draggable = true;
        settings.startManually();
        updateUserNumbers();
		Globals.Instance.scenesSwitcher.transitions.transitionOUT( 0, 2 );
        StartCoroutine( "updateFB" );
        ratePopup = null;
        if ( !Globals.Instance.gameController.userProfile.data.rated ) {
            StartCoroutine( "showRateUsPopup" );
        }
        Audio audio = Globals.Instance.audio;
        audio.highPass( Audio.MixerModes.defaultMode );
        audio.musicLegend.appear();
        audio.musicGameplay.disappear();
	}

    /// <summary>
    /// Waits 10 seconds; gotoGamePlay's StopAllCoroutines cancels it if the player leaves earlier.
    /// </summary>
    IEnumerator updateFB() {
        yield return new WaitForSeconds(10);
        Debug.Log ( "<color=yellow>updating fb status</color>" );
        Globals.Instance.fbController.fbLoggedIn();
    }
    RateUsPopup ratePopup;

    /// <summary>
    /// Rate check, worked: with firstRateAt 5 and rateInterval 3, 4 games shows nothing, 5 games
    /// with lastRateGame 0 (never shown) shows it and stores 5, and the next showing needs 8 games.
    /// </summary>
    IEnumerator showRateUsPopup() {
        yield return new WaitForSeconds( 1.5f );
        SettingsProfile profile = Globals.Instance.gameController.settingsProfile;
        int games = Globals.Instance.gameController.userProfile.data.gamesCompleted;
        int lastRateGame = Globals.Instance.gameController.userProfile.data.lastRateGame;
        if( games < profile.firstRateAt) {
            yield break;
        }
        if ( lastRateGame != 0 && games < lastRateGame + profile.rateInterval) {
            yield break;
        }
        Globals.Instance.gameController.userProfile.data.lastRateGame = games;
        Debug.Log ( "<color=yellow>Rate us popup showed</color>" );
        GameObject pref = Prefabs.addPrefab ( "Prefabs/Popups/RateUsPopup", Globals.Instance.scenesSwitcher.sharedUICanvas.GetComponent<Canvas> ().transform, Vector3.zero, 1 );
        ratePopup = pref.GetComponent<RateUsPopup> ();
        yield break;
    }
    public void updateUserNumbers() {
        // Hearts are refreshed before the profile is handed to the lives and boosts sets.
        gameController.userProfile.checkHearts();
        settings.livesSet.userProfile = gameController.userProfile;
        settings.boostsSet.userProfile = gameController.userProfile;
    }
    /// <summary>
    /// Scripted move to the next level: control is off until NextLevelSequence runs 1.2 seconds
    /// later. The played point is highlighted, and if it was the level just below lastLevelUnlocked
    /// the newly unlocked point is shown locked first so NextLevelSequence can visibly unlock it.
    /// The camera jumps to the target without easing.
    /// </summary>
    public void prepareAutoLevelChangeTo() {
        Debug.Log ( "_______________________________________________          ________ _______   ______ _______ prepare auto level change to "+(gameController.userProfile.data.lastLevelPlayed+1) );
        Invoke ( "NextLevelSequence", 1.2f );
        controllable = false;
        gameController.lastMapPointSelected = null;
        int currentIndex = gameController.userProfile.data.lastLevelPlayed;
        MapPoint point = mapPointByIndex ( currentIndex );
        point.activate();
        if ( gameController.userProfile.data.lastLevelPlayed == gameController.userProfile.data.lastLevelUnlocked - 1) {
            currentIndex = gameController.userProfile.data.lastLevelUnlocked;
            point = mapPointByIndex ( currentIndex );
            point.setLocked(true);
        }
        legendCamera.GetComponent<Camera>().transform.localPosition = new Vector3(0, gameController.legendTargetY, Globals.Instance.defaultCameraPosition.z );
    }
    /// <summary>
    /// Advances the profile's lastLevelPlayed by one (4 becomes 5, looked up as "MapPoint5"). With
    /// no such point, control is handed back and nothing else happens; otherwise the point is
    /// selected, unlocked if it equals lastLevelUnlocked, centered, and its popup opens 0.8 seconds
    /// later.
    /// </summary>
    public void NextLevelSequence() {
        controllable = false;
        Debug.Log ("gameController.lastLevelPlayed = " + gameController.userProfile.data.lastLevelPlayed );
        int currentIndex = gameController.userProfile.data.lastLevelPlayed;
        MapPoint point = mapPointByIndex ( currentIndex );
        point.deactivate();
        currentIndex = ++gameController.userProfile.data.lastLevelPlayed;
        point = mapPointByIndex(currentIndex);
        if(point == null) {
            controllable = true;
            return;
        }
        gameController.lastMapPointSelected = point;
        if ( gameController.userProfile.data.lastLevelPlayed == gameController.userProfile.data.lastLevelUnlocked ) {
            Debug.Log ( "<color=yellow> unlocking mappount </color>" + currentIndex );
            point.setLocked(false);
        }
        Debug.Log( "Next Level = " + currentIndex);
        Debug.Log ( "Next MapPoint = " + gameController.lastMapPointSelected );
        NNAudio.playAudioOn("Audio/SFX/legend-movement", gameController.lastMapPointSelected.gameObject, Vector3.zero, 0.1f, 1, 1, 0);
        centerMapPoint(point.transform);
        Invoke( "delayedLegendPopupForMappoint", 0.8f );
    }
    /// <summary>
    /// mapPointClicked loads the level config onto the point before the popup reads it; the forced
    /// flag opens the popup even though control was off, and the popup turns control off again when
    /// the user has lives.
    /// </summary>
    void delayedLegendPopupForMappoint() {
        controllable = true;
        mapPointClicked ( gameController.lastMapPointSelected );
        showLegendPopupForMappoint ( gameController.lastMapPointSelected, true );
    }
	void spreadStages() {
		TopLegendY = stageHeight * (stagesCount - 1);
		reactivateStages();
	}

	/// <summary>
	/// Keeps only stages lastStage-1 to lastStage+1: with lastStage 3, stages 2, 3 and 4 are
	/// created if missing and every other stage is removed and destroyed. TryGetValue leaves stage
	/// null for a missing key.
	/// </summary>
	public void reactivateStages() {
		for(int i=0; i<stagesCount; i++) {

			LegendStage stage = null;
		    stages.TryGetValue( i, out stage );

			if (gameController.lastStage >= i - 1 && gameController.lastStage <= i + 1) {

				if (stage == null) {
					InstantiateStageNumber( i );
				}
			} else {

				if (stage != null) {
					stages.Remove( i );
					Destroy(stage.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Loads prefab "Stage" + (i + 1) and stacks it at i * stageHeight, so index 2 sits at Y 3072.
	/// The stage is registered before Init, then its audio starts at the sounds volume.
	/// </summary>
	void InstantiateStageNumber(int i) {

		LegendStage stage = null;
        stages.TryGetValue( i, out stage );

		if (stage == null) {
			GameObject stageObj = Instantiate (Resources.Load ("Prefabs/Legend/Stages/Stage" + (i + 1)) as GameObject);
			stageObj.transform.SetParent (stagesTransform);
			stageObj.name = "Stage" + (i + 1);
			stage = stageObj.GetComponent<LegendStage> ();
			stageObj.transform.localPosition = Vector3.up * i * stageHeight;
            stages[i] = stage;
			stage.Init ();

			playAllAudioSourcesInStage( stage );
			setVolumeForAllAudioSourcesInStage(stage, gameController.soundsVolume );
		}
	}

	/// <summary>
	/// Runs once: a non-empty list is kept as is, so later calls cost nothing. Lookups go by name,
	/// so the child order does not matter.
	/// </summary>
	void prepareMapPoints() {
		Debug.Log( "Prepare Map Points" );
		if ( mapPoints.Count != 0 ) {
			return;
		}
		mapPoints = new List<MapPoint>();
		MapPoint[] points = mapPointsTransform.GetComponentsInChildren<MapPoint> ();
		foreach ( MapPoint point in points ) {
			mapPoints.Add ( point );
		}
	}

	/// <summary>
	/// For each point: a selected point's levelid is copied into lastLevelPlayed; the point whose
	/// level equals lastLevelUnlocked lowers TopLegendY to its Y minus 5/6 of a stage (Y 5000 gives
	/// 5000 - 1280 = 3720, capped at the top stage); points above lastLevelUnlocked are locked and
	/// the rest unlocked; stars come from the profile by levelid. Lines are then redrawn through
	/// every point.
	/// </summary>
	void recalculateMapPoints() {
		Debug.Log ( "rearrange Map Pounts [" + mapPoints.Count + "] until " + gameController.userProfile.data.lastLevelUnlocked );
		foreach ( MapPoint point in mapPoints ) {

			if(gameController.lastMapPointSelected != null && gameController.lastMapPointSelected.levelid == point.levelid) {
				gameController.userProfile.data.lastLevelPlayed = point.levelid;
			}

			if ( point.level == gameController.userProfile.data.lastLevelUnlocked ) {
				TopLegendY = Mathf.Min(point.transform.localPosition.y - ( stageHeight * 5f / 6f ), ( stageHeight * ( stagesCount - 1 ) ));
			}

			 if ( point.level > gameController.userProfile.data.lastLevelUnlocked ) {
			 	point.setLocked(true);
			 } else {
			 	point.setLocked(false);
			 }

			if ( gameController.userProfile != null ) {

				int starsCount = (int) gameController.userProfile.getStarsForLevel( point.levelid );
				point.setStarsCount( starsCount );
			}
		}
		legendLines.DrawLinesForMapPoints ( mapPoints );

	}

	/// <summary>
	/// A small smooth makes the camera move quickly; Update keeps shrinking it on each controllable
	/// frame. The target is the point's world Y.
	/// </summary>
	public void centerMapPoint(Transform trs) {
		smooth = 30;
		gameController.legendTargetY = trs.TransformPoint( Vector3.zero ).y;
	}
	
	void Update () {
		
		bool lmb = Input.GetMouseButton(0);
		
		// Velocity is applied before the control check, so it is added even during scripted moves.
		gameController.legendTargetY += moveY;
		if(lmb) {
			// While the button is held the velocity is damped by 1.5 each frame, so the map
			// follows the finger closely.
			moveY = moveY / 1.5f;
		}
		
		// Overshoot allowed above the top: 1536 / 4.2 is about 366.
		float addToTopY = stageHeight / 4.2f; 
		
		if(TopLegendY != 0) {
			gameController.legendTargetY = Mathf.Min(TopLegendY + addToTopY, gameController.legendTargetY);
		}
		
		// Easing step, worked: 300 units from the target with smooth 30 moves the camera 10 units
		// this frame.
		legendCamera.transform.localPosition += new Vector3(0, (gameController.legendTargetY - legendCamera.transform.localPosition.y) / smooth, 0);
		
		if(!controllable) {
			return;
		}
		
		// Floor for the target: -stageHeight/3, which is -512.
		gameController.legendTargetY = Mathf.Max(-stageHeight / 3f, gameController.legendTargetY);
		
		// From 30 the divisor drops 25, 20.8, 17.4, 14.5, 12.1, 10.05 and then 8.4, where it
		// stops.
		if(smooth > 10) {
			smooth = smooth/1.2f;
		}
		
		// Soft springs: below 0 the target moves a fifth of the way back (-100 becomes -80); above
		// the top plus a third of the overshoot (about 122) it moves a tenth of the way back, but
		// only while not pressing.
		if(gameController.legendTargetY < 0) {
			gameController.legendTargetY += ( 0 - gameController.legendTargetY ) / 5f;
		} else if(!lmb && gameController.legendTargetY > TopLegendY + (addToTopY / 3f) ) {
			gameController.legendTargetY += ( (TopLegendY + (addToTopY / 3f)) - gameController.legendTargetY ) / 10f;
		}
		
	    // A press checks whether it started on UI, resets the drag origin and velocity, and ends
	    // the frame so no drag is measured yet.
	    if (Input.GetMouseButtonDown(0)) {
			
			draggable = !Utils.isTouchingUI;
			dragOrigin = Input.mousePosition;

			moveY = 0;
			
			return;
		} else if (Input.GetMouseButtonUp(0)) {
			// A release faster than 5 units per frame is doubled into a flick.
			if ( Math.Abs( moveY ) > 5f) {
				moveY *= 2;
			}
		}
		
		if(!draggable) {
			return;
		}
	    if (lmb) {
	        Vector3 pos = Input.mousePosition;
	        // The delta is a viewport fraction times dragSpeed: dragging upward by 10% of the
	        // screen adds -50 to moveY, scrolling the map down.
	        Vector3 move = legendCamera.GetComponent<Camera>().ScreenToViewportPoint(pos - dragOrigin);
	        dragOrigin = pos;
			
			moveY += -move.y * dragSpeed;
	    }  else {
			// With no button held the velocity decays by 1.1 each frame.
			moveY = moveY / 1.1f;
		}
		
		// Stage under the camera, truncated: camera Y 2000 gives (2000 + 512 + 768) / 1536 = 2.13,
		// so stage 2.
		int currentStage = (int) ((legendCamera.transform.localPosition.y - startingLegendY + (stageHeight / 2f)) / stageHeight);

		if(currentStage != gameController.lastStage) {
			changeStageNumber(currentStage);
		}
		
		if(angle3D != prevAngle3D) {
			prevAngle3D = angle3D;
			make3D();
		}
	}

	void make3D() {
	}

	/// <summary>
	/// No-argument form for Invoke; re-applies the saved lastStage.
	/// </summary>
	void changeStageNumber() {
		changeStageNumber( gameController.lastStage );
	}

	/// <summary>
	/// Only 1 to stagesCount - 1 are accepted, so the camera in stage 0 keeps the previous
	/// lastStage and never shows a title for stage 0.
	/// </summary>
	void changeStageNumber(int newStageNumber) {
		
		if(newStageNumber <= 0 || newStageNumber >= stagesCount) {
			return;
		}
		gameController.lastStage = newStageNumber;
		
		if(newStageNumber != 0) {
			StartCoroutine( "showTitleDelayed", newStageNumber );
		}
		reactivateStages();
		
	}

	/// <summary>
	/// After half a second a title prefab named "TitleStage" plus the number is added, and the
	/// title field now points at the new one.
	/// </summary>
	IEnumerator showTitleDelayed(int stageNumber) {
		yield return new WaitForSeconds( 0.5f );

		GameObject titleObj = Prefabs.addPrefab( "Prefabs/Legend/LegendTitle", legendUICanvas.transform, new Vector3(0, -100, -30), 0.8f );
		titleObj.name = "TitleStage" + stageNumber;
		title = titleObj.GetComponent<LegendTitle>();
		title.setNumber(stageNumber);
		yield break;
	}

	/// <summary>
	/// The pending call is cancelled by gotoGamePlay if the player leaves first.
	/// </summary>
	public void legendUpdate(float delay) {
		Invoke( "delayedLegendUpdate", delay );
	}
	/// <summary>
	/// Runs StartManually on the switcher's legend scene, then saves both controller and profile.
	/// </summary>
	void delayedLegendUpdate() {
		Debug.Log ( "<color=white>updating legend</color>" );
		Globals.Instance.scenesSwitcher.legendScene.StartManually();
		gameController.Save();
		gameController.userProfile.Save();
	}

	/// <summary>
	/// Linear search by name: index 7 matches "MapPoint7"; returns null when no point has that
	/// name.
	/// </summary>
	MapPoint mapPointByIndex(int index) {
		foreach ( MapPoint point in mapPoints ) {
			if ( point.name == ( "MapPoint" + index ) ) {
				return point;
			}
		}
		return null;
	}

	/// <summary>
	/// Moves the highlight from the old selection to the clicked point, centers it and loads its
	/// level data. loadFullJsonData picks the level from the profile's lastLevelPlayed, so that
	/// value decides which level's data ends up on the clicked point.
	/// </summary>
	public void mapPointClicked(MapPoint mapPoint) {
		Debug.Log ( " ----------------------------------------------------------------> Map Point Clicked " + mapPoint + " " + mapPoint.level );
		settings.close();
		gameController = Globals.Instance.gameController;
		if ( gameController.lastMapPointSelected != null ) {
			gameController.lastMapPointSelected.deactivate();
		}
		mapPoint.activate();
		gameController.lastMapPointSelected = mapPoint;
		centerMapPoint( mapPoint.transform );
		loadFullJsonData();
	}

    /// <summary>
    /// Parsed config, read once per scene instance and reused by both loaders.
    /// </summary>
    private JSONObject configJson;

	/// <summary>
	/// Reads config.json from persistentDataPath; empty content leaves configJson null.
	/// </summary>
	void prepareJsonObj() {
        if ( configJson != null ) return;
        string path = Path.Combine(Application.persistentDataPath, "config.json");
		string jsonString = File.ReadAllText(path);
        Debug.Log ( "CONFIG: prepared from persistent " + path );
        bool exists = File.Exists( path );
        Debug.Log ( "CONFIG: persistent exists? " + exists );
        if(jsonString == string.Empty || jsonString == null) {
            Debug.Log ( "PANIC : no config" );
            return;
        }
        configJson = new JSONObject(jsonString);
        Debug.Log ( "CONFIG: --------------------------------------- working with config revision " + configJson["_rev"] );
	}

	/// <summary>
	/// Reads gameplaydata.levels[lastLevelPlayed].level. Text fields are taken from ToString,
	/// lowercased and passed through Utils.RemoveSymbolsFromString before matching; numbers are
	/// parsed from their ToString form. levelId is then replaced by the entry's own "id".
	/// </summary>
	void loadFullJsonData() {
        prepareJsonObj();
		JSONObject levels = configJson["gameplaydata"].GetField( "levels" );
		int levelId = Globals.Instance.gameController.userProfile.data.lastLevelPlayed;
		JSONObject levelData = levels[levelId].GetField("level");
		string fieldType = levelData.GetField("field").ToString().ToLower();
		fieldType = Utils.RemoveSymbolsFromString(fieldType);
		string gameplayType = levelData.GetField("gameplaytype").ToString().ToLower();
		gameplayType = Utils.RemoveSymbolsFromString(gameplayType);
		string modificator = levelData.GetField("modificator").ToString().ToLower();
		modificator = Utils.RemoveSymbolsFromString(modificator);
		int stageNum = int.Parse( levelData.GetField("stage").ToString() );
		levelId = int.Parse( levelData.GetField("id").ToString() );
		
		GameplayModule module = null;
		
		Debug.Log("gameplayType = " + gameplayType);
		// An unrecognised gameplaytype falls back to the base GameplayModule.
		switch (gameplayType) {
			case "classic":
				module = new GameplayModuleClassic();
				break;
			case "remove":
				module = new GameplayModuleRemovable();
				break;
			case "memory":
				module = new GameplayModuleMemory();
				break;
			case "endless":
				module = new GameplayModuleEndless();
				break;
			default:
                Debug.Log("default");
				module = new GameplayModule();
				break;
		}
		
		StageModificator stageModificator = null;
		
		// An unrecognised modificator falls back to the base StageModificator.
		switch (modificator) {
			case "swap":
				stageModificator = new ModificatorSwap();
				break;
			case "crazy":
				stageModificator = new ModificatorCrazyNumbers();
				break;
			case "fire":
				stageModificator = new ModificatorFire();
				break;
			default:
				stageModificator = new StageModificator();
				break;
		}
		Debug.Log("module = " + module + " for level " + levelId);
		
		module.maxTime = int.Parse(levelData.GetField("maxtime").ToString());
		module.numbersCountDefault = int.Parse(levelData.GetField("numberscount").ToString());
		module.numbersCount = module.numbersCountDefault;
		float combotime = float.Parse(levelData.GetField("combotime").ToString());
		// Both the current and the default combo time get the same value.
		module.maxComboTimeDefault = module.maxComboTime = combotime;
		
		
		bool splash = levelData.GetField("splash").b;
		bool randomize = levelData.GetField("randomize").b;
		// The controller's existing config object is filled in rather than replaced;
		// loadColorsConfigForStage only creates one when it is null.
		GameLevelConfig config = gameController.levelConfig;
        config = loadColorsConfigForStage ( config, stageNum );
        
		config.module = module;
		config.fieldType = FieldGenerator.fieldTypeByName(fieldType);
		config.modificator = stageModificator;
		config.levelNumber = levelId;
		config.stageNumber = stageNum;
		config.maxCuts = int.Parse(levelData.GetField("cuts").ToString());
		config.splashAllowed = splash;
		config.randomizeField = randomize;
		config.defaultBonusFreq = config.bonusFreq = levelData.GetField ( "bonusfreq" ).f;
        config.okgoodperfect = parseStars ( levelData.GetField( "okgoodperfect" ) );
        config.manyFonts = levelData.GetField ( "manyfonts" ).b;
		module.levelConfig = config;
        Debug.Log ( "" + stageNum + " - " + levelId + "  from config" );
			
		gameController.levelConfig = config;
		gameController.lastMapPointSelected.setGameLevelConfig(config);

        // Global settings are loaded into settingsProfile on every selection, after the level
        // config.
        JSONObject settings = configJson["gameplaydata"].GetField( "settings" );
        gameController.settingsProfile.loadJson ( settings );
	}
	/// <summary>
	/// Colors are indexed by the level's stage number in gameplaydata.colors; each of the ten
	/// colors goes through parseColor.
	/// </summary>
	GameLevelConfig loadColorsConfigForStage(GameLevelConfig levelConfig, int stageNum) {
		prepareJsonObj();
		JSONObject gplaydata = configJson["gameplaydata"];
		JSONObject colors = gplaydata.GetField( "colors" );
		
		JSONObject colorData = colors[stageNum];
		if ( levelConfig == null ) {
			levelConfig = new GameLevelConfig();
		}
		levelConfig.chunkmainColor = parseColor( colorData, "chunkmain" );
		levelConfig.chunkcorrectColor = parseColor( colorData, "chunkcorrect" );
		levelConfig.chunkincorrectColor = parseColor( colorData, "chunkincorrect" );
		levelConfig.chunkcomboColor = parseColor( colorData, "chunkcombo" );
		levelConfig.chunknumberColor = parseColor( colorData, "number" );
		levelConfig.subColor = parseColor( colorData, "sub" );
		levelConfig.shadowColor = parseColor( colorData, "shadow" );
		levelConfig.uiColor = parseColor( colorData, "ui" );
		levelConfig.bgColor = parseColor( colorData, "bg" );
		levelConfig.pauseColor = parseColor( colorData, "pause" );
		return levelConfig;
	}

	/// <summary>
	/// A missing color object gives white and a missing field gives red; otherwise three 0-255
	/// numbers are scaled to 0-1, so [255, 128, 0] becomes (1, 0.502, 0) with alpha 1.
	/// </summary>
	Color parseColor(JSONObject colors, string colorName) {
		if(colors == null) {
			return Color.white;
		}
		JSONObject colorField = colors.GetField(colorName);
		if ( colorField == null ) {
			return Color.red;
		}
		float r = float.Parse( colorField[0].ToString() ) / 255f;
		float g = float.Parse( colorField[1].ToString() ) / 255f;
		float b = float.Parse( colorField[2].ToString() ) / 255f;
		return new Color( r, g, b );
	}

    /// <summary>
    /// Null input gives null; otherwise each number is truncated to int in order, so [100, 200.5,
    /// 300] becomes [100, 200, 300].
    /// </summary>
    int[] parseStars(JSONObject okgoodperfect) {
        if(okgoodperfect == null ) {
            return null;
        }
        List<int> stars = new List<int> ();
        for(int i=0; i<okgoodperfect.list.Count; i++) {
            stars.Add ( (int) okgoodperfect[i].f );
        }
        return stars.ToArray ();
    }

	/// <summary>
	/// Walks the tree recursively and logs only number values; other leaf types are skipped.
	/// </summary>
	void accessData(JSONObject obj){
		switch(obj.type){
			case JSONObject.Type.OBJECT:
				for(int i = 0; i < obj.list.Count; i++){
					JSONObject j =obj.list[i];
					accessData(j);
				}
				break;
			case JSONObject.Type.ARRAY:
				foreach(JSONObject j in obj.list){
					accessData(j);
				}
				break;
			case JSONObject.Type.STRING:
				break;
			case JSONObject.Type.NUMBER:
				Debug.Log(obj.n);
				break;
			case JSONObject.Type.BOOL:
				break;
			case JSONObject.Type.NULL:
				break;
			
		}
	}

	[SerializeField]
	LegendPopup legendPopup;

	/// <summary>
	/// Non-forced calls are ignored while the map is not controllable. With lives, a popup shows
	/// the point's level config and the camera zooms halfway; without lives, the lives popup opens
	/// instead. Both close through legendPopupClosed.
	/// </summary>
	public void showLegendPopupForMappoint ( MapPoint mapPoint, bool forced = false ) {
		if ( !forced && !controllable ) {
			return;
		}
		if ( gameController.userDoesHaveLives() ) {
			controllable = false;
			Debug.Log ( "showLegendPopupForMappoint " + mapPoint);
			updateUserNumbers ();
			GameObject legendPopupObj = Prefabs.addPrefab ( "Prefabs/Popups/LegendPopup", legendUICanvas.GetComponent<Canvas>().transform, Vector3.zero );
			legendPopup = legendPopupObj.GetComponent<LegendPopup>();
			legendPopup.appearWithConfig(mapPoint.levelConfig);
			legendPopup.closeDelegate = legendPopupClosed;
			zoomCamera(0.5f);
		} else {
			addLivesPopup ( legendPopupClosed );
		}

	}

    /// <summary>
    /// Centers the camera on the transform, then adds the tutorial prefab under the scenes
    /// switcher.
    /// </summary>
    public void showTurorialFromTransform( Transform trs ) {
        this.centerMapPoint ( trs );
        GameObject pref = Prefabs.addPrefab ( "Prefabs/Scenes/TUTORIAL", Globals.Instance.scenesSwitcher.transform, Vector3.zero, 1 );
        TutorialScript tutorial = pref.GetComponent<TutorialScript> ();
        Debug.Log ( "Tutorial " + tutorial );
    }

	/// <summary>
	/// Restores control and the default zoom and removes the highlight; lastMapPointSelected itself
	/// is kept.
	/// </summary>
	public void legendPopupClosed() {
		Debug.Log ( "legend popup closed" );
		controllable = true;
		zoomCamera (0);
		legendPopup = null;
		if ( gameController.lastMapPointSelected != null ) {
			gameController.lastMapPointSelected.deactivate();
		}
	}

	public void showLivesPopup() {
		addLivesPopup ( null );
	}

	/// <summary>
	/// Zero offsets stretch the popup over its parent; the delegates are set to empty methods so
	/// the popup can call them without null checks.
	/// </summary>
	public void showBoostsPopup() {

		Transform parent = ss.sharedUICanvas.transform;
        GameObject popup = Prefabs.addPrefab ( "Prefabs/Popups/GetBoostPopup", parent, Vector3.zero, 1 );
        RectTransform rtr = popup.GetComponent<RectTransform>();
        rtr.offsetMin = rtr.offsetMax = Vector2.zero;

        GetBoostPopup boostsPopup = popup.GetComponent<GetBoostPopup>();
        boostsPopup.ownbg = true;
        boostsPopup.closeDelegate = delegate() {};
        boostsPopup.errorDelegate = delegate() {};
        boostsPopup.yesDelegate = delegate() {};
        boostsPopup.appear();
	}

	/// <summary>
	/// Static so it can be opened without a scene instance. The popup is reparented to the shared
	/// canvas, stretched with zero offsets and given scale 1, and its timer starts at the seconds
	/// until the next heart.
	/// </summary>
	public static void addLivesPopup(PopupCloseDelegate del = null) {
		GameObject obj = (GameObject) MonoBehaviour.Instantiate( Resources.Load( "Prefabs/Popups/LivesPopup" ) );
		RectTransform rtr = obj.GetComponent<RectTransform>();
		obj.transform.SetParent( Globals.Instance.cameras.sharedCanvas.transform );
		obj.name = "LivesPopup";
		rtr.anchoredPosition = Vector2.zero;
		rtr.offsetMax = rtr.offsetMin = Vector2.zero;
		rtr.localScale = Vector3.one;
		LivesPopup livesPopup = obj.GetComponent<LivesPopup> ();
		livesPopup.time = Globals.Instance.gameController.userProfile.secondsUntilNextHeart();
		livesPopup.closeDelegate = del;
		livesPopup.appear ();
	}
    /// <summary>
    /// Loads these resources ahead of time, then switches to gameplay half a second later.
    /// </summary>
    public void preloadAndGotoGamePlay() {
        Resources.Load( "Prefabs/Countdown" );
        Resources.Load( "Prefabs/Spark3" );
        Resources.Load( "Prefabs/Gameplay/Circle" );
        AudioClip audioClip = ( (AudioClip) Resources.Load ( GameplayModule.correctSoundForStageNumber ( gameController.levelConfig.stageNumber ),typeof(AudioClip) ) );
        Invoke( "gotoGamePlay", 0.5f );
    }
	/// <summary>
	/// Stops this scene's coroutines and the pending legend update so none of them fire during
	/// gameplay. The selected point's levelid is saved as lastLevelPlayed and its level config
	/// becomes the controller's config.
	/// </summary>
	public void gotoGamePlay() {
		StopAllCoroutines();
        CancelInvoke ( "delayedLegendUpdate" );

		controllable = false;
		settings.isEnabled = false;

		settings.show(false);

		gameController.lastMapPointSelected.activate();

		gameController.userProfile.data.lastLevelPlayed = gameController.lastMapPointSelected.levelid;
		gameController.Save ();
		gameController.levelConfig = gameController.lastMapPointSelected.levelConfig;

		disappear( );
		
		ScenesSwitcher ss = Globals.Instance.scenesSwitcher;
		
		// gotoMap leaves the gameplay scene destroyed: a new one is opened from its prefab.
		if (ss.gameplayScene == null) {
			ss.openGamePlay();
			ss.gameplayScene = (GameplayScene)ss.currentScene;
		}
		GameplayScene gameplayScene = ss.gameplayScene;
		// The module is linked to the scene before prepareField runs.
		gameController.levelConfig.module.gameplayScene = gameplayScene;
		gameplayScene.levelConfig = gameController.levelConfig;
		gameplayScene.prepareField();
        Audio audio = Globals.Instance.audio;
        audio.musicLegend.disappear();
        audio.musicGameplay.appear();
		gameplayScene.appear ( Globals.Instance.defaultAnimationTime );
        // The gameplay UI starts invisible; the transition runs after 1/1.2 of the default
        // animation time.
        gameplayScene.gameplayUICanvas.GetComponent<CanvasGroup> ().alpha = 0;
        Invoke( "delayedTransition", Globals.Instance.defaultAnimationTime / 1.2f );
	    Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add( "levelId", gameController.levelConfig.levelNumber.ToString() );
        Analytica.logEvent("StartLevel", parameters);
	}
    /// <summary>
    /// Transition 5 takes the level's background color.
    /// </summary>
    void delayedTransition() {
        ScenesSwitcher ss = Globals.Instance.scenesSwitcher;
        ss.transitions.transitionIN( 5, gameController.levelConfig.bgColor );
    }
	/// <summary>
	/// Tweens from the current zoom factor to zoomFactor with iTween; each factor step removes 100
	/// from the orthographic size, so 1.5 makes it 150 smaller and 0 restores defaultSize.
	/// </summary>
	public void zoomCamera(float zoomFactor = 1, float time = 0.8f) {
		iTween.ValueTo( gameObject, iTween.Hash( 
                                                "from", zooming,
		                                        "to", zoomFactor,
		                                        "time", time,
		                                        "onupdate", "onZoomingUpdated",
		                                        "onupdatetarget", gameObject,
		                                        "easetype", iTween.EaseType.easeInOutSine
		                                        ) );
	}
	void onZoomingUpdated(float value) {
		zooming = value;
		legendCamera.GetComponent<Camera>().orthographicSize = legendCamera.defaultSize - ( value * 100 );
	}
	/// <summary>
	/// Last tweened factor, so the next tween starts where this one stopped.
	/// </summary>
	float zooming;


	/// <summary>
	/// Colliders are turned off before fading, and the fade always lasts 1 second whatever time is
	/// passed.
	/// </summary>
	public override void disappear (float delay = 0, float time = -1) {
		enableColliders ( false );
		base.disappear ( delay, 1 );
	}

	/// <summary>
	/// Zooms in to factor 1.5 and closes a rate popup left open from this visit.
	/// </summary>
	public override void disappearingStarted() {
		base.disappearingStarted();
		zoomCamera( 1.5f );
		if ( ratePopup != null ) {
			ratePopup.close();
		}
		NNAudio.playAudioOn("Audio/SFX/Events/LegendOut", Globals.Instance.scenesSwitcher.gameObject);
	}

	/// <summary>
	/// The stage objects are destroyed and a new dictionary replaces the old, so reactivateStages
	/// builds them again on the next visit.
	/// </summary>
	public override void disappearingCompleted() {
		base.disappearingCompleted();
		
		foreach ( LegendStage stage in stages.Values ) {
			if (stage != null) {
				Destroy( stage.gameObject );
			}
		}

		stages = new Dictionary<int, LegendStage> ();
	}

	public override void disappearingUpdated(float value) {
		base.disappearingUpdated(value);
		// Quadratic fall-off: value 0 gives 1000, 0.5 gives 250 and 1 gives 0.
		applyNewStrengthToAllDecor( (1 - value) * (1 - value) * 1000);
	}

	/// <summary>
	/// Sets the same strength on every decor of every loaded stage.
	/// </summary>
	void applyNewStrengthToAllDecor(float str) {
		foreach(LegendStage legendStage in stages.Values) {
			foreach(DecorMovable decor in legendStage.decors) {
				decor.xstrength = str;
			}
		}
	}

	public void playAllAudioSourcesInAllStages() {
		foreach ( LegendStage legendStage in stages.Values ) {
			playAllAudioSourcesInStage( legendStage );
		}
	}

	public void setVolumeForAllAudioSources(float volume ) {
		foreach ( LegendStage legendStage in stages.Values ) {
			setVolumeForAllAudioSourcesInStage( legendStage, volume );
		}	
	}

	/// <summary>
	/// The passed volume is multiplied by soundsVolume again: 0.8 with soundsVolume 0.5 gives 0.4.
	/// Null sources are skipped.
	/// </summary>
	public void setVolumeForAllAudioSourcesInStage(LegendStage stage, float volume ) {
		foreach ( AudioSource audio in stage.audioSources ) {
			if ( audio != null ) {
				audio.volume = volume * Globals.Instance.gameController.soundsVolume;
			}
		}
	}

	/// <summary>
	/// Starts every non-null audio source of the stage.
	/// </summary>
	public void playAllAudioSourcesInStage( LegendStage stage ) {
		foreach ( AudioSource audio in stage.audioSources ) {
			if ( audio != null ) {
				audio.Play();
			}
		}
	}

}
