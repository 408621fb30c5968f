/*
 * Tests NET48Installer in three parts: IsNETInstalled judged by the Release value in the registry,
 * Install judged by the exit code of a shell script given as the installer, and Download failing
 * when the server drops the connection in the middle of the body.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Installer.Executable;
using Installer.Executable.Controls;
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
            // Only an int stored as a DWord and at least 528040 counts; the same number as a
            // string, 528039, or no value all give false.
            WithNetRelease(release, () =>
                Assert.Equal(expected, new NET48Installer(new Uri("http://localhost/"), null).IsNETInstalled()));
        }

        // 1641 and 3010 also count as success, but a Linux exit status holds only 0-255.
        [Theory]
        [InlineData(0, "")]
        [InlineData(1, "MessageException: Nebylo možné správně nainstalovat .NET4.8. Proveďte instalaci manuálně.")]
        public void Install_AcceptsOnlySuccessExitCodes(int exitCode, string outcome)
        {
            // The script exits with exitCode only when its arguments are exactly "/passive
            // /norestart", otherwise with 99, so wrong arguments would also show up as failure.
            var installer = Script($"[ \"$*\" = \"/passive /norestart\" ] && exit {exitCode}; exit 99");

            // An outcome of "" means Install returned without throwing and the lambda's null
            // became an empty string.
            Assert.Equal(outcome, Outcome(() => { new NET48Installer(new Uri("http://localhost/"), null).Install(installer); return null; }));
        }

        [Fact]
        public void Download_ReportsAConnectionDroppedDuringTheBody()
        {
            // Port 0 lets the system pick a free port, read back from LocalEndpoint when the
            // address is built.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var server = Task.Run(() =>
            {
                using (var client = listener.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    stream.Read(new byte[4096], 0, 4096);
                    // Announces a chunk of 0x3e8 = 1000 bytes and sends them, then closes with no
                    // chunk end and no final zero chunk, so the response body breaks off.
                    var head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nTransfer-Encoding: chunked\r\n\r\n3e8\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(new byte[1000], 0, 1000);
                }
                listener.Stop();
            });
            // The control is created on the UI thread and its handle forced, so progress updates
            // posted during the download have a window to go to.
            var report = OnUiThread(() => { var control = new ProgressReportControl(); _ = control.Handle; return control; });
            var installer = new NET48Installer(new Uri($"http://localhost:{((IPEndPoint)listener.LocalEndpoint).Port}/NET48installer.exe"), report);

            Assert.StartsWith("Exception: Nastala chyba při stahování", Outcome(() => { installer.Download(Path.GetTempFileName()); return null; }));
            // Waiting lets the server task finish and stop the listener before the test ends, and
            // surfaces any exception it threw.
            server.Wait();
        }
    }
}
