namespace WSCompression.Encryption
{
    using System.ServiceModel.Channels;

    /// <summary>
    /// Message encryption strategy that encrypts/decrypts to null.
    /// </summary>
    internal class NullMessageEncryptionStrategy : IMessageEncryptionStrategy 
    {
        /// <summary>
        /// Returns null.
        /// </summary>
        public Message Encrypt(ref Message message)
        {
            // The interceptor picks this strategy for a null message, and returning null keeps the
            // message null.
            return null;
        }

        /// <summary>
        /// Returns null.
        /// </summary>
        public Message Decrypt(ref Message message)
        {
            return null;
        }
    }
}
