/*
 * Manages the user-vehicle script list of an exercise template. Scripts can only be added, through
 * AddWithCheck. Changing, deleting and single lookup do nothing. Validation parses each script
 * from its own folder and fails on the first one that reports errors.
 */
using TellaDor.Services.TrainingManager;
using System.Collections.Generic;
using MojoSharp.IO;
using MojoSharp.Parseator.Report;

public class TrainingManagerEditorUserVehicleScriptsManager : ITrainingManagerEditorItemsManager<TrainingManager.TMScript, string>
{
    private TellaDor.ExerciseTemplate _exerciseTemplate;

    public void Init(TellaDor.ExerciseTemplate et)
    {
        _exerciseTemplate = et;
    }

    public void SetItem(TrainingManager.TMScript item)
    {
        //This manager doesn't allow you to change scripts
    }

    public string AddOrModify(TrainingManager.TMScript item)
    {
        // The file name is returned as the item key, matching the string key type of this manager.
        _exerciseTemplate.TrainingManagerExercise.UserVehicleScripts.AddWithCheck(item);
        return item.FileName;
    }

    public TrainingManager.TMScript GetItem(string filename)
    {
        // Always returns null; GetItems returns the full list instead.
        return null;
    }

    public List<TrainingManager.TMScript> GetItems()
    {
        return _exerciseTemplate.TrainingManagerExercise.UserVehicleScripts;
    }

    public void DeleteItem(string filename)
    {
        //This manager doesn't allow you to delete scripts
    }

    public int Validate()
    {
        foreach (var vehicleItem in _exerciseTemplate.TrainingManagerExercise.UserVehicleScripts)
        {
            // Each script is read from its own Folder, not the exercise folder.
            var report = ParseReporter.Report(FileIO.ReadScript(vehicleItem.Folder, vehicleItem.FileName));

            //If the script throw any error, will no be saved
            if (report.GetAllErrors().Count > 0)
            {
                // Returns 18 for the first script whose report has any error.
                return 18;
            }
        }

        return 0;
    }

    /// <summary>
    /// Always true, because no uniqueness rule applies to these scripts.
    /// </summary>
    public bool Unique(string name) {return true;}

}
