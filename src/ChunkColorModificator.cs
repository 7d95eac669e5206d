/*
 * Schedules a delayed color change on a chunk by attaching a short-lived component to the chunk's
 * chunkAdditions object. The static factory adds and configures the component, Unity's Start then
 * queues Activate after the delay, and Activate applies the number color and the chunk color
 * before the component removes itself through stop. The ModType decides how a new request treats
 * modificators already present: agressive calls stop on the chunk's chunkAdditions, passive is
 * dropped, and neutral ignores them.
 */
using UnityEngine;

public class ChunkColorModificator : MonoBehaviour
{
    public Chunk chunk;
    public Color toColor;
    public float delay;
    /// <summary>
    /// Passed as the second argument of ColorTo; both factories default it to 2.0 rather than this
    /// field's 0.1.
    /// </summary>
    public float howSmooth = 0.1f;

    public enum ModType
    {
        agressive,
        neutral,
        passive
    };

    public ModType modType = ModType.neutral;
    /// <summary>
    /// Color.clear means "leave the number color alone"; Activate compares against it.
    /// </summary>
    public Color numberColor = Color.clear;

    public static ChunkColorModificator CreateColoringQueueTo(Chunk _chunk, Color _toColor, ModType _modType = ModType.neutral, float _howSmooth = 2.0f, float _delay = 0)
    {
        return CreateChunkAndNumberColoringQueueTo(_chunk, _toColor, Color.clear, _modType, _howSmooth, _delay);
    }

    public static ChunkColorModificator CreateChunkAndNumberColoringQueueTo(Chunk _chunk, Color _toColor, Color _numberColor, ModType _modType = ModType.neutral, float _howSmooth = 2.0f, float _delay = 0)
    {
        // Neutral requests skip the lookup and are always added.
        if (_modType != ModType.neutral)
        {
            bool hasModificator = checkIfHasModificator(_chunk);
            if (hasModificator)
            {
                if (_modType == ModType.agressive) _chunk.chunkAdditions.stop();
                // Returns null whenever any modificator is present, so callers must handle a null
                // result.
                if (_modType == ModType.passive) return null;
            }
        }


        // Added to the chunkAdditions object because that is where checkIfHasModificator and
        // Activate search for modificators.
        ChunkColorModificator ccm = _chunk.chunkAdditions.gameObject.AddComponent<ChunkColorModificator>();
        ccm.chunk = _chunk;
        ccm.toColor = _toColor;
        ccm.howSmooth = _howSmooth;
        ccm.delay = _delay;
        ccm.modType = _modType;

        ccm.numberColor = _numberColor;

        return ccm;
    }

    // Use this for initialization
    void Start()
    {
        // An inactive chunk gets no scheduled Activate.
        if (chunk.isActiveAndEnabled == false)
        {
            return;
        }

        Invoke("Activate", delay);
    }

    void Activate()
    {
        // Another modificator than this one.
        bool hasModificator = chunk.chunkAdditions.GetComponentsInChildren<ChunkColorModificator>().Length > 1;
        // A passive modificator that passed the factory check can still be skipped here if another
        // one was added during its delay.
        bool isPassiveModificator = this.modType == ModType.passive;
        if (hasModificator && isPassiveModificator)
        {
            // do nothing, cause already exist such a modificator.
        }
        else
        {
            if (numberColor != Color.clear)
            {
                chunk.chunkAdditions.colorNumberTo(numberColor, 0, 0.5f, true);
            }

            chunk.chunkAdditions.ColorTo(toColor, howSmooth);
        }

        // Reached on both branches, so each modificator acts at most once and then removes itself.
        stop();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void stop()
    {
        // Cancelling first means that stop called before the delay runs out prevents the color
        // change entirely.
        CancelInvoke("Activate");
        Destroy(this);
    }

    public static bool checkIfHasModificator(Chunk chunk)
    {
        if (chunk == null) return false;

        ChunkColorModificator[] ccms = chunk.chunkAdditions.GetComponentsInChildren<ChunkColorModificator>();
        if (ccms == null) return false;
        if (ccms.Length == 0) return false;
        return true;
    }

}
