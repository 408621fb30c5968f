/*
 * Wraps a server-side IReplyChannel so that every request it hands up has passed the inspector's
 * OnReceive, and the reply sent through the returned context passes OnSend. Every path that yields
 * a context runs it through Wrap: the sync, Try and End calls. The Begin and WaitForRequest calls
 * go straight to the inner channel, because no context exists until the operation ends. Wrap swaps
 * the inner context for an InspectingRequestContext that holds the inspected message and this
 * channel, which is how the reply path gets back to the channel's OnSend.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace WSCompression
{
    /// <summary>
    /// Each received request passes the inspector's OnReceive and its reply OnSend.
    /// </summary>
    class InspectingReplyChannel : InspectingChannelBase<IReplyChannel>, IReplyChannel
    {
        public InspectingReplyChannel(ChannelManagerBase manager, IChannelMessageInspector inspector, IReplyChannel innerChannel) : base(manager, inspector, innerChannel)
        {
        }

        /// <summary>
        /// A request the inspector refuses (a FaultException, or any other exception, which on Mono
        /// would end the service process from the listener thread) is answered with a fault and
        /// handed up as null, as if nothing was received.
        /// </summary>
        RequestContext Wrap(RequestContext context)
        {
            // A null from the inner channel passes up as null, without calling the inspector.
            if (context == null)
                return null;

            // The message is copied into a local so OnReceive can replace it by ref; the inner
            // context's RequestMessage keeps the message as received.
            var message = context.RequestMessage;
            try
            {
                OnReceive(ref message);
            }
            catch (Exception e)
            {
                // A FaultException from the inspector keeps its own code and reason. Any other
                // exception, say an InvalidOperationException with message "bad", becomes a fault
                // with reason "bad" and code "Receiver".
                var fault = e as FaultException ?? new FaultException(e.Message, new FaultCode("Receiver"));
                // The fault takes the request's envelope version so the sender can read it, and it
                // goes through the inner context directly, so it does not pass OnSend.
                context.Reply(Message.CreateMessage(message.Version, fault.CreateMessageFault(), fault.Action));
                context.Close();
                return null;
            }

            // The wrapper carries the inspected message and this channel, so a later Reply reaches
            // OnSend.
            return new InspectingRequestContext(context, message, this);
        }

        #region IReplyChannel Members

        public EndpointAddress LocalAddress
        {
            get { return InnerChannel.LocalAddress; }
        }

        public RequestContext ReceiveRequest()
        {
            return ReceiveRequest(DefaultReceiveTimeout);
        }

        public RequestContext ReceiveRequest(TimeSpan timeout)
        {
            return Wrap(InnerChannel.ReceiveRequest(timeout));
        }

        public IAsyncResult BeginReceiveRequest(AsyncCallback callback, object state)
        {
            return BeginReceiveRequest(DefaultReceiveTimeout, callback, state);
        }

        public IAsyncResult BeginReceiveRequest(TimeSpan timeout, AsyncCallback callback, object state)
        {
            // No context exists yet here; EndReceiveRequest wraps it once the receive completes.
            return InnerChannel.BeginReceiveRequest(timeout, callback, state);
        }

        public RequestContext EndReceiveRequest(IAsyncResult result)
        {
            return Wrap(InnerChannel.EndReceiveRequest(result));
        }

        public bool TryReceiveRequest(TimeSpan timeout, out RequestContext context)
        {
            var received = InnerChannel.TryReceiveRequest(timeout, out context);
            // received stays as the inner channel reported it, so after a refused request a caller
            // gets true with a null context.
            context = Wrap(context);
            return received;
        }

        public IAsyncResult BeginTryReceiveRequest(TimeSpan timeout, AsyncCallback callback, object state)
        {
            // As with BeginReceiveRequest, wrapping happens in EndTryReceiveRequest.
            return InnerChannel.BeginTryReceiveRequest(timeout, callback, state);
        }

        public bool EndTryReceiveRequest(IAsyncResult result, out RequestContext context)
        {
            var received = InnerChannel.EndTryReceiveRequest(result, out context);
            context = Wrap(context);
            return received;
        }

        public bool WaitForRequest(TimeSpan timeout)
        {
            // Waiting takes no message off the channel, so there is nothing to inspect.
            return InnerChannel.WaitForRequest(timeout);
        }

        public IAsyncResult BeginWaitForRequest(TimeSpan timeout, AsyncCallback callback, object state)
        {
            return InnerChannel.BeginWaitForRequest(timeout, callback, state);
        }

        public bool EndWaitForRequest(IAsyncResult result)
        {
            return InnerChannel.EndWaitForRequest(result);
        }

        #endregion

        /// <summary>
        /// Hands up the inspected request; replies pass OnSend before the inner context sends them.
        /// </summary>
        class InspectingRequestContext : RequestContext
        {
            readonly RequestContext _inner;
            /// <summary>
            /// The message after OnReceive, which may differ from _inner.RequestMessage.
            /// </summary>
            readonly Message _requestMessage;
            readonly InspectingReplyChannel _channel;

            public InspectingRequestContext(RequestContext inner, Message requestMessage, InspectingReplyChannel channel)
            {
                _inner = inner;
                _requestMessage = requestMessage;
                _channel = channel;
            }

            public override Message RequestMessage
            {
                get { return _requestMessage; }
            }

            public override void Reply(Message message)
            {
                Reply(message, _channel.DefaultSendTimeout);
            }

            public override void Reply(Message message, TimeSpan timeout)
            {
                // OnSend may replace the reply by ref; the replaced message is what the inner
                // context sends.
                _channel.OnSend(ref message);
                _inner.Reply(message, timeout);
            }

            public override IAsyncResult BeginReply(Message message, AsyncCallback callback, object state)
            {
                return BeginReply(message, _channel.DefaultSendTimeout, callback, state);
            }

            public override IAsyncResult BeginReply(Message message, TimeSpan timeout, AsyncCallback callback, object state)
            {
                // Inspection runs at Begin time, synchronously, so EndReply only forwards.
                _channel.OnSend(ref message);
                return _inner.BeginReply(message, timeout, callback, state);
            }

            public override void EndReply(IAsyncResult result)
            {
                _inner.EndReply(result);
            }

            public override void Abort()
            {
                // Abort and Close forward without any inspection.
                _inner.Abort();
            }

            public override void Close()
            {
                _inner.Close();
            }

            public override void Close(TimeSpan timeout)
            {
                _inner.Close(timeout);
            }
        }
    }
}
