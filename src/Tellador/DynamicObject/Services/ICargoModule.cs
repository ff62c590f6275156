namespace Tellador.DynamicObject.Services
{
    /// <summary>
    /// Checks something about the cargo.
    /// </summary>
    public interface ICargoModule
    {
    }
}
