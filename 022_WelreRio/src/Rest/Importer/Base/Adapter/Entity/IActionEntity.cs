/*
 * Describes one API operation taken from a specification: its HTTP method, path, name and id, with
 * its fields and parameters returned as collections.
 */
namespace WelreRio.Rest.Importer.Base.Adapter.Entity
{
    using System.Collections.Generic;

    internal interface IActionEntity
    {


        HttpMethod Method { get; }
        string Path { get; }
        string Description { get; }

        string ResultExpression { get; set; }
        string Name { get; }
        string ResourceName { get; set; }

        /// <summary>
        /// Settable, unlike Method and Path, so the kind can be assigned after the entity is
        /// created.
        /// </summary>
        ActionType ActionType { get; set; }

        string Id { get; }

        ICollection<IFieldEntity> GetFields();
        ICollection<IParameterEntity> GetParameters();
    }
}
