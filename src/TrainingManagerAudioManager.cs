using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Service to handle the loading and playing of exercise audios.
/// </summary>
public class TrainingManagerAudioManager : MonoBehaviour
{
    /// <summary>
    /// Clips are keyed by id; loading the same id again replaces the earlier clip.
    /// </summary>
    [SerializeField] private AudioSource audioSource;
    private Dictionary<string, AudioClip> audioClips = new Dictionary<string, AudioClip>();

    /// <summary>
    /// Loads a audio from the exercise folder into an AudioClip to be able to be played.
    /// </summary>
    /// <param name="id">Audio's identifier.</param>
    /// <param name="path">Audio's folder from where to load</param>
    public void LoadAudioClip(string id, string path)
    {
        StartCoroutine(CreateAudioClip(id, path));
    }

    /// <summary>
    /// Plays an exercise audio that has been previously loaded.
    /// </summary>
    /// <param name="id">Audio's identifier.</param>
    public void PlayAudioClip(string id)
    {
        // Loading is asynchronous, so playing right after LoadAudioClip can miss a clip that has
        // not finished downloading.
        if (!audioClips.ContainsKey(id))
        {
            Debug.LogError("Audio with id '" + id + "' could not be found.");
            return;
        }

        audioSource.clip = audioClips[id];
        audioSource.Play();
    }
    
    /// <summary>
    /// Enables this AudioSource as the one that should start reproducing the audio.
    /// </summary>
    /// <param name="value">True if enable this AudioSource. False otherwise.</param>
    public void EnableAudioSource(bool value)
    {
        audioSource.enabled = value;
    }

    /// <summary>
    /// Loads a audio asynchronously from the exercise folder into an AudioClip to be able to be played.
    /// </summary>
    /// <param name="id">Audio's identifier.</param>
    /// <param name="path">Audio's folder from where to load</param>
    /// <returns></returns>
    private IEnumerator CreateAudioClip(string id, string path)
    {
        // The path is read as a WAV file whatever its extension.
        using (var www = UnityWebRequestMultimedia.GetAudioClip(path, AudioType.WAV))
        {
            yield return www.Send();

            // A network or HTTP error is logged and no clip is stored.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                audioClips[id] = DownloadHandlerAudioClip.GetContent(www);
            }
        }
    }
}
