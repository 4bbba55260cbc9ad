/*
 * Describes a field returned by an action's GetFields or passed to AddTemplateField(s): SSIS type,
 * length, array, key and unspecified flags, and reference names. GetChildren returns further
 * IFieldEntity items, so fields can nest into a tree.
 */
namespace WelreRio.Rest.Importer.Base.Adapter.Entity
{
    using System.Collections.Generic;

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
