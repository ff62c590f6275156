/*
 * Holds an exercise's items in public lists, with lookups that scan the list: a Get returns the
 * first item whose id or alias matches, or null, an Add appends without any duplicate check, and a
 * Remove deletes every matching item. So after two adds with Id 4, GetAsset(4) returns the first
 * one and RemoveAsset(4) removes both.
 */
using System.Collections.Generic;
using System.Linq;
using RouteCreator;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// The items of a training-manager exercise, with their lookups by id.
    /// </summary>
    public class TrainingManagerExercise
    {
        public List<TrainingManager.TMAsset> Assets = new List<TrainingManager.TMAsset>();
        public List<TrainingManager.TMTrigger> Triggers = new List<TrainingManager.TMTrigger>();
        public List<TrainingManager.TMSpawnPoint> SpawnPoints = new List<TrainingManager.TMSpawnPoint>();
        public List<TrainingManager.TMGoal> Goals = new List<TrainingManager.TMGoal>();
        public List<TrainingManager.TMInfraction> Infractions = new List<TrainingManager.TMInfraction>();
        public List<TrainingManager.TMPallet> Pallets = new List<TrainingManager.TMPallet>();
        /// <summary>
        /// TrainingManagerSceneService compiles and runs these at start and on Reboot, reading each
        /// by FileName from the exercise folder.
        /// </summary>
        public List<TrainingManager.TMScript> RuntimeScripts = new List<TrainingManager.TMScript>();
        public List<TrainingManager.TMScript> UserVehicleScripts = new List<TrainingManager.TMScript>();
        public List<FreeRouteData> FreeRoutes = new List<FreeRouteData>();
        public List<CircuitLineController> CircuitLines = new List<CircuitLineController>();

        public TrainingManager.TMAsset GetAsset(int id) => Assets.FirstOrDefault(a => a.Id == id);
        public void AddAsset(TrainingManager.TMAsset asset) => Assets.Add(asset);
        /// <summary>
        /// IndexOf finds old by reference, since the item classes keep default equality, and the
        /// replacement takes old's position; if old is not in the list, IndexOf gives -1 and the
        /// indexer throws ArgumentOutOfRangeException.
        /// </summary>
        public void ModifyAsset(TrainingManager.TMAsset asset, TrainingManager.TMAsset old) => Assets[Assets.IndexOf(old)] = asset;
        public void RemoveAsset(int id) => Assets.RemoveAll(a => a.Id == id);

        public TrainingManager.TMTrigger GetTrigger(int id) => Triggers.FirstOrDefault(t => t.Id == id);
        public void AddTrigger(TrainingManager.TMTrigger trigger) => Triggers.Add(trigger);
        public void ModifyTrigger(TrainingManager.TMTrigger trigger, TrainingManager.TMTrigger old) => Triggers[Triggers.IndexOf(old)] = trigger;
        public void RemoveTrigger(int id) => Triggers.RemoveAll(t => t.Id == id);

        public TrainingManager.TMSpawnPoint GetSpawnPoint(int id) => SpawnPoints.FirstOrDefault(s => s.Id == id);
        public void AddSpawnPoint(TrainingManager.TMSpawnPoint spawnPoint) => SpawnPoints.Add(spawnPoint);
        public void ModifySpawnPoint(TrainingManager.TMSpawnPoint spawnPoint, TrainingManager.TMSpawnPoint old) => SpawnPoints[SpawnPoints.IndexOf(old)] = spawnPoint;
        public void RemoveSpawnPoint(int id) => SpawnPoints.RemoveAll(s => s.Id == id);
        /// <summary>
        /// Picks by list order when several spawn points have InitialSpawnPoint set.
        /// </summary>
        public TrainingManager.TMSpawnPoint GetInitialSpawnPoint() => SpawnPoints.FirstOrDefault(s => s.InitialSpawnPoint);

        public TrainingManager.TMPallet GetPallet(int id) => Pallets.FirstOrDefault(p => p.Id == id);
        public void AddPallet(TrainingManager.TMPallet pallet) => Pallets.Add(pallet);
        public void ModifyPallet(TrainingManager.TMPallet pallet, TrainingManager.TMPallet old) => Pallets[Pallets.IndexOf(old)] = pallet;
        public void RemovePallet(int id) => Pallets.RemoveAll(p => p.Id == id);

        /// <summary>
        /// Goals are matched by Alias with ordinal string comparison, so "A" and "a" are different
        /// goals.
        /// </summary>
        public TrainingManager.TMGoal GetGoal(string alias) => Goals.FirstOrDefault(g => g.Alias == alias);
        public void AddGoal(TrainingManager.TMGoal goal) => Goals.Add(goal);
        /// <summary>
        /// Appends the goals in their given order, keeping any already listed with the same alias.
        /// </summary>
        public void AddGoals(List<TrainingManager.TMGoal> goals) => Goals.AddRange(goals);
        public void RemoveGoal(string alias) => Goals.RemoveAll(g => g.Alias == alias);

        public TrainingManager.TMInfraction GetInfraction(string id) => Infractions.FirstOrDefault(i => i.Id == id);
        public void AddInfraction(TrainingManager.TMInfraction infraction) => Infractions.Add(infraction);
        /// <summary>
        /// Points can be changed in place on the object GetInfraction returns, since it is a public
        /// field.
        /// </summary>
        public void RemoveInfraction(string id) => Infractions.RemoveAll(i => i.Id == id);
    }
}
