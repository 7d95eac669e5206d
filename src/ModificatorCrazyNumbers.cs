/*
 * Modificator that rotates the number on one random active chunk after each tap. NumberClicked
 * clears gameController's coroutines and queues prepareCrazy. prepareCrazy waits 0.1 seconds,
 * gives up if the modificator is disabled or the round has ended, and otherwise plays a left or
 * right rotation with its effect and sound. A chunk already flagged as rotated is left as it is.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Parse;
using UnityEngine.UI;

public class ModificatorCrazyNumbers : StageModificator
{
    Chunk crazyChunk;

    public ModificatorCrazyNumbers()
	{
        
    }

    public override void StartManuallyWithModule(GameplayModule _module)
    {
        base.StartManuallyWithModule(_module);

    }


    public override void ChunksReadyWithField(FieldGenerator _field)
	{
        base.ChunksReadyWithField(_field);

    }

    public override void Update()
	{
        base.Update();
    }

    public override void NumberClicked(Chunk chunk, bool correct)
    {
        base.NumberClicked(chunk, correct);

        Globals.Instance.gameController.StopAllCoroutines();
        Globals.Instance.gameController.AddChildCoroutine(prepareCrazy(), 0);

    }

    IEnumerator prepareCrazy()
    {
        yield return new WaitForSeconds(0.1f);
        // Checked after the wait, because the modificator may be turned off or the round may end
        // during that 0.1 seconds.
        if (!enabled) yield break;
        if (module.ended) yield break;

        crazyChunk = getrandomchunk();

        // An already rotated pick ends this attempt rather than causing a new draw.
        if (crazyChunk.chunkAdditions.rotated) yield break;
        crazyChunk.chunkAdditions.rotated = true;


        // The sign of Utils.randomSpread(1) picks the direction; the second direction uses the
        // Rotate2 clip and a mirrored effect.
        bool left = Utils.randomSpread(1) < 0;

        crazyChunk.chunkAdditions.chunkNumberAnimator.Play("Rotate" + (left ? "" : "2"));

        var g = Prefabs.addPrefab("Prefabs/Gameplay/Effects/RotateEffect", crazyChunk.chunkAdditions.transform, Vector3.back , 1, true);
        if (!left)
            g.transform.localScale = new Vector3(-1, 1, 1);

        NNAudio.playAudioOn("Audio/SFX/Events/Rotate" + UnityEngine.Random.Range(1, 4), Globals.Instance.scenesSwitcher.gameObject,
            Vector3.zero, 0.1f, 1, 1);
    }

    /// <summary>
    /// Points basechunks at the scene's chunk list and draws again until it hits an active chunk.
    /// </summary>
    public Chunk getrandomchunk()
    {
        basechunks = gameplayScene.chunks;
        int rand = UnityEngine.Random.Range(0, basechunks.Count);
        if (basechunks.Count <= rand) return null;

        Chunk picked = basechunks[rand];

        if (!picked.isActiveAndEnabled)
        {
            return getrandomchunk();
        }

        return picked;
    }
}
