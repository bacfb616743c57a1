/*
 * Morphologically analyses text files for one language by chaining a MorphDecomposer with two
 * external programs. ProcessFiles calls ProcessFile for each file. ProcessFile runs the decomposer
 * on the file, then RunTagger starts the Java annotator from ./Scripts/marmot.jar with the
 * language's -FULL.tagger model and waits for it. RunTagger next runs the conversion executable
 * from ./Scripts, which writes the result beside the input file, then deletes every file in ./Temp
 * and returns that result file's lines. The Cancelled flag is shared with the decomposer, and the
 * decomposer's progress messages are re-raised through this class's WriteProgress event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;

namespace ObtaRel.CoreTech.Interface
{
    public class MorphTagging : ICoreTechnology
    {
        #region Member variables
        bool m_fIsCancelled;
        /// <summary>
        /// Runs first on every file; its Cancelled flag and WriteProgress event are linked to this
        /// instance's.
        /// </summary>
        ICoreTechnology m_morphDecomposer;
        #endregion

        #region Constructors
        /// <summary>
        /// The decomposer is built and hooked up before the model check, so a missing model throws
        /// FileNotFoundException only after that. For a language whose ToString() is L, the checked
        /// path is ./Main/MorphTagger/L-FULL.tagger, relative to the working directory. It is the
        /// same model RunTagger hands to the annotator.
        /// </summary>
        public MorphTagging(Languages lang)
        {
            LanguageInfo = lang;
            m_morphDecomposer = new MorphDecomposer(LanguageInfo);
            m_morphDecomposer.WriteProgress += new RunCoreTechEvent(m_morphDecomposer_WriteProgress);

            if (!File.Exists("./Main/MorphTagger/" + LanguageInfo.ToString() +  "-FULL.tagger"))
                throw new FileNotFoundException("Could not load Morphological Analyser model for: " + LanguageInfo.ToString());
        }
        #endregion

        #region Public functions
        /// <summary>
        /// Returns one array of lines per file, in input order. Null or empty input throws. A
        /// cancel seen after any file drops the results gathered so far and returns an empty outer
        /// array.
        /// </summary>
        public string[][] ProcessFiles(FileInfo[] filesToProcess, bool printOutput, bool morphTagger, bool morphDecomposer)
        {
            if (filesToProcess == null || filesToProcess.Length == 0)
                throw new ArgumentException("Must specify one or more files to tokenise");

            var taggedFilesForLang = new string[filesToProcess.Length][];
            for (int i = 0; i < filesToProcess.Length; i++)
            {
                taggedFilesForLang[i] = ProcessFile(filesToProcess[i], printOutput, morphTagger, morphDecomposer);
                if (Cancelled)
                    return new string[0][];
            }

            return taggedFilesForLang.ToArray();
        }

        /// <summary>
        /// A null file throws, but a file that does not exist returns an empty array without
        /// running anything. The decomposer's tokens go to RunTagger, yet the lines returned come
        /// from the converter's result file.
        /// </summary>
        public string[] ProcessFile(FileInfo fileToProcess, bool printOutput, bool morphTagger, bool morphDecomposer)
        {
            if (fileToProcess == null)
                throw new ArgumentException("Must specify one or more files to tokenise");

            if(!File.Exists(fileToProcess.FullName))
                return new string[0];

            // Force morphtagger true
            morphTagger = true;
            string[] taggedTokens = m_morphDecomposer.ProcessFile(fileToProcess, printOutput, morphTagger, morphDecomposer);
            // A cancel raised during decomposition stops the file here, before any external
            // program is started.
            if (Cancelled)
                return new string[0];

            if (WriteProgress != null) {
                var ea = new CoreTechEventArgs(fileToProcess);
                ea.Message = "Running Morphological Analyser: " + fileToProcess.FullName + Environment.NewLine;
                WriteProgress(this, ea);
            }
            return RunTagger(taggedTokens, fileToProcess, printOutput);
        }
        #endregion

        #region Public properties
        public string CoreTechNameString
        {
            get { return "MorphAnalysis"; }
        }

        public Languages LanguageInfo { get; set; }

        /// <summary>
        /// True when either this instance or the decomposer is cancelled. Setting it writes the
        /// same value to both, so assigning false also clears a cancel raised inside the
        /// decomposer.
        /// </summary>
        public bool Cancelled
        {
            get { return m_fIsCancelled || (m_morphDecomposer != null && m_morphDecomposer.Cancelled); }
            set 
            { 
                m_fIsCancelled = value;
                if (m_morphDecomposer != null)
                {
                    m_morphDecomposer.Cancelled = m_fIsCancelled;
                }
            }
        }
        #endregion

        #region Public events
        public event RunCoreTechEvent WriteProgress;
        #endregion

        #region Private functions
        /// <summary>
        /// Runs two external programs in turn, waiting on each. For input dir/a.txt and language L,
        /// the annotator writes predictions to ./Temp/MorphAnalysis.L.marmot.a.txt, then the
        /// converter writes the final dir/MorphAnalysis.L.a.txt. The printOutput branches build the
        /// same commands and differ only in whether the formatted-text path is quoted.
        /// </summary>
        private string[] RunTagger(IEnumerable<string> taggedTokens, FileInfo fileToProcess, bool printOutput)
        {
            var morphTaggerOutputFilename = "./Temp/" + CoreTechNameString + "." + LanguageInfo.ToString() + ".marmot." + fileToProcess.Name;
            var finalOutputFilename = Path.Combine(fileToProcess.DirectoryName, CoreTechNameString + "." + LanguageInfo.ToString() + "." + fileToProcess.Name);
            if (printOutput)
            {
                Process proc = new Process();
                ProcessStartInfo info = new ProcessStartInfo();
                info.WindowStyle = ProcessWindowStyle.Hidden;
                info.FileName = @"cmd.exe";
                // The annotator reads ./Temp/marmot-formatted.L.txt, with forms in column 0 and
                // token features in column 1, so that file must be in ./Temp when this runs. It is
                // started through cmd.exe /C, so java has to be found by the shell.
                info.Arguments =  @"/C java -cp ./Scripts/marmot.jar marmot.morph.cmd.Annotator -model-file ./Main/MorphTagger/" + LanguageInfo.ToString() + "-FULL.tagger -test-file form-index=0,token-feature-index=1,\"./Temp/marmot-formatted." + LanguageInfo.ToString() + ".txt\" -pred-file \"" + morphTaggerOutputFilename + @"""";
                Console.WriteLine(info.Arguments);
                proc.StartInfo = info;
                proc.Start();
                proc.WaitForExit();
                proc.Dispose();

                string scriptsPath = "./Scripts";
                string convertersFilename = "script.[3]-[D]Conversion.exe";
                string convertersFullPath = Path.Combine(scriptsPath, convertersFilename);
                Process procConverter = new Process();
                ProcessStartInfo infoConverter = new ProcessStartInfo();
                infoConverter.WindowStyle = ProcessWindowStyle.Hidden;
                infoConverter.FileName = convertersFullPath;
                // The converter gets the prediction file with -i, the formatted text with -t, the
                // language's lookup list from ./Main/Replacement-lists with -r, and the final path
                // with -u.
                infoConverter.Arguments = " -i \"" + morphTaggerOutputFilename + "\" -t \"./Temp/marmot-formatted."+ LanguageInfo.ToString() +".txt\" -r ./Main/Replacement-lists/" + LanguageInfo.ToString() + "-lookup.txt -u \"" + finalOutputFilename + "\"";
                Console.WriteLine(infoConverter.FileName + infoConverter.Arguments);
                procConverter.StartInfo = infoConverter;
                procConverter.Start();
                procConverter.WaitForExit();
                procConverter.Dispose();
            }
            else
            {
                // Run Morph POS tagger
                Process proc = new Process();
                ProcessStartInfo info = new ProcessStartInfo();
                info.WindowStyle = ProcessWindowStyle.Hidden;
                info.FileName = @"cmd.exe";
                info.Arguments = @"/C java -cp ./Scripts/marmot.jar marmot.morph.cmd.Annotator -model-file ./Main/MorphTagger/" + LanguageInfo.ToString() + "-FULL.tagger -test-file form-index=0,token-feature-index=1,./Temp/marmot-formatted." + LanguageInfo.ToString() + ".txt -pred-file \"" + morphTaggerOutputFilename + "\"";
                Console.WriteLine(info.Arguments);
                proc.StartInfo = info;
                proc.Start();
                proc.WaitForExit();
                proc.Dispose();

                string scriptsPath = "./Scripts";
                string convertersFilename = "script.[3]-[D]Conversion.exe";
                string convertersFullPath = Path.Combine(scriptsPath, convertersFilename);
                Process procConverter = new Process();
                ProcessStartInfo infoConverter = new ProcessStartInfo();
                infoConverter.WindowStyle = ProcessWindowStyle.Hidden;
                infoConverter.FileName = convertersFullPath;
                infoConverter.Arguments = " -i \"" + morphTaggerOutputFilename + "\" -t ./Temp/marmot-formatted." + LanguageInfo.ToString() + ".txt -r ./Main/Replacement-lists/" + LanguageInfo.ToString() + "-lookup.txt -u \"" + finalOutputFilename + "\"";
                Console.WriteLine(infoConverter.FileName + infoConverter.Arguments);
                procConverter.StartInfo = infoConverter;
                procConverter.Start();
                procConverter.WaitForExit();
                procConverter.Dispose();
            }
            // Empty and delete all remaining files in Temp.
            string[] tempFiles = Directory.GetFiles("./Temp");
            // Removes every file in ./Temp, including the files the two programs just used, so
            // each later run must place its inputs there again. The final output survives because
            // it lives in the input's directory.
            for (int i = 0; i < tempFiles.Length; i++)
                File.Delete(tempFiles[i]);
            
            var sentenceTokens = new List<string>(File.ReadAllLines(finalOutputFilename));
            var tokens = new List<string>();
            var loops = 0;
            // Walks the decomposer's tokens only to pace progress and cancellation. At each blank
            // or whitespace-only token, which marks a sentence break, a pending cancel returns an
            // empty array.
            foreach (string taggedToken in taggedTokens)
            {
                if (String.IsNullOrWhiteSpace(taggedToken)) {
                    if (Cancelled) return new string[0];
                    tokens = new List<string>();
                } else {
                    tokens.Add(taggedToken);
                }
                // On the 1002nd token loops is 1001 at this check, so the first '.' goes out then.
                // After the reset and the increment below, another follows every 1001 tokens.
                if (loops > 1000 && WriteProgress != null) {
                    var ea = new CoreTechEventArgs(null);
                    ea.Message = ".";
                    WriteProgress(this, ea);
                    loops = 0;
                }
                loops++;
            }
            if (WriteProgress != null) {
                var ea = new CoreTechEventArgs(null);
                ea.Message = "Completed" + Environment.NewLine;
                WriteProgress(this, ea);
            }
            return sentenceTokens.ToArray();
        }

        /// <summary>
        /// Re-raises with the decomposer as sender, so subscribers can tell its messages from this
        /// instance's own.
        /// </summary>
        private void m_morphDecomposer_WriteProgress(object sender, CoreTechEventArgs e)
        {
            if (WriteProgress != null)
            {
                WriteProgress(sender, e);
            }
        }
        #endregion

        /// <summary>
        /// Only file input is supported; this always throws NotSupportedException.
        /// </summary>
        public string[] ProcessString(string textToProcess)
        {
            throw new NotSupportedException();
        }
    }
}
