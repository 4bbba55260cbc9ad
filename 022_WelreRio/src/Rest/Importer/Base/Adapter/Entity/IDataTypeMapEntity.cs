/*
 * Pairs a specification type and format with an SSIS data type name, along with a template, a list
 * of sources and a value.
 */
namespace WelreRio.Rest.Importer.Base.Adapter.Entity
{
    using System;
    using System.Collections.Generic;

    internal interface IDataTypeMapEntity
    {
        string Type { get; set; }

        string Format { get; set; }

        string SsisDataType { get; }

        string Template { get; }

        List<string> Source { get; set; }

        string Value { get; set; }
    }
}
