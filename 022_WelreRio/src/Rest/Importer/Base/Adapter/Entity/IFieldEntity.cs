/*
 * One data field of an action: its SSIS type, length, array, key and unspecified flags, and
 * reference names. GetChildren returns nested fields, so fields form a tree.
 */
namespace WelreRio.Rest.Importer.Base.Adapter.Entity
{
    using System.Collections.Generic;

    internal interface IFieldEntity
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
