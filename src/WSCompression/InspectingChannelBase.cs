/*
 * Provides the common base for inspecting channels. It keeps the inner channel and the inspector
 * and forwards open, close and abort to the inner channel. It also exposes guarded OnSend and
 * OnReceive, which the shape-specific channels call around their inner operations.
 */
using System;
using System.ServiceModel.Channels;

namespace WSCompression
{
    /// <summary>
    /// A channel over an inner channel that opens, closes and aborts with it and passes messages
    /// through the inspector.
    /// </summary>
    abstract class InspectingChannelBase<TChannel> : ChannelBase where TChannel : class, IChannel
    {
        readonly IChannelMessageInspector _inspector;

        protected InspectingChannelBase(ChannelManagerBase manager, IChannelMessageInspector inspector, TChannel innerChannel) : base(manager)
        {
            _inspector = inspector;
            InnerChannel = innerChannel;
        }

        protected TChannel InnerChannel { get; }

        /// <summary>
        /// Null messages (e.g. the end of a session) are not inspected.
        /// </summary>
        protected void OnSend(ref Message message)
        {
            if (message != null)
                _inspector.OnSend(ref message);
        }

        /// <summary>
        /// The guard matters on receive: a TryReceive that times out hands back a null message.
        /// </summary>
        protected void OnReceive(ref Message message)
        {
            if (message != null)
                _inspector.OnReceive(ref message);
        }

        public override T GetProperty<T>()
        {
            // The ChannelBase's own properties come first; anything it returns null for is looked
            // up on the inner channel.
            return base.GetProperty<T>() ?? InnerChannel.GetProperty<T>();
        }

        protected override void OnAbort()
        {
            // Open, close and abort only drive the inner channel; the wrapper keeps no state of
            // its own to release.
            InnerChannel.Abort();
        }

        protected override void OnOpen(TimeSpan timeout)
        {
            InnerChannel.Open(timeout);
        }

        /// <summary>
        /// The async pair hands the inner channel's IAsyncResult straight back, so OnEndOpen must
        /// receive that same result.
        /// </summary>
        protected override IAsyncResult OnBeginOpen(TimeSpan timeout, AsyncCallback callback, object state)
        {
            return InnerChannel.BeginOpen(timeout, callback, state);
        }

        protected override void OnEndOpen(IAsyncResult result)
        {
            InnerChannel.EndOpen(result);
        }

        protected override void OnClose(TimeSpan timeout)
        {
            InnerChannel.Close(timeout);
        }

        protected override IAsyncResult OnBeginClose(TimeSpan timeout, AsyncCallback callback, object state)
        {
            return InnerChannel.BeginClose(timeout, callback, state);
        }

        protected override void OnEndClose(IAsyncResult result)
        {
            InnerChannel.EndClose(result);
        }
    }
}
