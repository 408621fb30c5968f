namespace Installer.Executable
{
	partial class Wizard
	{
		/// <summary>
		///  Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Wizard));
			this._pnlProductPicture = new System.Windows.Forms.Panel();
			this._picProduct = new System.Windows.Forms.PictureBox();
			this._pnlSteps = new System.Windows.Forms.Panel();
			this._welcomePanel = new Installer.Executable.Controls.WelcomePanel();
			this._settingPathPanel = new Installer.Executable.Controls.SettingPathPanel();
			this._confirmationPanel = new Installer.Executable.Controls.ConfirmationPanel();
			this._progressPanel = new Installer.Executable.Controls.ProgressPanel();
			this._finishPanel = new Installer.Executable.Controls.FinishPanel();
			this._pnlProductPicture.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._picProduct)).BeginInit();
			this._pnlSteps.SuspendLayout();
			this.SuspendLayout();
			// 
			// _pnlProductPicture
			// 
			this._pnlProductPicture.Controls.Add(this._picProduct);
			this._pnlProductPicture.Location = new System.Drawing.Point(0, 0);
			this._pnlProductPicture.Name = "_pnlProductPicture";
			this._pnlProductPicture.Size = new System.Drawing.Size(165, 315);
			this._pnlProductPicture.TabIndex = 0;
			// 
			// _picProduct
			// 
			this._picProduct.Dock = System.Windows.Forms.DockStyle.Fill;
			this._picProduct.Image = ((System.Drawing.Image)(resources.GetObject("_picProduct.Image")));
			this._picProduct.Location = new System.Drawing.Point(0, 0);
			this._picProduct.Name = "_picProduct";
			this._picProduct.Size = new System.Drawing.Size(165, 315);
			this._picProduct.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this._picProduct.TabIndex = 0;
			this._picProduct.TabStop = false;
			// 
			// _pnlSteps
			// 
			this._pnlSteps.Controls.Add(this._welcomePanel);
			this._pnlSteps.Controls.Add(this._settingPathPanel);
			this._pnlSteps.Controls.Add(this._confirmationPanel);
			this._pnlSteps.Controls.Add(this._progressPanel);
			this._pnlSteps.Controls.Add(this._finishPanel);
			this._pnlSteps.Location = new System.Drawing.Point(170, 0);
			this._pnlSteps.Name = "_pnlSteps";
			this._pnlSteps.Size = new System.Drawing.Size(385, 315);
			this._pnlSteps.TabIndex = 1;
			// 
			// _welcomePanel
			// 
			this._welcomePanel.Company = "####";
			this._welcomePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._welcomePanel.Instance = "####";
			this._welcomePanel.Location = new System.Drawing.Point(0, 0);
			this._welcomePanel.Name = "_welcomePanel";
			this._welcomePanel.Product = "##Product##";
			this._welcomePanel.Size = new System.Drawing.Size(385, 315);
			this._welcomePanel.TabIndex = 4;
			// 
			// _settingPathPanel
			// 
			this._settingPathPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._settingPathPanel.Location = new System.Drawing.Point(0, 0);
			this._settingPathPanel.Model = null;
			this._settingPathPanel.Name = "_settingPathPanel";
			this._settingPathPanel.Size = new System.Drawing.Size(385, 315);
			this._settingPathPanel.TabIndex = 3;
			this._settingPathPanel.Visible = false;
			// 
			// _confirmationPanel
			// 
			this._confirmationPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._confirmationPanel.Instance = "####";
			this._confirmationPanel.Location = new System.Drawing.Point(0, 0);
			this._confirmationPanel.Model = null;
			this._confirmationPanel.Name = "_confirmationPanel";
			this._confirmationPanel.Product = null;
			this._confirmationPanel.Size = new System.Drawing.Size(385, 315);
			this._confirmationPanel.TabIndex = 2;
			this._confirmationPanel.Visible = false;
			// 
			// _progressPanel
			// 
			this._progressPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._progressPanel.Location = new System.Drawing.Point(0, 0);
			this._progressPanel.Name = "_progressPanel";
			this._progressPanel.Size = new System.Drawing.Size(385, 315);
			this._progressPanel.TabIndex = 1;
			this._progressPanel.Visible = false;
			// 
			// _finishPanel
			// 
			this._finishPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._finishPanel.Location = new System.Drawing.Point(0, 0);
			this._finishPanel.Name = "_finishPanel";
			this._finishPanel.ShouldExecuteApp = true;
			this._finishPanel.Size = new System.Drawing.Size(385, 315);
			this._finishPanel.Success = false;
			this._finishPanel.TabIndex = 0;
			this._finishPanel.Visible = false;
			// 
			// Wizard
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(552, 315);
			this.Controls.Add(this._pnlSteps);
			this.Controls.Add(this._pnlProductPicture);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Wizard";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Wizard";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Wizard_FormClosing);
			this._pnlProductPicture.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._picProduct)).EndInit();
			this._pnlSteps.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Panel _pnlProductPicture;
		private System.Windows.Forms.Panel _pnlSteps;
		private Controls.ProgressPanel _progressPanel;
		private Controls.FinishPanel _finishPanel;
		private System.Windows.Forms.PictureBox _picProduct;
		private Controls.WelcomePanel _welcomePanel;
		private Controls.SettingPathPanel _settingPathPanel;
		private Controls.ConfirmationPanel _confirmationPanel;
	}
}
