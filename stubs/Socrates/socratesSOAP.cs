// Stand-in for the training-records server reached through the SMKsocratesCOMDLL COM library.
// It answers infraction requests from its own data file, Infractions.txt, whose lines are
// "software type;country;language;infraction id;description".
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using TellaDor.Configuration;
using TellaDor.Services;

namespace SMKsocratesCOMDLL
{
    public class socratesSOAP
    {
        private static readonly string DataFile = Path.Combine(AppContext.BaseDirectory, "stubs", "Socrates", "Infractions.txt");

        /// <summary>
        /// Answers a ProductInfractionsRequestMessage; a request that names no software type gets
        /// no answer (an empty string).
        /// </summary>
        public string sendSOAPMessage(string xml)
        {
            var request = XDocument.Parse(xml).Root;
            var softwareType = (string)request.Element("SoftwareType");
            if (string.IsNullOrEmpty(softwareType))
                return string.Empty;
            var country = (string)request.Element("Country");
            var language = (string)request.Element("Languague");

            var response = new ProductInfractionsResponseMessage();
            foreach (var fields in File.ReadAllLines(DataFile).Where(l => l.Trim().Length > 0).Select(l => l.Split(';')))
            {
                if (fields[0] == softwareType && fields[1] == country && fields[2] == language)
                    response.infractions.Add(new ProductInfractionsResponseMessage.Infraction { Id = fields[3], Description = fields[4] });
            }
            return XMLUtils.ConvertToString(response);
        }
    }
}
