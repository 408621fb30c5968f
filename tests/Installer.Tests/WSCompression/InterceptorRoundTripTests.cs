/*
 * Round-trip tests that host EchoService over real WCF bindings on loopback ports and call it once
 * through a client binding, checking the reply and what crossed the wire. With stacks
 * InspectingBindingElement wrappers above a plain encoder and transport, and Call hosts the
 * service, makes one call and tears both sides down. A Recorder placed below the inspector under
 * test on the service side records both the incoming request and the outgoing reply in their
 * transformed form. TagReader publishes the last incoming tag through a static field, so a test
 * that reads it must reset it first. DuplexOverTcp exposes TCP session channels as plain duplex
 * channels so the duplex inspecting channel can be built.
 */
extern alias l4n;

using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Pririnia.WSUtils;
using WSCompression;
using WSCompression.Encryption;
using Xunit;

namespace Installer.Tests
{
    [ServiceContract(Namespace = "urn:local")]
    public interface IEcho
    {
        [OperationContract(Action = "Echo", ReplyAction = "EchoReply")]
        string Echo(string text);
    }

    /// <summary>
    /// Same contract name and actions as IEcho and only a different namespace; the namespace switch
    /// test reaches it from an IEcho client by rewriting urn:local to urn:remote.
    /// </summary>
    [ServiceContract(Namespace = "urn:remote", Name = "IEcho")]
    public interface IRemoteEcho
    {
        [OperationContract(Action = "Echo", ReplyAction = "EchoReply")]
        string Echo(string text);
    }

    /// <summary>
    /// ServiceHost is given a ready instance in Call, and WCF accepts a singleton instance only
    /// with InstanceContextMode.Single.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class EchoService : IEcho, IRemoteEcho
    {
        /// <summary>
        /// Appending "!" tells a real reply from an echoed request: "ahoj" comes back as "ahoj!".
        /// </summary>
        public string Echo(string text) => text + "!";
    }

    public class InterceptorRoundTripTests
    {
        /// <summary>
        /// Records every message as it crosses the wire (placed below the inspector under test).
        /// </summary>
        class Recorder : IChannelMessageInspector
        {
            /// <summary>
            /// Filled in crossing order; on the service side it gets the request and then the
            /// reply, hence the count of 2 in the tests.
            /// </summary>
            public readonly List<string> Messages = new List<string>();
            public void OnSend(ref Message message) => Record(ref message);
            public void OnReceive(ref Message message) => Record(ref message);
            /// <summary>
            /// Returning the same instance makes every channel record into the one list the test
            /// holds.
            /// </summary>
            public IChannelMessageInspector Clone() => this;

            void Record(ref Message message)
            {
                // A Message can be read only once, so it is buffered, a copy is turned into text,
                // and the ref parameter is replaced by a fresh copy for the next layer;
                // int.MaxValue lifts the buffer size limit.
                var buffer = message.CreateBufferedCopy(int.MaxValue);
                Messages.Add(buffer.CreateMessage().ToString());
                message = buffer.CreateMessage();
            }
        }

        class TagReader : ServerMessageInterceptor
        {
            /// <summary>
            /// Static because the tests create the reader inline in a binding and keep no reference
            /// to it; the value persists between tests, so ClientTag_IsReadByServerInterceptor
            /// resets it first.
            /// </summary>
            public static WsHeaderTag Read;
            public override IChannelMessageInspector Clone() => this;

            protected override bool CanProcessMessage(ref Message message, bool onSend)
            {
                // Only incoming messages update Read; the base decision is returned unchanged, so
                // recording does not alter processing.
                if (!onSend)
                    Read = IncomingMessageHeaderTag;
                return base.CanProcessMessage(ref message, onSend);
            }
        }

        /// <summary>
        /// Stands in for a transport offering IDuplexChannel, which no Mono transport does: it
        /// hands out TCP session channels as plain duplex channels.
        /// </summary>
        class DuplexOverTcp : BindingElement
        {
            public override BindingElement Clone() => this;
            public override T GetProperty<T>(BindingContext context) => context.GetInnerProperty<T>();
            /// <summary>
            /// Offers only IDuplexChannel, the shape the plain TCP stack cannot build (asserted in
            /// DuplexShapes_BuildInspectingChannels).
            /// </summary>
            public override bool CanBuildChannelFactory<TChannel>(BindingContext context) => typeof(TChannel) == typeof(IDuplexChannel);
            /// <summary>
            /// Asks the inner elements for a duplex session factory and wraps it, so the layers
            /// above see a factory of plain duplex channels.
            /// </summary>
            public override IChannelFactory<TChannel> BuildChannelFactory<TChannel>(BindingContext context) => (IChannelFactory<TChannel>)new Factory(context.BuildInnerChannelFactory<IDuplexSessionChannel>());

