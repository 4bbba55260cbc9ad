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
    /// An open company file. Query requests return the stored records of their object that pass the request's
    /// filters (a page at a time with MaxReturned and an iterator), Add requests
    /// store a new record (an entry of a list with levels with its FullName), ListDel/TxnDel requests remove one, HostQuery describes this program.
    /// </summary>
    public sealed class Company : IDisposable
    {
        public static readonly string[] SupportedQBXMLVersions = { "1.0", "1.1", "2.0", "2.1", "3.0", "4.0", "4.1", "5.0", "6.0" };

        private readonly string m_file;
        private readonly object m_sync = new object();
        private FileStream m_lock;
        // The records that an iterator still has to answer, by iteratorID.
        private readonly System.Collections.Generic.Dictionary<string, XElement[]> m_iterators = new System.Collections.Generic.Dictionary<string, XElement[]>();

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
                string iterator = (string)rq.Attribute("iterator");
                XElement[] rets;

                if (iterator == "Continue")
                {
                    string id = (string)rq.Attribute("iteratorID");
                    if (id == null || !m_iterators.TryGetValue(id, out rets))
                        return Status(rs, 1, "Error", "No iterator has the iteratorID " + id + ".");
                    m_iterators.Remove(id);
                }
                else
                    rets = data.Root.Elements(retName).Where(r => Selects(rq, r)).ToArray();

                int max = (int?)rq.Element("MaxReturned") ?? int.MaxValue;
                XElement[] page = rets.Take(max).ToArray();
                string[] include = rq.Elements("IncludeRetElement").Select(e => e.Value).ToArray();
                rs.Add(page.Select(r => include.Length == 0 ? new XElement(r) : new XElement(r.Name, r.Elements().Where(e => include.Contains(e.Name.LocalName)))));

                if (iterator == "Start" || iterator == "Continue")
                {
                    string id = iterator == "Continue" ? (string)rq.Attribute("iteratorID") : Guid.NewGuid().ToString("B");
                    m_iterators[id] = rets.Skip(page.Length).ToArray();
                    rs.Add(new XAttribute("iteratorRemainingCount", rets.Length - page.Length), new XAttribute("iteratorID", id));
                }
                return page.Length == 0 ? Status(rs, 1, "Info", "No matching object was found.") : Status(rs, 0, "Info", "Status OK");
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

                // An entry of a list that has levels (customers and their jobs, accounts, classes, items) gets its FullName: its
                // parent's FullName, ":" and its Name, or at the top its Name alone.
                XElement named = ret.Element("Name"), parent = add.Element("ParentRef");
                if (idName == "ListID" && named != null && (baseName == "Customer" || baseName == "Account" || baseName == "Class" || baseName.StartsWith("Item")))
                {
                    string parentName = parent == null ? null : (string)parent.Element("FullName")
                        ?? data.Root.Elements().Where(e => (string)e.Element("ListID") == (string)parent.Element("ListID")).Select(e => (string)e.Element("FullName")).FirstOrDefault();
                    named.AddAfterSelf(new XElement("FullName", parentName == null ? named.Value : parentName + ":" + named.Value));
                }

                data.Root.Add(ret);
                changed = true;
                rs.Add(new XElement(ret));
                return Status(rs, 0, "Info", "Status OK");
            }

            return Status(rs, 1, "Error", "This company does not handle " + name + ".");
        }

        /// <summary>
        /// Whether a stored record passes every filter of a query request: ids and names, active status,
        /// modified and transaction dates, name and reference-number matches and ranges, entity, account and
        /// currency references.
        /// </summary>
        private static bool Selects(XElement rq, XElement r)
        {
            foreach (string id in new[] { "ListID", "FullName", "TxnID", "RefNumber" })
            {
                string[] values = rq.Elements(id).Select(e => e.Value).ToArray();
                if (values.Length > 0 && !values.Contains((string)r.Element(id)))
                    return false;
            }

            string[] refNumbers = rq.Elements("RefNumberCaseSensitive").Select(e => e.Value).ToArray();
            if (refNumbers.Length > 0 && !refNumbers.Contains((string)r.Element("RefNumber"), StringComparer.Ordinal))
                return false;

            // Lists answer their active entries unless asked otherwise; a record without IsActive is active.
            string active = (string)rq.Element("ActiveStatus") ?? "ActiveOnly";
            bool isActive = (string)r.Element("IsActive") != "false";
            if (active == "ActiveOnly" && !isActive || active == "InactiveOnly" && isActive)
                return false;

            XElement modified = rq.Element("ModifiedDateRangeFilter") ?? rq;
            string timeModified = (string)r.Element("TimeModified") ?? (string)r.Element("TimeCreated");
            if (!InRange(timeModified, (string)modified.Element("FromModifiedDate"), (string)modified.Element("ToModifiedDate"), true))
                return false;

            XElement txnDates = rq.Element("TxnDateRangeFilter");
            if (txnDates != null && !InRange((string)r.Element("TxnDate"), (string)txnDates.Element("FromTxnDate"), (string)txnDates.Element("ToTxnDate"), true))
                return false;

            string name = (string)r.Element("Name") ?? (string)r.Element("FullName");
            if (!Matches(rq.Element("NameFilter"), "Name", name) || !Matches(rq.Element("RefNumberFilter"), "RefNumber", (string)r.Element("RefNumber")))
                return false;

            XElement names = rq.Element("NameRangeFilter");
            if (names != null && !InRange(name, (string)names.Element("FromName"), (string)names.Element("ToName"), false))
                return false;

            XElement refRange = rq.Element("RefNumberRangeFilter");
            if (refRange != null && !InRange((string)r.Element("RefNumber"), (string)refRange.Element("FromRefNumber"), (string)refRange.Element("ToRefNumber"), false))
                return false;

            return Refers(rq.Element("EntityFilter"), r.Elements().Where(e => e.Name.LocalName.EndsWith("EntityRef") || e.Name.LocalName == "CustomerRef" || e.Name.LocalName == "VendorRef"))
                && Refers(rq.Element("AccountFilter"), r.Elements().Where(e => e.Name.LocalName.EndsWith("AccountRef")))
                && Refers(rq.Element("CurrencyFilter"), r.Elements("CurrencyRef"));
        }

        // A StartsWith, Contains or EndsWith match of a NameFilter or RefNumberFilter, without regard to case.
        private static bool Matches(XElement filter, string valueName, string value)
        {
            if (filter == null)
                return true;

            string wanted = ((string)filter.Element(valueName) ?? string.Empty).ToUpperInvariant();
            string have = (value ?? string.Empty).ToUpperInvariant();
            switch ((string)filter.Element("MatchCriterion"))
            {
                case "StartsWith": return have.StartsWith(wanted, StringComparison.Ordinal);
                case "EndsWith": return have.EndsWith(wanted, StringComparison.Ordinal);
                default: return have.Contains(wanted);
            }
        }

        // Inclusive bounds, either of which may be missing; dates compare as dates (a date-only bound covers its whole day).
        private static bool InRange(string value, string from, string to, bool dates)
        {
            if (from == null && to == null)
                return true;
            if (value == null)
                return false;

            if (dates)
            {
                DateTime v = DateTime.Parse(value);
                return (from == null || v >= DateTime.Parse(from)) && (to == null || v <= (to.Length <= 10 ? DateTime.Parse(to).AddDays(1).AddTicks(-1) : DateTime.Parse(to)));
            }
            return (from == null || string.CompareOrdinal(value, from) >= 0) && (to == null || string.CompareOrdinal(value, to) <= 0);
        }

        // A reference filter names ListIDs or FullNames; a record passes when one of its references carries one of them.
        private static bool Refers(XElement filter, System.Collections.Generic.IEnumerable<XElement> refs)
        {
            if (filter == null)
                return true;

            string[] ids = filter.Elements("ListID").Concat(filter.Elements("FullName")).Concat(filter.Elements("ListIDWithChildren")).Concat(filter.Elements("FullNameWithChildren")).Select(e => e.Value).ToArray();
            return refs.Any(e => ids.Contains((string)e.Element("ListID")) || ids.Contains((string)e.Element("FullName")));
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
