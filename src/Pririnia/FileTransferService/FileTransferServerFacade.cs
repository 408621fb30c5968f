/*
 * A client for a remote file transfer service, reached over HTTPS with streamed MTOM messages.
 * Whole-file downloads are retried with an exponential wait and accepted only when the local
 * file's hash equals the hash the server reports. Chunked downloads append each hash-checked chunk
 * to the local file and resume from its current length, and the finished file is checked against
 * the server hash. Uploads send a byte-counting stream, so progress is reported as the service
 * reads it. Download failures are recorded in _lastExceptionWhileDownloading, which becomes the
 * inner exception of the final FileTransferException.
 */
using Pririnia.FileTransferService.Logic;
using log4net;
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Threading;
using Pririnia.FileTransferService.Data;
using Pririnia.WSUtils;

namespace Pririnia.FileTransferService
{
    public class FileTransferServerFacade 
    {
        private readonly ILog _ireClientLogger = log4net.LogManager.GetLogger("IreSyncServerFacade");
        /// <summary>
        /// The default chunk is 256 KiB (262144 bytes). The ChunkSize setter keeps it between 1 and
        /// MaxChunkSize (10 MiB).
        /// </summary>
        private int _chunkSize = 262144;
        private const long MaxChunkSize = 10 * 1024 * 1024;
        /// <summary>
        /// Reset at the start of Download and DownloadInChunks and set by the catch blocks. It
        /// stays null when the only failure was a hash mismatch or a typed FileTransferFault.
        /// </summary>
        private Exception _lastExceptionWhileDownloading = null;
        /// <summary>
        /// The upload progress lambda reads this field, so it must be set before the stream is
        /// read.
        /// </summary>
        private long _uploadFileSize = 0; 

        public FileTransferServerFacade(string serverAddress)
        {
            // A null or empty address throws ArgumentNullException.
            if (String.IsNullOrEmpty(serverAddress))
            {
                _ireClientLogger.Error("Není zadaná adresa file transfer serveru!");
                throw new ArgumentNullException("serverAddress", "Není zadaná adresa file transfer serveru!");
            }

            _ireClientLogger.Info("Adresa file transfer serveru: " + serverAddress);

            // Transport security means the address must use https. All message and quota limits
            // are raised to Int32.MaxValue so that large streamed files are not rejected.
            var baseBinding = new System.ServiceModel.BasicHttpBinding(
                System.ServiceModel.BasicHttpSecurityMode.Transport)
            {
                TransferMode = System.ServiceModel.TransferMode.Streamed,
                MessageEncoding = WSMessageEncoding.Mtom,
                MaxReceivedMessageSize = Int32.MaxValue,
                MaxBufferSize = Int32.MaxValue,
                Security =
                {
                    Transport =
                    {
                        ClientCredentialType = HttpClientCredentialType.None
                    }
                },
                ReaderQuotas =
                {
                    MaxArrayLength = Int32.MaxValue,
                    MaxStringContentLength = Int32.MaxValue,
                }
            };
            var binding = baseBinding.AddMessageInterceptor(
                new ClientMessageInterceptor(WsHeaderTag.BezKonverzeNamespace));

            ServiceClient = new FileTransferServiceReference.FileTransferServiceClient(binding,
                new EndpointAddress(serverAddress));
        }


        /// <summary>
        /// A server certificate is accepted only when there are no SSL policy errors.
        /// </summary>
        public static bool CertificateValidation(object sender, X509Certificate cert, X509Chain chain,
            System.Net.Security.SslPolicyErrors error)
        {
            return error == SslPolicyErrors.None;
        }

        static FileTransferServerFacade()
        {
            // The static constructor runs once, before first use. It installs this check
            // process-wide only when no callback is registered yet, so an existing callback is
            // left in place.
            if (ServicePointManager.ServerCertificateValidationCallback == null || ServicePointManager.ServerCertificateValidationCallback.GetInvocationList().Length == 0)
                ServicePointManager.ServerCertificateValidationCallback += CertificateValidation;
        }

        public event EventHandler<ProgressChangeEventArgs> ProgressChanged;
        protected virtual void OnProgressChanged(ProgressChangeEventArgs ea)
        {
            ProgressChanged?.Invoke(this, ea);
        }

