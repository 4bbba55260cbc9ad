/*
 * Pairs a type and format with an SSIS data type and template, alongside a settable list of
 * sources and a value.
 */
namespace WelreRio.Rest.Importer.Base.Adapter.Entity
{
    using System.Collections.Generic;

    interface IDataTypeMapEntity
    {
        string Type { get; set; }

        string Format { get; set; }

        string SsisDataType { get; }

        string Template { get; }

        List<string> Source { get; set; }

        string Value { get; set; }
    }
}
