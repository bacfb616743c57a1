using System;
using System.IO;
using Xunit;

// The jobs share the program folder's Temp/ and the working directory.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObtaRel.CoreTech.Interface.Tests
{
    /// <summary>
    /// Runs jobs in the program's folder on an input file in a folder of its own.
    /// </summary>
    static class Jobs
    {
        public const string IsiZulu = "Mnu. J. Zuma ufike e.g. namhlanje. Inja enkulu iyagijima. Umfana uyahamba.\n"
            + "Bheka http://www.gov.za. Ngo-2010 (s)he and/or \"nini\" wami\u2026\n";

        public static string NewInput(string text, string name = "input.txt")
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            string folder = Path.Combine(Path.GetTempPath(), "coretech-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string input = Path.Combine(folder, name);
            File.WriteAllText(input, text);
            return input;
        }

        /// <summary>
        /// Runs the job through CoreTechWrapper and gives the file it writes beside the input.
        /// </summary>
        public static string Run(CoreTechs coreTech, string resultName, string text, bool outputAllFiles = false)
        {
            string input = NewInput(text);
            CoreTechArguments args = new CoreTechArguments();
            args.Language = Languages.ZU;
            args.CoreTechType = coreTech;
            args.FilesToProcess = new[] { input };
            args.OutputAllFiles = outputAllFiles;
            new CoreTechWrapper().Run(args);

            Assert.Empty(Directory.GetFiles("./Temp"));
            return Read(Path.Combine(Path.GetDirectoryName(input), resultName + ".ZU.input.txt"));
        }

        public static string Read(string fileName)
        {
            return Join(File.ReadAllLines(fileName));
        }

        public static string Join(string[] lines)
        {
            // Lines joined by "|", tabs shown as "/".
            return string.Join("|", lines).Replace('\t', '/');
        }
    }
}
