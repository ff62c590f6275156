/*
 * Creates one instance of every concrete Class subclass in its assembly, keyed by simple type
 * name, and runs each compiled script on its own background thread. All scripts share one value
 * stack. A Call invokes the named public [ClassMethod] method without arguments, and the method
 * pops its own inputs from that stack. Stop sets a flag that is checked before each instruction
 * and interrupts the threads. The interrupt is caught, so the script just ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using MojoSharp.Compilator;
using UnityEngine;
using Zenject;

namespace MojoSharp.Machine
{
    /// <summary>
    /// Runs compiled scripts on a script thread: literals are pushed on the stack and each call
    /// runs the [ClassMethod] method of the named Class. An unknown class or method logs an error
    /// and ends the script.
    /// </summary>
    public class VirtualMachine
    {
        private readonly Stack _stack = new Stack();
        private readonly Dictionary<string, Class> _classes = new Dictionary<string, Class>();
        private readonly List<Thread> _threads = new List<Thread>();
        /// <summary>
        /// Volatile, so script threads see the value Stop writes without taking a lock. Nothing
        /// resets it.
        /// </summary>
        private volatile bool _stopped;

        public VirtualMachine(DiContainer container, Context.Context context, MainThreadHelper mainThread)
        {
            foreach (var type in typeof(Class).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(Class)) && !t.IsAbstract))
            {
                // Each subclass needs a public constructor taking (VirtualMachine, Stack, Context,
                // MainThreadHelper), or Activator throws here. If two classes share a simple name,
                // the later one replaces the earlier.
                var instance = (Class)Activator.CreateInstance(type, this, _stack, context, mainThread);
                container.Inject(instance);
                _classes[type.Name] = instance;
            }
        }

        public void Run(ByteCode code)
        {
            var thread = new Thread(() => Execute(code)) { IsBackground = true, Name = "MojoSharp" };
            lock (_threads)
                _threads.Add(thread);
            thread.Start();
        }

        /// <summary>
        /// Ends the machine's script threads, waking those that wait or sleep.
        /// </summary>
        public void Stop()
        {
            _stopped = true;
            lock (_threads)
            {
                foreach (var thread in _threads)
                    thread.Interrupt();
                // Stop interrupts the threads without joining them.
                _threads.Clear();
            }
        }

        private void Execute(ByteCode code)
        {
            try
            {
                foreach (var instruction in code.Instructions)
                {
                    if (_stopped)
                        return;
                    if (instruction.Op == ByteCode.OpCode.Push)
                    {
                        _stack.Push(instruction.Value);
                        continue;
                    }
                    if (!_classes.TryGetValue(instruction.ClassName, out var instance))
                    {
                        Debug.LogError("MojoSharp: unknown class '" + instruction.ClassName + "'");
                        return;
                    }
                    // The first public method with a matching name and the attribute is used, so
                    // overloads are not told apart.
                    var method = instance.GetType().GetMethods()
                        .FirstOrDefault(m => m.Name == instruction.MethodName && m.IsDefined(typeof(ClassMethodAttribute)));
                    if (method == null)
                    {
                        Debug.LogError("MojoSharp: unknown method '" + instruction.ClassName + "." + instruction.MethodName + "'");
                        return;
                    }
                    method.Invoke(instance, null);
                }
            }
            catch (ThreadInterruptedException)
            {
            }
            catch (TargetInvocationException e) when (e.InnerException is ThreadInterruptedException)
            {
            }
            catch (TargetInvocationException e)
            {
                // Any other exception thrown inside a command is logged, and the rest of that
                // script is skipped.
                Debug.LogError("MojoSharp: " + e.InnerException);
            }
        }
    }
}
