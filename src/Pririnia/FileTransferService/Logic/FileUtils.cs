using System;
using System.IO;
using System.Security.Cryptography;

namespace Pririnia.FileTransferService.Logic
{
    public static class FileUtils
    {
        private const int BufferSize = 65536;

        /// <summary>
        /// Writes the stream to the file, creating its folder, and reports the bytes written so far
        /// after each block. The stream is closed at the end.
        /// </summary>
        public static void WriteStreamToFile(Stream stream, string path, Action<long> progress)
        {
            var directory = Path.GetDirectoryName(path);
            if (!String.IsNullOrEmpty(directory)) Directory.CreateDirectory(directory);

            using (stream)
            using (var fileStream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                var buffer = new byte[BufferSize];
                long written = 0;
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    fileStream.Write(buffer, 0, read);
                    written += read;
                    progress(written);
                }
            }
        }

        /// <summary>
        /// MD5 of the file's content as uppercase hex; the service computes the same.
        /// </summary>
        public static string GetHash(string path)
        {
            using (var stream = File.OpenRead(path))
            using (var md5 = MD5.Create())
            {
                return ToHex(md5.ComputeHash(stream));
            }
        }

        public static string GetHash(byte[] data)
        {
            using (var md5 = MD5.Create())
            {
                return ToHex(md5.ComputeHash(data));
            }
        }

        private static string ToHex(byte[] hash)
        {
            return BitConverter.ToString(hash).Replace("-", String.Empty);
        }
    }
}
