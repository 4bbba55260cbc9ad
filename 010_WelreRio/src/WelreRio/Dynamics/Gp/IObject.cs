/*
 * Declares per-object data access: GetProperties describes fields, NewObject makes an instance,
 * and SetPropertyValue and GetPropertyValue reach values by property name. Create, Update and
 * UpdateComposite take an instance, while Delete and Void take an id.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.Gp
{
	[ComVisible(true), Guid("9CEFACD6-EE88-4f84-B9F7-73C48A039554")]
	public interface IObject
	{
		string Name { get; }
		bool IsComposite { get; }
		IProperty[] GetProperties(bool summary);
		object NewObject(bool summary);
		void SetPropertyValue(object instance, string property, object value);
		object GetPropertyValue(object instance, string property);
		object GetObjectById(object id);
		/// <summary>
		/// The iterator is passed by ref, so a call can hand back a new value for the caller to
		/// pass into the next GetData call.
		/// </summary>
		object[] GetData(string criteriaXML, bool summary, ref string iterator);
		object[] GetCompositeData(object instance, string key);
		void Create(object instance);
		void Update(object instance);
		void UpdateComposite(object instance, string key, object list);
		void Delete(object id);
		void Void(object id);
	}

	[ComVisible(true), Guid("A6F393B9-91CE-48e5-9DA8-B9555A7EFC76")]
	public interface IProperty
	{
		string Name { get; }
		bool IsKey { get; }
		int PropertyType { get; }
		int Length { get; }
		int Precision { get; }
		int Scale { get; }
	}
}
