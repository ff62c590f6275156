/*
 * Runs exercises through TrainingManagerSceneService inside a Simulation. Steps bound in the
 * container are initialized in GetOrder order, left out when ShouldAddStep is false, updated on
 * Tick and finalized on Dispose. Runtime scripts run across frames and can block on input. Assets
 * in the template are spawned from prefabs registered in Resources, with their transform, material
 * and scripts. Exercise.Reboot restarts the runtime script from its top.
 */
using System.Collections.Generic;
using MojoSharp.Context;
using MojoSharp.SmartObjects;
using TellaDor.Graphics;
using TellaDor.Services.TrainingManager;
using UnityEngine;
using Xunit;

namespace TellaDor.Tests
{
    public class ExerciseRuntimeTests
    {
        /// <summary>
        /// Static because the container, not the test, creates the steps. It persists between
        /// tests, so StartingAnExercise clears it first, and the assembly runs tests one at a time.
        /// </summary>
        private static readonly List<string> Calls = new List<string>();

        private class RecordingStep : BaseTrainingManagerStep
        {
            /// <summary>
            /// Recording the runtime type name lets order checks tell the subclasses apart.
            /// </summary>
            public override void InitializeInScene(IExerciseConfiguration exerciseConfiguration) => Calls.Add(GetType().Name + ".Initialize");
            public override void Update() => Calls.Add(GetType().Name + ".Update");
            public override void FinalizeInScene() => Calls.Add(GetType().Name + ".Finalize");
        }

        private class LateStep : RecordingStep
        {
            public override int GetOrder() => 5;
        }

        private class EarlyStep : RecordingStep
        {
            public override int GetOrder() => -1;
        }

        private class SkippedStep : RecordingStep
        {
            public override bool ShouldAddStep(IExerciseConfiguration exerciseConfiguration) => false;
        }

        /// <summary>
        /// Casts to the concrete configuration to set its folder. A null runtimeScript adds no
        /// runtime script.
        /// </summary>
        private static ExerciseConfiguration Exercise(Simulation sim, ExerciseFolder folder, string runtimeScript)
        {
            var exercise = (ExerciseConfiguration)sim.Resolve<IExerciseConfiguration>();
            exercise.ExerciseFolder = folder.Path;
            if (runtimeScript != null)
                exercise.ExerciseTemplate.TrainingManagerExercise.RuntimeScripts.Add(folder.Script("runtime.ms", runtimeScript));
            return exercise;
        }

        [Fact]
        public void StartingAnExercise()
        {
            Calls.Clear();
            using var sim = new Simulation();
            using var folder = new ExerciseFolder();
            Exercise(sim, folder, "Objective.Increase(\"started\"); Input.WaitAction(\"Continue\"); Logger.Log(\"continued\");");
            // LateStep is bound before EarlyStep, so the expected Initialize order shows sorting
            // by GetOrder (-1 before 5), not by binding order.
            sim.Container.Bind<BaseTrainingManagerStep>().To<LateStep>().AsSingle();
            sim.Container.Bind<BaseTrainingManagerStep>().To<SkippedStep>().AsSingle();
            sim.Container.Bind<BaseTrainingManagerStep>().To<EarlyStep>().AsSingle();
            var service = sim.Resolve<TrainingManagerSceneService>();

            service.Initialize();
            Assert.Equal(new[] { "EarlyStep.Initialize", "LateStep.Initialize" }, Calls.GetRange(0, 2));
            var objectives = sim.Resolve<Context>().Objectives;
            // Ticks up to 200 times, with a 2 ms sleep between ticks, until the script's first
            // statement raises the objective. The test therefore fails instead of hanging if it
            // never runs.
            for (var frame = 0; frame < 200 && objectives.GetScore("started") == 0; frame++)
            {
                System.Threading.Thread.Sleep(2);
                service.Tick();
            }
            Assert.Equal(1, objectives.GetScore("started"));
            Assert.Contains("LateStep.Update", Calls);
            Assert.DoesNotContain(Calls, call => call.StartsWith("SkippedStep"));

            // Dispose finalizes the steps in the same order. After Dispose, pressing Continue and
            // running 20 frames must not let the script reach its Logger.Log call.
            service.Dispose();
            Assert.Equal(new[] { "EarlyStep.Finalize", "LateStep.Finalize" }, Calls.GetRange(Calls.Count - 2, 2));
            Input.PressButton("Continue");
            for (var i = 0; i < 20; i++)
                sim.Frame();
            Assert.Empty(sim.Logs);
        }

