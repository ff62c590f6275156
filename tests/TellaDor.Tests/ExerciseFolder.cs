/*
 * Creates a uniquely named temporary directory on construction, writes script files into it and
 * deletes it with all its contents on Dispose, so tests hold it in a using declaration.
 */
using System;
using System.IO;
using TellaDor.Services.TrainingManager;

namespace TellaDor.Tests
{
    /// <summary>
    /// A temporary exercise folder holding script files.
    /// </summary>
    public sealed class ExerciseFolder : IDisposable
    {
        /// <summary>
        /// The "N" format writes the Guid as 32 hex digits with no hyphens.
        /// </summary>
        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "tm_" + Guid.NewGuid().ToString("N"));

        public ExerciseFolder()
        {
            Directory.CreateDirectory(Path);
        }

        /// <summary>
        /// Writes the file, then returns a TMScript that points at it. The method run defaults to
        /// "Run".
        /// </summary>
        public TrainingManager.TMScript Script(string fileName, string code, string methodName = "Run")
        {
            File.WriteAllText(System.IO.Path.Combine(Path, fileName), code);
            return new TrainingManager.TMScript { FileName = fileName, Folder = Path, MethodName = methodName };
        }

        public void Dispose()
        {
            Directory.Delete(Path, true);
        }
    }
}
