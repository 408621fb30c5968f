/*
 * Builds a configuration client for the central service and wraps it so that each
 * instance-specific call carries the instance name given at construction. The factory holds the
 * endpoint address and the instance name. CreateInstanceConfiguration creates the binding, the
 * generated client and the facade, and each facade method then forwards one call to that client.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Pririnia.Central.Service.Client.ConfigurationServiceReference;

namespace Pririnia.Central.Service.Client
{
    /// <summary>
    /// Služby centrály, které instalátor potřebuje: konfigurace jedné instance.
    /// </summary>
    public class CentraServiceFactoryForInstaller
    {
        private readonly string _configurationServiceAddress;
        private readonly string _instanceName;

        public CentraServiceFactoryForInstaller(string configurationServiceAddress, string productName, string instanceName)
        {
            _configurationServiceAddress = configurationServiceAddress;
            _instanceName = instanceName;
        }

        public IInstanceConfigurationFacade CreateInstanceConfiguration()
        {
            // Transport security means the call runs over HTTPS, so the configured address needs
            // the https scheme.
            var binding = new BasicHttpBinding(BasicHttpSecurityMode.Transport);
            // Each call builds a fresh client, so facades from separate calls do not share one.
            var client = new ConfigurationClient(binding, new EndpointAddress(_configurationServiceAddress));
            return new InstanceConfigurationFacade(client, _instanceName);
        }
    }

    /// <summary>
    /// Volá službu konfigurace pro danou instanci.
    /// </summary>
    internal class InstanceConfigurationFacade : IInstanceConfigurationFacade
    {
        private readonly IConfiguration _client;
        private readonly string _instanceName;

        public InstanceConfigurationFacade(IConfiguration client, string instanceName)
        {
            _client = client;
            _instanceName = instanceName;
        }

        /// <summary>
        /// Service-wide values take no instance name and are passed straight through.
        /// </summary>
        public string GetFileTransferServiceAddress() => _client.GetFileTransferServiceAddress();

        public string GetClientUpdateFilePath() => _client.GetClientUpdateFilePath(_instanceName);

        public string GetClientPatchFilePath(string clientVersion, String executableMd5Hash) => _client.GetClientPatchFilePath(_instanceName, clientVersion, executableMd5Hash);

        public string GetDistributionPackagePath() => _client.GetDistributionPackagePath(_instanceName);

        public bool CheckCorrectVersion(string version) => _client.CheckCorrectVersion(_instanceName, version);

        public bool IsUpdating() => _client.IsUpdating(_instanceName);

        public bool IsInstalled() => _client.IsInstanceInstalled(_instanceName);

        public bool IsActive() => _client.IsInstanceActive(_instanceName);

        public bool IsTerminalUpdateEnabled() => _client.IsTerminalUpdateEnabled(_instanceName);

        public string GetCentralAddressForInstance() => _client.GetAplicationServerIPAddress(_instanceName);

        /// <summary>
        /// The client returns an array, so the list is fixed-size: adding to it or removing from it
        /// throws NotSupportedException.
        /// </summary>
        public IList<String> GetBackupApplicationServers() => _client.GetBackupApplicationServers();

        /// <summary>
        /// This call uses the instance name the caller passes in, not the one stored in the facade;
        /// the returned array is fixed-size as above.
        /// </summary>
        public IList<NovinkaProVerziFlat> GetNovinkyProVerze(String instanceName, Int32 majorVerzionFrom, Int32 minorVersionFrom, Int32 patchFrom) =>
            _client.GetNovinkyProVerze(instanceName, majorVerzionFrom, minorVersionFrom, patchFrom);
    }
}
