/*
 * Builds a configuration client for one instance name and checks each call against the values that
 * the service on localhost holds for instance "12345678". A second test checks that an instance
 * the service does not know reads as not installed. The service must be listening before these
 * tests run.
 */
using Pririnia.Central.Service.Client;
using Xunit;

namespace Installer.Tests
{
    /// <summary>
    /// The configuration service client against the stand-in service and its configuration.xml (job 9).
    /// </summary>
    public class ConfigurationClientTests
    {
        /// <summary>
        /// Each call makes a fresh facade; the third argument names the instance whose settings
        /// answer every call.
        /// </summary>
        private static IInstanceConfigurationFacade Configuration(string instance) =>
            new CentraServiceFactoryForInstaller("https://localhost:44321/Configuration.svc", "CYGNUS2", instance).CreateInstanceConfiguration();

        [Fact]
        public void EveryCall_AnswersForTheSettingsInstance()
        {
            var configuration = Configuration("12345678");

            Assert.Equal("https://localhost:44321/FileTransferService.svc", configuration.GetFileTransferServiceAddress());
            Assert.Equal("CYGNUS2/CygnusSetup.exe", configuration.GetClientUpdateFilePath());
            // The version appears in the patch path but the hash "ABCD" does not.
            Assert.Equal("CYGNUS2/Patch/1.2.3.exe", configuration.GetClientPatchFilePath("1.2.3", "ABCD"));
            Assert.Equal("CYGNUS2", configuration.GetDistributionPackagePath());
            // Instance "12345678" supports version 1.0.0 but not 2.0.0.
            Assert.Equal((true, false), (configuration.CheckCorrectVersion("1.0.0"), configuration.CheckCorrectVersion("2.0.0")));
            Assert.Equal((false, true, true, true),
                (configuration.IsUpdating(), configuration.IsInstalled(), configuration.IsActive(), configuration.IsTerminalUpdateEnabled()));
            Assert.Equal("localhost", configuration.GetCentralAddressForInstance());
            Assert.Equal(new[] { "localhost" }, configuration.GetBackupApplicationServers());
            // The instance holds no news, so the list is empty rather than null.
            Assert.Empty(configuration.GetNovinkyProVerze("12345678", 1, 0, 0));
        }

        [Fact]
        public void AnInstanceTheServiceDoesNotHold_IsNotInstalled()
        {
            // An instance name the service has no settings for must read as not installed rather
            // than throw.
            Assert.False(Configuration("87654321").IsInstalled());
        }
    }
}
