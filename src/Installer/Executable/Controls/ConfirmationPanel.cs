/*
 * Shows the wizard's confirmation page before installation starts. The page holds an introduction
 * sentence built from the product name, the instance value and the installation path taken from
 * the shared WizardModel. Product and Instance are pushed in by the caller. The path is pulled
 * from Model each time visibility changes, so Model must be assigned before the panel is shown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Installer.Executable.Controls
{
    public class ConfirmationPanel : WizardPanelBase
    {
        private const string _introductionMsg = "Průvodce instalací je nyní připraven nainstalovat produkt {0} na Váš počítač.";

        private string _product;

        private Label _lblInstanceValue;
        private Label _lblInstanceLabel;
        private Label _lblInstallPathLabel;
        private Label _lblInstallPathValue;
        private Label _lblIntroductionTitle;
        private Label _lblIntroduction;

        private System.ComponentModel.IContainer components = null;

        public ConfirmationPanel()
        {
            InitializeComponent();
            _btnNext.Text = "Instalovat";
            // Product is still null at this point, so string.Format fills the {0} placeholder with
            // nothing until the Product setter runs.
            _lblIntroduction.Text = string.Format(_introductionMsg, Product);
        }

        public WizardModel Model { get; set; }

        public string Instance
        {
            // No backing field: the label text is the only place the instance value is stored.
            get { return _lblInstanceValue.Text; }
            set { _lblInstanceValue.Text = value; }
        }

        public string Product
        {
            get { return _product; }
            set
            {
                _product = value;
                _lblIntroduction.Text = string.Format(_introductionMsg, _product);
            }
        }

        /// <summary>
        /// This fires on both show and hide, so a path edited on an earlier page shows up whenever
        /// this page appears. A null Model clears the label.
        /// </summary>
        private void ConfirmationPanel_VisibleChanged(object sender, EventArgs e)
        {
            _lblInstallPathValue.Text = Model == null ? null : Model.InstallationPath;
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
            this._lblInstanceValue = new System.Windows.Forms.Label();
            this._lblInstanceLabel = new System.Windows.Forms.Label();
            this._lblInstallPathLabel = new System.Windows.Forms.Label();
            this._lblInstallPathValue = new System.Windows.Forms.Label();
            this._lblIntroductionTitle = new System.Windows.Forms.Label();
            this._lblIntroduction = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _lblInstanceValue
            // 
            this._lblInstanceValue.AutoSize = true;
            this._lblInstanceValue.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lblInstanceValue.Location = new System.Drawing.Point(130, 120);
            this._lblInstanceValue.Name = "_lblInstanceValue";
            this._lblInstanceValue.Size = new System.Drawing.Size(35, 15);
            this._lblInstanceValue.TabIndex = 27;
            this._lblInstanceValue.Text = "####";
            // 
            // _lblInstanceLabel
            // 
            this._lblInstanceLabel.AutoSize = true;
            this._lblInstanceLabel.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lblInstanceLabel.Location = new System.Drawing.Point(15, 120);
            this._lblInstanceLabel.Name = "_lblInstanceLabel";
            this._lblInstanceLabel.Size = new System.Drawing.Size(115, 15);
            this._lblInstanceLabel.TabIndex = 26;
            this._lblInstanceLabel.Text = "Identifikátor klienta: ";
            // 
            // _lblInstallPathLabel
            // 
            this._lblInstallPathLabel.AutoSize = true;
            this._lblInstallPathLabel.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lblInstallPathLabel.Location = new System.Drawing.Point(15, 150);
            this._lblInstallPathLabel.Name = "_lblInstallPathLabel";
            this._lblInstallPathLabel.Size = new System.Drawing.Size(104, 15);
            this._lblInstallPathLabel.TabIndex = 28;
            this._lblInstallPathLabel.Text = "Cesta k instalaci: ";
            // 
            // _lblInstallPathValue
            // 
            this._lblInstallPathValue.AutoSize = true;
            this._lblInstallPathValue.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lblInstallPathValue.Location = new System.Drawing.Point(130, 150);
            this._lblInstallPathValue.Name = "_lblInstallPathValue";
            this._lblInstallPathValue.Size = new System.Drawing.Size(35, 15);
            this._lblInstallPathValue.TabIndex = 29;
            this._lblInstallPathValue.Text = "####";
            // 
            // _lblIntroductionTitle
            // 
            this._lblIntroductionTitle.AutoSize = true;
            this._lblIntroductionTitle.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lblIntroductionTitle.Location = new System.Drawing.Point(15, 20);
            this._lblIntroductionTitle.Name = "_lblIntroductionTitle";
            this._lblIntroductionTitle.Size = new System.Drawing.Size(136, 15);
            this._lblIntroductionTitle.TabIndex = 31;
            this._lblIntroductionTitle.Text = "Instalace je připravena";
            // 
            // _lblIntroduction
            // 
            this._lblIntroduction.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lblIntroduction.Location = new System.Drawing.Point(15, 45);
            this._lblIntroduction.Name = "_lblIntroduction";
            this._lblIntroduction.Size = new System.Drawing.Size(355, 40);
            this._lblIntroduction.TabIndex = 32;
            this._lblIntroduction.Text = "Průvodce instalací je nyní připraven nainstalovat produkt...";
            // 
            // ConfirmationPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._lblIntroduction);
            this.Controls.Add(this._lblIntroductionTitle);
            this.Controls.Add(this._lblInstallPathValue);
            this.Controls.Add(this._lblInstallPathLabel);
            this.Controls.Add(this._lblInstanceValue);
            this.Controls.Add(this._lblInstanceLabel);
            this.Name = "ConfirmationPanel";
            this.VisibleChanged += new System.EventHandler(this.ConfirmationPanel_VisibleChanged);
            this.Controls.SetChildIndex(this._btnNext, 0);
            this.Controls.SetChildIndex(this._btnBack, 0);
            this.Controls.SetChildIndex(this._btnCancel, 0);
            this.Controls.SetChildIndex(this._lblInstanceLabel, 0);
            this.Controls.SetChildIndex(this._lblInstanceValue, 0);
            this.Controls.SetChildIndex(this._lblInstallPathLabel, 0);
            this.Controls.SetChildIndex(this._lblInstallPathValue, 0);
            this.Controls.SetChildIndex(this._lblIntroductionTitle, 0);
            this.Controls.SetChildIndex(this._lblIntroduction, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
