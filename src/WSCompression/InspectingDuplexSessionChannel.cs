/*
 * Adds session support to the inspecting duplex channel by exposing the inner channel's session.
 * Sending and receiving still go through the base class.
 */
using System.ServiceModel.Channels;

namespace WSCompression
{
    class InspectingDuplexSessionChannel : InspectingDuplexChannel, IDuplexSessionChannel
    {
        /// <summary>
        /// A typed copy of the inner channel, so Session can be reached without a cast.
        /// </summary>
        IDuplexSessionChannel innerSessionChannel;
        public InspectingDuplexSessionChannel(ChannelManagerBase manager, IChannelMessageInspector inspector, IDuplexSessionChannel innerChannel) : base(manager, inspector, innerChannel)
        {
            innerSessionChannel = innerChannel;
        }

        #region ISessionChannel<IDuplexSession> Members

        public IDuplexSession Session
        {
            get { return innerSessionChannel.Session; }
        }

        #endregion
    }
}
