/*
 * Base class for stage modificators, which add rules on top of a GameplayModule.
 * StartManuallyWithModule must run before the subclasses' hooks do real work, since it sets the
 * module, scene, canvas, field and modification references they read. The other virtual methods do
 * nothing here, except ChunksReadyWithField, which stores the field.
 */
using System.Collections.Generic;
using UnityEngine;
using Parse;
using UnityEngine.UI;

public class StageModificator
{
    public bool enabled = true;
    public bool started;

    protected GameplayModule module;
    protected GameplayScene gameplayScene;
    protected GameplayUICanvas canvas;
    protected FieldGenerator field;
    protected FieldModifications mod;

    /// <summary>
    /// Working list of candidate chunks that subclasses fill and draw from.
    /// </summary>
    protected List<Chunk> basechunks;

	public StageModificator()
	{
        
    }

    public virtual void StartManuallyWithModule(GameplayModule _module)
	{
        enabled = true;

        module = _module;
        gameplayScene = module.gameplayScene;
        canvas = gameplayScene.gameplayUICanvas;
        field = gameplayScene.field;
        mod = gameplayScene.fieldModifications;

        started = true;
    }

    public virtual void Update()
	{
		
	}

    public virtual void NumberClicked(Chunk chunk, bool correct = true)
    {
        
    }

    public virtual void ChunksReadyWithField(FieldGenerator _field)
    {
        field = _field;
    }

    public virtual void clean()
    {
    }
}
