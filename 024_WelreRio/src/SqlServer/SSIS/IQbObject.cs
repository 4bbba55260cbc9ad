/*
 * COM-visible contract for one object type whose fields and new instances depend on an operation
 * code. GetData reads in batches of batchSize, carrying a ref iterator string between calls.
 * Create, Update, Delete and Void work on arrays and return IQbStatus results.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[Guid("E8DA9A4D-D60F-4fc2-8FC6-C2B2B6B51A27")]
	[ComVisible(true)]
	public interface IQbObject
	{
		string Name { get; }
		bool IsComposite { get; }

		IQbField[] GetFields(UInt32 operation);
		object NewObject(UInt32 operation);
		void SetFieldValue(object instance, string field, object value);
		object GetFieldValue(object instance, string field);

		Object[] GetData(string query, string[] fields, ref string iterator, Int32 batchSize);
		
		IQbStatus[] Create(Object[] list);
		IQbStatus[] Update(Object[] list);
		void UpdateComposite(object instance, string key, Object[] list);
		IQbStatus[] Delete(string[] list);
		IQbStatus[] Void(string[] list);
	}
}
