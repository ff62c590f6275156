/*
 * Blocks a script until a named input action is pressed. It subscribes a one-shot handler to
 * IInputService and waits on the pressed flag that handler sets.
 */
using MojoSharp.Context;
using MojoSharp.Utils;
using TellaDor.Services;
using Zenject;

namespace MojoSharp.Machine
{
    public class Input : Class
    {
        // FIELDS & PROPERTIES -------------------------------------------------

        [Inject] private IInputService inputService;
        
        bool pressed;

        // CONSTRUCTION --------------------------------------------------------

        public Input(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread)
            : base(vm, stack, context, mainThread)
        {
        }

        // OPERATIONS ----------------------------------------------------------

        [ClassMethod(
            "void",
            "string action",
            "Wait until action input is pressed. Possible values: Continue")]
        public void WaitAction()
        {
            // Reset before subscribing so a press from an earlier wait cannot end this one.
            pressed = false;

            var actionName = Stack.PopString();
            int actionId = inputService.GetActionId(actionName);
            inputService.SubscribeButtonPressed(OnButtonPressed, actionId);
            
            ThreadUtils.WaitUntilTrue(ref pressed, DeltaTime);
        }

        void OnButtonPressed(InputEventData obj)
        {
            // The handler removes itself, so each WaitAction counts only the first press after it
            // subscribes.
            inputService.UnsubscribeButtonPressed(OnButtonPressed, obj.GetActionId());
            pressed = true;
        }
    }
}
