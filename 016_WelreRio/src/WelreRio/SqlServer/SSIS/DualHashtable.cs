using System.Collections;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Hashtable that keeps the insertion order of its keys and maps values back to keys.
    /// </summary>
    internal sealed class DualHashtable : Hashtable
    {
        /// <summary>
        /// keys
        /// </summary>
        private readonly ArrayList keys;
        /// <summary>
        /// values
        /// </summary>
        private readonly Hashtable values;

        public DualHashtable()
            : base()
        {
            keys = new ArrayList();   //this tracks the order.
            values = new Hashtable();   //we grab our keys out of here.
        }

        public override void Clear()
        {
            base.Clear();
            values.Clear();
            keys.Clear();
        }

        public override object this[object key]
        {
            get => base[key];
            set
            {
                // The order list grows only for new keys, so reassigning a key keeps its first
                // position.
                if (!Contains(key))
                {
                    keys.Add(key);
                }
                else if (base[key] != null && Equals(values[base[key]], key))
                {
                    values.Remove(base[key]);
                }

                base[key] = value;
                // Reverse map is keyed by value; if two keys share a value, the later key wins.
                values[value] = key;
            }
        }

        public override void Remove(object key)
        {
            if (!Contains(key))
                return;
            var o = this[key];
            base.Remove(key);
            values.Remove(o);
            keys.RemoveAt(keys.IndexOf(key));
        }

        /// <summary>
        /// Returns a copy so callers cannot reorder or change the tracked keys.
        /// </summary>
        public ArrayList OrderedList => new ArrayList(keys);

        public Hashtable ValueToKey => values;
    }
}
