/*
 * Clears MethodSpecified on operations whose method is already the default, editing the connection
 * manager's resources in place. This covers read operations using GET, and create, update, upsert
 * or delete operations whose method equals that of the template resource named by the resource's
 * Template.
 */
using System.Linq;
using WelreRio.Rest.Configuration;
namespace WelreRio.SqlServer.SSIS
{
	internal sealed class RestConfigMinifier
	{
		public static void Minify(ConnectionManager cm)
		{
			// Without resources there is nothing to change; a missing template list only skips the
			// template comparison.
			if (cm.Resources?.Resource == null)
				return;
			var template = cm.Resources?.Template?.Resource;
			foreach (var resource in cm.Resources.Resource)
			{
				if (resource.Read != null)
				{
					foreach (var read in resource.Read)
					{
						if (read.MethodSpecified)
						{
							if (read.Method == methodType.GET) read.MethodSpecified = false;
						}
					}
				}

				if (template != null)
				{
					// The first template whose Name equals resource.Template is used; a flag is
					// cleared only when both sides specify a method and the two are equal.
					var parentResource = template.FirstOrDefault(e => e.Name == resource.Template);
					if (parentResource != null)
					{
						if (resource.Create != null && resource.Create.MethodSpecified && parentResource.Create != null && parentResource.Create.MethodSpecified && resource.Create.Method == parentResource.Create.Method) resource.Create.MethodSpecified = false;
						if (resource.Update != null && resource.Update.MethodSpecified && parentResource.Update != null && parentResource.Update.MethodSpecified && resource.Update.Method == parentResource.Update.Method) resource.Update.MethodSpecified = false;
						if (resource.Upsert != null && resource.Upsert.MethodSpecified && parentResource.Upsert != null && parentResource.Upsert.MethodSpecified && resource.Upsert.Method == parentResource.Upsert.Method) resource.Upsert.MethodSpecified = false;
						if (resource.Delete != null && resource.Delete.MethodSpecified && parentResource.Delete != null && parentResource.Delete.MethodSpecified && resource.Delete.Method == parentResource.Delete.Method) resource.Delete.MethodSpecified = false;
					}
				}
			}
		}
	}
}
