/*
 * Hosts the installers in one container, steps frames by hand, and feeds the engine log into the
 * Logs and Errors lists the tests read. The constructor installs everything, and Frame advances
 * the engine loop, the tickables and the main-thread queue once. RunUntil and RunScript repeat
 * Frame until a condition, a log sentinel or a new script error is seen. Dispose must be called to
 * detach the log handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using MojoSharp.Compilator;
using MojoSharp.Machine;
using UnityEngine;
using Zenject;

namespace TellaDor.Tests
{
    /// <summary>
    /// Plays the host: an empty scene, the project's installer in a container, and frames that run
    /// the engine loop, the tickables and the main-thread queue.
    /// </summary>
    public sealed class Simulation : IDisposable
    {
        public readonly DiContainer Container = new DiContainer();
        public readonly List<string> Logs = new List<string>();
        public readonly List<string> Errors = new List<string>();
        private List<ITickable> _tickables;

        public Simulation()
        {
            // Resetting first clears objects from an earlier Simulation. The handler is attached
            // before installing, so messages logged during installation are captured too.
            EngineLoop.Reset();
            Application.logMessageReceived += OnLog;
            var installer = new GameObject("Installers").AddComponent<TrainingManagerInstaller>();
            Container.Inject(installer);
            installer.InstallBindings();
            // The free-routes installer is a ScriptableObject, and its settings must be filled
            // before it installs.
            var freeRoutes = ScriptableObject.CreateInstance<FreeRoutesSettingsInstaller>();
            freeRoutes.FreeRoutesInstaller = new FreeRoutesInstaller.FreeRouteSettings { nodeDefaultSettings = new NodeDefaultSettings(), nodeSprites = new NodeSprites() };
            Container.Inject(freeRoutes);
            freeRoutes.InstallBindings();
        }

        public T Resolve<T>() => Container.Resolve<T>();

        public void Initialize()
        {
            foreach (var initializable in Container.ResolveAll<IInitializable>())
                initializable.Initialize();
        }

        public void Run(string script)
        {
            Container.Instantiate<VirtualMachine>().Run(new Compiler().Compile(script));
        }

        public void Frame()
        {
            EngineLoop.RunFrame();
            // The tickables are resolved on the first frame and cached, so tickables bound after
            // that are never ticked.
            foreach (var tickable in _tickables ??= Container.ResolveAll<ITickable>())
                tickable.Tick();
            Container.Resolve<MainThreadHelper>().Update();
            // A 1 ms pause per frame gives work on other threads time to move forward between
            // frames.
            Thread.Sleep(1);
        }

        /// <summary>Runs frames until the condition holds, then one more.</summary>
        public void RunUntil(Func<bool> done, int maxFrames = 5000)
        {
            // With the default of 5000, a condition still false after 5000 frames throws
            // TimeoutException.
            for (var frame = 0; !done(); frame++)
            {
                if (frame == maxFrames)
                    throw new TimeoutException();
                Frame();
            }
            Frame();
        }

        /// <summary>
        /// Runs a script until its last line has run or the machine has logged the error that ends it.
        /// </summary>
        public void RunScript(string script)
        {
            const string end = "script end";
            int errors;
            // Only errors logged after this point count. The same lock as in OnLog guards both
            // lists.
            lock (Logs)
                errors = Errors.Count;
            // The appended log line marks the end of the script. Removing it inside the condition
            // keeps it out of Logs.
            Run(script + "\nLogger.Log(\"" + end + "\");");
            RunUntil(() =>
            {
                lock (Logs)
                    return Logs.Remove(end) || Errors.Skip(errors).Any(e => e.StartsWith("MojoSharp:"));
            });
        }

        /// <summary>Writes a silent WAV file of the given length.</summary>
        public static void WriteWav(string path, float seconds)
        {
            const int rate = 8000;
            // At 8000 one-byte samples per second, 0.5 s gives 4000 samples and a RIFF size of
            // 4036.
            var samples = (int)(rate * seconds);
            using var writer = new BinaryWriter(File.Create(path));
            writer.Write("RIFF".ToCharArray());
            writer.Write(36 + samples);
            writer.Write("WAVEfmt ".ToCharArray());
            // Format chunk: 16 bytes long, PCM, one channel, a byte rate equal to the sample rate,
            // one-byte blocks and eight bits per sample.
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)1);
            writer.Write(rate);
            writer.Write(rate);
            writer.Write((short)1);
            writer.Write((short)8);
            writer.Write("data".ToCharArray());
            writer.Write(samples);
            writer.Write(new byte[samples]);
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            lock (Logs)
                (type == LogType.Error ? Errors : Logs).Add(condition);
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
        }
    }
}
