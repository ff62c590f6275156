using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Controller for objects that will be added or modified in the template editor
    /// </summary>
    public class TrainingManagerEditorAssetsManager : ITrainingManagerEditorItemsManager<TrainingManager.TMAsset, int>
    {
        /// <summary>
        /// Current template opened in the editor
        /// </summary>
        private ExerciseTemplate _exerciseTemplate;

        public void Init(ExerciseTemplate et)
        {
            _exerciseTemplate = et;
        }

        public void SetItem(TrainingManager.TMAsset item)
        {
            TrainingManager.TMAsset assetToModify = _exerciseTemplate.TrainingManagerExercise.GetAsset(item.Id);
            if (ObjectUtil.IsNotNull(assetToModify))
            {
                _exerciseTemplate.TrainingManagerExercise.ModifyAsset(item, assetToModify);
            }
            else
            {
                _exerciseTemplate.TrainingManagerExercise.AddAsset(item);
            }
        }

        /// <summary>
        /// Adds an asset to the template
        /// </summary>
        /// <param name="tmAsset"></param>
        public int AddOrModify(string name, string guid, Vector3 position, Vector3 rotation, Vector3 scale, bool enabled)
        {
            TrainingManager.TMAsset asset = new TrainingManager.TMAsset();

            InitializeAsset(asset, name, guid, position, rotation, scale, enabled);
            SetItem(asset);
            return asset.Id;
        }


        private void InitializeAsset(TrainingManager.TMAsset tmAsset, string name, string guid, Vector3 position, Vector3 rotation, Vector3 scale, bool enabled)
        {
            // A hash of a new GUID gives a 32-bit id; distinct GUIDs can hash to the same value,
            // and SetItem would then modify the existing asset instead of adding.
            tmAsset.Id = Guid.NewGuid().GetHashCode();
            // The display name gets a numeric suffix while the unsuffixed base name is kept as the
            // prefab name.
            tmAsset.Name = GenerateName(name);
            tmAsset.Prefab = name;
            tmAsset.Guid = guid;
            tmAsset.Position = position;
            tmAsset.Angle = rotation;
            tmAsset.Size = scale;
            tmAsset.Enabled = enabled;

        }

        /// <summary>
        /// Tries base_0 up to base_N where N is the current count; N+1 candidates against N
        /// existing names means one is always free, e.g. two assets "Box_0","Box_1" give "Box_2".
        /// </summary>
        private string GenerateName(string baseName)
        {
            for (int i = 0; i <= _exerciseTemplate.TrainingManagerExercise.Assets.Count; i++)
            {
                string name = baseName + "_" + i;
                if (CanUseName(name))
                {
                    return name;
                }
            }
            return baseName;
        }

        private bool CanUseName(string name)
        {
            foreach (TrainingManager.TMAsset asset in _exerciseTemplate.TrainingManagerExercise.Assets)
            {
                if (asset.Name.Equals(name))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Adds an asset to the template
        /// </summary>
        /// <param name="tmAsset"></param>
        public int AddOrModify(TrainingManager.TMAsset item)
        {
            SetItem(item);
            return item.Id;
        }

        public TrainingManager.TMAsset GetItem(int id)
        {
           return _exerciseTemplate.TrainingManagerExercise.GetAsset(id);
        }

        public void DeleteItem(int id)
        {
            _exerciseTemplate.TrainingManagerExercise.RemoveAsset(id);
        }

        /// <summary>
        /// Returns 0 when valid, 10 for a repeated asset name and 21 when any tracked object's
        /// scripts fail to parse; the name check runs first.
        /// </summary>
        public int Validate()
        {

            foreach (TrainingManager.TMAsset tmAsset in _exerciseTemplate.TrainingManagerExercise.Assets)
            {
                if (!Unique(tmAsset.Name))
                {
                    return 10; //name is repeated
                }
            }
            // Scripts are checked through the tracked scene objects, not the template, so objects
            // never passed to AddObject are not checked.
            if (!IsScriptsCodeOK())
            {
                return 21; //error in code chunck
            }
            return 0;
        }

        //OBJECT LIST TO CHECK DUPLICATED NAMES Y ALSO TO SAVE SCRIPTS
        List<GameObject> objectList = new List<GameObject>();

        /// <summary>
        /// Checks all code chuncks parsed correctly
        /// </summary>
        /// <returns></returns>
        private bool IsScriptsCodeOK()
        {
            foreach (GameObject item in objectList)
            {
                if (!item.GetComponentInChildren<ItemController>().IsScriptsCodeOK())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Return the first name with script error
        /// </summary>
        /// <returns></returns>
        public string FirstWrongItem()
        {
            // Assumes every tracked object has an AssetController in its children; the first one
            // whose scripts fail gives its asset name, or an empty string when all pass.
            foreach (GameObject item in objectList)
            {
                var assetController = item.GetComponentInChildren<AssetController>();
                if (!assetController.IsScriptsCodeOK())
                {
                    return assetController.Asset.Name;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Unique property of a name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool Unique(string name)
        {
            int nameCounter = 0;
            foreach (TrainingManager.TMAsset tmAsset in _exerciseTemplate.TrainingManagerExercise.Assets)
            {
                if (tmAsset.Name.Equals(name))
                {
                    nameCounter += 1;
                }
            }

            // A name counts as unique only when it appears exactly once; a name absent from the
            // list also returns false.
            if (nameCounter != 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Add a new object to alert for repeated names and to save scripts
        /// </summary>
        /// <param name="gameObject"></param>
        public void AddObject(GameObject gameObject)
        {
            objectList.Add(gameObject);
        }

        /// <summary>
        /// To remove an object for when the script save
        /// </summary>
        /// <param name="gameObject"></param>
        public void RemoveObject(GameObject gameObject)
        {
            objectList.Remove(gameObject);
        }

        public void ClearObjectList()
        {
            objectList.Clear();
        }

        /// <summary>
        /// Invoke the Save script in the item controller for each element
        /// </summary>
        public void SaveScripts()
        {
            foreach (GameObject item in objectList)
            {
                ItemController itemController = item.GetComponentInChildren<ItemController>();
                itemController.SaveScripts();
            }
        }
    }
}
