/*
 * Drives an exercise through Zenject's lifecycle: Initialize keeps the bound steps whose
 * ShouldAddStep accepts the configuration, sorts them by GetOrder, initializes each and then
 * starts the runtime scripts, each in its own VirtualMachine. Tick updates the steps and then the
 * main-thread helper; Dispose stops every machine before finalizing the steps, and Reboot restarts
 * only the scripts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MojoSharp.Compilator;
using MojoSharp.IO;
using MojoSharp.Machine;
using MojoSharp.SmartObjects;
using Sprache;
using TellaDor.HUD;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Builds the exercise in the scene with the bound steps that apply to it, in their order,
    /// runs its runtime scripts, updates the steps and the main-thread queue each frame and
    /// finalizes the steps at the end. The HUD's navigation system fills in the navigation hooks.
    /// </summary>
    public class TrainingManagerSceneService : ITrainingManagerSceneService, IInitializable, ITickable, IDisposable
    {
        [Inject]
        private IExerciseConfiguration _exerciseConfiguration;

        [Inject]
        private DiContainer _container;

        [Inject]
        private MojoSharp.Context.Context _context;

        [Inject]
        private MainThreadHelper _mainThread;

        /// <summary>
        /// Hooks assigned from outside; this class never calls them.
        /// </summary>
        public Action<GameObject> setNavigationSystemActive;
        public Action stopNavigationSystem;
        public HCOM_IG_NavigationSystem navSysHudController;

        private List<BaseTrainingManagerStep> _steps = new List<BaseTrainingManagerStep>();
        private readonly List<VirtualMachine> _machines = new List<VirtualMachine>();

        public void Initialize()
        {
            // OrderBy is stable, so steps with orders 2, 1, 1 run as the two 1s in resolve order,
            // then the 2.
            _steps = _container.ResolveAll<BaseTrainingManagerStep>()
                .Where(step => step.ShouldAddStep(_exerciseConfiguration))
                .OrderBy(step => step.GetOrder())
                .ToList();
            foreach (var step in _steps)
            {
                step.InitializeInScene(_exerciseConfiguration);
            }
            RunRuntimeScripts();
        }

        public void Tick()
        {
            foreach (var step in _steps)
            {
                step.Update();
            }
            // The helper's queue is served after every step has updated.
            _mainThread.Update();
        }

        public void Dispose()
        {
            StopScripts();
            foreach (var step in _steps)
            {
                step.FinalizeInScene();
            }
        }

        public string GetExerciseFolder()
        {
            return _exerciseConfiguration.ExerciseFolder;
        }

        public void AddSmartObject(SmartObject smartObject)
        {
            _context.AddSmartObject(smartObject);
        }

        public void RunScript(ByteCode code)
        {
            // Created through the container so the machine's injections are filled.
            var machine = _container.Instantiate<VirtualMachine>();
            // Tracked before Run, so StopScripts reaches it even if Run throws.
            _machines.Add(machine);
            machine.Run(code);
        }

        public void Reboot()
        {
            StopScripts();
            RunRuntimeScripts();
        }

        private void StopScripts()
        {
            foreach (var machine in _machines)
            {
                machine.Stop();
            }
            // Emptied after stopping, so a later Reboot or Dispose does not stop the same machines
            // again.
            _machines.Clear();
        }

        private void RunRuntimeScripts()
        {
            foreach (var script in _exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.RuntimeScripts)
            {
                try
                {
                    // Only a ParseException is caught and logged, letting the loop go on to the
                    // next script; any other exception from reading or compiling leaves the
                    // remaining scripts unstarted.
                    RunScript(new Compiler().Compile(FileIO.ReadScript(GetExerciseFolder(), script.FileName)));
                }
                catch (ParseException e)
                {
                    Debug.LogError("TM exercise parsing error in runtime script " + script.FileName + ": " + e.Message);
                }
            }
        }
    }
}
