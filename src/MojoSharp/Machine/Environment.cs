/*
 * Lets scripts change the simulated environment. Each method pops one string argument from the
 * script stack, uppercases it and parses it into one of the EnvironmentParams enums. It then hands
 * the matching IEnvironmentService call to MainThread.Execute. Parsing happens on the calling
 * thread before the hand-off, so the lambda captures only the parsed enum value. Weather, day
 * time, asphalt modifiers and ambient modifiers all end in SetModifier, told apart only by the
 * enum type passed. Weather intensity and the two wind settings use their own service calls.
 */
using MojoSharp.Context;
using TellaDor.Services.EnvironmentService;
using Zenject;

namespace MojoSharp.Machine
{
    public class Environment : Class
    {
        // FIELDS & PROPERTIES -------------------------------------------------

        [Inject] private IEnvironmentService environment;

        // CONSTRUCTION --------------------------------------------------------

        public Environment(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread)
            : base(vm, stack, context, mainThread)
        {
        }

        // OPERATIONS ----------------------------------------------------------

        [ClassMethod(
            "void",
           "string selectedWeather",
           "Set the selected weather. Values: SUNNY - CLOUDY - RAINY - ICY - HAIL - SNOW")]
        public void ChangeWeather()
        {
            // ToUpperInvariant lets a script write 'Sunny' and still reach the parser as 'SUNNY',
            // the form listed in the attribute. The culture-invariant form keeps letters such as
            // 'i' from changing under a Turkish locale.
            var modifierToChangeWith = EnumUtils.ParseValue<EnvironmentParams.TWeather>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() =>
           {
               // TWeather is the argument type here, so this is the weather form of SetModifier
               // rather than the day-time or asphalt one.
               environment.SetModifier(modifierToChangeWith);
           });
        }

        [ClassMethod(
               "void",
              "string selectedDayTime",
              "Set the selected day time. Values: DAY - DUSK - NIGHT - DAWN .")]
        public void ChangeDayTime()
        {
            var modifierToChangeWith = EnumUtils.ParseValue<EnvironmentParams.TDaytime>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() =>
            {
                environment.SetModifier(modifierToChangeWith);
            });
        }

        [ClassMethod(
               "void",
              "string selectedIntensity",
              "Set the selected weather intensity. Values: NONE - LOW - MODERATE - HIGH")]
        public void SetIntensity()
        {
            // ChangeWindIntensity parses the same TIntensity values, but this method passes them
            // to SetIntensity, which sets the weather intensity rather than the wind.
            var intensity = EnumUtils.ParseValue<EnvironmentParams.TIntensity>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() =>
           {
               environment.SetIntensity(intensity);
           });
        }

        [ClassMethod(
               "void",
              "string modifier",
              "Set the selected asphalt modifier. Values: AQUAPLANING - OIL - DEGRADEDASPHALT - ICYADHERENCE")]
        public void ModifyAsphalt()
        {
            var modifierToAdd = EnumUtils.ParseValue<EnvironmentParams.TModifier>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() =>
           {
               environment.SetModifier(modifierToAdd);
           });
        }

        [ClassMethod(
                "void",
              "string modifier",
              "Set the selected asphalt modifier. Values: FOG")]
        public void ModifyAmbient()
        {
            // Parsed into the same TModifier enum as ModifyAsphalt and passed to the same
            // SetModifier call. Either method therefore accepts any TModifier name, and the two
            // differ only in the values their attributes list.
            var modifierToAdd = EnumUtils.ParseValue<EnvironmentParams.TModifier>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() =>
           {
               environment.SetModifier(modifierToAdd);
           });
        }

        [ClassMethod(
               "void",
              "string direction",
              "Set the selected wind direction. Values: NORTH, SOUTH, EAST, WEST")]
        public void ChangeWindDirection()
        {
            var direction = EnumUtils.ParseValue<EnvironmentParams.TDirection>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() =>
           {
               environment.SetWindDirection(direction);
           });
        }

        [ClassMethod(
               "void",
              "string intensity",
              "Set the selected wind intensity. Values:  NONE - LOW - MODERATE - HIGH")]
        public void ChangeWindIntensity()
        {
            var intensity = EnumUtils.ParseValue<EnvironmentParams.TIntensity>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() =>
           {
               environment.SetWindIntensity(intensity);
           });
        }
    }
}
