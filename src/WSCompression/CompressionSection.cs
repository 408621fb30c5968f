/*
 * Exposes a WCF binding element extension whose compressionMode and compressionLevel attributes
 * default to GZip and Normal. When a binding is built from configuration, it wraps a compression
 * interceptor made from those two values in an inspecting binding element.
 */
using System;
using System.ServiceModel.Configuration;
using System.Configuration;
using System.ServiceModel.Channels;

namespace WSCompression
{
    /// <summary>
    /// Provides a key-value property for configuring compression BindingElements.
    /// </summary>
    public class CompressionSection : BindingElementExtensionElement
    {
        /// <summary>
        /// Kept in step with the type that CreateBindingElement returns.
        /// </summary>
        public override Type BindingElementType => typeof(InspectingBindingElement);

        [ConfigurationProperty("compressionMode", DefaultValue = CompressionMode.GZip)]
        public CompressionMode CompressionMode => (CompressionMode)this["compressionMode"];

        [ConfigurationProperty("compressionLevel", DefaultValue = CompressionLevel.Normal)]
        public CompressionLevel CompressionLevel => (CompressionLevel)this["compressionLevel"];


        /// <summary>
        /// The interceptor takes the level first and the mode second, which is the reverse of the
        /// property order above.
        /// </summary>
        protected override BindingElement CreateBindingElement() => new InspectingBindingElement(new CompressionInterceptor(CompressionLevel, CompressionMode));
    }
}
