/*
 * Assembles a ConnectionManager in steps: a base from a document entity with a pagination style
 * and property path, the base template resource, script modules, resources, actions, template
 * fields and authentications. BuildConfiguration then returns the finished ConnectionManager, and
 * each singular Add method has a plural form that takes a sequence.
 */
namespace WelreRio.Rest.Importer.Base.Builder
{
    using WelreRio.Rest;
    using WelreRio.Rest.Configuration;
    using WelreRio.Rest.Importer.Base.Adapter.Entity;
    using WelreRio.SqlServer.SSIS;
    using System.Collections.Generic;

    interface IBuilder
    {
        void AddBase(IDocumentEntity entity, PaginationStyle paginationStyle, string[] propertyPath);

        void AddBaseTemplateResource();

        void AddScriptModule(string file, string name);

        void AddResource(string path, string templateFileName = null);

        void AddAction(IActionEntity entity);

        void AddTemplateFields(IEnumerable<IFieldEntity> entities);

        void AddTemplateField(IFieldEntity entity);

        void AddAuthentications(IEnumerable<IAuthenticationEntity> entities);

        void AddAuthentication(IAuthenticationEntity entity);

        ConnectionManager BuildConfiguration();
    }
}
