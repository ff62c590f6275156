/*
 * Tests the editor managers, each of which edits one list of a shared ExerciseTemplate: assets,
 * goals, infractions, pallets, runtime and user-vehicle scripts, spawn points and triggers. Every
 * test calls Init with the template first, then adds, replaces and deletes items and checks the
 * integer Validate returns, which is 0 for a valid list. Managers that track scene objects also
 * take GameObjects through AddObject, and their script checks then count toward Validate and
 * FirstWrongItem.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using TellaDor.Configuration;
using TellaDor.Services.TrainingManager;
using UnityEngine;
using Xunit;

namespace TellaDor.Tests
{
    public class EditorManagersTests
    {
        /// <summary>
        /// Compiles cleanly; the trailing line comment must be ignored.
        /// </summary>
        private const string GoodCode = "Logger.Log(\"hello\"); // greets\n";
        /// <summary>
        /// Lacks the closing parenthesis and semicolon, so it fails to compile.
        /// </summary>
        private const string BadCode = "Logger.Log(\"hello\"";

        /// <summary>
        /// xUnit builds a new instance of the class for each test, so each test starts from an
        /// empty template.
        /// </summary>
        private readonly ExerciseTemplate _template = new ExerciseTemplate();

        /// <summary>
        /// Puts the controller on a child of the returned root, so the manager must find it below
        /// the object passed to AddObject. setItem links the controller to its item before the
        /// object is handed over.
        /// </summary>
        private static GameObject ItemObject<T>(System.Action<T> setItem) where T : ItemController
        {
            var root = new GameObject("item");
            var child = new GameObject("controller", typeof(T));
            child.transform.SetParent(root.transform);
            setItem(child.GetComponent<T>());
            return root;
        }

        [Fact]
        public void Assets()
        {
            using var folder = new ExerciseFolder();
            var manager = new TrainingManagerEditorAssetsManager();
            manager.Init(_template);

            // Names are the prefab plus a running index, so two "Cone" assets become Cone_0 and
            // Cone_1, and the returned id looks the asset up again.
            var first = manager.AddOrModify("Cone", "guid-1", new Vector3(1, 2, 3), Vector3.zero, Vector3.one, true);
            var second = manager.AddOrModify("Cone", "guid-2", Vector3.zero, Vector3.zero, Vector3.one, false);
            Assert.Equal("Cone_0", manager.GetItem(first).Name);
            Assert.Equal("Cone_1", manager.GetItem(second).Name);
            Assert.Equal("Cone", manager.GetItem(second).Prefab);
            Assert.Equal(new Vector3(1, 2, 3), manager.GetItem(first).Position);

            // An item whose Id matches an existing one replaces that stored object (Assert.Same)
            // rather than being added, so the count stays at 2.
            var modified = new TrainingManager.TMAsset { Id = first, Name = "Cone_0", Prefab = "Cone", Enabled = false };
            manager.AddOrModify(modified);
            Assert.Same(modified, manager.GetItem(first));
            Assert.Equal(2, _template.TrainingManagerExercise.Assets.Count);
            Assert.Equal(0, manager.Validate());

            // The broken script counts once the asset's scene object is registered: Validate goes
            // from 0 to 21 and FirstWrongItem names Cone_1.
            var asset = manager.GetItem(second);
            asset.Scripts.Add(folder.Script("bad.ms", BadCode));
            manager.AddObject(ItemObject<AssetController>(c => c.Asset = asset));
            Assert.Equal(21, manager.Validate());
            Assert.Equal("Cone_1", manager.FirstWrongItem());

            // Giving the first asset the second's name makes the expected result 10, even with the
            // broken script still attached.
            manager.GetItem(first).Name = "Cone_1";
            Assert.Equal(10, manager.Validate());

            // With the first asset deleted and the object list cleared, the broken script on the
            // remaining asset no longer counts, so Validate is back to 0.
            manager.DeleteItem(first);
            Assert.Null(manager.GetItem(first));
            manager.ClearObjectList();
            Assert.Equal(0, manager.Validate());
        }

        [Fact]
        public void Goals()
        {
            var manager = new TrainingManagerEditorGoalsManager();
            manager.Init(_template);

            // Goals are keyed by alias. The list overload adds "stop" next to "park" without
            // touching park's repetitions.
            manager.AddOrModify("park", 2);
            manager.AddOrModify(new List<TrainingManager.TMGoal> { new TrainingManager.TMGoal { Alias = "stop", Repetitions = 1 } });
            Assert.Equal(2, manager.GetItem("park").Repetitions);
            Assert.Equal(0, manager.Validate());

            // Calling AddOrModify again for the existing alias "stop" makes Validate return 11.
            // Deleting that alias brings it back to 0.
            manager.AddOrModify("stop", 3);
            Assert.Equal(11, manager.Validate());

            manager.DeleteItem("stop");
            Assert.Null(manager.GetItem("stop"));
            Assert.Equal(0, manager.Validate());
        }

        [Fact]
        public void Infractions()
        {
            var manager = new TrainingManagerEditorInfractionsManager();
            manager.Init(_template);

            manager.AddOrModify("SpeedLimit", 5);
            Assert.Equal(5, manager.GetItem("SpeedLimit").Points);
            Assert.Equal(0, manager.Validate());
            // Adding SpeedLimit a second time through the object overload makes Validate return
            // 12.
            manager.AddOrModify(new TrainingManager.TMInfraction("SpeedLimit", 3));
            Assert.Equal(12, manager.Validate());
            manager.DeleteItem("SpeedLimit");
            Assert.Null(manager.GetItem("SpeedLimit"));

            // The default configuration yields four infractions keyed by code with their display
            // text. A product, country and language with no data yield an empty dictionary.
            manager.RequestInfractions(ConfigurationFromFile.Load(ConfigurationFromFile.DefaultPath));
            Assert.True(manager.InfractionsLoaded);
            Assert.Equal(4, manager.GetInfractions().Count);
            Assert.Equal("Exceso de velocidad", manager.GetInfractions()["SpeedLimit"]);

            manager.RequestInfractions(new ConfigurationFromFile { TMBaseProduct = "TRUCK", Country = "ES", Language = "fr" });
            Assert.Empty(manager.GetInfractions());
        }

        [Fact]
        public void InfractionsWithoutReplyKeepTheEarlierList()
        {
            var manager = new TrainingManagerEditorInfractionsManager();
            manager.Init(_template);
            manager.RequestInfractions(ConfigurationFromFile.Load(ConfigurationFromFile.DefaultPath));

            // ProductModelFromFile.Folder is static, so it is restored in finally, along with
            // deleting the temporary folder, even if the request throws. That keeps later tests
            // reading the real product files.
            var original = ProductModelFromFile.Folder;
            var folder = Path.Combine(Path.GetTempPath(), "products_" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The file name matches the requested product and country, so the request finds a
            // product model, but one with no infractions.
            File.WriteAllText(Path.Combine(folder, "UNKNOWN_ES.xml"), XMLUtils.ConvertToString(new ProductModelFromFile()));
            try
            {
                ProductModelFromFile.Folder = folder;
                manager.RequestInfractions(new ConfigurationFromFile { TMBaseProduct = "UNKNOWN", Country = "ES", Language = "es" });
            }
            finally
            {
                ProductModelFromFile.Folder = original;
                Directory.Delete(folder, true);
            }
            // An empty reply leaves the four infractions from the earlier request in place.
            Assert.True(manager.InfractionsLoaded);
            Assert.Equal(4, manager.GetInfractions().Count);
        }

        [Fact]
        public void Pallets()
        {
            var manager = new TrainingManagerEditorPalletsManager();
            manager.Init(_template);

            // A pallet added with only prefab, position and rotation defaults to enabled, with
            // physics, type 0 and weight 0.
            var id = manager.AddOrModify("Pallet", Vector3.one, Vector3.zero);
            var pallet = manager.GetItem(id);
            Assert.Equal("Pallet_0", pallet.Name);
            Assert.True(pallet.Enabled && pallet.Physics);
            Assert.Equal(0, pallet.Type);
            Assert.Equal(0f, pallet.Weight);

            var other = manager.AddOrModify("Pallet", Vector3.zero, Vector3.zero, false, 2, 40f, 1, false);
            Assert.Equal("Pallet_1", manager.GetItem(other).Name);
            // Unique is true only when exactly one pallet has the name. Pallet_1 exists once, so
            // it is true. Pallet_2 exists zero times, and after the rename Pallet_1 exists twice,
            // so both are false.
            Assert.True(manager.Unique("Pallet_1"));
            Assert.False(manager.Unique("Pallet_2"));

            manager.AddOrModify(new TrainingManager.TMPallet { Id = id, Name = "Pallet_1", Weight = 10f });
            Assert.Equal(10f, manager.GetItem(id).Weight);
            Assert.False(manager.Unique("Pallet_1"));

            // Deleting the other pallet leaves one Pallet_1, so Unique turns true again.
            manager.DeleteItem(other);
            Assert.Null(manager.GetItem(other));
            Assert.True(manager.Unique("Pallet_1"));
        }

        [Fact]
        public void RuntimeAndUserVehicleScripts()
        {
            using var folder = new ExerciseFolder();
            var runtime = new TrainingManagerEditorRuntimeScriptsManager();
            var vehicle = new TrainingManagerEditorUserVehicleScriptsManager();
            runtime.Init(_template);
            vehicle.Init(_template);

            // AddOrModify returns the script's file name. Adding main.ms again replaces the entry
            // rather than duplicating it.
            Assert.Equal("main.ms", runtime.AddOrModify(folder.Script("main.ms", GoodCode)));
            runtime.AddOrModify(folder.Script("main.ms", GoodCode));
            vehicle.AddOrModify(folder.Script("vehicle.ms", GoodCode));
            // Both managers share the template but keep separate lists, so each holds one script.
            Assert.Single(runtime.GetItems());
            Assert.Single(vehicle.GetItems());
            Assert.Equal(0, runtime.Validate());
            Assert.Equal(0, vehicle.Validate());

            runtime.AddOrModify(folder.Script("broken.ms", BadCode));
            vehicle.AddOrModify(folder.Script("broken.ms", BadCode));
            // The same broken file gives a different result per manager: 17 for runtime scripts
            // and 18 for user-vehicle scripts.
            Assert.Equal(17, runtime.Validate());
            Assert.Equal(18, vehicle.Validate());
        }

        [Fact]
        public void SpawnPoints()
        {
            using var folder = new ExerciseFolder();
            var manager = new TrainingManagerEditorSpawnPointsManager();
            manager.Init(_template);
            // An empty spawn-point list is itself invalid, so Validate returns 6.
            Assert.Equal(6, manager.Validate());

            var first = manager.AddOrModify("Start", Vector3.zero, Vector3.zero, Vector3.one, true);
            var second = manager.AddOrModify("Start", Vector3.one, Vector3.zero, Vector3.one, true);
            // Only the first spawn point added is flagged as initial.
            Assert.True(manager.GetItem(first).InitialSpawnPoint);
            Assert.False(manager.GetItem(second).InitialSpawnPoint);
            Assert.Equal(0, manager.Validate());

            // Moves the last point, second, to index 0 of the template list, gives it the new
            // angle and marks it initial. Validate then returns 5.
            manager.SwapLastToFirstAndSetAsInitial(new Vector3(0, 90, 0));
            Assert.Same(manager.GetItem(second), _template.TrainingManagerExercise.SpawnPoints[0]);
            Assert.Equal(new Vector3(0, 90, 0), manager.GetItem(second).Angle);
            Assert.Equal(5, manager.Validate());

            // From the state after the swap, clearing first's initial flag and renaming it to
            // Start_1 gives 8. Restoring the name and clearing second's flag gives 7.
            manager.GetItem(first).InitialSpawnPoint = false;
            manager.GetItem(first).Name = "Start_1";
            Assert.Equal(8, manager.Validate());

            manager.GetItem(first).Name = "Start_0";
            manager.GetItem(second).InitialSpawnPoint = false;
            Assert.Equal(7, manager.Validate());

            // With second initial again and a broken script on first's registered object, Validate
            // returns 19 and FirstWrongItem names Start_0.
            manager.GetItem(second).InitialSpawnPoint = true;
            var point = manager.GetItem(first);
            point.Scripts.Add(folder.Script("bad.ms", BadCode));
            manager.AddObject(ItemObject<SpawnPointController>(c => c.SpawnPoint = point));
            Assert.Equal(19, manager.Validate());
            Assert.Equal("Start_0", manager.FirstWrongItem());
        }

        [Fact]
        public void Triggers()
        {
            using var folder = new ExerciseFolder();
            var manager = new TrainingManagerEditorTriggersManager();
            manager.Init(_template);

            var id = manager.AddOrModify("Zone", Vector3.zero, Vector3.zero, new Vector3(4, 2, 10), true, false);
            var other = manager.AddOrModify("Zone", Vector3.one, Vector3.zero, Vector3.one, true, true);
            Assert.Equal("Zone_0", manager.GetItem(id).Name);
            Assert.Equal("Zone_1", manager.GetItem(other).Name);
            Assert.Equal(0, manager.Validate());

            // Replacing Zone_1 with an item of the same Id named Zone_0 gives 9. Deleting it
            // returns Validate to 0.
            manager.AddOrModify(new TrainingManager.TMTrigger { Id = other, Name = "Zone_0" });
            Assert.Equal(9, manager.Validate());
            manager.DeleteItem(other);
            Assert.Null(manager.GetItem(other));
            Assert.Equal(0, manager.Validate());

            var trigger = manager.GetItem(id);
            var script = folder.Script("enter.ms", GoodCode, "OnEnter");
            trigger.Scripts.Add(script);
            // The TriggerController is registered directly rather than as a child, and it holds
            // the trigger's script code.
            var controller = new GameObject("trigger", typeof(TriggerController)).GetComponent<TriggerController>();
            controller.Trigger = trigger;
            manager.AddObject(controller.gameObject);
            Assert.Equal(0, manager.Validate());

            // Validation uses the code held by the controller, not the file. The file still holds
            // GoodCode, yet Validate returns 20.
            controller.SetScriptCode(script, BadCode);
            Assert.Equal(20, manager.Validate());
            Assert.Equal("Zone_0", manager.FirstWrongItem());

            controller.SetScriptCode(script, "Locution.Play(\"hello\", true);");
            // SaveScripts writes the controller's code back to the script's file, and the valid
            // code then validates to 0.
            manager.SaveScripts();
            Assert.Equal("Locution.Play(\"hello\", true);", File.ReadAllText(Path.Combine(folder.Path, "enter.ms")));
            Assert.Equal(0, manager.Validate());
        }
    }
}
