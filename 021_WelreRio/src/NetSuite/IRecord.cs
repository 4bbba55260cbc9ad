/*
 * One record type. GetFields describes it, and NewRecord and the field value methods build and
 * read instances. GetRecordRef builds a reference from an id, and the composite methods read and
 * update child lists.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.NetSuite
{
	[Guid("9D9D325F-A172-4114-A398-AFC1800CADB4"), ComVisible(true)]
	public interface IRecord
	{
		string Name
		{
			get;
		}

		bool IsComposite
		{
			get;
		}

		object GetRecordRef(string id);
		IField[] GetFields();
		object NewRecord();
		void SetFieldValue(object record, string field, object value);
		object GetFieldValue(object record, string field);
		object[] GetCompositeData(object record, string id);
		void UpdateComposite(object record, string id, object list);
	}
}
