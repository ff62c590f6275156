/*
 * Nests the plain data classes of an exercise, all with public mutable fields; the script lists
 * start empty rather than null, so scripts can be added to a new item at once, and ItemController
 * reads and writes each script at Folder joined with FileName.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// The items a training-manager exercise is made of.
    /// </summary>
    public class TrainingManager
    {
        /// <summary>
        /// A script file of the exercise folder, run as a method of its item.
        /// </summary>
        public class TMScript
        {
            /// <summary>
            /// FileName is a script's identity: ItemController keys edited code by it, and
            /// AddWithCheck skips a script whose FileName is already listed.
            /// </summary>
            public string FileName;
            public string Folder;
            public string MethodName;
        }

        public class TMAsset
        {
            /// <summary>
            /// TrainingManagerExercise finds items by this Id with a linear search that returns the
            /// first match, and removes every item carrying it.
            /// </summary>
            public int Id;
            public string Name;
            public string Prefab;
            public string Guid;
            public Vector3 Position;
            public Vector3 Angle;
            public Vector3 Size;
            public bool Enabled;
            public bool Vertical;
            public List<TMScript> Scripts = new List<TMScript>();
        }

        public class TMTrigger
        {
            public int Id;
            public string Name;
            public Vector3 Position;
            public Vector3 Angle;
            public Vector3 Size;
            public bool Enabled;
            public bool Visible;
            public int HaloType;
            public List<TMScript> Scripts = new List<TMScript>();
        }

        public class TMSpawnPoint
        {
            public int Id;
            public string Name;
            public Vector3 Position;
            public Vector3 Angle;
            public bool Enabled;
            /// <summary>
            /// GetInitialSpawnPoint returns the first spawn point with this flag set, or null when
            /// none has it.
            /// </summary>
            public bool InitialSpawnPoint;
            public List<TMScript> Scripts = new List<TMScript>();
        }

        public class TMGoal
        {
            public string Alias;
            public int Repetitions;
        }

        public class TMInfraction
        {
            public string Id;
            public int Points;

            public TMInfraction(string id, int points)
            {
                Id = id;
                Points = points;
            }
        }

        public class TMPallet
        {
            public int Id;
            public string Name;
            public Vector3 Position;
            public Vector3 Angle;
            public bool Enabled;
            public int Type;
            public float Weight;
            public int ShaderType;
            public bool Physics;
        }
    }
}
