using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// A component of a HUD screen, initialized by the screen with its descriptor.
    /// </summary>
    public abstract class AbstractHComponent : MonoBehaviour
    {
        /// <summary>
        /// Loads the HUD's sprite atlases.
        /// </summary>
        protected HUDAtlasLoader atlasLoader = new HUDAtlasLoader();

        public virtual void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
        }

        public virtual void ShowComponent(object screenData = null)
        {
            gameObject.SetActive(true);
        }

        public virtual void HideComponent()
        {
            gameObject.SetActive(false);
        }
    }
}
