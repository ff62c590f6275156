/*
 * Spawns the exercise's configured assets into the scene and prepares each one for the training
 * run. For every asset it loads the prefab through the creation service, network-creates it, and
 * in the spawn callback applies the configured name, position, angles and scale. It then adds
 * runtime-only components and compiles the asset's scripts onto every SmartObject in the
 * hierarchy. It registers the first SmartObject with the scene service, instantiates descriptor
 * templates, sets the enabled state, and does extra setup for indication and cone assets. Update
 * and FinalizeInScene have no work to do.
 */
using System;
using TellaDor.Services.TrainingManager;
using System.Collections.Generic;
using MojoSharp.SmartObjects;
using TellaDor.Graphics;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using Zenject;
using UnityEngine;

public class AssetTMStep : BaseTrainingManagerStep 
{
    [Inject]
    private IGameObjectCreationService goCreationService;

    public override void InitializeInScene(TellaDor.IExerciseConfiguration exerciseConfiguration)
    {
        // Assets are created as soon as the step is initialised, so the spawn callbacks are the
        // only place per-asset setup happens.
        CreateAssets(exerciseConfiguration);
    }

    public override void Update()
    {

    }

    public override void FinalizeInScene()
    {

    }    

    private void CreateAssets(TellaDor.IExerciseConfiguration exerciseConfiguration)
    {
        foreach (var asset in exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.Assets)
        {
            // Two nested callbacks: the prefab is fetched first and only the loaded object is
            // network-created; OnAssetSpawned runs last. Since C# 5 the foreach variable is fresh
            // per iteration, so each callback sees its own asset.
            goCreationService.GetEntity(asset.Prefab, loadedObject =>
            {
                goCreationService.NetCreate(loadedObject, spawned => { OnAssetSpawned(spawned, asset); });
            });
        }
    }
    
    private void OnAssetSpawned(GameObject spawned, TrainingManager.TMAsset asset)
    {
        spawned.name               = asset.Name;
        // World position and Euler angles come straight from the asset data; Size is applied as
        // local scale, so it is relative to any parent.
        spawned.transform.position = asset.Position;
        spawned.transform.eulerAngles = asset.Angle;
        spawned.transform.localScale = asset.Size;

        /** Add special components which can't be added in the editor. */
        spawned.GetComponentInChildren<TMSpecialComponents>().AddComponents();

        // The SmartObject list drives both script loading and registration, so an asset without
        // one gets neither and only logs an error.
        var smartObjects = spawned.GetComponentsInChildren<SmartObject>();
        if (smartObjects.Length > 0)
        {
            foreach (var script in asset.Scripts)
            {
                // The try wraps the loop over all SmartObjects, so a failure in one script skips
                // its remaining objects and moves on to the next script. GetCompiledCode re-reads
                // and recompiles the file for every SmartObject.
                try
                {
                    foreach (var smartObject in smartObjects)
                        smartObject.AddMethod(script.MethodName, GetCompiledCode(script));
                }
                catch
                {
                    Debug.LogError("TM exercise parsing error in script " + script.MethodName + " of asset " + spawned.name + ".Script file name: " + script.FileName);
                }
            }

            if (smartObjects.Length > 0)
            {
                // Only the first SmartObject found in the hierarchy is registered with the scene
                // service.
                TmService.AddSmartObject(smartObjects[0]);
            }
        }
        else
        {
            Debug.LogError("Instantiating a Training Manager Asset without any SmartObject component.");
        }

        // Descriptors are instantiated before SetActive, so this runs even for assets that end up
        // disabled.
        InstantiateDescriptors(spawned);

        spawned.SetActive(asset.Enabled);

        CheckSpecialAssets(spawned, asset);
    }

    private void CheckSpecialAssets(GameObject spawned, TrainingManager.TMAsset asset)
    {
        // An indication returns here, so it never reaches the cone check, even if it also carries
        // a cone tag.
        if (spawned.CompareTag("TM_Indication"))
        {
            InitIndication(spawned, asset);
            return;
        }

        var multiTag = spawned.GetComponentInChildren<MultiTag>();
        if (multiTag != null && multiTag.ContainsTag(Tags.Cone))
        {
            InitCone(spawned, asset);
        }
    }

    /// <summary>
    /// The root object is always processed. Each child holding a MaterialDescriptor or
    /// OffsetTextureDescriptor is added once, so an object with both kinds is instantiated only
    /// once, in Simulation mode.
    /// </summary>
    private void InstantiateDescriptors(GameObject go)
    {
        var descriptorGameObjects = new List<GameObject>();
        descriptorGameObjects.Add(go);
        foreach (var descriptor in go.GetComponentsInChildren<MaterialDescriptor>())
        {
            if (!descriptorGameObjects.Contains(descriptor.gameObject))
                descriptorGameObjects.Add(descriptor.gameObject);
        }

        foreach (var descriptor in go.GetComponentsInChildren<OffsetTextureDescriptor>())
        {
            if (!descriptorGameObjects.Contains(descriptor.gameObject))
                descriptorGameObjects.Add(descriptor.gameObject);
        }

        foreach (var gameObject in descriptorGameObjects)
        {
            CreatorTemplates.Instantiate(gameObject, Mode.Simulation);
        }
    }

    private void InitIndication(GameObject spawned, TrainingManager.TMAsset asset)
    {
        // Making the box collider a trigger lets objects pass through the indication instead of
        // colliding with it.
        spawned.GetComponentInChildren<BoxCollider>().isTrigger = true;

        if (asset.Vertical)
        {
            spawned.AddComponent<OccilatePosition>();
        }
    }
    
    private void InitCone(GameObject spawned, TrainingManager.TMAsset asset)
    {
        var coneInteraction = spawned.GetComponentInChildren<ConeInteraction>();
        if (coneInteraction != null)
        {
            // The cone's original position is the configured asset position, not wherever the
            // object may later be moved.
            coneInteraction.OriginalPosition = asset.Position;
        }
    }
}
