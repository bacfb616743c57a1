/*
 * Runs a core technology from the command line. The constructor parses the arguments into a
 * CoreTechArguments and subscribes console handlers to the wrapper's events; Run then either
 * prints usage or passes the arguments to CoreTechWrapper.Run. Options are pairs: a name prefixed
 * by '-' or '/', followed by its value. Text that cannot be placed is collected in
 * UnknownArguments. During processing the handlers print progress and ask the user whether to
 * continue with a file that looks already processed.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace ObtaRel.CoreTech.Interface
{
    /// <summary>
    /// The values follow the Win32 ShowWindow show-command codes; ShowMaximized and Maximize are
    /// both 3.
    /// </summary>
    enum WindowShowStyle : uint
    {
        Hide = 0,
        ShowNormal = 1,
        ShowMinimized = 2,
        ShowMaximized = 3,
        Maximize = 3,
        ShowNormalNoActivate = 4,
        Show = 5,
        Minimize = 6,
        ShowMinNoActivate = 7,
        ShowNoActivate = 8,
        Restore = 9,
        ShowDefault = 10
    }

    class RunCMDCore
    {
        /// <summary>
        /// Set once in the constructor and read by Run. With no arguments it holds a fresh
        /// CoreTechArguments.
        /// </summary>
        private CoreTechArguments m_cmdArgs;
        /// <summary>
        /// Matches an option token: optional leading spaces, one or more '-' or '/' characters,
        /// then the name captured as ARG. "--Input" and "/input" both become input after
        /// lowercasing.
        /// </summary>
        private readonly Regex m_cmdRegex = new Regex(@"^\s*[-/]+(?<ARG>.+)$");
        /// <summary>
        /// Created only when arguments are present, which Program ensures before it builds this
        /// class.
        /// </summary>
        private CoreTechWrapper m_wrapper;

        public RunCMDCore(string[] args)
        {
            if ((args != null) && (args.Length > 0))
            {
                m_cmdArgs = parseStringsToArgs(args);

                m_wrapper = new CoreTechWrapper();
                m_wrapper.IllegalFileForProcessing += new CoreTechWrapper.RunCoreTechEvent(wrapper_IllegalFileForProcessing);
                m_wrapper.ProcessingCompleted += new CoreTechWrapper.RunCoreTechEvent(wrapper_ProcessingCompleted);
                m_wrapper.ProcessingFileCompleted += new CoreTechWrapper.RunCoreTechEvent(wrapper_ProcessingFileCompleted);
                m_wrapper.ProcessingFileStarts += new CoreTechWrapper.RunCoreTechEvent(wrapper_ProcessingFileStarts);
                m_wrapper.ProcessingStarts += new CoreTechWrapper.RunCoreTechEvent(wrapper_ProcessingStarts);
                m_wrapper.WriteMessage += new CoreTechWrapper.RunCoreTechEvent(m_wrapper_WriteMessage);
            }
            else
            {
                m_cmdArgs = new CoreTechArguments();
            }
        }

        public void Run()
        {
            // Usage output takes priority over processing: asking for help, or leaving out a
            // required argument, stops here without calling the wrapper.
            string missingArguments = m_cmdArgs.MissingArguments();

            if (m_cmdArgs.Usage || !string.IsNullOrWhiteSpace(missingArguments))
            {
                Console.WriteLine(GetUsage());

                // The list of missing arguments is shown only when help was not asked for.
                if (!m_cmdArgs.Usage)
                {
                    Console.WriteLine("The following required arguments are missing");
                    Console.WriteLine(missingArguments);
                }

                return;
            }
            else
            {
                m_wrapper.Run(m_cmdArgs, null, null);
            }
        }

        /// <summary>
        /// Builds the help text Run prints. Its option names and coretech values mirror the cases
        /// in parseStringsToArgs.
        /// </summary>
        private string GetUsage()
        {
            StringBuilder usage = new StringBuilder("Commandline tool to run the respective ObtaRel core technologies.");
            usage.AppendLine();
            usage.AppendLine("Usage: NCHLT-Taggers.exe -i <InputTextFiles> -l <Language> -c <CoreTech>");
            usage.AppendLine("\te.g. NCHLT-Taggers.exe -i isiZulu.Input.txt -l ZU -c token");
            usage.Append("\t");
            usage.Append("-i|input\tInput text file(s) to process for the particular language.");
            usage.AppendLine("To run multiple files, separate file paths with a \';\'");
            usage.Append("\t");
            usage.AppendLine("-l|language\tProcessing language. Must be one of the following:");
            usage.AppendLine("\t\t<NR|SS|XH|ZU>");
            usage.Append("\t");
            usage.AppendLine("-c|coretech\tCore technology to run. Must be one of the following:");
            usage.AppendLine("\t\t<token|sentence|upos|xpos|lem|md|mt>");

            return usage.ToString();
        }

        /// <summary>
        /// Walks the arguments left to right, taking an option and its value in each step. For "-i
        /// a.txt;b.txt -l zu -c token": at 0, i moves to 1 and FilesToProcess becomes [a.txt,
        /// b.txt]. The loop then reaches -l at 2, giving ZU, and -c at 4, setting Tokeniser.
        /// </summary>
        private CoreTechArguments parseStringsToArgs(string[] args)
        {
            CoreTechArguments cmdArgs = new CoreTechArguments();
            StringBuilder unknownArguments = new StringBuilder();
            // Every setting starts unset (no files, NONE language and core technology), so absent
            // or unrecognised options leave these values.
            cmdArgs.Usage = false;
            cmdArgs.FilesToProcess = new String[0];
            cmdArgs.CoreTechType = CoreTechs.NONE;
            cmdArgs.Language = Languages.NONE;
            cmdArgs.UnknownArguments = string.Empty;

            for (int i = 0; i < args.Length; i++)
            {
                Match match = m_cmdRegex.Match(args[i]);

                if (match.Success)
                {
                    i++; //Since the command line arguments have the option and the argument. i.e: ls -l
                    string argument = match.Groups["ARG"].Value.ToLowerInvariant();

                    // An option in the last position has no value and is dropped.
                    if (i >= args.Length)
                        break;

                    //Check the next element. If it is one of the other arguments, then go back one index and continue
                    if (m_cmdRegex.IsMatch(args[i]))
                    {
                        // Stepping back lets the next pass read that token as an option itself. In
                        // "-l -c XH", -l is skipped and -c receives XH.
                        i--; //To counter the i++ in the for loop

                        //There is no value. i.e: exe -l -c PC
                        continue;
                    }

                    switch (argument)
                    {
                        // Help ends parsing at once, ignoring later tokens. Like any option, it
                        // only reaches this case when a value follows it.
                        case "?":
                            cmdArgs.Usage = true;
                            return cmdArgs;

                        case "i":
                        case "input":
                            {   
                                //Technically, we can Process multiple files, so we accept an argument that is semi-colon delimited
                                string[] fileNames = args[i].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                                // Empty pieces are removed, so "a.txt;;b.txt;" gives two files. A
                                // later -i replaces the earlier list rather than adding to it.
                                cmdArgs.FilesToProcess = fileNames;
                                break;
                            }
                        case "l":
                        case "language":
                            {
                                // An unrecognised language name gives Languages.NONE.
                                cmdArgs.Language = SharedUtils.GetLanguageFromString(args[i]);
                                break;
                            }
                        case "c":
                        case "coretech":
                            {
                                // Values are compared case-insensitively; anything not listed
                                // leaves CoreTechType at NONE.
                                switch (args[i].ToLowerInvariant())
                                {
                                    case "token":
                                        cmdArgs.CoreTechType = CoreTechs.Tokeniser;
                                        break;

                                    case "sentence":
                                        cmdArgs.CoreTechType = CoreTechs.Sentenciser;
                                        break;

                                    case "upos":
                                        cmdArgs.CoreTechType = CoreTechs.UPOS;
                                        break;

                                    case "xpos":
                                        cmdArgs.CoreTechType = CoreTechs.XPOS;
                                        break;

                                    case "lem":
                                        cmdArgs.CoreTechType = CoreTechs.LEM;
                                        break;

                                    case "md":
                                        cmdArgs.CoreTechType = CoreTechs.MD;
                                        break;

                                    case "mt":
                                        cmdArgs.CoreTechType = CoreTechs.MT;
                                        break;

                                    default:
                                        break;
                                }
                                break;
                            }
                        default:
                            // The unknown option name is recorded on its own line; its value has
                            // already been stepped past and is not recorded.
                            unknownArguments.AppendLine(match.Groups["ARG"].Value);
                            break;
                    }
                }
                else
                {
                    // A bare value with no option is recorded, and so is the next token when that
                    // is not an option, with nothing between them. "foo bar -l ZU" adds "foobar"
                    // and still parses -l.
                    unknownArguments.Append(args[i]);

                    if ((i + 1 < args.Length) && !m_cmdRegex.IsMatch(args[i + 1]))
                    {
                        i++;
                        unknownArguments.Append(args[i]);
                    }
                }
            }

            cmdArgs.UnknownArguments = unknownArguments.ToString();
            return cmdArgs;
        }

        #region WrapperEventHandlers

        private void wrapper_ProcessingStarts(object sender, CoreTechEventArgs e)
        {
        }

        private void wrapper_ProcessingFileStarts(object sender, CoreTechEventArgs e)
        {
            Console.Write("Processing file: ");
            Console.WriteLine(e.CurrentFile.FullName);
        }

        private void wrapper_ProcessingFileCompleted(object sender, CoreTechEventArgs e)
        {
            Console.Write("Writing output file: ");
            Console.WriteLine(e.CurrentFile.FullName);
        }

        private void wrapper_ProcessingCompleted(object sender, CoreTechEventArgs e)
        {
            Console.WriteLine("Done.");
        }

        /// <summary>
        /// Blocks until a key is pressed. Only Y, with or without shift, lets the file go ahead;
        /// any other key sets e.Cancelled, which carries the choice back in the event arguments.
        /// </summary>
        private void wrapper_IllegalFileForProcessing(object sender, CoreTechEventArgs e)
        {
            Console.WriteLine("The file: " + e.CurrentFile.FullName + Environment.NewLine + " appears to be previously processed. To ensure the processes completes correctly, the input should follow the entire training pipeline." + Environment.NewLine + "Please select a valid file for input.");

            if (Console.ReadKey().Key != ConsoleKey.Y)
            {
                Console.WriteLine("Cancelled");
                e.Cancelled = true;
            }
            else
            {
                e.Cancelled = false;
            }
        }

        void m_wrapper_WriteMessage(object sender, CoreTechEventArgs e)
        {
            // Null arguments and blank messages are ignored. Messages are written without a
            // newline, so the sender controls line breaks.
            if ((e != null) && !string.IsNullOrWhiteSpace(e.Message))
            {
                Console.Write(e.Message);
            }
        }

        #endregion
    }
}
