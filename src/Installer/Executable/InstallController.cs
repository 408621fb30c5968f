/*
 * Runs one client installation end to end. It checks for administrator rights and an installed
 * instance, and gets its collaborators from the install services. It then runs the pre-install
 * checks, downloads the package with progress reporting, and runs the package, returning what it
 * reports. The logic, package-controller and .NET-installer fields stay null until Configure runs,
 * so ExecuteInstall must call the steps in this order.
 */
using log4net;

namespace Installer.Executable
{
    public class InstallController
    {
        private readonly ILog _log = LogManager.GetLogger(typeof(InstallController));

        private readonly IInstallServices _installServices;
        /// <summary>
        /// Assigned in Configure, not in the constructor, so it is null until ExecuteInstall
        /// reaches that step.
        /// </summary>
        private IInstallLogic _installLogic;
        private INETInstaller _netInstaller;

        private IInstallPackageControler _packageController;

        private readonly IProgressReport _downloadProgress;
        private readonly string _installPath;
        
        public InstallController(IInstallServices installServices, string installPath, IProgressReport downloadProgress)
        {
            _installServices = installServices;
            _installPath = installPath;
            _downloadProgress = downloadProgress;
        }

        public string ExecuteInstall()
        {
            _log.Info("Install started.");
            // Both checks run before Configure, so a missing right or instance stops the install
            // before any package configuration is fetched.
            if (!_installServices.IsProcessRunUnderAdministrator())
            {
                throw new MessageException(Messages.NedostatecnaPrava);
            }

            if (!_installServices.InstanceInstalled())
            {
                throw new MessageException(Messages.AplikaceNeniNainstalovana);
            }

            Configure();
            PreInstall();
            DownloadInstallPackage();
            return InstallClient();
        }

        private void Configure()
        {
            _installLogic = _installServices.GetInstallLogic();
            _packageController = _installServices.GetPackageController();
            _netInstaller = _installServices.GetNETInstaller();
            _log.Debug("Configure finished.");
        }

        private void PreInstall()
        {
            bool checkForNETVersion = _installServices.ShouldCheckForNETVersion();
            _log.DebugFormat("Bude kontrolovana verze .NETu: {0}", checkForNETVersion);
            if (checkForNETVersion)
            {
                _netInstaller.EnsureNETIsInstalled();
            }

            // Any running process with the package's file name is killed here, before the
            // running-application check can throw.
            _packageController.EnsureAnotherInstallIsNotRunning();
            if (_installLogic.IsApplicationRunning())
            {
                throw new MessageException(Messages.AplikaceSpustena);
            }
            _log.Debug("PreInstall finished.");
        }
        private void DownloadInstallPackage()
        {
            _downloadProgress.Started();
            try
            {
                _installLogic.DownloadInstallPackage(ProgressChangedCallback);
            }
            finally
            {
                // Finished is reported even when the download throws, so the progress display
                // always closes.
                _downloadProgress.Finished();
            }
            _log.Debug("DownloadInstallPackage finished.");
        }

        private void ProgressChangedCallback(long bytesRead, long totalBytes)
        {
            _downloadProgress.Progress(bytesRead, totalBytes);
        }

        private string InstallClient()
        {
            int version = _packageController.GetInstallPackageVersion();
            // Only package version 1 is understood; any other value ends the install with
            // NotSupportedException.
            if (version == 1)
            {
                var result = _packageController.RunPackageInstallation(_installPath);
                _log.Debug("InstallClient finished.");
                return result;
            }
            else
            {
                throw new System.NotSupportedException(Messages.NeznamaVerzeBalicku);
            }
        }
    }
}
