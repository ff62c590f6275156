namespace TellaDor
{
    /// <summary>
    /// The exercise to run: its template and the folder holding its script files.
    /// </summary>
    public interface IExerciseConfiguration
    {
        ExerciseTemplate ExerciseTemplate { get; }
        string ExerciseFolder { get; }
    }
}
