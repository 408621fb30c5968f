namespace WSCompression.Encryption
{
    using System.ServiceModel.Channels;

    /// <summary>
    /// Encrypts and decrypts messages of one message format.
    /// </summary>
    internal interface IMessageEncryptionStrategy
    {
        /// <summary>
        /// Returns the encrypted message.
        /// </summary>
        Message Encrypt(ref Message message);

        /// <summary>
        /// Returns the decrypted message.
        /// </summary>
        Message Decrypt(ref Message message);
    }
}
