/*
 * Detects .NET 4.8 by reading the DWord "Release" value under the .NET 4 full-install registry key
 * and comparing it with a minimum. A missing key, or a value of another kind, yields false.
 */
using System;
using System.Linq;
using Microsoft.Win32;

namespace Installer.Executable
{
    public class NET48Installer : NETInstallerBase
    {
        public NET48Installer(Uri downloadUri, IProgressReport downloadReport)
            : base(downloadUri, downloadReport)
        {
        }

        public override bool IsNETInstalled()
        {
            bool result = false;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full"))
            {
                if (key != null)
                {
                    var versions = key.GetValueNames();
                    if (versions.Contains("Release", StringComparer.CurrentCultureIgnoreCase) &&
                        key.GetValueKind("Release") == RegistryValueKind.DWord)
                    {
                        // Convert.ToInt32 turns the boxed registry value into an int for the
                        // comparison.
                        int release = Convert.ToInt32(key.GetValue("Release"));
                        // Any release number at or above 528040 passes: 528049 returns true, while
                        // 461814 returns false.
                        result = release >= 528040;
                    }
                    key.Close();
                }
            }

            return result;
        }

        public override string FrameworkVersionDisplayValue => "4.8";
    }
}
