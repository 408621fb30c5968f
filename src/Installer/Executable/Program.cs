/*
 * Entry point that runs the Wizard form on an STA thread with visual styles enabled.
 */
using System;
using System.Windows.Forms;

namespace Installer.Executable
{
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Wizard());
        }
    }
}
