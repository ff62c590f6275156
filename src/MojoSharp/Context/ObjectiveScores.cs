/*
 * Keeps a running integer score per objective id, where an unknown id starts at 0. Every increase
 * or decrease is appended to Changes together with the resulting score and the time string the
 * caller passes in.
 */
using System.Collections.Generic;

namespace MojoSharp.Context
{
    /// <summary>
    /// The objectives' scores, with each change and the exercise time it happened at.
    /// </summary>
    public class ObjectiveScores
    {
        public class Change
        {
            public string Id;
            public int Score;
            public string Time;
        }

        private readonly Dictionary<string, int> _scores = new Dictionary<string, int>();

        public List<Change> Changes { get; } = new List<Change>();

        public int GetScore(string id)
        {
            return _scores.TryGetValue(id, out var score) ? score : 0;
        }

        public void Increase(string id, string time)
        {
            SetScore(id, GetScore(id) + 1, time);
        }

        public void Decrease(string id, string time)
        {
            SetScore(id, GetScore(id) - 1, time);
        }

        private void SetScore(string id, int score, string time)
        {
            _scores[id] = score;
            // For example, calling Increase("cones") twice from nothing records cones with score 1
            // and then cones with score 2.
            Changes.Add(new Change { Id = id, Score = score, Time = time });
        }
    }
}
