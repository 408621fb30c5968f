/*
 * Wizard page where the user picks the installation folder. Showing the page copies the path, and
 * whether it may be edited, from the shared WizardModel into the text box. Each text edit writes
 * straight back to the model, and the browse button opens a folder dialog whose result replaces
 * the text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Installer.Executable.Controls
{
    public class SettingPathPanel : WizardPanelBase
    {
        private Button _btnOpenTargetLocationDialog;
        private Label _lblInstallPathLabel;
        private TextBox _txtInstallPath;
        private Label _lblIntroductionTitle;

        private IContainer components = null;

        public SettingPathPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shared wizard state. It must be assigned before the user types or browses, because both
        /// of those handlers use it without a null check.
        /// </summary>
        public WizardModel Model { get; set; }

        private void _btnOpenTargetLocationDialog_Click(object sender, EventArgs e)
        {
            using (var frmDlg = new FolderBrowserDialog())
            {
                var viewedPath = _txtInstallPath.Text;
                // When the box is locked, only the parent folder may change, so the default
                // product folder is cut off the end and the dialog opens at the parent. For
                // example, "C:\Apps\Prod" (12 chars) with default "Prod" (4) gives a difference of
                // 8, which leaves "C:\Apps\".
                if (!_txtInstallPath.Enabled)
                {
                    var lengthDifference = viewedPath.Length - Model.DefaultProductInstallationPath.Length;
                    if (lengthDifference > 0)
                    {
                        viewedPath = viewedPath.Substring(0, lengthDifference);
                    }
                }

                frmDlg.RootFolder = Environment.SpecialFolder.MyComputer;
                frmDlg.SelectedPath = viewedPath;
                if (frmDlg.ShowDialog() == DialogResult.OK)
                {
                    // A locked path gets the default product folder appended under whatever folder
                    // was chosen, while an editable one takes the chosen folder as it is.
                    _txtInstallPath.Text = _txtInstallPath.Enabled
                        ? frmDlg.SelectedPath
                        : System.IO.Path.Combine(frmDlg.SelectedPath, Model.DefaultProductInstallationPath);
                }
            }
        }

        private void _txtInstallPath_TextChanged(object sender, System.EventArgs e)
        {
            Model.InstallationPath = _txtInstallPath.Text;
        }

        private void SettingPathPanel_VisibleChanged(object sender, EventArgs e)
        {
            // The text is reloaded on every visibility change, so it picks up model edits made on
            // other pages. Assigning Text also raises TextChanged, which writes the same value
            // back to the model.
            _txtInstallPath.Text = Model != null ? Model.InstallationPath : string.Empty;
            _txtInstallPath.Enabled = Model != null && Model.CanEditInstallationPath;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._btnOpenTargetLocationDialog = new System.Windows.Forms.Button();
            this._lblInstallPathLabel = new System.Windows.Forms.Label();
            this._txtInstallPath = new System.Windows.Forms.TextBox();
            this._lblIntroductionTitle = new System.Windows.Forms.Label();
            this.SuspendLayout();

            // 
            // _btnOpenTargetLocationDialog
            // 
            this._btnOpenTargetLocationDialog.Location = new System.Drawing.Point(350, 135);
            this._btnOpenTargetLocationDialog.Name = "_btnOpenTargetLocationDialog";
            this._btnOpenTargetLocationDialog.Size = new System.Drawing.Size(25, 20);
            this._btnOpenTargetLocationDialog.TabIndex = 1;
            this._btnOpenTargetLocationDialog.Text = "...";
            this._btnOpenTargetLocationDialog.UseVisualStyleBackColor = true;
            this._btnOpenTargetLocationDialog.Click += new System.EventHandler(this._btnOpenTargetLocationDialog_Click);

            // 
            // _lblInstallPathLabel
            // 
            this._lblInstallPathLabel.AutoSize = true;
            this._lblInstallPathLabel.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lblInstallPathLabel.Location = new System.Drawing.Point(15, 115);
            this._lblInstallPathLabel.Name = "_lblInstallPathLabel";
            this._lblInstallPathLabel.Size = new System.Drawing.Size(104, 15);
            this._lblInstallPathLabel.TabIndex = 28;
            this._lblInstallPathLabel.Text = "Cesta k instalaci: ";

            // 
            // _txtInstallPath
            // 
            this._txtInstallPath.Enabled = false;
            this._txtInstallPath.Location = new System.Drawing.Point(15, 135);
            this._txtInstallPath.MaxLength = 255;
            this._txtInstallPath.Name = "_txtInstallPath";
            this._txtInstallPath.Size = new System.Drawing.Size(330, 20);
            this._txtInstallPath.TabIndex = 0;
            this._txtInstallPath.TextChanged += new System.EventHandler(this._txtInstallPath_TextChanged);

            // 
            // _lblIntroductionTitle
            // 
            this._lblIntroductionTitle.AutoSize = true;
            this._lblIntroductionTitle.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lblIntroductionTitle.Location = new System.Drawing.Point(15, 20);
            this._lblIntroductionTitle.Name = "_lblIntroductionTitle";
            this._lblIntroductionTitle.Size = new System.Drawing.Size(262, 15);
            this._lblIntroductionTitle.TabIndex = 33;
            this._lblIntroductionTitle.Text = "Zadejte cestu, kam chcete instalovat produkt";

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;

            this.Controls.Add(this._lblIntroductionTitle);
            this.Controls.Add(this._btnOpenTargetLocationDialog);
            this.Controls.Add(this._lblInstallPathLabel);
            this.Controls.Add(this._txtInstallPath);

            this.Name = "SettingPathPanel";
            this.VisibleChanged += new System.EventHandler(this.SettingPathPanel_VisibleChanged);
            this.Controls.SetChildIndex(this._btnNext, 0);
            this.Controls.SetChildIndex(this._btnBack, 0);
            this.Controls.SetChildIndex(this._btnCancel, 0);
            this.Controls.SetChildIndex(this._txtInstallPath, 0);
            this.Controls.SetChildIndex(this._lblInstallPathLabel, 0);
            this.Controls.SetChildIndex(this._btnOpenTargetLocationDialog, 0);
            this.Controls.SetChildIndex(this._lblIntroductionTitle, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
