using UnityEngine;

namespace TellaDor.Graphics
{
    /// <summary>
    /// The graphic parts of a traffic vehicle: the dip lights' pivot and the chassis renderer.
    /// </summary>
    public class SMKTrafficVehicleGraphicsDescriptor : MonoBehaviour
    {
        public Transform DipLightPivot;
        public Renderer ChasisRenderer;
    }
}
