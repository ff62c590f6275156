using System;

namespace TellaDor.Services.Locutions
{
    /// <summary>
    /// Speaks the exercise's locutions.
    /// </summary>
    public interface IGlobalLocutionService
    {
        event Action OnSpeaked;

        void Speak(string locutionId);
        void Stop();
    }
}
