/*
 * Holds the description of one column: its name, key and read-only flags, an SSIS pipeline data
 * type, length, precision, scale and the source object it came from. The data type is stored as
 * the SSIS DataType enum but is read and written as an int. The Length setter adjusts the length,
 * and sometimes the type, based on the type already stored. So PropertyType has to be set before
 * Length for that adjustment to apply.
 */
using WelreRio.SqlServer.SSIS;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using System.Data.SqlTypes;
using System.Windows.Forms;
using Microsoft.VisualBasic.FileIO;
using Sage.SData.Client.Core;
using Sage.SData.Client.Atom;

namespace WelreRio.Sage
{
	internal sealed class Property : IProperty
	{
		private string name;

		private bool isKey;

		private bool isReadOnly;

		private Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType propertyType;

		private int length;

		private int precision;

		private int scale;

		private object rawProperty;

		public Property()
		{
		}

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		public bool IsKey
		{
			get
			{
				return this.isKey;
			}
			set
			{
				this.isKey = value;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return this.isReadOnly;
			}
			set
			{
				this.isReadOnly = value;
			}
		}

		/// <summary>
		/// The int is cast straight to DataType in both directions, so callers pass and receive the
		/// enum's numeric value.
		/// </summary>
		public int PropertyType
		{
			get
			{
				return (int)this.propertyType;
			}
			set
			{
				this.propertyType = (Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType)value;
			}
		}

		public int Length
		{
			get
			{
				return this.length;
			}
			// Order of checks matters: an unsized DT_WSTR becomes 500, a DT_WSTR over 4000 becomes
			// DT_NTEXT with length 0, and DT_IMAGE always ends with length 0.
			set
			{
				this.length = value;
				Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType = this.propertyType;
				Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType2 = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR;
				if (dataType == dataType2 && this.length == 0)
				{
					this.length = 500;
					return;
				}
				if (this.propertyType == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR && this.length > 4000)
				{
					// Setting Length can therefore change PropertyType: with type DT_WSTR, a
					// Length of 8000 leaves PropertyType reading DT_NTEXT and Length reading 0.
					this.propertyType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT;
					this.length = 0;
					return;
				}
				if (this.propertyType == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_IMAGE)
				{
					this.length = 0;
				}
			}
		}

		public int Precision
		{
			get
			{
				return this.precision;
			}
			set
			{
				this.precision = value;
			}
		}

		public int Scale
		{
			get
			{
				return this.scale;
			}
			set
			{
				this.scale = value;
			}
		}

		public object RawProperty
		{
			get
			{
				return this.rawProperty;
			}
			set
			{
				this.rawProperty = value;
			}
		}
	}
}
