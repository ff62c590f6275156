/*
 * Plays spoken locutions with a matching on-screen message and can block the script until speech
 * ends. PlayLocution stops any current locution, hands the new one to MainThread and subscribes
 * OnSpeaked. OnSpeaked hides the message, unsubscribes itself and sets played for a waiting
 * caller. PlayOneShot records ids in Context.Locutions so each plays once until Restart clears
 * them.
 */
using MojoSharp.Context;
using MojoSharp.Utils;
using TellaDor.Services;
using TellaDor.Services.Locutions;
using Zenject;

namespace MojoSharp.Machine
{
    public class Locution : Class
    {
        // FIELDS & PROPERTIES -------------------------------------------------

        [Inject] private IGlobalLocutionService locutionService;
        [Inject] private IGUIService      guiService;

        private bool played;

        // CONSTRUCTION --------------------------------------------------------

        public Locution(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread)
            : base(vm, stack, context, mainThread)
        {
        }

        // OPERATIONS ----------------------------------------------------------

        [ClassMethod(
            "void",
            "string locutionToPlay, bool wait",
            "Play the selected locution. If there's any locution playing, it will stop. ‘wait’ is used to stop script execution until locution is played")]
        public void Play()
        {
            bool wait = Stack.PopBoolean();
            string id = Stack.PopString();
            
            PlayLocution(id, wait);
        }

        [ClassMethod(
            "void",
            "string locutionToPlay, bool wait",
            "Play the selected locution just once. To play it again you have to do a Locution.Restart(). If there's any locution playing, it will stop.")]
        public void PlayOneShot()
        {
            var wait = Stack.PopBoolean();
            var id = Stack.PopString();

            if (Context.Locutions.AlreadyPlayed(id))
            {
                return;
            }

            // Marked before PlayLocution runs, so the id counts as played even when wait is false
            // and speech is still going.
            Context.Locutions.SetPlayed(id);
            
            PlayLocution(id, wait);
        }

        [ClassMethod(
               "void",
               "",
               "Allow to play again any locution")]
        public void Restart()
        {
            Context.Locutions.Clear();
        }

        [ClassMethod(
            "void",
            "",
            "Stop the locution being played, if any")]
        public void Stop()
        {
            MainThread.Execute(()=> locutionService.Stop());
        }

        void PlayLocution(string id, bool wait)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }

            MainThread.Execute(() => locutionService.Stop());
            // The short pause comes after the stop is handed to the main thread and before the new
            // locution is handed off.
            ThreadUtils.Sleep(0.1F);

            // Reset before the new locution starts, so the wait below ends only on this locution's
            // OnSpeaked.
            played = false;

            MainThread.Execute(() => PlayAndShowMessage(id));

            locutionService.OnSpeaked += OnSpeaked;

            // With wait false the method returns at once, but OnSpeaked stays subscribed and still
            // hides the message when speech ends.
            if (!wait)
            {
                return;
            }

            ThreadUtils.WaitUntilTrue(ref played, DeltaTime);
        }

        void PlayAndShowMessage(string id)
        {
            guiService.ShowMessage(id);
            locutionService.Speak(id);
        }

        void OnSpeaked()
        {
            MainThread.Execute(() => guiService.HideMessage());

            locutionService.OnSpeaked -= OnSpeaked;
            
            played = true;
        }
    }
}
