using System;
using Installer.Executable;
using Xunit;
using static Installer.Tests.TestSupport;

namespace Installer.Tests
{
    /// <summary>
    /// The .NET 4.8 check through Mono's registry, and the installer's exit codes (job 4).
    /// </summary>
    public class NetInstallerTests
    {
        [Theory]
        [InlineData(528039, false)]
        [InlineData(528040, true)]
        [InlineData("528040", false)]
        [InlineData(null, false)]
        public void IsNETInstalled_NeedsAReleaseDWordOfAtLeast528040(object release, bool expected)
        {
            WithNetRelease(release, () =>
                Assert.Equal(expected, new NET48Installer(new Uri("http://localhost/"), null).IsNETInstalled()));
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
