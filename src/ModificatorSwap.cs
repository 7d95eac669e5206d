/*
 * Modificator that, after some taps, exchanges the numbers on two chunks still ahead of the
 * player. NumberClicked acts on about one tap in five: it gathers candidates into basechunks,
 * picks two distinct ones into ch1 and ch2, and queues prepareSwap. prepareSwap starts makeSwap
 * and plays the swap effects on the two chunks 0.1 seconds apart. Once its 0.25-second wait ends,
 * makeSwap exchanges the numbers and then clears gameController's coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Parse;
using UnityEngine.UI;

public class ModificatorSwap : StageModificator
{
    /// <summary>
    /// Number on the tapped chunk, used as the lower bound when picking chunks.
    /// </summary>
    int clickedNumber;

    Chunk ch1;
    Chunk ch2;

	public ModificatorSwap()
	{        
    }

    public override void StartManuallyWithModule(GameplayModule _module)
    {
        base.StartManuallyWithModule(_module);
    }

	public override void Update()
	{
        base.Update();
    }

    public override void NumberClicked(Chunk chunk, bool correct)
    {
        base.NumberClicked(chunk, correct);

        // Random.Range over [0,1]: values below 0.8 leave the tap alone, so about 20% of taps try
        // a swap.
        if (UnityEngine.Random.Range(0f, 1f) < 0.8f) return;

        clickedNumber = chunk.chunkAdditions.chunkNumber.number;

        List<Chunk> alls = gameplayScene.chunks;
        basechunks = new List<Chunk>();
        foreach (Chunk ch in alls)
        {
            // Candidates must be at least two above the tapped number (9 and up after tapping 7),
            // active, not burning and without a bonus.
            if (ch.isActiveAndEnabled && ch.chunkAdditions.chunkNumber.number > clickedNumber + 1 && !ch.chunkAdditions.isOnFire && ch.chunkAdditions.bonus == null) basechunks.Add(ch);
        }

        if (basechunks.Count <= 1) return;

        List<Chunk> rand = getRandomChunks();
        if (rand.Count < 2) return;

        ch1 = rand[0];
        ch2 = rand[1];


        if (ch1 == null || ch2 == null) return;

        Globals.Instance.gameController.StopAllCoroutines();
        Globals.Instance.gameController.AddChildCoroutine(prepareSwap(), 0);

    }

    IEnumerator prepareSwap()
    {
        yield return new WaitForSeconds(0.15f);

        if (ch1 == null || ch2 == null) yield break;


        Globals.Instance.gameController.AddChildCoroutine(makeSwap(), 0);

        swapEffectForChunk(ch1);
        yield return new WaitForSeconds(0.1f);
        swapEffectForChunk(ch2);

        NNAudio.playAudioOn("Audio/SFX/Events/Swap", Globals.Instance.scenesSwitcher.gameObject,
            Vector3.zero, 0.1f, 1, 1);

    }

    /// <summary>
    /// Resets the chunk's number look, plays the Swap clip, adds the swapfx effect in the number
    /// colour and queues a recolouring toward the level's main chunk colour.
    /// </summary>
    void swapEffectForChunk(Chunk chunk)
    {
        gameplayScene.resetNumberColorAndSize(chunk);


        chunk.chunkAdditions.chunkNumberAnimator.Play("Swap");

        GameObject g = Prefabs.addPrefab("Prefabs/Gameplay/Effects/swapfx", chunk.chunkAdditions.transform, Vector3.back * 2, 1, true);
        g.AddComponent<ForcedColorer>().color = module.levelConfig.chunknumberColor;

        ChunkColorModificator.CreateColoringQueueTo(chunk, module.levelConfig.chunkmainColor,
            ChunkColorModificator.ModType.agressive, 10,0);
    }


    IEnumerator makeSwap()
	{
		yield return new WaitForSeconds(0.25f);

        // A chunk tapped since the two were picked no longer waits for its turn: the swap is left out.
        if (ch1.chunkAdditions.chunkNumber.number >= module.nextNumber && ch2.chunkAdditions.chunkNumber.number >= module.nextNumber)
            makeSwapBetween(ch1, ch2);

        Globals.Instance.gameController.StopAllCoroutines();
    }

    /// <summary>
    /// Exchanges the two displayed numbers and removes both chunks from the scene's combo chunks.
    /// </summary>
    private void makeSwapBetween(Chunk ch1, Chunk ch2)
    {
        int n1 = ch1.chunkAdditions.chunkNumber.number;
        int n2 = ch2.chunkAdditions.chunkNumber.number;

        ch1.chunkAdditions.setNumber(n2);
        ch2.chunkAdditions.setNumber(n1);

        gameplayScene.removeFromComboChunks(ch1);
        gameplayScene.removeFromComboChunks(ch2);
    }


    /// <summary>
    /// Returns the picks it found, so the list can hold zero to two chunks; NumberClicked goes on
    /// only with two.
    /// </summary>
    public List<Chunk> getRandomChunks()
    {
        List<Chunk> exceptions = new List<Chunk>();

        Chunk ch1 = randomChunkExceptForList(exceptions);
        if (ch1 != null) exceptions.Add(ch1);

        Chunk ch2 = randomChunkExceptForList(exceptions);
        if (ch2 != null) exceptions.Add(ch2);

        return exceptions;
    }

    /// <summary>
    /// Draws from basechunks. A pick equal to an earlier one triggers a fresh draw, while a pick
    /// below clickedNumber or an inactive one returns null.
    /// </summary>
    Chunk randomChunkExceptForList(List<Chunk> exceptions)
    {
        if (basechunks.Count <= 1) return null;

        int rand = UnityEngine.Random.Range(0, basechunks.Count);
        Chunk picked = basechunks[rand];

        if (picked.chunkAdditions.chunkNumber.number < clickedNumber) return null;


        if (!picked.isActiveAndEnabled)
        {
            return null;
        }

        foreach (Chunk ex in exceptions)
        {
            if (ex == picked) return randomChunkExceptForList(exceptions);
        }

        return picked;
    }

    void addGhostOnChunk(Chunk chunk)
    {

    }


}
