/*
 * Drives the main window through its controls. One test runs a tokenising job and waits for it to
 * finish; the other clicks Run with no file chosen. Find locates a control by name anywhere in the
 * form.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ObtaRel.CoreTech.Interface.Tests
{
    /// <summary>
    /// Needs a display: .ci/run runs the tests under Xvfb.
    /// </summary>
    public class ToolsFormTests
    {
        static T Find<T>(Form form, string name) where T : Control
        {
            // Throws when no control has the name.
            return (T)form.Controls.Find(name, true)[0];
        }

        [Fact]
        public void RunTokenisesTheChosenFileAndShowsTheWrappersMessages()
        {
            string input = Jobs.NewInput("Inja iyagijima. Umfana uyahamba.");
            // Saved so the test thread's context can be restored after the run.
            SynchronizationContext context = SynchronizationContext.Current;
            using (ToolsForm form = new ToolsForm())
            {
                // The worker captures this context when it starts, so its progress and completion
                // events are posted to this thread.
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                form.Show();
                // The items are descriptions, so selecting by description picks the matching enum
                // value.
                Find<ComboBox>(form, "languageComboBox").SelectedItem = Languages.ZU.GetDescription();
                Find<ComboBox>(form, "coreTechComboBox").SelectedItem = CoreTechs.Tokeniser.GetDescription();
                Find<ListBox>(form, "filesListBox").Items.Add(input);
                Find<Button>(form, "runButton").PerformClick();

                TextBox output = Find<TextBox>(form, "outputTextBox");
                DateTime timeout = DateTime.Now.AddSeconds(60);
                // Run is enabled again only in RunWorkerCompleted; meanwhile DoEvents pumps the
                // posted events, for at most 60 seconds.
                while (!Find<Button>(form, "runButton").Enabled && DateTime.Now < timeout)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                SynchronizationContext.SetSynchronizationContext(context);

                string tokens = Path.Combine(Path.GetDirectoryName(input), "Tokeniser.ZU.input.txt");
                // The wrapper's message reaches the box through ProgressChanged.
                Assert.Contains("Writing output file: " + tokens, output.Text);
                // Ending with "Done." means there was neither an error nor a cancellation.
                Assert.EndsWith("Done." + Environment.NewLine, output.Text);
                Assert.Equal("Inja|iyagijima|.||Umfana|uyahamba|.|", Jobs.Read(tokens));
            }
        }

        [Fact]
        public void RunWithNoFileShowsWhatIsMissingAndWritesNothing()
        {
            using (ToolsForm form = new ToolsForm())
            {
                form.Show();
                Find<ComboBox>(form, "languageComboBox").SelectedItem = Languages.ZU.GetDescription();
                Find<ComboBox>(form, "coreTechComboBox").SelectedItem = CoreTechs.Tokeniser.GetDescription();
                Find<Button>(form, "runButton").PerformClick();

                // The check happens synchronously, inside the click handler.
                Assert.Contains("File(s) to process", Find<TextBox>(form, "outputTextBox").Text);
                // No run started.
                Assert.True(Find<Button>(form, "runButton").Enabled);
            }
        }
    }
}
