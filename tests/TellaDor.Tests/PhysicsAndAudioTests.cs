/*
 * Tests collision and sensor listeners, license check logging, trigger containment and exercise
 * audio loading. Contact callbacks append strings to _events, so each test can assert exactly
 * which reports got through and in what order. Log and error output is read from the Simulation
 * helper's captured lists.
 */
using System.Collections.Generic;
using System.IO;
using agx;
using agxCollide;
using agxSDK;
using MojoSharp.Context;
using MojoSharp.SmartObjects;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.Orchestrator;
using UnityEngine;
using VehicleDynamics;
using Xunit;
using AgxSimulation = agxSDK.Simulation;
using Policy = agxSDK.ContactEventListener.KeepContactPolicy;

namespace TellaDor.Tests
{
    public class PhysicsAndAudioTests
    {
        /// <summary>
        /// Shared, ordered record of the callbacks invoked, formatted as "kind time".
        /// </summary>
        private readonly List<string> _events = new List<string>();

        /// <summary>
        /// Returns REMOVE_CONTACT so the test can check that the listener passes the callback's
        /// policy back to its caller.
        /// </summary>
        private Policy Impact(double time, GeometryContact contact)
        {
            _events.Add("impact " + time);
            return Policy.REMOVE_CONTACT;
        }

        private Policy Contact(double time, GeometryContact contact)
        {
            _events.Add("contact " + time);
            return Policy.KEEP_CONTACT;
        }

        private bool Separation(double time, GeometryPair pair)
        {
            _events.Add("separation " + time);
            return true;
        }

        [Fact]
        public void ContactListeners()
        {
            var truck = new Geometry("truck", body: new RigidBody());
            var cone = new Geometry("cone", body: new RigidBody());
            var ground = new Geometry("ground");
            var zone = new Geometry("zone", sensor: true, body: new RigidBody());
            var simulation = new AgxSimulation();
            var collisions = new CollisionListener(Impact, Separation, Contact);
            simulation.add(collisions);

            // These reports come before CanInvokeCallback is set and are expected to record
            // nothing.
            simulation.ReportImpact(1, new GeometryContact(truck, cone));
            simulation.ReportSeparation(1, new GeometryPair(truck, cone));
            collisions.CanInvokeCallback = true;
            Assert.Equal(Policy.REMOVE_CONTACT, collisions.impact(2, new GeometryContact(truck, cone)));
            simulation.ReportContact(3, new GeometryContact(truck, cone));
            // Truck against ground records nothing on impact at 4, but the separation at 5 is
            // recorded.
            simulation.ReportImpact(4, new GeometryContact(truck, ground));
            simulation.ReportSeparation(5, new GeometryPair(truck, ground));
            Assert.Equal(new[] { "impact 2", "contact 3", "separation 5" }, _events);

            _events.Clear();
            // The Simulation instance is created here so that its log capture sees the sensor's
            // messages.
            using var sim = new Simulation();
            var sensor = new SensorListener(Impact, Separation, Contact, zone);
            var sensors = new AgxSimulation();
            sensors.add(sensor);
            // Only reports involving the sensor geometry are recorded, and not all of those. The
            // expected record keeps the impact at 10, the separation at 12 and the impact at 14.5,
            // and drops the others.
            sensors.ReportImpact(10, new GeometryContact(truck, zone));
            sensors.ReportContact(10.5, new GeometryContact(truck, zone));
            sensors.ReportImpact(10.5, new GeometryContact(truck, cone));
            sensors.ReportSeparation(11.5, new GeometryPair(truck, zone));
            sensors.ReportSeparation(12, new GeometryPair(truck, zone));
            sensors.ReportImpact(13, new GeometryContact(zone, truck));
            sensors.ReportImpact(14.5, new GeometryContact(zone, truck));
            Assert.Equal(new[] { "impact 10", "separation 12", "impact 14.5" }, _events);
            Assert.Contains("Is Sensor zone", sim.Logs);
        }

        [Fact]
        public void LicenceCheck()
        {
            using var sim = new Simulation();
            var manager = new GameObject("AGX").AddComponent<AGXLicenseManager>();
            // Each Initialize and CheckLicense pair logs its checks. The test expects the runtime
            // line twice for the first string, and no "Unlocked" line for "false".
            manager.Initialize("license-string");
            manager.CheckLicense();
            Assert.Contains("AGXLicenseManager Native Unlocked: False", sim.Logs);
            Assert.Contains("AGXLicenseManager License is valid: False", sim.Logs);
            Assert.Equal(2, sim.Logs.FindAll(l => l == "AGXLicenseManager Runtime is valid: False").Count);

            sim.Logs.Clear();
            manager.Initialize("false");
            manager.CheckLicense();
            Assert.DoesNotContain(sim.Logs, l => l.Contains("Unlocked"));
        }

