using System;
using System.Linq;
using Installer.Executable;
using Microsoft.Win32;
using Xunit;
using static Installer.Tests.TestSupport;

namespace Installer.Tests
{
    /// <summary>
    /// The .NET 4.8 check through Mono's registry, and the installer's exit codes (job 4).
    /// </summary>
    public class NetInstallerTests
    {
        private const string FullKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";

        [Theory]
        [InlineData(528039, false)]
        [InlineData(528040, true)]
        [InlineData("528040", false)]
        [InlineData(null, false)]
        public void IsNETInstalled_NeedsAReleaseDWordOfAtLeast528040(object release, bool expected)
        {
            // Restored afterwards: the values of an existing key, or else no trace of the keys made here.
            var firstMissing = Enumerable.Range(1, 6).Select(n => string.Join(@"\", FullKey.Split('\\').Take(n)))
                .FirstOrDefault(path => Registry.LocalMachine.OpenSubKey(path) == null);
            var saved = Registry.LocalMachine.OpenSubKey(FullKey);
            var values = saved?.GetValueNames().Select(n => (n, saved.GetValue(n), saved.GetValueKind(n))).ToArray();
            saved?.Close();
            try
            {
                Registry.LocalMachine.DeleteSubKeyTree(FullKey, false);
                if (release != null)
                    using (var key = Registry.LocalMachine.CreateSubKey(FullKey))
                        key.SetValue("Release", release, release is int ? RegistryValueKind.DWord : RegistryValueKind.String);

                Assert.Equal(expected, new NET48Installer(new Uri("http://localhost/"), null).IsNETInstalled());
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(firstMissing ?? FullKey, false);
                if (values != null)
                    using (var key = Registry.LocalMachine.CreateSubKey(FullKey))
                        foreach (var (name, value, kind) in values)
                            key.SetValue(name, value, kind);
            }
        }

        // 1641 and 3010 also count as success, but a Linux exit status holds only 0-255.
        [Theory]
        [InlineData(0, "")]
        [InlineData(1, "MessageException: Nebylo možné správně nainstalovat .NET4.8. Proveďte instalaci manuálně.")]
        public void Install_AcceptsOnlySuccessExitCodes(int exitCode, string outcome)
        {
            var installer = Script($"[ \"$*\" = \"/passive /norestart\" ] && exit {exitCode}; exit 99");

            Assert.Equal(outcome, Outcome(() => { new NET48Installer(new Uri("http://localhost/"), null).Install(installer); return null; }));
        }
    }
}
