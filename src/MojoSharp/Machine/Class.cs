using UnityEngine;

namespace MojoSharp.Machine
{
    /// <summary>
    /// A script class: its [ClassMethod] methods are the commands that scripts call as
    /// ClassName.MethodName(...). One instance is made per machine and injected by the container.
    /// </summary>
    public abstract class Class
    {
        protected Class(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread)
        {
            VM = vm;
            Stack = stack;
            Context = context;
            MainThread = mainThread;
        }

        protected VirtualMachine VM { get; }

        protected Stack Stack { get; }

        protected Context.Context Context { get; }

        protected MainThreadHelper MainThread { get; }

        /// <summary>
        /// Length of the last frame, the interval at which waiting commands poll.
        /// </summary>
        protected float DeltaTime => Time.deltaTime;
    }
}
