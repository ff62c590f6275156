/*
 * Lets scripts raise or lower an objective's score by one, stamping each change with the time
 * manager's formatted current time.
 */
using MojoSharp.Context;
using Zenject;

namespace MojoSharp.Machine
{
    public class Objective : Class
    {
        // FIELDS & PROPERTIES -------------------------------------------------

        [Inject] JALTALORTimeManager timeManager;
        
        // CONSTRUCTION --------------------------------------------------------

        public Objective(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread)
            : base(vm, stack, context, mainThread)
        {
        }

        // OPERATIONS ----------------------------------------------------------

        [ClassMethod("void", "string objectiveId", "Increase the objective score by one")]
        public void Increase()
        {
            var id = Stack.PopString();
            // The time is read inside the lambda, so it records when the main thread runs the
            // update, not when the id was popped.
            MainThread.Execute(() => this.Context.Objectives.Increase(id, timeManager.GetFormattedCurrentTime()));
        }

        [ClassMethod("void", "string objectiveId", "Decrease the objective score by one")]
        public void Decrease()
        {
            var id = Stack.PopString();
            // Mirrors Increase; both pass the popped id to Context.Objectives without checking it.
            MainThread.Execute(() => this.Context.Objectives.Decrease(id, timeManager.GetFormattedCurrentTime()));
        }
    }
}
