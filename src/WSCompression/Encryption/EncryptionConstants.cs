namespace WSCompression.Encryption
{
    /// <summary>
    /// WSDL encryption constants.
    /// </summary>
    internal class EncryptionConstants
    {
        /// <summary>
        /// Namespace URI.
        /// </summary>
        public const string NamespaceURI = "http://www.pririnia.cz/encryption";

        /// <summary>
        /// Namespace prefix.
        /// </summary>
        public const string Prefix = "en";

        /// <summary>
        /// SOAP header and body elements.
        /// </summary>
        public static class Elements
        {
            /// <summary>
            /// SOAP header encryption element.
            /// </summary>
            public const string Encryption = "Encyption";

            /// <summary>
            /// SOAP body encrypted element.
            /// </summary>
            public const string CipherData = "CipherData";

            /// <summary>
            /// SOAP header encryption element (for unencrypted message).
            /// </summary>
            public const string NoEncryptReply = "NoEncryptReply";

            /// <summary>
            /// REST body encrypted element.
            /// </summary>
            public const string RestCipherData = "root";
        }

        /// <summary>
        /// REST HTTP headers.
        /// </summary>
        public static class HttpHeaders
        {
            /// <summary>
            /// HTTP header encryption header.
            /// </summary>
            public const string Encryption = "X-Encryption";

            /// <summary>
            /// HTTP header encryption header (for unencrypted message).
            /// </summary>
            public const string NoEncryptReply = "X-NoEncryptReply";

        }
    }
}
