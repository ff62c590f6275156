using System;
using System.Globalization;
using TellaDor.Services;
using UnityEngine;
using Zenject;

/// <summary>
/// The exercise clock: counts the exercise time each frame against the context's SESSION_TIME in
/// seconds (none, or 0, is an exercise without end) and tells when the session time is over.
/// </summary>
public class SMKTimeManager : ITickable
{
    private float _sessionTime;
    private float _elapsedTime;
    private bool _completed;

    public event Action OnExerciseCompleted;

    public bool IsInfinite => _sessionTime <= 0f;

    [Inject]
    private void Construct(IContextService contextService)
    {
        if (contextService.OriginalExerciseParameters.TryGetValue("SESSION_TIME", out var sessionTime))
        {
            _sessionTime = float.Parse(sessionTime, CultureInfo.InvariantCulture);
        }
    }

    public void Tick()
    {
        _elapsedTime += Time.deltaTime;
        if (!_completed && !IsInfinite && _elapsedTime >= _sessionTime)
        {
            _completed = true;
            OnExerciseCompleted?.Invoke();
        }
    }

    public float GetRemainingTime()
    {
        return _sessionTime - _elapsedTime;
    }

    /// <summary>
    /// The exercise time so far as minutes and seconds, "mm:ss".
    /// </summary>
    public string GetFormattedCurrentTime()
    {
        return TimeSpan.FromSeconds(_elapsedTime).ToString(@"mm\:ss", CultureInfo.InvariantCulture);
    }
}
