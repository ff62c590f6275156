/*
 * Read-only view of the settings, implemented by ConfigurationFromFile: the product model and
 * locale strings.
 */
namespace TellaDor.Configuration
{
    /// <summary>
    /// The simulator's settings.
    /// </summary>
    public interface IConfiguration
    {
        ProductModelFromFile ProductModel { get; }
        string TMBaseProduct { get; }
        string Country { get; }
        string Language { get; }
    }
}
