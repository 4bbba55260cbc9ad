/*
 * A Hashtable that also keeps its keys in insertion order and keeps a reverse map from each value
 * to its key. The indexer setter, Remove and Clear keep all three collections in step, while reads
 * go straight to the base table.
 */
using System;
using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS
{
    internal class DualHashtable : System.Collections.Hashtable
    {
        private System.Collections.ArrayList m_orderedList;
        private System.Collections.Hashtable m_valueToKey;

        public DualHashtable() 
            : base()
        {
            m_orderedList = new System.Collections.ArrayList();
            m_valueToKey = new System.Collections.Hashtable();
        }

        public override void Clear()
        {
            base.Clear();
            m_valueToKey.Clear();
            m_orderedList.Clear();
        }

        public override object this[object key]
        {
            get
            {
                return base[key];
            }
            set
            {
                // A new key is appended to the order list. For an existing key, the reverse entry
                // for the old value is dropped only while it still points at this key, because
                // another key that later stored the same value owns that entry.
                if (!base.Contains(key))
                    m_orderedList.Add(key);
                else if (base[key] != null && Equals(m_valueToKey[base[key]], key))
                    m_valueToKey.Remove(base[key]);

                base[key] = value;
                // When two keys hold equal values, the reverse map points to whichever key wrote
                // last.
                m_valueToKey[value] = key;
            }
        }

        public override void Remove(object key)
        {
            if (!base.Contains(key))
                return;
            object value = base[key];
            base.Remove(key);
            m_valueToKey.Remove(value);
            m_orderedList.RemoveAt(m_orderedList.IndexOf(key));
        }

        public System.Collections.ArrayList OrderedList
        {
            get
            {
                // Returns a copy, so callers cannot change the recorded order.
                return new System.Collections.ArrayList(m_orderedList);
            }
        }

        public System.Collections.Hashtable ValueToKey
        {
            get
            {
                // Returns the live inner table, not a copy.
                return m_valueToKey;
            }
        }
    }
}
