using agxSDK;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Algoryx
{
    /// <summary>
    /// Holds the physics simulation shared over the network, created when it is initialized.
    /// </summary>
    public class AlgoryxNetworkPhysicsManager : MonoBehaviour, IInitializable
    {
        public Simulation Simulation { get; private set; }

        public void Initialize()
        {
            Simulation = new Simulation();
        }
    }
}
