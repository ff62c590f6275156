/*
 * Rebuilds the exercise's circuit lines in the simulation scene. For each line, it turns on the
 * editing and set-from-serialized flags, injects the line's dependencies, and creates a node
 * object from every serialized node setting. It then turns both flags off again. Each node is
 * created by the node factory, placed and named from its settings, appended to the line's node
 * list and left inactive.
 */
using RouteCreator;
using TellaDor;
using TellaDor.Services;
using UnityEngine;
using Zenject;

public partial class CircuitLineTMStep : BaseTrainingManagerStep
{

    [Inject]
    private IGameObjectCreationService _goCreationService;
    [Inject]
    private DiContainer _container;
    [Inject]
    private FreeRoutesInstaller.FreeRouteSettings _settings;
    
    public override void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        InitCircuitLines(exerciseConfiguration);
    }

    private void InitCircuitLines(IExerciseConfiguration exerciseConfiguration)
    {
        InitCircuitLinesInSimulationScene(exerciseConfiguration);
    }

    public void InitCircuitLinesInSimulationScene(IExerciseConfiguration exerciseConfiguration)
    {
        foreach (var line in exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.CircuitLines)
        {   
            // Both flags stay set only while injection and node creation run, and are cleared once
            // the line's nodes are rebuilt.
            line.editionStatus = true;
            line._isRouteSetFromSerialized = true;
            _container.Inject(line);
            // Nodes are appended in the same order as the serialized settings.
            line.lineData.nodeSettingsSerializable.ForEach(nodeSettings => initializeCircuitLineNode(nodeSettings, line));
            line.editionStatus = false;
            line._isRouteSetFromSerialized = false;
        }
        
    }

    public void initializeCircuitLineNode(Settings settings, CircuitLineController line)
    {
        var nodePos = settings.nodepos;
        var id = settings.id;
        var belongingLineId = settings.belongingLineId;
        
        // The factory receives position, id and line id. The position is also set on the transform
        // explicitly.
        TmCircuitLineNode node = _nodeFactory.Create(nodePos, id, belongingLineId);
        node.transform.position = nodePos;
        node.name = $"tmCircuitLineNode_{settings.id}_fromLine_{settings.belongingLineId}";
        node.settings = settings;
        line.lineData.nodes.Add(node);
        // Nodes are kept in the line's list but deactivated, so they are not visible in the scene.
        node.gameObject.SetActive(false);
    }
    
    public override void Update()
    {
    }

    public override void FinalizeInScene()
    {
    }
}
