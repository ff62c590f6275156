/*
 * Manages the infractions of the template open in the editor and loads the catalogue of possible
 * infractions through a SOAP call. Init must run first to set the template, and then add, get,
 * delete and validate all work on its TrainingManagerExercise. RequestInfractions fetches the
 * catalogue synchronously and fills a separate id-to-description map that GetInfractions hands
 * out. That map is kept apart from the template and never written into it.
 */
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Configuration;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Controller for objects that will be added or modified in the template editor
    /// </summary>
    public class TrainingManagerEditorInfractionsManager : ITrainingManagerEditorItemsManager<TrainingManager.TMInfraction, string>
    {
        /// <summary>
        /// The catalogue of known infractions, mapping id to description. GetInfractions returns
        /// this same dictionary, so callers see any later refresh.
        /// </summary>
        private Dictionary<string, string> infractionsFromSocrates = new Dictionary<string, string>();

        /// <summary>
        /// Becomes true once a response has arrived, even an empty one, so it does not mean the
        /// catalogue holds entries.
        /// </summary>
        public bool InfractionsLoaded { get; private set; }
        
        /// <summary>
        /// Current template opened in the editor
        /// </summary>
        private ExerciseTemplate _exerciseTemplate;

        public string AddOrModify(TrainingManager.TMInfraction item)
        {
            _exerciseTemplate.TrainingManagerExercise.AddInfraction(item);
            return item.Id;
        }

        public Dictionary<string, string> GetInfractions()
        {
            return infractionsFromSocrates;
        }

        public TrainingManager.TMInfraction AddOrModify(string id, int points)
        {            
            TrainingManager.TMInfraction infraction = new TrainingManager.TMInfraction(id, points);                        
            _exerciseTemplate.TrainingManagerExercise.AddInfraction(infraction);
            return infraction;
        }

        public void DeleteItem(string id)
        {
            _exerciseTemplate.TrainingManagerExercise.RemoveInfraction(id);
        }

        public TrainingManager.TMInfraction GetItem(string id)
        {
            return _exerciseTemplate.TrainingManagerExercise.GetInfraction(id);
        }

        public void Init(ExerciseTemplate et)
        {
            _exerciseTemplate = et;
        }

        public void SetItem(TrainingManager.TMInfraction item)
        {

        }
        
        public bool Unique(string id)
        {
            int nameCounter = 0;
            foreach (TrainingManager.TMInfraction tmInfraction in _exerciseTemplate.TrainingManagerExercise.Infractions)
            {
                if (tmInfraction.Id == id)
                {
                    nameCounter += 1;
                }
            }

            // True only for exactly one match. An id that is absent from the list gives false, and
            // so does an id used twice.
            return nameCounter == 1;
        }

        public int Validate()
        {
            if (ObjectUtil.IsNotNull(_exerciseTemplate.TrainingManagerExercise.Infractions))
            {
                foreach (TrainingManager.TMInfraction tmInfraction in _exerciseTemplate.TrainingManagerExercise.Infractions)
                {
                    // Stops at the first repeated id. A null Infractions list counts as valid.
                    if (!Unique(tmInfraction.Id.ToString()))
                    {
                        return 12; //id is repeated
                    }
                }
            }
            return 0;
        }


        /// <summary>
        /// Request all the infractions to socrates
        /// </summary>
        /// <param name="configuration"></param>
        public void RequestInfractions(IConfiguration configuration)
        {
            InfractionsLoaded = false;

            ProductInfractionsRequestMessage request = new ProductInfractionsRequestMessage();

            // The product id that is sent comes from the configured base product and country.
            var product = ProductModelFromFile.Load(configuration.TMBaseProduct, configuration.Country);

            request.SoftwareType = product.ProductId;
            request.Country = configuration.Country;
            request.Languague = configuration.Language;

            string requestXML = XMLUtils.ConvertToString(request);

            SMKsocratesCOMDLL.socratesSOAP socrates = new SMKsocratesCOMDLL.socratesSOAP();
            // Blocks until the SOAP call returns, then parses the reply on the same thread.
            string comResult = socrates.sendSOAPMessage(requestXML);
            ResponseInfractions(comResult);

        }

        private void ResponseInfractions(string xmlRes)
        {
            InfractionsLoaded = true;

            // An empty reply leaves the previous catalogue as it was, because Clear only runs
            // after this check.
            if (string.IsNullOrEmpty(xmlRes))
            {
                return;
            }

            infractionsFromSocrates.Clear();

            ProductInfractionsResponseMessage response = XMLUtils.ParseMessage<ProductInfractionsResponseMessage>(xmlRes);
            foreach (var infraction in response.infractions)
            {
                // Uses indexer assignment, so a repeated id in the reply keeps the last
                // description instead of throwing.
                infractionsFromSocrates[infraction.Id] = infraction.Description;
            }
        }
    }
}
