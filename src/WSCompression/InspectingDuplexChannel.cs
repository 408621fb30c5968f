/*
 * Wraps a duplex channel so that each outgoing message goes through the inherited OnSend
 * inspection before the inner channel sends it. Receiving and lifetime handling come from the
 * inspecting input channel base. The address properties pass straight through to the inner
 * channel.
 */
using System;
using System.ServiceModel.Channels;

namespace WSCompression
{
    class InspectingDuplexChannel : InspectingInputChannel<IDuplexChannel>, IDuplexChannel
    {
        public InspectingDuplexChannel(ChannelManagerBase manager, IChannelMessageInspector inspector, IDuplexChannel innerChannel) : base(manager, inspector, innerChannel)
        {
        }

        #region IDuplexChannel Members

        public System.ServiceModel.EndpointAddress RemoteAddress
        {
            get { return InnerChannel.RemoteAddress; }
        }

        public Uri Via
        {
            get { return InnerChannel.Via; }
        }

        #endregion

        #region IOutputChannel Members

        public void Send(Message message)
        {
            // OnSend takes the message by ref, so the inspector may replace it, and whichever
            // instance it leaves is the one forwarded.
            OnSend(ref message);
            InnerChannel.Send(message);
        }

        public void Send(Message message, TimeSpan timeout)
        {
            OnSend(ref message);
            InnerChannel.Send(message, timeout);
        }

        public IAsyncResult BeginSend(Message message, AsyncCallback callback, object state)
        {
            // Inspection runs synchronously before the asynchronous send starts, so the inner
            // channel gets the already inspected message.
            OnSend(ref message);
            return InnerChannel.BeginSend(message, callback, state);
        }

        public IAsyncResult BeginSend(Message message, TimeSpan timeout, AsyncCallback callback, object state)
        {
            OnSend(ref message);
            return InnerChannel.BeginSend(message, timeout, callback, state);
        }

        /// <summary>
        /// No inspection here, because BeginSend already handled the message.
        /// </summary>
        public void EndSend(IAsyncResult result)
        {
            InnerChannel.EndSend(result);
        }

        #endregion
    }
}
