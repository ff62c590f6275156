// Stand-in for the Zenject dependency-injection library: installers. The host injects an
// installer (which gives it its container) and calls InstallBindings.
using UnityEngine;

namespace Zenject
{
    public abstract class MonoInstaller : MonoBehaviour
    {
        [Inject]
        protected DiContainer Container { get; set; }

        public abstract void InstallBindings();
    }

    public abstract class ScriptableObjectInstaller<TDerived> : ScriptableObject
    {
        [Inject]
        protected DiContainer Container { get; set; }

        public abstract void InstallBindings();
    }
}
