using System;
using System.Threading;

namespace MojoSharp.Utils
{
    /// <summary>
    /// Blocking waits for script threads.
    /// </summary>
    public static class ThreadUtils
    {
        /// <summary>
        /// Blocks until the flag turns true, checking it every interval seconds.
        /// </summary>
        public static void WaitUntilTrue(ref bool flag, float interval)
        {
            while (!Volatile.Read(ref flag))
            {
                Sleep(interval);
            }
        }

        public static void Sleep(float seconds)
        {
            Thread.Sleep(Math.Max(1, (int)(seconds * 1000)));
        }
    }
}
