using System.IO;
using System.Text;

namespace Pririnia.FileTransferService.Logic
{
    /// <summary>
    /// The stream that UploadFile sends: the remote path (BinaryWriter string) followed by the
    /// file's content, since the service operation takes nothing else.
    /// </summary>
    public class UploadableFile
    {
        private readonly ByteCountingStream _stream = new ByteCountingStream();

        public UploadableFile(string path, string remoteFilePath)
        {
            var writer = new BinaryWriter(_stream, Encoding.UTF8);
            writer.Write(remoteFilePath);
            writer.Write(File.ReadAllBytes(path));
            writer.Flush();
            _stream.Position = 0;
        }

        public long Length()
        {
            return _stream.Length;
        }

        public ByteCountingStream GetStream()
        {
            return _stream;
        }
    }
}
