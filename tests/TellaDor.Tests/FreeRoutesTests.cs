/*
 * Builds a host for the free-routes installer. Prefabs are registered in Resources and the
 * settings filled in, the exercise's routes are added, and then the installer is injected, its
 * InstallBindings called and one frame run. The tests cover the character options built from the
 * settings, which bindings each sim mode gets, how spawned characters move their wheels, lights
 * and animators, the FreeRoute script commands, contact between parked cars and the user vehicle,
 * and the nodes of circuit lines.
 */
using System;
using System.Globalization;
using System.Linq;
using RouteCreator;
using TellaDor.Graphics;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Descriptors.Algoryx;
using Xunit;
using Zenject;
using Id = VehicleFactory.TrafficVehicleInfo.Id;
using Modes = SMKMonoInstaller.SimModes;

namespace TellaDor.Tests
{
    public class FreeRoutesTests
    {
        /// <summary>
        /// Short name for the origin.
        /// </summary>
        private static readonly Vector3 O = Vector3.zero;

        private static GameObject Prefab(string name, params Type[] components)
        {
            // Every prefab also gets a TransformSync and is registered in Resources under its
            // name.
            var prefab = new GameObject(name, components.Append(typeof(TransformSync)).ToArray());
            Resources.Add(name, prefab);
            return prefab;
        }

        private static GameObject Part(string name, Transform parent, Vector3 position, float radius = 0)
        {
            var part = new GameObject(name);
            part.transform.SetParent(parent, false);
            part.transform.localPosition = position;
            if (radius > 0)
                part.AddComponent<MeshRenderer>().bounds = new Bounds(O, Vector3.one * radius * 2);
            return part;
        }

        // The host: placeholder prefabs in the settings, the exercise's routes, the installer.
        private static Simulation Start(Modes mode, params FreeRouteData[] routes)
        {
            // SimMode is static and picks the installer's bindings, so it is set before the
            // installer runs.
            SMKMonoInstaller.SimMode = mode;
            var sim = new Simulation();
            var s = sim.Resolve<FreeRoutesInstaller.FreeRouteSettings>();
            s.freeRoutesRuntimeManager = new GameObject("Manager", typeof(FreeRouteRuntimeManager));
            s.freeRouteNodePrefab = new GameObject("Node", typeof(FreeRouteNode));

            var car = Prefab("Car", typeof(SMKTrafficVehicleGraphicsDescriptor), typeof(WheelsPivotDescriptor));
            var graphics = car.GetComponent<SMKTrafficVehicleGraphicsDescriptor>();
            graphics.ChasisRenderer = Part("Chassis", car.transform, O, 1).GetComponent<MeshRenderer>();
            graphics.DipLightPivot = Part("Lights", car.transform, O).transform;
            Part("Dip", graphics.DipLightPivot, O);
            var axles = Part("Axles", car.transform, O).transform;
            var pivots = car.GetComponent<WheelsPivotDescriptor>();
            foreach (var wheel in new[] { "FL", "RL" })
            {
                // The front wheel FL sits 2 m ahead and the rear wheel RL 1 m behind, both at a
                // height equal to the 0.3 tyre radius.
                var pivot = Part(wheel, axles, new Vector3(0, 0.3f, wheel[0] == 'F' ? 2 : -1)).transform;
                Part("Tyre", pivot, O, 0.3f);
                pivots.TransformPivots.Add(new VehicleTextureDescriptor.MyList { TransformPivot = pivot });
            }
            // Child 1 of the axles is the RL pivot, added second.
            pivots.BackWheels.Add(axles.GetChild(1));
            s.forkliftToyota = Prefab("Toyota", typeof(AGXFrontForkPartsDescriptor));
            var forkAxles = Part("Axles", s.forkliftToyota.transform, O).transform;
            for (var i = 0; i < 4; i++)
                s.forkliftToyota.GetComponent<AGXFrontForkPartsDescriptor>().Wheels.Add(Part("Wheel", forkAxles, new Vector3(i % 2, 0.25f, 1 - i / 2 * 2), 0.25f).transform);
            s.forkLiftStill = Prefab("Still");
            s.ball = Prefab("Ball");
            Part("Sphere", s.ball.transform, O, 0.1f);
            // The bike's Animator sits on a child, so the test reads it with
            // GetComponentInChildren.
            Part("Rider", Prefab("Bike").transform, O).AddComponent<Animator>();
            s.vehicleEntities = new TrafficVehicleFactoryService();
            // Every Id gets a collection: Bicycle uses the Bike prefab and every other Id the Car
            // prefab. One more Mixta3Cx entry has no model name.
            foreach (var (id, model) in Enum.GetValues<Id>().Select(id => (id, id == Id.Bicycle ? "Bike" : "Car")).Append((Id.Mixta3Cx, null)))
                s.vehicleEntities.trafficVehicles.Add(new TrafficVehiclePieceCollection { Id = id, Model3DPrefab = new TrafficVehiclePieceCollection.BundleAsset { assetNameInBundle = model } });
            // The middle pedestrian is null. CharacterOptions expects two "Missing info" errors
            // from this setup and no Pedestrian1 key.
            s.pedestrianEntities = new[] { Prefab("Walker", typeof(Animator)), null, Prefab("Walker2") }.ToList();
            s.child = Prefab("Kid");
            s.wheelChair = Prefab("Chair", typeof(Animator));
            s.logsimPedestrian1 = Prefab("Picker1");
            s.logsimPedestrian2 = Prefab("Picker2");

            // Routes go into the exercise before InstallBindings, so the installer sees them.
            sim.Resolve<IExerciseConfiguration>().ExerciseTemplate.TrainingManagerExercise.FreeRoutes.AddRange(routes);
            var installer = new GameObject("FreeRoutesInstaller").AddComponent<FreeRoutesInstaller>();
            // Fills the installer's injected Container before InstallBindings uses it.
            sim.Container.Inject(installer);
            installer.InstallBindings();
            sim.Frame();
            return sim;
        }

