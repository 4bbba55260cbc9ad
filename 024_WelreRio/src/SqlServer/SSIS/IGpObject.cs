/*
 * COM-visible contract for one GP object type, implemented by GpObject. It exposes properties as
 * columns, builds instances and reads or writes dotted property paths, and runs read, create,
 * update, delete and void calls. Names containing a dot are composite and go through
 * GetCompositeData and UpdateComposite.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[Guid("4e040afc-9597-4c36-a955-102667b12176")]
	[ComVisible(true)]
	public interface IGpObject
	{
		string Name { get; }
		bool IsComposite { get; }

		IGpProperty[] GetProperties(Boolean summary);
		object NewObject(Boolean summary);
		void SetPropertyValue(object instance, string property, object value);
		object GetPropertyValue(object instance, string property);
		
		object GetObjectById(object id);
		object[] GetData(string criteriaXML, Boolean summary);
		object[] GetCompositeData(object instance, string key);
		
		void Create(object instance);
		void Update(object instance);
		void UpdateComposite(object instance, string key, object list);
		void Delete(object id);
		void Void(object id);
	}
}
