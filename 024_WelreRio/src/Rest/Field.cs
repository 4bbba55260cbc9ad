/*
 * Holds one field's metadata: its id, name, key flag, SSIS data type, size values and read-only
 * flag, plus links to its configuration, a Jurassic script object and a parent field. FieldType
 * reads and writes the same value as DataType, and Clone copies every property into a new
 * instance.
 */
using System;
using WelreRio.Rest.Configuration;
using IField = WelreRio.Rest.Configuration.IField;

namespace WelreRio.Rest
{
	internal class Field : IField, ICloneable
	{
		public Field()
		{
			// A field whose type is never set is treated as DT_WSTR.
			DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR;
		}

		#region IField Members

		public string Id { get; set; }

		public string Name { get; set; }

		public bool IsKey { get; set; }

		public int FieldType
        {
            // FieldType has no storage of its own; it casts to and from DataType, so setting
            // either one changes both.
            get { return (int)DataType; }
            set { DataType = (Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType)value; }
        }

		public int Length { get; set; }

		public int Precision { get; set; }

		public int Scale { get; set; }

		public bool ReadOnly { get; set; }

		#endregion

		#region ICloneable Members

		public object Clone()
		{
			// The clone's External and Parent point to the same objects as the original's.
			return new Field
			{
				Id = Id,
				Name = Name,
				IsKey = IsKey,
				FieldType = FieldType,
				Length = Length,
				Precision = Precision,
				Scale = Scale,
				ReadOnly = ReadOnly,
				Configuration = Configuration,
				External = External,
				Parent = Parent
			};
		}

		#endregion

		public Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType DataType { get; set; }

		public Configuration.Field Configuration { get; set; }

		public Jurassic.Library.ObjectInstance External { get; set; }

		public Field Parent { get; set; }
	}
}
