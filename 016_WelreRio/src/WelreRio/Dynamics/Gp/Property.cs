/*
 * Describes one flattened entity property as an SSIS column. The constructor maps the property's
 * type, unwrapped from Nullable, to a DataType. The caller sets the name and key flag afterwards,
 * since the path-based name differs from the reflected one.
 */
using System;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.Dynamics.Gp
{
	internal sealed class Property : IProperty
	{
		private string name;
		private bool isKey;
		private DataType objectType;
		private int length;
		private int precision;
		private int scale;

		public Property(System.Reflection.PropertyInfo p)
		{
			// Text is the default; the later branches replace it for bool, int, DateTime, decimal,
			// Guid and short.
			objectType = DataType.DT_WSTR;
			scale = 0;
			Type t = p.PropertyType;
			if(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>))
				t = Nullable.GetUnderlyingType(t);
			if(t == typeof(bool))
				objectType = DataType.DT_BOOL;
			else if(t == typeof(int))
				objectType = DataType.DT_I4;
			else if(t == typeof(DateTime))
				objectType = DataType.DT_DBTIMESTAMP;
			else if(t == typeof(decimal))
			{
				objectType = DataType.DT_NUMERIC;
				// Decimals use precision 18 with scale 5, so amounts keep their fractional digits.
				precision = 18;
				scale = 5;
			}
			else if(t == typeof(Guid))
				objectType = DataType.DT_GUID;
			else if(t == typeof(short))
				objectType = DataType.DT_I2;
			else
				length = 250;
		}

		#region IProperty Members

		public string Name
		{
			get {return name;}
			set {name = value;}
		}

		public bool IsKey
		{
			get {return isKey;}
			set {isKey = value;}
		}

		public int PropertyType
		{
			get {return (int)objectType;}
		}

		public int Length
		{
			get {return length;}
		}

		public int Precision
		{
			get {return precision;}
		}

		public int Scale
		{
			get {return scale;}
		}
		#endregion
	}
}
