/*
 * Checks the text and percentage ProgressReportControl shows after one Progress call, formatted in
 * the Czech culture on the shared UI thread, and restores the thread's culture afterwards.
 */
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Installer.Executable;
using Installer.Executable.Controls;
using Xunit;
using static Installer.Tests.TestSupport;

namespace Installer.Tests
{
    public class ProgressReportControlTests
    {
        [Theory]
        [InlineData(5242880, 20971520, "5,0MB / 20,0MB (25%)", 25)]
        [InlineData(0, 0, "0,0MB / 0,0MB (0%)", 0)]
        public void Progress_ShowsMegabytesAndPercentage_InTheCulturesFormat(long bytesRead, long totalBytes, string text, int percentage)
        {
            OnUiThread(() =>
            {
                var culture = Thread.CurrentThread.CurrentCulture;
                // cs-CZ uses a comma as decimal separator, which the expected texts rely on.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("cs-CZ");
                try
                {
                    using (var control = new ProgressReportControl())
                    {
                        _ = control.Handle; // BeginInvoke needs the handle.

                        ((IProgressReport)control).Progress(bytesRead, totalBytes);
                        // Runs the update the control posted with BeginInvoke, so the label is set
                        // before the assertion.
                        Application.DoEvents();

                        // 5242880 bytes are 5.0 MB of 20971520 = 20.0 MB, so 25 %; a zero total
                        // must give 0 % instead of a division fault.
                        Assert.Equal((text, percentage), (Field<Label>(control, "_lblProgressInfo").Text, control.Progress));
                    }
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                }
            });
        }
    }
}
