/*
 * Encrypts and decrypts REST (envelope-less) message bodies. Encrypt serializes the body to its
 * wire bytes (JSON text or raw binary) and wraps them in CipherData XML. Decrypt unwraps
 * CipherData and re-reads the bytes through the same web encoder. An X-Encryption HTTP header
 * marks encrypted traffic. When encryption is optional, an unencrypted request is tagged
 * X-NoEncryptReply in Decrypt, and Encrypt checks that tag on the incoming request to leave the
 * reply in plain form.
 */
namespace WSCompression.Encryption
{
    using System;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Xml;
    using System.Text;
    using System.Net;
    using System.Security.Cryptography;
    using System.IO;
    
    /// <summary>
    /// Determines a message encryption strategy based on incomming or outgoing message format and message content.
    /// </summary>
    internal class RestMessageEncryptionStrategy<T> : MessageEncryptionStrategyBase<T> where T : SymmetricAlgorithm, new()
    {
        /// <summary>
        /// Creates a new instance of the <see cref="MessageEncryptionStrategyBase{T}"/>.
        /// </summary>
        /// <param name="keySize">Encryption key size.</param>
        /// <param name="cipherMode">Encryption cipher mode.</param>
        /// <param name="required">Wether encryption is required.</param>
        public RestMessageEncryptionStrategy(KeySize keySize, CipherMode cipherMode, bool required)
            : base(keySize, cipherMode, required)
        {
            
        }

        /// <summary>
        /// Encrypts
        /// </summary>
        public override Message Encrypt(ref Message message)
        {
            if (message == null)
                return message;

            // This only applies when encryption is optional. It matches the X-NoEncryptReply tag
            // that Decrypt puts on an unencrypted incoming request, comparing header names
            // case-insensitively, and sends the reply in plain form.
            if (!Required && OperationContext.Current != null && OperationContext.Current.IncomingMessageProperties != null &&
                OperationContext.Current.IncomingMessageProperties.HttpRequestMessageHeaders().Keys.Cast<string>().Any(x => x.Equals(EncryptionConstants.HttpHeaders.NoEncryptReply, StringComparison.CurrentCultureIgnoreCase)))
                return message;
            
            // An empty body has nothing to encrypt, so it only gets the X-Encryption marker, and
            // only when encryption is required or the incoming request was itself encrypted.
            if (IsMessageEmpty(message))
            {
                if (Required)
                    AddCustomHeaders(message);
                else if (IsIncomingMessageEncrypted())
                    AddCustomHeaders(message);

                return message;
            }

            // Replies with a status other than OK, such as errors, pass through unencrypted.
            if (message.HttpStatusCode() != HttpStatusCode.OK)
                return message;

            // The root element name and namespace are read before ReadOuterXml moves the reader
            // past the element. CipherData needs them to describe the original body.
            var reader = message.GetReaderAtBodyContents();
            var name = reader.LocalName;
            var ns = reader.NamespaceURI;
            var messageBody = reader.ReadOuterXml();
            
            // Re-encodes the body XML through the web encoder, so the encrypted payload is the
            // exact wire form (JSON text or raw bytes) rather than the internal XML.
            var rawMessageBody = GetRawMessageBody(message, messageBody);

            string newMessageBody;
            // The format comes from WebBodyFormatMessageProperty and falls back to Json when the
            // property is absent. Any format other than Json or Raw throws.
            switch (message.WebBodyFormatMessageProperty().Format)
            {
                case System.ServiceModel.Channels.WebContentFormat.Json:
                    // JSON bytes are turned into a UTF-8 string, while Raw bytes go to CipherData
                    // unchanged. Decrypt applies the reverse choice.
                    var jsonMessageBody = Encoding.UTF8.GetString(rawMessageBody);
                    newMessageBody = new CipherData<T>(KeySize, CipherMode, jsonMessageBody, string.Empty, name, ns).GetXml();
                    break;
                case System.ServiceModel.Channels.WebContentFormat.Raw:
                    newMessageBody = new CipherData<T>(KeySize, CipherMode, rawMessageBody, string.Empty, name, ns).GetXml();
                    break;
                default:
                    throw new Exception(string.Format("Unsupported message format: {0}", message.WebBodyFormatMessageProperty().Format));
            }

            // The new message copies the original's headers and properties and then receives the
            // X-Encryption marker. The original is closed because its body has already been read.
            var newMessage = PrepareNewMessage(message, newMessageBody, AddCustomHeaders);
            message.Close();
            return newMessage;
        }

