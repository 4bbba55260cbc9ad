/*
 * One object type whose fields depend on an operation code, which GetFields and NewObject both
 * take. Instances are filled through SetFieldValue. Create, Update, Delete and Void work in
 * batches and return IStatus arrays.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Intuit.QuickBooks
{
	[Guid("04BB9F22-ABD2-4F2C-91F1-67F9CEF36EE7"), ComVisible(true)]
	public interface IObject
	{
		string Name
		{
			get;
		}

		bool IsComposite
		{
			get;
		}
		
		IField[] GetFields(uint operation);
		object NewObject(uint operation);
		void SetFieldValue(object instance, string field, object value);
		object GetFieldValue(object instance, string field);
		/// <summary>
		/// iterator is passed by ref, so the callee can update it between batches of batchSize.
		/// </summary>
		object[] GetData(object query, string[] fields, ref string iterator, int batchSize);
		IStatus[] Create(object[] list);
		IStatus[] Update(object[] list);
		void UpdateComposite(object instance, string key, object[] list);
		IStatus[] Delete(string[] list);
		IStatus[] Void(string[] list);
	}
}
