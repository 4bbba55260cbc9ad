using System;
using System.Collections.Generic;

namespace WelreRio.Rest.Importer.Base.Adapter.Entity
{
    interface IDataTypeMapEntity
    {
        String Type { get; set; }
        String Format { get; set; }

        /// <summary>
        /// Corresponding SSIS DataType
        /// </summary>
        String SsisDataType { get; }

        /// <summary>
        /// Template Resource Name to be used
        /// </summary>
        String Template { get; }

        /// <summary>
        /// Source data type and format for type conversion
        /// </summary>
        List<string> Source { get; set; }

        /// <summary>
        /// String representation of the Value
        /// </summary>
        String Value { get; set; }
    }
}
