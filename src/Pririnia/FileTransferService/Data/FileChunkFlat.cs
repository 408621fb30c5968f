using System.Runtime.Serialization;

namespace Pririnia.FileTransferService.Data
{
    /// <summary>
    /// One chunk of a file with the hash of its data.
    /// </summary>
    [DataContract]
    public class FileChunkFlat
    {
        [DataMember]
        public byte[] Data { get; set; }

        [DataMember]
        public string Hash { get; set; }
    }
}
