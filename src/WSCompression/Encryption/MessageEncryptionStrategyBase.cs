namespace WSCompression.Encryption
{
    using System;
    using System.Security.Cryptography;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Xml;

    /// <summary>
    /// Probabilistic message encryption strategy abstract class.
    /// </summary>
    internal abstract class MessageEncryptionStrategyBase<T> : IMessageEncryptionStrategy where T : SymmetricAlgorithm, new()
    {
        /// <summary>
        /// Encrypts
        /// </summary>
        public abstract Message Encrypt(ref Message message);
            
        /// <summary>
        /// Decrypts
        /// </summary>
        public abstract Message Decrypt(ref Message message);
       
        /// <summary>
        /// Gets or sets key size.
        /// </summary>
        public KeySize KeySize { get; private set; }

        /// <summary>
        /// Gets or sets cipher mode.
        /// </summary>
        public CipherMode CipherMode { get; private set; }

        /// <summary>
        /// Gets or sets wether encryption is required.
        /// </summary>
        public bool Required { get; private set; }

        /// <summary>
        /// Creates a new instance of the <see cref="MessageEncryptionStrategyBase{T}"/>.
        /// </summary>
        /// <param name="keySize">Encryption key size.</param>
        /// <param name="cipherMode">Encryption cipher mode.</param>
        /// <param name="required">Wether encryption is required.</param>
        protected MessageEncryptionStrategyBase(KeySize keySize, CipherMode cipherMode, bool required)
        {
            KeySize = keySize;
            CipherMode = cipherMode;
            Required = required;
        }

        /// <summary>
        /// Creates a new message from the Xml data.
        /// </summary>
        /// <param name="originalMessage">Original message.</param>
        /// <param name="newBody">Xml with text to create a new message.</param>
        /// <param name="finalAction">Post creation new message action.</param>
        /// <returns>New message.</returns>
        protected Message PrepareNewMessage(Message originalMessage, string newBody, Action<Message> finalAction)
        {
            // DTD processing is prohibited for the body text parsed here.
            var reader = new XmlTextReader(new System.IO.StringReader(newBody)) { DtdProcessing = DtdProcessing.Prohibit };
            // The new message keeps the original's message version and gets no action.
            var newMessage = Message.CreateMessage(originalMessage.Version, null, reader);
            // Headers and properties are copied first, so finalAction can add or remove headers
            // and HTTP properties on the copy.
            newMessage.Headers.CopyHeadersFrom(originalMessage);
            newMessage.Properties.CopyProperties(originalMessage.Properties);
            finalAction(newMessage);
            return newMessage;
        }
    }
}
