using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Installer.Executable.Controls
{
    partial class ProgressPanel
    {
        internal ProgressReportControl NetFrmProgress;
        internal ProgressReportControl ProductProgress;
        internal Label _lblIntroductionTitle;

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
            this.NetFrmProgress = new Installer.Executable.Controls.ProgressReportControl();
            this.ProductProgress = new Installer.Executable.Controls.ProgressReportControl();
            this._lblIntroductionTitle = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // NetFrmProgress
            // 
            this.NetFrmProgress.Location = new System.Drawing.Point(10, 70);
            this.NetFrmProgress.Name = "NetFrmProgress";
            this.NetFrmProgress.Progress = 0;
            this.NetFrmProgress.ProgressText = null;
            this.NetFrmProgress.Size = new System.Drawing.Size(360, 55);
            this.NetFrmProgress.TabIndex = 33;
            // 
            // ProductProgress
            // 
            this.ProductProgress.Location = new System.Drawing.Point(10, 170);
            this.ProductProgress.Name = "ProductProgress";
            this.ProductProgress.Progress = 0;
            this.ProductProgress.ProgressText = null;
            this.ProductProgress.Size = new System.Drawing.Size(360, 55);
            this.ProductProgress.TabIndex = 34;
            // 
            // _lblIntroductionTitle
            // 
            this._lblIntroductionTitle.AutoSize = true;
            this._lblIntroductionTitle.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lblIntroductionTitle.Location = new System.Drawing.Point(15, 20);
            this._lblIntroductionTitle.Name = "_lblIntroductionTitle";
            this._lblIntroductionTitle.Size = new System.Drawing.Size(106, 15);
            this._lblIntroductionTitle.TabIndex = 36;
            this._lblIntroductionTitle.Text = "Probíhá instalace";
            // 
            // ProgressPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._lblIntroductionTitle);
            this.Controls.Add(this.ProductProgress);
            this.Controls.Add(this.NetFrmProgress);
            this.Name = "ProgressPanel";
            this.Controls.SetChildIndex(this._btnNext, 0);
            this.Controls.SetChildIndex(this._btnBack, 0);
            this.Controls.SetChildIndex(this._btnCancel, 0);
            this.Controls.SetChildIndex(this.NetFrmProgress, 0);
            this.Controls.SetChildIndex(this.ProductProgress, 0);
            this.Controls.SetChildIndex(this._lblIntroductionTitle, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
