/*
 * Lemmatises a file by first running its tokeniser, then launching two external steps in turn: a
 * java MarMoT annotator that uses the language's tagger and lemmatizer models, and a conversion
 * executable. The lemmas returned are the lines of the converter's output file. All model, script
 * and temp paths are relative to the working directory. Cancelled is shared with the inner
 * tokeniser: reading it combines both flags, and setting it sets both. The morph flags switch the
 * class into a chained mode that keeps ./Temp intact and moves the lemma file into ./Temp, so a
 * later stage can read the intermediates.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace ObtaRel.CoreTech.Interface
{
    public class Lemmatizer : ICoreTechnology
    {
        /// <summary>
        /// This class's own flag; the Cancelled property combines it with the tokeniser's flag.
        /// </summary>
        private bool m_fIsCancelled;
        /// <summary>
        /// Holds the lemmas from the most recent file and is replaced on every call.
        /// </summary>
        private List<string> m_lemmetisedTokens;
        private ICoreTechnology m_tokeniser;

        /// <summary>
        /// Throws for NONE and when the lemmatizer model is missing. Both checks run before any
        /// tokeniser is built.
        /// </summary>
        public Lemmatizer(Languages lang, AfricanLanguageTokeniser tokeniser = null)
        {
            if (lang == Languages.NONE) { throw new System.ArgumentException("Please specify a valid language."); }
            LanguageInfo = lang;
            // Every relative path in this class is resolved against this directory.
            System.Console.WriteLine(Directory.GetCurrentDirectory());
            // throw an error if the lemmatizer model doesn't exist
            if (!File.Exists("./Main/Lemmatizer/" +
                LanguageInfo.ToString()
                + "-UPOS-FULL.lemming"))
            {
                throw new FileNotFoundException("Could not load Lemmatizer model for: " + LanguageInfo.ToString());
            }

            // A caller can pass in a shared tokeniser; otherwise one is built with the language's
            // sentence separator.
            if (tokeniser == null)
            {
                m_tokeniser = new AfricanLanguageTokeniser(SharedUtils.GetSentenceSeparator(LanguageInfo));
            }
            else
            {
                m_tokeniser = tokeniser;
            }

            // Subscribed once here, so tokeniser messages appear as this tool's WriteProgress for
            // the object's whole lifetime.
            m_tokeniser.WriteProgress += m_tokeniser_WriteProgress;
        }

        public string CoreTechNameString => "Lemmatised";

        public Languages LanguageInfo { get; set; }

        public bool Cancelled
        {
            // Cancelling the tokeniser directly also makes this tool report cancelled.
            get => m_tokeniser != null ? m_fIsCancelled || m_tokeniser.Cancelled : m_fIsCancelled;
            set
            {
                // Setting false also clears the tokeniser's flag.
                m_fIsCancelled = value;
                if (m_tokeniser != null)
                {
                    m_tokeniser.Cancelled = m_fIsCancelled;
                }
            }
        }

        public string[][] ProcessFiles(FileInfo[] filesToProcess, bool printOutput, bool morphTagger, bool morphDecomposer)
        {
            // The cancellation check runs before validation, so even null input returns an empty
            // array once cancelled.
            if (Cancelled) { return new string[0][]; }
            if (filesToProcess == null || filesToProcess.Length == 0)
            {
                throw new System.ArgumentException("Must specify one or more files to tokenise");
            }
            var lemmetisedOutput = new string[filesToProcess.Length][];
            for (int i = 0; i < filesToProcess.Length; i++)
            {
                lemmetisedOutput[i] = ProcessFile(filesToProcess[i], printOutput, morphTagger, morphDecomposer);
                // On cancellation, results already produced for earlier files are dropped and an
                // empty array is returned.
                if (Cancelled) { return new string[0][]; }
            }
            return lemmetisedOutput.ToArray();
        }



        public string[] ProcessFile(FileInfo fileToProcess, bool printOutput, bool morphTagger, bool morphDecomposer)
        {
            if (Cancelled) { return new string[0]; }
            if (fileToProcess == null)
            {
                throw new System.ArgumentException("Must specify one or more files to tag");
            }

            // A file that does not exist yields an empty result rather than an exception.
            if (!File.Exists(fileToProcess.FullName)) { return new string[0]; }

            // First we need to tokenise documents
            string[] tokens = m_tokeniser.ProcessFile(fileToProcess, printOutput, morphTagger, morphDecomposer);
            // This catches a cancel raised while the tokeniser was running.
            if (Cancelled) { return new string[0]; }

            if (WriteProgress != null)
            {
                CoreTechEventArgs arg = new CoreTechEventArgs(fileToProcess);
                arg.Message = "Running Lemmetizer: " + fileToProcess.FullName + System.Environment.NewLine;
                WriteProgress(this, arg);
            }
            string[] lemmetisedTokens = RunLemmetizer(tokens, fileToProcess, printOutput, morphTagger, morphDecomposer);

            return lemmetisedTokens;
        }

        public event RunCoreTechEvent WriteProgress;

        private string[] RunLemmetizer(string[] tokens, FileInfo fileToProcess, bool printOutput, bool morphTagger, bool morphDecomposer)
        {
            if (Cancelled) { return new string[0]; }
            // For C:\d\a.txt and language L the paths are ./Temp/Lemmatised.L.marmot.a.txt,
            // C:\d\Lemmatised.L.a.txt and ./Temp/Lemmatised.L.a.txt.
            string marmotFormattedOutputFile = "./Temp/" + CoreTechNameString + "." + LanguageInfo.ToString() + ".marmot." + fileToProcess.Name;
            string fileToWrite = Path.Combine(fileToProcess.DirectoryName, CoreTechNameString + "." + LanguageInfo.ToString() + "." + fileToProcess.Name);
            string tempout = "./Temp/" + CoreTechNameString + "." + LanguageInfo.ToString() + "." + fileToProcess.Name;

            string switchStr = "";
            // In chained mode the lemma list (-l) goes to the temp path instead of next to the
            // input. In every mode the converter also writes
            // ./Temp/timbl-formatted.<Language>.txt, which MorphDecomposer feeds to timbl.
            if (morphTagger | morphDecomposer)
            {
                switchStr = " -i \"" + marmotFormattedOutputFile + "\" -o ./Temp/timbl-formatted." + LanguageInfo.ToString() + ".txt -l \"" + tempout + "\"";
            }
            else
            {
                switchStr = " -i \"" + marmotFormattedOutputFile + "\" -o ./Temp/timbl-formatted." + LanguageInfo.ToString() + ".txt -l \"" + fileToWrite + "\"";
            }

            // With printOutput, the annotator expects the tokeniser output beside the input file;
            // otherwise it expects it in ./Temp. This branch always writes the lemma list next to
            // the input, whatever the morph flags are.
            if (printOutput)
            {
                Process p = new Process();
                ProcessStartInfo i = new ProcessStartInfo();
                i.WindowStyle = ProcessWindowStyle.Hidden;
                i.FileName = "java";
                i.Arguments = "-cp ./Scripts/marmot.jar marmot.morph.cmd.Annotator -model-file ./Main/Tagger/" + LanguageInfo.ToString() + "-UPOS-FULL.tagger -lemmatizer-file ./Main/Lemmatizer/" + LanguageInfo.ToString()
                    + "-UPOS-FULL.lemming -test-file form-index=0," + "\"" + fileToProcess.DirectoryName + "/Tokeniser." + LanguageInfo.ToString() + "." + fileToProcess.Name + "\""
                    + " -pred-file \"" + marmotFormattedOutputFile + "\"";
                System.Console.WriteLine(i.Arguments);

                p.StartInfo = i;
                p.Start();
                // Waiting for exit keeps the steps in order, because the converter reads the
                // annotator's prediction file. Exit codes are not read; if a step writes no file,
                // the ReadAllLines below throws.
                p.WaitForExit();
                p.Dispose();

                string LOCATION_OF_SCRIPTS = @"./Scripts";
                string SCRIPT_TO_RUN = @"script.[1]-[A-B]Conversion.exe";
                string file = Path.Combine(LOCATION_OF_SCRIPTS, SCRIPT_TO_RUN);
                Process p1 = new Process();
                ProcessStartInfo i1 = new ProcessStartInfo();
                i1.WindowStyle = ProcessWindowStyle.Hidden;
                i1.FileName = file;
                i1.Arguments = " -i " + "\"" + marmotFormattedOutputFile + "\"" + " -o \"./Temp/timbl-formatted." + LanguageInfo.ToString() + ".txt\" -l \"" + fileToWrite + "\"";
                System.Console.WriteLine(i1.FileName + i1.Arguments);

                p1.StartInfo = i1;
                p1.Start();
                p1.WaitForExit();
                p1.Dispose();
            }
            else
            {
                Process p = new Process();
                ProcessStartInfo i = new ProcessStartInfo();
                i.WindowStyle = ProcessWindowStyle.Hidden;
                i.FileName = "java";
                i.Arguments = "-cp ./Scripts/marmot.jar marmot.morph.cmd.Annotator -model-file ./Main/Tagger/" + LanguageInfo.ToString() + "-UPOS-FULL.tagger -lemmatizer-file ./Main/Lemmatizer/" + LanguageInfo.ToString()
                    + "-UPOS-FULL.lemming -test-file form-index=0,\"./Temp/Tokeniser." + LanguageInfo.ToString() + "." + fileToProcess.Name + "\" -pred-file \""
                    + "./Temp/" + CoreTechNameString + "." + LanguageInfo.ToString() + ".marmot." + fileToProcess.Name + "\"";
                System.Console.WriteLine(i.Arguments);

                p.StartInfo = i;
                p.Start();
                p.WaitForExit();
                p.Dispose();

                string LOCATION_OF_SCRIPTS = @"./Scripts";
                string SCRIPT_TO_RUN = @"script.[1]-[A-B]Conversion.exe";
                string file = Path.Combine(LOCATION_OF_SCRIPTS, SCRIPT_TO_RUN);
                Process p1 = new Process();
                ProcessStartInfo i1 = new ProcessStartInfo();
                i1.WindowStyle = ProcessWindowStyle.Hidden;
                i1.FileName = file;
                // switchStr was chosen above from the morph flags.
                i1.Arguments = switchStr;
                System.Console.WriteLine(i1.FileName + i1.Arguments);

                p1.StartInfo = i1;
                p1.Start();
                p1.WaitForExit();
                p1.Dispose();
            }
            //delete files created from tagger
            if (!morphTagger && !morphDecomposer)
            {
                System.Console.WriteLine("delete");
                // This deletes every file in ./Temp, including leftovers from other runs. Chained
                // callers skip it, so the timbl-formatted file and the temp lemma file survive.
                // The read that follows takes the temp file only in chained mode without
                // printOutput; for example, printOutput=false with morphDecomposer=true reads
                // ./Temp/Lemmatised.L.a.txt.
                string[] files = Directory.GetFiles("./Temp");
                foreach (string file in files)
                {
                    File.Delete(file);
                }
            }



            // The lemmas are read back from the file the converter wrote.
            m_lemmetisedTokens = new List<string>(File.ReadAllLines(printOutput || !(morphTagger | morphDecomposer) ? fileToWrite : tempout));
            if (WriteProgress != null)
            {
                // No file is attached to the completion message.
                CoreTechEventArgs arg = new CoreTechEventArgs(null);
                arg.Message = "Completed." + System.Environment.NewLine;
                WriteProgress(this, arg);
                arg.Message = "Where am I ??????" + System.Environment.NewLine;
            }

            return m_lemmetisedTokens.ToArray();
        }

        public string[] ProcessString(string textToProcess)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Forwards the message with its original sender.
        /// </summary>
        private void m_tokeniser_WriteProgress(object sender, CoreTechEventArgs e)
        {
            if (WriteProgress != null)
            {
                WriteProgress(sender, e);
            }
        }
    }
}
