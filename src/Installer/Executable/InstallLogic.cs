/*
 * Downloads the install package from a file-transfer service address to a local path and forwards
 * byte progress to the caller's callback. IsApplicationRunning always returns false here.
 */
using System;
using Pririnia.FileTransferService;

namespace Installer.Executable
{
    public class InstallLogic : IInstallLogic
    {
        private readonly string _fileTransferAddress;
        private readonly string _packageName;
        private readonly string _savePackageTo;


        public InstallLogic(string fileTransferAddress, string packageName, string savePackageTo)
        {
            _fileTransferAddress = fileTransferAddress;
            _packageName = packageName;
            _savePackageTo = savePackageTo;
        }

        public bool IsApplicationRunning()
        {
            return false;
        }

        public void DownloadInstallPackage(Action<long, long> progressCallback)
        {
            var fileTransferCli = new FileTransferServerFacade(_fileTransferAddress);
            // The handler is attached before Download starts so progress from the whole transfer
            // reaches the callback; each call builds a new facade.
            fileTransferCli.ProgressChanged +=
                (ss, ee) => progressCallback(ee.BytesRead, ee.TotalBytes);

            fileTransferCli.Download(_packageName, _savePackageTo);
        }
    }
}
