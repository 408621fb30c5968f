/*
 * Runs the installation through the real InstallServices, InstallController and Wizard into a new
 * random folder under the temp path, with the .NET Release value removed first. Two Report objects
 * count Started and Finished calls and collect the Progress pairs of the .NET download and the
 * package download. One test checks a full install and its files, one that an instance the service
 * does not hold fails quickly without creating the folder, and one clicks through the wizard
 * panels on the shared UI thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Installer.Executable;
using Installer.Executable.Controls;
using Installer.Settings;
using Microsoft.Win32;
using Xunit;
using static Installer.Tests.TestSupport;

namespace Installer.Tests
{
    /// <summary>
    /// The installation through the real services and the stand-ins of stubs/services.sh (jobs 3 and 4).
    /// </summary>
    public class InstallEndToEndTests
    {
        /// <summary>
        /// xUnit builds a new class instance per test, so each test gets its own random folder; the
        /// path ends in the folder the package is installed into.
        /// </summary>
        private readonly string _path = Path.Combine(Path.GetTempPath(), "Installer.Tests", Path.GetRandomFileName(), "CYGNUS");
        private readonly Report _net = new Report();
        private readonly Report _package = new Report();

        [Fact]
        public void ExecuteInstall_InstallsNet_DownloadsAndRunsThePackage()
        {
            string launcher = null;
            // WithNetRelease(null, ...) leaves no Release value, so the controller must install
            // .NET, and it restores the key afterwards, which is why the registry assertion sits
            // inside the lambda.
            WithNetRelease(null, () =>
            {
                launcher = new InstallController(new InstallServices(new Settings(), _net), _path, _package).ExecuteInstall();

                Assert.Equal(528040, Registry.LocalMachine.OpenSubKey(NetFullKey).GetValue("Release"));
            });

            Assert.Equal(Path.Combine(_path, "Cygnus.exe"), launcher);
            Assert.True(File.Exists(launcher));
            // instance.txt must hold, one per line, the instance name set in Settings followed by
            // the two other sample values.
            Assert.Equal(new[] { "12345678", "https://localhost:44321/Configuration.svc", "Vzorová organizace s.r.o." },
                File.ReadAllLines(Path.Combine(_path, "instance.txt")));
            foreach (var report in new[] { _net, _package })
            {
                var (read, total) = report.Progress.Last();
                // The last progress pair must equal its positive total, showing each download ran
                // to its end; e.g. (0, 0) or (5, 10) as last entry fails.
                Assert.True(read == total && total > 0, $"{read} / {total}");
                Assert.Equal((1, 1), (report.Started, report.Finished));
            }
        }

        [Fact]
        public void ExecuteInstall_OfAnInstanceTheServiceDoesNotHold_StopsAtOnce()
        {
            var watch = Stopwatch.StartNew();

            var exception = Assert.Throws<MessageException>(() =>
                new InstallController(new InstallServices(new Settings { InstanceName = "87654321" }, _net), _path, _package).ExecuteInstall());

            // The 2 s bound shows the refusal comes before any download or installation work; the
            // zero Started count below confirms neither download began.
            Assert.True(watch.ElapsedMilliseconds < 2000, watch.ElapsedMilliseconds + " ms");
            Assert.StartsWith(Messages.AplikaceNeniNainstalovana.Split('{')[0], exception.Message);
            Assert.Equal(0, _net.Started + _package.Started);
            // The install folder must not exist, so nothing may be created before the instance
            // check passes.
            Assert.False(Directory.Exists(_path));
        }

        [Fact]
        public void Wizard_InstallsIntoTheTypedPath()
        {
            WithNetRelease(null, () => OnUiThread(() =>
            {
                using (var wizard = new Wizard())
                {
                    wizard.Show();
                    Field<WelcomePanel>(wizard, "_welcomePanel")._btnNext.PerformClick();
                    var pathPanel = Field<SettingPathPanel>(wizard, "_settingPathPanel");
                    Field<TextBox>(pathPanel, "_txtInstallPath").Text = _path;
                    pathPanel._btnNext.PerformClick();
                    var finish = Field<FinishPanel>(wizard, "_finishPanel");

                    // Answer OKs any modal form that opens while the confirmation runs, so an
                    // error box would be returned and fail Assert.Empty instead of blocking the
                    // test.
                    var boxes = Answer(DialogResult.OK, () =>
                    {
                        Field<ConfirmationPanel>(wizard, "_confirmationPanel")._btnNext.PerformClick();
                        // Pumps messages every 20 ms for up to 60 s until the finish panel shows,
                        // so progress updates posted to this UI thread can be handled while the
                        // install runs.
                        for (var watch = Stopwatch.StartNew(); !finish.Visible && watch.Elapsed.TotalSeconds < 60; Thread.Sleep(20))
                            Application.DoEvents();
                    });

                    Assert.Empty(boxes);
                    Assert.True(finish.Visible && finish.CanExecuteApp);
                    var progress = Field<ProgressPanel>(wizard, "_progressPanel");
                    Assert.Equal((100, 100), (progress.NetFrmProgress.Progress, progress.ProductProgress.Progress));
                    // With ShouldExecuteApp false the last click closes the wizard without
                    // launching the installed program.
                    finish.ShouldExecuteApp = false;
                    finish._btnNext.PerformClick();
                    Assert.False(wizard.Visible);
                }
                Assert.Equal(528040, Registry.LocalMachine.OpenSubKey(NetFullKey).GetValue("Release"));
            }));

            Assert.True(File.Exists(Path.Combine(_path, "Cygnus.exe")));
        }

        /// <summary>
        /// The sample settings, with a settable instance.
        /// </summary>
        private class Settings : InstallSettings, IInstallSettings
        {
            /// <summary>
            /// The new property hides the base one, and re-listing IInstallSettings makes interface
            /// calls reach this settable version instead of the base class's.
            /// </summary>
            public new string InstanceName { get; set; } = "12345678";
        }

        private class Report : IProgressReport
        {
            public readonly List<(long, long)> Progress = new List<(long, long)>();
            /// <summary>
            /// Plain counters, compared as (1, 1) after a full install and summed to 0 when the
            /// install stops early.
            /// </summary>
            public int Started, Finished;

            void IProgressReport.Started() => Started++;
            /// <summary>
            /// Only Progress locks, so progress calls arriving on different threads cannot corrupt
            /// the list.
            /// </summary>
            void IProgressReport.Progress(long bytesRead, long totalBytes) { lock (Progress) Progress.Add((bytesRead, totalBytes)); }
            void IProgressReport.Finished() => Finished++;
        }
    }
}
