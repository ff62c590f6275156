/*
 * Reads the parameter file once, when the service is created, into a dictionary keyed by trimmed
 * names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TellaDor.Services
{
    /// <summary>
    /// The exercise's parameters, read from the KEY=VALUE lines of Settings/ExerciseParameters.txt.
    /// </summary>
    public class ContextService : IContextService
    {
        /// <summary>
        /// Resolved against the application's base directory, not the working directory.
        /// </summary>
        public static readonly string DefaultPath = Path.Combine(AppContext.BaseDirectory, "Settings", "ExerciseParameters.txt");

        /// <summary>
        /// Lines without '=' are skipped, and only the first '=' splits, so "A=B=C" maps A to
        /// "B=C". A repeated key makes ToDictionary throw.
        /// </summary>
        public Dictionary<string, string> OriginalExerciseParameters { get; } = File.ReadAllLines(DefaultPath)
            .Where(line => line.Contains('='))
            .Select(line => line.Split(new[] { '=' }, 2))
            .ToDictionary(pair => pair[0].Trim(), pair => pair[1].Trim());
    }
}
