using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// What a CoroutineService coroutine yields: the time at which it goes on.
    /// </summary>
    public static class CoroutineUtils
    {
        public static float WaitForTheNextFrame()
        {
            return 0f;
        }

        public static float WaitForSeconds(float seconds)
        {
            return Time.time + seconds;
        }
    }
}
