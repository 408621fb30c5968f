/*
 * A memory-backed stream that keeps a running total of the bytes consumed through Read and
 * ReadByte and raises ReadBytesCountChanged with that total after every call. The file also
 * defines the exception type that callers use to wrap transfer failures.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

namespace Pririnia.FileTransferService
{

    public class ByteCountingStream : MemoryStream
    {

        private long bytesRead = 0;

        public long BytesRead => bytesRead;

        public event Action<long> ReadBytesCountChanged;

        public override int Read(byte[] buffer, int offset, int count)
        {
            var bytesReadNow = base.Read(buffer, offset, count);
            // The event carries the cumulative total, not the size of this read. A read at the end
            // of the stream adds 0 but still fires the event.
            bytesRead += bytesReadNow;

            ReadBytesCountChanged?.Invoke(bytesRead);

            return bytesReadNow;
        }

        public override int ReadByte()
        {
            var value = base.ReadByte();
            // At the end of the stream (-1) nothing was consumed, so the count stays.
            if (value >= 0)
                bytesRead += 1;

            ReadBytesCountChanged?.Invoke(bytesRead);

            return value;
        }

    }
   
    #region Exceptions

    public class FileTransferException : Exception
    {
        public FileTransferException()
        {
        }

        public FileTransferException(string message)
            : base(message)
        {
        }

        public FileTransferException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected FileTransferException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    #endregion
}
