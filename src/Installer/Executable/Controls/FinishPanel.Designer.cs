using System.Windows.Forms;

namespace Installer.Executable.Controls
{
    partial class FinishPanel
    {
        private CheckBox _cbxExecute;

        public bool Success { get; set; }

        private Label _lblDone;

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
            this._cbxExecute = new System.Windows.Forms.CheckBox();
            this._lblDone = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _cbxExecute
            // 
            this._cbxExecute.AutoSize = true;
            this._cbxExecute.Checked = true;
            this._cbxExecute.CheckState = System.Windows.Forms.CheckState.Checked;
            this._cbxExecute.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._cbxExecute.Location = new System.Drawing.Point(15, 140);
            this._cbxExecute.Name = "_cbxExecute";
            this._cbxExecute.Size = new System.Drawing.Size(109, 19);
            this._cbxExecute.TabIndex = 1;
            this._cbxExecute.Text = "Spustit aplikaci";
            this._cbxExecute.UseVisualStyleBackColor = true;
            // 
            // _lblDone
            // 
            this._lblDone.AutoSize = true;
            this._lblDone.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lblDone.Location = new System.Drawing.Point(15, 20);
            this._lblDone.Name = "_lblDone";
            this._lblDone.Size = new System.Drawing.Size(216, 15);
            this._lblDone.TabIndex = 5;
            this._lblDone.Text = "Aplikace byla úspěšně nainstalována";
            // 
            // FinishPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._cbxExecute);
            this.Controls.Add(this._lblDone);
            this.Name = "FinishPanel";
            this.Controls.SetChildIndex(this._btnNext, 0);
            this.Controls.SetChildIndex(this._btnBack, 0);
            this.Controls.SetChildIndex(this._btnCancel, 0);
            this.Controls.SetChildIndex(this._lblDone, 0);
            this.Controls.SetChildIndex(this._cbxExecute, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
