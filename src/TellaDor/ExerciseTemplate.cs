using TellaDor.Services.TrainingManager;

namespace TellaDor
{
    /// <summary>
    /// An exercise as it is opened in the template editor.
    /// </summary>
    public class ExerciseTemplate
    {
        public TrainingManagerExercise TrainingManagerExercise { get; set; } = new TrainingManagerExercise();
    }
}
