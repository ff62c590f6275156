/*
 * Keeps each running coroutine with its owner in a list that Tick walks every frame. A coroutine's
 * yielded value is compared with Time.time: the 0 from WaitForTheNextFrame is always due, while
 * WaitForSeconds yields an absolute time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Steps each coroutine once when it starts, then each frame once the time it yielded has
    /// come.
    /// </summary>
    public class CoroutineService : ICoroutineService, ITickable
    {
        private readonly List<KeyValuePair<object, IEnumerator<float>>> _coroutines = new List<KeyValuePair<object, IEnumerator<float>>>();

        public IEnumerator<float> StartCoroutine(object owner, IEnumerator<float> coroutine)
        {
            // The first step runs at once, and a coroutine that ends in that step is never added.
            if (coroutine.MoveNext())
            {
                _coroutines.Add(new KeyValuePair<object, IEnumerator<float>>(owner, coroutine));
            }
            return coroutine;
        }

        public void StopCoroutine(IEnumerator<float> coroutine)
        {
            _coroutines.RemoveAll(c => c.Value == coroutine);
        }

        public void StopAllCoroutines(object owner)
        {
            _coroutines.RemoveAll(c => c.Key == owner);
        }

        public void Tick()
        {
            foreach (var coroutine in _coroutines.ToList())
            {
                // A copy is iterated so a step may start or stop coroutines, and Contains skips
                // any stopped earlier in this tick. The 1e-4 margin absorbs float rounding at the
                // due time.
                if (Time.time + 1e-4f >= coroutine.Value.Current && _coroutines.Contains(coroutine) && !coroutine.Value.MoveNext())
                {
                    _coroutines.Remove(coroutine);
                }
            }
        }
    }
}