            class Factory : ChannelFactoryBase<IDuplexChannel>
            {
                readonly IChannelFactory<IDuplexSessionChannel> _inner;
                public Factory(IChannelFactory<IDuplexSessionChannel> inner) { _inner = inner; }
                /// <summary>
                /// IDuplexSessionChannel derives from IDuplexChannel, so the session channel is
                /// returned as it is.
                /// </summary>
                protected override IDuplexChannel OnCreateChannel(EndpointAddress address, Uri via) => _inner.CreateChannel(address, via);
                protected override void OnOpen(TimeSpan timeout) => _inner.Open(timeout);
                /// <summary>
                /// Only synchronous opening is supported; the tests open factories with Open.
                /// </summary>
                protected override IAsyncResult OnBeginOpen(TimeSpan timeout, AsyncCallback callback, object state) => throw new NotSupportedException();
                protected override void OnEndOpen(IAsyncResult result) => throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Text encoding over HTTP by default, binary encoding over TCP when tcp is true.
        /// </summary>
        static CustomBinding Plain(bool tcp = false) => tcp
            ? new CustomBinding(new BinaryMessageEncodingBindingElement(), new TcpTransportBindingElement())
            : new CustomBinding(new TextMessageEncodingBindingElement(), new HttpTransportBindingElement());

        /// <summary>
        /// The first inspector ends up on top of the channel stack.
        /// </summary>
        static CustomBinding With(bool tcp, params IChannelMessageInspector[] inspectors)
        {
            var binding = Plain(tcp);
            // Walking backwards while inserting at index 0 keeps argument order: With(false, a, b)
            // gives [a, b, text encoder, HTTP transport], so the last inspector sits nearest the
            // transport.
            for (var i = inspectors.Length - 1; i >= 0; i--)
                binding.Elements.Insert(0, new InspectingBindingElement(inspectors[i]));
            return binding;
        }