        /// <summary>
        /// Gets message body as byte array.
        /// </summary>
        /// <param name="message">Message to get body for.</param>
        /// <param name="messageBody">Message body as string.</param>
        /// <returns>Message body as byte array.</returns>
        private byte[] GetRawMessageBody(Message message, string messageBody)
        {
            // A temporary message is built only so the encoder can write it. It is closed once its
            // bytes are captured.
            var newMessage = PrepareNewMessage(message, messageBody, AddCustomHeaders);
            byte[] rawMessage;
            using (var ms = new MemoryStream())
            {
                // Decrypt uses the same encoder settings to read the bytes back.
                var encodingBindingElement = CreateMessageEncoding();
                encodingBindingElement.CreateMessageEncoderFactory().Encoder.WriteMessage(newMessage, ms);
                rawMessage = ms.ToArray();
            }
            
            newMessage.Close();
            
            return rawMessage;
        }

        /// <summary>
        /// Decrypts
        /// </summary>
        public override Message Decrypt(ref Message message)
        {
            if (message == null)
                return message;

            // Replies with a status other than OK are not expected to carry cipher data and are
            // returned as they are.
            if (message.HttpStatusCode() != HttpStatusCode.OK)
                return message;
            
            // A message without the X-Encryption header is a fault when encryption is required.
            // Otherwise it is tagged X-NoEncryptReply, so the Encrypt call for the reply skips
            // encryption.
            if (!IsMessageEncrypted(message))
            {
                if (Required)
                    throw new FaultException("Encrypted message is required", new FaultCode("EncryptedMessageRequired", EncryptionConstants.NamespaceURI));

                message.HttpRequestMessageHeaders()[EncryptionConstants.HttpHeaders.NoEncryptReply] = "yes";
                return message;
            }

            if (IsMessageEmpty(message))
                return message;

            WebContentFormat format = message.WebBodyFormatMessageProperty().Format;

                // The element that holds the cipher data depends on the format: "root" for JSON
                // and "Binary" for raw bodies. Both are matched with an empty namespace.
                string rootElement;
                switch (format)
                {
                    case System.ServiceModel.Channels.WebContentFormat.Json:
                        rootElement = EncryptionConstants.Elements.RestCipherData;
                        break;
                    case System.ServiceModel.Channels.WebContentFormat.Raw:
                        rootElement = "Binary";
                        break;
                    default:
                        throw new Exception(string.Format("Unsupported message format: {0}", format));
                }


                var reader = message.GetReaderAtBodyContents();
                    
                MoveToCipherDataElement(reader, rootElement);

                // The empty prefix and namespace match how a REST body is searched for, because
                // MoveToCipherDataElement accepts only an element with no namespace.
                var cipherData = new CipherData<T>(string.Empty, rootElement, string.Empty);
                cipherData.ReadXml(reader);

                // JSON content comes back as a string and is turned into UTF-8 bytes, while raw
                // content is used as bytes directly. This mirrors the two branches in Encrypt.
                var messageBody = format == WebContentFormat.Json ? Encoding.UTF8.GetBytes(cipherData.Content) : cipherData.RawData;

                // The media type tells the web encoder which reader to use, so JSON bytes are
                // parsed as JSON and other bytes as binary.
                var mediaType = format == WebContentFormat.Json ? "application/json; charset=utf-8" : "application/octet-stream";

                    
                string newMessageBody;
                using (var stream = new MemoryStream(messageBody))
                {
                    var encodingBindingElement = CreateMessageEncoding();
                    var messageFactory = encodingBindingElement.CreateMessageEncoderFactory();
                    // The int.MaxValue header limit lets the encoder read headers of any size from
                    // the stream. The body is then taken as XML to form the new message.
                    var decodedMessage = messageFactory.Encoder.ReadMessage(stream, int.MaxValue, mediaType);
                    newMessageBody = decodedMessage.GetReaderAtBodyContents().ReadOuterXml();
                }

            // The no-op final action means only the original headers and properties are copied,
            // with nothing added afterward.
            var newMessage = PrepareNewMessage(message, newMessageBody, m => { });

            message.Close();
            return newMessage;
        }

