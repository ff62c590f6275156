/*
 * Wraps the template's RuntimeScripts list for the editor. AddOrModify adds scripts, GetItems
 * lists them, and Validate parses each one from disk. Lookup and delete by file name do nothing
 * here, and Unique accepts any name.
 */
using System.Collections.Generic;
using MojoSharp.IO;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Controller for objects that will be added or modified in the template editor
    /// </summary>
    public class TrainingManagerEditorRuntimeScriptsManager : ITrainingManagerEditorItemsManager<TrainingManager.TMScript, string>
    {
        /// <summary>
        /// Current template opened in the editor
        /// </summary>
        private ExerciseTemplate _exerciseTemplate;

        public void Init(ExerciseTemplate et)
        {
            _exerciseTemplate = et;
        }

        public void SetItem(TrainingManager.TMScript item)
        {
        }

        public string AddOrModify(TrainingManager.TMScript item)
        {
            _exerciseTemplate.TrainingManagerExercise.RuntimeScripts.AddWithCheck(item);
            // Scripts are keyed by FileName.
            return item.FileName;
        }

        public TrainingManager.TMScript GetItem(string filename)
        {
            // Always null, whatever file name is passed. Use GetItems to reach the scripts.
            return null;
        }

        public List<TrainingManager.TMScript> GetItems()
        {
            return _exerciseTemplate.TrainingManagerExercise.RuntimeScripts;
        }

        public void DeleteItem(string filename)
        {
        }

        public int Validate()
        {
            foreach (TrainingManager.TMScript tmScript in _exerciseTemplate.TrainingManagerExercise.RuntimeScripts)
            {
                // Each script is read from its Folder and FileName and then parsed. The first
                // script with any parse error ends validation with 17.
                var report = MojoSharp.Parseator.Report.ParseReporter.Report(FileIO.ReadScript(tmScript.Folder, tmScript.FileName));
                if (report.GetAllErrors().Count > 0)
                {
                    return 17;
                }
            }
            return 0;
        }

        public bool Unique(string name)
        {
            return true;
        }
    }
}