        // Routes start at 36 km/h.
        private static FreeRouteData Route(string name, string entity, NodeDefaultSettings first, NodeDefaultSettings second, params Vector3[] points) =>
            new FreeRouteData { Name = name, Entity = entity, InitialSpeedInKmh = 36, Nodes = points.Select((p, i) => new FreeRouteNodeData { Position = p, Settings = i == 1 ? second ?? first : first }).ToList() };

        // FreeRoute commands on route "r": "Name" or "Name=value"; getters' results are logged.
        private static string Commands(string commands) => string.Concat(commands.Split(' ').Select(c => c.Split('=')).Select(c =>
            c[0].StartsWith("Get") || c[0].StartsWith("Is") ? $"Logger.Log(FreeRoute.{c[0]}(\"r\"));" : $"FreeRoute.{c[0]}(\"r\"{(c.Length > 1 ? ", " + c[1] : "")});"));

        /// <summary>
        /// Instantiated objects are named after the prefab plus "(Clone)". Returns null when none
        /// exists.
        /// </summary>
        private static Transform Spawned(string prefab) => EngineLoop.Find(prefab + "(Clone)")?.transform;

        [Fact]
        public void CharacterOptions()
        {
            using var sim = Start(Modes.SIMULATION);
            var options = sim.Resolve<FreeRoutesInstaller.FreeRouteSettings>().characterOptions;
            Assert.Equal("Automobile Bicycle Pedestrian0 Pedestrian2 Ball Child WheelChair Toyota8FG StillFMX20 Pedestrian3 Pedestrian4", string.Join(" ", options.Keys));
            Assert.Equal(("Walker2", AssetType.pedrestrian), options["Pedestrian2"].ToValueTuple());
            Assert.Equal(2, sim.Errors.Count(e => e.StartsWith("Missing info")));
        }

        [Fact]
        public void BindingsPerMode()
        {
            // In editor mode the editor route manager is loaded from this Resources path.
            Resources.Add("Prefabs/tm_freeRouteManager", new GameObject("Editor", typeof(TrainingManagerEditorFreeRouteManager)));
            using (var editor = Start(Modes.TRAINING_MANAGER_EDITOR))
            {
                Assert.NotNull(editor.Resolve<TrainingManagerEditorFreeRouteManager>());
                Assert.Contains(editor.Container.ResolveAll<ITickable>(), t => t is FreeRouteCharacter);
            }
            using (var instructor = Start(Modes.INSTRUCTOR))
                Assert.Throws<ZenjectException>(() => instructor.Resolve<FreeRouteRuntimeManager>());
            using var sim = Start(Modes.REPLAY);
            Assert.NotNull(sim.Resolve<FreeRouteRuntimeManager>());
            var settings = sim.Resolve<FreeRoutesInstaller.FreeRouteSettings>();
            // NodeDefaultSettings resolves to the very object in the settings. The sprites reach
            // nodes only through NodeFactory, because NodeSprites is not bound by itself.
            Assert.Same(settings.nodeDefaultSettings, sim.Resolve<NodeDefaultSettings>());
            Assert.Same(settings.nodeSprites, sim.Resolve<FreeRouteNode.NodeFactory>().Create(O, 1, 2).sprites);
            Assert.Throws<ZenjectException>(() => sim.Resolve<NodeSprites>());
        }

