/*
 * Wraps a client-side IRequestChannel so that each outgoing request passes the inspector's OnSend
 * and each reply passes its OnReceive, and either may replace the message by ref. The async pair
 * splits this work: BeginRequest inspects the request before handing it on, and EndRequest
 * inspects the reply the inner channel returns. Every other member forwards to the inner channel.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace WSCompression
{
    /// <summary>
    /// The request passes the inspector's OnSend and the reply its OnReceive.
    /// </summary>
    class InspectingRequestChannel : InspectingChannelBase<IRequestChannel>, IRequestChannel
    {
        public InspectingRequestChannel(ChannelManagerBase manager, IChannelMessageInspector inspector, IRequestChannel innerChannel) : base(manager, inspector, innerChannel)
        {
        }

        #region IRequestChannel Members

        public EndpointAddress RemoteAddress
        {
            get { return InnerChannel.RemoteAddress; }
        }

        public Uri Via
        {
            get { return InnerChannel.Via; }
        }

        public Message Request(Message message)
        {
            return Request(message, DefaultSendTimeout);
        }

        public Message Request(Message message, TimeSpan timeout)
        {
            // OnSend runs first, and the message it leaves is what the inner channel sends.
            OnSend(ref message);
            var reply = InnerChannel.Request(message, timeout);
            // An exception from OnReceive reaches the caller of Request as it is; no fault
            // conversion happens on this side.
            OnReceive(ref reply);
            return reply;
        }

        public IAsyncResult BeginRequest(Message message, AsyncCallback callback, object state)
        {
            return BeginRequest(message, DefaultSendTimeout, callback, state);
        }

        public IAsyncResult BeginRequest(Message message, TimeSpan timeout, AsyncCallback callback, object state)
        {
            OnSend(ref message);
            return InnerChannel.BeginRequest(message, timeout, callback, state);
        }

        public Message EndRequest(IAsyncResult result)
        {
            var reply = InnerChannel.EndRequest(result);
            OnReceive(ref reply);
            return reply;
        }

        #endregion
    }
}
