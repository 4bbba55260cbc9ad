/*
 * Describes a column used during a refresh. Identity is its Name alone, compared without regard to
 * case, and it can be compared with another RefreshColumn or with a plain string. The metadata
 * constructor copies the type and size fields from an external metadata column and leaves
 * OutputName, SkipInOutput and Properties at their defaults.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	[DebuggerDisplay(@"{Name} ({DataType})")]
	internal sealed class RefreshColumn : IComparable
	{
		public string Name;
		public string OutputName;
		public bool SkipInOutput;
		public DataType DataType;
		public int Length;
		public int Precision;
		public int Scale;
		public int CodePage;
		public PropertyDefinition[] Properties;
		public string Description;

		public RefreshColumn() { }

		public RefreshColumn(IDTSExternalMetadataColumn100 column)
		{
			Name = column.Name;
			CodePage = column.CodePage;
			DataType = column.DataType;
			Description = column.Description;
			Length = column.Length;
			Precision = column.Precision;
			Scale = column.Scale;
		}

		/// <summary>
		/// Delegates to CompareTo, so a column named "id" equals both "ID" and another column named
		/// "Id", and comparing with any other type throws instead of returning false.
		/// </summary>
		public override bool Equals(object obj)
		{
			return CompareTo(obj) == 0;
		}

		public override int GetHashCode()
		{
			// Uses a case-insensitive hash of Name, matching the comparison used by Equals.
			return StringComparer.CurrentCultureIgnoreCase.GetHashCode(Name);
		}

		/// <summary>
		/// Each call creates a new array with the property added at the end, and the first call
		/// creates a one-element array; duplicates are not checked.
		/// </summary>
		public void AddCustomProperty(PropertyDefinition property)
		{
			PropertyDefinition[] propertyCollection = new PropertyDefinition[] { property };

			if (Properties != null)
				Properties = Properties.Concat(propertyCollection).ToArray();
			else
				Properties = propertyCollection;
		}

		#region IComparable Members

		/// <summary>
		/// Uses string.Compare with ignoreCase set to true; any other argument type raises an
		/// Exception whose message contains that type's name.
		/// </summary>
		public int CompareTo(object column)
		{
			if (column is string)
				return string.Compare(Name, (string)column, true);

			if (column is RefreshColumn)
				return string.Compare(Name, ((RefreshColumn)column).Name, true);

            throw new Exception(string.Format(Res.Common.UnhandledType_1P, column.GetType().Name));
		}

		#endregion
	}
}
