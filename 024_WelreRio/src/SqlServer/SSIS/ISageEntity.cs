/*
 * COM-visible contract for one entity type, whose property values are set and read as strings.
 * Read returns an enumerator over a query fetched in batches of batchSize. Create, Update and
 * Delete each take one entity and return an object array.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[Guid("3B3DFE66-1741-4e94-91A8-FAC8F6C44F8F")]
	[ComVisible(true)]
	public interface ISageEntity
	{
		string Name { get; }
		bool IsComposite { get; }

		ISageProperty[] GetProperties();
		void SetPropertyValue(object entity, string property, string value);
		string GetPropertyValue(object entity, string property);

		System.Collections.IEnumerator Read(string query, int batchSize);

		object NewEntity();

		object[] Create(object entity);
		object[] Update(object entity);
		void UpdateComposite(object entity, string id, object[] list);
		object[] Delete(object entity);
	}
}
