using System;
using System.Xml.Serialization;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.Intuit.QuickBooks
{
	/// <summary>
	/// Wrapper around qbxml property.
	/// </summary>
	internal sealed class Field : IField
	{
		private string name;
		private DataType fieldType;
		private int length;
		private int precision;
		private int scale;

		/// <summary>
		/// Field constructor.
		/// </summary>
		/// <param name="name">Full field name.</param>
		public Field(string name)
		{
			// save name
			this.name = name;

			// default data type
			fieldType = DataType.DT_WSTR;

			// set length
			length = 0;

			// set precision
			precision = 0;

			// set scale
			scale = 0;

			// test name suffixes
			string suffix = this.name.Substring (this.name.LastIndexOf (Connection.Consts.FieldSep) + 1);

			// Date & Time
			if (suffix.StartsWith("Time") || suffix.StartsWith("Date"))
			{
				fieldType = DataType.DT_DBTIMESTAMP;
				return;
			}

			// Date
			if (suffix.EndsWith("DateTime"))
			{
				fieldType = DataType.DT_DBDATE;
				return;
			}

			// Boolean
			if (suffix.EndsWith("IsAvailable"))
			{
				fieldType = DataType.DT_BOOL;
				return;
			}

			// Guid
			if (!suffix.Equals("ExternalGUID") && suffix.Contains("GUID"))
			{
				fieldType = DataType.DT_GUID;
				return;
			}

			// Numeric
			if (suffix.Equals("Quantity") ||
				suffix.Equals("Balance") ||
				suffix.Equals("Amount") ||
				suffix.EndsWith("Quantity") ||
				suffix.EndsWith("Amount") ||
				suffix.EndsWith("Qty") ||
				suffix.StartsWith("Duration") ||
				suffix.StartsWith("Minutes") ||
				suffix.EndsWith("Minutes") ||
				suffix.StartsWith("UnitPrice") ||
				suffix.EndsWith("UnitPrice") ||
				suffix.Contains("Percent") ||
				suffix.Contains("Rate"))
			{
				// Numeric fields get no length, precision or scale; only string fields reach the
				// default length below.
				fieldType = DataType.DT_R8;
				return;
			}

			// set default length
			length = Connection.Consts.DefaultStringColumnLen;
		}

		#region IField Members
		/// <summary>
		/// Name or id of the field.
		/// </summary>
		public string Name
		{
			get {return name;}
		}

		/// <summary>
		/// True if this is a key.
		/// </summary>
		public bool IsKey
		{
			// The whole name is compared, so a dotted name such as "Invoice.TxnID" is not a key.
			get {return name.Equals ("ListID", StringComparison.OrdinalIgnoreCase) || name.Equals ("TxnID", StringComparison.OrdinalIgnoreCase) || name.Equals ("TxnLineID", StringComparison.OrdinalIgnoreCase);}
		}

		/// <summary>
		/// Integration services type.
		/// </summary>
		public int FieldType
		{
			get {return (int) fieldType;}
		}

		/// <summary>
		/// Field length for character based fields.
		/// </summary>
		public int Length
		{
			get {return length;}
		}

		/// <summary>
		/// Field precission for decimal values.
		/// </summary>
		public int Precision
		{
			get {return precision;}
		}

		/// <summary>
		/// Field scale for decimal values.
		/// </summary>
		public int Scale
		{
			get {return scale;}
		}
		#endregion
	}
}
