/*
 * Keeps name-value rows in insertion order and renders them one per line as name, colon, value.
 */
using System.Collections.Generic;
using System.Linq;

namespace TellaDor.Services
{
    /// <summary>
    /// The rows of the results window, as name and value.
    /// </summary>
    public class ResultsRows
    {
        private readonly List<KeyValuePair<string, string>> _rows = new List<KeyValuePair<string, string>>();

        public void AddRow(string name, string value)
        {
            _rows.Add(new KeyValuePair<string, string>(name, value));
        }

        public void Clear()
        {
            _rows.Clear();
        }

        public override string ToString()
        {
            // Rows ("Time","5") and ("Errors","2") give "Time: 5" and "Errors: 2" joined by a
            // newline; no rows give an empty string.
            return string.Join("\n", _rows.Select(row => row.Key + ": " + row.Value));
        }
    }
}
