using System.Collections.Generic;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Helpers for the exercise's script lists.
    /// </summary>
    public static class ScriptListExtensions
    {
        /// <summary>
        /// Adds the script unless one with the same file name is already in the list.
        /// </summary>
        public static void AddWithCheck(this List<TrainingManager.TMScript> scripts, TrainingManager.TMScript script)
        {
            if (!scripts.Exists(s => s.FileName == script.FileName))
            {
                scripts.Add(script);
            }
        }
    }
}
