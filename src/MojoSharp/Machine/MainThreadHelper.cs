using System;
using System.Collections.Concurrent;

namespace MojoSharp.Machine
{
    /// <summary>
    /// Queues work from script threads for the main thread, which runs it each frame.
    /// </summary>
    public class MainThreadHelper
    {
        private readonly ConcurrentQueue<Action> _actions = new ConcurrentQueue<Action>();

        public void Execute(Action action)
        {
            _actions.Enqueue(action);
        }

        /// <summary>
        /// Runs the queued work; called once per frame on the main thread.
        /// </summary>
        public void Update()
        {
            while (_actions.TryDequeue(out var action))
            {
                action();
            }
        }
    }
}
