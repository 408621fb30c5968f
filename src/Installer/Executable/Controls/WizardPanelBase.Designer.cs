using System;
using System.Windows.Forms;
using System.Drawing;

namespace Installer.Executable.Controls
{
    partial class WizardPanelBase
    {
        private Panel _pnlSplitter;

        public Button _btnBack;
        public Button _btnNext;
        public Button _btnCancel;

        private System.ComponentModel.IContainer components = null;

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
            this._btnNext = new System.Windows.Forms.Button();
            this._btnBack = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            this._pnlSplitter = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // _btnNext
            // 
            this._btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnNext.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._btnNext.Location = new System.Drawing.Point(200, 280);
            this._btnNext.Name = "_btnNext";
            this._btnNext.Size = new System.Drawing.Size(80, 25);
            this._btnNext.TabIndex = 100;
            this._btnNext.Text = "Další >";
            this._btnNext.UseVisualStyleBackColor = true;
            this._btnNext.Click += new System.EventHandler(this._btnNext_Click);
            // 
            // _btnBack
            // 
            this._btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnBack.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._btnBack.Location = new System.Drawing.Point(120, 280);
            this._btnBack.Name = "_btnBack";
            this._btnBack.Size = new System.Drawing.Size(80, 25);
            this._btnBack.TabIndex = 120;
            this._btnBack.Text = "< Zpět";
            this._btnBack.UseVisualStyleBackColor = true;
            this._btnBack.Click += new System.EventHandler(this._btnBack_Click);
            // 
            // _btnCancel
            // 
            this._btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnCancel.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._btnCancel.Location = new System.Drawing.Point(295, 280);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(80, 25);
            this._btnCancel.TabIndex = 110;
            this._btnCancel.Text = "Storno";
            this._btnCancel.UseVisualStyleBackColor = true;
            this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
            // 
            // _pnlSplitter
            // 
            this._pnlSplitter.BackColor = System.Drawing.Color.Silver;
            this._pnlSplitter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._pnlSplitter.Location = new System.Drawing.Point(0, 270);
            this._pnlSplitter.Name = "_pnlSplitter";
            this._pnlSplitter.Size = new System.Drawing.Size(375, 2);
            this._pnlSplitter.TabIndex = 32;
            // 
            // WizardPanelBase
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._pnlSplitter);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnBack);
            this.Controls.Add(this._btnNext);
            this.Name = "WizardPanelBase";
            this.Size = new System.Drawing.Size(385, 315);
            this.ResumeLayout(false);
        }
    }
}
