// Stand-in for a speech recogniser. A microphone and a speech model are a device and a host that
// the machines this game is built on lack, so this "hears" the lines that are written into a text
// file and hands each one on in the recogniser's result form, {"text": "..."}.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Lightrealm
{
    public class SpeechRecognizer
    {
        private readonly string path;
        private int linesHeard;

        public SpeechRecognizer(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// The next line written into the file since the last result, as a JSON result.
        /// </summary>
        public bool TryGetResult(out string result)
        {
            string[] lines = File.Exists(path) ? File.ReadAllLines(path) : new string[0];
            result = linesHeard < lines.Length ? JsonConvert.SerializeObject(new Dictionary<string, string> { { "text", lines[linesHeard++].Trim() } }) : null;
            return result != null;
        }
    }
}
