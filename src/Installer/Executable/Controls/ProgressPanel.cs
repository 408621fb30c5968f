/*
 * Installation progress page with two progress reporters and every navigation button hidden, so
 * the user cannot leave the page through its buttons.
 */
using System.Windows.Forms;

namespace Installer.Executable.Controls
{
    public partial class ProgressPanel : WizardPanelBase
    {
        public ProgressPanel()
        {
            InitializeComponent();
            _btnNext.Visible = false;
            _btnBack.Visible = false;
            _btnCancel.Visible = false;
        }
    }
}
