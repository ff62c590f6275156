/*
 * Starts and stops the scene's navigation system by invoking delegates on the injected
 * TrainingManagerSceneService through MainThread.Execute.
 */
using MojoSharp.Context;
using TellaDor.Services.TrainingManager;
using Zenject;

namespace MojoSharp.Machine
{
    public class Navigation : Class
    {
        // FIELDS & PROPERTIES -------------------------------------------------

        [Inject]
        private TrainingManagerSceneService _tmSceneService;

        // CONSTRUCTION --------------------------------------------------------

        public Navigation(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread)
            : base(vm, stack, context, mainThread)
        {
        }
        
        // OPERATIONS ----------------------------------------------------------

        [ClassMethod("void", "string triggerName", "Start navigation system following corresponding trigger")]
        public void Start()
        {
            var triggerName = Stack.PopString();

            // The trigger name is looked up as a smart object in the script context on the calling
            // thread. Its ParentObject, not the smart object itself, is what gets passed to
            // setNavigationSystemActive.
            var trigger = Context.GetSmartObject(triggerName).ParentObject;
            
            MainThread.Execute(() => _tmSceneService.setNavigationSystemActive.Invoke(trigger));
        }

        [ClassMethod("void", "Navigation system stop and remove from screen")]
        public void Stop()
        {
            // Takes nothing from the stack.
            MainThread.Execute(() => _tmSceneService.stopNavigationSystem.Invoke());
        }
    }
}