        static int FreePort()
        {
            // Port 0 lets the OS pick a free port; the listener is stopped so the host can bind
            // it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Hosts EchoService on a free localhost port behind TContract and calls it once as IEcho.
        /// </summary>
        static string Call<TContract>(Binding client, Binding service)
        {
            var address = $"{service.Scheme}://localhost:{FreePort()}/echo";
            var host = new ServiceHost(new EchoService());
            // TContract chooses the contract the host exposes, while the client always calls
            // through IEcho.
            host.AddServiceEndpoint(typeof(TContract), service, address);
            host.Open();
            var factory = new ChannelFactory<IEcho>(client, address);
            try
            {
                return factory.CreateChannel().Echo("ahoj");
            }
            finally
            {
                factory.Abort();
                // Aborting Mono's TCP listener can end the process from its accept callback.
                host.Close();
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Encryption_CallIsEncryptedOnTheWireAndReadOnBothSides(bool required)
        {
            var wire = new Recorder();
            var encryption = new EncryptionInterceptor<AesManaged>(KeySize.Bits256, CipherMode.CBC, required);

            // The Recorder sits below encryption on the service side, so it sees the request
            // before decryption and the reply after encryption; neither may contain "ahoj", which
            // also covers "ahoj!".
            Assert.Equal("ahoj!", Call<IEcho>(With(false, encryption), With(false, encryption, wire)));
            Assert.Equal(2, wire.Messages.Count);
            Assert.All(wire.Messages, m => Assert.Contains("CipherData", m));
            Assert.All(wire.Messages, m => Assert.DoesNotContain("ahoj", m));
        }

        [Fact]
        public void Encryption_PlainClientIsRefusedWhenRequired()
        {
            var encryption = new EncryptionInterceptor<AesManaged>(KeySize.Bits256, CipherMode.CBC, true);

            // Without an encryption interceptor on the client, the required setting on the service
            // turns the call into a fault with this code.
            var fault = Assert.Throws<FaultException>(() => Call<IEcho>(Plain(), With(false, encryption)));
            Assert.Equal("EncryptedMessageRequired", fault.Code.Name);
        }

        /// <summary>
        /// Over HTTP the channels are request/reply, over TCP duplex session on both sides.
        /// </summary>
        [Theory]
        [InlineData(CompressionMode.GZip, false)]
        [InlineData(CompressionMode.Deflate, true)]
        public void Compression_CallIsCompressedOnTheWireAndReadOnBothSides(CompressionMode mode, bool tcp)
        {
            var wire = new Recorder();
            var compression = new CompressionInterceptor(CompressionLevel.Normal, mode);

            // Same layering as the encryption test: the Recorder sees the compressed request and
            // the compressed reply.
            Assert.Equal("ahoj!", Call<IEcho>(With(tcp, compression), With(tcp, compression, wire)));
            Assert.Equal(2, wire.Messages.Count);
            Assert.All(wire.Messages, m => Assert.Contains("Compressed", m));
            Assert.All(wire.Messages, m => Assert.DoesNotContain("ahoj", m));
        }

        [Fact]
        public void ClientTag_IsReadByServerInterceptor()
        {
            // Resetting to Nedefinovany ensures a tag left by an earlier test cannot make the
            // assertion pass.
            TagReader.Read = WsHeaderTag.Nedefinovany;

            Call<IEcho>(Plain().AddMessageInterceptor(new ClientMessageInterceptor(WsHeaderTag.BezKonverzeNamespace)), Plain().AddMessageInterceptor(new TagReader()));

            Assert.Equal(WsHeaderTag.BezKonverzeNamespace, TagReader.Read);
        }

        [Fact]
        public void NamespaceSwitch_ClientTalksToServiceInOtherNamespace()
        {
            // Neither binding has a Recorder; success shows the rewritten request reached the
            // urn:remote contract and the reply was read back.
            var client = Plain().AddMessageInterceptor(new NamespaceSwitchMessageInterceptor("urn:local", "urn:remote"));

            Assert.Equal("ahoj!", Call<IRemoteEcho>(client, Plain()));
        }

        /// <summary>
        /// A SOAP 1.1 reply carries no action.
        /// </summary>
        [Fact]
        public void DebugLog_ClientReadsAReplyWithoutAction()
        {
            // The l4n extern alias selects the log4net assembly this logger comes from.
            var log = l4n::log4net.LogManager.GetLogger(typeof(InterceptorRoundTripTests));
            // BasicHttpBinding on both sides, with the logger passed as the interceptor's third
            // argument.
            var client = new BasicHttpBinding().AddMessageInterceptor(new NamespaceSwitchMessageInterceptor("urn:local", "urn:remote", log));

            Assert.Equal("ahoj!", Call<IRemoteEcho>(client, new BasicHttpBinding()));
        }

        [Fact]
        public void DuplexShapes_BuildInspectingChannels()
        {
            // The listener only holds a loopback port for the address; Create builds channels
            // without opening them, so no connection is made.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var address = new EndpointAddress($"net.tcp://localhost:{((IPEndPoint)listener.LocalEndpoint).Port}/echo");
            var session = With(true, new CompressionInterceptor(CompressionLevel.Normal, CompressionMode.GZip));
            // Splices DuplexOverTcp between the inspecting element and the binary encoder and TCP
            // transport, so the inspecting element is asked for IDuplexChannel.
            var duplex = new CustomBinding(session.Elements[0], new DuplexOverTcp(), session.Elements[1], session.Elements[2]);
            try
            {
                Assert.True(session.CanBuildChannelListener<IDuplexSessionChannel>());
                // The plain TCP stack offers only session channels, which is why DuplexOverTcp is
                // needed for the second shape.
                Assert.False(session.CanBuildChannelFactory<IDuplexChannel>());
                Assert.IsType<InspectingDuplexSessionChannel>(Create<IDuplexSessionChannel>(session, address));
                Assert.IsType<InspectingDuplexChannel>(Create<IDuplexChannel>(duplex, address));
            }
            finally
            {
                listener.Stop();
            }
        }

        /// <summary>
        /// Checks the binding can build TChannel and opens the factory, because a channel factory
        /// must be open before CreateChannel.
        /// </summary>
        static TChannel Create<TChannel>(Binding binding, EndpointAddress address)
        {
            Assert.True(binding.CanBuildChannelFactory<TChannel>());
            var factory = binding.BuildChannelFactory<TChannel>();
            factory.Open();
            return factory.CreateChannel(address);
        }
    }
}
