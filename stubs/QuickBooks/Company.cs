// Stand-in for QuickBooks desktop: opens a company file (kept as XML) and answers qbXML requests from it.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace QuickBooks.Desktop
{
    /// <summary>How a company file is opened: as the file allows, alone, or shared with other users.</summary>
    public enum FileMode
    {
        DoNotCare,
        SingleUser,
        MultiUser
    }

    /// <summary>
    /// An open company file. Query requests return the stored records of their object, Add requests
    /// store a new record, ListDel/TxnDel requests remove one, HostQuery describes this program.
    /// </summary>
    public sealed class Company : IDisposable
    {
        public static readonly string[] SupportedQBXMLVersions = { "1.0", "1.1", "2.0", "2.1", "3.0", "4.0", "4.1", "5.0", "6.0" };

        private readonly string m_file;
        private readonly object m_sync = new object();
        private FileStream m_lock;

        private Company(string file)
        {
            m_file = Path.GetFullPath(file);
        }

        /// <summary>Opens the company file; single-user mode holds it exclusively until Dispose.</summary>
        public static Company Open(string file, FileMode mode)
        {
            if (string.IsNullOrEmpty(file))
                throw new ArgumentException("No company file is named.", "file");

            Company company = new Company(file);

            if (!File.Exists(company.m_file))
                new XDocument(new XElement("Company")).Save(company.m_file);

            if (mode == FileMode.SingleUser)
                company.m_lock = new FileStream(company.m_file, System.IO.FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            else
                // Opening shared still fails while another user holds the file alone.
                using (new FileStream(company.m_file, System.IO.FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) { }

            return company;
        }

        /// <summary>Answers a qbXML request document with a qbXML response document.</summary>
        public string ProcessRequest(string request)
        {
            XDocument rq = XDocument.Parse(request);
            XElement msgsRq = rq.Root.Element("QBXMLMsgsRq");
            XElement msgsRs = new XElement("QBXMLMsgsRs");

            if (msgsRq == null)
                throw new InvalidDataException("The request holds no QBXMLMsgsRq.");

            lock (m_sync)
            {
                XDocument data = Load();
                bool stopOnError = (string)msgsRq.Attribute("onError") != "continueOnError";
                bool changed = false;

                foreach (XElement item in msgsRq.Elements())
                {
                    XElement rs = Answer(item, data, ref changed);
                    msgsRs.Add(rs);

                    if (stopOnError && (string)rs.Attribute("statusSeverity") == "Error")
                        break;
                }

                if (changed)
                    Save(data);
            }

            return new XDocument(new XDeclaration("1.0", null, null), new XElement("QBXML", msgsRs)).ToString();
        }

        public void Dispose()
        {
            if (m_lock != null)
            {
                m_lock.Dispose();
                m_lock = null;
            }
        }

        private XElement Answer(XElement rq, XDocument data, ref bool changed)
        {
            string name = rq.Name.LocalName;

            if (!name.EndsWith("Rq"))
                return Status(new XElement(name + "Rs"), 1, "Error", "Not a request: " + name);

            string obj = name.Substring(0, name.Length - 2);
            XElement rs = new XElement(obj + "Rs");

            if (rq.Attribute("requestID") != null)
                rs.Add(new XAttribute("requestID", (string)rq.Attribute("requestID")));

            if (obj == "HostQuery")
            {
                XElement host = new XElement("HostRet",
                    new XElement("ProductName", "QuickBooks stand-in"),
                    new XElement("Country", "US"),
                    SupportedQBXMLVersions.Select(v => new XElement("SupportedQBXMLVersion", v)));
                rs.Add(host);
                return Status(rs, 0, "Info", "Status OK");
            }

            if (obj == "ListDel" || obj == "TxnDel")
            {
                string idName = obj == "ListDel" ? "ListID" : "TxnID";
                string id = (string)rq.Element(idName);
                XElement found = data.Root.Elements().FirstOrDefault(e => (string)e.Element(idName) == id);

                rs.Add(new XElement(idName, id));

                if (found == null)
                    return Status(rs, 1, "Error", "No object has the " + idName + " " + id + ".");

                found.Remove();
                changed = true;
                return Status(rs, 0, "Info", "Status OK");
            }

            if (obj.EndsWith("Query"))
            {
                string retName = obj.Substring(0, obj.Length - 5) + "Ret";
                XElement[] rets = data.Root.Elements(retName).ToArray();
                rs.Add(rets.Select(r => new XElement(r)));
                return rets.Length == 0 ? Status(rs, 1, "Info", "No matching object was found.") : Status(rs, 0, "Info", "Status OK");
            }

            if (obj.EndsWith("Add"))
            {
                string baseName = obj.Substring(0, obj.Length - 3);
                XElement add = rq.Element(obj);

                if (add == null)
                    return Status(rs, 1, "Error", "The request holds no " + obj + ".");

                // Transactions carry a TxnID, list entries a ListID.
                string idName = add.Element("TxnDate") != null || add.Element("RefNumber") != null ? "TxnID" : "ListID";
                XElement ret = new XElement(baseName + "Ret",
                    new XElement(idName, Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant() + "-" + DateTime.UtcNow.Ticks),
                    new XElement("TimeCreated", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss")),
                    new XElement("EditSequence", DateTime.UtcNow.Ticks.ToString()),
                    add.Elements().Select(e => new XElement(e)));

                data.Root.Add(ret);
                changed = true;
                rs.Add(new XElement(ret));
                return Status(rs, 0, "Info", "Status OK");
            }

            return Status(rs, 1, "Error", "This company does not handle " + name + ".");
        }

        private static XElement Status(XElement rs, int code, string severity, string message)
        {
            rs.Add(new XAttribute("statusCode", code), new XAttribute("statusSeverity", severity), new XAttribute("statusMessage", message));
            return rs;
        }

        private XDocument Load()
        {
            if (m_lock != null)
            {
                m_lock.Position = 0;
                return XDocument.Load(m_lock);
            }

            using (FileStream s = new FileStream(m_file, System.IO.FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                return XDocument.Load(s);
        }

        private void Save(XDocument data)
        {
            if (m_lock != null)
            {
                m_lock.SetLength(0);
                data.Save(m_lock);
                m_lock.Flush();
                return;
            }

            using (FileStream s = new FileStream(m_file, System.IO.FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                data.Save(s);
        }
    }
}
