/*
 * Remembers the ids of locutions already played. Because they are kept in a set, adding an id
 * twice leaves one entry. Every access locks that set.
 */
using System.Collections.Generic;

namespace MojoSharp.Context
{
    /// <summary>
    /// The ids of the one-shot locutions already played.
    /// </summary>
    public class PlayedLocutions
    {
        private readonly HashSet<string> _played = new HashSet<string>();

        public bool AlreadyPlayed(string id)
        {
            lock (_played)
                return _played.Contains(id);
        }

        public void SetPlayed(string id)
        {
            lock (_played)
                _played.Add(id);
        }

        public void Clear()
        {
            lock (_played)
                _played.Clear();
        }
    }
}
