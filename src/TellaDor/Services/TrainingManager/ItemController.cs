using System.Collections.Generic;
using System.IO;
using MojoSharp.IO;
using MojoSharp.Parseator.Report;
using UnityEngine;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Editor object of an exercise item: holds the code of the item's scripts as edited, checks
    /// that it parses and writes it to the scripts' files.
    /// </summary>
    public abstract class ItemController : MonoBehaviour
    {
        private readonly Dictionary<string, string> _scriptsCode = new Dictionary<string, string>();

        protected abstract List<TrainingManager.TMScript> Scripts { get; }

        public void SetScriptCode(TrainingManager.TMScript script, string code)
        {
            _scriptsCode[script.FileName] = code;
        }

        /// <summary>
        /// True when every script of the item parses; a script not edited is read from its file.
        /// </summary>
        public bool IsScriptsCodeOK()
        {
            foreach (var script in Scripts)
            {
                if (ParseReporter.Report(GetScriptCode(script)).GetAllErrors().Count > 0)
                {
                    return false;
                }
            }
            return true;
        }

        public void SaveScripts()
        {
            foreach (var script in Scripts)
            {
                File.WriteAllText(Path.Combine(script.Folder, script.FileName), GetScriptCode(script));
            }
        }

        private string GetScriptCode(TrainingManager.TMScript script)
        {
            return _scriptsCode.TryGetValue(script.FileName, out var code) ? code : FileIO.ReadScript(script.Folder, script.FileName);
        }
    }
}
