namespace TellaDor.Configuration
{
    /// <summary>
    /// The simulator's settings.
    /// </summary>
    public interface IConfiguration
    {
        string TMBaseProduct { get; }
        string Country { get; }
        string Language { get; }
    }
}
