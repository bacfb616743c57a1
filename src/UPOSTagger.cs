/*
 * Assigns part-of-speech tags to text files for one language. Each file is tokenised, then run
 * through the Java annotator from ./Scripts/marmot.jar with the language's -UPOS-FULL.tagger
 * model. ProcessFiles loops over ProcessFile, which tokenises the file and calls RunTagger.
 * RunTagger runs the annotator and then a conversion executable that writes the result beside the
 * input file, clears ./Temp and returns that file's lines. The Cancelled flag is shared with the
 * tokeniser, whose progress messages are forwarded through WriteProgress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;

namespace ObtaRel.CoreTech.Interface
{
    public class UPOSTagger : ICoreTechnology
    {
        #region Member variables
        readonly string c_hunPOSTaggerName = Environment.CurrentDirectory + "./Main/Tagger/hunpos-tag.exe";
        bool m_fIsCancelled;
        List<string> m_taggedTokens;
        string[] m_currentTokens;
        int m_currentTokenIndex;
        /// <summary>
        /// Runs before tagging on every file. It is either the caller's tokeniser or one built in
        /// the constructor.
        /// </summary>
        ICoreTechnology m_tokeniser;
        #endregion

        #region Constructors
        /// <summary>
        /// Rejects Languages.NONE and a missing ./Main/Tagger/L-UPOS-FULL.tagger model with
        /// ArgumentException before any tokeniser is created. With no tokeniser supplied, one is
        /// built from the language's sentence separator in SharedUtils. A supplied one is used as
        /// is, so its Cancelled flag and WriteProgress subscribers are shared with the caller.
        /// </summary>
        public UPOSTagger(Languages lang, AfricanLanguageTokeniser tokeniser = null)
        {
            if(lang == Languages.NONE)
            {
                throw new ArgumentException("Please specify a valid language.");
            }

            LanguageInfo = lang;
            if (!File.Exists("./Main/Tagger/" + LanguageInfo.ToString() + "-UPOS-FULL.tagger"))
                throw new ArgumentException("Could not find the required POS tagger files and models." + Environment.NewLine + "./Main/Tagger/" + LanguageInfo.ToString() + "-UPOS-FULL.tagger");

            if(tokeniser == null)
                m_tokeniser = new AfricanLanguageTokeniser(SharedUtils.GetSentenceSeparator(LanguageInfo));
            else
            {
                m_tokeniser = tokeniser;
            }

            m_tokeniser.WriteProgress += new RunCoreTechEvent(m_tokeniser_WriteProgress);
        }
        #endregion

        #region Public functions
        /// <summary>
        /// Returns one array of lines per file, in input order. If a cancel is already set, an
        /// empty outer array comes back before validation, so a null argument does not throw in
        /// that state. A cancel seen after any file drops the earlier results.
        /// </summary>
        public string[][] ProcessFiles(FileInfo[] filesToProcess, bool printOutput, bool morphTagger, bool morphDecomposer)
        {
            if (Cancelled)
                return new string[0][];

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
        /// Cancellation is checked on entry and again after tokenising. A null file throws; a file
        /// that does not exist returns an empty array. The morphTagger and morphDecomposer flags
        /// reach the tokeniser unchanged. Its tokens are passed to RunTagger, but the returned
        /// lines come from the converter's result file.
        /// </summary>
        public string[] ProcessFile(FileInfo fileToProcess, bool printOutput, bool morphTagger, bool morphDecomposer)
        {
            if (Cancelled)
                return new string[0];

            if (fileToProcess == null)
                throw new ArgumentException("Must specify one or more files to tag");

            if (!File.Exists(fileToProcess.FullName))
                return new string[0];
            string[] tokenisedTokens = m_tokeniser.ProcessFile(fileToProcess, printOutput, morphTagger, morphDecomposer);

            if (Cancelled)
                return new string[0];

            if (WriteProgress != null) {
                var ea = new CoreTechEventArgs(fileToProcess);
                ea.Message = "Running POS tagging: " + fileToProcess.FullName + Environment.NewLine;
                WriteProgress(this, ea);
            }
            return RunTagger(tokenisedTokens, fileToProcess, printOutput);
        }
        #endregion

        #region Public properties
        public string CoreTechNameString
        {
            get { return "SimplifiedPOS"; }
        }

        public Languages LanguageInfo { get; set; }

        public bool Cancelled
        {
            // True when either this instance or the tokeniser is cancelled. Setting it copies the
            // value to both, so assigning false also clears a cancel raised in the tokeniser.
            get {return m_fIsCancelled || (m_tokeniser != null && m_tokeniser.Cancelled); }
            set 
            { 
                m_fIsCancelled = value;
                if(m_tokeniser != null)
                    m_tokeniser.Cancelled = m_fIsCancelled; 
            }
        }
        #endregion

        #region Public events
        public event RunCoreTechEvent WriteProgress;
        #endregion

        #region Private functions
        /// <summary>
        /// For input dir/a.txt and language L, the annotator writes
        /// ./Temp/SimplifiedPOS.L.marmot.a.txt and the converter writes dir/SimplifiedPOS.L.a.txt.
        /// The branches differ in where the annotator reads the tokeniser's output. With
        /// printOutput it reads dir/Tokeniser.L.a.txt beside the input, otherwise
        /// ./Temp/Tokeniser.L.a.txt, so that file must be in the matching place when this runs.
        /// </summary>
        private string[] RunTagger(string[] tokens, FileInfo fileToProcess, bool printOutput)
        {
            if (Cancelled)
                return new string[0];

            var marmotTextPos = "./Temp/" + CoreTechNameString + "." + LanguageInfo.ToString() + ".marmot." + fileToProcess.Name;
            var resultFilename = Path.Combine(fileToProcess.DirectoryName, CoreTechNameString + "." + LanguageInfo.ToString() + "." + fileToProcess.Name);
            if (printOutput)
            {
                // Run Marmot
                Process procMarmot = new Process();
                ProcessStartInfo infoMarmot = new ProcessStartInfo();
                infoMarmot.WindowStyle = ProcessWindowStyle.Hidden;
                infoMarmot.FileName = @"cmd.exe";
                // form-index=0 has the annotator take word forms from the first column of the
                // tokeniser file. Because it runs through cmd.exe /C, java must be found by the
                // shell.
                infoMarmot.Arguments = @"/C java -cp ./Scripts/marmot.jar marmot.morph.cmd.Annotator -model-file ./Main/Tagger/" + LanguageInfo.ToString() + "-UPOS-FULL.tagger -test-file form-index=0,\"" + fileToProcess.DirectoryName + "/" + "Tokeniser." + LanguageInfo.ToString() + "." + fileToProcess.Name + @""" -pred-file """ + marmotTextPos + @"""";
                Console.WriteLine(infoMarmot.FileName + infoMarmot.Arguments);
                procMarmot.StartInfo = infoMarmot;
                procMarmot.Start();
                // Waiting here makes sure the prediction file is complete before the converter
                // reads it.
                procMarmot.WaitForExit();
                procMarmot.Dispose();

                string scriptsPath = "./Scripts";
                string convertersFilename = "script.[1]-[A-B]Conversion.exe";
                string convertersFullPath = Path.Combine(scriptsPath, convertersFilename);
                Process procConverter = new Process();
                ProcessStartInfo infoConverter = new ProcessStartInfo();
                infoConverter.WindowStyle = ProcessWindowStyle.Hidden;
                infoConverter.FileName = convertersFullPath;
                infoConverter.Arguments = @" -i """ + marmotTextPos + @""" -o ""./Temp/timbl-formatted." + LanguageInfo.ToString() + ".txt\" -u \"" + resultFilename + "\"";
                Console.WriteLine(infoConverter.FileName + infoConverter.Arguments);
                procConverter.StartInfo = infoConverter;
                procConverter.Start();
                procConverter.WaitForExit();
                procConverter.Dispose();
            }
            else
            {
                // Run Marmot
                Process procMarmot = new Process();
                ProcessStartInfo infoMarmot = new ProcessStartInfo();
                infoMarmot.WindowStyle = ProcessWindowStyle.Hidden;
                infoMarmot.FileName = @"cmd.exe";
                // Here the prediction path is spelled out rather than taken from marmotTextPos,
                // but it resolves to the same ./Temp file.
                infoMarmot.Arguments = @"/C java -cp ./Scripts/marmot.jar marmot.morph.cmd.Annotator -model-file ./Main/Tagger/" + LanguageInfo.ToString() + "-UPOS-FULL.tagger -test-file form-index=0,\"./Temp/Tokeniser." + LanguageInfo.ToString() + "." + fileToProcess.Name + "\" -pred-file \"./Temp/" + CoreTechNameString + "." + LanguageInfo.ToString() + ".marmot." + fileToProcess.Name + "\"";
                Console.WriteLine(infoMarmot.FileName + infoMarmot.Arguments);
                procMarmot.StartInfo = infoMarmot;
                procMarmot.Start();
                procMarmot.WaitForExit();
                procMarmot.Dispose();

                string scriptsPath = "./Scripts";
                string convertersFilename = "script.[1]-[A-B]Conversion.exe";
                string convertersFullPath = Path.Combine(scriptsPath, convertersFilename);
                Process procConverter = new Process();
                ProcessStartInfo infoConverter = new ProcessStartInfo();
                infoConverter.WindowStyle = ProcessWindowStyle.Hidden;
                infoConverter.FileName = convertersFullPath;
                infoConverter.Arguments = " -i \"./Temp/" + CoreTechNameString + "." + LanguageInfo.ToString() + ".marmot." + fileToProcess.Name + "\" -o ./Temp/timbl-formatted." + LanguageInfo.ToString() + ".txt -u \"" + resultFilename + "\"";
                Console.WriteLine(infoConverter.FileName + infoConverter.Arguments);
                procConverter.StartInfo = infoConverter;
                procConverter.Start();
                procConverter.WaitForExit();
                procConverter.Dispose();
            }

            // Empty and delete all remaining files in Temp.
            string[] tempFiles = Directory.GetFiles("./Temp");
            // Deletes every file in ./Temp, including the tokeniser and prediction files the two
            // steps just used. The result file is kept because it sits in the input's directory.
            for (int i = 0; i < tempFiles.Length; i++)
                File.Delete(tempFiles[i]);
            // The tagged tokens are read back from the result file the converter wrote.
            m_taggedTokens = new List<string>(File.ReadAllLines(resultFilename));

            if (WriteProgress != null) {
                var ea = new CoreTechEventArgs(null);
                ea.Message = "Completed." + Environment.NewLine;
                WriteProgress(this, ea);
            }
            return m_taggedTokens.ToArray();
        }

        /// <summary>
        /// Re-raises with the tokeniser as sender, so subscribers can tell its messages from this
        /// instance's own.
        /// </summary>
        private void m_tokeniser_WriteProgress(object sender, CoreTechEventArgs e)
        {
            if (WriteProgress != null)
            {
                WriteProgress(sender, e);
            }
        }
        #endregion

        /// <summary>
        /// Implemented explicitly, so it can be reached only through an ICoreTechnology reference,
        /// and it always throws NotSupportedException.
        /// </summary>
        string[] ICoreTechnology.ProcessString(string textToProcess)
        {
            throw new NotSupportedException();
        }
    }
}
