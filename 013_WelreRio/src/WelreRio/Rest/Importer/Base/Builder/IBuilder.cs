/*
 * Assembles a ConnectionManager configuration from imported API entities. Callers add the base
 * document with its pagination style and element filter, then template resources, script modules,
 * actions, template fields and authentications, singly or as collections, and BuildConfiguration
 * returns the result.
 */
using System.Collections.Generic;
using WelreRio.Rest.Configuration;
using WelreRio.Rest.Importer.Base.Adapter.Entity;

namespace WelreRio.Rest.Importer.Base.Builder
{
    interface IBuilder
    {
        void AddBase(IDocumentEntity documentEntity, PaginationStyle paginationStyle, string[] elementsFilter);

        void AddBaseTemplateResource();

        void AddScriptModule(string content, string name);

        void AddResource(string content, string name = null);

        void AddAction(IActionEntity action);

        void AddTemplateFields(IEnumerable<IFieldEntity> fields);

        void AddTemplateField(IFieldEntity field);

        void AddAuthentications(IEnumerable<IAuthenticationEntity> authenticationEntities);

        void AddAuthentication(IAuthenticationEntity authenticationEntity);

        ConnectionManager BuildConfiguration();
    }
}
