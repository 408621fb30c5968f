/*
 * Builds and lazily caches what the install needs. It creates a configuration-service client for
 * the configured product and instance, and gets from it the file-transfer address and package
 * location that feed the InstallLogic and PackageController it creates. It also picks a .NET
 * installer from the settings and answers the elevation and instance-installed checks.
 */
using System;
using System.IO;
using Pririnia.Central.Service.Client;
using Pririnia.Serap.Utils;
using Installer.Settings;

namespace Installer.Executable
{
    public class InstallServices : IInstallServices
    {
        private readonly IProgressReport _netDownloadProgress;
        private readonly IInstallSettings _settings;

        /// <summary>
        /// Created on first use by EnsureConfigurationService and then reused for the object's
        /// lifetime.
        /// </summary>
        private IInstanceConfigurationFacade _configService;
        private string _fileTransferAddress;

        private string _installPackageName;
        private string _installPackagePath;

        public InstallServices(IInstallSettings settings, IProgressReport netDownloadProgress)
        {
            _settings = settings;
            _netDownloadProgress = netDownloadProgress;
        }

        public IInstallLogic GetInstallLogic()
        {
            EnsurePackageConfig();
            return new InstallLogic(_fileTransferAddress, _installPackageName, _installPackagePath);
        }

        public IInstallPackageControler GetPackageController()
        {
            EnsurePackageConfig();
            return new PackageController(_settings, _installPackagePath);
        }

        public bool InstanceInstalled()
        {
            EnsureConfigurationService();
            return _configService.IsInstalled();
        }

        public INETInstaller GetNETInstaller()
        {
            // Returns the null-object installer when checking is off. The strings "48" and "45"
            // pick a matching installer, and any other value, including null, falls back to the
            // .NET 4.0 one.
            if (!_settings.CheckAndInstallNETVersion) return new EmptyNETInstaller();
            else if ("48".Equals(_settings.NETVersion)) return new NET48Installer(new Uri(_settings.NETDownloadPath), _netDownloadProgress);
            else if ("45".Equals(_settings.NETVersion)) return new NET45Installer(new Uri(_settings.NETDownloadPath), _netDownloadProgress);
            else return new NET40Installer(new Uri(_settings.NETDownloadPath), _netDownloadProgress);
        }

        public bool ShouldCheckForNETVersion()
        {
            return _settings.CheckAndInstallNETVersion;
        }

        public bool IsProcessRunUnderAdministrator()
        {
            return !OSHelper.IsProcessNotElevated();
        }

        private void EnsureConfigurationService()
        {
            if (_configService == null)
            {
                try
                {
                    var configurationSvcFactory = new CentraServiceFactoryForInstaller(_settings.ConfigurationService,
                        _settings.ProductName, _settings.InstanceName);
                    _configService = configurationSvcFactory.CreateInstanceConfiguration();
                }
                catch (Exception ex)
                {
                    // Any failure while creating the client is wrapped, so callers see one error
                    // type with the original as the inner exception.
                    throw new ErrorException(Messages.NelzePripojitConfigService, ex);
                }
            }
        }

        private void EnsurePackageConfig()
        {
            EnsureConfigurationService();
            // _installPackagePath doubles as the already-loaded flag, so the service is queried
            // only once for these three values.
            if (_installPackagePath == null)
            {
                _fileTransferAddress = _configService.GetFileTransferServiceAddress();
                _installPackageName = EnsureClientUpdateFilePath();
                // Path.Combine returns the second part unchanged when it is rooted, so only a
                // relative package name ends up under the temp folder.
                _installPackagePath = Path.Combine(Path.GetTempPath(), _installPackageName);
            }
        }

        private string EnsureClientUpdateFilePath()
        {
            // With no name in the settings, the service's client update path is used as is;
            // otherwise the name is joined to the distribution package folder.
            if (string.IsNullOrEmpty(_settings.InstallPackageName))
                return _configService.GetClientUpdateFilePath();

            var distributionPackagePath = _configService.GetDistributionPackagePath();
            var clientUpdatePath = Path.Combine(distributionPackagePath, _settings.InstallPackageName);

            return clientUpdatePath;
        }
    }
}
