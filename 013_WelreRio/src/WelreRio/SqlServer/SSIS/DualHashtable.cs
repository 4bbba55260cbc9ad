using System.Collections;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Hashtable that also remembers insertion order of keys and a reverse value-to-key map.
	/// </summary>
	internal sealed class DualHashtable : System.Collections.Hashtable
	{
		private ArrayList m_orderedKeys;
		private Hashtable m_valueToKeyMap;

		public DualHashtable()
		{
			m_orderedKeys = new ArrayList();
			m_valueToKeyMap = new Hashtable();
		}

		public override void Clear()
		{
			base.Clear();
			m_valueToKeyMap.Clear();
			m_orderedKeys.Clear();
		}

		public override object this[object key]
		{
			get
			{
				return base[key];
			}
			set
			{
				// Only new keys are appended, so overwriting a key keeps its original position.
				if (!base.Contains(key))
				{
					m_orderedKeys.Add(key);
				}
				else if (base[key] != null && Equals(m_valueToKeyMap[base[key]], key))
				{
					m_valueToKeyMap.Remove(base[key]);
				}
				base[key] = value;
				// Duplicate values overwrite the reverse entry, so the map holds the last key set
				// for that value.
				m_valueToKeyMap[value] = key;
			}
		}

		public override void Remove(object key)
		{
			if (!base.Contains(key))
				return;
			// get the value before removing it from the key
			object value = base[key];
			base.Remove(key);
			// remove from the reverse hash table
			m_valueToKeyMap.Remove(value);
			m_orderedKeys.RemoveAt(m_orderedKeys.IndexOf(key));
		}


		/// <summary>
		/// Returns a list of all of the keys stored in the hashtable in the order they were added.
		/// </summary>
		public ArrayList OrderedList
		{
			// Returns a copy so callers cannot change the stored order.
			get { return new ArrayList(m_orderedKeys); }
		}


		/// <summary>
		/// Returns a Hashtable which allows for converting a given value to its corresponding
		/// key. The keys and values are the same as the keys and values of this Hashtable, but
		/// allow for switching the semantic (i.g. if a (key, value) pair is in the main hashtable,
		/// then (value, key) exists in the hashtable returned by this property.
		/// </summary>
		public Hashtable ValueToKey
		{
			get { return m_valueToKeyMap; }
		}
	}
}
