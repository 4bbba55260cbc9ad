/*
 * Describes one column of a NetSuite-sourced table in SSIS terms: a name, a key flag, and an SSIS
 * DataType with length, precision and scale. Each of the three constructors maps a different
 * source onto that type, defaulting to DT_WSTR: a property's CLR type, a custom-field Record's
 * CustomType, or a search column's runtime class name. Custom-field sources also keep an internal
 * id and a script id for later lookup. Precision and scale stay zero in every constructor.
 */
using WelreRio.SqlServer.SSIS;
using WelreRio.NetSuite.Service;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Reflection;

namespace WelreRio.NetSuite
{
	sealed class Field : IField
	{
		string name;
		bool key;
		DataType type;
		int length;
		int precision;
		int scale;

		string internalId;
		/// <summary>
		/// Only the Record constructor replaces this default, so fields built from the other two
		/// constructors report _textArea.
		/// </summary>
		CustomizationFieldType customType = CustomizationFieldType._textArea;
		string scriptId;

		/// <summary>
		/// Bool, long, double, DateTime and byte[] properties get fixed types and return early with
		/// length 0. Any other type falls through to DT_WSTR with 250 characters, so a string
		/// property ends as DT_WSTR, length 250.
		/// </summary>
		public Field(PropertyInfo prop)
		{
			type = DataType.DT_WSTR;
			length = 0;
			precision = 0;
			scale = 0;

			if(prop.PropertyType == typeof(bool))
			{
				type = DataType.DT_BOOL;
				return;
			}
			if(prop.PropertyType == typeof(long))
			{
				type = DataType.DT_I8;
				return;
			}
			if(prop.PropertyType == typeof(double))
			{
				type = DataType.DT_R8;
				return;
			}
			if(prop.PropertyType == typeof(DateTime))
			{
				type = DataType.DT_DBTIMESTAMP;
				return;
			}
			if(prop.PropertyType == typeof(byte[]))
			{
				type = DataType.DT_IMAGE;
				return;
			}
			length = 250;
		}

		/// <summary>
		/// Reads NativeName, internalId, CustomType and MaxLength from the record by member name.
		/// </summary>
		public Field(Record r)
		{
			name = (string)Utils.GetProperty(r, "NativeName");
			type = DataType.DT_WSTR;
			length = 0;
			precision = 0;
			scale = 0;
			
			internalId = (string)Utils.GetProperty(r, "internalId");
			customType = (CustomizationFieldType)Utils.GetProperty(r, "CustomType");
			switch (customType)
			{
				case CustomizationFieldType._checkBox:
					type = DataType.DT_BOOL;
					break;
				case CustomizationFieldType._currency:
					type = DataType.DT_CY;
					break;
				case CustomizationFieldType._date:
					type = DataType.DT_DBDATE;
					break;
				case CustomizationFieldType._datetime:
					type = DataType.DT_DBTIMESTAMP;
					break;
				case CustomizationFieldType._integerNumber:
					type = DataType.DT_I4;
					break;
				case CustomizationFieldType._decimalNumber:
				case CustomizationFieldType._percent:
					type = DataType.DT_R8;
					break;
				case CustomizationFieldType._document:
				case CustomizationFieldType._inlineHTML:
				case CustomizationFieldType._longText:
				case CustomizationFieldType._richText:
					type = DataType.DT_NTEXT;
					break;
				// Only kinds not matched above stay DT_WSTR and take their width from MaxLength;
				// matched kinds keep length 0.
				default:
					// A MaxLength of 0 is treated as unset and falls back to 250 characters.
					length = Convert.ToInt32(Utils.GetProperty(r, "MaxLength"));
					if (length == 0)
					{
						length = 250;
					}

					break;
			}

			// ScriptId is read by reflection as a public instance property on the record's base
			// type.
			scriptId = (string)r.GetType().BaseType.InvokeMember("ScriptId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty, null, r, null);
		}

		public Field(SearchColumnCustomField scf)
		{
			// Both the column name and the script id come from the column's scriptId.
			name = scriptId = scf.scriptId;
			type = DataType.DT_WSTR;
			length = 0;
			precision = 0;
			scale = 0;

			internalId = scf.internalId;

			// Matching uses the runtime class name, so these strings must equal the class names
			// exactly. Any unmatched class becomes DT_WSTR with 250 characters.
			switch (scf.GetType().Name)
			{				
				case "searchColumnCustomDateTimeField":					
					type = DataType.DT_DBTIMESTAMP;
					break;
				case "searchColumnCustomDoubleField":
					type = DataType.DT_R8;
					break;
				case "searchColumnCustomLongField":
					type = DataType.DT_I8;
					break;
				case "searchColumnCustomBooleanField":
					type = DataType.DT_BOOL;
					break;
				default:
					length = 250;
					break;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public bool IsKey
		{
			get
			{
				return key;
			}
			set
			{
				key = value;
			}
		}

		/// <summary>
		/// Exposes the SSIS DataType as its integer value.
		/// </summary>
		public int FieldType
		{
			get { return (int)type; }
		}

		public int Length
		{
			get { return length; }
		}

		public int Precision
		{
			get { return precision; ; }
		}

		public int Scale
		{
			get { return scale; }
		}

		internal string InternalId
		{
			get
			{
				return internalId;
			}
		}

		internal CustomizationFieldType CustomType
		{
			get
			{
				return customType;
			}
		}

		internal string ScriptId
		{
			get
			{
				return scriptId;
			}
		}
	}
}
