using System.Collections.Generic;

namespace TellaDor.Services
{
    /// <summary>
    /// The training-records server's list of a product's infractions.
    /// </summary>
    public class ProductInfractionsResponseMessage
    {
        public class Infraction
        {
            public string Id;
            public string Description;
        }

        public List<Infraction> infractions = new List<Infraction>();
    }
}
