/*
 * Runs one round of a number-tapping game on a generated field of chunks, where the player must
 * tap chunks in ascending number order. prepareField builds the field and a pool of numbers. Intro
 * resets the module and schedules the setup stages (UI, timer, chunks, numbers, shadows, start)
 * with Invoke, using delays from a countdown prefab. chunkClicked then drives play by comparing
 * each tapped chunk with module.nextNumber, while Update forwards frames to the GameplayModule and
 * the level's modificator. A round ends through win or lost, which call gameEnd and
 * prepareForDisappearing and later gotoScore; lost first offers a time-boost popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameplayScene : UIScene {

    /// <summary>
    /// Only active chunks readied by ChunksReady, sorted ascending by number. chunkClicked ignores
    /// chunks that are not in this list. chunkDestroyed removes entries, prepareForDisappearing
    /// replaces the list with an empty one, and disappearingCompleted clears it.
    /// </summary>
    public List<Chunk> chunks = new List<Chunk>();
    /// <summary>
    /// Chunks in the current combo. addToComboChunks recolors the chunks already listed before
    /// adding a new one, and resetCombo recolors them all and replaces the list.
    /// </summary>
    public List<Chunk> comboChunks = new List<Chunk>();
    public FieldGenerator field;
    public NNCamera gameplayCamera;
    public GameplayUICanvas gameplayUICanvas;

    /// <summary>
    /// Pool of the numbers 1..numbersCount, shuffled when the level randomizes its field;
    /// getNextAvailableNumber takes numbers from the end.
    /// </summary>
    List<int> availableNumbers;
    public GameLevelConfig levelConfig;
    private GameplayModule module;
    private GameController gameController;
    /// <summary>
    /// While set, Update returns at once, so the module, modificator, easing, bot and R key all
    /// stop, and chunkClicked ignores taps.
    /// </summary>
    public bool paused;

    private GameObject countdownAnimation;
    /// <summary>
    /// Supplies the per-stage delays that Intro passes to Invoke.
    /// </summary>
    private CountdownScript countdownScript;
    public FieldModifications fieldModifications;


    [SerializeField] private GameFill fill;

    [SerializeField]
    private Transform shadowsTransform;
    /// <summary>
    /// Loaded once in Start; createNextShadow instantiates it once per chunk.
    /// </summary>
    Object shadowPrefab;

    [SerializeField]
    private RectangleTimer rectangleTimer;
    Vector2 pinch, targetPinch, extraSize;
    public Vector2 targetExtraSize;
    float time;
    public bool autoPlay;
    /// <summary>
    /// Index into chunks of the next chunk to get a shadow. ChunksReady sets it to chunks.Count - 1
    /// and createNextShadow counts it down to 0, so shadows are made from the highest number to the
    /// lowest.
    /// </summary>
    int shadowsLeft;

    public bool touchable = true;
    public float scaleCoef = 1f;
    public bool hintEnabled = true;

    /// <summary>
    /// When false, lost shows a boost popup instead of ending the round. It is reset in
    /// appearingStarted and useExtraTime, and by the get-boost popup's error handler.
    /// </summary>
    bool boostOffered;

    /// <summary>
    /// Delay before the hint on the next chunk starts, set to maxComboTime + 0.8 s. For example, a
    /// 2 s combo window gives a 2.8 s hint delay.
    /// </summary>
    float hintTimeout;
    /// <summary>
    /// Read from settings in addTimer. setTimePercent makes the timer blink once timeLeft drops
    /// below this value and the percent is under half.
    /// </summary>
    float timerBlinkingFromSeconds;

    /// <summary>
    /// Built in Intro with the level id and passed to every analytics event. win copies it before
    /// adding the attempts count, so the shared dictionary stays unchanged.
    /// </summary>
    Dictionary<string, string> analitycsParams;


    public GameplayModule gameplayModule {
        get {
            return module;
        }
    }

    // Use this for initialization
    void Start() {
        SingleStart();
        Debug.Log("gameplay scene scale coef = " + scaleCoef);

        gameController = Globals.Instance.gameController;


        // Falls back to a default config when nothing assigned one before Start.
        if (levelConfig == null) {
            levelConfig = new GameLevelConfig();
        }

        module = levelConfig.module;
        shadowPrefab = Resources.Load("Prefabs/ChunkShadow");
    }

    


    // Update is called once per frame
    void Update() {

        if (paused) return;

        if(module.started)
            module.Update();

        if (levelConfig.modificator.started)
            levelConfig.modificator.Update();

        if (field != null) {

            // targetExtraSize decays by a twentieth each frame, and extraSize closes a twentieth
            // of its gap to it. This is per frame, so it depends on frame rate. Example: target
            // 10, size 0 gives a target of 9.5, then a size of 0.475.
            targetExtraSize -= targetExtraSize / 20;
            extraSize += (targetExtraSize - extraSize) / 20;

            time += Time.deltaTime;
            // The target is pulled back by a tenth of the current pinch, and the pinch then closes
            // a tenth of its gap to the target, so an offset set in targetPinch swings back toward
            // zero.
            targetPinch -= pinch / 10;
            pinch += (targetPinch - pinch) / 10;

            // The bot taps the next number on about 7% of frames. It stops once nextNumber passes
            // numbersCount or that number is not on the field, so it never taps a missing chunk.
            if (autoPlay) {
                if (!module.started) return;
                if (Random.Range(0f, 1f) < 0.07f) {
                    Chunk next = chunkByNumber(module.nextNumber);
                    if (module.nextNumber <= module.numbersCount && next != null)
                        chunkClicked(next);
                }
            }

            // With autoPlay on, the return above skips this key check until the module has
            // started.
            if (Input.GetKeyDown(KeyCode.R)) gameReplay(true);
        }
    }

    public void ToggleBot() {
        autoPlay = !autoPlay;
    }



    public override void appear (float delay = 0, float time = 1)
	{
		base.appear (delay, time);
	}

	public override void appearingStarted ()
	{
		base.appearingStarted ();

        // Restarts the elapsed-time counter used by this scene.
        this.time = 0;
	    Globals.Instance.cameras.resetUI ();


        // Resets the module from the previous round before switching to the config's module, which
        // may be a different instance.
        if (module != null) module.reset();
        module = levelConfig.module;
        // The module needs this link before Intro and prepareUI read module.levelConfig.
        module.levelConfig = levelConfig;

	    // Computed from maxComboTime before GameplayStart adjusts it, so the adjustment made there
	    // does not change this round's hint delay.
	    hintTimeout = module.maxComboTime + .8f;
        boostOffered = false;

        rectangleTimer.targetPercent = 0;
		rectangleTimer.currentPercent = 0;

		fill.freeSmooth = true;
		fill.setPercentInstantly (0f);
        Intro(false);



        gameplayCamera = Globals.Instance.cameras.gameplayCamera;
        // Matches the UI camera's orthographic size to the gameplay camera, so both cameras cover
        // the same area.
        Globals.Instance.cameras.uiCamera.GetComponent<Camera>().orthographicSize = gameplayCamera.currentCamera.orthographicSize;
        
        Audio audio = Globals.Instance.audio;
        audio.musicGameplay.appear();
        audio.musicLegend.disappear();

	}

	public override void appearingUpdated (float value)
	{
		base.appearingUpdated (value);


	}

	public override void appearingCompleted ()
	{
		Debug.Log("gameplay scene appearing completed");
		base.appearingCompleted ();

		
        


	}



    /// <summary>
    /// Must run before Intro. It activates the scene, rebuilds the number pool and builds the field
    /// with numbersCountDefault sites.
    /// </summary>
    public void prepareField() {
        gameObject.SetActive(true);
        module = levelConfig.module;
        module.levelConfig = levelConfig;
        fillAvailableNumbers();

        Debug.Log("<color=white>preparing field with numbers count</color> = " + module.numbersCountDefault);

        field.gameObject.SetActive(true);
        field.numSites = module.numbersCountDefault;
        field.StartManuallyWithConfig(levelConfig);

        field.enabled = true;
        // Scales chunks inversely to their count: 5 / numSites clamped to 0.8..1.5. For example, 4
        // sites give 1.25, and 10 sites give 0.5, which is clamped to 0.8.
        field.chunkManager.setScaleFactor(Mathf.Clamp(5f / field.numSites, 0.8f, 1.5f));

    }

    private void fillAvailableNumbers() {
        // Sized from numbersCount, not from the numbersCountDefault used for the field's sites.
        availableNumbers = new List<int>(module.numbersCount);
        for (int i = 1; i <= module.numbersCount; i++) {
            availableNumbers.Add(i);
        }

        if (levelConfig.randomizeField)
            availableNumbers.Shuffle();

        Globals.Instance.fontsController.randomize = levelConfig.manyFonts;
    }

    public void Intro(bool fast = false) {
        Debug.Log("Intro");

        zoomGameplayCamera(0f, 0f);

        // Destroys any countdown left under this scene by name, so replays do not stack
        // countdowns.
        Transform _countdown = transform.Find("Countdown");
        if (_countdown != null)
            Object.Destroy(_countdown.gameObject);

        // With fast set, no new countdown is built. The countdownScript kept from the previous
        // intro then has its delays shortened to 0.1–0.2 s below.
        if (!fast)
        {
            countdownAnimation = Instantiate(Resources.Load("Prefabs/Countdown") as GameObject);
            countdownAnimation.transform.localPosition = Vector3.back * 100;
            countdownAnimation.transform.parent = gameObject.transform;
            countdownAnimation.name = "Countdown";
            countdownScript = countdownAnimation.GetComponent<CountdownScript>();
            countdownScript.setConfig(levelConfig);

        }

        preloadCircle();


        Globals.Instance.cameras.resetUI();

        analitycsParams = new Dictionary<string, string>
        {
            { "levelId", levelConfig.levelNumber.ToString()}
        };

        reloadColors();


        // Clears combo state and rewinds nextNumber to 1 before the module reset; the pause button
        // stays disabled until GameplayStart.
        module.currentComboX = 0f;
        module.currentComboTime = 0f;
        module.nextNumber = 1;
        module.ended = false;
        module.started = false;
        module.reset();
        gameplayUICanvas.pauseButton.enabled = false;


        if (fast) {
            countdownScript.uiDelay = countdownScript.timerDelay = countdownScript.chunkDelay = 0.1f;
            countdownScript.numberDelay = countdownScript.shadowDelay = countdownScript.gameplayStartDelay = 0.2f;
        }


        // The stage order follows the countdown's delays. gameReplay cancels exactly these method
        // names, and GameplayStart may run earlier if the player taps first.
        Invoke("prepareUI", countdownScript.uiDelay);
        Invoke("addTimer", countdownScript.timerDelay);
        Invoke("addChunks", countdownScript.chunkDelay);
        Invoke("showNumbers", countdownScript.numberDelay);
        Invoke("createShadows", countdownScript.shadowDelay);
        Invoke("GameplayStart", countdownScript.gameplayStartDelay);

        // An attempt is counted only when the player is on the last unlocked level. GameplayStart
        // uses the count to ease the round, and win logs it and resets it.
        if (module.levelConfig.levelNumber == gameController.userProfile.data.lastLevelUnlocked) 
            gameController.userProfile.data.attemptsOnLastLevel ++;



    }

    private void preloadCircle() {
        GameObject circle = Prefabs.addPrefab("Prefabs/Gameplay/Circle", transform, Vector3.zero, 0f, true);
    }

    public void prepareUI() {
        gameplayUICanvas.UIprepare();
        gameplayUICanvas.show();

        // Adds delayed sparks, tinted with the number color, next to the pause button and the
        // next-number label.
        GameObject spark = Prefabs.addPrefab("Prefabs/Spark3", gameplayUICanvas.pauseButton.transform, new Vector3(48, 0, -1), 1.5f, true);
        StartPrefabDelay delayScript = spark.GetComponent<StartPrefabDelay>();
        delayScript.color = module.levelConfig.chunknumberColor;
        delayScript.delay = 0.3f;
        delayScript.rotation = 45;

        GameObject spark2 = Prefabs.addPrefab("Prefabs/Spark3", gameplayUICanvas.nextNumberTransform.transform, new Vector3(-64, 0, -1), 1.5f, true);
        StartPrefabDelay delayScript2 = spark2.GetComponent<StartPrefabDelay>();
        delayScript2.color = module.levelConfig.chunknumberColor;
        delayScript2.delay = 0.3f;
        delayScript2.rotation = 45;
    }

    public void reloadColors()
    {
        gameplayUICanvas.setColorConfig(levelConfig);
        fill.setColor(levelConfig.subColor);
        rectangleTimer.setColorInstantly(levelConfig.chunkmainColor);
        setTimerToDefaultColor();
    }

    /// <summary>
    /// Shows the timer filling from 0 to full without free smoothing. GameplayStart later snaps it
    /// to full and turns free smoothing back on.
    /// </summary>
    private void addTimer() {
        Debug.Log("adding Timer");
        timerBlinkingFromSeconds = Globals.Instance.gameController.settingsProfile.timerBlinkingFromSeconds;

        setTimePercent(1);

        rectangleTimer.gameObject.SetActive(true);
        rectangleTimer.show();
        rectangleTimer.currentPercent = 0;
        rectangleTimer.freeSmooth = false;
        rectangleTimer.targetPercent = 1;

        Globals.Instance.scenesSwitcher.transitions.transitionOUT(5);
        gameplayUICanvas.animateSecondsTo(module.maxTime);
    }

    /// <summary>
    /// Readies the chunks, then plays one of FieldAppear1..3, because Random.Range with ints
    /// excludes the upper bound.
    /// </summary>
    public void addChunks() {
        time = 0;
        Debug.Log("READY: addChunks");
        comboChunks = new List<Chunk>();
        ChunksReady();


        NNAudio.playAudioOn("Audio/SFX/Events/FieldAppear" + (Random.Range(0, 3) + 1), this.gameObject, Vector3.zero, 0f);
        Globals.Instance.audio.musicGameplay.source.pitch = 1;
    }


    private void GameplayStart() {
        // Guards against a double start when both the countdown's Invoke and a first tap call this
        // method.
        if (module.started) return;

        // Recomputed from defaultBonusFreq each time, so it does not pile up. Example: 3 attempts
        // with a coefficient of 1 add 0.06.
        module.levelConfig.bonusFreq = module.levelConfig.defaultBonusFreq + gameController.userProfile.data.attemptsOnLastLevel * 0.02f * gameController.settingsProfile.simplificationCoef;
        // Adds to the current maxComboTime rather than to a default. Example: 4 attempts with a
        // coefficient of 1 add 0.3 s, 1 attempt adds nothing, and 0 attempts subtract 0.1 s.
        module.maxComboTime = module.maxComboTime + (gameController.userProfile.data.attemptsOnLastLevel - 1)/10f * gameController.settingsProfile.simplificationCoef;

        module.Start();
        // The modificator starts after the module and receives it.
        levelConfig.modificator.StartManuallyWithModule(module);

        gameplayUICanvas.pauseButton.enabled = true;
        paused = false;
        touchable = true;

        rectangleTimer.targetPercent = rectangleTimer.currentPercent = 1;
        rectangleTimer.freeSmooth = true;
        planHint();

    }





    /// <summary>
    /// Linear scan that returns the first chunk with that number, or null when none matches, for
    /// example once every number has been tapped.
    /// </summary>
    public Chunk chunkByNumber(int num) {
        foreach (Chunk chunk in chunks) {
            if (chunk.number == num) return chunk;
        }
        return null;
    }

    
    
    /// <summary>
    /// Collects the active chunks from the chunk manager, colors them, and starts their appear
    /// animation.
    /// </summary>
    private void ChunksReady() {

        if (field == null) return;
        if (field.chunkManager == null) return;

        chunks = new List<Chunk>();
        foreach (var item in field.chunkManager.chunks().Values) {
            if (item.isActiveAndEnabled) {
                chunks.Add(item);
                item.chunkAdditions.colorsConfig = levelConfig;
                item.chunkAdditions.smooth = item.number * 2;
                item.chunkAdditions.color = item.color = levelConfig.chunkmainColor;
                item.chunkAdditions.planColoring();
                item.chunkAdditions.appearDelayed(0.2f);


                // Memory modules skip the number zoom, both here and in resetNumberColorAndSize.
                if (!(module is GameplayModuleMemory))
                    item.chunkAdditions.zoomNumber();
            }
        }

        // Sorts ascending by number. showNumbersRoutine and the shadow indexes rely on this order.
        chunks.Sort(delegate (Chunk a, Chunk b) {
            float diff = a.number - b.number;
            return (diff < 0) ? -1 : (diff == 0) ? 0 : 1;
        });

        Debug.Log("…………………………… active chunks …………………………… " + chunks.Count + " …………………………… ");

        // The module and the modificator receive the field only after the chunk list is built.
        module.ChunksReadyWithField(field);
        levelConfig.modificator.ChunksReadyWithField(field);

        shadowsLeft = chunks.Count - 1;

        // Calls Bzdynk on the lowest-numbered chunk whose GameObject is active.
        Chunk firstChunk = getFirstChunk();
        if (firstChunk != null) {
            Bzdynk(firstChunk.gameObject);
        }
    }

    private Chunk getFirstChunk() {
        foreach (Chunk chunk in chunks) {
            if (chunk.gameObject.activeSelf) return chunk;
        }
        return null;
    }

    private void showNumbers() {
        StartCoroutine("showNumbersRoutine");
    }

    /// <summary>
    /// Reveals one number every 0.03 s in ascending order. For example, 20 chunks take 0.6 s.
    /// </summary>
    IEnumerator showNumbersRoutine() {
        foreach (Chunk chunk in chunks) {
            yield return new WaitForSeconds(0.03f);
            chunk.chunkAdditions.chunkNumberAnimator.Play("Show");
            chunk.chunkAdditions.coloring = true;
        }
    }

    private void createShadows() {
        StartCoroutine("createNextShadow");
    }

    /// <summary>
    /// Each run makes the shadow for chunks[shadowsLeft], then waits 0.005 s and restarts itself by
    /// name, so StopAllCoroutines halts the chain. An empty chunk list gives -1 and stops at once.
    /// </summary>
    IEnumerator createNextShadow() {
        if (shadowsLeft < 0) yield break;

        Chunk chunk = chunks[shadowsLeft];
        GameObject shadowGO = Instantiate(shadowPrefab) as GameObject;
        ChunkShadowScript shadow = shadowGO.GetComponent<ChunkShadowScript>();

        // Parents the shadow under shadowsTransform and gives the shadow the same reference.
        shadow.transform.parent = shadow.shadowsTransform = shadowsTransform;
        shadow.name = "shadow" + chunk.chunkAdditions.chunkNumber.number;
        chunk.chunkAdditions.shadow = shadow;
        shadow.parentChunk = chunk;
        shadow.mesh = chunk.mesh;
        shadow.colorConfig = levelConfig;

        if (shadowsLeft > 0) {
            yield return new WaitForSeconds(0.005f);
            shadowsLeft--;
            StartCoroutine("createNextShadow");
        }
    }

    /// <summary>
    /// Clamps negative values to 0; there is no upper clamp.
    /// </summary>
    public void setTimePercent(float value) {
        if (value < 0f) value = 0f;
        gameplayUICanvas.setTimelinePercent(value);

        rectangleTimer.targetPercent = value;
        rectangleTimer.blinking = module.timeLeft < timerBlinkingFromSeconds && value < .5f;
        if (module.started) {
            float comboXPercent = module.currentComboX / 10f;
            float comboTimePercent = module.currentComboTime / (module.maxComboTime);
            // During play the fill stays full and its alpha follows the combo. Example: a combo of
            // 4 gives an alpha of 0.4.
            fill.setPercent(1f);
            fill.alpha = module.currentComboX / 10f;
        }
    }

    /// <summary>
    /// Highlight look: number color at width 30. setTimerToDefaultColor restores the main color at
    /// width 15.
    /// </summary>
    public void hightLightTimer() {
        rectangleTimer.setColor(levelConfig.chunknumberColor);
        rectangleTimer.targetWidth = 30;
    }

    public void setTimerToDefaultColor() {
        rectangleTimer.setColor(levelConfig.chunkmainColor);
        rectangleTimer.targetWidth = 15;
    }

    public void gameReplay(bool fast = false) {
        Debug.Log("game replay");

        // Stops timers and bonus coroutines on the controller, and the scene's own staged intro
        // calls and coroutines, before the field is cleaned, so none of them touch chunks that have
        // been destroyed or run twice; the new intro stages its own.
        StopAllCoroutines();
        foreach (string staged in new[] { "prepareUI", "addTimer", "addChunks", "showNumbers", "createShadows", "GameplayStart" })
            CancelInvoke(staged);
        Globals.Instance.gameController.StopAllCoroutines();
        // The module and modificator are cleaned and reset before the field's chunks are
        // destroyed.
        module.clean();
        levelConfig.modificator.clean();
        module.reset();
        removeChunksInstantly();

        rectangleTimer.targetPercent = 0;
        Analytica.logEvent("LevelRestarted", analitycsParams);
        // The field is rebuilt before the scene is reopened and Intro stages the new round.
        Globals.Instance.scenesSwitcher.gameplayScene.prepareField();
        Globals.Instance.scenesSwitcher.openSceneName("GAMEPLAY", -1);

        Globals.Instance.scenesSwitcher.gameplayScene.Intro(fast);
        Globals.Instance.scenesSwitcher.transitions.transitionOUT();
        
    }

    public void removeChunksInstantly() {
        field.clean();
    }

    /// <summary>
    /// Starts the chunks' disappear animations and hides the timer and UI. It does nothing when the
    /// scene has not appeared at all or has no field.
    /// </summary>
    public void prepareForDisappearing(int nextNumber = 0) {

        Debug.Log(" GameScene :------------------ prepare for disappearing --------------------- ");

        if (appearedPercent == 0)
            return;

        if (field == null) return;

        module.clean();
        levelConfig.modificator.clean();

        float delay = 0f;
        foreach (Chunk chunk in chunks) {
            if (chunk != null) {
                // The delay grows with the chunk's height on screen. Example: y = 300 on a
                // 1080-pixel screen gives (300 + 540) / 1500 = 0.56, so the chunk disappears at
                // 0.86 s.
                delay = (chunk.transform.localPosition.y + Screen.height / 2f) / 1500;
            }
            // The chunk matching nextNumber gets its number reset and stays until 2.2 s. win
            // passes the default 0 for non-endless modules.
            if (chunk.number == nextNumber) {
                resetNumberColorAndSize(chunk);
                delay = 1f;

                chunk.chunkAdditions.disappear(1.2f + delay, true);
            } else

                chunk.chunkAdditions.disappear(.3f + delay, false);
        }

        setTimePercent (0);
		fill.freeSmooth = false;
        fill.setPercent(0f);
        rectangleTimer.show(false);
        gameplayUICanvas.show(false);
        // With the list empty, later taps fail the Contains check and chunkByNumber finds nothing.
        chunks = new List<Chunk>();
    }

    void preloadScore() {
    }

    public override void disappearingStarted ()
	{
        Debug.Log("Gameplay Scene disappearingStarted");
		rectangleTimer.targetPercent = rectangleTimer.currentPercent = 0;
		// Stops the modificator and marks the module ended as soon as the scene starts
		// disappearing.
		levelConfig.modificator.enabled = false;
        module.ended = true;
		base.disappearingStarted ();
	}

	public override void disappearingUpdated (float value)
	{
		base.disappearingUpdated (value);
	}

	public override void disappearingCompleted ()
	{
		base.disappearingCompleted ();
		// After the scene has fully disappeared, the chunks are dropped, the field is cleaned and
		// hidden.
		chunks.Clear ();
        field.clean();
        field.gameObject.SetActive(false);
    }


    /// <summary>
    /// Applies to active chunks only, and stores the new color on chunkAdditions together with the
    /// queued coloring.
    /// </summary>
    public void FadeAllChunksToColor(Color col) {
        if (field == null) return;
        if (field.chunkManager == null) return;

        foreach (Chunk chunk in chunks) {
            if (chunk.isActiveAndEnabled) {
                chunk.chunkAdditions.color = col;
                ChunkColorModificator.CreateColoringQueueTo(chunk, col, ChunkColorModificator.ModType.passive, 1f, 0);
            }
        }
    }

    public void PlayForAllChunksNumbers(string anim) {
        if (field == null) return;
        if (field.chunkManager == null) return;

        foreach (Chunk chunk in chunks) {
            if (chunk.isActiveAndEnabled) {
                Animator numberAnim = chunk.chunkAdditions.chunkNumberAnimator;
                // Enables the animator and restarts the clip at time 0 on layer 0, so an animator
                // that had stopped plays it again.
                numberAnim.enabled = true;
                numberAnim.Play(anim, 0, 0f);
            }
        }
    }

    /// <summary>
    /// Pops from the end and returns 0 once the pool is empty. An unshuffled pool of 3 gives 3, 2,
    /// 1, then 0.
    /// </summary>
    public int getNextAvailableNumber() {
        if (availableNumbers.Count <= 0) return 0;
        int index = availableNumbers.Count - 1;
        int res = availableNumbers[index];
        availableNumbers.RemoveAt(index);
        return res;
    }

    public void resetNumberColorAndSize(Chunk chunk) {
        if (!(module is GameplayModuleMemory))
            chunk.chunkAdditions.zoomNumber(1f, chunk.chunkAdditions.numberZooming);
        chunk.chunkAdditions.colorNumberTo(levelConfig.chunknumberColor, 0, .5f);
    }

    public void chunkClicked(Chunk chunk) {
        // Also blocks taps during the 0.3-second pause fade (see syncPausedAndTouchable), after
        // the round ends, and on chunks that addChunks has not readied yet.
        if (paused || !touchable) return;
        // After the round ends, and for chunks outside the readied list, taps are ignored.
        if (module.ended) return;
        if (!chunks.Contains(chunk)) return;

        // A tap made before the countdown finishes starts the round at once.
        if (!module.started) {
            GameplayStart();
        }

        int num = chunk.number;
        bool isCorrect = num == module.nextNumber;

        if (isCorrect) {
            // A correct chunk flashes 0.3 brighter, then shifts to the correct color after a 0.2 s
            // delay. iTween.Stop halts any tweens running on its additions object.
            ChunkColorModificator.CreateColoringQueueTo(chunk, chunk.color + new Color(.3f, .3f, .3f, 0f), ChunkColorModificator.ModType.agressive, 2f);
            ChunkColorModificator.CreateColoringQueueTo(chunk, levelConfig.chunkcorrectColor, ChunkColorModificator.ModType.neutral, 5f, .2f);
            iTween.Stop(chunk.chunkAdditions.gameObject);
            module.currentComboX++;
            chunk.correct = true;

            gameplayUICanvas.correct();
            // nextNumber is incremented before it is shown, so tapping 4 displays 5.
            gameplayUICanvas.setNextNumber(module.nextNumber += 1);
        }
        else {
            gameplayUICanvas.incorrect();
            // Chunks that are on fire skip the incorrect flash; a wrong tap always clears the
            // combo time and the combo.
            if (!chunk.chunkAdditions.isOnFire) chunk.chunkAdditions.fadeToColorAndReturnDefault(levelConfig.chunkincorrectColor, 2f, ChunkColorModificator.ModType.agressive);
            module.currentComboTime = 0;
            resetCombo();
            addChunkGhost(chunk);
        }

        if (!chunk.chunkAdditions.isOnFire) resetNumberColorAndSize(chunk);

        // Gives a brief shrink punch of -0.1 on each axis over 1 s.
        iTween.PunchScale(chunk.gameObject, Vector3.one / -10, 1f);

	    // Splash is skipped for removable modules even when the level allows it.
	    if (levelConfig.splashAllowed &&!(module is GameplayModuleRemovable))
	        Bzdynk (chunk.gameObject);

        module.NumberClicked (chunk, isCorrect);
        // The combo window restarts after the module has added the remaining share of it.
        if (isCorrect) module.currentComboTime = module.maxComboTime;

        if (isCorrect) {
            Color flashColor = Color.white;
            // Bonus chunks send the wave with white multiplied by 5.
            if(chunk.chunkAdditions.bonus != null)
            {
                flashColor *= 5;
            }

            playWaveEffectFromChunk(chunk, flashColor);

            // Schedules the hint for the new nextNumber.
            planHint();

            if(chunk.chunkAdditions.bonus != null)
            {
                chunk.chunkAdditions.activateBonuses(num, module.numbersCount);
                Analytica.logEvent("BonusActivated", analitycsParams);
            }
            
        }

        levelConfig.modificator.NumberClicked(chunk, isCorrect);

        // The goal is checked after both the module and the modificator have handled the tap.
        // ended is set before win, so further taps return early.
        if (!module.ended && module.isGoal()) {
            module.ended = true;
            Debug.Log(this + " <--------------- GOAL --------------->  " + Time.time);
            win();
        }
    }

    /// <summary>
    /// After hintTimeout, recolors the chunk holding nextNumber and zooms its number by 1.5. This
    /// is skipped when the chunk is missing or on fire.
    /// </summary>
    void planHint() {
        if(hintEnabled)
        {
            Chunk hintChunk = chunkByNumber(module.nextNumber);
            if (hintChunk != null) {
                if (hintChunk.chunkAdditions.isOnFire) return;

                Color hintColor = levelConfig.bgColor - levelConfig.chunkmainColor;

                ChunkColorModificator.CreateChunkAndNumberColoringQueueTo(hintChunk, levelConfig.chunknumberColor, levelConfig.chunkmainColor, ChunkColorModificator.ModType.neutral, 20f, hintTimeout);
                hintChunk.chunkAdditions.zoomNumber(1.5f, 1f, hintTimeout);

                zoomGameplayCamera(fromFactor : zooming, delay : hintTimeout);
                zoomGameplayCamera(0f, 1f, hintTimeout + .5f, false);

            }

        }
        
    }

    float zooming;
    float gameplayCameraDefaultSize;
    public void zoomGameplayCamera(float zoomFactor = 1f, float fromFactor = 0f, float delay = 0, bool killingTween = true) {
    }

    /// <summary>
    /// Example: with value 0.5, the camera size becomes the default minus 5.
    /// </summary>
    void onZoomingUpdated (float value)
	{
		zooming = value;
		gameplayCamera.currentCamera.orthographicSize = gameplayCameraDefaultSize - value * 10;
	}

    public void addChunkGhost(Chunk chunk) {
    }

    public void increaseChunkNumber(Chunk chunk) {
        // Cross-fades over 0.5 s; deacreaseAllChunkNumbersExcept plays Decrease the same way on
        // every other active chunk.
        chunk.chunkAdditions.chunkNumberAnimator.CrossFade("Increase", .5f);
    }

    public void deacreaseAllChunkNumbersExcept(Chunk chunk) {

        foreach (Chunk item in chunks) {
            if (chunk != item && item.isActiveAndEnabled) {
                item.chunkAdditions.chunkNumberAnimator.CrossFade("Decrease", .5f);
            }
        }
    }

    public void chunkDestroyed(Chunk chunk) {
        // Keeps destroyed chunks out of the lookups and out of the click check.
        if (chunks.Contains(chunk)) chunks.Remove(chunk);
    }



    // END
    public void win() {
        Debug.Log("WIN");

        // Attempts are logged only for the last unlocked level, but the count is reset on every
        // win.
        if (module.levelConfig.levelNumber == gameController.userProfile.data.lastLevelUnlocked) {
            Dictionary<string, string> attemptsParams = new Dictionary<string, string>(analitycsParams);

            attemptsParams.Add("attempts", gameController.userProfile.data.attemptsOnLastLevel.ToString());

            Analytica.logEvent("LevelAttempts", attemptsParams);
        }
        gameController.userProfile.data.attemptsOnLastLevel = 0;

        module.won = true;
        gameEnd();
        gameplayUICanvas.finish();
        // Endless modules keep the chunk for the last nextNumber and wait 2.5 s before the score
        // screen; other modules wait 1.5 s.
        if (module is GameplayModuleEndless) {
            prepareForDisappearing(module.nextNumber);
            Invoke("gotoScore", 2.5f);
        }
        else {
            prepareForDisappearing();
            Invoke("gotoScore", 1.5f);
        }
    }

    public void lost() {
        // The first call only ends input and shows a boost popup. Popup handlers call lost again
        // once boostOffered is true, and that call ends the round.
        if (!boostOffered) {
            module.ended = true;
            addBoostPopup();
            boostOffered = true;
            return;
        }


        module.won = false;
        gameEnd();
        // Levels numbered below 1 skip the score screen and leave through gotoMap.
        if(levelConfig.levelNumber < 1) {
            prepareForDisappearing(0);
            ss.gotoMap(0f);
            return;
        }
        prepareForDisappearing(module.nextNumber);
        Invoke("gotoScore", 2);
        
    }

    private void addBoostPopup()
    {
        bool foundTimeBoost = gameController.userProfile.data.timeBoostsNum > 0;
        Transform parent = ss.sharedUICanvas.transform;
        // With boosts owned, closing the LostPopup ends the round and "yes" spends a boost.
        // Without boosts, the get-boost popup's "yes" reopens this method, so timeBoostsNum is
        // checked again, and saves the user.
        if (foundTimeBoost)
        {
            GameObject lostPopUp = Prefabs.addPrefab("Prefabs/Popups/LostPopup", parent, Vector3.zero, 1f, false);
            RectTransform trans = lostPopUp.GetComponent<RectTransform>();
            // Zeroing both offsets puts the popup's edges on its anchors.
            trans.offsetMax = trans.offsetMin = Vector2.zero;

            LostPopupScript popUp = lostPopUp.GetComponent<LostPopupScript>();
            popUp.appear(0, 1);
            popUp.bgClosing = false;
            popUp.closeDelegate = () => { lost(); };
            popUp.yesDelegate = () => { useExtraTime(); };
        }
        else
        {
            
            Globals.Instance.scenesSwitcher.transitions.transitionIN(1, levelConfig.bgColor);
            GameObject getPopUp = Prefabs.addPrefab("Prefabs/Popups/GetBoostPopup", parent, Vector3.zero, 1f, false);
            RectTransform trans = getPopUp.GetComponent<RectTransform>();
            trans.offsetMax = trans.offsetMin = Vector2.zero;


            GetBoostPopup popUp = getPopUp.GetComponent<GetBoostPopup>();
            popUp.closeDelegate = () => 
            {
                boostOffered = true;
                lost();
            };
            popUp.errorDelegate = () => 
            {
                // After an error, the flag is cleared and the popup is rebuilt.
                boostOffered = false;
                addBoostPopup();
            };
            popUp.yesDelegate = () => 
            {
                addBoostPopup();
                updateUser();
             };

            popUp.bgClosing = false;
            popUp.appear(0, 1);
        }
        
    }

    public void updateUser()
    {
        // Saves locally first, then pushes the user to the Parse backend.
        gameController.userProfile.Save();
        Globals.Instance.parseController.UpdateParseUser();
    }

    public void useExtraTime()
    {
        // Falls back to ending the round when no boosts remain.
        if (gameController.userProfile.data.timeBoostsNum == 0)
        {
            lost();
            return;
        }
        boostOffered = false;
        Analytica.logEvent("TimeBoostUsed", analitycsParams);
        gameController.userProfile.data.timeBoostsNum--;
        // Sets timeLeft to the boost amount rather than adding to it. maxTime is raised when
        // needed so the ratio stays at most 1. Example: maxTime 30 with a 10 s boost gives 0.33.
        module.timeLeft = Globals.Instance.gameController.settingsProfile.timeBoostAddsSeconds;
        if(module.maxTime < module.timeLeft) module.maxTime = module.timeLeft;

        
        // animating timeline & red color
        rectangleTimer.blinking = true;
        rectangleTimer.targetPercent = (module.timeLeft / module.maxTime);
        rectangleTimer.freeSmooth = false;
        // animating value
        gameplayUICanvas.animateSecondsTo(module.timeLeft);
        // animating fill
        fill.freeSmooth = false;
        // The module stays ended (set by lost) for 1 s while the timer animates;
        // setModuleEndedFalse then resumes play and smoothing.
        Invoke("setModuleEndedFalse", 1);

        NNAudio.playAudioOn("Audio/SFX/Events/TimeBoostUsed", ss.gameObject, Vector3.zero, .05f, 1f, 1.1f);

        updateUser();
    }

    void setModuleEndedFalse()
    {
        module.ended = false;

        rectangleTimer.blinking = false;
        rectangleTimer.freeSmooth = true;
        fill.freeSmooth = true;
    }



    public bool prepareScore() {
        float res = 0;
        if (module is GameplayModuleEndless) {
            // Endless score is the count of numbers tapped; other modules score by elapsed time.
            res = module.nextNumber - 1;
        }
        else {
            res = module.timeElapsed;
        }
        int stars = ScoreScene.countStarsForModule(module, res);
        // Fewer than one star turns a win into a loss before the transition color and event are
        // chosen.
        if (stars < 1) module.won = false;
        if (module.won) {
            Globals.Instance.scenesSwitcher.transitions.transitionIN(0, gameController.levelConfig.chunkmainColor);
            Analytica.logEvent("LevelWon", analitycsParams);
        }
        else {
            Globals.Instance.scenesSwitcher.transitions.transitionIN(0, new Color(.043f, .0627f, .0901f));
            Analytica.logEvent("LevelLost", analitycsParams);
        }

        return module.won;
    }

    public void gotoScore()
    {
        Debug.Log(this + " goto score  " + Time.time);
        // The scene starts disappearing after 0.22 s while the score is prepared and the score
        // scene is created.
        disappear(delay: .22f, time: .7f);
        
        prepareScore();
        Globals.Instance.scenesSwitcher.CreateScoreFromModule(module, .2f);
    }

    public void gameEnd() {

        // Stops this scene's coroutines (number reveal, shadow chain) and the controller's, then
        // disables the modificator, UI and field.
        StopAllCoroutines();
        Globals.Instance.gameController.StopAllCoroutines();
        levelConfig.modificator.enabled = false;
        module.ended = true;

        gameplayUICanvas.UIprepare();
        gameplayUICanvas.enabled = false;
        field.enabled = false;
        rectangleTimer.show(false);
        rectangleTimer.targetPercent = rectangleTimer.currentPercent = 0;

        fill.freeSmooth = false;
        fill.setPercent(0f);

        // Drops the combo chunks without recoloring them.
        comboChunks.Clear();
	}

    public void gamePause() {
        // Ignored once time has run out.
        if (module.timeLeft <= 0) return;
        paused = !paused;
        gameplayUICanvas.pausePanel.gamePaused.color = levelConfig.uiColor;
        gameplayUICanvas.pausePanel.show(paused, 0.3f);
        gameplayUICanvas.interfaceShow(!paused);
        // Taps stay blocked for the 0.3 s panel fade, after which syncPausedAndTouchable allows
        // them again only when not paused.
        touchable = false;
        Invoke("syncPausedAndTouchable", 0.3f);

        Audio audio = Globals.Instance.audio;
        if (paused) {
            Globals.Instance.scenesSwitcher.transitions.transitionIN(0, gameController.levelConfig.pauseColor);
            audio.highPass(Audio.MixerModes.pauseMode);
        }
        else {
            Globals.Instance.scenesSwitcher.transitions.transitionOUT();
            audio.highPass(Audio.MixerModes.defaultMode);
        }
    }

    void syncPausedAndTouchable() {
        touchable = !paused;
    }

    public override void enableColliders (bool toEnable)
	{
        base.enableColliders(toEnable);
        // Without includeInactive, only colliders on active objects are switched.
        Collider[] childrenCollider = gameObject.GetComponentsInChildren<Collider> ();
		foreach (var item in childrenCollider) {
			item.enabled = toEnable;
		}
	}


	void PinchFieldFromChunk (Chunk chunk)
	{
		Vector3 lp = chunk.transform.localPosition;
		// Example: local position (250, -100) gives a target pinch of (2.5, -1).
		targetPinch = new Vector2 (lp.x, lp.y) / 100;
	}



    /// <summary>
    /// Sends a color wave from the tapped chunk to every other chunk that is not on fire and has no
    /// coloring queued. Closer chunks change sooner and more strongly, then return to the main
    /// color.
    /// </summary>
    public void playWaveEffectFromChunk(Chunk chunk, Color toColor) {
        float maxDistance = 1000;
        foreach (Chunk item in chunks) {
            if (item != null && item != chunk) {
                if (item.chunkAdditions.isOnFire) continue;
                if (!ChunkColorModificator.checkIfHasModificator(item)) {
                    float distance = distanceBetweenTwoChunks(item, chunk);
                    // Example: a distance of 300 gives a delay of 90000 / 100000 / 30 = 0.03 s; a
                    // distance of 1000 gives 0.33 s.
                    float delay = distance * distance / 100000 / 30;
                    // The tint factor is (1 - d / 1000) / 10. At d = 300 it is 0.07, and past 1000
                    // it turns negative.
                    ChunkColorModificator cm = ChunkColorModificator.CreateColoringQueueTo(item, levelConfig.chunkmainColor + toColor * ((1f - distance / maxDistance) / 10f), ChunkColorModificator.ModType.neutral, 10 - distance / 300, delay);
                    if (cm != null) {
                        // The return to the main color is queued only when the first coloring was
                        // created. At d = 300 it starts at 0.03 + 0.06 = 0.09 s.
                        ChunkColorModificator.CreateColoringQueueTo(item, levelConfig.chunkmainColor, ChunkColorModificator.ModType.neutral, 10 + distance / 100, delay + distance / maxDistance / 5);
                    }
                    resetNumberColorAndSize(item);
                }
            }
        }
    }

    bool colorsAreVeryClose(Color col1, Color col2) {
        // Sums the absolute RGB differences and ignores alpha; closeness needs a sum under 2, so
        // black against white (3) fails.
        float diff = Mathf.Abs(col1.r - col2.r) + Mathf.Abs(col1.g - col2.g) + Mathf.Abs(col1.b - col2.b);
        Debug.Log("dif = " + diff);
        if (diff < 2) {
            return true;
        }
        else return false;
    }

    public static float distanceBetweenTwoChunks(Chunk ch1, Chunk ch2) {
        Vector3 pos1 = ch1.gameObject.transform.localPosition;
        Vector3 pos2 = ch2.gameObject.transform.localPosition;
        // Manhattan distance in local coordinates. Example: (0, 0) and (300, 400) give 700.
        return Mathf.Abs(pos1.x - pos2.x) + Mathf.Abs(pos1.y - pos2.y);
    }

    /// <summary>
    /// A new chunk gets the combo color only when the next one is added. Duplicates are not
    /// checked.
    /// </summary>
    public void addToComboChunks(Chunk chunk) {
        foreach (Chunk item in comboChunks) {
            ChunkColorModificator.CreateColoringQueueTo(item, levelConfig.chunkcomboColor, ChunkColorModificator.ModType.neutral, 10);
        }
        comboChunks.Add(chunk);
    }

    public void removeFromComboChunks(Chunk chunk) {
        comboChunks.Remove(chunk);
    }

    public void resetCombo() {
        module.currentComboX = 0;
        foreach (Chunk chunk in comboChunks) {
            ChunkColorModificator.CreateColoringQueueTo(chunk, levelConfig.chunkmainColor, ChunkColorModificator.ModType.neutral, 100);
        }	
        // Recolors the combo chunks to the main color, then starts a fresh list.
        comboChunks = new List<Chunk> (); 
	}

    public static void Bzdynk (GameObject go) {

        // Does nothing for objects without a Weighted component.
        Weighted ch = go.GetComponent<Weighted>();

        if (ch != null) {
            ch.Bzdynk();
        }
        
    }

    public static void Delete (GameObject go) {
        Chunk ch = go.GetComponent<Chunk>();

        // A chunk's shadow fades out before the Weighted component handles the deletion.
        if (ch != null && ch.chunkAdditions.shadow != null)
            ch.chunkAdditions.shadow.disappear();

        Weighted wch = go.GetComponent<Weighted>();
        
	    if (wch != null) {
		    wch.Delete ();
		    return;
	    }
    }
}
