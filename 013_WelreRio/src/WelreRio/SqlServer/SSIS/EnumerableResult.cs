/*
 * Presents a list of items both as the original IList and as a DataTable whose columns are the
 * items' properties. The constructor runs WrapEnumerable once: the first item decides the column
 * set, and each item becomes an EnumerableRow that holds the item and copies its property values
 * into cells. Every IList member forwards to the wrapped list, so list changes made afterwards do
 * not reach the rows. The rows can be cast to IFileInfo, IMailInfo or IMessage and forward to the
 * item they were built from.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Reflection;
using WelreRio.MessageQueue;

namespace WelreRio.SqlServer.SSIS
{
    sealed class EnumerableResult : DataTable, IList
    {
        /// <summary>
        /// Supplies every IList member and the enumerator; the DataTable rows are a snapshot taken
        /// from it in the constructor.
        /// </summary>
        private IList wrapped;

        public EnumerableResult(IList wrapped)
        {
            this.wrapped = wrapped;

            WrapEnumerable();
        }

        /// <summary>
        /// Enumerates the wrapped list's items, not the DataRows.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return wrapped.GetEnumerator();
        }

        public int Count
        {
            get
            {
                return wrapped.Count;
            }
        }

        public object SyncRoot
        {
            get
            {
                return wrapped.SyncRoot;
            }
        }

        public bool IsSynchronized
        {
            get
            {
                return wrapped.IsSynchronized;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return wrapped.IsReadOnly;
            }
        }

        public bool IsFixedSize
        {
            get
            {
                return wrapped.IsFixedSize;
            }
        }

        public object this[int index]
        {
            get
            {
                return wrapped[index];
            }
            set
            {
                wrapped[index] = value;
            }
        }

        public void CopyTo(Array array, int index)
        {
            wrapped.CopyTo(array, index);
        }

        public int Add(object value)
        {
            return wrapped.Add(value);
        }

        public bool Contains(object value)
        {
            return wrapped.Contains(value);
        }

        public int IndexOf(object value)
        {
            return wrapped.IndexOf(value);
        }

        public void Insert(int index, object value)
        {
            wrapped.Insert(index, value);
        }

        public void Remove(object value)
        {
            wrapped.Remove(value);
        }

        public void RemoveAt(int index)
        {
            wrapped.RemoveAt(index);
        }

        public int Length
        {
            get
            {
                return wrapped.Count;
            }
        }

        void WrapEnumerable()
        {
            // Stays null until the first item is seen, so an empty list yields a table with no
            // columns and no rows.
            PropertyInfo[] properties = null;

            IEnumerator enumerator = GetEnumerator();

            while (enumerator.MoveNext())
            {
                if (properties == null)
                {
                    // The interface checks come before the concrete type, in this order, and an
                    // interface type reports only the properties declared on it. So an item
                    // implementing IFileInfo gets exactly IFileInfo's columns even if it also
                    // implements IMailInfo, and every later item is read through this same
                    // property set.
                    if (enumerator.Current is IFileInfo)
                        properties = typeof(IFileInfo).GetProperties();
                    else if (enumerator.Current is IMailInfo)
                        properties = typeof(IMailInfo).GetProperties();
                    else if (enumerator.Current is IMessage)
                        properties = typeof(IMessage).GetProperties();
                    else
                        properties = enumerator.Current.GetType().GetProperties();

                    for (int i = 0; i < properties.Length; i++)
                    {
                        PropertyInfo p = properties[i];
                        Columns.Add(new DataColumn(p.Name, p.PropertyType));
                    }
                }

                // NewRow goes through the NewRowFromBuilder override below, which is why the cast
                // to EnumerableRow holds.
                EnumerableRow row = (EnumerableRow)NewRow();
                row.Wrapped = enumerator.Current;

                for (int i = 0; i < properties.Length; i++)
                {
                    PropertyInfo p = properties[i];
                    row[p.Name] = p.GetValue(enumerator.Current, null);
                }

                Rows.Add(row);
            }
        }

        /// <summary>
        /// DataTable calls this for every new row, so each row of this table is an EnumerableRow.
        /// </summary>
        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            return new EnumerableRow(builder);
        }

        /// <summary>
        /// Clears the table's rows only; the wrapped list keeps its items, so Count and the
        /// enumerator still report them.
        /// </summary>
        void IList.Clear()
        {
            Clear();
        }

        /// <summary>
        /// A row that also exposes the item it was built from through the file, mail and message
        /// interfaces by forwarding to it; each interface's members reach the item only when the
        /// item implements that interface.
        /// </summary>
        private sealed class EnumerableRow : DataRow, IFileInfo, IMailInfo, IMessage
        {
            private IFileInfo wrapped1;
            private IMailInfo wrapped2;
            private IMessage wrapped3;

            public EnumerableRow(DataRowBuilder builder) : base(builder) { }

            public string Name { get { return wrapped1.Name; } }
            public string FullName { get { return wrapped1.FullName; } }
            /// <summary>
            /// IFileInfo and IMailInfo both declare Size, so each is implemented explicitly and
            /// forwards to its own wrapped object.
            /// </summary>
            long IFileInfo.Size { get { return wrapped1.Size; } }
            public DateTime ModifiedTime { get { return wrapped1.ModifiedTime; } }
            public bool IsDirectory { get { return wrapped1.IsDirectory; } }
            public DateTime CreatedTime { get { return wrapped1.CreatedTime; } }
            public string Hash { get { return wrapped1.Hash; } }

            public string ID { get { return wrapped2.ID; } }
            /// <summary>
            /// Date has no source of its own and returns the sent date, the same value as SentDate.
            /// </summary>
            public DateTime Date { get { return wrapped2.SentDate; } }
            public DateTime SentDate { get { return wrapped2.SentDate; } }
            public DateTime ReceivedDate { get { return wrapped2.ReceivedDate; } }
            long IMailInfo.Size { get { return wrapped2.Size; } }
            public string From { get { return wrapped2.From; } }
            public string To { get { return wrapped2.To; } }
            public string CC { get { return wrapped2.CC; } }
            public string ReplyTo { get { return wrapped2.ReplyTo; } }
            public string Subject { get { return wrapped2.Subject; } }
            public string BodyText { get { return wrapped2.BodyText; } }
            public string BodyHtml { get { return wrapped2.BodyHtml; } }
            public bool HasAttachments { get { return wrapped2.HasAttachments; } }
            public IDictionary Headers { get { return wrapped2.Headers; } }
            public string[] Attachments { get { return wrapped2.Attachments; } }
            
            public void GetAttachments(string folderPath, bool includeSubFolders)
            {
                wrapped2.GetAttachments(folderPath, includeSubFolders);
            }
            
            public object Value { get { return wrapped3.Value; } set { wrapped3.Value = value; } }
            public byte[] Key { get { return wrapped3.Key; } set { wrapped3.Key = value; } }
            /// <summary>
            /// Explicit because IMailInfo already holds the public Headers name with a different
            /// type.
            /// </summary>
            Dictionary<string, byte[]> IMessage.Headers { get { return wrapped3.Headers; } set { wrapped3.Headers = value; } }
            public Dictionary<string, string> MessageContext { get { return wrapped3.MessageContext; } set{wrapped3.MessageContext = value; } }

            /// <summary>
            /// Write-only; assigns every interface field the value implements, so one item can fill
            /// several, and leaves the others unchanged.
            /// </summary>
            public object Wrapped
            {
                set
                {
                    if (value is IFileInfo)
                        wrapped1 = (IFileInfo)value;

                    if (value is IMailInfo)
                        wrapped2 = (IMailInfo)value;

                    if (value is IMessage)
                        wrapped3 = (IMessage)value;
                }
            }
        }
    }
}
