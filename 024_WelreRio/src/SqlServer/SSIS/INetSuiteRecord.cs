/*
 * COM-visible contract for one record type. It lists fields, builds records, reads and writes
 * field values by name, and makes record references from ids. It also gets and replaces child
 * lists of composite records.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[Guid("30563E8F-5395-4e36-B865-8761A24DD6E9")]
	[ComVisible(true)]
	public interface INetSuiteRecord
	{
		string Name { get; }
		Boolean IsComposite { get; }

		Object GetRecordRef(string id);

		INetSuiteField[] GetFields();
		Object NewRecord();
		void SetFieldValue(object record, string field, object value);
		Object GetFieldValue(object record, string field);

		Object[] GetCompositeData(object record, string id);
		void UpdateComposite(object record, string id, object list);
	}
}
