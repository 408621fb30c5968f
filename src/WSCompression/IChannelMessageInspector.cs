using System.ServiceModel.Channels;

namespace WSCompression
{
    /// <summary>
    /// Inspects and may replace each message a channel built by <see cref="InspectingBindingElement"/>
    /// sends or receives.
    /// </summary>
    public interface IChannelMessageInspector
    {
        /// <summary>
        /// Called with each outgoing message before it reaches the inner channel.
        /// </summary>
        void OnSend(ref Message message);

        /// <summary>
        /// Called with each incoming message before it is handed up the stack.
        /// </summary>
        void OnReceive(ref Message message);

        /// <summary>
        /// Creates a copy of this inspector.
        /// </summary>
        IChannelMessageInspector Clone();
    }
}
