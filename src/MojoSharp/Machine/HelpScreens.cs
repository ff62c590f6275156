/*
 * Gives scripts control of special screens, the results window and the HUD pedal panel. Each
 * command pops its arguments from the script stack in reverse of its declared order. Every call to
 * ISpecialScreenService, IGUIService or IDriverTargetService is made through MainThread.Execute.
 * The rows field carries state between calls: AddResult appends to it, ShowResults hands it to the
 * results screen, and HideResults empties it.
 */
using System;
using MojoSharp.Context;
using TellaDor.HUD;
using TellaDor.Services;
using Zenject;
using DriverTargetType = TellaDor.Services.DriverTargetService.TargetKey;

namespace MojoSharp.Machine
{
    public class HelpScreens : Class
    {
        // FIELDS & PROPERTIES -------------------------------------------------

        [Inject] private ISpecialScreenService specialScreen;
        [Inject] private IDriverTargetService driverTargetService;
        [Inject] private IGUIService guiService;

        /// <summary>
        /// Created once in the constructor and reused for the life of this object; only HideResults
        /// empties it.
        /// </summary>
        private ResultsRows rows;

        // CONSTRUCTION --------------------------------------------------------

        public HelpScreens(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread)
            : base(vm, stack, context, mainThread)
        {
            rows = new ResultsRows();
        }

        // OPERATIONS ----------------------------------------------------------

        [ClassMethod(
            "void",
            "string name, number xPos, number yPos, number width, number height",
            "Play selected video in a window with the indicated size and position.")]
        public void PlayVideo()
        {
            // Height is on top because it was the last argument declared; name, the first, comes
            // off last.
            var height = Stack.PopNumber();
            var width = Stack.PopNumber();
            var yPos = Stack.PopNumber();
            var xPos = Stack.PopNumber();
            var name = Stack.PopString();
            
            MainThread.Execute(() =>
            {
                // The video call passes a name but no frame rate or duration, unlike the Gif call
                // in PlayGif.
                specialScreen.ShowScreen(SpecialScreenID.Video, xPos, yPos, width, height, name);
            });
        }

        [ClassMethod(
            "void",
            "",
            "Hide video window if any.")]
        public void StopVideo()
        {
            MainThread.Execute(() =>
            {
                specialScreen.HideScreen(SpecialScreenID.Video);
            });
        }

        [ClassMethod(
            "HideMethod",
            "number xPos, number yPos, number width, number height, string name, int framesPerSecond, int seconds",
            "Play the exercise's gif.")]
        public void PlayGif()
        {
            // Pop order mirrors the declared list in reverse: seconds first, then frames per
            // second, then the name, and the window rectangle last.
            var seconds = Stack.PopNumber();
            var framesPerSecond = Stack.PopNumber();
            var name = Stack.PopString();
            var height = Stack.PopNumber();
            var width = Stack.PopNumber();
            var yPos = Stack.PopNumber();
            var xPos = Stack.PopNumber();

            MainThread.Execute(() =>
            {
                specialScreen.ShowScreen(SpecialScreenID.Gif, xPos, yPos, width, height, name, framesPerSecond, seconds);
            });
        }

        [ClassMethod(
            "HideMethod",
            "",
            "Hide the Gif")]
        public void StopGif()
        {
            MainThread.Execute(() =>
            {
                specialScreen.HideScreen(SpecialScreenID.Gif);
            });
        }

        [ClassMethod(
            "void",
            "string screen, number xPos, number yPos, number width, number height",
            "Shows the selected screen")]
        public void Show()
        {
            var height = Stack.PopNumber();
            var width = Stack.PopNumber();
            var yPos = Stack.PopNumber();
            var xPos = Stack.PopNumber();
            // The screen name goes to EnumUtils.ParseValue as written, without the uppercasing the
            // Environment commands apply, so it must match a SpecialScreenID name in whatever form
            // that parser accepts.
            var screen = EnumUtils.ParseValue<SpecialScreenID>(Stack.PopString());

            MainThread.Execute(() =>
            {
                // No name or extra data is passed, so Show suits screens that need only a position
                // and size.
                specialScreen.ShowScreen(screen, xPos, yPos, width, height);
            });
        }

        [ClassMethod(
            "void",
            "string screen",
            "Hide the selected screen")]
        public void Hide()
        {
            var screen = EnumUtils.ParseValue<SpecialScreenID>(Stack.PopString());

            MainThread.Execute(() =>
            {
                specialScreen.HideScreen(screen);
            });
        }
        
        
        [ClassMethod(
            "void",
            "string row name, string value",
            "Add a row to the results window.")]
        public void AddResult()
        {
            var value = Stack.PopString();
            var name = Stack.PopString();
            // Only the local rows object is touched, so no main-thread hand-off is needed. Rows
            // collect here until ShowResults is called.
            rows.AddRow(name, value);
        }
        
        [ClassMethod(
            "void",
            "number xPos, number yPos, number width, number height",
            "Show the results window")]
        public void ShowResults()
        {            
            var height = Stack.PopNumber();
            var width = Stack.PopNumber();
            var yPos = Stack.PopNumber();
            var xPos = Stack.PopNumber();

            // The same rows instance is handed over each time, holding every row added since the
            // last HideResults.
            MainThread.Execute(() => specialScreen.ShowScreen(SpecialScreenID.Results, xPos, yPos, width, height, rows));
        }

        [ClassMethod(
            "void",
            "",
            "Hide the results window")]
        public void HideResults()
        {            
            // Cleared on the calling thread before the hide is handed off, so the next AddResult
            // starts a fresh list.
            rows.Clear();
            MainThread.Execute(() => specialScreen.HideScreen(SpecialScreenID.Results));
        }

        // HUD PEDAL PANEL
        [ClassMethod("void", "", "Show the HUD Pedal Panel")]
        public void ShowHUDPedalPanel()
        {
            // Show and hide each build a new PedalIndicationMessageData with no fields set.
            MainThread.Execute(() => guiService.ShowMessage(new PedalIndicationMessageData()));
        }

        [ClassMethod("void", "", "Hide the HUD Pedal Panel")]
        public void HideHUDPedalPanel()
        {
            MainThread.Execute(() => guiService.HideMessage(new PedalIndicationMessageData()));
        }
        
        [ClassMethod("void", "string element, number min, number max",
            "Set goal area in the desired element of the HUD Pedal Panel. Possible values: Accelerator, Clutch, Brake, Speedometer, Tachometer.")]
        public void HUDPedalPanelSetObjective()
        {
            var max = Stack.PopNumber();
            var min = Stack.PopNumber();

            var elementName = Stack.PopString();

            // Enum.TryParse without the ignoreCase argument is case-sensitive. 'Brake' parses, but
            // 'brake' only logs an error and no target is set.
            if (Enum.TryParse<DriverTargetType>(elementName, out var targetKey))
            {
                // The popped min and max go into one RangeTargetValue(min, max); for example, 10
                // and 30 for Speedometer set that key's range to 10 through 30.
                MainThread.Execute(() => driverTargetService.SetTarget(targetKey, new RangeTargetValue(min, max)));
            }
            else
            {
                UnityEngine.Debug.LogError($"Could not convert '{elementName}' into a HUDPedalPanel component");
            }
        }

    }

}
