/*
 * One action parameter: its type, value and default, editor, where it is placed in the request,
 * and whether it is required or REST-only.
 */
namespace WelreRio.Rest.Importer.Base.Adapter.Entity
{
    using System;

    internal interface IParameterEntity
    {
        string Type { get; set; }

        string Value { get; set; }

        string DefaultValue { get; set; }

        string Editor { get; set; }

        DataLocation Location { get; }

        bool IsRequired { get; set; }

        bool IsRestOnly { get; set; }

        string Name { get; }

        string Description { get; set; }
    }
}
