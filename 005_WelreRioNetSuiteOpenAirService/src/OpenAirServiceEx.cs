namespace WelreRio.NetSuite.OpenAir.Service
{
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using System.Web.Services.Protocols;

    /// <summary>
    /// The OpenAir client with the custom field forms of read, add, modify and upsert. The custom
    /// fields of an object are sent as extra elements of that object in the request: for add2,
    /// modify2 and upsert2 customFields[i] belongs to objects[i]; for read2 customFields[i]
    /// belongs to the objects (the match criteria) of request i.
    /// </summary>
    public class OpenAirServiceEx : OpenAirService
    {
        // The custom fields of the call being written; null outside the *2 calls.
        private oaCustomField[][] customFields;

        public OpenAirServiceEx()
        {
        }

        public ReadResult[] read2(ReadRequest[] method, oaCustomField[][] customFields)
        {
            this.customFields = customFields;
            try
            {
                return read(method);
            }
            finally
            {
                this.customFields = null;
            }
        }

        public UpdateResult[] add2(oaBase[] objects, oaCustomField[][] customFields)
        {
            this.customFields = customFields;
            try
            {
                return add(objects);
            }
            finally
            {
                this.customFields = null;
            }
        }

        public UpdateResult[] modify2(Attribute[] attributes, oaBase[] objects, oaCustomField[][] customFields)
        {
            this.customFields = customFields;
            try
            {
                return modify(attributes, objects);
            }
            finally
            {
                this.customFields = null;
            }
        }

        public UpdateResult[] upsert2(Attribute[] attributes, oaBase[] objects, oaCustomField[][] customFields)
        {
            this.customFields = customFields;
            try
            {
                return upsert(attributes, objects);
            }
            finally
            {
                this.customFields = null;
            }
        }

        protected override XmlWriter GetWriterForMessage(SoapClientMessage message, int bufferSize)
        {
            XmlWriter writer = base.GetWriterForMessage(message, bufferSize);
            if (customFields == null)
                return writer;
            return new CustomFieldsWriter(writer, customFields);
        }

        /// <summary>
        /// Collects the request, adds the custom fields to its objects and writes it on to the
        /// request stream when the message is flushed at its end.
        /// </summary>
        private sealed class CustomFieldsWriter : XmlWriter
        {
            private const string XsiNs = "http://www.w3.org/2001/XMLSchema-instance";

            private readonly XmlWriter target;
            private readonly oaCustomField[][] customFields;
            private readonly MemoryStream buffer = new MemoryStream();
            private readonly XmlWriter inner;
            private int depth;
            private bool written;

            public CustomFieldsWriter(XmlWriter target, oaCustomField[][] customFields)
            {
                this.target = target;
                this.customFields = customFields;
                inner = XmlWriter.Create(buffer);
            }

            public override void Flush()
            {
                inner.Flush();
                if (depth == 0 && !written && buffer.Length > 0)
                {
                    written = true;
                    inner.Close();
                    XmlDocument doc = new XmlDocument();
                    buffer.Position = 0;
                    doc.Load(buffer);
                    AddCustomFields(doc);
                    target.WriteStartDocument();
                    doc.DocumentElement.WriteTo(target);
                }
                target.Flush();
            }

            private void AddCustomFields(XmlDocument doc)
            {
                XmlElement body = FirstChild(doc.DocumentElement, "Body");
                XmlElement call = FirstChild(body, null);
                if (call == null)
                    return;

                Dictionary<string, XmlElement> ids = new Dictionary<string, XmlElement>();
                foreach (XmlNode n in body.ChildNodes)
                {
                    XmlElement e = n as XmlElement;
                    if (e != null && e.HasAttribute("id"))
                        ids[e.GetAttribute("id")] = e;
                }

                XmlElement objects = FirstChild(call, "objects");
                if (objects != null)
                {
                    List<XmlElement> items = Items(Resolve(objects, ids), ids);
                    for (int i = 0; i < items.Count && i < customFields.Length; i++)
                        Append(items[i], customFields[i]);
                }
                else
                {
                    List<XmlElement> requests = Items(Resolve(FirstChild(call, null), ids), ids);
                    for (int i = 0; i < requests.Count && i < customFields.Length; i++)
                    {
                        XmlElement requestObjects = FirstChild(requests[i], "objects");
                        if (requestObjects == null)
                            continue;
                        foreach (XmlElement o in Items(Resolve(requestObjects, ids), ids))
                            Append(o, customFields[i]);
                    }
                }
            }

            private static void Append(XmlElement obj, oaCustomField[] fields)
            {
                if (fields == null)
                    return;
                foreach (oaCustomField f in fields)
                {
                    XmlElement el = obj.OwnerDocument.CreateElement(XmlConvert.EncodeLocalName(f.name));
                    XmlAttribute type = obj.OwnerDocument.CreateAttribute("xsi", "type", XsiNs);
                    type.Value = "xsd:string";
                    el.Attributes.Append(type);
                    el.InnerText = f.value ?? string.Empty;
                    obj.AppendChild(el);
                }
            }

            private static XmlElement FirstChild(XmlElement parent, string localName)
            {
                if (parent == null)
                    return null;
                foreach (XmlNode n in parent.ChildNodes)
                {
                    XmlElement e = n as XmlElement;
                    if (e != null && (localName == null || e.LocalName == localName))
                        return e;
                }
                return null;
            }

            private static XmlElement Resolve(XmlElement e, Dictionary<string, XmlElement> ids)
            {
                if (e == null)
                    return null;
                string href = e.GetAttribute("href");
                XmlElement target;
                if (href.StartsWith("#") && ids.TryGetValue(href.Substring(1), out target))
                    return target;
                return e;
            }

            private static List<XmlElement> Items(XmlElement array, Dictionary<string, XmlElement> ids)
            {
                List<XmlElement> items = new List<XmlElement>();
                if (array != null)
                    foreach (XmlNode n in array.ChildNodes)
                        if (n is XmlElement)
                            items.Add(Resolve((XmlElement)n, ids));
                return items;
            }

            public override WriteState WriteState { get { return inner.WriteState; } }
            public override string LookupPrefix(string ns) { return inner.LookupPrefix(ns); }
            public override void WriteBase64(byte[] buffer, int index, int count) { inner.WriteBase64(buffer, index, count); }
            public override void WriteCData(string text) { inner.WriteCData(text); }
            public override void WriteCharEntity(char ch) { inner.WriteCharEntity(ch); }
            public override void WriteChars(char[] buffer, int index, int count) { inner.WriteChars(buffer, index, count); }
            public override void WriteComment(string text) { inner.WriteComment(text); }
            public override void WriteDocType(string name, string pubid, string sysid, string subset) { inner.WriteDocType(name, pubid, sysid, subset); }
            public override void WriteEndAttribute() { inner.WriteEndAttribute(); }
            public override void WriteEndDocument() { inner.WriteEndDocument(); }
            public override void WriteEndElement() { inner.WriteEndElement(); depth--; }
            public override void WriteEntityRef(string name) { inner.WriteEntityRef(name); }
            public override void WriteFullEndElement() { inner.WriteFullEndElement(); depth--; }
            public override void WriteProcessingInstruction(string name, string text) { inner.WriteProcessingInstruction(name, text); }
            public override void WriteRaw(char[] buffer, int index, int count) { inner.WriteRaw(buffer, index, count); }
            public override void WriteRaw(string data) { inner.WriteRaw(data); }
            public override void WriteStartAttribute(string prefix, string localName, string ns) { inner.WriteStartAttribute(prefix, localName, ns); }
            public override void WriteStartDocument() { inner.WriteStartDocument(); }
            public override void WriteStartDocument(bool standalone) { inner.WriteStartDocument(standalone); }
            public override void WriteStartElement(string prefix, string localName, string ns) { inner.WriteStartElement(prefix, localName, ns); depth++; }
            public override void WriteString(string text) { inner.WriteString(text); }
            public override void WriteSurrogateCharEntity(char lowChar, char highChar) { inner.WriteSurrogateCharEntity(lowChar, highChar); }
            public override void WriteWhitespace(string ws) { inner.WriteWhitespace(ws); }
        }
    }
}
