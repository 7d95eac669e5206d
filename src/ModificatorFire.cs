/*
 * Modificator that sets chunks on fire and lets the fire spread. StartManuallyWithModule clears
 * gameController's coroutines and starts planFiring. Every 0.8 to 1.8 seconds, planFiring calls
 * addFire unless the game is paused, then queues itself again. addFire lights a random chunk when
 * nothing is burning, and otherwise lights the unlit chunk nearest to a random burning one. A
 * correct tap on a burning chunk puts it out and renumbers it past the end, so each extinguished
 * fire adds a number to the round.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Parse;
using UnityEngine.UI;

public class ModificatorFire : StageModificator
{
    public ModificatorFire()
    {

    }

    public override void StartManuallyWithModule(GameplayModule _module)
    {
        base.StartManuallyWithModule(_module);

        Globals.Instance.gameController.StopAllCoroutines();
        Globals.Instance.gameController.AddChildCoroutine(planFiring(1), 0);

    }

    public override void Update()
    {
        base.Update();
    }

    public override void NumberClicked(Chunk chunk, bool correct)
    {
        base.NumberClicked(chunk, correct);

        if (correct)
        {
            // With numbersCount 35, the extinguished chunk becomes 36 and leaves the scene's combo
            // chunks.
            if (chunk.chunkAdditions.isOnFire)
            {
                chunk.chunkAdditions.removeFire();
                module.numbersCount++;
                chunk.chunkAdditions.setNumber(module.numbersCount, true);
                gameplayScene.removeFromComboChunks(chunk);
            }
        }

    }

    IEnumerator planFiring(int number = 0)
    {



        // Random.Range with floats includes both ends, so the wait is 0.8 to 1.8 seconds.
        yield return new WaitForSeconds(0.8f + UnityEngine.Random.Range(0, 1.0f));

        if (!gameplayScene.paused)
        {
            addFire();
        }

        Globals.Instance.gameController.StopAllCoroutines();
        Globals.Instance.gameController.AddChildCoroutine(planFiring(module.nextNumber), 0);
        yield break;
    }

    void addFire()
    {
        List<Chunk> onFire = new List<Chunk>();
        foreach (Chunk ch in gameplayScene.chunks)
        {
            if (ch.chunkAdditions.isOnFire) onFire.Add(ch);
        }


        // When nothing is burning yet, the fire starts on a random chunk at least two numbers
        // ahead: 8 or higher when nextNumber is 6.
        if (onFire.Count == 0)
        {
            Chunk randomChunk = getrandomchunk(module.nextNumber);
            if (randomChunk != null && randomChunk.number > module.nextNumber + 1)
            {
                randomChunk.chunkAdditions.addFire();
            }
        }
        else
        {
            Chunk nowOnFire = onFire[UnityEngine.Random.Range(0, onFire.Count)];
            Chunk cand = null;

            float dist = 10000;

            // Finds the nearest chunk that is not the source, is not burning and holds no bonus;
            // this loop does not check whether chunks are active.
            foreach (Chunk ch in gameplayScene.chunks)
            {
                if (ch == nowOnFire) continue;
                if (ch.chunkAdditions.isOnFire) continue;
                if (ch.chunkAdditions.bonus != null) continue;

                float localdist = GameplayScene.distanceBetweenTwoChunks(ch, nowOnFire);

                if (localdist < dist)
                {
                    dist = localdist;
                    cand = ch;
                }
            }


            if (cand != null)
            {
                // Fire spreads only to a neighbour at least two numbers ahead. Otherwise it jumps
                // to a random chunk numbered above nextNumber + 1.
                if (cand.number > module.nextNumber + 1)
                {
                    cand.chunkAdditions.addFire();
                }
                else
                {
                    Chunk randomChunk = getrandomchunk(module.nextNumber + 1);
                    if (randomChunk != null)
                    {
                        randomChunk.chunkAdditions.addFire();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Candidates are active chunks numbered above the threshold and below numbersCount - 3, so up
    /// to 31 of 35. With fewer than two candidates it returns null.
    /// </summary>
    public Chunk getrandomchunk(int numberHigherThan = 0)
    {

        List<Chunk> all = new List<Chunk>();
        foreach (Chunk chunk in gameplayScene.chunks)
        {
            if (chunk.isActiveAndEnabled)
            {
                Debug.Log("check chunk " + chunk.number);
                if (chunk.number > numberHigherThan && chunk.number < module.numbersCount - 3)
                {
                    all.Add(chunk);
                }
            }
        }

        if (all.Count <= 1) return null;

        int rand = UnityEngine.Random.Range(0, all.Count);

        return all[rand];
    }

    
}
