/*
 * Detects .NET 4.5 through the .NET 4 full-install registry key. Only the presence of a DWord
 * "Release" value counts, whatever its number, so any later 4.x release also passes.
 */
using System;
using System.Linq;
using Microsoft.Win32;

namespace Installer.Executable
{
    public class NET45Installer : NETInstallerBase
    {
        public NET45Installer(Uri downloadUri, IProgressReport downloadReport)
            : base(downloadUri, downloadReport)
        {
        }

        public override bool IsNETInstalled()
        {
            bool result = false;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full"))
            {
                // A missing key means there is no .NET 4 full install, so the method returns
                // false.
                if (key != null)
                {
                    var versions = key.GetValueNames();
                    result = versions.Contains("Release", StringComparer.CurrentCultureIgnoreCase) &&
                        key.GetValueKind("Release") == RegistryValueKind.DWord;
                    key.Close();
                }
            }

            return result;
        }

        public override string FrameworkVersionDisplayValue => "4.5";
    }
}
