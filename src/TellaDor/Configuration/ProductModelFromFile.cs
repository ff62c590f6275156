using System;
using System.IO;
using System.Xml.Serialization;

namespace TellaDor.Configuration
{
    /// <summary>
    /// The model of a product for a country, read from Settings/Products/{product}_{country}.xml.
    /// </summary>
    [XmlRoot("ProductModel")]
    public class ProductModelFromFile
    {
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Settings", "Products");

        public string ProductId { get; set; }
        public string ProductKey { get; set; }

        /// <summary>
        /// Resource path of the product's camera settings; empty for the ones set in the scene.
        /// </summary>
        public string CameraSettings { get; set; }

        public static ProductModelFromFile Load(string product, string country)
        {
            return XMLUtils.Load<ProductModelFromFile>(Path.Combine(Folder, product + "_" + country + ".xml"));
        }
    }
}
