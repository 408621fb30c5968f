/*
 * Checks that ByteCountingStream raises ReadBytesCountChanged with the running total after each
 * Read and ReadByte, and that BytesRead holds the final total.
 */
using System.Collections.Generic;
using Pririnia.FileTransferService;
using Xunit;

namespace Installer.Tests
{
    public class SmallCallsTests
    {
        [Fact]
        public void ByteCountingStream_CountsWhatReadAndReadByteReturn()
        {
            var stream = new ByteCountingStream();
            stream.Write(new byte[10], 0, 10);
            // Rewinds so the reads below return the ten bytes just written; the handler is
            // attached afterwards, so the write raises nothing.
            stream.Position = 0;
            var reported = new List<long>();
            stream.ReadBytesCountChanged += reported.Add;

            stream.Read(new byte[4], 0, 4);
            stream.ReadByte();
            stream.Read(new byte[20], 0, 20);

            // 4 after the first read, 5 after ReadByte, then the 20-byte read gets only the 5
            // left, giving 10; the totals count bytes returned, not bytes requested.
            Assert.Equal(new long[] { 4, 5, 10 }, reported);
            Assert.Equal(10, stream.BytesRead);
        }
    }
}
