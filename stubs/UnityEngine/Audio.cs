// Stand-in for the Unity engine (UnityEngine): audio. A clip plays for its length of engine time;
// UnityWebRequestMultimedia reads WAV files, whose header gives their length.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum AudioType
    {
        UNKNOWN,
        WAV
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        private float _startTime;
        private bool _playing;

        [field: SerializeField]
        public AudioClip clip { get; set; }

        public bool isPlaying => _playing && clip != null && Time.time < _startTime + clip.length;

        public void Play()
        {
            _startTime = Time.time;
            _playing = enabled;
        }

        public void Stop()
        {
            _playing = false;
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        internal string path;
        internal AudioClip clip;

        public bool isNetworkError { get; private set; }
        // A file read has no HTTP status, so this stays false.
        public bool isHttpError { get; private set; }
        public string error { get; private set; }

        /// <summary>
        /// This stub reads the file synchronously and returns an operation that is already done,
        /// whereas Unity finishes the request asynchronously over later frames.
        /// </summary>
        public AsyncOperation Send()
        {
            try
            {
                using (var reader = new BinaryReader(File.OpenRead(path)))
                {
                    if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "RIFF")
                        throw new InvalidDataException("Not a WAV file: " + path);
                    reader.ReadBytes(8);
                    var byteRate = 0;
                    while (reader.BaseStream.Position < reader.BaseStream.Length)
                    {
                        var chunk = Encoding.ASCII.GetString(reader.ReadBytes(4));
                        var size = reader.ReadInt32();
                        if (chunk == "fmt ")
                        {
                            reader.ReadBytes(8);
                            byteRate = reader.ReadInt32();
                            reader.ReadBytes(size - 12);
                        }
                        else if (chunk == "data")
                        {
                            clip = new AudioClip { name = Path.GetFileNameWithoutExtension(path), length = (float)size / byteRate };
                            break;
                        }
                        else
                            reader.ReadBytes(size);
                    }
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
            return new AsyncOperation { isDone = true };
        }

        public void Dispose()
        {
        }
    }

    public static class UnityWebRequestMultimedia
    {
        /// <summary>
        /// The audio type is ignored and the uri is opened as a local file path, while Unity
        /// fetches the URI and decodes it by the given type.
        /// </summary>
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
        {
            return new UnityWebRequest { path = uri };
        }
    }

    public static class DownloadHandlerAudioClip
    {
        public static AudioClip GetContent(UnityWebRequest www)
        {
            return www.clip;
        }
    }
}
