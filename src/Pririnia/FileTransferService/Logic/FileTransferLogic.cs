using System.IO;

namespace Pririnia.FileTransferService.Logic
{
    public static class FileTransferLogic
    {
        /// <summary>
        /// Where a downloaded file is stored locally: its remote path under the temporary folder.
        /// </summary>
        public static string GetFileSystemPath(string remoteFilePath)
        {
            var relativePath = remoteFilePath.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar)
                .TrimStart(Path.DirectorySeparatorChar);
            return Path.Combine(Path.GetTempPath(), "Pririnia", "FileTransfer", relativePath);
        }
    }
}
