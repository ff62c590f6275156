namespace TellaDor
{
    /// <summary>
    /// The exercise to run, as the editor or launcher sets it before the exercise starts.
    /// </summary>
    public class ExerciseConfiguration : IExerciseConfiguration
    {
        public ExerciseTemplate ExerciseTemplate { get; set; } = new ExerciseTemplate();
        public string ExerciseFolder { get; set; }
    }
}
