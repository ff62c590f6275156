/*
 * Runs scripts through the MojoSharp virtual machine inside a Simulation and checks what each
 * built-in script class does to the services behind it: logging, infractions, environment, help
 * screens, input, locutions and objectives. Most tests use RunScript, which returns once the
 * script's last line has run or the machine has logged an error that stops it. Results are read
 * from the Logs and Errors lists that the Simulation fills from the engine log. Tests that need a
 * script to stay blocked use Run instead and step frames themselves.
 */
using System.IO;
using System.Linq;
using MojoSharp.Compilator;
using MojoSharp.Context;
using MojoSharp.IO;
using MojoSharp.Machine;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Infraction;
using TellaDor.Services.Locutions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TellaDor.Tests
{
    public class ScriptCommandsTests
    {
        [Fact]
        public void RunningAScript()
        {
            using var sim = new Simulation();
            using var folder = new ExerciseFolder();
            // The infraction is committed before the script runs, so the script's count of
            // "SpeedLimit" sees 1.
            sim.Resolve<IInfractionService>().CommitInfraction(new InfractionEventData(InfractionId.SpeedLimit, Category.Security));
            // The script is read from a file, and its trailing // comment must compile away
            // without changing the second log line.
            folder.Script("main.ms", "Logger.Log(\"start\");\nLogger.Log(Infractions.Count(\"SpeedLimit\")); // nested\n");

            // The machine comes from the container, like the one Simulation.Run builds. No end
            // marker is appended here, so the test waits for the second log line itself.
            var machine = sim.Container.Instantiate<VirtualMachine>();
            machine.Run(new Compiler().Compile(FileIO.ReadScript(folder.Path, "main.ms")));
            sim.RunUntil(() => sim.Logs.Count == 2);
            Assert.Equal(new[] { "start", "1" }, sim.Logs);

            // An unknown class or method ends its script with an error at that call, so neither
            // following "never" line is logged.
            sim.RunScript("Weather.Change(); Logger.Log(\"never\");");
            sim.RunScript("Logger.Shout(\"x\"); Logger.Log(\"never\");");
            Assert.DoesNotContain("never", sim.Logs);
            Assert.Contains(sim.Errors, e => e.Contains("unknown class 'Weather'"));
            Assert.Contains(sim.Errors, e => e.Contains("unknown method 'Logger.Shout'"));
        }

        [Fact]
        public void Environment()
        {
            using var sim = new Simulation();
            // The exercise parameters are set before Initialize. The bound service still starts
            // sunny with a north wind, while a freshly instantiated EnvironmentService reads RAINY
            // and the lower-case "east".
            sim.Resolve<IContextService>().OriginalExerciseParameters["WEATHER"] = "RAINY";
            sim.Resolve<IContextService>().OriginalExerciseParameters["WIND_DIRECTION"] = "east";
            var environment = sim.Resolve<IEnvironmentService>();
            var changes = 0;
            // The handler is attached before Initialize, so the expected 8 counts every
            // configuration event raised since then, not only the seven script calls.
            environment.OnEnvConfiguration += _ => changes++;
            sim.Initialize();
            Assert.Equal(EnvironmentParams.TWeather.SUNNY, environment.EnvironmentConfig.CurrentWeather);
            Assert.Equal(EnvironmentParams.TDirection.NORTH, environment.EnvironmentConfig.CurrentDirectionWind);

            var plain = sim.Container.Instantiate<EnvironmentService>();
            plain.Initialize();
            Assert.Equal(EnvironmentParams.TWeather.RAINY, plain.EnvironmentConfig.CurrentWeather);
            Assert.Equal(EnvironmentParams.TDirection.EAST, plain.EnvironmentConfig.CurrentDirectionWind);

            // Values match regardless of case ("rainy", "Night", "HIGH"). Each modifier call adds
            // to a list kept in call order.
            sim.RunScript("Environment.ChangeWeather(\"rainy\"); Environment.ChangeDayTime(\"Night\"); Environment.SetIntensity(\"HIGH\");" +
                          "Environment.ModifyAsphalt(\"oil\"); Environment.ModifyAmbient(\"fog\");" +
                          "Environment.ChangeWindDirection(\"west\"); Environment.ChangeWindIntensity(\"low\");");
            var config = environment.EnvironmentConfig;
            Assert.Equal(EnvironmentParams.TWeather.RAINY, config.CurrentWeather);
            Assert.Equal(EnvironmentParams.TDaytime.NIGHT, config.CurrentDaytime);
            Assert.Equal(EnvironmentParams.TIntensity.HIGH, config.CurrentIntensity);
            Assert.Equal(new[] { EnvironmentParams.TModifier.OIL, EnvironmentParams.TModifier.FOG }, config.CurrentModifiers);
            Assert.Equal(EnvironmentParams.TDirection.WEST, config.CurrentDirectionWind);
            Assert.Equal(EnvironmentParams.TIntensity.LOW, config.CurrentIntensityWind);
            Assert.Equal(8, changes);
        }

        [Fact]
        public void HelpScreens()
        {
            using var sim = new Simulation();
            // PlayVideo takes the file, then x, y, width and height. The video object's text shows
            // the file name, and its width is the 300 passed.
            sim.RunScript("HelpScreens.PlayVideo(\"intro.mp4\", 10, 20, 300, 200); HelpScreens.PlayGif(0, 0, 50, 50, \"turn\", 12, 3);" +
                          "HelpScreens.AddResult(\"Time\", \"02:10\"); HelpScreens.AddResult(\"Score\", \"8\"); HelpScreens.ShowResults(1, 2, 3, 4);" +
                          "HelpScreens.ShowHUDPedalPanel(); HelpScreens.HUDPedalPanelSetObjective(\"Speedometer\", 20, 40);" +
                          "HelpScreens.HUDPedalPanelSetObjective(\"Horn\", 1, 2);");
            var video = EngineLoop.Find("Video");
            Assert.Equal("intro.mp4", video.GetComponent<Text>().text);
            Assert.Equal(300f, ((RectTransform)video.transform).rect.width);
            Assert.Equal("turn", EngineLoop.Find("Gif").GetComponent<Text>().text);
            // Results are shown one per line as "name: value", in the order they were added.
            Assert.Equal("Time: 02:10\nScore: 8", EngineLoop.Find("Results").GetComponent<Text>().text);
            var gui = (GUIService)sim.Resolve<IGUIService>();
            // Showing the pedal panel puts exactly one pedal indication message on the GUI
            // service. A "Speedometer" objective from 20 to 40 becomes the single driver target,
            // with maximum 40. "Horn" is rejected with an error that names it.
            Assert.IsType<PedalIndicationMessageData>(Assert.Single(gui.ShownMessages));
            var targets = ((DriverTargetService)sim.Resolve<IDriverTargetService>()).Targets;
            Assert.Equal(40f, Assert.Single(targets).Value.Max);
            Assert.Contains(sim.Errors, e => e.Contains("'Horn'"));

            // HideResults clears the added results, so showing "Results" again brings back an
            // empty text. Hide then only deactivates it.
            sim.RunScript("HelpScreens.StopVideo(); HelpScreens.StopGif(); HelpScreens.HideResults(); HelpScreens.HideHUDPedalPanel();" +
                          "HelpScreens.Show(\"Results\", 0, 0, 10, 10);");
            Assert.False(video.activeSelf);
            Assert.False(EngineLoop.Find("Gif").activeSelf);
            Assert.Empty(gui.ShownMessages);
            Assert.Equal("", EngineLoop.Find("Results").GetComponent<Text>().text);
            sim.RunScript("HelpScreens.Hide(\"Results\");");
            Assert.False(EngineLoop.Find("Results").activeSelf);
        }

        [Fact]
        public void Infractions()
        {
            using var sim = new Simulation();
            var service = sim.Resolve<IInfractionService>();
            // Only ids passed to StartChecking are tracked. "Stalled" is committed but never
            // checked, so it reads False.
            sim.RunScript("Infractions.StartChecking(\"Collision\"); Infractions.StartChecking(\"SpeedLimit\");");
            service.CommitInfraction(new InfractionEventData(InfractionId.Collision, Category.Security));
            service.CommitInfraction(new InfractionEventData(InfractionId.Collision, Category.Security));
            service.CommitInfraction(new InfractionEventData(InfractionId.Stalled, Category.Efficiency));
            sim.RunScript("Logger.Log(Infractions.HasBeenCommitted(\"Collision\")); Logger.Log(Infractions.HasBeenCommitted(\"SpeedLimit\"));" +
                          "Logger.Log(Infractions.HasBeenCommitted(\"Stalled\")); Logger.Log(Infractions.Count(\"Collision\"));" +
                          "Infractions.StopChecking(\"Collision\"); Logger.Log(Infractions.HasBeenCommitted(\"Collision\"));" +
                          "Infractions.StartChecking(\"Speeding\");");
            // Collision reads True with a count of 2 while checked, and False once StopChecking
            // ends tracking. "Speeding" is not a known id and is reported as an error.
            Assert.Equal(new[] { "True", "False", "False", "2", "False" }, sim.Logs);
            Assert.Contains(sim.Errors, e => e.Contains("'Speeding'"));
        }

        [Fact]
        public void Input()
        {
            using var sim = new Simulation();
            // Run is used because WaitAction blocks the script. Twenty frames without the button
            // leave the log empty.
            sim.Run("Input.WaitAction(\"Continue\"); Logger.Log(\"continued\");");
            for (var i = 0; i < 20; i++)
                sim.Frame();
            Assert.Empty(sim.Logs);
            // After the button press, the script resumes within the frames RunUntil steps.
            UnityEngine.Input.PressButton("Continue");
            sim.RunUntil(() => sim.Logs.Count == 1);
            Assert.Equal(new[] { "continued" }, sim.Logs);
        }

        [Fact]
        public void Locution()
        {
            using var sim = new Simulation();
            using var folder = new ExerciseFolder();
            // Two silent clips: half a second, and thirty seconds, which outlasts the rest of the
            // test.
            Simulation.WriteWav(Path.Combine(folder.Path, "welcome.wav"), 0.5f);
            Simulation.WriteWav(Path.Combine(folder.Path, "long.wav"), 30f);
            var service = (GlobalLocutionService)sim.Resolve<IGlobalLocutionService>();
            service.LocutionsFolder = folder.Path;
            var gui = (GUIService)sim.Resolve<IGUIService>();
            var spoken = 0;
            service.OnSpeaked += () => spoken++;

            // With the wait flag set, Play holds the script while the clip plays. The indication
            // text shows the locution's text and then clears, and "after" is logged no sooner than
            // 0.5 s of game time later.
            sim.Run("Locution.Play(\"welcome\", true); Logger.Log(\"after\");");
            sim.RunUntil(() => gui.IndicationText != null);
            Assert.Equal("Bienvenido al ejercicio", gui.IndicationText);
            var started = Time.time;
            sim.RunUntil(() => sim.Logs.Count == 1);
            Assert.True(Time.time - started >= 0.5f);
            Assert.Null(gui.IndicationText);
            Assert.Equal(new[] { "after" }, sim.Logs);

            sim.RunScript("Locution.PlayOneShot(\"welcome\", true); Locution.PlayOneShot(\"welcome\", true); Locution.Play(\"\", true);" +
                          "Locution.Restart(); Locution.PlayOneShot(\"welcome\", true);");
            // Five calls, including an empty name and a Restart, raise the spoken event three
            // times in total.
            Assert.Equal(3, spoken);

            // The 30 s clip is played without waiting and stopped at once. The spoken count rises
            // to 4, and the game clock stays under 10 s from the first play.
            sim.RunScript("Locution.Play(\"long\", false); Locution.Stop();");
            Assert.Equal(4, spoken);
            Assert.True(Time.time - started < 10f);
        }

        [Fact]
        public void Logger()
        {
            using var sim = new Simulation();
            var gui = (GUIService)sim.Resolve<IGUIService>();
            // Log adds to the plain log list. ShowMessage looks up the key "welcome" and shows the
            // same text the locution of that name displays.
            sim.RunScript("Logger.Log(\"hello\"); Logger.ShowMessage(\"welcome\");");
            Assert.Equal(new[] { "hello" }, sim.Logs);
            Assert.Equal("Bienvenido al ejercicio", gui.IndicationText);
            sim.RunScript("Logger.HideMessage();");
            Assert.Null(gui.IndicationText);
        }

        [Fact]
        public void Objective()
        {
            using var sim = new Simulation();
            var objectives = sim.Resolve<Context>().Objectives;
            sim.RunScript("Objective.Increase(\"park\"); Objective.Increase(\"park\");");
            // Game time passes 65 s before the decrease, so the third change is stamped 01:05 or
            // slightly later, in minutes and seconds.
            sim.RunUntil(() => Time.time >= 65f);
            sim.RunScript("Objective.Decrease(\"park\");");
            Assert.Equal(1, objectives.GetScore("park"));
            // Each change records the score after it: 1 and 2 from the increases, then 1 from the
            // decrease.
            Assert.Equal(new[] { 1, 2, 1 }, objectives.Changes.Select(c => c.Score));
            Assert.Equal("00:00", objectives.Changes[0].Time);
            Assert.StartsWith("01:0", objectives.Changes[2].Time);
        }
    }
}
