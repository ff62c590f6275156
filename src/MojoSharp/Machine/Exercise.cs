/*
 * Exposes one script command that restarts the exercise's scripts by passing a Reboot call to the
 * injected training manager scene service through MainThread.Execute.
 */
using MojoSharp.Context;
using TellaDor.Services;
using Zenject;

namespace MojoSharp.Machine
{
    public class Exercise : Class
    {
        // FIELDS & PROPERTIES -------------------------------------------------

        [Inject] private ITrainingManagerSceneService tmService;

        // CONSTRUCTION --------------------------------------------------------

        public Exercise(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread)
            : base(vm, stack, context, mainThread)
        {
        }

        // OPERATIONS ----------------------------------------------------------

        [ClassMethod("void", "", "Reboot the scripts of the exercise")]
        public void Reboot()
        {
            // Nothing is popped, so the command takes no script arguments.
            MainThread.Execute(() =>
            {
                tmService.Reboot();
            });
        }
    }
}
