using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// A HUD screen: when injected, it injects its child components and initializes each with the
    /// descriptor on its own object.
    /// </summary>
    public class HUDScreen : MonoBehaviour, IHScreen
    {
        [Inject]
        private void Construct(DiContainer container)
        {
            foreach (var component in GetComponentsInChildren<AbstractHComponent>())
            {
                container.Inject(component);
                component.InitializeComponent(this, component.GetComponent<IHComponentDescriptor>());
            }
        }
    }
}
