/*
 * Runs PackageController against small shell scripts that act as the install package. The tests
 * cover reading the version printed for argument v, the escaping of installation arguments, how
 * exit code, standard error and standard output become a path or an ErrorException for desktop and
 * non-desktop products, and when a path needs Unicode encoding.
 */
using System.IO;
using System.Text.RegularExpressions;
using Installer.Executable;
using Installer.Settings;
using Xunit;
using static Installer.Tests.TestSupport;

namespace Installer.Tests
{
    /// <summary>
    /// PackageController against a shell script standing as the install package (jobs 4 and 16).
    /// </summary>
    public class PackageControllerTests
    {
        [Theory]
        [InlineData("[ \"$*\" = v ] && echo 1", "1")]
        [InlineData("echo 1; exit 2", "ErrorException: Balíček nebylo možné otevřít.")]
        public void GetInstallPackageVersion_ReadsTheVersionOfArgumentV(string package, string outcome)
        {
            // The script prints 1 only for the single argument v; the second case prints 1 but
            // exits with 2, and the exit code alone must turn it into an error.
            var controller = new PackageController(new InstallSettings(), Script(package));

            Assert.Equal(outcome, Outcome(() => controller.GetInstallPackageVersion()));
        }

        [Fact]
        public void RunPackageInstallation_PassesEscapedArguments()
        {
            var arguments = Path.GetTempFileName();
            // The script writes each argument it received on its own line to the temp file and
            // then prints x.
            var controller = new PackageController(new InstallSettings(), Script($"printf '%s\\n' \"$@\" > {arguments}; printf x"));

            // The last backslash is dropped; quotes and the then trailing backslash are escaped.
            controller.RunPackageInstallation(@"/opt/a ""b""\c\\");

            // Expected order: "i", instance name, install path, service address, organization; the
            // path element shows the unescaped result.
            Assert.Equal(new[] { "i", "12345678", @"/opt/a ""b""\c\", "https://localhost:44321/Configuration.svc", "Vzorová organizace s.r.o." },
                File.ReadAllLines(arguments));
        }

        [Theory]
        [InlineData("exit 3", true, "ErrorException: Nebylo možné zapsat do instalační složky /opt/App")]
        [InlineData("echo broken >&2", true, "ErrorException: Instalační balíček vrátil chybu:\nbroken\n")]
        [InlineData("printf L29wdC9BcHAvYXBwLnNo", true, "/opt/App/app.sh")]
        [InlineData("printf /opt/App/app.sh", true, "/opt/App/app.sh")]
        [InlineData("true", true, "ErrorException: Chyba při instalaci.")]
        [InlineData("true", false, "")]
        public void RunPackageInstallation_ChecksTheExitCodeErrorsAndReturnedPath(string package, bool desktop, string outcome)
        {
            // With the same silent script "true", a desktop product gets an ErrorException while a
            // non-desktop one gets an empty result, so only desktop installs require a returned
            // path.
            var settings = desktop ? new InstallSettings() : new ServiceSettings();
            var controller = new PackageController(settings, Script(package));

            // The path is given with a trailing backslash, and the exit-code message shows
            // "/opt/App" without it.
            Assert.Equal(outcome, Outcome(() => controller.RunPackageInstallation(@"/opt/App\")));
        }

        [Theory]
        [InlineData(null, false)]
        [InlineData("/opt/App", false)]
        // A lone surrogate survives no console encoding.
        [InlineData(@"/opt/\uD800", true)]
        public void UnicodeEncodingRequired_WhenThePathDoesNotSurviveTheConsoleEncoding(string path, bool expected)
        {
            Assert.Equal(expected, PackageController.UnicodeEncodingRequired(path == null ? null : Regex.Unescape(path)));
        }

        /// <summary>
        /// The sample settings for a product that is not a desktop application.
        /// </summary>
        private class ServiceSettings : InstallSettings, IInstallSettings
        {
            /// <summary>
            /// Hides the base property and re-lists IInstallSettings, so interface calls see false.
            /// </summary>
            public new bool IsDesktopApplication => false;
        }
    }
}
