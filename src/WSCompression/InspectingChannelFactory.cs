/*
 * Supplies the client-side channel factory for the inspecting binding element. It opens with the
 * inner factory, asks it for each channel and wraps the result through WrapChannel. On close or
 * abort it shuts down its own channels before the inner factory.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace WSCompression
{
    /// <summary>
    /// Wraps each channel of the inner factory in the inspecting channel of its shape.
    /// </summary>
    class InspectingChannelFactory<TChannel> : ChannelFactoryBase<TChannel>
    {
        readonly IChannelMessageInspector _inspector;
        readonly IChannelFactory<TChannel> _innerFactory;

        public InspectingChannelFactory(IDefaultCommunicationTimeouts timeouts, IChannelMessageInspector inspector, IChannelFactory<TChannel> innerFactory) : base(timeouts)
        {
            _inspector = inspector;
            _innerFactory = innerFactory;
        }

        protected override TChannel OnCreateChannel(EndpointAddress address, Uri via)
        {
            // WrapChannel returns a null inner channel as null.
            return InspectingBindingElement.WrapChannel(this, _inspector, _innerFactory.CreateChannel(address, via));
        }

        public override T GetProperty<T>()
        {
            // Base properties win; otherwise the inner factory answers.
            return base.GetProperty<T>() ?? _innerFactory.GetProperty<T>();
        }

        protected override void OnOpen(TimeSpan timeout)
        {
            _innerFactory.Open(timeout);
        }

        protected override IAsyncResult OnBeginOpen(TimeSpan timeout, AsyncCallback callback, object state)
        {
            return _innerFactory.BeginOpen(timeout, callback, state);
        }

        protected override void OnEndOpen(IAsyncResult result)
        {
            _innerFactory.EndOpen(result);
        }

        /// <summary>
        /// The base closes the channels created here, then the inner factory is closed.
        /// </summary>
        protected override void OnClose(TimeSpan timeout)
        {
            base.OnClose(timeout);
            _innerFactory.Close(timeout);
        }

        protected override void OnEndClose(IAsyncResult result)
        {
            // After the base finishes the async close, the inner factory is closed synchronously
            // with its default close timeout.
            base.OnEndClose(result);
            _innerFactory.Close();
        }

        protected override void OnAbort()
        {
            // The base aborts the created channels first, then the inner factory is aborted.
            base.OnAbort();
            _innerFactory.Abort();
        }
    }
}
