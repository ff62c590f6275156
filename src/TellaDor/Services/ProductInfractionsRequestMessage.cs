namespace TellaDor.Services
{
    /// <summary>
    /// Asks the training-records server for the infractions of a product.
    /// </summary>
    public class ProductInfractionsRequestMessage
    {
        public string SoftwareType;
        public string Country;
        public string Languague;
    }
}