        private static WebMessageEncodingBindingElement CreateMessageEncoding()
        {
            // These quotas apply to both encoding and decoding. String content is unbounded, but
            // element depth is capped at 32 and arrays at 16384 items.
            return new WebMessageEncodingBindingElement()
            {
                MaxReadPoolSize = 64,
                MaxWritePoolSize = 16,
                ReaderQuotas =
                {
                    MaxDepth = 32,
                    MaxStringContentLength = int.MaxValue,
                    MaxArrayLength = 16384,
                    MaxBytesPerRead = 4096,
                    MaxNameTableCharCount = 16384
                }
            };
        }

        private static void MoveToCipherDataElement(XmlDictionaryReader reader, string rootElement)
        {
            // MoveToContent skips whitespace and comments. The loop goes down through elements
            // until the named element with no namespace is found. If it reaches text, an end tag
            // or the end of the input, it stops and raises a fault.
            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                if (reader.NodeType == XmlNodeType.Element && rootElement.Equals(reader.LocalName) && string.IsNullOrEmpty(reader.NamespaceURI))
                    return;
                reader.Read();
            }

            throw new FaultException(string.Format("{0} element not found in document", rootElement), new FaultCode("CipherDataNotFound", EncryptionConstants.NamespaceURI));
        }

        private bool IsMessageEncrypted(Message message)
        {
            WebHeaderCollection headers;
            // A context with no incoming message version is taken to mean a response, so the
            // response headers are checked; otherwise the request headers are. Both lookups add an
            // empty HTTP property if there was none.
            if (OperationContext.Current != null && OperationContext.Current.IncomingMessageVersion == null) // response
                headers = message.HttpResponseMessageHeaders();
            else // request
                headers = message.HttpRequestMessageHeaders();

            // Header names are compared case-insensitively, and the header's value is ignored.
            return headers.Keys.Cast<string>().Any(x => x.Equals(EncryptionConstants.HttpHeaders.Encryption, StringComparison.CurrentCultureIgnoreCase));
        }

        private void AddCustomHeaders(Message message)
        {
            // X-Encryption is set to "yes", and which HTTP header collection receives it depends
            // on the same response-or-request test as IsMessageEncrypted.
            if (OperationContext.Current != null && OperationContext.Current.IncomingMessageVersion == null) // response
                message.HttpRequestMessageHeaders()[EncryptionConstants.HttpHeaders.Encryption] = "yes";
            else // request
                message.HttpResponseMessageHeaders()[EncryptionConstants.HttpHeaders.Encryption] = "yes";
        }

        private bool IsMessageEmpty(Message message)
        {
            // A body can be present but suppressed through the SuppressEntityBody flag of the HTTP
            // property; that also counts as empty. With no such property the message counts as
            // non-empty.
            if (message.IsEmpty)
                return true;
            else
            {
                var isEmpty = false;

                if (OperationContext.Current != null && OperationContext.Current.IncomingMessageVersion == null) // response
                {
                    object obj = null;
                    if (message.Properties != null && message.Properties.TryGetValue(HttpRequestMessageProperty.Name, out obj))
                        isEmpty = (obj as HttpRequestMessageProperty).SuppressEntityBody;
                }
                else // request
                {
                    object obj = null;
                    if (message.Properties != null && message.Properties.TryGetValue(HttpResponseMessageProperty.Name, out obj))
                        isEmpty = (obj as HttpResponseMessageProperty).SuppressEntityBody;
                }

                return isEmpty;
            }
        }

        private bool IsIncomingMessageEncrypted()
        {
            var isEncrypted = false;
            // Without an operation context this returns false, so an optional empty reply gets no
            // marker.
            if (OperationContext.Current != null && OperationContext.Current.IncomingMessageProperties != null)
                isEncrypted = OperationContext.Current.IncomingMessageProperties.HttpRequestMessageHeaders().Keys.Cast<string>().Any(x => x.Equals(EncryptionConstants.HttpHeaders.Encryption, StringComparison.CurrentCultureIgnoreCase));
            return isEncrypted;
        }

        private void RemoveCustomHeader(Message message)
        {
            // Removes the X-Encryption header from the request HTTP headers, creating the request
            // property if it was missing.
            message.HttpRequestMessageHeaders().Remove(EncryptionConstants.HttpHeaders.Encryption);
        }
    }
}
