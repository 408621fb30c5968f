/*
 * Fixed installer settings exposed to COM. They supply the product names, instance and company
 * shown in the wizard, the default install folder, the .NET check and download details, and
 * whether the user may edit the install path.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace Installer.Settings
{
    [ComVisible(true)]

    public class InstallSettings : InstallSettingsBase, IInstallSettings
    {
        public override string ProductName => "CYGNUS2";

        public string ProductDisplayName => "CYGNUS";

        public string InstanceName => "12345678";

        public string CompanyName => "Vzorová organizace s.r.o.";

        public string ConfigurationService => "https://localhost:44321/Configuration.svc";

        public string DefaultInstallPath => "CYGNUS2";

        public bool CheckAndInstallNETVersion => true;

        public bool IsRunningAsDebug => false;

        public string NETDownloadPath => "http://localhost:44322/NET48installer.exe";

        public string NETVersion => "48";

        public string InstanceLabelText => "ID:";

        public bool UserCanChangeInstallPath => true;

        /// <summary>
        /// No package name is given, so callers receive null.
        /// </summary>
        public string InstallPackageName => null;

        public bool IsDesktopApplication => true;

        /// <summary>
        /// Explicit interface member that forwards to the WizardImage inherited from the base
        /// class.
        /// </summary>
        System.Drawing.Image IInstallSettings.WizardImage => WizardImage;
    }
}