        public void Download(string remoteFilePath)
        {
            Download(remoteFilePath, FileTransferLogic.GetFileSystemPath(remoteFilePath));
        }

        /// <summary>
        /// There are up to 3 attempts, and after each failure the wait is 2^n seconds. Failures on
        /// attempts 1, 2 and 3 wait 2, 4 and 8 seconds, and the loop ends after the third wait.
        /// </summary>
        public void Download(string remoteFilePath, string fullDownloadPath)
        {
            var retryCount = 0;
            var isSuccess = false;
            _lastExceptionWhileDownloading = null;
            do
            {
                try
                {
                    isSuccess = TryDownloadAndCheckHash(remoteFilePath, fullDownloadPath);
                }
                catch (FaultException<FileTransferFault> fex)
                {
                    // A missing file aborts at once with no retry. Other typed faults are logged
                    // and retried. A FaultException of any other type is rethrown by
                    // TryDownloadAndCheckHash and is not caught here.
                    if (fex.Detail.Type == FileTransferFaultType.FileNotFound)
                        throw new FileTransferException("Soubor " + remoteFilePath + " nebyl nalezen na serveru", fex);
                    _ireClientLogger.Error("Neočekávaná chyba při stahování.", fex);
                }

                retryCount++;
                if (isSuccess) return;

                var timeout = (int)Math.Pow(2, retryCount) * 1000;
                _ireClientLogger.InfoFormat("Čekám {0} sekund před dalším pokusem...", timeout / 1000);
                Thread.Sleep(timeout);
                _ireClientLogger.Info("Nový pokus...");
            } while (retryCount < 3);

            // Removes the partial or hash-mismatched file before reporting the failure.
            if (File.Exists(fullDownloadPath)) File.Delete(fullDownloadPath);

            throw new FileTransferException("Nepovedlo se stáhnout soubor " + remoteFilePath,
                _lastExceptionWhileDownloading);
        }

        /// <summary>
        /// Returns the service stream directly, with no retry, hash check or progress events.
        /// </summary>
        public Stream DownloadImmediate(string remoteFilePath)
        {
            return ServiceClient.GetFileStream(remoteFilePath);
        }

        /// <summary>
        /// Any exception from GetFileSize, network errors included, is treated as "file does not
        /// exist".
        /// </summary>
        public bool Exists(string remoteFilePath)
        {
            bool exists = true;
            try
            {
                ServiceClient.GetFileSize(remoteFilePath);
            }
            catch (Exception)
            {
                exists = false;
            }
            return exists;
        }

        /// <summary>
        /// Fetches the server's file info, which holds the hash, and the file size, then streams
        /// the file to disk while reporting progress. Faults are rethrown to Download. Other errors
        /// are recorded and return false, and this makes Download retry.
        /// </summary>
        private bool TryDownloadAndCheckHash(string fileTransferPath, string fullDownloadPath)
        {
            ServerFileInfo infoFromServer;
            long filesSize;
            try
            {
                _ireClientLogger.DebugFormat("Zasílám požadavek na stáhnutí souboru '{0}'", fileTransferPath);
                infoFromServer = ServiceClient.GetIreSyncFileInfo(fileTransferPath);
                filesSize = ServiceClient.GetFileSize(fileTransferPath);

                FileUtils.WriteStreamToFile(ServiceClient.GetFileStream(fileTransferPath), fullDownloadPath, bytesDownloaded => OnProgressChanged(
                    new ProgressChangeEventArgs(bytesDownloaded, filesSize)));

            }
            catch (FaultException fex)
            {
                _ireClientLogger.Error(fex);
                _lastExceptionWhileDownloading = fex;
                throw;
            }
            catch (EndpointNotFoundException endpointNotFoundException)
            {
                _ireClientLogger.Error(String.Format("Endpoint {0} nebyl nalezen.", ServiceClient.Endpoint.Address));
                _lastExceptionWhileDownloading = endpointNotFoundException;
                return false;
            }
            catch (CommunicationException commEx)
            {
                _ireClientLogger.Error(String.Format("Problém s komunikací s adresou {0}. Download se nezdařil. ", ServiceClient.Endpoint.Address), commEx);
                _lastExceptionWhileDownloading = commEx;
                return false;
            }
            catch (Exception ex)
            {
                _ireClientLogger.Error("Nepovedl se download, neočekávaná chyba při stahování", ex);
                _lastExceptionWhileDownloading = ex;
                return false;
            }

            // A successful write alone is not enough: the download succeeds only if the hash
            // strings match exactly.
            var isSaveAndChecked = FileUtils.GetHash(fullDownloadPath) == infoFromServer.Hash;
            if (isSaveAndChecked) _ireClientLogger.Debug("Soubor konzistentně stažen (hash souhlasí)");
            else _ireClientLogger.Debug("Soubor nekonzistentně stažen, hashe nesouhlasí");
            return isSaveAndChecked;
        }

