/*
 * Lets the user pick a language, a core technology and input files, then runs the job on a
 * BackgroundWorker so the window stays responsive. The Run button builds the arguments from the
 * controls and starts the worker. DoWork hands the arguments to the shared CoreTechWrapper along
 * with the worker. The wrapper's progress reports and the worker's completion come back to the UI
 * thread as text in the output box. Cancel stops both the worker and the wrapper, and completion
 * re-enables Run.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace ObtaRel.CoreTech.Interface
{
    /// <summary>
    /// Main window: runs the same jobs as the command line on a background worker.
    /// </summary>
    public partial class ToolsForm : Form
    {
        /// <summary>
        /// Kept in the same order as the combo box items added from them, since a selected index is
        /// mapped back through these arrays.
        /// </summary>
        private readonly Languages[] m_languages = { Languages.NR, Languages.XH, Languages.ZU, Languages.SS };
        private readonly CoreTechs[] m_coreTechs = { CoreTechs.Tokeniser, CoreTechs.Sentenciser, CoreTechs.UPOS, CoreTechs.XPOS, CoreTechs.LEM, CoreTechs.MD, CoreTechs.MT };
        /// <summary>
        /// One wrapper serves every run; its event subscriptions are made once, in the constructor.
        /// </summary>
        private CoreTechWrapper m_wrapper = new CoreTechWrapper();

        public ToolsForm()
        {
            InitializeComponent();

            foreach (Languages lang in m_languages)
            {
                languageComboBox.Items.Add(lang.GetDescription());
            }
            foreach (CoreTechs coreTech in m_coreTechs)
            {
                coreTechComboBox.Items.Add(coreTech.GetDescription());
            }

            // With a worker the wrapper reports only for events that have a subscriber.
            m_wrapper.ProcessingStarts += wrapper_Event;
            m_wrapper.ProcessingFileStarts += wrapper_Event;
            m_wrapper.IllegalFileForProcessing += wrapper_Event;
            m_wrapper.ProcessingFileCompleted += wrapper_Event;
            m_wrapper.ProcessingCompleted += wrapper_Event;
            m_wrapper.WriteMessage += wrapper_Event;
        }

        private void addFilesButton_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Multiselect = true;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    filesListBox.Items.AddRange(dialog.FileNames);
                }
            }
        }

        private void clearFilesButton_Click(object sender, EventArgs e)
        {
            filesListBox.Items.Clear();
        }

        private void runButton_Click(object sender, EventArgs e)
        {
            CoreTechArguments args = new CoreTechArguments();
            // A SelectedIndex of -1 means nothing is chosen and gives NONE.
            args.Language = languageComboBox.SelectedIndex < 0 ? Languages.NONE : m_languages[languageComboBox.SelectedIndex];
            args.CoreTechType = coreTechComboBox.SelectedIndex < 0 ? CoreTechs.NONE : m_coreTechs[coreTechComboBox.SelectedIndex];
            args.FilesToProcess = filesListBox.Items.Cast<string>().ToArray();
            args.OutputAllFiles = outputAllFilesCheckBox.Checked;

            string missingArguments = args.MissingArguments();
            // When arguments are missing, the message is shown and no run starts; the buttons are
            // left as they were.
            if (!string.IsNullOrWhiteSpace(missingArguments))
            {
                outputTextBox.AppendText("The following required arguments are missing" + Environment.NewLine + missingArguments);
                return;
            }

            // Run stays disabled until RunWorkerCompleted, because RunWorkerAsync throws while the
            // worker is busy.
            runButton.Enabled = false;
            cancelButton.Enabled = true;
            backgroundWorker.RunWorkerAsync(args);
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // CancelAsync only sets CancellationPending; the wrapper is also told directly.
            backgroundWorker.CancelAsync();
            m_wrapper.Cancel();
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // A false result is reported as cancellation, so RunWorkerCompleted shows
            // "Cancelled."; an exception thrown here reaches it as e.Error.
            if (!m_wrapper.Run((CoreTechArguments)e.Argument, backgroundWorker, e))
            {
                e.Cancel = true;
            }
        }

        private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // This runs on the UI thread; strings are appended as given, so they carry their own
            // line breaks.
            if (e.UserState is string)
            {
                outputTextBox.AppendText((string)e.UserState);
            }
            else if (e.UserState is CoreTechEventArgs)
            {
                // Event arguments passed as the state are reported as a skipped file.
                outputTextBox.AppendText("The file: " + ((CoreTechEventArgs)e.UserState).CurrentFile.FullName + " appears to be previously processed and was skipped." + Environment.NewLine);
            }
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                // The inner exception's message is preferred when there is one.
                outputTextBox.AppendText("!!!ERROR: " + (e.Error.InnerException ?? e.Error).Message + Environment.NewLine);
            }
            else if (e.Cancelled)
            {
                outputTextBox.AppendText("Cancelled." + Environment.NewLine);
            }
            else
            {
                outputTextBox.AppendText("Done." + Environment.NewLine);
            }

            // Reached after success, cancellation and error alike.
            runButton.Enabled = true;
            cancelButton.Enabled = false;
        }

        /// <summary>
        /// The handler does nothing; only the subscriptions matter.
        /// </summary>
        private void wrapper_Event(object sender, CoreTechEventArgs e)
        {
        }
    }
}
