/*
 * Memory mode shows the numbers enlarged at the start, then covers them one after another with an
 * effect. ChunksReadyWithField records the active chunks and schedules hideNextChunk, which covers
 * one chunk every 0.35 seconds while the game is not paused. A chunk counts as covered while its
 * effectsAnimator is set. NumberClicked reveals the number, fades that effect out and clears it.
 * After a wrong tap on an unsolved chunk, planHiding covers it again 1.5 seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Parse;

public class GameplayModuleMemory : GameplayModule
{

    /// <summary>
    /// Active chunks in scene order at setup; chunksHidden indexes into this list.
    /// </summary>
    List<Chunk> chunks;
    /// <summary>
    /// How many entries of chunks the hiding pass has already passed.
    /// </summary>
    int chunksHidden;
    /// <summary>
    /// Index of the next scene chunk that showNextChunk reveals.
    /// </summary>
    int chunkShowed;

    public GameplayModuleMemory() : base()
    {

    }

    public override void Start()
    {
        base.Start();
    }

    public override void ChunksReadyWithField(FieldGenerator _field)
    {
        base.ChunksReadyWithField(_field);

        chunkShowed = 0;
        chunksHidden = 0;
        chunks = new List<Chunk>();

        foreach (Chunk ch in gameplayScene.chunks)
        {
            if (ch.isActiveAndEnabled)
            {
                ch.chunkAdditions.zoomNumber(1.5f);
                chunks.Add(ch);
            }
        }


        // The second argument is 1.2 plus 0.085 per scene chunk, so 20 chunks give 2.9.
        Globals.Instance.gameController.AddChildCoroutine(hideNextChunk(), 0f + 0.35f + 0.85f + ((field.gameplayScene.chunks.Count) * 1) * 0.085f);

        // Must come after the base call, which turns hints on.
        _field.gameplayScene.hintEnabled = false;



    }


    IEnumerator showNextChunk()
    {
        yield return new WaitForSeconds(0.3f);

        // Reveals scene chunks one at a time, 0.3 seconds apart, and stops after the last index.
        if (chunkShowed >= field.gameplayScene.chunks.Count) yield break;
        
        Chunk ch = field.gameplayScene.chunks[chunkShowed];
        ch.chunkAdditions.chunkNumberAnimator.Play("MemoryShow");
        ch.chunkAdditions.zoomNumber(1.5f);

        chunkShowed++;
        Globals.Instance.gameController.AddChildCoroutine(showNextChunk(), 0);

        yield break;

    }


    void hideChunkNow()
    {
        // Skips chunks the player has already passed. With nextNumber 5 and chunksHidden 2, the
        // counter jumps to 4 and the recursive call covers chunks[4].
        if (chunksHidden < nextNumber - 1)
        {
            chunksHidden = nextNumber - 1;
            hideChunkNow();
            return;
        }
        if (chunksHidden >= chunks.Count) return;

        Chunk chunk = chunks[chunksHidden];
        // A chunk already answered correctly stays visible but still counts as hidden.
        if (!chunk.correct)
        {
            addQuestionOnChunk(chunk);
        }
        chunksHidden++;
    }

    IEnumerator hideNextChunk()
    {
        yield return new WaitForSeconds(0.35f);

        // Ends once every recorded chunk is handled. While the game is paused, it re-queues itself
        // without hiding anything, so the pass resumes after the pause.
        if (chunksHidden >= chunks.Count) yield break;
        else if (gameplayScene.paused)
        {
            Globals.Instance.gameController.AddChildCoroutine(hideNextChunk(), 0);
            yield break;
        }

        hideChunkNow();
        Globals.Instance.gameController.AddChildCoroutine(hideNextChunk(), 0);

        yield break;
    }


    void addQuestionOnChunk(Chunk chunk)
    {
        Animator numberAnimator = chunk.chunkAdditions.chunkNumberAnimator;
        numberAnimator.enabled = true;
        numberAnimator.Play("MemoryHide", 0, 0);

        GameObject fx = Prefabs.addPrefab("Prefabs/Gameplay/Effects/MemoryEffect", chunk.chunkAdditions.transform,Vector3.back * 10,1.5f,false);
        fx.AddComponent<ForcedColorer>().color = levelConfig.bgColor;

        // Random.Range with ints excludes the upper bound, so this plays one of the clips numbered
        // 1 to 3.
        NNAudio.playAudioOn("Audio/SFX/Events/MemoryGameplayIn" + UnityEngine.Random.Range(1, 4), Globals.Instance.scenesSwitcher.gameObject,
        Vector3.zero, 0.2f,1,1);

        // One effect per chunk: any earlier effect is destroyed before the new animator is stored,
        // and NumberClicked then treats the chunk as covered.
        if (chunk.chunkAdditions.effectsAnimator != null)
        {
            UnityEngine.Object.Destroy(chunk.chunkAdditions.effectsAnimator.gameObject);
        }

        chunk.chunkAdditions.effectsAnimator = fx.GetComponent<Animator>();

    }

    public override void clean()
    {
        base.clean();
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

    public override void NumberClicked(Chunk chunk, bool correct)
    {
        base.NumberClicked(chunk, correct);

        chunk.chunkAdditions.chunkNumberAnimator.speed = 1;

        if (correct)
        {

            // On a correct tap, a covered chunk plays MemoryShow and an uncovered one plays Show.
            chunk.chunkAdditions.chunkNumberAnimator.Play(
                chunk.chunkAdditions.effectsAnimator == null ? "Show" : "MemoryShow"

                );
        }
        else if (!chunk.correct)
        {
            // A wrong tap on an unsolved chunk shows its number briefly; planHiding covers it
            // again unless the chunk has been solved by then.
            chunk.chunkAdditions.chunkNumberAnimator.Play("MemoryShow");
            Globals.Instance.gameController.AddChildCoroutine(planHiding(chunk), 1.5f );

        }


        // Runs for wrong taps too, so the current cover fades out now and planHiding later adds a
        // fresh one. AutoDestroy removes the effect object after a delay of 2.
        if (chunk.chunkAdditions.effectsAnimator != null)
        {
            var effectObject = chunk.chunkAdditions.effectsAnimator.gameObject;
            var effectAnimator = chunk.chunkAdditions.effectsAnimator;
            var dest = effectObject.AddComponent<AutoDestroy>();
            dest.delay = 2;

            effectAnimator.enabled = true;
            effectAnimator.Play("Out");
            effectAnimator.speed = 1;

            chunk.chunkAdditions.effectsAnimator = null;
        }

    }

    IEnumerator planHiding(Chunk chunk)
    {
        if (chunk.correct) yield break;


        chunk.chunkAdditions.chunkNumberAnimator.Play("MemoryHide");

        addQuestionOnChunk(chunk);

        yield break;
    }

    public override bool isGoal()
    {
        if (nextNumber > numbersCount) return true;
        return false;
    }
}
