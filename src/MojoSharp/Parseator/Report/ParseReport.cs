using System.Collections.Generic;

namespace MojoSharp.Parseator.Report
{
    /// <summary>
    /// The syntax errors found in a script.
    /// </summary>
    public class ParseReport
    {
        private readonly List<string> _errors = new List<string>();

        public void AddError(string error)
        {
            _errors.Add(error);
        }

        public List<string> GetAllErrors()
        {
            return _errors;
        }
    }
}
