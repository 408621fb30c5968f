using System;
using System.Xml;
using System.Security.Cryptography;
using System.Text;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography.X509Certificates;
using System.IO;

namespace WSCompression.Encryption
{
    /// <summary>
    /// Represents XML element containing encrypted data.
    /// </summary>
    /// <typeparam name="T">Algorithm used for cryptograpy with default cipher mode.</typeparam>
    internal class CipherData<T> : CipherData where T : SymmetricAlgorithm, new()
    {
        /// <summary>
        /// Decrypted text data.
        /// </summary>
        public string Content { get; private set; }

        /// <summary>
        /// Raw (binary) encrypted data.
        /// </summary>
        public byte[] RawData { get; private set; }

        /// <summary>
        /// Length of encryption key.
        /// </summary>
        public KeySize KeySize { get; private set; }

        /// <summary>
        /// Mode used for cryptography.
        /// </summary>
        public CipherMode CipherMode { get; private set; }

        #region "Element definition"
        private readonly string _elementName;
        private readonly string _elementPrefix;
        private readonly string _elementNamespace;
        #endregion
        
        /// <summary>
        /// Initializes a new instance with raw binary data.
        /// </summary>
        /// <param name="keySize">Length of encryption key.</param>
        /// <param name="mode">Cipher mode used for cryptography.</param>
        /// <param name="rawData">Raw binary data to be encrypted.</param>
        /// <param name="elementPrefix">Prefix used in serialized form.</param>
        /// <param name="elementName">Local name of serialized element.</param>
        /// <param name="nameSpace">Namespace of serialized element.</param>
        public CipherData(KeySize keySize, CipherMode mode, byte[] rawData,
            string elementPrefix = "en", string elementName = "CipherData", string nameSpace = EncryptionConstants.NamespaceURI)
        {
            // Bytes that are not valid UTF-8 decode with replacement characters, so Content may
            // not round-trip; RawData is what gets encrypted. A null array throws
            // ArgumentNullException.
            Content = Encoding.UTF8.GetString(rawData);
            RawData = rawData;
            KeySize = keySize;
            CipherMode = mode;
            _elementName = elementName;
            _elementNamespace = nameSpace;
            _elementPrefix = elementPrefix;
        }

        /// <summary>
        /// Initializes a new instance with string content.
        /// </summary>
        /// <param name="keySize">Length of encryption key.</param>
        /// <param name="mode">Cipher mode used for cryptography.</param>
        /// <param name="content">Text (string) data to be encrypted.</param>
        /// <param name="elementPrefix">Prefix used in serialized form.</param>
        /// <param name="elementName">Local name of serialized element.</param>
        /// <param name="nameSpace">Namespace of serialized element.</param>
        public CipherData(KeySize keySize, CipherMode mode, string content,
            string elementPrefix = "en", string elementName = "CipherData", string nameSpace = EncryptionConstants.NamespaceURI)
        {
            Content = content;
            // RawData is always the UTF-8 bytes of Content; a null string throws here.
            RawData = Encoding.UTF8.GetBytes(Content);
            KeySize = keySize;
            CipherMode = mode;
            _elementName = elementName;
            _elementNamespace = nameSpace;
            _elementPrefix = elementPrefix;
        }

        /// <summary>
        /// Initializes a new instance with empty content.
        /// </summary>
        /// <param name="elementPrefix">Prefix used in serialized form.</param>
        /// <param name="elementName">Local name of serialized element.</param>
        /// <param name="nameSpace">Namespace of serialized element.</param>
        public CipherData(string elementPrefix = "en", string elementName = "CipherData", string nameSpace = EncryptionConstants.NamespaceURI) : this(KeySize.Unknown, CipherMode.CBC, string.Empty, elementPrefix, elementName, nameSpace) { }

        /// <summary>
        /// Serializes instance to XML stream.
        /// </summary>
        /// <param name="writer">XML writer instance.</param>
        public void WriteXml(XmlWriter writer)
        {
            if (null == writer)
                throw new ArgumentNullException("writer");

            writer.WriteStartElement(_elementPrefix, _elementName, _elementNamespace);
            // The element holds only the Base64 ciphertext; key size and mode are not written, so
            // the reading side needs them from elsewhere.
            byte[] result = Encryptor<T>.Encrypt((int)KeySize, CipherMode, RawData);
            writer.WriteString(Convert.ToBase64String(result));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Deserializes instance from XML stream.
        /// </summary>
        /// <param name="reader">XML reader instance.</param>
        public void ReadXml(XmlReader reader)
        {
            if (null == reader)
                throw new ArgumentNullException("reader");

            // The reader must be positioned on this instance's element; local name and namespace
            // must match, and the prefix is ignored.
            if (!this.IsValidElement(reader))
                throw new ArgumentException("Invalid element");

            // ReadString returns the element's text content; malformed Base64 throws
            // FormatException.
            var encrypted = Convert.FromBase64String(reader.ReadString());
            // The mode comes from this instance, not from the XML, so the reading instance must
            // use the mode the writer used. Content is rebuilt from the decrypted bytes.
            RawData = Encryptor<T>.Decrypt(CipherMode, encrypted);
            Content = Encoding.UTF8.GetString(RawData);
        }

        /// <summary>
        /// Serializes instance to XML string.
        /// </summary>
        /// <returns>XML string.</returns>
        public string GetXml()
        {
            StringBuilder sb = new StringBuilder();
            using (StringWriter textWriter = new StringWriter(sb))
            {
                using (XmlTextWriter xmlTextWriter = new XmlTextWriter(textWriter))
                {
                    WriteXml(xmlTextWriter);
                    // Flush before reading the builder, or buffered output may be missing. No XML
                    // declaration is written because the document is never started.
                    xmlTextWriter.Flush();

                    return sb.ToString();
                }
            }
        }

        /// <summary>
        /// Verifies that reader is positioned on the correct XmlElement.
        /// </summary>
        /// <param name="reader">Reader instance.</param>
        /// <returns></returns>
        private bool IsValidElement(XmlReader reader)
        {
            if (null == reader)
                throw new ArgumentNullException("reader");

            // check if no or wrong element was provided
            if (_elementName.Equals(reader.LocalName))
                return _elementNamespace.Equals(reader.NamespaceURI);

            return false;
        }
    }

    /// <summary>
    /// This class is a placeholder for hepler (static) class.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1052:StaticHolderTypesShouldBeSealed")]
    internal class CipherData
    {
        /// <summary>
        /// Verifies that reader is positioned on the correct XmlElement.
        /// </summary>
        /// <param name="reader">Reader instance.</param>
        /// <returns></returns>
        public static bool IsValidElement(XmlReader reader)
        {
            if (null == reader)
                throw new ArgumentNullException("reader");

            // check if no or wrong element was provided
            if ("CipherData".Equals(reader.LocalName))
                return EncryptionConstants.NamespaceURI.Equals(reader.NamespaceURI);

            return false;
        }
    }
}
