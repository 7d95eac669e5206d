/*
 * Classic mode: the round is lost when the clock runs out, and it is won once every number up to
 * numbersCount has been tapped, as isGoal reports. Correct taps add the chunk to the combo and
 * play the circle and Correct animations on top of the base tap handling.
 */
using System;
using UnityEngine;
using Parse;


public class GameplayModuleClassic : GameplayModule
{

    public GameplayModuleClassic() : base()
    {

    }

    public override void Update()
	{
		if (ended) return;
		base.Update();

        //LOOSE
        if (timeLeft <= 0)
        {
            gameplayScene.lost();
        }
    }

    public override void NumberClicked(Chunk chunk, bool correct = true)
    {
        base.NumberClicked(chunk, correct);

        if (correct)
        {
            gameplayScene.addToComboChunks(chunk);
            PlayCircleAnimationOnChunk(chunk);
            chunk.chunkAdditions.chunkNumberAnimator.Play("Correct", 0, 0);
        }
    }

    public override void checkForBonuses(Chunk chunk)
    {
        if (UnityEngine.Random.Range(0f, 1f) <= levelConfig.bonusFreq)
        {
            Chunk thisrandomchunk = getrandomchunk(chunk.number);
            if (thisrandomchunk != null && thisrandomchunk.chunkAdditions.bonus == null && thisrandomchunk.number < numbersCount - 3)
            {
                // Ignores allowedBonuses: about 70% of placed bonuses are ShowNextPrev and the
                // rest are FreezeTime.
                if (UnityEngine.Random.Range(0f, 1f) < 0.7f)
                {
                    thisrandomchunk.chunkAdditions.addBonus(Bonus.BonusType.ShowNextPrev);
                }
                else {
                    thisrandomchunk.chunkAdditions.addBonus(Bonus.BonusType.FreezeTime);
                }

            }
        }
    }

    public override bool isGoal()
    {
        // With 35 numbers, the goal is met once nextNumber reaches 36.
        if (nextNumber > numbersCount) return true;
        return false;
    }
}
