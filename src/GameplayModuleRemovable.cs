/*
 * Removable mode: each correct tap takes the chunk off the field, and the round is lost when time
 * runs out or won once nextNumber passes numbersCount.
 */
using UnityEngine;
using Parse;

public class GameplayModuleRemovable : GameplayModule
{
    public GameplayModuleRemovable() : base()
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
            PlayCircleAnimationOnChunk(chunk);

            // With 35 numbers, chunks 1 to 30 go through GameplayScene.Delete and the last five go
            // through Bzdynk.
            if (chunk.number <= numbersCount - 5)
            {
                GameplayScene.Delete(chunk.gameObject);
            }
            else {
                GameplayScene.Bzdynk(chunk.gameObject);
            }
        }
    }

    public override bool isGoal()
    {
        if (nextNumber > numbersCount) return true;
        return false;
    }
  
}
