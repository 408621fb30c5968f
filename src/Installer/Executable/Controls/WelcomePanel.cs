/*
 * Wizard start page that greets the user and shows the product, company and instance values handed
 * in by the caller. Each property reads and writes its label directly, except Product, which also
 * rebuilds both greeting texts.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Installer.Executable.Controls
{
    public class WelcomePanel : WizardPanelBase
    {
        private Label _lblWelcome1;
        private Label _lblInstanceValue;
        private Label _lblWelcome2;
        private Label _lblWelcome3;
        private Label _lblYourData;
        private Label _lblCompany;
        private Label _lblInstance;
        private Label _lblCompanyValue;

        /// <summary>
        /// Placeholder until Product is set; the constructor formats both greetings with it.
        /// </summary>
        private string _product = "##Product##";
        /// <summary>
        /// The {0} in both messages is replaced by the product name.
        /// </summary>
        private const string _welcomeMsg1 = "Vítejte v průvodci instalací klientské aplikace informačního systému {0}";
        private const string _welcomeMsg2 = "Klientská aplikace {0} bude nainstalována na váš počítač";
        private System.ComponentModel.IContainer components = null;

        public WelcomePanel()
        {
            InitializeComponent();
            // Hidden because this is the first page, so there is nothing to go back to.
            _btnBack.Visible = false;
            _lblWelcome1.Text = String.Format(_welcomeMsg1, _product);
            _lblWelcome2.Text = String.Format(_welcomeMsg2, _product);
        }

        public string Instance
        {
            get => _lblInstanceValue.Text;

            set => _lblInstanceValue.Text = value;
        }

        public string Product
        {
            get => _product;

            // Both greetings are re-formatted here because the labels hold the already formatted
            // text, not a reference to the name.
            set
            {
                _product = value;
                _lblWelcome1.Text = String.Format(_welcomeMsg1, _product);
                _lblWelcome2.Text = String.Format(_welcomeMsg2, _product);
            }
        }

        public string Company
        {
            get => _lblCompanyValue.Text;
            set => _lblCompanyValue.Text = value;
        }

        /// <summary>
        /// Lets the caller relabel the instance row, whose designer text is only a default.
        /// </summary>
        public string InstanceLabelText
        {
            get => _lblInstance.Text;
            set => _lblInstance.Text = value;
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
            this._lblWelcome1 = new System.Windows.Forms.Label();
            this._lblInstanceValue = new System.Windows.Forms.Label();
            this._lblWelcome2 = new System.Windows.Forms.Label();
            this._lblWelcome3 = new System.Windows.Forms.Label();
            this._lblYourData = new System.Windows.Forms.Label();
            this._lblCompany = new System.Windows.Forms.Label();
            this._lblInstance = new System.Windows.Forms.Label();
            this._lblCompanyValue = new System.Windows.Forms.Label();
            this.SuspendLayout();

            // 
            // _lblWelcome1
            // 
            this._lblWelcome1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lblWelcome1.Location = new System.Drawing.Point(15, 20);
            this._lblWelcome1.Name = "_lblWelcome1";
            this._lblWelcome1.Size = new System.Drawing.Size(355, 35);
            this._lblWelcome1.TabIndex = 14;
            this._lblWelcome1.Text = "Vítejte v průvodci...";

            // 
            // _lblInstanceValue
            // 
            this._lblInstanceValue.AutoSize = true;
            this._lblInstanceValue.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lblInstanceValue.Location = new System.Drawing.Point(35, 235);
            this._lblInstanceValue.Name = "_lblInstanceValue";
            this._lblInstanceValue.Size = new System.Drawing.Size(35, 15);
            this._lblInstanceValue.TabIndex = 27;
            this._lblInstanceValue.Text = "####";

            // 
            // _lblWelcome2
            // 
            this._lblWelcome2.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lblWelcome2.Location = new System.Drawing.Point(15, 60);
            this._lblWelcome2.Name = "_lblWelcome2";
            this._lblWelcome2.Size = new System.Drawing.Size(355, 35);
            this._lblWelcome2.TabIndex = 29;
            this._lblWelcome2.Text = "Klientská aplikace...";

            // 
            // _lblWelcome3
            // 
            this._lblWelcome3.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lblWelcome3.Location = new System.Drawing.Point(15, 100);
            this._lblWelcome3.Name = "_lblWelcome3";
            this._lblWelcome3.Size = new System.Drawing.Size(355, 35);
            this._lblWelcome3.TabIndex = 30;
            this._lblWelcome3.Text = "Dříve než budete pokračovat, doporučujeme ukončit veškeré spuštěné aplikace.";

            // 
            // _lblYourData
            // 
            this._lblYourData.AutoSize = true;
            this._lblYourData.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lblYourData.Location = new System.Drawing.Point(15, 195);
            this._lblYourData.Name = "_lblYourData";
            this._lblYourData.Size = new System.Drawing.Size(72, 15);
            this._lblYourData.TabIndex = 31;
            this._lblYourData.Text = "Vaše údaje:";

            // 
            // _lblCompany
            // 
            this._lblCompany.AutoSize = true;
            this._lblCompany.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lblCompany.Location = new System.Drawing.Point(15, 215);
            this._lblCompany.Name = "_lblCompany";
            this._lblCompany.Size = new System.Drawing.Size(72, 15);
            this._lblCompany.TabIndex = 32;
            this._lblCompany.Text = "Společnost:";

            // 
            // _lblInstance
            // 
            this._lblInstance.AutoSize = true;
            this._lblInstance.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lblInstance.Location = new System.Drawing.Point(15, 235);
            this._lblInstance.Name = "_lblInstance";
            this._lblInstance.Size = new System.Drawing.Size(22, 15);
            this._lblInstance.TabIndex = 33;
            this._lblInstance.Text = "IČ:";

            // 
            // _lblCompanyValue
            // 
            this._lblCompanyValue.AutoSize = true;
            this._lblCompanyValue.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lblCompanyValue.Location = new System.Drawing.Point(85, 215);
            this._lblCompanyValue.Name = "_lblCompanyValue";
            this._lblCompanyValue.Size = new System.Drawing.Size(35, 15);
            this._lblCompanyValue.TabIndex = 34;
            this._lblCompanyValue.Text = "####";

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;

            this.Controls.Add(this._lblCompany);
            this.Controls.Add(this._lblWelcome1);
            this.Controls.Add(this._lblInstance);
            this.Controls.Add(this._lblWelcome2);
            this.Controls.Add(this._lblYourData);
            this.Controls.Add(this._lblCompanyValue);
            this.Controls.Add(this._lblWelcome3);
            this.Controls.Add(this._lblInstanceValue);

            this.Name = "WelcomePanel";
            this.Controls.SetChildIndex(this._btnNext, 0);
            this.Controls.SetChildIndex(this._btnBack, 0);
            this.Controls.SetChildIndex(this._btnCancel, 0);
            this.Controls.SetChildIndex(this._lblInstanceValue, 0);
            this.Controls.SetChildIndex(this._lblWelcome3, 0);
            this.Controls.SetChildIndex(this._lblCompanyValue, 0);
            this.Controls.SetChildIndex(this._lblYourData, 0);
            this.Controls.SetChildIndex(this._lblWelcome2, 0);
            this.Controls.SetChildIndex(this._lblInstance, 0);
            this.Controls.SetChildIndex(this._lblWelcome1, 0);
            this.Controls.SetChildIndex(this._lblCompany, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
