/*
 * Drives interceptors directly on hand-built SOAP 1.1 messages, without channels or hosts. Create
 * builds a message whose body is one empty Echo element in the given namespace, optionally with a
 * Tag header, and BodyNamespace reads that element's namespace back after an interceptor has run.
 * TagReader pushes a message through OnReceive and returns the parsed tag, and IgnoringSwitch is a
 * namespace switch from urn:local to urn:remote with one ignored action registered. XmlChanger is
 * tested on a plain XElement tree.
 */
using System.IO;
using System.ServiceModel.Channels;
using System.Xml;
using System.Xml.Linq;
using Pririnia.WSUtils;
using WSCompression;
using Xunit;

namespace Installer.Tests
{
    public class MessageInterceptorTests
    {
        class TagReader : ServerMessageInterceptor
        {
            public WsHeaderTag Read(Message message)
            {
                OnReceive(ref message);
                return IncomingMessageHeaderTag;
            }

            public override IChannelMessageInspector Clone() => this;
        }

        class IgnoringSwitch : NamespaceSwitchMessageInterceptor
        {
            public IgnoringSwitch(string action, bool? ignoreAlways) : base("urn:local", "urn:remote")
            {
                // Each entry pairs an action with ignoreAlways; the test rows give each value's
                // effect.
                IgnoredActions.Add((action, ignoreAlways));
            }
        }

        static Message Create(string ns, string tag = null)
        {
            var message = Message.CreateMessage(MessageVersion.Soap11, "urn:x/IEcho/Echo", XmlReader.Create(new StringReader($"<Echo xmlns=\"{ns}\"/>")));
            if (tag != null)
                message.Headers.Add(MessageHeader.CreateHeader("Tag", "", tag));
            return message;
        }

        static string BodyNamespace(Message message)
        {
            // Reading the body consumes the message, so each message is checked only once.
            var reader = message.GetReaderAtBodyContents();
            reader.MoveToContent();
            return reader.NamespaceURI;
        }

        [Theory]
        [InlineData("1", WsHeaderTag.BezKonverzeNamespace)]
        [InlineData("BezKonverzeNamespace", WsHeaderTag.BezKonverzeNamespace)]
        [InlineData(null, WsHeaderTag.Nedefinovany)]
        [InlineData("nesmysl", WsHeaderTag.Nedefinovany)]
        public void ServerInterceptor_ReadsTag_MissingOrBadIsNedefinovany(string tag, WsHeaderTag expected)
        {
            var reader = new TagReader();
            // A message tagged "1" is read first, so the Nedefinovany rows also show that an
            // earlier tag is not carried over to the next message.
            reader.Read(Create("urn:a", "1"));

            Assert.Equal(expected, reader.Read(Create("urn:a", tag)));
        }

        /// <summary>
        /// Rows: null skips both directions, true skips only OnSend, false skips only OnReceive; a
        /// skipped body keeps its namespace, a processed one is switched.
        /// </summary>
        [Theory]
        [InlineData(null, true, true)]
        [InlineData(true, true, false)]
        [InlineData(false, false, true)]
        public void IgnoredActions_SkipBodyBySendOrReceive(bool? ignoreAlways, bool sendSkipped, bool receiveSkipped)
        {
            var interceptor = new IgnoringSwitch("echo", ignoreAlways);
            var sent = Create("urn:local");
            var received = Create("urn:remote");

            interceptor.OnSend(ref sent);
            interceptor.OnReceive(ref received);

            Assert.Equal(sendSkipped ? "urn:local" : "urn:remote", BodyNamespace(sent));
            Assert.Equal(receiveSkipped ? "urn:remote" : "urn:local", BodyNamespace(received));
        }

        [Fact]
        public void IgnoredActions_MessageWithoutActionIsProcessed()
        {
            // A null action cannot match the ignored entry, so the body is still switched from
            // urn:remote to urn:local.
            var received = Message.CreateMessage(MessageVersion.Soap11, null, XmlReader.Create(new StringReader("<Echo xmlns=\"urn:remote\"/>")));

            new IgnoringSwitch("echo", null).OnReceive(ref received);

            Assert.Equal("urn:local", BodyNamespace(received));
        }

        [Fact]
        public void XmlChanger_ReplacesNamespaceBothWays()
        {
            const string local = "<a:Root xmlns:a=\"urn:local\"><a:Child /><Other xmlns=\"urn:local/sub\"><Leaf /></Other></a:Root>";
            var root = XElement.Parse(local);

            XmlChanger.ReplaceNamespace(root, "urn:local", "urn:remote");
            // String Replace also turns "urn:local/sub" into "urn:remote/sub", so the expected
            // output rewrites namespaces that merely begin with the old one, while Leaf keeps
            // inheriting its parent's default namespace.
            Assert.Equal(local.Replace("urn:local", "urn:remote"), root.ToString(SaveOptions.DisableFormatting));

            XmlChanger.ReplaceNamespace(root, "urn:remote", "urn:local");
            // Switching back restores the exact original text.
            Assert.Equal(local, root.ToString(SaveOptions.DisableFormatting));
        }
    }
}
