using System.Collections.Generic;

namespace TellaDor.Services
{
    /// <summary>
    /// Runs coroutines for objects that are not behaviours. A coroutine yields the time at which
    /// it wants to go on (see CoroutineUtils).
    /// </summary>
    public interface ICoroutineService
    {
        IEnumerator<float> StartCoroutine(object owner, IEnumerator<float> coroutine);
        void StopCoroutine(IEnumerator<float> coroutine);
        void StopAllCoroutines(object owner);
    }
}
