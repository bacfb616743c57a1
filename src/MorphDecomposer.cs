/*
 * Splits a file into morphemes by chaining through its own Lemmatizer, which tokenises and then
 * lemmatises. It then runs timbl.exe with the language's decomposition tree on
 * ./Temp/timbl-formatted.<Language>.txt, which the lemmatizer's converter writes, and passes
 * timbl's result to a second conversion executable. The lines of that converter's output file are
 * returned. Cancelled is shared down the chain through the lemmatizer. The morphTagger flag keeps
 * ./Temp intact and redirects the output into ./Temp for a later stage.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace ObtaRel.CoreTech.Interface
{
    public class MorphDecomposer : ICoreTechnology
    {
        private ICoreTechnology m_lemmatizer;
        private bool m_fIsCancelled;
        /// <summary>
        /// Language NONE is not checked here, but the Lemmatizer constructor throws for it. Missing
        /// lemmatizer or tokeniser models are also reported before the decomposer model check
        /// below.
        /// </summary>
        public MorphDecomposer(Languages lang)
        {
            LanguageInfo = lang;
            m_lemmatizer = new Lemmatizer(LanguageInfo);
            m_lemmatizer.WriteProgress += m_lemmatizer_WriteProgress;

            // throw an error if the decomposer model doesn't exist
            if (!File.Exists("./Main/MorphDecomposer/" + LanguageInfo.ToString() + "-timbl-FULL.tree"))
            {
                throw new FileNotFoundException("Could not load Morphological Decomposer model for: " + LanguageInfo.ToString());
            }
        }

        public string CoreTechNameString => "MorphDecomposition";

        public Languages LanguageInfo { get; set; }

        public bool Cancelled
        {
            get => m_lemmatizer != null ? m_fIsCancelled || m_lemmatizer.Cancelled : m_fIsCancelled;
            set
            {
                m_fIsCancelled = value;
                if (m_lemmatizer != null)
                {
                    m_lemmatizer.Cancelled = m_fIsCancelled;
                }
            }
        }


        public string[][] ProcessFiles(FileInfo[] filesToProcess, bool printOutput, bool morphTagger, bool morphDecomposer)
        {
            // Unlike Lemmatizer, this does not check for cancellation before validating the input.
            if (filesToProcess == null || filesToProcess.Length == 0)
            {
                throw new System.ArgumentException("Must specify one or more files to tokenise");
            }
            var morphDecomposedOutput = new string[filesToProcess.Length][];
            for (int i = 0; i < filesToProcess.Length; i++)
            {
                morphDecomposedOutput[i] = ProcessFile(filesToProcess[i], printOutput, morphTagger, morphDecomposer);
                if (Cancelled) { return new string[0][]; }
            }
            return morphDecomposedOutput.ToArray();
        }

        public string[] ProcessFile(FileInfo fileToProcess, bool printOutput, bool morphTagger, bool morphDecomposer)
        {
            if (fileToProcess == null)
            {
                throw new System.ArgumentException("Must specify one or more files to tokenise");
            }

            if (!File.Exists(fileToProcess.FullName)) { return new string[0]; }

            // The caller's morphDecomposer is ignored and always becomes the opposite of
            // morphTagger. So one of the two flags is always true, and the lemmatizer runs in
            // chained mode and never clears ./Temp, which timbl still needs. For example, called
            // standalone with morphTagger=false, the lemmatizer gets morphDecomposer=true.
            if (morphTagger)
            {
                morphDecomposer = false;
            }
            else
            {
                morphDecomposer = true;
            }

            // First we need to lemmetise the document
            string[] lemmetisedTokens = m_lemmatizer.ProcessFile(fileToProcess, printOutput, morphTagger, morphDecomposer);
            if (Cancelled) { return new string[0]; }

            if (WriteProgress != null)
            {
                CoreTechEventArgs arg = new CoreTechEventArgs(fileToProcess);
                arg.Message = "Running Morphological Decomposer: " + fileToProcess.FullName + System.Environment.NewLine;
                WriteProgress(this, arg);
            }
            // The lemmas passed in here are used only for the cancellation and progress walk
            // further down.
            string[] taggedTokens = RunTagger(lemmetisedTokens, fileToProcess, printOutput, morphTagger);

            return taggedTokens;
        }

        public event RunCoreTechEvent WriteProgress;

        private string[] RunTagger(IEnumerable<string> taggedTokens, FileInfo fileToProcess, bool printOutput, bool morphTagger)
        {
            string lemFile = "./Temp/" + CoreTechNameString + "." + LanguageInfo.ToString() + ".timbl." + fileToProcess.Name;
            string fileToWrite = Path.Combine(fileToProcess.DirectoryName, CoreTechNameString + "." + LanguageInfo.ToString() + "." + fileToProcess.Name);
            string outputFile = "./Temp/" + CoreTechNameString + "." + LanguageInfo.ToString() + "." + fileToProcess.Name;
            string switchStr = "";

            // The converter also writes ./Temp/marmot-formatted.<Language>.txt. When morphTagger
            // is set, the decomposition (-u) goes to ./Temp instead of next to the input.
            if (morphTagger)
            {
                switchStr = " -i \"" + lemFile + "\" -o" + " ./Temp/marmot-formatted." + LanguageInfo.ToString() + ".txt -u \"" + outputFile + "\"";
            }
            else
            {
                switchStr = " -i \"" + lemFile + "\" -o" + " ./Temp/marmot-formatted." + LanguageInfo.ToString() + ".txt -u \"" + fileToWrite + "\"";

            }
            if (printOutput)
            {
                string LOCATION_OF_TIMBL = @"./Scripts";
                string TIMBL_TO_RUN = @"timbl.exe";
                string formDecomCmd = Path.Combine(LOCATION_OF_TIMBL, TIMBL_TO_RUN);
                Process process = new Process();
                ProcessStartInfo i = new ProcessStartInfo();
                i.WindowStyle = ProcessWindowStyle.Hidden;
                i.FileName = formDecomCmd;
                // The options and tree are fixed. The input is the lemmatizer converter's file,
                // and the output goes to lemFile for the converter below.
                i.Arguments = " -a3 -mO -w1 -k1 -i ./Main/MorphDecomposer/" + LanguageInfo.ToString() + "-timbl-FULL.tree -t \"" + "./Temp/timbl-formatted." + LanguageInfo.ToString() + ".txt" + "\" -o \"" + lemFile + "\"";
                System.Console.WriteLine(i.Arguments);

                process.StartInfo = i;
                process.Start();
                process.WaitForExit();
                process.Dispose();

                string LOCATION_OF_SCRIPTS = @"./Scripts";
                string SCRIPT_TO_RUN = @"script.[2]-[C]Conversion.exe";
                string file = Path.Combine(LOCATION_OF_SCRIPTS, SCRIPT_TO_RUN);
                Process process1 = new Process();
                ProcessStartInfo i1 = new ProcessStartInfo();
                i1.WindowStyle = ProcessWindowStyle.Hidden;
                i1.FileName = file;
                // With printOutput the decomposition always goes next to the input file, even when
                // morphTagger is set.
                i1.Arguments = " -i \"" + lemFile + "\" -o \"./Temp/marmot-formatted." + LanguageInfo.ToString() + ".txt\" -u \"" + fileToWrite + "\"";
                System.Console.WriteLine(i1.FileName + i1.Arguments);

                process1.StartInfo = i1;
                process1.Start();
                process1.WaitForExit();
                process1.Dispose();
            }
            else
            {
                string LOCATION_OF_TIMBL = @"./Scripts";
                string TIMBL_TO_RUN = @"timbl.exe";
                string formDecomCmd = Path.Combine(LOCATION_OF_TIMBL, TIMBL_TO_RUN);
                Process process = new Process();
                ProcessStartInfo i = new ProcessStartInfo();
                i.WindowStyle = ProcessWindowStyle.Hidden;
                i.FileName = formDecomCmd;
                i.Arguments = " -a3 -mO -w1 -k1 -i ./Main/MorphDecomposer/" + LanguageInfo.ToString() + "-timbl-FULL.tree -t ./Temp/timbl-formatted." + LanguageInfo.ToString() + ".txt -o \"" + lemFile + "\"";
                System.Console.WriteLine(i.Arguments);

                process.StartInfo = i;
                process.Start();
                process.WaitForExit();
                process.Dispose();

                string LOCATION_OF_SCRIPTS = @"./Scripts";
                string SCRIPT_TO_RUN = @"script.[2]-[C]Conversion.exe";
                string file = Path.Combine(LOCATION_OF_SCRIPTS, SCRIPT_TO_RUN);
                Process process1 = new Process();
                ProcessStartInfo i1 = new ProcessStartInfo();
                i1.WindowStyle = ProcessWindowStyle.Hidden;
                i1.FileName = file;
                i1.Arguments = switchStr;
                System.Console.WriteLine(i1.FileName + i1.Arguments);

                process1.StartInfo = i1;
                process1.Start();
                process1.WaitForExit();
                process1.Dispose();

            }

            //delete files created from marmotFormat
            if (!morphTagger)
            {
                // This clears all of ./Temp, including the lemmatizer's intermediates. Standalone
                // runs read fileToWrite below, which lies outside ./Temp.
                string[] files = Directory.GetFiles("./Temp");
                foreach (string file in files)
                {
                    File.Delete(file);
                }
            }
            // The temp output is read only when morphTagger is set and printOutput is false; it
            // survives because the deletion above was skipped.
            List<string> morphDecomposedTokens = new List<string>(File.ReadAllLines(printOutput || !morphTagger ? fileToWrite : outputFile));
            List<string> document = new List<string>();

            int loops = 0;
            foreach (string line in taggedTokens)
            {
                if (string.IsNullOrWhiteSpace(line))
                {
                    // The output files are already written, but a cancel here still returns an
                    // empty result.
                    if (Cancelled) { return new string[0]; }

                    document = new List<string>();

                }
                else
                {
                    document.Add(line);
                }

                if (loops > 1000 && WriteProgress != null)
                {
                    CoreTechEventArgs arg = new CoreTechEventArgs(null);
                    arg.Message = ".";
                    WriteProgress(this, arg);
                    loops = 0;
                }
                loops++;
            }

            if (WriteProgress != null)
            {
                CoreTechEventArgs arg = new CoreTechEventArgs(null);
                arg.Message = "Completed" + System.Environment.NewLine;
                WriteProgress(this, arg);
            }

            return morphDecomposedTokens.ToArray();
        }

        /// <summary>
        /// Only file input is supported.
        /// </summary>
        public string[] ProcessString(string textToProcess)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Forwards lemmatizer and tokeniser messages with their original sender.
        /// </summary>
        private void m_lemmatizer_WriteProgress(object sender, CoreTechEventArgs e)
        {
            if (WriteProgress != null)
            {
                WriteProgress(sender, e);
            }
        }
    }
}
