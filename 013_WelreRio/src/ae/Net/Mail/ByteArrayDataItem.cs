namespace AE.Net.Mail
{
	using System;

	/// <summary>
	/// This class represents an array element IDataItem
	/// </summary>
	internal sealed class ByteArrayDataItem : RedirectableDataItem
	{
		private Array array;
		private int[] indexes;

		/// <summary>
		/// Creates a new object which represents an array element IDataItem
		/// </summary>
		public ByteArrayDataItem()
		{
		}

		/// <summary>
		/// The array
		/// </summary>
		public Array Array
		{
			get
			{
				return this.array;
			}

			set
			{
				this.array = value;
			}
		}

		/// <summary>
		/// The indexes
		/// </summary>
		public int[] Indexes
		{
			get
			{
				return this.indexes;
			}

			set
			{
				this.indexes = value;
			}
		}

		public override object Value
		{
			get
			{
				return this.Array.GetValue(this.Indexes);
			}

			set
			{
				this.Array.SetValue(value, this.Indexes);
			}
		}

		/// <summary>
		/// The copy shares the same array and index list rather than duplicating them. Value is
		/// assigned last, so its setter writes the current element back into that same shared slot.
		/// </summary>
		public override IDataItem Clone()
		{
			return new ByteArrayDataItem
			{
				Array = this.Array,
				Indexes = this.Indexes,
				RedirectDataItem = this.RedirectDataItem,
				Value = this.Value
			};
		}

		public override int NodeType
		{
			get
			{
				return 2;
			}
		}

		/// <summary>
		/// Only another array element item (node type 2) is accepted. Value is copied before the
		/// type check, so a mismatched item still overwrites this element before the exception is
		/// thrown.
		/// </summary>
		public override IDataItem Set(IDataItem item)
		{
			Value = item.Value;
			if (item.NodeType == 2)
			{
				ByteArrayDataItem i = (ByteArrayDataItem)item;
				Array = i.Array;
				Indexes = i.Indexes;
				RedirectDataItem = i.RedirectDataItem;
			}
			else
				throw new ArgumentOutOfRangeException();
			return this;
		}

		/// <summary>
		/// The cast throws if other is not an array element item. Items are equal when they
		/// reference the same array instance and hold equal index lists.
		/// </summary>
		public override bool Compare(RedirectableDataItem other)
		{
			ByteArrayDataItem i = (ByteArrayDataItem)other;
			return Array == i.Array && ArrayUtil.AreEqual(Indexes, i.Indexes);
		}
	}
}