        /// <summary>
        /// Resumes from the current length of the local file. The bytes already there are not
        /// verified here before the next chunks are appended.
        /// </summary>
        public void DownloadInChunks(string remoteFilePath, string fullDownloadPath)
        {
            _lastExceptionWhileDownloading = null;
            var filesSize = ServiceClient.GetFileSize(remoteFilePath);
            var isSaveAndChecked = false;
            var stopAndPreserveData = false;

            var file = new FileInfo(fullDownloadPath);
            var offset = file.Exists ? (int)file.Length : 0;

            var directory = Path.GetDirectoryName(fullDownloadPath);
            if (!String.IsNullOrEmpty(directory) && !Directory.Exists(directory)) Directory.CreateDirectory(directory);


            // Continues until the file reaches the server size, or until a chunk still fails after
            // its retries.
            while (!stopAndPreserveData && offset < filesSize)
            {
                var chunk = DownloadAndCheckChunk(remoteFilePath,offset);

                if (chunk != null)
                {
                    using (var writeStream = new FileStream(fullDownloadPath, FileMode.Append, FileAccess.Write))
                    {
                        writeStream.Write(chunk.Data, 0, chunk.Data.Length);
                        writeStream.Flush();
                    }
                    // The offset is re-read from the file length after the append. For example,
                    // starting at 0 with a 262144-byte chunk, the next request asks for position
                    // 262144.
                    offset = (int)new FileInfo(fullDownloadPath).Length;
                    OnProgressChanged(new ProgressChangeEventArgs(offset, filesSize));
                }
                else
                {
                    // Keeps the partial file so a later call can resume, and skips the whole-file
                    // hash check.
                    stopAndPreserveData = true;
                }
            }

            if (!stopAndPreserveData)
            {
                isSaveAndChecked = CheckFileHash(remoteFilePath, fullDownloadPath);

                // On a hash mismatch the file is deleted, so the next call starts again at offset
                // 0.
                if(!isSaveAndChecked && File.Exists(fullDownloadPath))
                {
                    _ireClientLogger.Debug("Soubor nekonzistentně stažen, hashe nesouhlasí");
                    File.Delete(fullDownloadPath);
                }
            }

            // After a stopped loop or a mismatch, isSaveAndChecked is false and the last recorded
            // exception becomes the inner exception.
            if (isSaveAndChecked)
            {
                _ireClientLogger.Debug("Soubor konzistentně stažen (hash souhlasí)");
            }
            else
            {
                throw new FileTransferException("Nepovedlo se stáhnout soubor " + remoteFilePath,
                _lastExceptionWhileDownloading);
            }
        }

