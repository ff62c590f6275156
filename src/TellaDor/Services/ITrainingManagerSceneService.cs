using MojoSharp.SmartObjects;

namespace TellaDor.Services
{
    /// <summary>
    /// Runs a training-manager exercise in the scene.
    /// </summary>
    public interface ITrainingManagerSceneService
    {
        string GetExerciseFolder();
        void AddSmartObject(SmartObject smartObject);
        void Reboot();
    }
}
