/*
 * Event data for a transfer's progress: the bytes handled so far and the total expected, both set
 * once in the constructor.
 */
using System;

namespace Pririnia.FileTransferService
{
    public class ProgressChangeEventArgs : EventArgs
    {
        public ProgressChangeEventArgs(long bytesRead, long totalBytes)
        {
            BytesRead = bytesRead;
            TotalBytes = totalBytes;
        }

        public long BytesRead { get; }

        public long TotalBytes { get; }
    }
}
