/*
 * Replaces the body of outgoing messages with a compressed Base64 copy and restores it on incoming
 * ones. OnSend compresses with this instance's Mode and Level and records Mode in a header.
 * OnReceive reads the algorithm from that header, so the receiver follows the sender's choice.
 * CreateStream picks the GZip or Deflate stream, and CreateMessage rebuilds a message around a new
 * body with the old headers and properties.
 */
using System;
using System.IO;
using System.ServiceModel.Channels;
using System.Text;
using System.Xml;
using IO = System.IO.Compression;

namespace WSCompression
{
    /// <summary>
    /// Sends the message body compressed (Base64 in a Compressed element) and marks the message
    /// with a Compression header naming the mode; receiving restores marked messages only.
    /// </summary>
    public class CompressionInterceptor : IChannelMessageInspector
    {
        const string NamespaceURI = "http://www.pririnia.cz/compression";
        const string HeaderName = "Compression";
        const string ElementName = "Compressed";

        public CompressionInterceptor(CompressionLevel level, CompressionMode mode)
        {
            Level = level;
            Mode = mode;
        }

        public CompressionLevel Level { get; }

        public CompressionMode Mode { get; }

        /// <summary>
        /// Empty and fault messages are sent as they are.
        /// </summary>
        public void OnSend(ref Message message)
        {
            if (message == null || message.IsEmpty || message.IsFault)
                return;

            // Mono hands the body reader of a message it created before its first node.
            var reader = message.GetReaderAtBodyContents();
            reader.MoveToContent();
            // Only the body's first element and its content are read, then turned into UTF-8
            // bytes.
            var body = Encoding.UTF8.GetBytes(reader.ReadOuterXml());
            var output = new MemoryStream();
            using (var stream = CreateStream(Mode, output, IO.CompressionMode.Compress))
                stream.Write(body, 0, body.Length);

            // output is read after the using block so the compressor has written its final block;
            // MemoryStream.ToArray still works once the stream is closed.
            var newMessage = CreateMessage(message, $"<c:{ElementName} xmlns:c=\"{NamespaceURI}\">{Convert.ToBase64String(output.ToArray())}</c:{ElementName}>");
            newMessage.Headers.Add(MessageHeader.CreateHeader(HeaderName, NamespaceURI, Mode.ToString()));
            // The original body has already been read and can't be read again, so the original is
            // closed and the ref parameter now gives the caller the new message.
            message.Close();
            message = newMessage;
        }

        public void OnReceive(ref Message message)
        {
            var index = message == null ? -1 : message.Headers.FindHeader(HeaderName, NamespaceURI);
            if (index == -1)
                return;

            // The header value is the enum name written by OnSend, e.g. "Deflate", which selects
            // DeflateStream below.
            var mode = (CompressionMode)Enum.Parse(typeof(CompressionMode), message.Headers.GetHeader<string>(index));
            var compressed = Convert.FromBase64String(message.GetReaderAtBodyContents().ReadElementContentAsString());
            using (var stream = CreateStream(mode, new MemoryStream(compressed), IO.CompressionMode.Decompress))
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                var newMessage = CreateMessage(message, reader.ReadToEnd());
                // CopyHeadersFrom keeps the header order, so the same index finds the Compression
                // header in the new message.
                newMessage.Headers.RemoveAt(index);
                message.Close();
                message = newMessage;
            }
        }

        public IChannelMessageInspector Clone()
        {
            return new CompressionInterceptor(Level, Mode);
        }

        Stream CreateStream(CompressionMode mode, Stream stream, IO.CompressionMode direction)
        {
            if (direction == IO.CompressionMode.Decompress)
                return mode == CompressionMode.GZip ? (Stream)new IO.GZipStream(stream, direction) : new IO.DeflateStream(stream, direction);

            // Level matters only when compressing: Fast maps to Fastest and Normal to Optimal.
            var level = Level == CompressionLevel.Fast ? IO.CompressionLevel.Fastest : IO.CompressionLevel.Optimal;
            return mode == CompressionMode.GZip ? (Stream)new IO.GZipStream(stream, level) : new IO.DeflateStream(stream, level);
        }

        static Message CreateMessage(Message original, string body)
        {
            // The action is null because the copied headers bring the original's Action header
            // along.
            var newMessage = Message.CreateMessage(original.Version, null, XmlReader.Create(new StringReader(body)));
            newMessage.Headers.CopyHeadersFrom(original);
            newMessage.Properties.CopyProperties(original.Properties);
            return newMessage;
        }
    }
}
