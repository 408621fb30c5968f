namespace Pririnia.FileTransferService.FileTransferServiceReference {
    using System.Diagnostics;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class FileTransferServiceClient : System.ServiceModel.ClientBase<IFileTransferService>, IFileTransferService {
        public FileTransferServiceClient() {
        }
        
        public FileTransferServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public FileTransferServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public FileTransferServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public FileTransferServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.IO.Stream GetFileStream(string ireSyncFilePath) {
            return base.Channel.GetFileStream(ireSyncFilePath);
        }
        
        public long GetFileSize(string ireSyncFilePath) {
            return base.Channel.GetFileSize(ireSyncFilePath);
        }
        
        public Pririnia.FileTransferService.Data.ServerFileInfo GetIreSyncFileInfo(string ireSyncFilePath) {
            return base.Channel.GetIreSyncFileInfo(ireSyncFilePath);
        }
        
        public void UploadFile(System.IO.Stream file) {
            base.Channel.UploadFile(file);
        }
        
        public string GetPartialFileHash(string ireSyncFilePath, int length) {
            return base.Channel.GetPartialFileHash(ireSyncFilePath, length);
        }
        
        public Pririnia.FileTransferService.Data.FileChunkFlat GetFileChunk(string ireSyncFilePath, int offset, int chunkSize) {
            return base.Channel.GetFileChunk(ireSyncFilePath, offset, chunkSize);
        }
    }
}
