/*
 * Packs and unpacks symmetric ciphertext for T. Encrypt makes a new key and IV on every call and
 * bundles them with the ciphertext through CipherDataEncoder. Decrypt reads the key and IV back
 * out of that bundle, so the two sides only have to agree on T and the cipher mode. Each call
 * creates and disposes its own T instance.
 */
namespace WSCompression.Encryption
{
    using System;
    using System.IO;
    using System.Security.Cryptography;

    /// <summary>
    /// Encrypts and decrypts the byte data using the provided encryption algorithm.
    /// </summary>
    /// <typeparam name="T">Class that implements <see cref="SymmetricAlgorithm"/>.</typeparam>
    internal class Encryptor<T> where T : SymmetricAlgorithm, new()
    {
        /// <summary>
        /// Encrypts the provided data.
        /// </summary>
        /// <param name="keysize">Encryption key size.</param>
        /// <param name="mode">Encryption mode.</param>
        /// <param name="data">Data to encrypt.</param>
        /// <returns>Encrypted data.</returns>
        public static byte[] Encrypt(int keysize, CipherMode mode, byte[] data)
        {
            var symmetricModel = new T();
            try
            {
                symmetricModel.Mode = mode;
                // Setting KeySize makes the algorithm generate a new key of that size in bits, so
                // every call encrypts under a fresh random key; a size that T does not support
                // throws.
                symmetricModel.KeySize = keysize;
                using (var streamModel = new MemoryStream())
                {
                    using (var transform = symmetricModel.CreateEncryptor())
                    {
                        using (var streamEncrypt = new CryptoStream(streamModel, transform, CryptoStreamMode.Write))
                        {
                            streamEncrypt.Write(data, 0, data.Length);
                            // FlushFinalBlock pads and writes the last block; without it the final
                            // partial block would be missing from streamModel when ToArray runs.
                            streamEncrypt.FlushFinalBlock();
                            // The bundle hides the key and IV inside the ciphertext at a random
                            // split point, in the layout CipherDataEncoder describes.
                            var cipher = new CipherDataEncoder(symmetricModel.Key, symmetricModel.IV, streamModel.ToArray());
                            symmetricModel.Clear();
                            return cipher.Encode();
                        }
                    }
                }
            }
            finally
            {
                var disposable = symmetricModel as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
        }

        /// <summary>
        /// Decrypts the provided data.
        /// </summary>
        /// <param name="mode">Data encryption mode.</param>
        /// <param name="data">Data to decrypt.</param>
        /// <returns>Decrypted data.</returns>
        public static byte[] Decrypt(CipherMode mode, byte[] data)
        {
            var cipher = new CipherDataEncoder();
            // A malformed bundle throws FormatException here, before any algorithm instance is
            // created.
            cipher.Decode(data);

            var symmetricModel = new T();
            try
            {
                symmetricModel.Mode = mode;
                // The key and IV come from the decoded bundle, so the key length fixes the key
                // size and KeySize is never set on this path.
                using (var transform = symmetricModel.CreateDecryptor(cipher.Key, cipher.IV))
                {
                    using (var streamModel = new MemoryStream(cipher.EncryptedData))
                    {
                        using (var streamDecrypt = new CryptoStream(streamModel, transform, CryptoStreamMode.Read))
                        {
                            // Padding removal means the plaintext is never longer than the
                            // ciphertext, so this buffer is big enough. For example, 20 plaintext
                            // bytes under AES with its default padding give 32 cipher bytes, and
                            // the loop ends with bytesRead at 20.
                            var result = new byte[cipher.EncryptedData.Length];
                            var bytesRead = 0;
                            int read;
                            // Read can return fewer bytes than requested, so the loop keeps
                            // reading until it returns 0.
                            while ((read = streamDecrypt.Read(result, bytesRead, result.Length - bytesRead)) > 0)
                                bytesRead += read;
                            symmetricModel.Clear();
                            var decrypted = new byte[bytesRead];
                            Array.Copy(result, decrypted, bytesRead);
                            return decrypted;
                        }
                    }
                }
            }
            finally
            {
                var disposable = symmetricModel as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
        }
    }
}
