/*
 * Reads a script's whole text from a path built from the folder and the file name.
 */
using System.IO;

namespace MojoSharp.IO
{
    /// <summary>
    /// Reads script files.
    /// </summary>
    public static class FileIO
    {
        public static string ReadScript(string folder, string fileName)
        {
            return File.ReadAllText(Path.Combine(folder, fileName));
        }
    }
}
