using UnityEngine;

namespace Tellador.DynamicObject.Services
{
    /// <summary>
    /// Checks that the cargo is moved between zones; nothing asks anything of it yet.
    /// </summary>
    public class CargoIsTranslatedBetweenZonesModule : MonoBehaviour, ICargoModule
    {
    }
}
