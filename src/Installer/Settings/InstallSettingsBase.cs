using System.Drawing;
using Installer.Executable.Properties;

namespace Installer.Settings
{
    /// <summary>
    /// What every product's settings share.
    /// </summary>
    public abstract class InstallSettingsBase
    {
        public abstract string ProductName { get; }

        /// <summary>
        /// The picture on the wizard's left.
        /// </summary>
        public Image WizardImage => Resources.WizardImage;
    }
}
