/*
 * Deserializes the simulator's settings from an XML file with XmlSerializer. The product model is
 * loaded lazily from Product and Country the first time ProductModel is read.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace TellaDor.Configuration
{
    /// <summary>
    /// The simulator's settings, read from an XML settings file.
    /// </summary>
    [XmlRoot("Configuration")]
    public class ConfigurationFromFile : IConfiguration
    {
        /// <summary>
        /// Settings/Configuration.xml under the application's base directory.
        /// </summary>
        public static readonly string DefaultPath = Path.Combine(AppContext.BaseDirectory, "Settings", "Configuration.xml");

        /// <summary>
        /// Filled on the first ProductModel read; later changes to Product or Country do not reload
        /// it.
        /// </summary>
        private ProductModelFromFile _productModel;

        /// <summary>
        /// The product the simulator runs.
        /// </summary>
        public string Product { get; set; }

        public string TMBaseProduct { get; set; }
        public string Country { get; set; }
        public string Language { get; set; }

        /// <summary>
        /// XmlIgnore keeps the serializer from reading or writing the lazily loaded model.
        /// </summary>
        [XmlIgnore]
        public ProductModelFromFile ProductModel => _productModel ?? (_productModel = ProductModelFromFile.Load(Product, Country));

        public static ConfigurationFromFile Load(string path)
        {
            // A missing file or malformed XML surfaces as an exception from File or XmlSerializer.
            return XMLUtils.Load<ConfigurationFromFile>(path);
        }
    }
}