        /// <summary>
        /// Builds a box-collider model of the given size at the given position and wraps it as a
        /// vehicle.
        /// </summary>
        private static SimulatedVehicle Box(string name, Vector3 position, Vector3 size)
        {
            var model = new GameObject(name, typeof(EncapsulateColliderUtility), typeof(BoxCollider));
            model.GetComponent<BoxCollider>().size = size;
            model.transform.position = position;
            return new SimulatedVehicle(model);
        }

        [Fact]
        public void InsideTriggerTest()
        {
            using var sim = new Simulation();
            // The truck spans z 2..6 and the trailer spans z -5.5..1.5. The trigger is 14 long in
            // z and centered at 1, so it covers z -6..8 when unrotated.
            var truck = Box("Truck", new Vector3(0, 0, 4), new Vector3(2, 3, 4));
            var trailer = Box("Trailer", new Vector3(0, 0, -2), new Vector3(2, 3, 7));
            sim.Resolve<VehicleService>().SetMainVehicle(truck, trailer);
            var trigger = new GameObject("Parking", typeof(SmartTrigger), typeof(BoxCollider));
            trigger.GetComponent<BoxCollider>().size = new Vector3(4, 5, 14);
            trigger.transform.eulerAngles = new Vector3(0, 90, 0);
            trigger.transform.position = new Vector3(0, 0, 1);
            var context = sim.Resolve<Context>();
            context.AddSmartObject(trigger.GetComponent<SmartTrigger>());
            var helper = new GameObject("Helper").AddComponent<IsInsideTriggerHelper>();
            sim.Container.Inject(helper);
            helper.IsInsideTriggerInit(context);

            // At 90 degrees the trigger's depth along z is only 4, covering -1..3, so the
            // combination is outside. At 0 degrees it fits. Moving the trailer to -3 makes it
            // reach -6.5, which is past -6.
            Assert.False(helper.IsInsideTrigger("Parking"));
            trigger.transform.eulerAngles = Vector3.zero;
            Assert.True(helper.IsInsideTrigger("Parking"));
            trailer.Model3D.transform.position = new Vector3(0, 0, -3);
            Assert.False(helper.IsInsideTrigger("Parking"));
            Assert.False(helper.IsInsideTrigger("Garage"));

            // A second container configured with product LOGSIM gets its own helper. With the
            // combination back inside the trigger, this helper is expected to answer false where
            // the default one answers true.
            var logsim = new Zenject.DiContainer();
            logsim.BindInstance<IVehicleService>(sim.Resolve<VehicleService>());
            logsim.BindInstance<IOrchestrator>(new Orchestrator());
            logsim.BindInstance<IConfiguration>(new ConfigurationFromFile { Product = "LOGSIM", Country = "ES" });
            var logsimHelper = new GameObject("LogSimHelper").AddComponent<IsInsideTriggerHelper>();
            logsim.Inject(logsimHelper);
            logsimHelper.IsInsideTriggerInit(context);
            trailer.Model3D.transform.position = new Vector3(0, 0, -2);
            Assert.True(helper.IsInsideTrigger("Parking"));
            Assert.False(logsimHelper.IsInsideTrigger("Parking"));
        }

        [Fact]
        public void ExerciseAudio()
        {
            using var sim = new Simulation();
            using var folder = new ExerciseFolder();
            var path = Path.Combine(folder.Path, "intro.wav");
            // Writes a one-second WAV, which is later checked through the clip length and the play
            // duration.
            Simulation.WriteWav(path, 1f);
            var manager = new GameObject("Audio", typeof(AudioSource)).AddComponent<TrainingManagerAudioManager>();
            var source = manager.GetComponent<AudioSource>();
            // The private audioSource field is set by reflection so the manager plays through this
            // source.
            typeof(TrainingManagerAudioManager).GetField("audioSource", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(manager, source);

            manager.LoadAudioClip("intro", path);
            // A missing file only logs its path at load time. Playing its id later reports an
            // error.
            manager.LoadAudioClip("missing", Path.Combine(folder.Path, "missing.wav"));
            sim.Frame();
            manager.PlayAudioClip("intro");
            Assert.True(source.isPlaying);
            Assert.Equal(1f, source.clip.length);
            Assert.Contains(sim.Logs, l => l.Contains("missing.wav"));
            manager.PlayAudioClip("missing");
            Assert.Contains("Audio with id 'missing' could not be found.", sim.Errors);
            // Playback stops after about the clip length, between 1 and 1.1 seconds of simulated
            // time.
            sim.RunUntil(() => !source.isPlaying);
            Assert.InRange(Time.time, 1f, 1.1f);
        }
    }
}
