/*
 * One resource type. Parameters, endpoint and locale are set on it, and GetFields and NewResource
 * describe and build instances. GetData reads in batches with a by-ref iterator. Create, Update,
 * Delete and Upsert send arrays and return IStatus results, and the composite methods read and
 * update the child lists of one resource.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Rest
{
	[Guid("8DBD970A-2E30-4CD9-AEBA-FACA5F8039FB"), ComVisible(true)]
	public interface IResourceManager
	{
		string Name
		{
			get;
		}

		string Composite
		{
			get;
		}

		string ExtendMetadata
		{
			get;
			set;
		}

		string Endpoint
		{
			get;
			set;
		}

		/// <summary>
		/// Write-only; no getter is declared.
		/// </summary>
		int LocaleID
		{
			set;
		}

		void SetParameters(string[] parameters);
		string[] GetCollections();
		IField[] GetFields();
		object NewResource();
		void SetFieldValue(object instance, string name, object value);
		object GetFieldValue(object instance, string name);
		object[] GetData(string[] fields, int batchSize, ref string iterator);
		IStatus[] Create(object[] list);
		IStatus[] Update(object[] list);
		IStatus[] Delete(object[] list);
		IStatus[] Upsert(object[] list);
		object[] GetCompositeData(object resource);
		void UpdateComposite(object resource, object[] list);
	}
}
