/*
 * Runs one chosen language tool over a list of files and relays its progress to the caller. Run
 * picks the tool from the arguments. For each file it checks for cancellation, may skip files that
 * are already tokenised or tagged, lets the tool process the file, and announces the output path.
 * When a BackgroundWorker is supplied, every notification goes through ReportProgress and the
 * wrapper's own events are not raised; without one, the events fire directly. In both cases a
 * notification is sent only if the matching event has a subscriber. Cancel works by setting the
 * Cancelled flag on whichever tool the current Run created.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace ObtaRel.CoreTech.Interface
{
    public class CoreTechWrapper
    {
        /// <summary>
        /// Tool created by the latest Run. It is reset to null only when Run reaches its end, so
        /// Cancel does nothing before the first Run and after a completed one.
        /// </summary>
        private ICoreTechnology m_toolToRun;
        /// <summary>
        /// When non-null, all progress is sent through ReportProgress on this worker instead of
        /// raising the events below.
        /// </summary>
        private BackgroundWorker m_toolBackgroundWorker;

        /// <summary>
        /// Returns false when cancellation is pending before or after a file is processed, and
        /// true otherwise. Any exception is rethrown wrapped, with the class name as its message.
        /// </summary>
        public bool Run(CoreTechArguments args, BackgroundWorker bw = null, DoWorkEventArgs e = null)
        {
            // This check sits outside the try block, so this ArgumentException reaches the caller
            // unwrapped.
            if (args.FilesToProcess == null || args.Language == Languages.NONE)
            {
                throw new ArgumentException("Must specify a valid language and files to process");
            }

            try
            {
                m_toolBackgroundWorker = bw;

                // Each call builds a fresh tool. Tokeniser wraps the language's sentence
                // separator, while Sentenciser uses that separator directly as the tool.
                switch (args.CoreTechType)
                {
                    case CoreTechs.UPOS:
                        m_toolToRun = new UPOSTagger(args.Language);
                        break;
                    case CoreTechs.XPOS:
                        m_toolToRun = new XPOSTagger(args.Language);
                        break;
                    case CoreTechs.LEM:
                        m_toolToRun = new Lemmatizer(args.Language);
                        break;
                    case CoreTechs.MD:
                        m_toolToRun = new MorphDecomposer(args.Language);
                        break;
                    case CoreTechs.MT:
                        m_toolToRun = new MorphTagging(args.Language);
                        break;
                    case CoreTechs.Tokeniser:
                        m_toolToRun = new AfricanLanguageTokeniser(SharedUtils.GetSentenceSeparator(args.Language));
                        break;
                    case CoreTechs.Sentenciser:
                        m_toolToRun = SharedUtils.GetSentenceSeparator(args.Language);
                        break;
                    default:
                        // This throw is inside the try block, so the caller sees it wrapped by the
                        // catch below.
                        throw new ArgumentException("Unknown core technology");
                }

                // This sets e.Cancel but does not return. With a non-empty file list, the check at
                // the top of the loop then returns false before any file is touched. With an empty
                // list, Run carries on and returns true.
                if (m_toolBackgroundWorker != null && m_toolBackgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                }

                if (ProcessingStarts != null)
                {
                    if (m_toolBackgroundWorker != null)
                    {
                        m_toolBackgroundWorker.ReportProgress(0, "Start process: " + m_toolToRun.CoreTechNameString + Environment.NewLine);
                    }
                    else
                    {
                        ProcessingStarts(this, new CoreTechEventArgs(null));
                    }
                }

                // The handler is attached to the new tool instance on every Run, so messages from
                // the tool and from its inner tools reach WriteMessage.
                m_toolToRun.WriteProgress += toolToRun_WriteProgress;

                foreach (string fileToProcess in args.FilesToProcess)
                {
                    if (m_toolBackgroundWorker != null && m_toolBackgroundWorker.CancellationPending)
                    {
                        e.Cancel = true;
                        return false;
                    }

                    FileInfo inputFile = new FileInfo(fileToProcess);
                    // With a worker, a flagged file is always skipped after its event args are
                    // reported. Without a worker, the handler skips it by setting Cancelled on the
                    // args. If no handler is subscribed, the file is processed normally.
                    if (SharedUtils.FileIsTokenisedOrTagged(inputFile))
                    {
                        if (IllegalFileForProcessing != null)
                        {
                            CoreTechEventArgs eventArgs = new CoreTechEventArgs(inputFile);
                            if (m_toolBackgroundWorker != null)
                            {
                                m_toolBackgroundWorker.ReportProgress(0, eventArgs);
                                continue;
                            }
                            else
                            {
                                IllegalFileForProcessing(this, eventArgs);
                                if (eventArgs.Cancelled)
                                {
                                    continue;
                                }
                            }
                        }
                    }

                    if (ProcessingFileStarts != null)
                    {
                        if (m_toolBackgroundWorker != null)
                        {
                            m_toolBackgroundWorker.ReportProgress(0, "Processing file: " + inputFile.FullName + Environment.NewLine);
                        }
                        else
                        {
                            ProcessingFileStarts(this, new CoreTechEventArgs(inputFile));
                        }
                    }

                    // The returned lines are discarded; the result is whatever the tool writes to
                    // disk. Tokeniser and Sentenciser always write output files, and other tools
                    // write them only when OutputAllFiles is set.
                    m_toolToRun.ProcessFile(inputFile, args.OutputAllFiles || args.CoreTechType == CoreTechs.Tokeniser || args.CoreTechType == CoreTechs.Sentenciser, false, false);
                    if (m_toolBackgroundWorker != null && m_toolBackgroundWorker.CancellationPending)
                    {
                        // need to at least cancel from here now that tool has finished processing
                        return false;
                    }

                    // This matches the naming the tools use for their output files. For example,
                    // C:\d\a.txt run through the Lemmatizer gives
                    // C:\d\Lemmatised.<Language>.a.txt.
                    string fileToWrite = Path.Combine(inputFile.DirectoryName, m_toolToRun.CoreTechNameString + "." + args.Language.ToString() + "." + inputFile.Name);
                    if (ProcessingFileCompleted != null)
                    {
                        if (m_toolBackgroundWorker != null)
                        {
                            m_toolBackgroundWorker.ReportProgress(0, "Writing output file: " + fileToWrite + Environment.NewLine + Environment.NewLine);
                        }
                        else
                        {
                            ProcessingFileCompleted(this, new CoreTechEventArgs(new FileInfo(fileToWrite)));
                        }
                    }
                }

                // With a worker, no completion notice is sent from here.
                if (ProcessingCompleted != null && m_toolBackgroundWorker == null)
                {
                    ProcessingCompleted(this, new CoreTechEventArgs(null));
                }
            }
            catch (Exception ex)
            {
                // The message is just "CoreTechWrapper:"; the real cause is in InnerException.
                throw new Exception(nameof(CoreTechWrapper) + ":", ex);
            }

            m_toolToRun = null;
            return true;
        }

        public void Cancel()
        {
            if (m_toolToRun == null)
            {
                return;
            }

            // Lemmatizer and MorphDecomposer pass this flag down to the tools they wrap, so the
            // whole chain sees it.
            m_toolToRun.Cancelled = true;
        }

        /// <summary>
        /// The sender stays the inner tool that raised the message. With a worker, only the message
        /// text is reported.
        /// </summary>
        private void toolToRun_WriteProgress(object sender, CoreTechEventArgs e)
        {
            if (WriteMessage != null)
            {
                if (m_toolBackgroundWorker != null)
                {
                    m_toolBackgroundWorker.ReportProgress(0, e.Message);
                }
                else
                {
                    WriteMessage(sender, e);
                }
            }
        }

        public delegate void RunCoreTechEvent(object sender, CoreTechEventArgs e);

        public event RunCoreTechEvent ProcessingStarts;

        public event RunCoreTechEvent ProcessingFileStarts;

        /// <summary>
        /// Without a worker, a handler can set Cancelled on the args to skip the file.
        /// </summary>
        public event RunCoreTechEvent IllegalFileForProcessing;

        public event RunCoreTechEvent ProcessingFileCompleted;

        public event RunCoreTechEvent ProcessingCompleted;

        public event RunCoreTechEvent WriteMessage;
    }
}
