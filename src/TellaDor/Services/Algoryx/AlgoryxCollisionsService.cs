namespace TellaDor.Services.Algoryx
{
    /// <summary>
    /// The physics engine's collisions; nothing asks anything of it yet.
    /// </summary>
    public class AlgoryxCollisionsService : IAlgoryxCollisionsService, ISceneService
    {
    }
}
