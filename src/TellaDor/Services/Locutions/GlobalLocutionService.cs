/*
 * Plays one WAV locution at a time on a lazily added AudioSource: Speak cancels any running
 * playback coroutine and starts a new load-and-play one, and both the natural end and Stop finish
 * through EndLocution, which clears the speaking flag and raises OnSpeaked.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace TellaDor.Services.Locutions
{
    /// <summary>
    /// Plays a locution's audio, LocutionsFolder/{id}.wav, and raises OnSpeaked when it ends, is
    /// stopped or cannot be loaded.
    /// </summary>
    public class GlobalLocutionService : MonoBehaviour, IGlobalLocutionService
    {
        public string LocutionsFolder = Path.Combine(AppContext.BaseDirectory, "Settings", "Locutions");

        private AudioSource _audioSource;
        private bool _speaking;

        public event Action OnSpeaked;

        public void Speak(string locutionId)
        {
            // A locution cut off by a new Speak never raises OnSpeaked, since its coroutine stops
            // before reaching EndLocution.
            StopAllCoroutines();
            _speaking = true;
            StartCoroutine(PlayLocution(locutionId));
        }

        public void Stop()
        {
            StopAllCoroutines();
            // With nothing speaking, Stop raises no event, so a second Stop is silent.
            if (_speaking)
            {
                _audioSource.Stop();
                EndLocution();
            }
        }

        private IEnumerator PlayLocution(string locutionId)
        {
            _audioSource = _audioSource ?? gameObject.AddComponent<AudioSource>();
            using (var www = UnityWebRequestMultimedia.GetAudioClip(Path.Combine(LocutionsFolder, locutionId + ".wav"), AudioType.WAV))
            {
                yield return www.Send();
                // On a load error nothing plays and control falls through to EndLocution, so
                // listeners still hear that the locution ended.
                if (www.isNetworkError)
                {
                    Debug.LogError("Locution '" + locutionId + "' could not be loaded: " + www.error);
                }
                else
                {
                    _audioSource.clip = DownloadHandlerAudioClip.GetContent(www);
                    _audioSource.Play();
                    while (_audioSource.isPlaying)
                    {
                        yield return null;
                    }
                }
            }
            EndLocution();
        }

        private void EndLocution()
        {
            _speaking = false;
            OnSpeaked?.Invoke();
        }
    }
}
