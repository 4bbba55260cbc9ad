/*
 * Describes one field of an action's result: its SSIS type, length, key, array and unspecified
 * flags, template and references. GetChildren returns nested fields, so fields form a tree.
 */
using System.Collections.Generic;

namespace WelreRio.Rest.Importer.Base.Adapter.Entity
{
    interface IFieldEntity
    {
        string SSISType { get; set; }

        bool IsArray { get; set; }

        bool IsUnspecified { get; set; }

        bool IsKey { get; set; }

        int Length { get; set; }

        string Name { get; }

        string Description { get; set; }

        string ReferenceName { get; set; }
        List<string> AdditionalReferenceNames { get; set; }

        string Template { get; set; }


        ICollection<IFieldEntity> GetChildren();
    }
}
