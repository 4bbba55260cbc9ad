// Stand-in for jabber-net's roster manager (jabber.client.RosterManager; not served): keeps the contacts the server's roster answer lists.
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace jabber.client
{
    /// <summary>The contact list of a stream: filled from the server's roster result, then OnRosterEnd.</summary>
    public class RosterManager : IEnumerable
    {
        readonly List<JID> items = new List<JID>();
        JabberClient stream;

        ObjectHandler rosterEnd;
        bool ended;

        /// <summary>Raised when the server's roster answer has been read; a handler added after that runs at once.</summary>
        public event ObjectHandler OnRosterEnd
        {
            add
            {
                bool run;
                lock (items) { rosterEnd += value; run = ended; }
                if (run)
                    value(this);
            }
            remove { lock (items) rosterEnd -= value; }
        }

        public JabberClient Stream
        {
            get { return stream; }
            set
            {
                if (stream != null)
                    stream.OnIQ -= Received;
                stream = value;
                if (stream != null)
                    stream.OnIQ += Received;
            }
        }

        public int Count { get { lock (items) return items.Count; } }

        void Received(JabberClient sender, XmlElement iq)
        {
            XmlElement query = iq["query", "jabber:iq:roster"];
            if (query == null || iq.GetAttribute("type") != "result")
                return;
            lock (items)
            {
                items.Clear();
                foreach (XmlNode node in query.ChildNodes)
                    if (node is XmlElement item && item.LocalName == "item" && item.GetAttribute("subscription") != "remove")
                        items.Add(new JID(item.GetAttribute("jid")));
                ended = true;
            }
            ObjectHandler handler;
            lock (items) handler = rosterEnd;
            handler?.Invoke(this);
        }

        public IEnumerator GetEnumerator()
        {
            lock (items)
                return items.ToArray().GetEnumerator();
        }
    }
}
