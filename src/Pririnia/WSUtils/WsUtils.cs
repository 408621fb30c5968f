/*
 * Rewrites WCF SOAP messages as they pass through a channel and carries a "Tag" header between
 * client and server. Extensions.AddMessageInterceptor wraps a binding so that a MessageInterceptor
 * sees each message. Its OnSend and OnReceive run a subclass hook, then CanProcessMessage, then
 * ProcessMessage, which loads the body into an XDocument, lets ProcessMessageContent swap
 * namespaces through XmlChanger, and rebuilds the message with the original headers and
 * properties. ClientMessageInterceptor adds the tag header on send and never rewrites the body.
 * ServerMessageInterceptor parses the incoming tag into a thread-static field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Xml.Linq;
using log4net;
using WSCompression;

namespace Pririnia.WSUtils
{
    public class CustomOutgoingMessageHeaderTagEventArgs : EventArgs
    {
        public CustomOutgoingMessageHeaderTagEventArgs()
        {
        }
    }

    public static class Extensions
    {
        public static CustomBinding AddMessageInterceptor(this Binding binding, MessageInterceptor messageInterceptor)
        {
            BindingElementCollection bindingElementCollection = binding.CreateBindingElements();
            // Index 0 puts the inspecting element ahead of every element the binding already had;
            // WCF needs the transport element to stay last, which appending would break.
            bindingElementCollection.Insert(0, MessageInterceptor.GetBindingElement(messageInterceptor));
            return new CustomBinding(bindingElementCollection);
        }
    }

    public class NamespaceSwitchMessageInterceptor : MessageInterceptor
    {
        public NamespaceSwitchMessageInterceptor(string localNamespace, string remoteNamespace, ILog debugLog = null) :
            this(new List<(string localNamespace, string remoteNamespace)>
            {
                (localNamespace, remoteNamespace)
            }, debugLog)
        {
        }
        
        public NamespaceSwitchMessageInterceptor(IList<(string localNamespace, string remoteNamespace)> namespaces, ILog debugLog = null) : base(debugLog)
        {
            // The list is kept by reference, so entries the caller adds to it later are also
            // applied.
            Namespaces = namespaces;
        }

        protected NamespaceSwitchMessageInterceptor(NamespaceSwitchMessageInterceptor other) : base(other)
        {
            // Repeats the assignment that the base copy constructor already made, so the clone
            // shares the same list object as the original.
            Namespaces = other.Namespaces;
        }

        public override IChannelMessageInspector Clone()
        {
            return new NamespaceSwitchMessageInterceptor(this);
        }
    }

    public abstract class ServerMessageInterceptor : MessageInterceptor
    {
        /// <summary>
        /// ThreadStatic gives each thread its own copy, so a value stored on receive is seen only
        /// by code later running on that same thread; on a thread that has received nothing, it
        /// holds the enum's default value.
        /// </summary>
        [ThreadStatic]
        protected static WsHeaderTag IncomingMessageHeaderTag;

        protected ServerMessageInterceptor(ILog debugLog = null) : base(debugLog)
        {
        }

        protected ServerMessageInterceptor(ServerMessageInterceptor other) : base(other)
        {
        }

        protected sealed override void OnSendInternal(ref Message message)
        {
            base.OnSendInternal(ref message);
            // The value logged is whatever the most recent receive on the current thread stored.
            DebugLog?.Debug($"IncomingMessageHeaderTag: \"{IncomingMessageHeaderTag}\"");
        }

        protected sealed override void OnReciveInternal(ref Message message)
        {
            base.OnReciveInternal(ref message);
            // The header is looked up by the name "Tag" with an empty namespace, matching what
            // ClientMessageInterceptor.AddTagToMessage writes.
            var index = message.Headers.FindHeader("Tag", "");
            // Enum.TryParse accepts both member names and numbers: "2" parses even if no member
            // has the value 2, while a missing header or text such as "abc" falls back to
            // Nedefinovany.
            if (index == -1 || !Enum.TryParse(message.Headers.GetHeader<string>(index), out WsHeaderTag value))
                value = WsHeaderTag.Nedefinovany;
            IncomingMessageHeaderTag = value;
            DebugLog?.Debug($"IncomingMessageHeaderTag: \"{IncomingMessageHeaderTag}\"");
        }
    }

    public class ClientMessageInterceptor : MessageInterceptor
    {
        public event EventHandler<CustomOutgoingMessageHeaderTagEventArgs> CustomOutgoingMessageHeaderTag;

        protected virtual void OnCustomOutgoingMessageHeaderTag(CustomOutgoingMessageHeaderTagEventArgs e)
        {
            CustomOutgoingMessageHeaderTag?.Invoke(this, e);
        }

        /// <summary>
        /// This is null when the object is built through the protected constructor, and
        /// AddTagToMessage then adds no header.
        /// </summary>
        protected WsHeaderTag? OutgoingMessageHeaderTag { get; }

        public ClientMessageInterceptor(WsHeaderTag outgoingMessageHeaderTag, ILog debugLog = null) : this(debugLog)
        {
            OutgoingMessageHeaderTag = outgoingMessageHeaderTag;
        }

        protected ClientMessageInterceptor(ILog debugLog = null) : base(debugLog)
        {
        }

        protected ClientMessageInterceptor(ClientMessageInterceptor other) : base(other)
        {
            OutgoingMessageHeaderTag = other.OutgoingMessageHeaderTag;
        }

        public override IChannelMessageInspector Clone()
        {
            return new ClientMessageInterceptor(this);
        }

        protected sealed override void OnSendInternal(ref Message message)
        {
            base.OnSendInternal(ref message);
            // This runs inside OnSend before CanProcessMessage, so the header is added even though
            // the body is never processed.
            AddTagToMessage(ref message, OutgoingMessageHeaderTag);
        }

        protected sealed override void OnReciveInternal(ref Message message)
        {
            base.OnReciveInternal(ref message);
        }

        protected override bool CanProcessMessage(ref Message message, bool onSend)
        {
            // Returning false skips ProcessMessage in both directions unless a subclass overrides
            // this again, so the body is not rewritten and IgnoredActions is never consulted.
            return false;
        }

        protected virtual void AddTagToMessage(ref Message message, WsHeaderTag? tag)
        {
            if (!tag.HasValue) return;

            DebugLog?.Debug($"OutgoingMessageHeaderTag: {tag.Value}");
            // The tag is written as its integer value, for example "3" for a member valued 3; the
            // server's Enum.TryParse reads it back in that form.
            message.Headers.Add(MessageHeader.CreateHeader("Tag", "", ((int)tag.Value).ToString()));
        }
    }

    public abstract class MessageInterceptor : IChannelMessageInspector
    {
        public abstract IChannelMessageInspector Clone();

        #region Static

        public static InspectingBindingElement GetBindingElement(MessageInterceptor messageInterceptor)
        {
            return new InspectingBindingElement(messageInterceptor);
        }

        #endregion

        protected ILog DebugLog { get; }

        /// <summary>
        /// Each pair is applied in list order: on send, the local namespace becomes the remote one,
        /// and on receive the reverse, so a later pair sees the result of earlier ones.
        /// </summary>
        protected IList<(string localNamespace, string remoteNamespace)> Namespaces = new List<(string localNamespace, string remoteNamespace)>();

        /// <summary>
        /// The flag works per direction as SkipAction decodes it: null skips in both directions,
        /// true skips only on send, and false skips only on receive.
        /// </summary>
        protected IList<(string action, bool? ignoreAlways)> IgnoredActions = new List<(string, bool?)>();

        /// <summary>
        /// The same matching rule decides which actions have their body XML replaced by "Ignored
        /// action." in the debug log.
        /// </summary>
        protected IList<(string action, bool? ignoreAlways)> SkipDebugLogActions = new List<(string, bool?)>();

        protected MessageInterceptor(ILog debugLog = null)
        {
            DebugLog = debugLog;
        }

        protected MessageInterceptor(MessageInterceptor other)
        {
            DebugLog = other.DebugLog;
            // These lines copy references, not lists, so adding an entry through any clone affects
            // the original and every other clone.
            Namespaces = other.Namespaces;
            SkipDebugLogActions = other.SkipDebugLogActions;
            IgnoredActions = other.IgnoredActions;
        }

        public void OnSend(ref Message message)
        {
            // Only the part of the action after the last slash is logged; for example,
            // "a/b/GetItem" is logged as "GetItem".
            DebugLog?.Debug("OnSend (action: " + message.Headers.Action.Split('/').Last() + ")");
            // The subclass hook runs before the skip check, so it still sees actions that
            // IgnoredActions filters out.
            OnSendInternal(ref message);
            if (!CanProcessMessage(ref message, true)) return;
            ProcessMessage(ref message, true);
        }

        public void OnReceive(ref Message message)
        {
            DebugLog?.Debug("OnReceive (action: " + message.Headers.Action?.Split('/').Last() + ")");
            OnReciveInternal(ref message);
            if (!CanProcessMessage(ref message, false)) return;
            ProcessMessage(ref message, false);
        }

        protected virtual void OnSendInternal(ref Message message)
        {
        }

        protected virtual void OnReciveInternal(ref Message message)
        {
        }

        protected virtual bool CanProcessMessage(ref Message message, bool onSend)
        {
            var ignoreAction = SkipAction(message.Headers.Action, onSend, IgnoredActions);
            if (ignoreAction)
                DebugLog?.Debug("Ignored action.");

            return !ignoreAction;
        }

        protected virtual void ProcessMessage(ref Message message, bool onSend)
        {
            // A message body can be read only once. After this the original cannot be reused, so a
            // new message replaces it below.
            // Mono hands the body reader of a message it created before its first node.
            var reader = message.GetReaderAtBodyContents();
            // ReadOuterXml reads only the current element, the first element of the SOAP body,
            // into the document.
            reader.MoveToContent();
            var xml = XDocument.Parse(reader.ReadOuterXml());
            var skipLogAction = SkipAction(message.Headers.Action, onSend, SkipDebugLogActions);
            DebugLog?.Debug($"Data original:\n{(skipLogAction ? "Ignored action." : xml.ToString())}");

            ProcessMessageContent(ref xml, onSend);

            DebugLog?.Debug($"Data new:\n{(skipLogAction ? "Ignored action." : xml.ToString())}");

            // CreateMessage reads the original's version, headers and properties, so it must run
            // before Close.
            var newMessage = CreateMessage(message, xml);

            message.Close();
            // Because the parameter is passed by ref, the caller continues with the rebuilt
            // message.
            message = newMessage;
        }

        protected virtual void ProcessMessageContent(ref XDocument xml, bool onSend)
        {
            foreach (var (localNamespace, remoteNamespace) in Namespaces)
            {
                var oldNamespaceValue = onSend ? localNamespace : remoteNamespace;
                var newNamespaceValue = onSend ? remoteNamespace : localNamespace;
                XmlChanger.ReplaceNamespace(xml.Root, oldNamespaceValue, newNamespaceValue, DebugLog);
            }
        }

        protected Message CreateMessage(Message originalMessage, XDocument xml)
        {
            var xmlReader = xml.CreateReader();
            // The action is passed as null because CopyHeadersFrom on the next line copies every
            // header, including Action, from the original.
            var newMessage = Message.CreateMessage(originalMessage.Version, null, xmlReader);

            newMessage.Headers.CopyHeadersFrom(originalMessage);
            newMessage.Properties.CopyProperties(originalMessage.Properties);

            return newMessage;
        }

        private bool SkipAction(string action, bool onSend, IList<(string action, bool? ignoreAlways)> skipActions)
        {
            foreach (var (skipAction, skip) in skipActions)
            {
                // This is a case-insensitive substring test: the entry "get" matches both
                // "GetItem" and "ForgetAll". A null action matches nothing, and only the first
                // matching entry decides the result.
                if ((action?.IndexOf(skipAction, StringComparison.OrdinalIgnoreCase) ?? -1) < 0)
                    continue;

                if (!skip.HasValue) return true;

                if (!skip.Value) return !onSend;

                return onSend;
            }

            return false;
        }
    }

    public static class XmlChanger
    {
        public static void ReplaceNamespace(XElement element, string oldNamespaceValue, string newNamespaceValue, ILog debugLog = null)
        {
            // A document with no root element is left untouched.
            if (element == null) return;
            FixNamespace(element, oldNamespaceValue, newNamespaceValue, debugLog);
            // The root's own name and declarations are fixed first; then every descendant that
            // declares its own namespace is handled the same way.
            FixDescendantsNamespace(element, oldNamespaceValue, newNamespaceValue, debugLog);
        }

        public static string ReplaceAttributeValue(XAttribute attribute, string oldValue, string newValue, ILog debugLog = null)
        {
            // string.Replace changes every occurrence of the text: with "v1" replaced by "v2",
            // "urn:a:v1" becomes "urn:a:v2".
            var newAttributeValue = attribute.Value.Replace(oldValue, newValue);
            debugLog?.Debug($"Attribute: \"{attribute.Name.LocalName}\" (Element: \"{attribute.Parent?.Name.LocalName ?? "null"}\"): \"{attribute.Value}\" -> \"{newAttributeValue}\"");
            attribute.SetValue(newAttributeValue);
            return attribute.Value;
        }

        private static void FixNamespace(XElement element, string oldNamespaceValue, string newNamespaceValue, ILog debugLog = null)
        {
            FixNameNamespace(element, oldNamespaceValue, newNamespaceValue, debugLog);
            FixNamespaceAttributesAndDescendantsNames(element, oldNamespaceValue, newNamespaceValue, debugLog);
        }

        private static void FixDescendantsNamespace(XElement element, string oldNamespaceValue, string newNamespaceValue, ILog debugLog)
        {
            // Only descendants that carry an xmlns declaration are visited here; elements that
            // just use an ancestor's namespace are renamed by that ancestor's
            // FixNamespaceAttributesAndDescendantsNames.
            foreach (var descendant in element.Descendants().Where(x => x.HasAttributes && x.Attributes().Any(y => y.IsNamespaceDeclaration)))
                FixNamespace(descendant, oldNamespaceValue, newNamespaceValue, debugLog);
        }

        private static void FixNameNamespace(XElement element, string oldNamespaceValue, string newNamespaceValue, ILog debugLog)
        {
            // The match is a substring test, not equality, so any namespace containing the old
            // text is rewritten.
            if (!element.Name.Namespace.NamespaceName.Contains(oldNamespaceValue)) return;

            var newElementNameNamespaceValue = element.Name.Namespace.NamespaceName.Replace(oldNamespaceValue, newNamespaceValue);
            debugLog?.Debug($"Element: \"{element.Name.LocalName}\": \"{element.Name.Namespace.NamespaceName}\" -> \"{newElementNameNamespaceValue}\"");
            var newElementNameNamespace = XNamespace.Get(newElementNameNamespaceValue);
            element.Name = newElementNameNamespace.GetName(element.Name.LocalName);
        }

        private static void FixNamespaceAttributesAndDescendantsNames(XElement element, string oldNamespaceValue, string newNamespaceValue, ILog debugLog)
        {
            foreach (var attribute in element.Attributes().Where(x => x.IsNamespaceDeclaration))
            {
                var oldValue = attribute.Value;
                if (!oldValue.Contains(oldNamespaceValue)) continue;

                var newNamespace = XNamespace.Get(ReplaceAttributeValue(attribute, oldNamespaceValue, newNamespaceValue, debugLog));
                // Unlike the substring tests elsewhere, this compares the whole namespace with the
                // declaration's previous value. For example, after xmlns:p="urn:a:v1" becomes
                // "urn:a:v2", every p:Item below it becomes {urn:a:v2}Item, while the element
                // itself was already handled by FixNameNamespace.
                var sameNamespaceDescendants = element.Descendants().Where(x => x.Name.NamespaceName == oldValue).ToList();
                foreach (var descendant in sameNamespaceDescendants)
                    descendant.Name = newNamespace.GetName(descendant.Name.LocalName);
            }
        }
    }
}
