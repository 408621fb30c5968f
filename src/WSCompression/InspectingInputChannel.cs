/*
 * Provides an input channel over an inner IInputChannel that runs each received message through
 * the inspector. Every path that yields a message, whether synchronous, Begin/End or Try, calls
 * OnReceive on it before returning. The begin calls and message waits go straight to the inner
 * channel because they carry no message yet.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace WSCompression
{
    /// <summary>
    /// Receives through the inner channel; each received message passes the inspector's OnReceive
    /// before it is handed up.
    /// </summary>
    class InspectingInputChannel<TChannel> : InspectingChannelBase<TChannel>, IInputChannel where TChannel : class, IInputChannel
    {
        public InspectingInputChannel(ChannelManagerBase manager, IChannelMessageInspector inspector, TChannel innerChannel) : base(manager, inspector, innerChannel)
        {
        }

        #region IInputChannel Members

        public EndpointAddress LocalAddress
        {
            get { return InnerChannel.LocalAddress; }
        }

        public Message Receive()
        {
            // DefaultReceiveTimeout comes from the channel manager's timeouts given to the base.
            return Receive(DefaultReceiveTimeout);
        }

        public Message Receive(TimeSpan timeout)
        {
            var message = InnerChannel.Receive(timeout);
            // OnReceive may replace the message, e.g. with the decompressed copy, so the local is
            // returned only after the call.
            OnReceive(ref message);
            return message;
        }

        public IAsyncResult BeginReceive(AsyncCallback callback, object state)
        {
            return BeginReceive(DefaultReceiveTimeout, callback, state);
        }

        public IAsyncResult BeginReceive(TimeSpan timeout, AsyncCallback callback, object state)
        {
            // No message exists yet; inspection happens in EndReceive, which must get this same
            // result.
            return InnerChannel.BeginReceive(timeout, callback, state);
        }

        public Message EndReceive(IAsyncResult result)
        {
            var message = InnerChannel.EndReceive(result);
            OnReceive(ref message);
            return message;
        }

        public bool TryReceive(TimeSpan timeout, out Message message)
        {
            // The inner bool is returned unchanged; on a timeout the message is null and the
            // guarded OnReceive leaves it null.
            var received = InnerChannel.TryReceive(timeout, out message);
            OnReceive(ref message);
            return received;
        }

        public IAsyncResult BeginTryReceive(TimeSpan timeout, AsyncCallback callback, object state)
        {
            return InnerChannel.BeginTryReceive(timeout, callback, state);
        }

        public bool EndTryReceive(IAsyncResult result, out Message message)
        {
            var received = InnerChannel.EndTryReceive(result, out message);
            OnReceive(ref message);
            return received;
        }

        public bool WaitForMessage(TimeSpan timeout)
        {
            // Waiting only reports whether a message is ready without taking it, so there is
            // nothing to inspect.
            return InnerChannel.WaitForMessage(timeout);
        }

        public IAsyncResult BeginWaitForMessage(TimeSpan timeout, AsyncCallback callback, object state)
        {
            return InnerChannel.BeginWaitForMessage(timeout, callback, state);
        }

        public bool EndWaitForMessage(IAsyncResult result)
        {
            return InnerChannel.EndWaitForMessage(result);
        }

        #endregion
    }
}
