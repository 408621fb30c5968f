namespace WSCompression.Encryption
{
    using System;
    using System.Configuration;
    using System.Security.Cryptography;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Configuration;

    /// <summary>
    /// Client or server endpoint encryption binding element extension element.
    /// </summary>
    public class EncryptionBindingElementExtensionElement : BindingElementExtensionElement
    {
        /// <summary>
        /// Gets the binding element type.
        /// </summary>
        public override Type BindingElementType
        {
            // Must match the type that CreateBindingElement returns.
            get { return typeof(InspectingBindingElement); }
        }

        /// <summary>
        /// Gets the encryption algorithm.
        /// </summary>
        [ConfigurationProperty("algorithm", DefaultValue = EncryptionAlgorithm.AES)]
        public EncryptionAlgorithm EncryptionAlgorithm
        {
            get { return (EncryptionAlgorithm)this["algorithm"]; }
        }

        /// <summary>
        /// Gets encryption key size.
        /// </summary>
        [ConfigurationProperty("keySize", DefaultValue = KeySize.Bits256)]
        public KeySize KeySize
        {
            get { return (KeySize)this["keySize"]; }
        }

        /// <summary>
        /// Gets the encryption mode.
        /// </summary>  
        [ConfigurationProperty("mode", DefaultValue = CipherMode.CBC)]
        public CipherMode CipherMode
        {
            get { return (CipherMode)this["mode"]; }
        }

        /// <summary>
        /// Gets wether encryption is required.
        /// </summary>
        [ConfigurationProperty("required", DefaultValue = true)]
        public bool Required
        {
            get { return (bool)this["required"]; }
        }

        /// <summary>
        /// Creates a binding element.
        /// </summary>
        /// <returns>Binding element.</returns>
        protected override BindingElement CreateBindingElement()
        {
            // Each binding element gets its own interceptor, built from the configuration values
            // at the time of creation.
            return new InspectingBindingElement(CreateInterceptor());
        }

        /// <summary>
        /// Creates a WSDL encoding inspector.
        /// </summary>
        /// <returns>WSDL encoding inspector.</returns>
        private IChannelMessageInspector CreateInterceptor()
        {
            // Only AES and RC2 are mapped. Any other configured value throws when the binding
            // element is created.
            switch (EncryptionAlgorithm)
            {
                case EncryptionAlgorithm.AES:
                    // The type argument is the SymmetricAlgorithm that Encryptor creates through
                    // new() for every message.
                    return new EncryptionInterceptor<AesManaged>(KeySize, CipherMode, Required);
                case EncryptionAlgorithm.RC2:
                    return new EncryptionInterceptor<RC2CryptoServiceProvider>(KeySize, CipherMode, Required);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
