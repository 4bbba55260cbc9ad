/*
 * Maps a specification data type and optional format to either an SSIS data type or a template
 * string, chosen by whatever is assigned to Value. The source list starts empty.
 */
using System;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.Rest.Importer.Base.Adapter.Entity
{
    internal sealed class DataTypeMapEntity : IDataTypeMapEntity
    {
        private string value;

        private string type;
        private string format;
        private string ssisDataType;
        private string template;

        private List<string> sources;

        public DataTypeMapEntity(string type)
        {
            Type = type;
            Source = new List<string>();
        }

        public DataTypeMapEntity(string type, string format) : this(type)
        {
            Format = format;
        }
        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        public string Format
        {
            get { return format; }
            set { format = value; }
        }

        public string SsisDataType
        {
            get { return ssisDataType; }
            private set { ssisDataType = value; }
        }

        public string Template
        {
            get { return template; }
            private set { template = value; }
        }

        public List<string> Source
        {
            get { return sources; }
            set
            {
                sources = value;
            }
        }

        public string Value
        {
            get
            {
                return value;
            }
            set
            {
                // The raw value is kept as given. Exactly one of SsisDataType and Template is then
                // set from it and the other is cleared.
                this.value = value;

                DataType dataType;
                // Enum.TryParse is case-sensitive here and also accepts numeric strings. "DT_I4"
                // becomes SsisDataType, while "dt_i4" or any other text becomes Template; null
                // fails to parse and leaves both null.
                if (Enum.TryParse(value, out dataType))
                {
                    SsisDataType = value;
                    Template = null;
                    return;
                }

                Template = value;
                SsisDataType = null;
            }
        }
    }
}
