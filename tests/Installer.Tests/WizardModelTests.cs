using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Installer.Executable;
using Xunit;
using static Installer.Tests.TestSupport;

namespace Installer.Tests
{
    /// <summary>
    /// Install path rules (job 2) as they hold on Linux, where '/' is the only logical drive and '\0'
    /// the only invalid path character.
    /// </summary>
    public class WizardModelTests
    {
        private const string BadPath = "Neplatná cesta pro instalaci!";

        [Theory]
        [InlineData("", "Cesta musí být zadána!")]
        [InlineData("/tmp/a\0b", "Cesta \"/tmp/a\0b\" obsahuje neplatné znaky!")]
        // Mono's Path raises no PathTooLongException, so a too long name fails when the folder is created.
        [InlineData("/tmp/*", BadPath)]
        [InlineData("/", BadPath)]
        // A relative path has no root, so it names no drive.
        [InlineData("relative/App", BadPath)]
        // Nobody, not even root, can create a folder in /proc.
        [InlineData("/proc/App", BadPath)]
        public void ValidatePath_RefusesBadPaths(string path, string message)
        {
            var model = new WizardModel { InstallationPath = path.Replace("*", new string('a', 300)) };

            Assert.Equal(message, Assert.Throws<MessageException>(() => model.ValidatePath()).Message);
        }

        [Fact]
        public void ValidatePath_RefusesAFolderWithoutWriteAccess()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            Run("chmod", "555 " + folder);
            // Root writes anywhere, but not into an immutable folder.
            if (Environment.UserName == "root") Run("chattr", "+i " + folder);
            try
            {
                var model = new WizardModel { InstallationPath = folder };
                Assert.Equal(BadPath, Assert.Throws<MessageException>(() => model.ValidatePath()).Message);
            }
            finally
            {
                if (Environment.UserName == "root") Run("chattr", "-i " + folder);
                Directory.Delete(folder);
            }
        }

        [Fact]
        public void ValidatePath_AcceptsANewFolder_AndLeavesNothingBehind()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            new WizardModel { InstallationPath = Path.Combine(root, "Vendor", "App") }.ValidatePath();

            Assert.False(Directory.Exists(root));
        }

        /// <summary>
        /// Rows from NormalizePath's doc comment, with '/' as the separator; on Linux only '\0' and
        /// '/' are invalid in a file name, and no segment counts as a drive.
        /// </summary>
        [Theory]
        [InlineData(null, null)]
        [InlineData("", "")]
        [InlineData(" Vendor / My\0App.", "Vendor/My_App")]
        [InlineData("/opt/ Vendor /App..", "/opt/Vendor/App")]
        public void NormalizePath_TrimsSegmentsReplacesInvalidCharsAndDropsTrailingDots(string path, string expected)
        {
            var wizard = FormatterServices.GetUninitializedObject(typeof(Wizard));
            var normalize = typeof(Wizard).GetMethod("NormalizePath", BindingFlags.NonPublic | BindingFlags.Instance);

            Assert.Equal(expected, normalize.Invoke(wizard, new object[] { path }));
        }
    }
}
