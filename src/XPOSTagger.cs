/*
 * Assigns full part-of-speech tags to text files for one language, following the same tokenise,
 * annotate, convert and clean-up sequence as UPOSTagger but with the -XPOS-FULL.tagger model.
 * ProcessFile always calls the tokeniser with both morphology flags false. RunTagger then runs the
 * Java annotator and the conversion executable, clears ./Temp and returns the lines of the result
 * file written beside the input. RunTagger also stores the tokens and resets an index that
 * posTagProcess_OutputDataReceived uses to line up tab-separated tagger output with the input
 * tokens, appending to the shared m_taggedTokens list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;

namespace ObtaRel.CoreTech.Interface
{
    public class XPOSTagger : ICoreTechnology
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
        /// Rejects Languages.NONE, then a missing XPOS-FULL.tagger model under ./Main/Tagger, both
        /// with ArgumentException. With no tokeniser supplied, one is built from the language's
        /// sentence separator. A supplied one is shared with the caller, including its Cancelled
        /// flag and progress subscribers.
        /// </summary>
        public XPOSTagger(Languages lang, AfricanLanguageTokeniser tokeniser = null)
        {
            if(lang == Languages.NONE)
            {
                throw new ArgumentException("Please specify a valid language.");
            }

            LanguageInfo = lang;
            if (!File.Exists("./Main/Tagger//" + LanguageInfo.ToString() + "-XPOS-FULL.tagger"))
                throw new ArgumentException("Could not find the required POS tagger files and models." + Environment.NewLine + "./Main/Tagger//" + LanguageInfo.ToString() + "-XPOS-FULL.tagger");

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
        /// Returns one array of lines per file, in input order. A cancel that is already set
        /// returns an empty outer array before the null or empty check. A cancel seen after any
        /// file discards the results gathered so far.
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

        public string[] ProcessFile(FileInfo fileToProcess, bool printOutput, bool morphTagger, bool morphDecomposer)
        {
            // Cancellation is checked on entry and again after tokenising. A null file throws, and
            // a file that does not exist returns an empty array.
            if (Cancelled)
                return new string[0];

            if (fileToProcess == null)
                throw new ArgumentException("Must specify one or more files to tag");

            if (!File.Exists(fileToProcess.FullName))
                return new string[0];
            // The caller's morphTagger and morphDecomposer flags are not forwarded; the tokeniser
            // is always called with both false.
            string[] tokenisedTokens = m_tokeniser.ProcessFile(fileToProcess, printOutput, false, false);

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
            get { return "FullPOS"; }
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
        /// For input dir/a.txt and language L, predictions go to ./Temp/FullPOS.L.marmot.a.txt and
        /// the final result to dir/FullPOS.L.a.txt. With printOutput the annotator reads
        /// dir/Tokeniser.L.a.txt beside the input, otherwise ./Temp/Tokeniser.L.a.txt.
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
                infoMarmot.Arguments = @"/C java -cp ./Scripts/marmot.jar marmot.morph.cmd.Annotator -model-file ./Main/Tagger/" + LanguageInfo.ToString() + "-XPOS-FULL.tagger -test-file form-index=0,\"" + fileToProcess.DirectoryName + "/" + "Tokeniser." + LanguageInfo.ToString() + "." + fileToProcess.Name + @""" -pred-file """ + marmotTextPos + @"""";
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
                // Unlike UPOSTagger, this converter gets only the prediction file (-i) and the
                // final output path (-u).
                infoConverter.Arguments = @" -i """ + marmotTextPos + @""" -u """ + resultFilename + @"""";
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
                infoMarmot.Arguments = @"/C java -cp ./Scripts/marmot.jar marmot.morph.cmd.Annotator -model-file ./Main/Tagger/" + LanguageInfo.ToString() + "-XPOS-FULL.tagger -test-file form-index=0,\"./Temp/Tokeniser." + LanguageInfo.ToString() + "." + fileToProcess.Name + "\" -pred-file \"./Temp/" + CoreTechNameString + "." + LanguageInfo.ToString() + ".marmot." + fileToProcess.Name + "\"";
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
                infoConverter.Arguments = " -i \"./Temp/" + CoreTechNameString + "." + LanguageInfo.ToString() + ".marmot." + fileToProcess.Name + "\" -u \"" + resultFilename + "\"";
                Console.WriteLine(infoConverter.FileName + infoConverter.Arguments);
                procConverter.StartInfo = infoConverter;
                procConverter.Start();
                procConverter.WaitForExit();
                procConverter.Dispose();
            }

            // Empty and delete all remaining files in Temp.
            string[] tempFiles = Directory.GetFiles("./Temp");
            // Removes every file in ./Temp, including the tokeniser and prediction files just
            // used. The result file survives because it is in the input's directory.
            for (int i = 0; i < tempFiles.Length; i++)
                File.Delete(tempFiles[i]);
            // This list is what gets returned, and it is also the list the output handler appends
            // to.
            m_taggedTokens = new List<string>(File.ReadAllLines(resultFilename));
            try
            {
                int length = 0;
                List<string> sentenceTokens = new List<string>(11000);
                // Sets the shared token array and resets the index that
                // posTagProcess_OutputDataReceived reads, so that matching starts at the first
                // token.
                m_currentTokens = tokens;
                m_currentTokenIndex = 0;

                for (int i = 0; i < tokens.Length; i++)
                {
                    if (Cancelled)
                        return new string[0];

                    string token = tokens[i];
                    // Every token is collected until the summed token length reaches 10000
                    // characters; after that, only Environment.NewLine tokens fail this test and
                    // are left out. Tokens that pass continue straight to the next one, except the
                    // last token. So the second cancel check runs only for skipped newline tokens
                    // and after the final token.
                    if (length < 10000 || token != Environment.NewLine)
                    {
                        length += token.Length;
                        sentenceTokens.Add(token);

                        if (i < tokens.Length - 1)
                            continue;
                    }

                    if (Cancelled)
                        return new string[0];
                }
            }
            catch (Exception e)
            {
                // Any exception raised in the loop is rethrown wrapped, with the original kept as
                // InnerException.
                throw new Exception("POS Tagger:", e);
            }
            if (WriteProgress != null) {
                var ea = new CoreTechEventArgs(null);
                ea.Message = "Completed." + Environment.NewLine;
                WriteProgress(this, ea);
            }
            return m_taggedTokens.ToArray();
        }

        /// <summary>
        /// Handles one line of a tagger process's standard output. The line is dropped if it is
        /// null, a single tab, arrives after cancellation, or is blank while the entry at the
        /// previous token index is also blank; the last rule collapses runs of blank lines. A line
        /// with two or more tab fields stores the current token with the second field as its tag. A
        /// one-field line is stored with its tabs trimmed.
        /// </summary>
        private void posTagProcess_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data == "\t" || e.Data == null || Cancelled || m_currentTokenIndex > 0 && string.IsNullOrWhiteSpace(m_taggedTokens[m_currentTokenIndex - 1]) && String.IsNullOrWhiteSpace(e.Data))
                return;

            string[] splitOutputData = e.Data.Split('\t');
            if (splitOutputData.Length > 1)
            {
                // When the tagger's form does not contain the expected token, and this is not the
                // first token, the index moves ahead to find a token it does contain.
                if (!splitOutputData[0].Contains(m_currentTokens[m_currentTokenIndex]) && m_currentTokenIndex > 0)
                {
                    int additionalTokens;
                    // additionalTokens rises twice per round, once in the test and once after the
                    // empty body, and each test advances the index. It therefore ends at 1, 3, 5,
                    // 7 or 9 when the match is found 1 to 5 steps ahead, or at 11 after five
                    // misses. A match two tokens ahead leaves 3 and is accepted.
                    for (additionalTokens = 0; ++additionalTokens < 10 && !splitOutputData[0].Contains(m_currentTokens[++m_currentTokenIndex]); additionalTokens++)
                    {
                    }
                    // Both 9 and 11 land here, so a match only at the fifth step counts as no
                    // match. Setting Cancelled also cancels the tokeniser, and from then on every
                    // later line is dropped.
                    if (additionalTokens >= 8)
                    {
                        Console.WriteLine("Inconsistent POS tagging.\r\nInput: {0} \t Output: {1}", splitOutputData[0], m_currentTokens[m_currentTokenIndex]);
                        // Prints the four tokens before the current index and the three after it.
                        Console.WriteLine("Additional context: {0} {1} {2} {3} {4} {5} {6} {7}", m_currentTokens[m_currentTokenIndex - 4], m_currentTokens[m_currentTokenIndex - 3], m_currentTokens[m_currentTokenIndex - 2], m_currentTokens[m_currentTokenIndex - 1], m_currentTokens[m_currentTokenIndex], m_currentTokens[m_currentTokenIndex + 1], m_currentTokens[m_currentTokenIndex + 2], m_currentTokens[m_currentTokenIndex + 3]);
                        Cancelled = true;
                        return;
                    }
                }

                // The stored form is the input token's own spelling, joined by a tab to the
                // tagger's tag.
                m_taggedTokens.Add(m_currentTokens[m_currentTokenIndex] + '\t' + splitOutputData[1]);
            }
            else
                m_taggedTokens.Add(e.Data.Trim('\t'));
            // The index advances once per stored line, keeping it in step with the next expected
            // token.
            m_currentTokenIndex++;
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
        /// Reachable only through an ICoreTechnology reference; it always throws
        /// NotSupportedException.
        /// </summary>
        string[] ICoreTechnology.ProcessString(string textToProcess)
        {
            throw new NotSupportedException();
        }
    }
}
