/*
 * Exposes search result rows for one record name as flat fields. GetFields reflects over the
 * "<Record>SearchRowBasic" service type, or CustomRecordSearchRowBasic for custom records. Each
 * array-typed column becomes a Field whose customization type follows the column's element type,
 * and the record's custom fields are appended as "customFieldList.<name>". GetFieldValue reads the
 * row's "basic" object, calls GetFields lazily to build the custom table, and returns either a
 * standard column's searchValue or a custom column's value.
 */
using System;
using System.Collections;
using System.Reflection;
using WelreRio.NetSuite.Service;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.NetSuite
{
	/// <summary>
	/// Search result row wrapper.
	/// </summary>
	internal class NsSearchRow : ISearchRow
	{
		Connection m_connection;
		string m_record;
		/// <summary>
		/// Null until GetFields runs; keys match the exposed "customFieldList.&lt;name&gt;" field
		/// names.
		/// </summary>
		Hashtable m_customFields;

		#region NsSearchRow

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="connection"></param>
		/// <param name="record"></param>
		public NsSearchRow(Connection connection, string record)
		{
			m_connection = connection;
			m_record = record;
		}

		/// <summary>
		/// Record name.
		/// </summary>
		public string Record
		{
			get { return m_record; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Get available fields.
		/// </summary>
		/// <returns></returns>
		public IField[] GetFields()
		{
			ArrayList list = new ArrayList();

			string recName = Record;
			// Custom records share one search row type, so the rewritten name is replaced.
			if (Connection.IsCustomRecord(ref recName))
				recName = "CustomRecord";
			Type type = Connection.GetNsType(string.Format("{0}SearchRowBasic", recName));
			PropertyInfo[] pis = type.GetProperties();
			foreach (PropertyInfo pi in pis)
			{
				if (pi.Name.EndsWith("Specified", StringComparison.OrdinalIgnoreCase))
					continue;
				if (pi.Name.Equals("nullFieldList", StringComparison.OrdinalIgnoreCase))
					continue;
				if (pi.Name.Equals("customFieldList", StringComparison.OrdinalIgnoreCase))
					continue;

				// GetElementType returns null for non-array properties, so only array columns
				// become fields.
				Type elType = pi.PropertyType.GetElementType();
				if (elType != null)
				{
					// The custom field object only carries a field type for the Field constructor;
					// long columns are exposed as decimal.
					CustomRecordCustomField scf = new CustomRecordCustomField();
					switch (elType.Name)
					{
						case "SearchColumnSelectField":
						case "SearchColumnEnumSelectField":
						case "SearchColumnTextNumberField":
						case "SearchColumnStringField":
							scf.fieldType = CustomizationFieldType.textArea;
							break;
						case "SearchColumnDateField":
							scf.fieldType = CustomizationFieldType.datetime;
							break;
						case "SearchColumnDoubleField":
						case "SearchColumnLongField":
							scf.fieldType = CustomizationFieldType.@decimal;
							break;
						case "SearchColumnBooleanField":
							scf.fieldType = CustomizationFieldType.checkBox;
							break;
						default:
							throw new Exception(string.Format(Res.Common.UnhandledType_1P, elType.Name));
					}

					Field nsRecordField = new Field(scf);
					nsRecordField.Name = pi.Name;
					list.Add(nsRecordField);
				}
			}

			Field[] customFields = m_connection.GetCustomFields(Record);
			m_customFields = new Hashtable();
			foreach (Field customField in customFields)
			{
				customField.Name = "customFieldList." + customField.Name;
				m_customFields[customField.Name] = customField;
				list.Add(customField);
			}

			return (IField[])list.ToArray(typeof(IField));
		}

		/// <summary>
		/// Get field value.
		/// </summary>
		/// <param name="searchRow"></param>
		/// <param name="field"></param>
		/// <returns></returns>
		public object GetFieldValue(object searchRow, string field)
		{
			object value = null;

			if (searchRow == null)
				throw new ArgumentNullException("searchRow");
			if (string.IsNullOrEmpty(field))
				throw new ArgumentNullException("field");

			object basic = Utils.GetProperty(searchRow, "basic");

			if (m_customFields == null)
				GetFields();

			if (m_customFields.Contains(field))
			{
				// The prefix before the dot names the custom column array on the basic row.
				SearchColumnCustomField[] fields = (SearchColumnCustomField[])Utils.GetProperty(basic, field.Substring(0, field.IndexOf(".")));
				return _GetCustomFieldValue(fields, field);
			}
			else
			{
				PropertyInfo tpi = basic.GetType().GetProperty(field);
				value = tpi.GetValue(basic, null);
				if (value != null)
				{
					// Only the first element of a column array is read; an unspecified searchValue
					// gives null, and a RecordRef is reduced to its internalId.
					value = ((object[])value)[0];
					if (!Connection.IsValueSpecified(value, "searchValue"))
						return null;
					value = Utils.GetProperty(value, "searchValue");

					if (value is RecordRef)
						value = ((RecordRef)value).internalId;
				}
			}

			return value;
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Get custom field value.
		/// </summary>
		/// <param name="fields"></param>
		/// <param name="fieldName"></param>
		/// <returns></returns>
		private object _GetCustomFieldValue(SearchColumnCustomField[] fields, string fieldName)
		{
			object value = null;

			if (fields == null)
				return value;

			// search for field by internalId
			Field field = (Field)m_customFields[fieldName];
			if (field == null)
				throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, fieldName));

			// Finds the entry by internalId, ignoring case. Array values are joined with ";", each
			// ListOrRecordRef reduced to its internalId, so refs with ids 3 and 8 give "3;8".
			foreach (SearchColumnCustomField item in fields)
			{
				string internalId = (string)Utils.GetProperty(item, "internalId");
				if (internalId.Equals(field.InternalId, StringComparison.OrdinalIgnoreCase))
				{
					if (!Connection.IsValueSpecified(item, "searchValue"))
						break;

					value = Utils.GetProperty(item, "searchValue");
					if (value is Array)
					{
						string ltmp = string.Empty;
						foreach (object vitem in (Array)value)
						{
							if (!string.IsNullOrEmpty(ltmp))
								ltmp += ";";
							ltmp += _GetCustomFieldValue(vitem).ToString();
						}
						value = ltmp;
					}
					else
					{
						value = _GetCustomFieldValue(value);
					}

					break;
				}
			}

			return value;
		}

		/// <summary>
		/// Get custom field value.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private object _GetCustomFieldValue(object value)
		{
			object res = value;

			// Other values pass through unchanged.
			if (res is ListOrRecordRef)
			{
				res = ((ListOrRecordRef)res).internalId;
			}

			return res;
		}

		#endregion
	}
}
