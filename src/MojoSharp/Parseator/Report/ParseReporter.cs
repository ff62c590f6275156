using MojoSharp.Compilator;
using Sprache;

namespace MojoSharp.Parseator.Report
{
    /// <summary>
    /// Parses a script and reports its syntax errors instead of throwing them.
    /// </summary>
    public static class ParseReporter
    {
        public static ParseReport Report(string text)
        {
            var report = new ParseReport();
            try
            {
                new Compiler().Compile(text);
            }
            catch (ParseException e)
            {
                report.AddError(e.Message);
            }
            return report;
        }
    }
}
