/*
 * Keeps the pallets of the template open in the editor. SetItem upserts by Id, and the name-based
 * AddOrModify builds a new pallet with a generated unique name and id. The other methods read,
 * delete or count names in the template's Pallets list. A separate list of scene GameObjects sits
 * alongside it and is filled and emptied by the caller. Init must run before any other call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Controller for objects that will be added or modified in the template editor
    /// </summary>
    public partial class TrainingManagerEditorPalletsManager : ITrainingManagerEditorItemsManager<TrainingManager.TMPallet, int>
    {
        /// <summary>
        /// Current template opened in the editor
        /// </summary>
        private ExerciseTemplate _exerciseTemplate;

        public void Init(ExerciseTemplate et)
        {
            _exerciseTemplate = et;
        }

        public void SetItem(TrainingManager.TMPallet item)
        {

            // Upsert by Id: an existing pallet with the same Id is modified from item, and
            // otherwise item is added.
            TrainingManager.TMPallet palletToModify = _exerciseTemplate.TrainingManagerExercise.GetPallet(item.Id);
            if (ObjectUtil.IsNotNull(palletToModify))
            {
                _exerciseTemplate.TrainingManagerExercise.ModifyPallet(item, palletToModify);
            }
            else
            {
                _exerciseTemplate.TrainingManagerExercise.AddPallet(item);
            }
        }

        public int AddOrModify(TrainingManager.TMPallet item)
        {
            SetItem(item);
            return item.Id;
        }
        /// <summary>
        /// The optional arguments default to an enabled pallet of type 0 with weight 0, shader 0
        /// and physics on.
        /// </summary>
        public int AddOrModify(string name, Vector3 position, Vector3 rotation, bool enabled = true, int type = 0, float weight = 0f, int shaderType = 0, bool physics = true)
        {
            TrainingManager.TMPallet pallet = new TrainingManager.TMPallet();
            // The Id is the hash of a new Guid, which is an arbitrary int. If it matched an
            // existing pallet, SetItem would modify that pallet instead of adding a new one.
            pallet.Id = Guid.NewGuid().GetHashCode();
            pallet.Name = GenerateName(name);
            pallet.Position = position;
            pallet.Angle = rotation;
            pallet.Enabled = enabled;
            pallet.Type = type;
            pallet.Weight = weight;
            pallet.ShaderType = shaderType;
            pallet.Physics = physics;

            SetItem(pallet);
            return pallet.Id;
        }

        public void DeleteItem(int id)
        {
            _exerciseTemplate.TrainingManagerExercise.RemovePallet(id);
        }

        public TrainingManager.TMPallet GetItem(int id)
        {
            return _exerciseTemplate.TrainingManagerExercise.GetPallet(id);
        }

        /// <summary>
        /// True only if the name occurs exactly once. A name that is not present also gives false.
        /// </summary>
        public bool Unique(string name)
        {
            int nameCounter = 0;
            foreach (TrainingManager.TMPallet tmPallet in _exerciseTemplate.TrainingManagerExercise.Pallets)
            {
                if (tmPallet.Name.Equals(name))
                {
                    nameCounter += 1;
                }
            }

            if (nameCounter != 1)
            {
                return false;
            }
            return true;
        }

        private string GenerateName(string baseName)
        {
            // Tries baseName_0 up to baseName_N, where N is the pallet count. N pallets hold at
            // most N names, so one of the N+1 candidates is always free. With Pallet_0 and
            // Pallet_1 present it returns Pallet_2; with only Pallet_1 present it returns
            // Pallet_0.
            for (int i = 0; i <= _exerciseTemplate.TrainingManagerExercise.Pallets.Count; i++)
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
            foreach (TrainingManager.TMPallet pallet in _exerciseTemplate.TrainingManagerExercise.Pallets)
            {
                if (pallet.Name.Equals(name))
                {
                    return false;
                }
            }

            return true;
        }

        //OBJECT LIST TO CHECK DUPLICATED NAMES Y ALSO TO SAVE SCRIPTS
        List<GameObject> objectList = new List<GameObject>();

        /// <summary>
        /// Add a new object to alert for repeated names and to save scripts
        /// </summary>
        /// <param name="gameObject"></param>
        public void AddObject(GameObject gameObject)
        {
            // There is no duplicate check. Adding the same object twice keeps two entries, and
            // RemoveObject drops only one of them.
            objectList.Add(gameObject);
        }

        /// <summary>
        /// To remove an object for when the scripts save
        /// </summary>
        /// <param name="gameObject"></param>
        public void RemoveObject(GameObject gameObject)
        {
            // Removing an object that is not in the list does nothing.
            objectList.Remove(gameObject);
        }

        public void ClearObjectList()
        {
            objectList.Clear();
        }
    }
}
