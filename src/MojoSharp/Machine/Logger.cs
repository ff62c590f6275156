/*
 * Sends script text to the Unity console, or to the indications window through IGUIService.
 */
using MojoSharp.Context;
using TellaDor.Services;
using Zenject;

namespace MojoSharp.Machine
{
    public class Logger : Class
    {
        // FIELDS & PROPERTIES -------------------------------------------------

        [Inject] private IGUIService guiService;

        // CONSTRUCTION --------------------------------------------------------

        public Logger(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread)
            : base(vm, stack, context, mainThread)
        {
        }

        // OPERATIONS ----------------------------------------------------------

        [ClassMethod("HideMethod", "string message", "Log String to Console")]
        public void Log()
        {
            // Logged straight from the calling thread with no main-thread hand-off, unlike the two
            // window commands.
            UnityEngine.Debug.Log(Stack.PopString());
        }

        [ClassMethod("void", "string message", "Show message in the indications window")]
        public void ShowMessage()
        {
            // Popped before the hand-off, so the lambda captures the string itself rather than a
            // later stack state.
            string message = Stack.PopString();
            MainThread.Execute(()=>guiService.ShowMessage(message));
        }

        [ClassMethod("void", "", "Hide current message in the indications window")]
        public void HideMessage()
        {
            MainThread.Execute(()=>guiService.HideMessage());
        }
    }
}
