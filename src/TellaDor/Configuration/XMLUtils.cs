/*
 * Wraps XmlSerializer to turn objects into XML strings, strings back into objects, and whole files
 * into objects.
 */
using System.IO;
using System.Xml.Serialization;

namespace TellaDor.Configuration
{
    /// <summary>
    /// Turns messages and settings into XML and back.
    /// </summary>
    public static class XMLUtils
    {
        /// <summary>
        /// Serializes by the runtime type, so a subclass writes its own fields; a null message
        /// throws on GetType.
        /// </summary>
        public static string ConvertToString(object message)
        {
            using (var writer = new StringWriter())
            {
                new XmlSerializer(message.GetType()).Serialize(writer, message);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Deserialize throws InvalidOperationException when the XML root does not match T.
        /// </summary>
        public static T ParseMessage<T>(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        public static T Load<T>(string path)
        {
            return ParseMessage<T>(File.ReadAllText(path));
        }
    }
}
