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

    [ServiceContract(Namespace = "urn:remote", Name = "IEcho")]
    public interface IRemoteEcho
    {
        [OperationContract(Action = "Echo", ReplyAction = "EchoReply")]
        string Echo(string text);
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class EchoService : IEcho, IRemoteEcho
    {
        public string Echo(string text) => text + "!";
    }

    public class InterceptorRoundTripTests
    {
        /// <summary>
        /// Records every message as it crosses the wire (placed below the inspector under test).
        /// </summary>
        class Recorder : IChannelMessageInspector
        {
            public readonly List<string> Messages = new List<string>();
            public void OnSend(ref Message message) => Record(ref message);
            public void OnReceive(ref Message message) => Record(ref message);
            public IChannelMessageInspector Clone() => this;

            void Record(ref Message message)
            {
                var buffer = message.CreateBufferedCopy(int.MaxValue);
                Messages.Add(buffer.CreateMessage().ToString());
                message = buffer.CreateMessage();
            }
        }

        class TagReader : ServerMessageInterceptor
        {
            public static WsHeaderTag Read;
            public TagReader() { }
            TagReader(TagReader other) : base(other) { }
            public override IChannelMessageInspector Clone() => new TagReader(this);

            protected override bool CanProcessMessage(ref Message message, bool onSend)
            {
                if (!onSend)
                    Read = IncomingMessageHeaderTag;
                return base.CanProcessMessage(ref message, onSend);
            }
        }

        static Binding Plain() => new CustomBinding(new TextMessageEncodingBindingElement(), new HttpTransportBindingElement());

        static Binding With(params IChannelMessageInspector[] inspectors)
        {
            var binding = new CustomBinding(Plain());
            foreach (var inspector in inspectors)
                binding.Elements.Insert(0, new InspectingBindingElement(inspector));
            return binding;
        }

        /// <summary>
        /// Hosts EchoService on a free localhost port and calls it once through the given contract.
        /// </summary>
        static string Call<TContract>(Binding client, Binding service, string text = "ahoj")
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var address = $"http://localhost:{((IPEndPoint)listener.LocalEndpoint).Port}/echo";
            listener.Stop();

            var host = new ServiceHost(new EchoService());
            host.AddServiceEndpoint(typeof(TContract), service, address);
            host.Open();
            var factory = new ChannelFactory<IEcho>(client, address);
            try
            {
                return factory.CreateChannel().Echo(text);
            }
            finally
            {
                factory.Abort();
                host.Abort();
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Encryption_CallIsEncryptedOnTheWireAndReadOnBothSides(bool required)
        {
            var wire = new Recorder();
            var encryption = new EncryptionInterceptor<AesManaged>(KeySize.Bits256, CipherMode.CBC, required);

            Assert.Equal("ahoj!", Call<IEcho>(With(encryption), With(wire, encryption)));
            Assert.All(wire.Messages, m => Assert.Contains("CipherData", m));
            Assert.All(wire.Messages, m => Assert.DoesNotContain("ahoj", m));
        }

        [Fact]
        public void Encryption_PlainClientIsRefusedWhenRequired()
        {
            var encryption = new EncryptionInterceptor<AesManaged>(KeySize.Bits256, CipherMode.CBC, true);

            var fault = Assert.Throws<FaultException>(() => Call<IEcho>(Plain(), With(encryption)));
            Assert.Equal("EncryptedMessageRequired", fault.Code.Name);
        }

        [Theory]
        [InlineData(CompressionMode.GZip)]
        [InlineData(CompressionMode.Deflate)]
        public void Compression_CallIsCompressedOnTheWireAndReadOnBothSides(CompressionMode mode)
        {
            var wire = new Recorder();
            var compression = new CompressionInterceptor(CompressionLevel.Normal, mode);

            Assert.Equal("ahoj!", Call<IEcho>(With(compression), With(wire, compression)));
            Assert.Equal(2, wire.Messages.Count);
            Assert.All(wire.Messages, m => Assert.Contains("Compressed", m));
            Assert.All(wire.Messages, m => Assert.DoesNotContain("ahoj", m));
        }

        [Fact]
        public void ClientTag_IsReadByServerInterceptor()
        {
            TagReader.Read = WsHeaderTag.Nedefinovany;

            Call<IEcho>(Plain().AddMessageInterceptor(new ClientMessageInterceptor(WsHeaderTag.BezKonverzeNamespace)), Plain().AddMessageInterceptor(new TagReader()));

            Assert.Equal(WsHeaderTag.BezKonverzeNamespace, TagReader.Read);
        }

        [Fact]
        public void NamespaceSwitch_ClientTalksToServiceInOtherNamespace()
        {
            var client = Plain().AddMessageInterceptor(new NamespaceSwitchMessageInterceptor("urn:local", "urn:remote"));

            Assert.Equal("ahoj!", Call<IRemoteEcho>(client, Plain()));
            Assert.Throws<FaultException>(() => Call<IRemoteEcho>(Plain(), Plain()));
        }

        [Fact]
        public void DuplexShapes_BuildInspectingChannels()
        {
            var binding = new CustomBinding(new InspectingBindingElement(new CompressionInterceptor(CompressionLevel.Normal, CompressionMode.GZip)),
                new BinaryMessageEncodingBindingElement(), new TcpTransportBindingElement());

            Assert.True(binding.CanBuildChannelListener<IDuplexSessionChannel>());
            Assert.False(binding.CanBuildChannelFactory<IRequestChannel>());
            var factory = binding.BuildChannelFactory<IDuplexSessionChannel>();
            factory.Open();
            Assert.IsType<InspectingDuplexSessionChannel>(factory.CreateChannel(new EndpointAddress("net.tcp://localhost:1/echo")));
            factory.Abort();
        }
    }
}
