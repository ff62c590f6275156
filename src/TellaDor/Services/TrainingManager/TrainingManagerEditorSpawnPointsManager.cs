/*
 * Keeps the spawn points of the template open in the editor and checks the rules a template needs:
 * at least one spawn point, exactly one marked initial, unique names, and item scripts with no
 * errors. SetItem upserts by Id into the template's SpawnPoints. The name-based AddOrModify
 * creates a point and marks it initial when no point is initial yet. A list of scene GameObjects,
 * which the caller fills through AddObject, drives the script checks and saving. Init must run
 * before any other call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TellaDor.Services;
using Zenject;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Controller for objects that will be added or modified in the template editor
    /// </summary>
    public class TrainingManagerEditorSpawnPointsManager : ITrainingManagerEditorItemsManager<TrainingManager.TMSpawnPoint, int>
    {
        /// <summary>
        /// Current template opened in the editor
        /// </summary>
        private ExerciseTemplate _exerciseTemplate;

        [Inject]
        private IGameObjectCreationService _gameObjectCreationService;

        public void Init(ExerciseTemplate et)
        {
            _exerciseTemplate = et;
        }

        public void SetItem(TrainingManager.TMSpawnPoint item)
        {
            // Upsert by Id: a matching spawn point is modified from item, and otherwise item is
            // appended.
            TrainingManager.TMSpawnPoint spawnPointToModify = _exerciseTemplate.TrainingManagerExercise.GetSpawnPoint(item.Id);
            if (ObjectUtil.IsNotNull(spawnPointToModify))
            {
                _exerciseTemplate.TrainingManagerExercise.ModifySpawnPoint(item, spawnPointToModify);
            }
            else
            {
                _exerciseTemplate.TrainingManagerExercise.AddSpawnPoint(item);
            }
        }

        public int AddOrModify(string name, Vector3 position, Vector3 rotation, Vector3 scale, bool enabled)
        {
            TrainingManager.TMSpawnPoint spawnPoint = new TrainingManager.TMSpawnPoint();
            spawnPoint.Id = Guid.NewGuid().GetHashCode();
            spawnPoint.Name = GenerateName(name);
            spawnPoint.Position =  position;
            spawnPoint.Angle =  rotation;
            spawnPoint.Enabled = enabled;
            // The first spawn point added while none is initial becomes the initial one. Points
            // added after that get false.
            spawnPoint.InitialSpawnPoint = (_exerciseTemplate.TrainingManagerExercise.GetInitialSpawnPoint() == null);

            SetItem(spawnPoint);
            return spawnPoint.Id;            
        }

        private string GenerateName(string baseName)
        {
            // Tries baseName_0 through baseName_N, where N is the current count, so a free
            // candidate always exists. With Spawn_0 as the only point it returns Spawn_1.
            for (int i = 0; i <= _exerciseTemplate.TrainingManagerExercise.SpawnPoints.Count; i++)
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
            foreach (TrainingManager.TMSpawnPoint spawnPoint in _exerciseTemplate.TrainingManagerExercise.SpawnPoints)
            {
                if (spawnPoint.Name.Equals(name))
                {
                    return false;
                }
            }

            return true;
        }
        public int AddOrModify(TrainingManager.TMSpawnPoint item)
        {
            SetItem(item);
            return item.Id;
        }

        public TrainingManager.TMSpawnPoint GetItem(int id)
        {
            return _exerciseTemplate.TrainingManagerExercise.GetSpawnPoint(id);
        }

        public void DeleteItem(int id)
        {
            _exerciseTemplate.TrainingManagerExercise.RemoveSpawnPoint(id);
        }

        /// <summary>
        /// Moves the last spawn point to the front, marks it initial and gives it the passed
        /// angles. The list must not be empty, because index -1 would throw. Other points keep
        /// their InitialSpawnPoint flag, so if one of them is already set, Validate will return 5.
        /// </summary>
        public void SwapLastToFirstAndSetAsInitial(Vector3 eulerAngles)
        {            
            List<TrainingManager.TMSpawnPoint> listOfSpawnPoints = _exerciseTemplate.TrainingManagerExercise.SpawnPoints;

            int lastIndex = listOfSpawnPoints.Count - 1;
            var lastSpawnPoint = listOfSpawnPoints[lastIndex];
            lastSpawnPoint.InitialSpawnPoint = true;
            lastSpawnPoint.Angle = eulerAngles;
            listOfSpawnPoints.RemoveAt(lastIndex);
            // RemoveAt runs before Insert, so the point appears only once. [A, B, C] becomes [C,
            // A, B].
            listOfSpawnPoints.Insert(0, lastSpawnPoint);
        }

        public int Validate()
        {
            // The checks run in order and return the first failure: 6 for no spawn points, 5 for a
            // second initial point, 8 for a repeated name, 7 for no initial point, 19 for script
            // errors, and 0 otherwise.
            if (_exerciseTemplate.TrainingManagerExercise.SpawnPoints.Count == 0)
            {
                return 6;
            }

            int startCounter = 0;

            foreach (TrainingManager.TMSpawnPoint tmspawnPoint in _exerciseTemplate.TrainingManagerExercise.SpawnPoints)
            {
                if (tmspawnPoint.InitialSpawnPoint)
                {
                    startCounter += 1;
                    // Returns as soon as the second initial point is seen, before that point's
                    // name is checked. [A initial, B initial] gives 5 even if B's name is
                    // repeated.
                    if (startCounter > 1)
                    {
                        return 5; //there can't be more than 1 spawn points with initial spawn point property
                    }
                }
                // Unique rescans the whole list for every point, so a name shared by two points is
                // reported at the first of them.
                if (!Unique(tmspawnPoint.Name))
                {
                    return 8;
                }
            }

            // Reached only after every point has passed the loop, so a non-empty list with no
            // point marked initial gives 7.
            if (startCounter == 0)
            {
                return 7; //missing initial spawn point signalization
            }
            if (!IsScriptsCodeOK())
            {
                return 19; //error in code chunck
            }

            return 0;
        }
        /// <summary>
        /// Unique name property
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool Unique(string name)
        {
            int nameCounter = 0;
            foreach (TrainingManager.TMSpawnPoint tmspawnPoint in _exerciseTemplate.TrainingManagerExercise.SpawnPoints)
            {
                if (tmspawnPoint.Name.Equals(name))
                {
                    nameCounter += 1;
                }
            }

            // Exactly one match is required. A name that is absent also gives false.
            if (nameCounter != 1)
            {
                return false;
            }
            return true;
        }
        //OBJECT LIST TO CHECK DUPLICATED NAMES Y ALSO TO SAVE SCRIPTS
        List<GameObject> objectList = new List<GameObject>();

        private bool IsScriptsCodeOK()
        {
            foreach (GameObject item in objectList)
            {
                // Each registered object must have an ItemController on itself or on a child. The
                // first failing object ends the check.
                if (!item.GetComponentInChildren<ItemController>().IsScriptsCodeOK())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the name of the first registered object whose SpawnPointController reports
        /// script errors, or an empty string when all of them pass.
        /// </summary>
        public string FirstWrongItem()
        {
            foreach (GameObject item in objectList)
            {
                var spawnPointController = item.GetComponentInChildren<SpawnPointController>();
                if (!spawnPointController.IsScriptsCodeOK())
                {
                    return spawnPointController.SpawnPoint.Name;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Add a new object to alert for repeated names and to save scripts
        /// </summary>
        /// <param name="gameObject"></param>
        public void AddObject(GameObject gameObject)
        {
            // Not deduplicated. An object added twice is checked and saved twice, until it is
            // removed twice.
            objectList.Add(gameObject);
        }

        /// <summary>
        /// To remove an object for when the scripts save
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

        public void SaveScripts()
        {
            foreach (GameObject item in objectList)
            {
                // GetComponent looks only at the object itself, while the checks above also search
                // its children, so saving needs the ItemController on the registered object.
                ItemController itemController = item.GetComponent<ItemController>();
                itemController.SaveScripts();
            }
        }
    }
}
