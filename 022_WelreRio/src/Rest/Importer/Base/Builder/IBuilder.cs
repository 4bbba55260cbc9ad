/*
 * Assembles a ConnectionManager step by step. The Add methods collect base settings, pagination,
 * script modules, resources, actions, template fields and authentications, and BuildConfiguration
 * returns the result. Plural Add methods take a sequence, and singular ones take a single entity.
 */
namespace WelreRio.Rest.Importer.Base.Builder
{
    using WelreRio.Rest.Configuration;
    using WelreRio.Rest.Importer.Base.Adapter.Entity;
    using System.Collections.Generic;

    internal interface IBuilder
    {
        void AddBase(IDocumentEntity documentEntity, PaginationStyle paginationStyle, string[] paginationParams);
        void AddBaseTemplateResource();
        void AddScriptModule(string fileName, string src);
        /// <summary>
        /// Content is optional, so a resource can be added by name alone.
        /// </summary>
        void AddResource(string name, string content = null);
        void AddAction(IActionEntity action);
        void AddTemplateFields(IEnumerable<IFieldEntity> fields);
        void AddTemplateField(IFieldEntity field);
        void AddAuthentications(IEnumerable<IAuthenticationEntity> securities);
        void AddAuthentication(IAuthenticationEntity security);
        ConnectionManager BuildConfiguration();
    }
}
