using System.Runtime.Serialization;

namespace Pririnia.FileTransferService.Data
{
    /// <summary>
    /// Detail of the faults that the file transfer service raises.
    /// </summary>
    [DataContract]
    public class FileTransferFault
    {
        [DataMember]
        public FileTransferFaultType Type { get; set; }
    }
}
