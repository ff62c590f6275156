/*
 * Abstract base for training-manager steps. Each step implements InitializeInScene, Update and
 * FinalizeInScene, and can override its order (default 0) and whether it is added for a given
 * exercise (default yes). Shared helpers read a script file from the exercise folder returned by
 * the injected scene service, compile it, and attach it to a SmartObject as a named method.
 */
using System.Collections.Generic;
using TellaDor.Services.TrainingManager;
using MojoSharp.SmartObjects;
using TellaDor;
using Sprache;
using UnityEngine;
using Zenject;
using MojoSharp.Compilator;
using MojoSharp.IO;
using TellaDor.Services;

public abstract class BaseTrainingManagerStep
{
    [Inject]
    protected ITrainingManagerSceneService TmService;
    
    public abstract void InitializeInScene(IExerciseConfiguration exerciseConfiguration);

    public abstract void Update();

    public abstract void FinalizeInScene();
    
    public virtual int GetOrder()
    {
        return 0;
    }

    /// <summary>
    /// Implementation of this method will determine whether
    /// the training manager step should be added or not 
    /// depending on <paramref name="exerciseConfiguration"/>.
    /// </summary>
    /// <param name="exerciseConfiguration"></param>
    /// <returns></returns>
    public virtual bool ShouldAddStep(IExerciseConfiguration exerciseConfiguration)
    {
        return true;
    }
    
    protected ByteCode GetCompiledCode(TrainingManager.TMScript script)
    {
        // The file is read and compiled again on every call, with no caching.
        return new Compiler().Compile(FileIO.ReadScript(TmService.GetExerciseFolder(), script.FileName));
    }

    /// <summary>
    /// Only ParseException is caught and logged, so any other failure while reading or compiling
    /// propagates to the caller. A failing script is skipped and the remaining ones still load.
    /// </summary>
    protected virtual void LoadScripts(SmartObject smartObject, List<TrainingManager.TMScript> scripts, object optionalArgInOverride = null)
    {
        foreach (var script in scripts)
        {
            try
            {
                smartObject.AddMethod(script.MethodName, GetCompiledCode(script));
            }
            catch (ParseException)
            {
                var baseError = "TM exercise parsing error in script ";
                // Without a parent object the message holds only the file name; otherwise it
                // reads, for example, "OnEnter of Door.\nScript file name: door.txt".
                var concreteError = smartObject.ParentObject == null ?
                    script.FileName : script.MethodName + " of " + smartObject.ParentObject.name + ".\nScript file name: " + script.FileName;
                    
                Debug.LogError(baseError + concreteError);
            }
        }
    }
}
