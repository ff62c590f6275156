using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TellaDor.Services
{
    /// <summary>
    /// Texts by key, read from the KEY=TEXT lines of Settings/Localization.txt; an unknown key
    /// gives the key itself.
    /// </summary>
    public static class Localization
    {
        private static readonly Lazy<Dictionary<string, string>> Texts = new Lazy<Dictionary<string, string>>(() =>
            File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Settings", "Localization.txt"))
                .Where(line => line.Contains('='))
                .Select(line => line.Split(new[] { '=' }, 2))
                .ToDictionary(pair => pair[0].Trim(), pair => pair[1].Trim()));

        public static string Get(string key)
        {
            return Texts.Value.TryGetValue(key, out var text) ? text : key;
        }
    }
}
