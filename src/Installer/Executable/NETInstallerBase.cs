/*
 * Shared download-and-install flow for .NET framework installers; subclasses only say whether
 * their version is present and how to display it. EnsureNETIsInstalled checks first, then
 * downloads the installer into a fresh random temp folder and runs it passively without a restart.
 * The asynchronous HTTP download becomes a blocking call by waiting on an event that the finished
 * callback sets.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Installer.Executable.Utilities;
using log4net;

namespace Installer.Executable
{
    public abstract class NETInstallerBase : INETInstaller
    {
        private readonly Uri _downloadUri;
        private readonly IProgressReport _downloadReport;
        private readonly ILog _log;

        public abstract bool IsNETInstalled();
        public abstract string FrameworkVersionDisplayValue { get; }


        protected NETInstallerBase(Uri downloadUri, IProgressReport downloadReport)
        {
            _downloadUri = downloadUri;
            _downloadReport = downloadReport;
            // GetType gives the concrete subclass, so log lines name the actual installer type.
            _log = LogManager.GetLogger(GetType());
        }
        public void EnsureNETIsInstalled()
        {
            if (!IsNETInstalled())
            {
                _log.InfoFormat("Není nainstalován .NET{0}. Proběhne jeho stažení a instalace.", FrameworkVersionDisplayValue);
                var targetFile = CreateTempFile();
                Download(targetFile);
                _log.Info("Stažení úspěšné.");
                Install(targetFile);
                _log.Info("Instalace úspěšná.");
            }
            else
            {
                _log.Info(".NET4 je již nainstalován.");
            }
        }
        public void Download(string targetFile)
        {
            Exception finishedError = null;
            // The calling thread blocks on this event until the request reports completion,
            // whether it succeeded or not.
            var finishedEvent = new ManualResetEvent(false);
            _downloadReport.Started();

            AsyncByteReadWebRequest.ProgressCallback progressCallback = _downloadReport.Progress;
            AsyncByteReadWebRequest.FinishedCallback finishedCallback =
                (error) =>
                    {
                        // The error is stored here and rethrown after the wait, so it surfaces
                        // from Download itself.
                        finishedError = error;
                        finishedEvent.Set();
                    };

            var fileStream = File.OpenWrite(targetFile);
            AsyncByteReadWebRequest.ReadHttpAsync(_downloadUri, fileStream, progressCallback, finishedCallback);
            finishedEvent.WaitOne();
            // The file is closed and Finished is reported before any download error is thrown.
            fileStream.Close();

            _downloadReport.Finished();
            if (finishedError != null)
            {
                throw new Exception(
                    string.Format("Nastala chyba při stahování instalačního souboru .NET{0}. Zkontrolujte vaše internetové připojení, nebo nainstalujte .NET{0}!",
                    FrameworkVersionDisplayValue), finishedError);
            }
        }
        public void Install(string installFile)
        {
            var process = new ProcessExecute(installFile);
            var installResult = process.Execute("/passive /norestart");
            _log.DebugFormat("Install finished. Result: {0}. Output: {1}", installResult, process.StandardOutput);

            // Only these three exit codes count as success; any other code raises a message asking
            // for a manual install.
            int[] successInstallationResults = { 0, 1641, 3010 };
            if (!successInstallationResults.Contains(installResult))
            {
                throw new MessageException(string.Format("Nebylo možné správně nainstalovat .NET{0}. Proveďte instalaci manuálně.", FrameworkVersionDisplayValue));
            }
        }

        private string CreateTempFile()
        {
            // A new random folder per call keeps the installer file name fixed, for example
            // NET4.8installer.exe, without clashing with earlier downloads.
            var randomFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(randomFolder);
            return Path.Combine(randomFolder, string.Format("NET{0}installer.exe", FrameworkVersionDisplayValue));
        }
    }
}
