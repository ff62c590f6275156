using System.Collections.Generic;

namespace TellaDor.Services
{
    /// <summary>
    /// The parameters the exercise was started with.
    /// </summary>
    public interface IContextService
    {
        Dictionary<string, string> OriginalExerciseParameters { get; }
    }
}
