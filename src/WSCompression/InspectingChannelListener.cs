/*
 * Supplies the service-side channel listener for the inspecting binding element. It forwards
 * opening, closing, waiting and its Uri to the inner listener. It wraps each channel the inner
 * listener accepts through WrapChannel, in both the synchronous and the Begin/End accept paths.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace WSCompression
{
    /// <summary>
    /// Wraps each channel the inner listener accepts in the inspecting channel of its shape.
    /// </summary>
    class InspectingChannelListener<TChannel> : ChannelListenerBase<TChannel> where TChannel : class, IChannel
    {
        readonly IChannelMessageInspector _inspector;
        readonly IChannelListener<TChannel> _innerListener;

        public InspectingChannelListener(IDefaultCommunicationTimeouts timeouts, IChannelMessageInspector inspector, IChannelListener<TChannel> innerListener) : base(timeouts)
        {
            _inspector = inspector;
            _innerListener = innerListener;
        }

        public override Uri Uri
        {
            // The address is the inner listener's, since this layer adds no transport of its own.
            get { return _innerListener.Uri; }
        }

        public override T GetProperty<T>()
        {
            // Base properties come first, then the inner listener's.
            return base.GetProperty<T>() ?? _innerListener.GetProperty<T>();
        }

        protected override TChannel OnAcceptChannel(TimeSpan timeout)
        {
            // If the inner accept yields null, for example once the listener is closed, null is
            // returned unwrapped.
            return InspectingBindingElement.WrapChannel(this, _inspector, _innerListener.AcceptChannel(timeout));
        }

        protected override IAsyncResult OnBeginAcceptChannel(TimeSpan timeout, AsyncCallback callback, object state)
        {
            // Begin passes the inner result through unchanged; wrapping happens only in
            // OnEndAcceptChannel, which must get this same result.
            return _innerListener.BeginAcceptChannel(timeout, callback, state);
        }

        protected override TChannel OnEndAcceptChannel(IAsyncResult result)
        {
            return InspectingBindingElement.WrapChannel(this, _inspector, _innerListener.EndAcceptChannel(result));
        }

        protected override bool OnWaitForChannel(TimeSpan timeout)
        {
            // Waiting doesn't take a channel, so nothing is wrapped here.
            return _innerListener.WaitForChannel(timeout);
        }

        protected override IAsyncResult OnBeginWaitForChannel(TimeSpan timeout, AsyncCallback callback, object state)
        {
            return _innerListener.BeginWaitForChannel(timeout, callback, state);
        }

        protected override bool OnEndWaitForChannel(IAsyncResult result)
        {
            return _innerListener.EndWaitForChannel(result);
        }

        protected override void OnOpen(TimeSpan timeout)
        {
            // Opening this listener opens the inner one.
            _innerListener.Open(timeout);
        }

        protected override IAsyncResult OnBeginOpen(TimeSpan timeout, AsyncCallback callback, object state)
        {
            return _innerListener.BeginOpen(timeout, callback, state);
        }

        protected override void OnEndOpen(IAsyncResult result)
        {
            _innerListener.EndOpen(result);
        }

        protected override void OnClose(TimeSpan timeout)
        {
            // Close and abort act only on the inner listener; accepted channels are not touched
            // here.
            _innerListener.Close(timeout);
        }

        protected override IAsyncResult OnBeginClose(TimeSpan timeout, AsyncCallback callback, object state)
        {
            return _innerListener.BeginClose(timeout, callback, state);
        }

        protected override void OnEndClose(IAsyncResult result)
        {
            _innerListener.EndClose(result);
        }

        protected override void OnAbort()
        {
            _innerListener.Abort();
        }
    }
}