        /// <summary>
        /// Requests ChunkSize bytes at position and accepts the chunk only when the hash of its
        /// data equals the hash sent with it. There are up to 3 attempts with waits of 2, 4 and 8
        /// seconds, the last wait coming before returning null.
        /// </summary>
        private FileChunkFlat DownloadAndCheckChunk(string remoteFilePath, int position)
        {
            var isHashEqual = false;
            FileChunkFlat chunk = null;
            var retryCount = 0;
            do
            {
                try
                {
                    chunk = ServiceClient.GetFileChunk(remoteFilePath, position, ChunkSize);

                    isHashEqual = FileUtils.GetHash(chunk.Data) == chunk.Hash;

                }
                catch (FaultException<FileTransferFault> fex)
                {
                    // A missing file propagates out of DownloadInChunks as a
                    // FileTransferException. The partial file is left in place.
                    if (fex.Detail.Type == FileTransferFaultType.FileNotFound)
                        throw new FileTransferException("Soubor " + remoteFilePath + " nebyl nalezen na serveru", fex);
                    _ireClientLogger.Error("Neočekávaná chyba při stahování.", fex);
                }
                catch (FaultException fex)
                {
                    _ireClientLogger.Error(fex);
                    _lastExceptionWhileDownloading = fex;
                }
                catch (EndpointNotFoundException endpointNotFoundException)
                {
                    _ireClientLogger.Error(String.Format("Endpoint {0} nebyl nalezen.", ServiceClient.Endpoint.Address));
                    _lastExceptionWhileDownloading = endpointNotFoundException;
                }
                catch (CommunicationException commEx)
                {
                    _ireClientLogger.Error(String.Format("Problém s komunikací s adresou {0}. Download se nezdařil. ", ServiceClient.Endpoint.Address), commEx);
                    _lastExceptionWhileDownloading = commEx;
                }
                catch (Exception ex)
                {
                    _ireClientLogger.Error("Nepovedl se download, neočekávaná chyba při stahování", ex);
                    _lastExceptionWhileDownloading = ex;
                }

                retryCount++;

                if (!isHashEqual)
                {
                    var timeout = (int)Math.Pow(2, retryCount) * 1000;
                    _ireClientLogger.InfoFormat("Čekám {0} sekund před dalším pokusem...", timeout / 1000);
                    Thread.Sleep(timeout);
                    _ireClientLogger.Info("Nový pokus...");
                }
            } while (!isHashEqual && retryCount < 3);

            if (!isHashEqual) return null;

            return chunk;
        }

        /// <summary>
        /// Compares the hash of the whole local file with the hash the server reports for the whole
        /// remote file.
        /// </summary>
        public bool CheckFileHash(string fileTransferPath, string localFilePath)
        {
            var infoFromServer = ServiceClient.GetIreSyncFileInfo(fileTransferPath);
            return FileUtils.GetHash(localFilePath) == infoFromServer.Hash;
        }

        /// <summary>
        /// Only a local file made of whole chunks is compared. With ChunkSize 262144, a 524288-byte
        /// file asks the server for the hash of its first 524288 bytes, while a 300000-byte or
        /// empty file returns false without calling the server.
        /// </summary>
        public bool CheckPartialFile(string fileTransferPath, string localFilePath)
        {
            var chunkLength = (int)new FileInfo(localFilePath).Length;
            if (chunkLength % ChunkSize != 0 || chunkLength == 0) return false;

            var serverHash = ServiceClient.GetPartialFileHash(fileTransferPath, chunkLength);
            return FileUtils.GetHash(localFilePath) == serverHash;
        }

        /// <summary>
        /// Progress events fire as WCF reads the byte-counting stream. Any failure, including one
        /// while building the upload, is wrapped with the path and the endpoint address.
        /// </summary>
        public void Upload(string path, string ireSyncFilePath)
        {
            try
            {
                var uploadableFile = new UploadableFile(path, ireSyncFilePath);
                _uploadFileSize = uploadableFile.Length();

                var byteCountingStream = uploadableFile.GetStream();

                byteCountingStream.ReadBytesCountChanged += (bytesRead => OnProgressChanged(new ProgressChangeEventArgs(bytesRead, _uploadFileSize))); 

                ServiceClient.UploadFile(byteCountingStream);
                // Reached only after a successful upload.
                byteCountingStream.Close();
            }
            catch (Exception ex)
            {
                throw new FileTransferException(String.Format("Chyba při pokusu nahrát soubor {0} na server {1}", path, ServiceClient.Endpoint.Address), ex);
            }
        }

        private FileTransferServiceReference.FileTransferServiceClient ServiceClient { get; set; }

        /// <summary>
        /// Out-of-range values, such as 0, negative numbers or more than 10485760, are ignored and
        /// the previous size is kept.
        /// </summary>
        public int ChunkSize
        {
            get { return _chunkSize; }
            set
            {
                if (value > 0 &&  value <= MaxChunkSize)
                {
                    _chunkSize = value;
                }
            }
        }
    }
}
