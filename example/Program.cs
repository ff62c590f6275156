// The start: plays Unity's part for the training-manager scripts. It builds the placeholder
// objects a scene would hold (blank art), installs the project's installers in a container,
// authors a small exercise through the editor managers, runs it frame by frame through the
// training-manager scene service, and prints what the HUD shows and what the scripts do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using MojoSharp.Context;
using RouteCreator;
using TellaDor;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using TellaDor.Services.TrainingManager;
using TellaDor.Vehicles;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;
using VehicleFactory;
using Zenject;

/// <summary>
/// Stands in for a Unity scene. Main builds the scene, authors the exercise, runs it and then
/// reports the result. The helpers below create the GameObjects that Main wires together. All of
/// them share one container.
/// </summary>
internal static class Program
{
    /// <summary>
    /// The exercise's script. Every statement is a Class.Method call that ends in a semicolon, as
    /// the Compiler grammar requires. The run loop below stops as soon as a log message with
    /// exactly the text of the last statement arrives.
    /// </summary>
    private const string Script =
        "// Welcome the trainee, bring the rain and a pedestrian, then wait for the trainee.\n" +
        "Locution.Play(\"welcome\", true);\n" +
        "Environment.ChangeWeather(\"rainy\");\n" +
        "FreeRoute.Play(\"crossing\");\n" +
        "Logger.ShowMessage(\"drive_to_cones\");\n" +
        "Input.WaitAction(\"Continue\");\n" +
        "Logger.HideMessage();\n" +
        "Objective.Increase(\"cones\");\n" +
        "Logger.Log(FreeRoute.GetEntitySpeed(\"crossing\"));\n" +
        "Logger.Log(\"Exercise finished\");\n";

    /// <summary>
    /// The single container every installer, injection and Resolve in this program goes through.
    /// Because it is shared, bindings made by one installer are visible to all later resolves.
    /// </summary>
    private static readonly DiContainer Container = new DiContainer();

