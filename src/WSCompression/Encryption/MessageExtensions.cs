namespace WSCompression.Encryption
{
    using System.Net;
    using System.ServiceModel.Channels;

    /// <summary>
    /// Message extensions.
    /// </summary>
    internal static class MessageExtensions
    {
        /// <summary>
        /// Gets the HTTP request headers for the provided message.
        /// </summary>
        public static WebHeaderCollection HttpRequestMessageHeaders(this Message message)
        {
            // A null message gets an empty, detached collection. Changes made to it are stored
            // nowhere.
            return message == null ? new WebHeaderCollection() : HttpRequestMessageHeaders(message.Properties);
        }

        /// <summary>
        /// Gets the HTTP request headers for the provided message properties.
        /// </summary>
        public static WebHeaderCollection HttpRequestMessageHeaders(this MessageProperties properties)
        {
            object obj = null;
            if (properties != null)
            {
                // Adds the property when it is missing, so headers written through the returned
                // collection stay on the message.
                if (!properties.TryGetValue(HttpRequestMessageProperty.Name, out obj))
                {
                    obj = new HttpRequestMessageProperty();
                    properties.Add(HttpRequestMessageProperty.Name, obj);
                }
            }

            return (obj as HttpRequestMessageProperty).Headers;
        }

        /// <summary>
        /// Gets the HTTP response status code for the provided message.
        /// </summary>
        public static HttpStatusCode HttpStatusCode(this Message message)
        {
            // A message without a response property is treated as 200 OK.
            object obj = null;
            if (message != null && message.Properties != null)
                if (!message.Properties.TryGetValue(HttpResponseMessageProperty.Name, out obj))
                    return System.Net.HttpStatusCode.OK;

            return (obj as HttpResponseMessageProperty).StatusCode;
        }

        /// <summary>
        /// Gets the HTTP response headers for the provided message.
        /// </summary>
        public static WebHeaderCollection HttpResponseMessageHeaders(this Message message)
        {
            object obj = null;
            if (message != null && message.Properties != null)
            {
                if (!message.Properties.TryGetValue(HttpResponseMessageProperty.Name, out obj))
                {
                    // Same as the request case: the property is created so that header changes
                    // persist.
                    obj = new HttpResponseMessageProperty();
                    message.Properties.Add(HttpResponseMessageProperty.Name, obj);
                }
            }

            return (obj as HttpResponseMessageProperty).Headers;
        }

        /// <summary>
        /// Gets the WebBodyFormatMessageProperty for the provided message.
        /// </summary>
        public static WebBodyFormatMessageProperty WebBodyFormatMessageProperty(this Message message)
        {
            object obj = null;

            if (message.Properties != null)
                message.Properties.TryGetValue("WebBodyFormatMessageProperty", out obj);

            // When the property is missing, the body is treated as JSON.
            return (obj ?? new WebBodyFormatMessageProperty(System.ServiceModel.Channels.WebContentFormat.Json)) as WebBodyFormatMessageProperty;
        }
    }
}
