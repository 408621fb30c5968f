using System.Runtime.Serialization;

namespace Pririnia.FileTransferService.Data
{
    /// <summary>
    /// What the service knows of a file; Hash is computed as FileUtils.GetHash does.
    /// </summary>
    [DataContract]
    public class ServerFileInfo
    {
        [DataMember]
        public string Hash { get; set; }
    }
}