        [Fact]
        public void RouteCharacters()
        {
            var walk = new NodeDefaultSettings { forceVehicleSpeed = true, forcedSpeedinKmh = 10 };
            var drive = new NodeDefaultSettings { lights = true, maxSpeedInKmh = 18, brakeIntensity = 5 };
            var entities = new[] { "Automobile", "Pedestrian0", "WheelChair", "Ball", "Bicycle", "Toyota8FG" };
            // Every route runs from the origin to (0,0,1) and then turns towards (10,0,11). The
            // car drives with lights, an 18 km/h limit and brake intensity 5, while the others are
            // forced to 10 km/h.
            using var sim = Start(Modes.SIMULATION, entities.Select(e => Route(e, e, e == "Automobile" ? drive : walk, null, O, Vector3.forward, new Vector3(10, 0, 11))).ToArray());
            sim.RunScript(string.Concat(entities.Select(e => $"FreeRoute.Play(\"{e}\");")));
            for (var i = 0; i < 10; i++)
                sim.Frame();

            var car = Spawned("Car");
            var pivots = car.GetComponent<WheelsPivotDescriptor>();
            // On the turn, the front wheel's yaw relative to the car must fall between 10° and
            // 59°. Rear wheels roll but sit at the car's own z.
            Assert.InRange((Quaternion.Inverse(car.rotation) * pivots.TransformPivots[0].TransformPivot.rotation).eulerAngles.y, 10f, 59f);
            Assert.NotEqual(0f, pivots.BackWheels[0].GetChild(0).localRotation.x);
            Assert.Equal(0f, car.InverseTransformPoint(pivots.BackWheels[0].position).z, 3);
            var block = new MaterialPropertyBlock();
            car.GetComponent<SMKTrafficVehicleGraphicsDescriptor>().ChasisRenderer.GetPropertyBlock(block);
            // With lights on and braking, both shader properties on the chassis are expected to be
            // 8.
            Assert.Equal(new[] { 8f, 8f }, new[] { block.GetFloat("_PositionDips"), block.GetFloat("_Brakes") });

            Assert.Equal(5f, Spawned("Walker").GetComponent<Animator>().GetFloat("Speed"));
            Assert.Equal(10f, Spawned("Chair").GetComponent<Animator>().speed, 3);
            Assert.NotEqual(0f, Spawned("Ball").GetChild(0).localRotation.x);
            // 10 km/h divided by 3.6 is about 2.78 m/s, and that divided by 3.958407 is the
            // expected bike animator speed.
            Assert.Equal(10f / 3.6f / 3.958407f, Spawned("Bike").GetComponentInChildren<Animator>().speed, 3);
            var forkWheels = Spawned("Toyota").GetComponent<AGXFrontForkPartsDescriptor>().Wheels;
            // The spawned forklift's wheel 3 is reparented under a YawHelper, and both wheel 0 and
            // wheel 3 must have rolled.
            Assert.Equal("YawHelper", forkWheels[3].parent.name);
            Assert.NotEqual(0f, forkWheels[0].localRotation.x * forkWheels[3].localRotation.x);
        }

