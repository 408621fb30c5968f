/*
 * Checks CipherDataEncoder's round trip of key, IV and encrypted data and its refusal of malformed
 * input with a specific FormatException message per case. The last test checks that CipherData
 * encrypts its content into an XML element that no longer contains the plain text, that
 * IsValidElement accepts it, and that ReadXml restores the original content.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using WSCompression.Encryption;
using Xunit;

namespace Installer.Tests
{
    public class EncryptionTests
    {
        [Fact]
        public void CipherDataEncoder_DecodesWhatItEncoded()
        {
            // Short lengths of 3, 2 and 5 bytes show that any lengths round-trip, not only real
            // key sizes.
            byte[] key = { 1, 2, 3 }, iv = { 4, 5 }, data = { 6, 7, 8, 9, 10 };

            var decoder = new CipherDataEncoder();
            decoder.Decode(new CipherDataEncoder(key, iv, data).Encode());

            Assert.Equal(key, decoder.Key);
            Assert.Equal(iv, decoder.IV);
            Assert.Equal(data, decoder.EncryptedData);
        }

        // Each int is a length byte and that many little-endian bytes: position, data length,
        // data part 1, key length, key, IV length, IV, data part 2.
        [Theory]
        [InlineData(new byte[] { 1, 1, 1 }, "Incorrect data")]
        [InlineData(new byte[] { 5, 0, 0, 0, 0, 0, 0, 0 }, "Bad int len")]
        [InlineData(new byte[] { 4, 255, 255, 255, 255, 0, 0, 0 }, "Invalid key pos")]
        [InlineData(new byte[] { 1, 1, 4, 255, 255, 255, 255, 0 }, "Invalid data len")]
        [InlineData(new byte[] { 1, 1, 1, 1, 1, 5, 9, 9 }, "Invalid key")]
        [InlineData(new byte[] { 1, 1, 1, 1, 1, 1, 7, 1, 5, 9 }, "Invalid iv")]
        [InlineData(new byte[] { 1, 1, 1, 2, 1, 1, 7, 1, 1, 8 }, "Incorrect data")]
        public void CipherDataEncoder_RefusesBadData(byte[] encoded, string error)
        {
            // Each case must fail with its own message; e.g. a length byte of 5 is rejected as
            // "Bad int len", and 255 255 255 255 read as a position gives -1, rejected as "Invalid
            // key pos".
            Assert.Equal(error, Assert.Throws<FormatException>(() => new CipherDataEncoder().Decode(encoded)).Message);
        }

        [Fact]
        public void CipherData_WritesBase64ElementThatReadsBack()
        {
            // Encrypts "<a>ahoj</a>" with a 256-bit AES key in CBC mode and returns the element as
            // text.
            var xml = new CipherData<AesManaged>(KeySize.Bits256, CipherMode.CBC, "<a>ahoj</a>").GetXml();
            var reader = XmlReader.Create(new StringReader(xml));
            reader.MoveToContent();

            Assert.DoesNotContain("ahoj", xml);
            // The reader is positioned on the element by MoveToContent before IsValidElement and
            // ReadXml look at it.
            Assert.True(CipherData.IsValidElement(reader));
            var read = new CipherData<AesManaged>();
            read.ReadXml(reader);
            Assert.Equal("<a>ahoj</a>", read.Content);
        }
    }
}
