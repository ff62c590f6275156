namespace TellaDor.Services.Algoryx
{
    /// <summary>
    /// The physics engine's collisions.
    /// </summary>
    public interface IAlgoryxCollisionsService
    {
    }
}
