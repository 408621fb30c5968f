/*
 * Adds a binding element that places an inspector between the channels above it and the ones it
 * builds below. The Can methods allow only certain channel shapes and require the inner element to
 * support the same shape. The Build methods then create a factory or listener over the inner one
 * and hand it this element's inspector; those call WrapChannel on every channel they create or
 * accept.
 */
using System;
using System.ServiceModel.Channels;

namespace WSCompression
{
    /// <summary>
    /// Builds channel factories and listeners whose channels pass every outgoing message through
    /// the inspector's OnSend and every incoming one through its OnReceive.
    /// </summary>
    public class InspectingBindingElement : BindingElement
    {
        readonly IChannelMessageInspector _inspector;

        public InspectingBindingElement(IChannelMessageInspector inspector)
        {
            _inspector = inspector;
        }

        /// <summary>
        /// Client side: request (HTTP), duplex and duplex session channels.
        /// </summary>
        public override bool CanBuildChannelFactory<TChannel>(BindingContext context)
        {
            // A shape is accepted only if the inner stack can build it too; e.g. IRequestChannel
            // over HTTP passes, while IOutputChannel never does.
            return (typeof(TChannel) == typeof(IRequestChannel) || typeof(TChannel) == typeof(IDuplexChannel) || typeof(TChannel) == typeof(IDuplexSessionChannel))
                && context.CanBuildInnerChannelFactory<TChannel>();
        }

        /// <summary>
        /// Service side: reply (HTTP), duplex and duplex session channels.
        /// </summary>
        public override bool CanBuildChannelListener<TChannel>(BindingContext context)
        {
            return (typeof(TChannel) == typeof(IReplyChannel) || typeof(TChannel) == typeof(IDuplexChannel) || typeof(TChannel) == typeof(IDuplexSessionChannel))
                && context.CanBuildInnerChannelListener<TChannel>();
        }

        public override IChannelFactory<TChannel> BuildChannelFactory<TChannel>(BindingContext context)
        {
            // Build repeats the same checks, so an unsupported shape fails here rather than at
            // WrapChannel.
            if (!CanBuildChannelFactory<TChannel>(context))
                throw new ArgumentException("Unsupported channel type: " + typeof(TChannel).Name);

            // context.Binding supplies the default timeouts, and every channel from this factory
            // shares the one inspector instance.
            return new InspectingChannelFactory<TChannel>(context.Binding, _inspector, context.BuildInnerChannelFactory<TChannel>());
        }

        public override IChannelListener<TChannel> BuildChannelListener<TChannel>(BindingContext context)
        {
            if (!CanBuildChannelListener<TChannel>(context))
                throw new ArgumentException("Unsupported channel type: " + typeof(TChannel).Name);

            return new InspectingChannelListener<TChannel>(context.Binding, _inspector, context.BuildInnerChannelListener<TChannel>());
        }

        public override BindingElement Clone()
        {
            // The copy gets its own inspector from Clone, so clones of the element don't share
            // inspector state.
            return new InspectingBindingElement(_inspector.Clone());
        }

        public override T GetProperty<T>(BindingContext context)
        {
            // The element adds no properties of its own; all queries go to the element below.
            return context.GetInnerProperty<T>();
        }

        /// <summary>
        /// Wraps an inner channel in the inspecting channel of its shape; null stays null.
        /// </summary>
        internal static TChannel WrapChannel<TChannel>(ChannelManagerBase manager, IChannelMessageInspector inspector, TChannel innerChannel)
        {
            object channel = innerChannel;
            if (channel == null)
                return innerChannel;
            // The Can methods let only four shapes through, so the final else handles
            // IDuplexChannel; any other shape would fail the cast there.
            if (typeof(TChannel) == typeof(IRequestChannel))
                channel = new InspectingRequestChannel(manager, inspector, (IRequestChannel)channel);
            else if (typeof(TChannel) == typeof(IReplyChannel))
                channel = new InspectingReplyChannel(manager, inspector, (IReplyChannel)channel);
            else if (typeof(TChannel) == typeof(IDuplexSessionChannel))
                channel = new InspectingDuplexSessionChannel(manager, inspector, (IDuplexSessionChannel)channel);
            else
                channel = new InspectingDuplexChannel(manager, inspector, (IDuplexChannel)channel);
            return (TChannel)channel;
        }
    }
}