        [Fact]
        public void PlayingRoutesFromScripts()
        {
            var walk = new NodeDefaultSettings { maxSpeedInKmh = 36, brakeIntensity = 10 };
            var passive = new NodeDefaultSettings { maxSpeedInKmh = 99, isPasiveNode = true };
            // The middle node is passive with a 99 km/h limit, while the others use 36 km/h. The
            // user vehicle stands at z 14 on the route.
            using var sim = Start(Modes.SIMULATION, Route("r", "Pedestrian0", walk, passive, O, new Vector3(0, 0, 10), new Vector3(0, 0, 20)));
            sim.Resolve<VehicleService>().SetMainVehicle(new SimulatedVehicle(Part("User", null, new Vector3(0, 0, 14))));
            var manager = sim.Resolve<FreeRouteRuntimeManager>();
            var walker = Spawned("Walker");

            sim.RunScript(Commands("Play SetRouteMaxSpeed=18"));
            sim.RunUntil(() => walker.position.z > 14.5f);
            sim.RunScript(Commands("Stop"));
            // Once stopped past the user at z 14, the entity has collided, sits on passive
            // settings and reports the 18 km/h set by script. Both distances equal its z minus 14.
            sim.RunScript(Commands("IsPlaying GetEntityMaxSpeed GetEntityIsPassive GetEntityHasCollided GetEntity GetDistanceToUserVehicle GetOvertakeDistance"));
            Assert.Equal(new[] { "False", "18", "True", "True", "Pedestrian0" }, sim.Logs.Take(5));
            var z = walker.position.z;
            Assert.Equal(new[] { z - 14, z - 14 }.Select(v => Math.Round(v, 3)), sim.Logs.Skip(5).Select(l => Math.Round(float.Parse(l, CultureInfo.InvariantCulture), 3)));

            // Forced 3.6 km/h and backwards; the test waits until the route stops, expecting the
            // walker at z 20 with a 180° yaw.
            sim.RunScript(Commands("SetRouteIsForcedSpeed=true SetRouteForcedSpeed=3.6 SetRouteBackwards=true Resume"));
            sim.RunUntil(() => !manager.isPlaying("r"));
            Assert.Equal(new Vector3(0, 0, 20), walker.position);
            Assert.Equal(180f, walker.eulerAngles.y, 1);

            sim.Logs.Clear();
            // GetEntitySpeed still logs 3.6 before the reset. ResetRouteToSavedSettings clears
            // forced speed and backwards and restores the 36 km/h limit and the collision flag.
            sim.RunScript(Commands("GetEntitySpeed ResetRouteToSavedSettings GetEntityIsForcedSpeed GetEntityBackwards GetEntityMaxSpeed SetLoop=true Play GetEntityHasCollided"));
            Assert.Equal(new[] { "3.6", "False", "False", "36", "False" }, sim.Logs);
            // With looping on, the walker passes z 19 and then comes back below z 5 while the
            // route still reports playing.
            sim.RunUntil(() => walker.position.z > 19);
            sim.RunUntil(() => walker.position.z < 5);
            Assert.True(manager.isPlaying("r"));

            // Reset returns the entity to the first node. Enable=false stops the route and
            // deactivates the entity.
            sim.RunScript(Commands("Reset Enable=false"));
            Assert.Equal(O, walker.position);
            Assert.False(manager.isPlaying("r") || walker.gameObject.activeSelf);
            // Changing the entity destroys the walker and spawns a Ball at the route start.
            sim.RunScript(Commands("SetEntity=\"Ball\""));
            Assert.Null(Spawned("Walker"));
            Assert.Equal(O, Spawned("Ball").position);
        }

        [Fact]
        public void CarsTouchingTheUserVehicle()
        {
            // The car's pivot is its rear axle, a metre behind its chassis's centre.
            var parked = new NodeDefaultSettings();
            // Chassis radius 1 and centre 1 m ahead of the pivot: "front" spans z 12.2 to 14.2 and
            // covers the user at 14, while "rearAxle" spans 14.8 to 16.8 and misses it.
            using var sim = Start(Modes.SIMULATION, Route("front", "Automobile", parked, null, new Vector3(0, 0, 12.2f), new Vector3(0, 0, 30)),
                Route("rearAxle", "Automobile", parked, null, new Vector3(0, 0, 14.8f), new Vector3(0, 0, 30)));
            sim.Resolve<VehicleService>().SetMainVehicle(new SimulatedVehicle(Part("User", null, new Vector3(0, 0, 14))));
            // The route manager spawns the cars, and a frame checks them against the user vehicle.
            sim.Resolve<FreeRouteRuntimeManager>();
            sim.Frame();
            sim.RunScript("Logger.Log(FreeRoute.GetEntityHasCollided(\"front\")); Logger.Log(FreeRoute.GetEntityHasCollided(\"rearAxle\"));");
            Assert.Equal(new[] { "True", "False" }, sim.Logs);
        }

        [Fact]
        public void CircuitLines()
        {
            using var sim = new Simulation();
            var line = new CircuitLineController();
            // One saved node setting: position (4,0,5), node id 3, line id 7.
            line.lineData.nodeSettingsSerializable.Add(new Settings { nodepos = new Vector3(4, 0, 5), id = 3, belongingLineId = 7 });
            sim.Resolve<IExerciseConfiguration>().ExerciseTemplate.TrainingManagerExercise.CircuitLines.Add(line);
            sim.Resolve<TrainingManagerSceneService>().Initialize();

            // Initialize builds exactly one node. Its name holds both ids, it sits at the saved
            // position, it shares the settings object and it starts inactive.
            var node = Assert.Single(line.lineData.nodes);
            Assert.Equal("tmCircuitLineNode_3_fromLine_7", node.name);
            Assert.Equal(new Vector3(4, 0, 5), node.transform.position);
            Assert.Same(line.lineData.nodeSettingsSerializable[0], node.settings);
            Assert.False(node.gameObject.activeSelf);
        }
    }
}
