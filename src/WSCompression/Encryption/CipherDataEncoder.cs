namespace WSCompression.Encryption
{
    using System;
    using System.IO;
    using System.Security.Cryptography;

    /// <summary>
    /// Probabilistic cipher data byte packer and unpacker.
    /// </summary>
    /// <remarks>
    /// Stores data in the following format:
    /// 
    /// INT Index of beginning of Encrypted Data
    /// INT Data length (of the encrypted part)
    /// BYTE[] Encrypted data Part 1
    /// INT Key length
    /// BYTE[] Key
    /// INT Initialization vector length
    /// BYTE[] Initialization vector
    /// BYTE[] Encryption data Part 2
    /// </remarks>
    internal class CipherDataEncoder
    {
        /// <summary>
        /// Creates a new instance of the <see cref="CipherDataEncoder"/>.
        /// </summary>
        public CipherDataEncoder()
        {
            
        }

        /// <summary>
        /// Creates a new instance of the <see cref="CipherDataEncoder"/>.
        /// </summary>
        /// <param name="key">Data encryption key.</param>
        /// <param name="iv">Key initialization vector.</param>
        /// <param name="encryptedData">Encrypted data.</param>
        public CipherDataEncoder(byte[] key, byte[] iv, byte[] encryptedData)
        {
            this.Key = key;
            this.IV = iv;
            this.EncryptedData = encryptedData;
        }

        /// <summary>
        /// Gets or sets the encryption key.
        /// </summary>
        public byte[] Key { get; private set; }

        /// <summary>
        /// Gets or sets the initialization vector.
        /// </summary>
        public byte[] IV { get; private set; }

        /// <summary>
        /// Gets or sets the encrypted data.
        /// </summary>
        public byte[] EncryptedData { get; private set; }

        /// <summary>
        /// Encoded the provided data.
        /// </summary>
        public byte[] Encode()
        {
            // Random.Next excludes its upper bound, so index is in 1..Length-1. For a one-byte
            // payload it is 1 and Part 1 is empty. For an empty payload Next throws. Example:
            // Length 10 and index 4 give a 3-byte Part 1 and a 7-byte Part 2.
            var index = new Random().Next(1, EncryptedData.Length);

            using (var ms = new MemoryStream())
            {
                using (var writer = new CipherDataEncoderBinaryWriter(ms))
                {
                    writer.Write(index);
                    writer.Write(EncryptedData.Length);
                    // Part 1 holds index - 1 bytes, so the stored index is one more than the split
                    // offset.
                    writer.Write(EncryptedData, 0, index - 1);
                    writer.Write(Key.Length);
                    writer.Write(Key);
                    writer.Write(IV.Length);
                    writer.Write(IV);
                    // Length - index + 1 bytes remain, so the two parts always add up to
                    // EncryptedData.Length.
                    writer.Write(EncryptedData, index - 1, EncryptedData.Length - index + 1);
                    writer.Flush();
                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Decodes the provided data.
        /// </summary>
        public void Decode(byte[] encodedData)
        {
            if (encodedData.Length < 8)
                throw new FormatException("Incorrect data");

            using (var ms = new MemoryStream(encodedData))
            {
                using (var reader = new CipherDataEncoderBinaryReader(ms))
                {
                    var index = reader.ReadInt32();
                    if (index < 0)
                        throw new FormatException("Invalid key pos");

                    var dataLen = reader.ReadInt32();
                    if (dataLen < 0)
                        throw new FormatException("Invalid data len");

                    // ReadBytes returns fewer bytes at the end of the stream. A short Part 1 is
                    // caught by the total length check below.
                    var data1 = reader.ReadBytes(index - 1);

                    var keyLen = reader.ReadInt32();
                    if (keyLen < 0)
                        throw new FormatException("Invalid key len");

                    var key = reader.ReadBytes(keyLen);
                    if (key.Length != keyLen)
                        throw new FormatException("Invalid key");

                    var ivLen = reader.ReadInt32();
                    if (ivLen < 0)
                        throw new FormatException("Invalid iv len");

                    var iv = reader.ReadBytes(ivLen);
                    if (iv.Length != ivLen)
                        throw new FormatException("Invalid iv");

                    // Mirrors the Part 2 length that Encode writes: dataLen - index + 1.
                    var data2 = reader.ReadBytes(dataLen - index + 1);
                    if (data1.Length + data2.Length != dataLen)
                        throw new FormatException("Incorrect data");

                    // Properties are assigned only after every check has passed, so a
                    // FormatException leaves the previous values in place.
                    this.Key = key;
                    this.IV = iv;
                    this.EncryptedData = Combine(data1, data2);
                }
            }
        }

        private byte[] Combine(byte[] b1, byte[] b2)
        {
            var result = new byte[b1.Length + b2.Length];
            Buffer.BlockCopy(b1, 0, result, 0, b1.Length);
            Buffer.BlockCopy(b2, 0, result, b1.Length, b2.Length);
            return result;
        }

        private class CipherDataEncoderBinaryWriter : BinaryWriter
        {
            public CipherDataEncoderBinaryWriter(Stream output)
                : base(output)
            {
                
            }

            public CipherDataEncoderBinaryWriter(Stream output, System.Text.Encoding encoding)
                : base(output, encoding)
            {
                
            }

            /// <summary>
            /// Writes a length byte, then the little-endian bytes with high-order zero bytes
            /// dropped. Example: 300 is 2C 01 00 00, written as 02 2C 01. Zero is written as a
            /// single 00. Negative values keep all four bytes.
            /// </summary>
            public override void Write(int value)
            {
                var bytes = BitConverter.GetBytes(value);
                var size = bytes.Length - 1;
                for (; size >= 0; size--)
                {
                    if (bytes[size] != 0)
                        break;
                }

                // The byte cast selects the base Write(byte). Passing an int here would call this
                // override again.
                Write((byte)(size + 1));
                Write(bytes, 0, size + 1);
            }
        }

        private class CipherDataEncoderBinaryReader : BinaryReader
        {
            public CipherDataEncoderBinaryReader(Stream input)
                : base(input)
            {
                
            }

            public CipherDataEncoderBinaryReader(Stream input, System.Text.Encoding encoding)
                : base(input, encoding)
            {
                
            }

            /// <summary>
            /// Reads the length byte written by the writer above, then that many bytes into a
            /// zeroed four-byte buffer. The omitted high bytes therefore read back as zero. A
            /// length above 4 is rejected.
            /// </summary>
            public override int ReadInt32()
            {
                var bytes = new Byte[4];
                var len = ReadByte();
                if (len > 4)
                    throw new FormatException("Bad int len");

                Read(bytes, 0, len);
                return BitConverter.ToInt32(bytes, 0);
            }
        }
    }
}
