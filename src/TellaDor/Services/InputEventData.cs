namespace TellaDor.Services
{
    /// <summary>
    /// A press of an input action.
    /// </summary>
    public class InputEventData
    {
        private readonly int _actionId;

        public InputEventData(int actionId)
        {
            _actionId = actionId;
        }

        public int GetActionId()
        {
            return _actionId;
        }
    }
}