    private static void Main()
    {
        // The scene: installers, placeholder prefabs, the trainee's vehicle and the HUD.
        SMKMonoInstaller.SimMode = SMKMonoInstaller.SimModes.SIMULATION;
        // Hosts the installer components. Each one is injected before its bindings are made,
        // because Install does them in that order.
        var installers = new GameObject("Installers");
        Install(installers.AddComponent<TrainingManagerInstaller>());
        // The route settings installer is created through ScriptableObject.CreateInstance rather
        // than added as a component. For that reason it is injected and installed by hand here
        // instead of going through Install, which takes a MonoInstaller.
        var routeSettings = ScriptableObject.CreateInstance<FreeRoutesSettingsInstaller>();
        routeSettings.FreeRoutesInstaller = new FreeRoutesInstaller.FreeRouteSettings
        {
            freeRoutesRuntimeManager = new GameObject("FreeRoutesRuntimeManager", typeof(FreeRouteRuntimeManager)),
            freeRouteNodePrefab = new GameObject("FreeRouteNode", typeof(FreeRouteNode)),
            vehicleEntities = new TrafficVehicleFactoryService(),
            pedestrianEntities = new List<GameObject> { Prefab("Pedestrian", typeof(Animator), typeof(TransformSync)) },
            child = Prefab("Child", typeof(Animator), typeof(TransformSync)),
            wheelChair = Prefab("WheelChair", typeof(Animator), typeof(TransformSync)),
            nodeDefaultSettings = new NodeDefaultSettings(),
            nodeSprites = new NodeSprites()
        };
        // Injection has to come before InstallBindings so that the settings installer's injected
        // fields are set when it binds.
        Container.Inject(routeSettings);
        routeSettings.InstallBindings();
        Install(installers.AddComponent<FreeRoutesInstaller>());
        Install(installers.AddComponent<TrainingManagerProductInstaller>());
        // The cone prefab carries the component type name and the Cone tag on its components, so
        // every copy spawned from it gets them too.
        var cone = Prefab("Cone", typeof(TMSpecialComponents), typeof(MultiTag), typeof(ConeInteraction));
        cone.GetComponent<TMSpecialComponents>().ComponentTypes.Add("MojoSharp.SmartObjects.SmartObject");
        cone.GetComponent<MultiTag>().TagList.Add(Tags.Cone);
        EngineLoop.RunFrame();

        // The factory hands the vehicle over through a callback, which both stores it here and
        // makes it the main vehicle. The loop later reads vehicle.Model3D, so this callback must
        // have run before the loop starts.
        IUserVehicle vehicle = null;
        new AlgoryxUserVehicleFactory().Create(1, created => Container.Resolve<VehicleService>().SetMainVehicle(vehicle = created));

        // Each Panel call adds a HUD component and its descriptor under the HUD. Each Part call
        // fills one descriptor field with a child UI element. HUDScreen is injected only after
        // every panel exists.
        var hud = new GameObject("HUD", typeof(HUDScreen));
        var weather = Panel<HCOM_IG_WeatherAndTime, HDES_IG_WeatherAndTime>(hud);
        weather.weatherIcon = Part<Image>(weather);
        weather.timeIcon = Part<Image>(weather);
        var timer = Panel<HCOM_IG_Timer, HDES_IG_Timer>(hud);
        timer.tenMinute = Part<Text>(timer);
        timer.unitMinute = Part<Text>(timer);
        timer.tenSecond = Part<Text>(timer);
        timer.unitSecond = Part<Text>(timer);
        var trip = Panel<HCOM_TP_DriverDisplay, HDES_TP_DriverDisplay>(hud);
        trip.OdometerText = Part<Text>(trip);
        trip.TimeTravelText = Part<Text>(trip);
        var messages = Panel<HCOM_IG_MessagePanel, HDES_IG_MessagePanel>(hud);
        messages.verticalLayout = Part<RectTransform>(messages);
        // The template used for infraction messages. PrintHud reads the message text from the
        // active copies of it that sit under verticalLayout.
        messages.messagePanelPrefab = new GameObject("InfractionMessage", typeof(CanvasGroup), typeof(HDES_IG_MessagePanelPrefab));
        var messageParts = messages.messagePanelPrefab.GetComponent<HDES_IG_MessagePanelPrefab>();
        messageParts.message = Part<Text>(messageParts);
        messageParts.icon = Part<Image>(messageParts);
        Container.Inject(hud.GetComponent<HUDScreen>());

        // The exercise, authored through the editor managers in a temporary folder.
        var exercise = (ExerciseConfiguration)Container.Resolve<IExerciseConfiguration>();
        // Appending a GUID in "N" format (32 hex digits) gives each run its own folder. The folder
        // is deleted recursively at the end of Main.
        exercise.ExerciseFolder = Path.Combine(Path.GetTempPath(), "tm_example_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(exercise.ExerciseFolder);
        // The script file has to be on disk before the scripts manager registers it under the same
        // folder and file name.
        File.WriteAllText(Path.Combine(exercise.ExerciseFolder, "main.ms"), Script);
        var scripts = new TrainingManagerEditorRuntimeScriptsManager();
        scripts.Init(exercise.ExerciseTemplate);
        scripts.AddOrModify(new TrainingManager.TMScript { FileName = "main.ms", Folder = exercise.ExerciseFolder, MethodName = "Main" });
        var assets = new TrainingManagerEditorAssetsManager();
        assets.Init(exercise.ExerciseTemplate);
        // The cone is placed 2 m to the side at z = 120. At the loop's 10 m/s the vehicle covers
        // 120 m of z in 12 s.
        assets.AddOrModify("Cone", Guid.NewGuid().ToString(), new Vector3(2, 0, 120), Vector3.zero, Vector3.one, true);
        var triggers = new TrainingManagerEditorTriggersManager();
        triggers.Init(exercise.ExerciseTemplate);
        // A 6 x 3 x 6 box centred at z = 130, 10 m beyond the cone.
        triggers.AddOrModify("Goal", new Vector3(0, 0, 130), Vector3.zero, new Vector3(6, 3, 6), true, true);
        // Walking settings for both nodes. The route crosses 10 m of x at z = 40; at the 5 km/h
        // cap (about 1.39 m/s) that takes roughly 7.2 s.
        var walk = new NodeDefaultSettings { maxSpeedInKmh = 5, accelerationInms2 = 1 };
        exercise.ExerciseTemplate.TrainingManagerExercise.FreeRoutes.Add(new FreeRouteData
        {
            Name = "crossing", Entity = "Pedestrian0", InitialSpeedInKmh = 3,
            Nodes = { new FreeRouteNodeData { Position = new Vector3(-5, 0, 40), Settings = walk }, new FreeRouteNodeData { Position = new Vector3(5, 0, 40), Settings = walk } }
        });
        Console.WriteLine("Exercise authored in " + exercise.ExerciseFolder + ": script check " + scripts.Validate() +
                          ", asset check " + assets.Validate() + ", trigger check " + triggers.Validate() + " (0 is valid)");

        // The run: frames of 20 ms, the vehicle driving at 36 km/h feeding the data bus.
        var finished = false;
        // The flag is combined with |= so that, once the final message has been seen, later
        // messages cannot clear it.
        Application.logMessageReceived += (text, stackTrace, type) => finished |= text == "Exercise finished";
        // Every IInitializable runs before the first tick. The tickables are resolved once and
        // then reused on every frame.
        foreach (var initializable in Container.ResolveAll<IInitializable>())
            initializable.Initialize();
        var tickables = Container.ResolveAll<ITickable>();
        var gui = (GUIService)Container.Resolve<IGUIService>();
        var databus = Container.Resolve<IDataBusService>();
        databus.Write(DataBusKey.IgnitionKey, 1);
        databus.Write(DataBusKey.EngineRunning, true);
        var waitingText = Localization.Get("drive_to_cones");
        // float.MaxValue means no press is scheduled yet. Time.time never reaches that value, so
        // the press branch cannot fire before the indication appears.
        var pressAt = float.MaxValue;
        // Runs until the script logs its last message or 60 s of game time have passed, which is
        // at most 3000 frames of 20 ms.
        while (!finished && Time.time < 60f)
        {
            EngineLoop.RunFrame();
            foreach (var tickable in tickables)
                tickable.Tick();
            // 10 m/s times 0.02 s moves the vehicle 0.2 m per frame. This matches the 36 km/h
            // written to the bus.
            vehicle.Model3D.transform.position += Vector3.forward * (10f * Time.deltaTime);
            databus.Write(DataBusKey.Velocity, 36f);
            // The odometer is kept in km, so z is divided by 1000. For example, z = 120 gives
            // 12345.12.
            databus.Write(DataBusKey.Odometer, 12345f + vehicle.Model3D.transform.position.z / 1000f);
            databus.Write(DataBusKey.TimeTravelInSeconds, Time.time);
            // Frame 150 falls at 3 s, so the seat-belt infraction is committed exactly once.
            if (Time.frameCount == 150)
                Container.Resolve<IInfractionService>().CommitInfraction(new InfractionEventData(InfractionId.SecurityBelt, Category.Security));
            // The press is scheduled 2 s after the indication shows the localized waiting text,
            // and only if no press has been scheduled yet.
            if (gui.IndicationText == waitingText && pressAt == float.MaxValue)
                pressAt = Time.time + 2f;
            if (Time.time >= pressAt)
            {
                Console.WriteLine($"[{Time.time,5:0.0}s] The trainee presses Continue");
                Input.PressButton("Continue");
                // PositiveInfinity is not equal to MaxValue, so the press is never rescheduled.
                // Time.time never reaches it either, so Continue is pressed only once.
                pressAt = float.PositiveInfinity;
            }
            // Every 50 frames of 20 ms prints the HUD once per second.
            if (Time.frameCount % 50 == 0)
                PrintHud(weather, timer, trip, messages, gui);
            Thread.Sleep(2);
        }
        // One last HUD print shows the state at the moment the loop ended.
        PrintHud(weather, timer, trip, messages, gui);

        // The script's last main-thread work, such as the objective change, runs in the next frame.
        EngineLoop.RunFrame();
        // Tickables also run on this extra frame, just as they do inside the loop.
        foreach (var tickable in tickables)
            tickable.Tick();
        // The scene service is disposed before the objective changes and the spawned cone are
        // read.
        Container.Resolve<TrainingManagerSceneService>().Dispose();
        // The changes are printed in the order they were recorded, each with its score after the
        // change.
        foreach (var change in Container.Resolve<Context>().Objectives.Changes)
            Console.WriteLine("Objective " + change.Id + " scored " + change.Score + " at " + change.Time);
        var spawned = EngineLoop.Find("Cone_0");
        // Unity's Vector3 == compares with a small tolerance, so tiny float drift still counts as
        // the same place.
        Console.WriteLine("Asset Cone_0 at " + spawned.transform.position + ", cone kept its place: " + (spawned.GetComponent<ConeInteraction>().OriginalPosition == spawned.transform.position));
        Directory.Delete(exercise.ExerciseFolder, true);
    }

    /// <summary>
    /// Injecting first means the installer's injected fields are already set when its bindings are
    /// installed.
    /// </summary>
    private static void Install(MonoInstaller installer)
    {
        Container.Inject(installer);
        installer.InstallBindings();
    }

    /// <summary>
    /// Registers the new object in Resources under its name, so spawning code can find it by that
    /// name. The object is returned so the caller can set it up further.
    /// </summary>
    private static GameObject Prefab(string name, params Type[] components)
    {
        var prefab = new GameObject(name, components);
        Resources.Add(name, prefab);
        return prefab;
    }

    /// <summary>
    /// The panel is named after its component type and parented under the HUD. Only the descriptor
    /// is returned, because callers fill in its fields.
    /// </summary>
    private static D Panel<C, D>(GameObject hud) where C : AbstractHComponent where D : AbstractHComponentDescriptor
    {
        var panel = new GameObject(typeof(C).Name, typeof(RectTransform), typeof(C), typeof(D));
        panel.transform.SetParent(hud.transform);
        return panel.GetComponent<D>();
    }

    /// <summary>
    /// The part gets a RectTransform next to the UI component and is parented under the given
    /// component's object.
    /// </summary>
    private static T Part<T>(Component parent) where T : Component
    {
        var part = new GameObject(typeof(T).Name, typeof(RectTransform), typeof(T));
        part.transform.SetParent(parent.transform);
        return part.GetComponent<T>();
    }

    private static void PrintHud(HDES_IG_WeatherAndTime weather, HDES_IG_Timer timer, HDES_TP_DriverDisplay trip, HDES_IG_MessagePanel messages, GUIService gui)
    {
        // Only the active message copies count as infractions on display.
        var infractions = messages.verticalLayout.Cast<Transform>().Where(m => m.gameObject.activeSelf)
            .Select(m => m.GetComponent<HDES_IG_MessagePanelPrefab>().message.text);
        // The pedestrian copy may not exist, in which case the null-conditional leaves its
        // position empty in the output.
        var pedestrian = EngineLoop.Find("Pedestrian(Clone)");
        Console.WriteLine($"[{Time.time,5:0.0}s] HUD: {weather.weatherIcon.sprite.name} {weather.timeIcon.sprite.name}, timer " +
                          $"{timer.tenMinute.text}{timer.unitMinute.text}:{timer.tenSecond.text}{timer.unitSecond.text}, trip {trip.OdometerText.text} km " +
                          $"{trip.TimeTravelText.text}, indication \"{gui.IndicationText}\", infractions [{string.Join(", ", infractions)}]; " +
                          $"pedestrian at {pedestrian?.transform.position}");
    }
}
