/*
 * Describes one REST action passed to the builder's AddAction: HTTP method, path, names, result
 * expression and action type, with its fields and parameters returned as collections.
 */
namespace WelreRio.Rest.Importer.Base.Adapter.Entity
{
    using WelreRio.Rest.Configuration;
    using System.Collections.Generic;
 
    interface IActionEntity
    {
        HttpMethod Method { get; }

        string Path { get; }

        string Description { get; }

        string ResultExpression { get; set; }

        string Name { get; }

        string ResourceName { get; set; }

        ActionType ActionType { get; set; }

        string Id { get; }

        ICollection<IFieldEntity> GetFields();

        ICollection<IParameterEntity> GetParameters();
    }
}
