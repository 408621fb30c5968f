/*
 * Exercises FileTransferServerFacade against the file-transfer service on localhost. xUnit builds
 * a new instance for each test, so each test gets its own remote path, local temp file and
 * progress list. Every ProgressChanged event is recorded as (bytes read, total), and tests clear
 * the list before the step they check. The Upload helper writes random bytes to a side file and
 * sends them to the unique remote path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Pririnia.FileTransferService;
using Xunit;

namespace Installer.Tests
{
    /// <summary>
    /// FileTransferServerFacade against the stand-in file-transfer service (job 8); needs the server of stubs/services.sh.
    /// </summary>
    public class FileTransferClientTests
    {
        private readonly FileTransferServerFacade _facade = new FileTransferServerFacade("https://localhost:44321/FileTransferService.svc");
        /// <summary>
        /// A fresh Guid in "N" form (32 hex digits, no dashes) keeps each test's remote file apart
        /// from every other run.
        /// </summary>
        private readonly string _remote = "Installer.Tests/" + Guid.NewGuid().ToString("N") + ".bin";
        private readonly string _local = Path.Combine(Path.GetTempPath(), "Installer.Tests", Path.GetRandomFileName());
        private readonly List<(long Read, long Total)> _progress = new List<(long, long)>();

        public FileTransferClientTests()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_local));
            _facade.ProgressChanged += (sender, args) => _progress.Add((args.BytesRead, args.TotalBytes));
        }

        /// <summary>
        /// Uploads that many random bytes to the unique remote path and returns them.
        /// </summary>
        private byte[] Upload(int length)
        {
            var content = new byte[length];
            new Random().NextBytes(content);
            // The upload source is a separate ".upload" file, so _local stays free for the
            // download under test.
            var source = _local + ".upload";
            File.WriteAllBytes(source, content);
            _facade.Upload(source, _remote);
            return content;
        }

        [Fact]
        public void Upload_ThenExistsDownloadAndDownloadImmediate_GiveTheSameContent()
        {
            var content = Upload(5000);

            // The total is the whole stream sent: the path, then the content.
            var (read, total) = _progress.Last();
            // The upload's total counts the path as well as the content, so it exceeds 5000, and
            // the last event must show the whole stream read.
            Assert.True(read == total && total > content.Length, $"{read} / {total}");
            Assert.True(_facade.Exists(_remote));
            Assert.False(_facade.Exists(_remote + ".missing"));

            _progress.Clear();
            _facade.Download(_remote, _local);
            Assert.Equal(content, File.ReadAllBytes(_local));
            // Download reports the content alone: the last event is 5000 of 5000.
            Assert.Equal((5000L, 5000L), _progress.Last());

            var immediate = new MemoryStream();
            using (var stream = _facade.DownloadImmediate(_remote))
                stream.CopyTo(immediate);
            Assert.Equal(content, immediate.ToArray());
        }

        [Fact]
        public void DownloadInChunks_ResumesAfterThePartAlreadyPresent()
        {
            var content = Upload(40960);
            // The first 16384 of 40960 bytes are already present locally. With 16384-byte chunks,
            // the facade fetches bytes 16384 to 32767, then the remaining 8192, giving the events
            // (32768, 40960) and (40960, 40960). No event appears for the part already present.
            File.WriteAllBytes(_local, content.Take(16384).ToArray());
            _facade.ChunkSize = 16384;
            _progress.Clear();

            _facade.DownloadInChunks(_remote, _local);

            Assert.Equal(content, File.ReadAllBytes(_local));
            Assert.Equal(new[] { (32768L, 40960L), (40960L, 40960L) }, _progress);
        }

        [Fact]
        public void Download_OfAMissingFile_FailsAtOnceWithoutRetries()
        {
            var watch = Stopwatch.StartNew();

            // Nothing was uploaded to _remote in this test, so the server has no such file.
            var exception = Assert.Throws<FileTransferException>(() => _facade.Download(_remote, _local));

            // Finishing under 1.5 s shows that the missing file was not retried after any delay.
            Assert.True(watch.ElapsedMilliseconds < 1500, watch.ElapsedMilliseconds + " ms");
            Assert.Equal("Soubor " + _remote + " nebyl nalezen na serveru", exception.Message);
        }

        [Theory]
        [InlineData(1, 1)]
        [InlineData(10485760, 10485760)]
        [InlineData(0, 16384)]
        [InlineData(-1, 16384)]
        [InlineData(10485761, 16384)]
        public void ChunkSize_OutsideOneTo10MiB_KeepsTheOldValue(int value, int expected)
        {
            // Start from a known valid value so a rejected value shows as 16384.
            _facade.ChunkSize = 16384;

            _facade.ChunkSize = value;

            Assert.Equal(expected, _facade.ChunkSize);
        }

        [Theory]
        [InlineData("partial", 2000, false, true)]
        [InlineData("partial", 2000, true, false)]
        [InlineData("partial", 1500, false, false)]
        [InlineData("partial", 0, false, false)]
        [InlineData("whole", 3000, false, true)]
        [InlineData("whole", 3000, true, false)]
        public void HashChecks_CompareTheLocalFileWithTheServersHash(string check, int localLength, bool changed, bool expected)
        {
            // Uploads 3000 bytes and keeps the first localLength of them as the local file.
            var local = Upload(3000).Take(localLength).ToArray();
            // Flipping the lowest bit of the last byte makes the local bytes differ from the
            // server's.
            if (changed) local[localLength - 1] ^= 1;
            File.WriteAllBytes(_local, local);
            // CheckPartialFile compares only whole chunks.
            _facade.ChunkSize = 1000;

            // With ChunkSize 1000, a 2000-byte prefix is two whole chunks and passes unless
            // changed. A 1500-byte prefix, which is not a whole number of chunks, gives false, and
            // so does an empty file. The whole-file check passes only for the unchanged 3000
            // bytes.
            Assert.Equal(expected, check == "partial" ? _facade.CheckPartialFile(_remote, _local) : _facade.CheckFileHash(_remote, _local));
        }
    }
}
