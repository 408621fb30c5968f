namespace WSCompression.Encryption
{
    using System;
    using System.Diagnostics;
    using System.Security.Cryptography;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    /// <summary>
    /// Represents a message encryption interceptor.
    /// </summary>
    public class EncryptionInterceptor<T> : IChannelMessageInspector where T : SymmetricAlgorithm, new()
    {
        /// <summary>
        /// Creates a new instance of the <see cref="EncryptionInterceptor{T}"/>.
        /// </summary>
        public EncryptionInterceptor(KeySize keySize, CipherMode cipherMode, bool required)
        {
            KeySize = keySize;
            CipherMode = cipherMode;
            Required = required;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="EncryptionInterceptor{T}"/>.
        /// </summary>
        public EncryptionInterceptor(EncryptionInterceptor<T> other)
        {
            KeySize = other.KeySize;
            CipherMode = other.CipherMode;
            Required = other.Required;
        }

        /// <summary>
        /// Gets or sets an encryption key size.
        /// </summary>
        public KeySize KeySize { get; private set; }

        /// <summary>
        /// Gets or sets an encryption algorithm cipher mode.
        /// </summary>
        public CipherMode CipherMode { get; private set; }

        /// <summary>
        /// Gets or sets whether encryption is required.
        /// </summary>
        public bool Required { get; private set; }

        /// <summary>
        /// Encrypts outbound message.
        /// </summary>
        /// <param name="message">Outbound message.</param>
        public void OnSend(ref Message message)
        {
            var stopWatch = Stopwatch.StartNew();
            try
            {
                // A new strategy is chosen for each message because the envelope version decides
                // between REST and SOAP handling. The strategy's result replaces the caller's
                // message.
                message = GetMessageEncryptionStrategy(ref message).Encrypt(ref message);
            }
            finally
            {
                stopWatch.Stop();
            }
        }

        /// <summary>
        /// Decrypts inbound message.
        /// </summary>
        /// <param name="message">Incoming message.</param>
        public void OnReceive(ref Message message)
        {
            var stopWatch = Stopwatch.StartNew();
            try
            {
                // Same selection as OnSend, so both directions of a binding use the same format
                // handling.
                message = GetMessageEncryptionStrategy(ref message).Decrypt(ref message);
            }
            finally
            {
                stopWatch.Stop();
            }
        }

        /// <summary>
        /// Creates a copy of this interceptor.
        /// </summary>
        /// <returns>A new instance of the <see cref="EncryptionInterceptor{T}"/> with the same settings.</returns>
        public IChannelMessageInspector Clone()
        {
            // Copies only the settings. The interceptor keeps no per-message state.
            return new EncryptionInterceptor<T>(this);
        }

        /// <summary>
        /// Gets a new instance of the <see cref="IMessageEncryptionStrategy"/> interface.
        /// </summary>
        /// <param name="message">Incoming or outgoing message.</param>
        /// <returns>New instance of the <see cref="IMessageEncryptionStrategy"/> interface.</returns>
        private IMessageEncryptionStrategy GetMessageEncryptionStrategy(ref Message message)
        {
            // The null strategy returns null, so a null message stays null.
            if (message == null)
                return new NullMessageEncryptionStrategy();

            // A message without a SOAP envelope is a web (REST) message.
            if (message.Version.Envelope == EnvelopeVersion.None)
                return new RestMessageEncryptionStrategy<T>(KeySize, CipherMode, Required);

            return new SoapMessageEncryptionStrategy<T>(KeySize, CipherMode, Required);
        }
    }
}
