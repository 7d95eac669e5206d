/*
 * Endless mode keeps the field full by renumbering each correctly tapped chunk as the new highest
 * number, so play goes on until the clock runs out. At that point Update compares the player's
 * progress with the first entry of the level's okgoodperfect array to choose a win or a loss. Its
 * NumberClicked replaces the base version without calling it, so taps here add no time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Parse;

public class GameplayModuleEndless : GameplayModule
{
    
    public GameplayModuleEndless() : base()
    {

    }

    public override void Start()
    {
        base.Start();
    }


    /// <summary>
    /// base.Update advances timeElapsed and the combo timer once per frame; this mode adds only
    /// its end of the round.
    /// </summary>
    public override void Update()
    {
        if (ended) return;
        base.Update();

        if (timeLeft < 0) { 
            Debug.Log("module is endless");

            // For example, with okgoodperfect[0] at 20, a nextNumber of 21 wins and 20 or less
            // loses.
            int[] okgoodperfect = levelConfig.okgoodperfect;

            if (nextNumber > okgoodperfect[0])
            {
            Debug.Log("<color=yellow> more than " + okgoodperfect[0] + ".</color>. WIN. No boost offer");
                    gameplayScene.win();
            }
            else {
                Debug.Log("<color=yellow> less than " + okgoodperfect[0] + ".</color>. LOST. boost offer possible");

                gameplayScene.lost();
            }
            return;
        }

    }

    public override void NumberClicked(Chunk chunk, bool correct)
    {
        if (correct)
        {
            PlayCurrentComboSoundOnChunk(chunk);
            checkForBonuses(chunk);

            gameplayScene.addToComboChunks(chunk);
            PlayCircleAnimationOnChunk(chunk);
            chunk.chunkAdditions.chunkNumberAnimator.Play("Correct", 0, 0);

            // With 35 numbers, a correct tap relabels the chunk as 36, so the count grows by one
            // per correct tap.
            numbersCount += 1;
            chunk.chunkAdditions.setNumber(numbersCount, true);

            // The combo is cut once it reaches numbersCountDefault, 35 by default.
            if (currentComboX >= numbersCountDefault)
            {
                gameplayScene.resetCombo();
            }
        }
        else
        {
            NNAudio.playAudioOn("Audio/SFX/wrong", chunk.chunkAdditions.gameObject);

            return;
        }
    }

    /// <summary>
    /// Draws from every scene chunk and draws again when the pick is inactive or numbered below the
    /// threshold. The test reads the displayed chunkNumber rather than chunk.number.
    /// </summary>
    public override Chunk getrandomchunk(int numberHigherThan = 0)
    {
        List<Chunk> all = gameplayScene.chunks;
        int rand = UnityEngine.Random.Range(0, all.Count);
        Chunk picked = all[rand];

        if (!picked.isActiveAndEnabled)
        {
            return getrandomchunk();
        }
        else if (picked.chunkAdditions.chunkNumber.number < numberHigherThan)
        {
            return getrandomchunk();
        }
        return picked;
    }


    public override bool isGoal()
    {
        // The goal is reached once the clock has run out, whatever the score.
        if (timeLeft <= 0)
        {
            Debug.Log("Endless Mode GOAL!!!!!!!!!!!!!!!");
            return true;

        }
        return false;
    }

}
