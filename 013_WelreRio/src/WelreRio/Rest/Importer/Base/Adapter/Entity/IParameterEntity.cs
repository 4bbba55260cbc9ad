/*
 * Describes one parameter of an action: its type, value, default, editor, location, and whether it
 * is required or REST-only.
 */
namespace WelreRio.Rest.Importer.Base.Adapter.Entity
{
    interface IParameterEntity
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
