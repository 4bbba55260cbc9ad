/*
 * Adapts Connection to IAxConnection and supplies the field metadata type that the field queries
 * return. TableField reads six values from a dictionary-field object once, in its constructor, so
 * its properties are plain stored values that later reads don't fetch again.
 */
using System.Collections;

using WelreRio.SqlServer.SSIS;

using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.Dynamics.AX
{
	#region Connection
	/// <summary>
	/// Summary description for AxaptaConnector.
	/// </summary>
	internal sealed class ConnectionLegacy : Connection, IAxConnection
	{
		#region Construction
		public ConnectionLegacy()
		{
		}
		#endregion

		#region IAxConnection Members

		IAxTableField[] IAxConnection.GetTableFields(string tableName)
		{
			// The conversion works because AddTableFields stores only TableFieldLegacy instances,
			// which implement IAxTableField.
			return (IAxTableField[])(new ArrayList(base.GetTableFields(tableName)).ToArray(typeof(IAxTableField)));
		}
		#endregion
	};
	#endregion

	#region Table Field
	internal class TableField : ITableField
	{
		#region Construction
		/// <summary>
		/// Every value comes through AxaptaObject.Call, so dictField must still be live here;
		/// disposing it stays with the caller.
		/// </summary>
		public TableField(AxaptaObject dictField)
		{
            m_id = (int)dictField.Call(af.S.A.bme(-516174367));
            m_name = (string)dictField.Call(af.S.A.bme(-516174394));
            m_fieldType = (int)dictField.Call(af.S.A.bme(-516174440));
            m_length = (int)dictField.Call(af.S.A.bme(-516174455));
            m_rights = (int)dictField.Call(af.S.A.bme(-516174470));
                m_arraySize = (int)dictField.Call(af.S.A.bme(-516174407));
		}
		#endregion

		#region Properties
		public int Id
		{
			get
			{
				return m_id;
			}
		}

		public string Name
		{
			get
			{
				return m_name;
			}
		}

		public int FieldType
		{
			get
			{
				return m_fieldType;
			}
		}

		public int Length
		{
			get
			{
				return m_length;
			}
		}

		public int Rights
		{
			get
			{
				return m_rights;
			}
		}

		public int ArraySize
		{
			get
			{
				return m_arraySize;
			}
		}
		#endregion

		#region Class Variables
		int m_id;
		string m_name;
		int m_fieldType;
		int m_length;
		int m_rights;
		int m_arraySize;
		#endregion
	};
	#endregion

	#region Table Field
	internal sealed class TableFieldLegacy : TableField, IAxTableField
	{
		#region Construction
		public TableFieldLegacy(AxaptaObject dictField) : base (dictField)
        {
        }
		#endregion        
	};
	#endregion
}
