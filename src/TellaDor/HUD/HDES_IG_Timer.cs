using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// The digits of the exercise timer.
    /// </summary>
    public class HDES_IG_Timer : AbstractHComponentDescriptor
    {
        public Text tenMinute;
        public Text unitMinute;
        public Text tenSecond;
        public Text unitSecond;
    }
}
