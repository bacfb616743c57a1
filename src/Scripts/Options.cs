using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ObtaRel.CoreTech.Interface.Scripts
{
    /// <summary>
    /// The converters' command line: "-x value" pairs.
    /// </summary>
    static class Options
    {
        public static Dictionary<string, string> Parse(string[] args)
        {
            Dictionary<string, string> options = new Dictionary<string, string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                options[args[i]] = args[i + 1];
            }
            return options;
        }

        /// <summary>
        /// Opens the file named by the option, or gives null when the option is not given.
        /// </summary>
        public static StreamWriter OpenOutput(Dictionary<string, string> options, string option)
        {
            string fileName;
            return options.TryGetValue(option, out fileName) ? new StreamWriter(fileName, false, new UTF8Encoding(false)) : null;
        }
    }
}
