namespace ObtaRel.CoreTech.Interface
{
    partial class ToolsForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.languageLabel = new System.Windows.Forms.Label();
            this.languageComboBox = new System.Windows.Forms.ComboBox();
            this.coreTechLabel = new System.Windows.Forms.Label();
            this.coreTechComboBox = new System.Windows.Forms.ComboBox();
            this.filesLabel = new System.Windows.Forms.Label();
            this.filesListBox = new System.Windows.Forms.ListBox();
            this.addFilesButton = new System.Windows.Forms.Button();
            this.clearFilesButton = new System.Windows.Forms.Button();
            this.outputAllFilesCheckBox = new System.Windows.Forms.CheckBox();
            this.runButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.outputTextBox = new System.Windows.Forms.TextBox();
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            // 
            // languageLabel
            // 
            this.languageLabel.AutoSize = true;
            this.languageLabel.Location = new System.Drawing.Point(12, 15);
            this.languageLabel.Name = "languageLabel";
            this.languageLabel.Text = "Language:";
            // 
            // languageComboBox
            // 
            this.languageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.languageComboBox.Location = new System.Drawing.Point(120, 12);
            this.languageComboBox.Name = "languageComboBox";
            this.languageComboBox.Size = new System.Drawing.Size(250, 21);
            // 
            // coreTechLabel
            // 
            this.coreTechLabel.AutoSize = true;
            this.coreTechLabel.Location = new System.Drawing.Point(12, 42);
            this.coreTechLabel.Name = "coreTechLabel";
            this.coreTechLabel.Text = "Core technology:";
            // 
            // coreTechComboBox
            // 
            this.coreTechComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.coreTechComboBox.Location = new System.Drawing.Point(120, 39);
            this.coreTechComboBox.Name = "coreTechComboBox";
            this.coreTechComboBox.Size = new System.Drawing.Size(250, 21);
            // 
            // filesLabel
            // 
            this.filesLabel.AutoSize = true;
            this.filesLabel.Location = new System.Drawing.Point(12, 69);
            this.filesLabel.Name = "filesLabel";
            this.filesLabel.Text = "Input files:";
            // 
            // filesListBox
            // 
            this.filesListBox.HorizontalScrollbar = true;
            this.filesListBox.Location = new System.Drawing.Point(120, 66);
            this.filesListBox.Name = "filesListBox";
            this.filesListBox.Size = new System.Drawing.Size(370, 82);
            // 
            // addFilesButton
            // 
            this.addFilesButton.Location = new System.Drawing.Point(496, 66);
            this.addFilesButton.Name = "addFilesButton";
            this.addFilesButton.Size = new System.Drawing.Size(80, 23);
            this.addFilesButton.Text = "Add files...";
            this.addFilesButton.Click += new System.EventHandler(this.addFilesButton_Click);
            // 
            // clearFilesButton
            // 
            this.clearFilesButton.Location = new System.Drawing.Point(496, 95);
            this.clearFilesButton.Name = "clearFilesButton";
            this.clearFilesButton.Size = new System.Drawing.Size(80, 23);
            this.clearFilesButton.Text = "Clear";
            this.clearFilesButton.Click += new System.EventHandler(this.clearFilesButton_Click);
            // 
            // outputAllFilesCheckBox
            // 
            this.outputAllFilesCheckBox.AutoSize = true;
            this.outputAllFilesCheckBox.Location = new System.Drawing.Point(120, 156);
            this.outputAllFilesCheckBox.Name = "outputAllFilesCheckBox";
            this.outputAllFilesCheckBox.Text = "Output all files";
            // 
            // runButton
            // 
            this.runButton.Location = new System.Drawing.Point(410, 152);
            this.runButton.Name = "runButton";
            this.runButton.Size = new System.Drawing.Size(80, 23);
            this.runButton.Text = "Run";
            this.runButton.Click += new System.EventHandler(this.runButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Enabled = false;
            this.cancelButton.Location = new System.Drawing.Point(496, 152);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(80, 23);
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // outputTextBox
            // 
            this.outputTextBox.Location = new System.Drawing.Point(12, 184);
            this.outputTextBox.Multiline = true;
            this.outputTextBox.Name = "outputTextBox";
            this.outputTextBox.ReadOnly = true;
            this.outputTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.outputTextBox.Size = new System.Drawing.Size(564, 220);
            // 
            // backgroundWorker
            // 
            this.backgroundWorker.WorkerReportsProgress = true;
            this.backgroundWorker.WorkerSupportsCancellation = true;
            this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);
            this.backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker_ProgressChanged);
            this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
            // 
            // ToolsForm
            // 
            this.ClientSize = new System.Drawing.Size(588, 416);
            this.Controls.Add(this.languageLabel);
            this.Controls.Add(this.languageComboBox);
            this.Controls.Add(this.coreTechLabel);
            this.Controls.Add(this.coreTechComboBox);
            this.Controls.Add(this.filesLabel);
            this.Controls.Add(this.filesListBox);
            this.Controls.Add(this.addFilesButton);
            this.Controls.Add(this.clearFilesButton);
            this.Controls.Add(this.outputAllFilesCheckBox);
            this.Controls.Add(this.runButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.outputTextBox);
            this.Name = "ToolsForm";
            this.Text = "Core technologies";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label languageLabel;
        private System.Windows.Forms.ComboBox languageComboBox;
        private System.Windows.Forms.Label coreTechLabel;
        private System.Windows.Forms.ComboBox coreTechComboBox;
        private System.Windows.Forms.Label filesLabel;
        private System.Windows.Forms.ListBox filesListBox;
        private System.Windows.Forms.Button addFilesButton;
        private System.Windows.Forms.Button clearFilesButton;
        private System.Windows.Forms.CheckBox outputAllFilesCheckBox;
        private System.Windows.Forms.Button runButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.TextBox outputTextBox;
        private System.ComponentModel.BackgroundWorker backgroundWorker;
    }
}
