/*
 * One entity type. GetAttributes lists its fields, and NewEntity makes a record that
 * SetAttributeValue and GetAttributeValue fill and read. The batch methods send record arrays and
 * return IStatus results.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.Crm {
	[Guid("8E3D7901-CF2D-401F-8DC9-E0E94C4969ED"), ComVisible(true)]
	public interface IEntity {
		string Name {
			get;
		}

		IAttribute[] GetAttributes();
		object NewEntity();
		void SetAttributeValue(object entity, string name, object value);
		object GetAttributeValue(object entity, string name);

		IStatus[] Create(object[] list, UpdateOptions options);
		IStatus[] Update(object[] list, UpdateOptions options);
		IStatus[] Upsert(object[] list, UpdateOptions options);
		IStatus[] Delete(object[] list);
	}
}
