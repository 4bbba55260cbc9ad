namespace AE.Net.Mail
{
	using System;
	/// <summary>
	/// Provides a class that represents a string IDataItem
	/// </summary>
	internal sealed class StringDataItem : Mail.IDataItem
	{
		private string str;

		/// <summary>
		/// Creates the object class
		/// </summary>
		public StringDataItem()
		{
		}

		/// <summary>
		/// The underlying string
		/// </summary>
		public String String
		{
			get
			{
				return this.str;
			}

			set
			{
				this.str = value;
			}
		}

		/// <summary>
		/// Setting a non-string value throws InvalidCastException from the cast. Null is stored as
		/// a null string.
		/// </summary>
		public override object Value
		{
			get
			{
				return this.String;
			}

			set
			{
				this.String = (string)value;
			}
		}

		/// <summary>
		/// Node type code 12 identifies text items.
		/// </summary>
		public override int NodeType
		{
			get
			{
				return 12;
			}
		}
	}
}
