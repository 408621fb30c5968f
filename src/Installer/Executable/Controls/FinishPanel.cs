/*
 * Final wizard page. Back and Cancel are hidden and Next becomes the finish button, while the
 * checkbox reports whether the installed app should be launched.
 */
using System.Windows.Forms;

namespace Installer.Executable.Controls
{
    public partial class FinishPanel : WizardPanelBase
    {
        public FinishPanel()
        {
            Success = false;
            InitializeComponent();
            _btnNext.Text = "Dokončit";
            _btnCancel.Visible = false;
            _btnBack.Visible = false;
        }

        /// <summary>
        /// Reads true by default, because the designer creates the checkbox already checked.
        /// </summary>
        public bool ShouldExecuteApp 
        { 
            get { return _cbxExecute.Checked; }
            set { _cbxExecute.Checked = value; }
        }

        /// <summary>
        /// The checkbox's visibility doubles as the flag for whether launching is offered at all.
        /// </summary>
        public bool CanExecuteApp
        {
            get { return _cbxExecute.Visible; }
            set
            {
                _cbxExecute.Visible = value;
                // Hiding the option also unchecks it, so ShouldExecuteApp reads false whenever
                // launching is not offered.
                if (!value)
                    _cbxExecute.Checked = false;
            }
        }
    }
}
