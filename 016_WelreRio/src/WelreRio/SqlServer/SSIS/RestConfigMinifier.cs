/*
 * Clears MethodSpecified flags, in place, on a connection's resources where the method is already
 * implied. A Read entry using GET is always cleared. Create, Update, Upsert and Delete are cleared
 * when the resource's template specifies the same method. Resources without a matching template
 * are affected only by the GET rule.
 */
using System.Linq;
using WelreRio.Rest.Configuration;
using ConnectionManager = WelreRio.Rest.Configuration.ConnectionManager;
using Resource = WelreRio.Rest.Configuration.Resource;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class RestConfigMinifier
    {
        public static void Minify(ConnectionManager connection)
        {
            // With no resources there is nothing to change.
            if (connection.Resources?.Resource == null)
                return;

            // Templates may be absent, in which case only the Read GET rule applies.
            var templates = connection.Resources?.Template?.Resource;

            var resources = connection.Resources.Resource;
            for (var i = 0; i < resources.Length; i++)
            {
                var resource = resources[i];

                if (resource.Read != null)
                {
                    foreach (var read in resource.Read)
                    {
                        // GET is treated as the implied method for reads, so an explicit GET is
                        // dropped.
                        if (read.MethodSpecified && read.Method == httpVerbType.GET)
                        {
                            read.MethodSpecified = false;
                        }
                    }
                }

                Resource templateResource;
                if (templates != null)
                {
                    // The first template with an equal name is used. A resource with no Template
                    // name matches only a template whose Name is also null.
                    templateResource = templates.FirstOrDefault(e => e.Name == resource.Template);
                    if (templateResource != null)
                    {
                        // Both sides must specify the method explicitly and the values must be
                        // equal. For example, POST on the resource and POST on the template clears
                        // the flag, but if the template leaves it unspecified the flag is kept.
                        if (resource.Create != null && resource.Create.MethodSpecified
                            && templateResource.Create != null && templateResource.Create.MethodSpecified
                            && resource.Create.Method == templateResource.Create.Method)
                        {
                            resource.Create.MethodSpecified = false;
                        }
                        if (resource.Update != null && resource.Update.MethodSpecified
                            && templateResource.Update != null && templateResource.Update.MethodSpecified
                            && resource.Update.Method == templateResource.Update.Method)
                        {
                            resource.Update.MethodSpecified = false;
                        }
                        if (resource.Upsert != null && resource.Upsert.MethodSpecified
                            && templateResource.Upsert != null && templateResource.Upsert.MethodSpecified
                            && resource.Upsert.Method == templateResource.Upsert.Method)
                        {
                            resource.Upsert.MethodSpecified = false;
                        }
                        if (resource.Delete != null && resource.Delete.MethodSpecified
                            && templateResource.Delete != null && templateResource.Delete.MethodSpecified
                            && resource.Delete.Method == templateResource.Delete.Method)
                        {
                            resource.Delete.MethodSpecified = false;
                        }
                    }
                }
            }
        }
    }
}
