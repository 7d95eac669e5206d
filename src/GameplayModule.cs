/*
 * Runs one timed round of the number-tapping game and is the base for the mode classes. Start
 * binds the scene, UI and field and picks the bonus types; Update counts the clock and the combo
 * window down each frame; NumberClicked rewards or rejects a tap. State lives in public fields
 * that the scene and the modificators read, and in part change, such as nextNumber, numbersCount
 * and the combo values. Update does nothing until Start has set started, and reset restores the
 * per-round values for a new round.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Parse;
using UnityEngine.UI;
using System.Diagnostics;


public class GameplayModule
{
    /// <summary>
    /// Round length in numbers. reset copies it into numbersCount, which modes and modificators may
    /// raise during play.
    /// </summary>
    public int numbersCountDefault = 35;
    public int numbersCount;
    /// <summary>
    /// The number the player must tap next, starting at 1, so the modes' isGoal checks treat
    /// nextNumber &gt; numbersCount as every number found.
    /// </summary>
    public int nextNumber = 1;

    /// <summary>
    /// Seconds remaining. Update counts it down, and each tap in NumberClicked tops it up, never
    /// above maxTime.
    /// </summary>
    public float timeLeft = 60;
    public float maxTime = 60;

    /// <summary>
    /// Remaining combo window in seconds. When it runs out while currentComboX is above zero,
    /// Update asks the scene to reset the combo.
    /// </summary>
    public float currentComboTime;
    /// <summary>
    /// Combo size, read for the pitch of the correct sound and for the combo circle index.
    /// </summary>
    public float currentComboX;

    public float maxComboTimeDefault = 3;
    public float maxComboTime = 3;

    public GameplayScene gameplayScene;

    public bool started;
    public bool ended;
    public bool won;

    public float timeElapsed;

    public GameLevelConfig levelConfig;

    protected GameplayUICanvas gameplayUI;

    protected FieldGenerator field;

    /// <summary>
    /// Bonus types that checkForBonuses may place, chosen by module type in Start.
    /// </summary>
    private Bonus.BonusType[] allowedBonuses;


    //CALLED EVERYTIME A NEW MODULE CREATED    
    public GameplayModule()
    {

    }

    public virtual void Start()
    {
        UnityEngine.Debug.Log("<color=green>gameplay module --------- " + this + " start</color>");
        started = true;
        // gameplayScene may be assigned before Start; otherwise the scene switcher's scene is
        // used.
        if (gameplayScene == null) {
            gameplayScene = Globals.Instance.scenesSwitcher.gameplayScene;
        }

        gameplayUI = gameplayScene.gameplayUICanvas;
        gameplayUI.setNextNumber(nextNumber); 

        gameplayScene.setTimePercent(0);

        field = gameplayScene.field;

        // The default list stays for any module type not matched below; Memory mode drops
        // ShowNextPrev.
        allowedBonuses = new Bonus.BonusType[] { Bonus.BonusType.FreezeTime, Bonus.BonusType.ShowNextPrev};
        if (this is GameplayModuleClassic)
        {
            allowedBonuses = new Bonus.BonusType[] { Bonus.BonusType.FreezeTime, Bonus.BonusType.ShowNextPrev };
        }
        if (this is GameplayModuleEndless || this is GameplayModuleRemovable)
        {
            allowedBonuses = new Bonus.BonusType[] { Bonus.BonusType.FreezeTime, Bonus.BonusType.ShowNextPrev };
        }
        if (this is GameplayModuleMemory)
        {
            allowedBonuses = new Bonus.BonusType[] { Bonus.BonusType.FreezeTime };
        }

        UnityEngine.Debug.Log("<color=white>allowedBonuses = </color>" + allowedBonuses.Length);
    }

    public virtual void Update ()
    {
        if (!started) return;
        if (ended)  return;

        float dt = Time.deltaTime;

        // Once the clock reaches zero the round is marked ended. The rest of this frame still
        // runs, and later frames return at the top.
        if (timeLeft > 0)
        {
            timeLeft -= dt;
            gameplayUI.setSecondsLeft(timeLeft);
        }
        else {
            ended = true;
   
            gameplayUI.setSecondsLeft(0);
        }

        // The combo window runs down every frame. Once it is spent, the combo is reset on every
        // frame that currentComboX is still above zero.
        if (currentComboTime > 0)
        {
            currentComboTime -= dt;
        }
        else if (currentComboX > 0) //Oops
        {
            gameplayScene.resetCombo();
        }

        timeElapsed += dt;

        // Fraction for the time bar: 30 seconds left of 60 gives 0.5.
        gameplayScene.setTimePercent(timeLeft / maxTime);
    }

    public virtual void NumberClicked(Chunk chunk, bool correct = true)
    {
        // Every tap, wrong ones included, adds time in proportion to the combo window left. For
        // example, 1.5 of 3 seconds adds 0.5 seconds, clamped to maxTime.
        timeLeft += currentComboTime / maxComboTime;
        if (timeLeft > maxTime) timeLeft = maxTime;

        if (correct)
        {
            PlayCurrentComboSoundOnChunk(chunk);
            checkForBonuses(chunk);
        }
        else {
            NNAudio.playAudioOn("Audio/SFX/wrong", chunk.chunkAdditions.gameObject);
        }
    }

    public virtual void checkForBonuses(Chunk chunk)
    {
        // The float Random.Range includes both bounds, so a bonusFreq of 0.25 tries a bonus on
        // about a quarter of correct taps.
        if (UnityEngine.Random.Range(0f, 1f) <= levelConfig.bonusFreq)
        {
            Chunk thisrandomchunk = getrandomchunk(chunk.number);
            // Only a chunk without a bonus and numbered below numbersCount - 3 gets one; with 35
            // numbers, that means numbers up to 31.
            if (thisrandomchunk != null && thisrandomchunk.chunkAdditions.bonus == null && thisrandomchunk.number < numbersCount - 3)
            {
                int index = UnityEngine.Random.Range(0, allowedBonuses.Length);
                Bonus.BonusType bonusKind = allowedBonuses[index];
                thisrandomchunk.chunkAdditions.addBonus(bonusKind);
            }
        }
    }

    /// <summary>
    /// Collects active chunks numbered above the threshold and returns one of them uniformly, or
    /// null when none qualify.
    /// </summary>
    public virtual Chunk getrandomchunk(int numberHigherThan = 0)
    {
        List<Chunk> all = new List<Chunk>();
        foreach (Chunk chunk in gameplayScene.chunks)
        {
            if (chunk.isActiveAndEnabled && chunk.number > numberHigherThan)
            {
                all.Add(chunk);
            }
        }

        if (all.Count < 1) return null;

        int rand = UnityEngine.Random.Range(0, all.Count);

        return all[rand];
    }
 
    protected void PlayCurrentComboSoundOnChunk(Chunk chunk)
    {
        // Pitch rises with the combo: a currentComboX of 10 plays at 1.5.
        NNAudio.playAudioOn(GameplayModule.correctSoundForStageNumber(levelConfig.stageNumber), chunk.chunkAdditions.gameObject,
            Vector3.zero,0,1 + currentComboX / 20, 0.5f);
    }

    public static string correctSoundForStageNumber(int stage)
    {
        // Stage sounds cycle through five clips: stage 1 uses correct0, stage 5 uses correct4, and
        // stage 6 starts again at correct0.
        return "Audio/SFX/correct" + ((stage - 1) % 5).ToString();
    }

    protected void PlayCircleAnimationOnChunk(Chunk chunk)
    {
        // The circle index is capped at 10, so a combo of 14 shows the same circle as 10; the int
        // cast drops any fraction.
        int index = (int)Mathf.Min(10, currentComboX);
        chunk.chunkAdditions.addComboCircle(index);
    }

    /// <summary>
    /// The base module never reports its goal as reached; each mode supplies its own condition.
    /// </summary>
    public virtual bool isGoal()
    {
        return false;
    }

    /// <summary>
    /// Called once the field's chunks exist. Subclasses call this first and may then override the
    /// hint flag, as Memory mode does.
    /// </summary>
    public virtual void ChunksReadyWithField(FieldGenerator _field)
    {
        field = _field;

        gameplayScene.hintEnabled = true;

    }

    public virtual void clean()
    {
        
    }

    /// <summary>
    /// Restores per-round values, leaving nextNumber at 1. started and allowedBonuses keep their
    /// current values.
    /// </summary>
    public virtual void reset()
    {
        nextNumber = 0;
        timeLeft = maxTime;
        nextNumber = 1;
        numbersCount = numbersCountDefault;
        currentComboX = 0;
        currentComboTime = 0;
        won = false;
        timeElapsed = 0;
        ended = false;
    }



 }
