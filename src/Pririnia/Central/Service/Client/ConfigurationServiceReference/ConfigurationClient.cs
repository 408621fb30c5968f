namespace Pririnia.Central.Service.Client.ConfigurationServiceReference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="NovinkaProVerziFlat", Namespace="http://schemas.datacontract.org/2004/07/Pririnia.Central.Service.Client")]
    public partial class NovinkaProVerziFlat {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ConfigurationClient : System.ServiceModel.ClientBase<IConfiguration>, IConfiguration {
        
        public ConfigurationClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string GetAplicationServerIPAddress(string instanceName) {
            return base.Channel.GetAplicationServerIPAddress(instanceName);
        }
        
        public string GetFileTransferServiceAddress() {
            return base.Channel.GetFileTransferServiceAddress();
        }
        
        public bool IsInstanceInstalled(string instanceName) {
            return base.Channel.IsInstanceInstalled(instanceName);
        }
        
        public string GetClientUpdateFilePath(string instanceName) {
            return base.Channel.GetClientUpdateFilePath(instanceName);
        }
        
        public string GetClientPatchFilePath(string instanceName, string clientVersion, string executableMd5Hash) {
            return base.Channel.GetClientPatchFilePath(instanceName, clientVersion, executableMd5Hash);
        }
        
        public string GetDistributionPackagePath(string instanceName) {
            return base.Channel.GetDistributionPackagePath(instanceName);
        }
        
        public bool CheckCorrectVersion(string instanceName, string version) {
            return base.Channel.CheckCorrectVersion(instanceName, version);
        }
        
        public bool IsUpdating(string instanceName) {
            return base.Channel.IsUpdating(instanceName);
        }
        
        public bool IsInstanceActive(string instanceName) {
            return base.Channel.IsInstanceActive(instanceName);
        }
        
        public bool IsTerminalUpdateEnabled(string instanceName) {
            return base.Channel.IsTerminalUpdateEnabled(instanceName);
        }
        
        public string[] GetBackupApplicationServers() {
            return base.Channel.GetBackupApplicationServers();
        }
        
        public Pririnia.Central.Service.Client.ConfigurationServiceReference.NovinkaProVerziFlat[] GetNovinkyProVerze(string instanceName, int majorVerzionFrom, int minorVersionFrom, int patchFrom) {
            return base.Channel.GetNovinkyProVerze(instanceName, majorVerzionFrom, minorVersionFrom, patchFrom);
        }
    }
}