        [Fact]
        public void CreatingTheExerciseAssets()
        {
            using var sim = new Simulation();
            using var folder = new ExerciseFolder();
            var exercise = Exercise(sim, folder, null);

            // ComponentTypes names SmartObject by its full type name. The spawned cone is later
            // expected to be registered in the Context under its instance name.
            var cone = new GameObject("ConePrefab", typeof(TMSpecialComponents), typeof(MultiTag), typeof(ConeInteraction));
            cone.GetComponent<TMSpecialComponents>().ComponentTypes.Add("MojoSharp.SmartObjects.SmartObject");
            cone.GetComponent<MultiTag>().TagList.Add(Tags.Cone);
            var body = new GameObject("Body", typeof(SmartObject), typeof(MeshRenderer), typeof(MaterialDescriptor), typeof(OffsetTextureDescriptor));
            body.transform.SetParent(cone.transform);
            body.GetComponent<MaterialDescriptor>().Material = new Material { color = Color.red };
            body.GetComponent<OffsetTextureDescriptor>().Offset = new Vector2(0.5f, 0);
            var indication = new GameObject("IndicationPrefab", typeof(TMSpecialComponents), typeof(BoxCollider)) { tag = "TM_Indication" };
            Resources.Add("ConePrefab", cone);
            Resources.Add("IndicationPrefab", indication);
            // The prefabs are inactive, so the asserts below show that spawning activates the
            // enabled asset and leaves the disabled one off.
            cone.SetActive(false);
            indication.SetActive(false);

            var assets = new TrainingManagerEditorAssetsManager();
            assets.Init(exercise.ExerciseTemplate);
            var coneId = assets.AddOrModify("ConePrefab", "g1", new Vector3(3, 0, 4), new Vector3(0, 90, 0), Vector3.one * 2, true);
            assets.GetItem(coneId).Scripts.Add(folder.Script("broken.ms", "Logger.Log(", "OnBroken"));
            var indicationId = assets.AddOrModify("IndicationPrefab", "g2", new Vector3(0, 1, 0), Vector3.zero, Vector3.one, false);
            assets.GetItem(indicationId).Vertical = true;

            sim.Resolve<TrainingManagerSceneService>().Initialize();

            var spawned = EngineLoop.Find("ConePrefab_0");
            Assert.True(spawned.activeSelf);
            Assert.Equal(new Vector3(3, 0, 4), spawned.transform.position);
            // The 90° rotation is compared to 3 decimal places, because converting Euler angles
            // through a rotation is not exact.
            Assert.Equal(90f, spawned.transform.eulerAngles.y, 3);
            Assert.Equal(Vector3.one * 2, spawned.transform.localScale);
            // ConeInteraction records the spawn position, not the prefab's origin.
            Assert.Equal(new Vector3(3, 0, 4), spawned.GetComponent<ConeInteraction>().OriginalPosition);
            var material = spawned.GetComponentInChildren<MeshRenderer>().material;
            Assert.Equal(Color.red.r, material.color.r);
            Assert.Equal(0.5f, material.mainTextureOffset.x);
            // The broken script still lets the asset spawn, and the logged error names the method,
            // the spawned object and the file.
            Assert.Contains(sim.Errors, e => e.Contains("OnBroken") && e.Contains("ConePrefab_0") && e.Contains("broken.ms"));

            var registered = sim.Resolve<Context>().GetSmartObject("ConePrefab_0");
            Assert.Same(spawned.GetComponent<SmartObject>(), registered);

            // The indication is spawned inactive because it was added with enabled false. Its
            // BoxCollider is made a trigger.
            var shown = EngineLoop.Find("IndicationPrefab_0");
            Assert.False(shown.activeSelf);
            Assert.True(shown.GetComponent<BoxCollider>().isTrigger);
            shown.SetActive(true);
            // With Vertical set, the activated indication's height must take more than 10 distinct
            // values over 30 frames and stay within 0.26 of its spawn height of 1.
            var heights = new HashSet<float>();
            for (var i = 0; i < 30; i++)
            {
                sim.Frame();
                heights.Add(shown.transform.position.y);
            }
            Assert.True(heights.Count > 10);
            Assert.InRange(shown.transform.position.y, 0.74f, 1.26f);
        }

        [Fact]
        public void Reboot()
        {
            using var sim = new Simulation();
            using var folder = new ExerciseFolder();
            // After Reboot the script starts again and raises "runs" a second time. It then blocks
            // at its first WaitAction, so 20 more frames leave the score at 2.
            Exercise(sim, folder, "Objective.Increase(\"runs\"); Input.WaitAction(\"Continue\"); Exercise.Reboot(); Input.WaitAction(\"Continue\");");
            sim.Initialize();
            var objectives = sim.Resolve<Context>().Objectives;
            sim.RunUntil(() => objectives.GetScore("runs") == 1);
            Input.PressButton("Continue");
            sim.RunUntil(() => objectives.GetScore("runs") == 2);
            for (var i = 0; i < 20; i++)
                sim.Frame();
            Assert.Equal(2, objectives.GetScore("runs"));
        }
    }
}
