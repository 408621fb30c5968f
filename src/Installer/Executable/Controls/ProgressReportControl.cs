/*
 * Shows a caption, a progress bar and a size readout, and receives byte counts through
 * IProgressReport. The byte callback may run off the UI thread. It builds its values first and
 * then hands the control updates to BeginInvoke, so that call needs the control's handle to exist.
 * Started and Finished do nothing.
 */
using System;
using System.Windows.Forms;

namespace Installer.Executable.Controls
{
    public class ProgressReportControl : UserControl, IProgressReport
    {
        private string _progressText;

        private Label _lblText;
        private ProgressBar _progressBar;
        private Label _lblProgressInfo;

        private System.ComponentModel.IContainer components = null;

        public ProgressReportControl()
        {
            InitializeComponent();
            _lblProgressInfo.Text = string.Empty;
        }

        public int Progress
        {
            get { return _progressBar.Value; }
            // Passes the value straight to the bar, whose default range of 0 to 100 matches the
            // percentage computed below.
            set { _progressBar.Value = value; }
        }

        public string ProgressText
        {
            get { return _progressText; }
            set
            {
                _progressText = value;
                _lblText.Text = _progressText;
            }
        }

        public void Started()
        {
            
        }

        /// <summary>
        /// For example, 5,242,880 of 10,485,760 bytes gives "5.0MB / 10.0MB (50%)". When totalBytes
        /// is zero the percentage stays 0, which avoids dividing by zero.
        /// </summary>
        void IProgressReport.Progress(long bytesRead, long totalBytes)
        {
            int percentage = 0;
            if (totalBytes != 0)
                percentage = (int)(((float)bytesRead / (float)totalBytes) * 100);

            string progressInfoText = String.Format("{0:F1}MB / {1:F1}MB ({2}%)", ToMB(bytesRead), ToMB(totalBytes), percentage);
            this.BeginInvoke(new Action(
                () =>
                {
                    _progressBar.Value = percentage;
                    _lblProgressInfo.Text = progressInfoText;
                    // The AutoSize label changes width with its text, so it is moved again to keep
                    // its right edge lined up with the bar's.
                    _lblProgressInfo.Left = _progressBar.Right - _lblProgressInfo.Width;
                }
                    ));
        }

        public void Finished()
        {
            
        }

        private float ToMB(long bytes)
        {
            // Uses 1024 × 1024 bytes per MB. Float division keeps the fraction for the F1 format.
            return bytes / (1024f * 1024f);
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
            this._lblText = new System.Windows.Forms.Label();
            this._progressBar = new System.Windows.Forms.ProgressBar();
            this._lblProgressInfo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _lblText
            // 
            this._lblText.AutoSize = true;
            this._lblText.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lblText.Location = new System.Drawing.Point(5, 5);
            this._lblText.Name = "_lblText";
            this._lblText.Size = new System.Drawing.Size(28, 15);
            this._lblText.TabIndex = 3;
            this._lblText.Text = "###";
            // 
            // _progressBar
            // 
            this._progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._progressBar.Location = new System.Drawing.Point(5, 25);
            this._progressBar.Name = "_progressBar";
            this._progressBar.Size = new System.Drawing.Size(350, 23);
            this._progressBar.TabIndex = 2;
            // 
            // _lblProgressInfo
            // 
            this._lblProgressInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._lblProgressInfo.AutoSize = true;
            this._lblProgressInfo.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lblProgressInfo.Location = new System.Drawing.Point(327, 5);
            this._lblProgressInfo.Name = "_lblProgressInfo";
            this._lblProgressInfo.Size = new System.Drawing.Size(28, 15);
            this._lblProgressInfo.TabIndex = 4;
            this._lblProgressInfo.Text = "###";
            // 
            // ProgressReportControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._lblProgressInfo);
            this.Controls.Add(this._lblText);
            this.Controls.Add(this._progressBar);
            this.Name = "ProgressReportControl";
            this.Size = new System.Drawing.Size(360, 50);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
