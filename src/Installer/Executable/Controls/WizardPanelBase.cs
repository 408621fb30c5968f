/*
 * Base class for every wizard page. It provides Back, Next and Cancel buttons and turns their
 * clicks into MovePreviousEvent, MoveNextEvent and CancelEvent, which a host subscribes to in
 * order to switch pages. Subclasses relabel or hide these buttons to suit each step.
 */
using System;
using System.Windows.Forms;

namespace Installer.Executable.Controls
{
    public partial class WizardPanelBase : UserControl
    {
        public event EventHandler MoveNextEvent;

        public event EventHandler MovePreviousEvent;

        public event EventHandler CancelEvent;

        public WizardPanelBase()
        {
            InitializeComponent();
        }

        protected void _btnNext_Click(object sender, EventArgs e)
        {
            RaiseMoveNextEvent(this, EventArgs.Empty);
        }

        protected void _btnBack_Click(object sender, EventArgs e)
        {
            RaiseMovePreviousEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Unlike Next and Back, this passes the clicked button as sender, not the panel.
        /// </summary>
        private void _btnCancel_Click(object sender, EventArgs e)
        {
            RaiseCancelEvent(sender, e);
        }

        /// <summary>
        /// Public, so outside code can move forward as if Next were clicked. With no subscribers
        /// the call does nothing.
        /// </summary>
        public void RaiseMoveNextEvent(object sender, EventArgs e)
        {
            if (MoveNextEvent != null)
            {
                MoveNextEvent(sender, e);
            }
        }

        protected void RaiseMovePreviousEvent(object sender, EventArgs e)
        {
            if (MovePreviousEvent != null)
            {
                MovePreviousEvent(sender, e);
            }
        }

        protected void RaiseCancelEvent(object sender, EventArgs e)
        {
            if (CancelEvent != null)
            {
                CancelEvent(sender, e);
            }
        }
    }
}
