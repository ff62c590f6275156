/*
 * Holds the triggers of an exercise template being edited, together with the scene objects that
 * show them. Triggers are added or replaced by id in the template's exercise data, and new names
 * get the first free numeric suffix. Validation checks name uniqueness, then the scripts of the
 * registered objects. Init must supply the template before any other call, and the object list
 * must be kept in step with the scene through AddObject, RemoveObject and ClearObjectList.
 */
using TellaDor.Services.TrainingManager;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrainingManagerEditorTriggersManager : ITrainingManagerEditorItemsManager<TrainingManager.TMTrigger, int>
{
    // --- Public methods --- /
    #region Public methods

    public void Init(TellaDor.ExerciseTemplate et)
    {
        _exerciseTemplate = et;
    }

    public void SetItem(TrainingManager.TMTrigger item)
    {
        // A trigger with the same id is updated in place; any other id is added as new.
        TrainingManager.TMTrigger itemLocalCache = _exerciseTemplate.TrainingManagerExercise.GetTrigger(item.Id);
        if (ObjectUtil.IsNotNull(itemLocalCache))
        {
            _exerciseTemplate.TrainingManagerExercise.ModifyTrigger(item, itemLocalCache);
        }
        else
        {
            _exerciseTemplate.TrainingManagerExercise.AddTrigger(item);
        }
    }

    public int AddOrModify(string name, Vector3 position,  Vector3 rotation, 
        Vector3 scale, bool enabled, bool visible)
    {
        // The id is the hash code of a new GUID, and every new trigger starts with HaloType 0.
        var item = new TrainingManager.TMTrigger
        {
            Id = Guid.NewGuid().GetHashCode(),
            Name = GenerateName(name),
            Position = position,
            Angle = rotation,
            Size = scale,
            Enabled = enabled,
            Visible = visible,
            HaloType = 0
        };

        SetItem(item);

        return item.Id;
    }

    /// <summary>
    /// For base "Gate" the candidates are "Gate_0", "Gate_1" and so on, up to the trigger count. N
    /// triggers hold at most N names, so one of the N+1 candidates is free.
    /// </summary>
    private string GenerateName(string baseName)
    {
        for (int i = 0; i <= _exerciseTemplate.TrainingManagerExercise.Triggers.Count; i++)
        {
            string concatenation = baseName + "_" + i;

            if (!CanUseName(concatenation))
                continue;
            
            return concatenation;
        }

        return baseName;
    }

    private bool CanUseName(string name)
    {
        foreach (var trigger in _exerciseTemplate.TrainingManagerExercise.Triggers)
        {
            // The comparison is exact and case-sensitive.
            if (!trigger.Name.Equals(name))
                continue;

            return false;
        }

        return true;
    }

    public int AddOrModify(TrainingManager.TMTrigger item)
    {
        SetItem(item);

        return item.Id;
    }

    public TrainingManager.TMTrigger GetItem(int id)
    {
        return _exerciseTemplate.TrainingManagerExercise.GetTrigger(id);
    }

    public void DeleteItem(int id)
    {
        _exerciseTemplate.TrainingManagerExercise.RemoveTrigger(id);
    }

    /// <summary>
    /// Returns 9 as soon as any trigger name is not unique, 20 if any registered object's scripts
    /// fail, and 0 otherwise. Names are checked first.
    /// </summary>
    public int Validate()
    {
        foreach (var trigger in _exerciseTemplate.TrainingManagerExercise.Triggers)
        {
            if (!Unique(trigger.Name))
            {
                return 9;
            }
        }

        if(!IsScriptsCodeOK())
            return 20;

        return 0;
    }
    
    private bool IsScriptsCodeOK()
    {
        foreach (var obj in objectList )
        {
            // The controller is looked up among the object's children, so every registered object
            // must have one.
            var itemController = obj.GetComponentInChildren<ItemController>();
            if (!itemController.IsScriptsCodeOK())
                return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the name of the first registered object whose trigger controller reports bad script
    /// code, or an empty string if none does.
    /// </summary>
    public string FirstWrongItem()
    {
        foreach (var obj in objectList )
        {            
            var triggerController = obj.GetComponentInChildren<TriggerController>();
            if (!triggerController.IsScriptsCodeOK())
                return triggerController.Trigger.Name;
        }

        return string.Empty;
    }

    /// <summary>
    /// Exactly one match counts as unique, so a name that no trigger uses also returns false.
    /// </summary>
    public bool Unique(string name)
    {
        var count = 0;
        foreach (var trigger in _exerciseTemplate.TrainingManagerExercise.Triggers)
        {
            if (trigger.Name.Equals(name))
                count++;
        }
        //If the trigger has the current name, will only appear one time because we didn't modify the name yet.
        if (count != 1)
        {
            return false;
        }
        return true;
    }

    public void AddObject(GameObject gameObject)
    {
        objectList.Add(gameObject);
    }

    public void RemoveObject(GameObject gameObject)
    {
        objectList.Remove(gameObject);
    }

    public void ClearObjectList()
    {
        objectList.Clear();
    }

    public void SaveScripts()
    {
        foreach (var obj in objectList )
        {
            // Unlike the validation methods, this looks for the controller only on the object
            // itself, not its children.
            var itemController = obj.GetComponent<ItemController>();
            itemController.SaveScripts();
        }
    }
    #endregion
    // --- Public methods --- /

    // --- Private variables --- /
    #region Private variables

    private TellaDor.ExerciseTemplate _exerciseTemplate;
    private List<GameObject> objectList = new List<GameObject>();

    #endregion
    // --- Private variables --- /
}
