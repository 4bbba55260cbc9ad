/*
 * Describes one imported REST action: its method, path, name, id and result expression, with the
 * fields of its result from GetFields and its parameters from GetParameters.
 */
using System.Collections.Generic;

namespace WelreRio.Rest.Importer.Base.Adapter.Entity
{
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
