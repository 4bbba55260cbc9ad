// Stand-in for jabber-net's protocol types (jabber.JID, jabber.protocol.client.Message/MessageType/PresenceType; jabber-net is not served).
using System;
using System.Xml;

namespace jabber
{
    /// <summary>A Jabber ID: user@server/resource.</summary>
    public class JID
    {
        readonly string jid;

        public JID(string jid)
        {
            this.jid = jid ?? string.Empty;
        }

        /// <summary>The JID without its resource.</summary>
        public string Bare
        {
            get { int i = jid.IndexOf('/'); return i < 0 ? jid : jid.Substring(0, i); }
        }

        public static implicit operator JID(string jid) => new JID(jid);
        public static implicit operator string(JID jid) => jid?.jid;
        public override string ToString() => jid;
    }
}

namespace jabber.protocol.client
{
    public enum MessageType { normal, error, chat, groupchat, headline }

    public enum PresenceType { available, unavailable, subscribe, subscribed, unsubscribe, unsubscribed, probe, error }

    /// <summary>A &lt;message/&gt; stanza.</summary>
    public class Message : XmlElement
    {
        const string ClientNs = "jabber:client";
        const string XhtmlImNs = "http://jabber.org/protocol/xhtml-im";
        const string XhtmlNs = "http://www.w3.org/1999/xhtml";

        public Message(XmlDocument doc) : base(string.Empty, "message", ClientNs, doc)
        {
        }

        public MessageType Type
        {
            get { var t = GetAttribute("type"); return string.IsNullOrEmpty(t) ? MessageType.normal : (MessageType)Enum.Parse(typeof(MessageType), t); }
            set { SetAttribute("type", value.ToString()); }
        }

        public JID To { get { return GetAttribute("to"); } set { SetAttribute("to", value); } }
        public JID From { get { return GetAttribute("from"); } set { SetAttribute("from", value); } }
        public string Thread { get { return Child("thread"); } set { SetChild("thread", value); } }
        public string Subject { get { return Child("subject"); } set { SetChild("subject", value); } }
        public string Body { get { return Child("body"); } set { SetChild("body", value); } }

        /// <summary>The XHTML-IM body (inner markup).</summary>
        public string Html
        {
            get { var body = this["html", XhtmlImNs]?["body", XhtmlNs]; return body?.InnerXml ?? string.Empty; }
            set
            {
                var old = this["html", XhtmlImNs];
                if (old != null) RemoveChild(old);
                var html = OwnerDocument.CreateElement("html", XhtmlImNs);
                var body = OwnerDocument.CreateElement("body", XhtmlNs);
                body.InnerXml = value;
                html.AppendChild(body);
                AppendChild(html);
            }
        }

        string Child(string name) => this[name, ClientNs]?.InnerText;

        void SetChild(string name, string value)
        {
            var e = this[name, ClientNs];
            if (e == null) e = (XmlElement)AppendChild(OwnerDocument.CreateElement(name, ClientNs));
            e.InnerText = value;
        }
    }
}
