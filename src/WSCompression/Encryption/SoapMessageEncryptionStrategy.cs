/*
 * Encrypts and decrypts SOAP message bodies. Encrypt replaces the body with a CipherData element
 * in the encryption namespace and marks the message with an empty Encryption header. Decrypt
 * requires that header, finds the CipherData element, and rebuilds the message from the decrypted
 * XML. When encryption is optional, an unencrypted request gets a NoEncryptReply header, and
 * Encrypt checks for it on the incoming message to leave the reply in plain form.
 */
namespace WSCompression.Encryption
{
    using System.Security.Cryptography;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// SOAP message encryption strategy. 
    /// </summary>
    internal class SoapMessageEncryptionStrategy<T> : MessageEncryptionStrategyBase<T> where T : SymmetricAlgorithm, new()
    {
        /// <summary>
        /// A header payload that reads and writes nothing, so marker headers carry only their name
        /// and namespace.
        /// </summary>
        private class EmptyHeaderContent : IXmlSerializable
        {
            public System.Xml.Schema.XmlSchema GetSchema()
            {
                return null;
            }

            public void ReadXml(System.Xml.XmlReader reader)
            {

            }

            public void WriteXml(System.Xml.XmlWriter writer)
            {

            }
        }

        /// <summary>
        /// Creates a new instance of the <see cref="MessageEncryptionStrategyBase{T}"/>.
        /// </summary>
        /// <param name="keySize">Encryption key size.</param>
        /// <param name="cipherMode">Encryption cipher mode.</param>
        /// <param name="required">Wether encryption is required.</param>
        public SoapMessageEncryptionStrategy(KeySize keySize, CipherMode cipherMode, bool required) 
            : base(keySize, cipherMode, required)
        {
            
        }

        /// <summary>
        /// Encrypts
        /// </summary>
        public override Message Encrypt(ref Message message)
        {
            if (message == null)
                return null;

            // This only applies when encryption is optional. It pairs with the NoEncryptReply
            // header that Decrypt adds to an unencrypted incoming message, and the reply stays in
            // plain form.
            if (!Required && OperationContext.Current != null && OperationContext.Current.IncomingMessageHeaders != null &&
                OperationContext.Current.IncomingMessageHeaders.FindHeader(EncryptionConstants.Elements.NoEncryptReply, EncryptionConstants.NamespaceURI) != -1)
                return message;

            // Mono hands the body reader of a message it created before its first node.
            var reader = message.GetReaderAtBodyContents();
            reader.MoveToContent();
            var messageBody = reader.ReadOuterXml();
            // The whole original body XML, including its root element, becomes the encrypted
            // content. It is wrapped in an en:CipherData element in the encryption namespace.
            var newMessageBody = new CipherData<T>(KeySize, CipherMode, messageBody, EncryptionConstants.Prefix, EncryptionConstants.Elements.CipherData, EncryptionConstants.NamespaceURI).GetXml();
            
            // The new message copies the original's headers and properties before the Encryption
            // marker is added. The original is closed because its body has been read.
            var newMessage = PrepareNewMessage(message, newMessageBody, AddCustomHeaders);
            message.Close();
            return newMessage;
        }

        /// <summary>
        /// Decrypts
        /// </summary>
        public override Message Decrypt(ref Message message)
        {
            if (message == null)
                return message;

            // A message without the Encryption header is a fault when encryption is required.
            // Otherwise it gets a NoEncryptReply header, so the Encrypt call for the reply skips
            // encryption.
            if (!IsMessageEncrypted(message))
            {
                if (Required)
                    throw new FaultException("Encrypted message is required", new FaultCode("EncryptedMessageRequired", EncryptionConstants.NamespaceURI));

                var emptyHeader = new MessageHeader<EmptyHeaderContent>(new EmptyHeaderContent());
                message.Headers.Add(emptyHeader.GetUntypedHeader(EncryptionConstants.Elements.NoEncryptReply, EncryptionConstants.NamespaceURI));
                
                return message;
            }

            var reader = message.GetReaderAtBodyContents();
            MoveToCipherDataElement(reader);

            // The prefix, element name and namespace match what Encrypt writes, so both sides
            // agree on the CipherData element.
            var cipherData = new CipherData<T>(EncryptionConstants.Prefix, EncryptionConstants.Elements.CipherData, EncryptionConstants.NamespaceURI);
            cipherData.ReadXml(reader);

            // The decrypted content is the original body XML and becomes the new body directly.
            // The Encryption marker copied from the original is then removed.
            var newMessage = PrepareNewMessage(message, cipherData.Content, RemoveCustomHeader);

            message.Close();
            return newMessage;
        }

        private static void MoveToCipherDataElement(XmlDictionaryReader reader)
        {
            // MoveToContent skips whitespace and comments. The loop goes down through elements
            // until CipherData accepts one, and raises a fault if it reaches text, an end tag or
            // the end of the input first.
            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                if (reader.NodeType == XmlNodeType.Element && CipherData.IsValidElement(reader))
                    return;
                reader.Read();
            }

            throw new FaultException("CipherData element not found in document", new FaultCode("CipherDataNotFound", EncryptionConstants.NamespaceURI));
        }

        private bool IsMessageEncrypted(Message message)
        {
            // FindHeader returns -1 when no header has this name and namespace, so only the
            // presence of the header matters.
            return message.Headers.FindHeader(EncryptionConstants.Elements.Encryption, EncryptionConstants.NamespaceURI) != -1;
        }

        private void AddCustomHeaders(Message message)
        {
            // The marker is created with mustUnderstand set to true, an empty actor and relay set
            // to false.
            var emptyHeader = new MessageHeader<EmptyHeaderContent>(new EmptyHeaderContent(), true, string.Empty, false);
            message.Headers.Add(emptyHeader.GetUntypedHeader(EncryptionConstants.Elements.Encryption, EncryptionConstants.NamespaceURI));
        }

        private void RemoveCustomHeader(Message message)
        {
            // RemoveAll removes every Encryption header in the namespace, so a duplicate marker
            // does not survive.
            message.Headers.RemoveAll(EncryptionConstants.Elements.Encryption, EncryptionConstants.NamespaceURI);
        }
    }
}
