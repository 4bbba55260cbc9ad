/*
 * One object type. GetProperties and NewObject take a summary flag, and instances are read and
 * filled through GetPropertyValue and SetPropertyValue. Create and Update act on a single
 * instance, and Delete and Void act on a single id.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.Gp
{
	[Guid("2363CA9D-D405-4F71-B619-AC19F66ACA4D"), ComVisible(true)]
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

		IProperty[] GetProperties(bool summary);
		object NewObject(bool summary);
		void SetPropertyValue(object instance, string property, object value);
		object GetPropertyValue(object instance, string property);
		object GetObjectById(object id);
		/// <summary>
		/// iterator is passed by ref, so the callee can change it from one call to the next.
		/// </summary>
		object[] GetData(string criteriaXML, bool summary, ref string iterator);
		object[] GetCompositeData(object instance, string key);
        void Create(object instance);
		void Update(object instance);
		void UpdateComposite(object instance, string key, object list);
		void Delete(object id);
		void Void(object id);
	}
}
