namespace AE.Net.Mail
{
	using System;

	/// <summary>
	///     This class represents a value IDataItem
	/// </summary>
	internal sealed class ValueDataItem : IDataItem
	{
		private Object value;

		/// <summary>
		///     Creates a new object representing a value IDataItem
		/// </summary>
		public ValueDataItem ( Object value )
		{
			if ( value != null && ! ( value is ValueType ) )
				throw new ArgumentException();

			this.value = value;
		}

		/// <summary>
		///     The boxed value
		/// </summary>
		public Object Value2
		{
			get
			{
				return this.value;
			}

			// Applies the same null-or-value-type rule as the constructor.
			set
			{
				if ( value != null && ! ( value is ValueType ) )
					throw new ArgumentException();

				this.value = value;
			}
		}

		public override object Value
		{
			get
			{
				return this.Value2;
			}

			set
			{
				this.Value2 = value;
			}
		}

		/// <summary>
		/// Node type code 8 identifies plain value items.
		/// </summary>
		public override int NodeType
		{
			get
			{
				return 8;
			}
		}
	}
} // namespace AE.Net.Mail
