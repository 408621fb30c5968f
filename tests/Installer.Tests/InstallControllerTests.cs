/*
 * Drives InstallController.ExecuteInstall with one Fake object that serves as every service,
 * logic, package controller and progress report it asks for, and compares the exact sequence of
 * tags the Fake records. Each Fake call appends a tag to Calls, and the call named by Failing
 * gives the opposite answer. One theory walks the whole path with and without the .NET step. The
 * other makes each check fail in turn and proves that nothing after it ran.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Installer.Executable;
using Xunit;

namespace Installer.Tests
{
    /// <summary>
    /// InstallController.ExecuteInstall's order of checks and its messages (job 4), with fakes.
    /// </summary>
    public class InstallControllerTests
    {
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ExecuteInstall_RunsTheStepsInOrder_AndReturnsThePackagesResult(bool checkNet)
        {
            // CheckNet only matters once "checkNet?" has passed; when it is false,
            // ShouldCheckForNETVersion returns false and "ensureNet" must be absent from the
            // calls.
            var fake = new Fake { CheckNet = checkNet };

            // The same Fake is both the services and the progress report, so Started, Progress and
            // Finished land in the same Calls list as the checks and their order can be asserted
            // together.
            var result = new InstallController(fake, "/opt/App", fake).ExecuteInstall();

            Assert.Equal("/opt/App/app.sh", result);
            // With checkNet true the expected list has twelve tags, with false eleven; "progress
            // 5/10" comes from the callback the Fake's download invokes with 5 and 10.
            var expected = new[] { "admin?", "installed?", "checkNet?" }
                .Concat(checkNet ? new[] { "ensureNet" } : new string[0])
                .Concat(new[] { "endOthers", "running?", "started", "download", "progress 5/10", "finished", "version?", "run /opt/App" });
            Assert.Equal(expected, fake.Calls);
        }

        [Theory]
        [InlineData("admin?", typeof(MessageException), "NedostatecnaPrava")]
        [InlineData("installed?", typeof(MessageException), "AplikaceNeniNainstalovana")]
        [InlineData("running?", typeof(MessageException), "AplikaceSpustena")]
        [InlineData("version?", typeof(NotSupportedException), "NeznamaVerzeBalicku")]
        [InlineData("download", typeof(TimeoutException), null)]
        public void ExecuteInstall_StopsAtTheFirstFailedCheck(string failing, Type exceptionType, string message)
        {
            var fake = new Fake { Failing = failing };

            // For "version?" the Fake reports version 2, and the controller is expected to answer
            // with NotSupportedException rather than a MessageException.
            var exception = Assert.Throws(exceptionType, () => new InstallController(fake, "/opt/App", fake).ExecuteInstall());

            // Only the text before the first '{' of the resource is compared, so placeholders
            // filled into the message do not affect the check; the download case has no resource
            // text and skips this.
            if (message != null)
                Assert.StartsWith(Messages.ResourceManager.GetString(message).Split('{')[0], exception.Message);
            // A failed download still reports the end of the progress.
            Assert.Equal(failing == "download" ? "finished" : failing, fake.Calls.Last());
        }

        /// <summary>
        /// Records every call; the call named by Failing answers "no" (or version 2, or throws).
        /// </summary>
        private class Fake : IInstallServices, IInstallLogic, INETInstaller, IInstallPackageControler, IProgressReport
        {
            public readonly List<string> Calls = new List<string>();
            public bool CheckNet = true;
            public string Failing;

            /// <summary>
            /// Records the call, then returns passes, inverted for the failing call; "running?"
            /// passes with false, so when it fails it returns true, which reads as the application
            /// running.
            /// </summary>
            private bool Check(string call, bool passes = true)
            {
                Calls.Add(call);
                return call == Failing ? !passes : passes;
            }

            public bool IsProcessRunUnderAdministrator() => Check("admin?");
            public bool InstanceInstalled() => Check("installed?");
            /// <summary>
            /// CheckNet is read only after Check has recorded "checkNet?", so the tag appears even
            /// when CheckNet is false.
            /// </summary>
            public bool ShouldCheckForNETVersion() => Check("checkNet?") && CheckNet;
            public IInstallLogic GetInstallLogic() => this;
            public IInstallPackageControler GetPackageController() => this;
            public INETInstaller GetNETInstaller() => this;
            public void EnsureNETIsInstalled() => Calls.Add("ensureNet");
            /// <summary>
            /// Any call to IsNETInstalled throws, so a controller path that asked it directly would
            /// end both theories with an exception.
            /// </summary>
            public bool IsNETInstalled() => throw new NotSupportedException();
            public void EnsureAnotherInstallIsNotRunning() => Calls.Add("endOthers");
            public bool IsApplicationRunning() => Check("running?", false);
            public int GetInstallPackageVersion() => Check("version?") ? 1 : 2;
            public void Started() => Calls.Add("started");
            public void Progress(long bytesRead, long totalBytes) => Calls.Add($"progress {bytesRead}/{totalBytes}");
            public void Finished() => Calls.Add("finished");

            public void DownloadInstallPackage(Action<long, long> progressCallback)
            {
                // On failure the progress callback is never invoked, yet the theory expects
                // "finished" last, so the controller must still report Finished after the download
                // throws.
                if (!Check("download")) throw new TimeoutException();
                progressCallback(5, 10);
            }

            public string RunPackageInstallation(string installPath)
            {
                Calls.Add("run " + installPath);
                return installPath + "/app.sh";
            }
        }
    }
}
