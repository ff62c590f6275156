using UnityEngine;

namespace Tellador.DynamicObject.Services
{
    /// <summary>
    /// Checks that the cargo is moved by the distance it covers; nothing asks anything of it yet.
    /// </summary>
    public class CargoIsTranslatedCheckingDistance : MonoBehaviour, ICargoModule
    {
    }
}
