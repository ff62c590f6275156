namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// An editor manager of one kind of exercise item of type T, keyed by K.
    /// </summary>
    public interface ITrainingManagerEditorItemsManager<T, K>
    {
    }
}
