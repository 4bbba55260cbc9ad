/*
 * Wraps one SSIS pipeline external metadata column as a Jurassic script object whose properties
 * read and write the underlying COM column directly, with no cached copy, so a change made from
 * script is at once a change to the column. Enum-valued properties go through TypeUtilities
 * wrapping on the way out and unwrapping on the way in. The custom property collection is handed
 * out as a further wrapper from the same family.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using Jurassic;
using Jurassic.Library;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Exposes a DtsPipeline ExternalMetadataColumn component to JavaScript.
    /// </summary>
    [System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    public class JavaScriptExternalMetadataColumn : ObjectInstance
    {
        /// <summary>
        /// The only state. Every property below goes through this reference, and nothing from the
        /// column is copied at construction.
        /// </summary>
        IDTSExternalMetadataColumn100 column;

        public JavaScriptExternalMetadataColumn(ScriptEngine engine, IDTSExternalMetadataColumn100 externalMetadataColumn)
            : base(engine)
        {
            this.column = externalMetadataColumn;
            // Registers the attributed members on this instance so script can reach them by the
            // names given in the attributes, such as id and dataType.
            this.PopulateFunctions();
        }

        [JSProperty(Name = "id", IsConfigurable = false)]
        public int ID
        {
            get
            {
                return this.column.ID;
            }
            set
            {
                this.column.ID = value;
            }
        }

        [JSProperty(Name = "description", IsConfigurable = false)]
        public string Description
        {
            get
            {
                return this.column.Description;
            }
            set
            {
                this.column.Description = value;
            }
        }

        [JSProperty(Name = "name", IsConfigurable = false)]
        public string Name
        {
            get
            {
                return this.column.Name;
            }
            set
            {
                this.column.Name = value;
            }
        }


        [JSProperty(Name = "objectType", IsConfigurable = false)]
        public object ObjectType
        {
            get
            {
                // Read-only. The value goes through TypeUtilities.WrapClrValues, so script gets an
                // engine-wrapped form of the enum rather than the raw CLR value.
                return TypeUtilities.WrapClrValues(this.Engine, this.column.ObjectType, false);
            }
        }

        [JSProperty(Name = "identificationString", IsConfigurable = false)]
        public string IdentificationString
        {
            get
            {
                // Read-only, because the property has no setter.
                return this.column.IdentificationString;
            }
        }

        [JSProperty(Name = "dataType", IsConfigurable = false)]
        public object DataType
        {
            get
            {
                // Wrapped the same way as objectType, and the setter below undoes this wrapping.
                return TypeUtilities.WrapClrValues(this.Engine, this.column.DataType, false);
            }
            set
            {
                // Reverses the getter: it unwraps the script value and casts it back to the
                // DataType enum, so a value read from dataType can be assigned straight back.
                this.column.DataType = (Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType)TypeUtilities.UnwrapClrValues(value);
            }
        }

        [JSProperty(Name = "length", IsConfigurable = false)]
        public int Length
        {
            get
            {
                return this.column.Length;
            }
            set
            {
                this.column.Length = value;
            }
        }

        [JSProperty(Name = "precision", IsConfigurable = false)]
        public int Precision
        {
            get
            {
                return this.column.Precision;
            }
            set
            {
                this.column.Precision = value;
            }
        }

        [JSProperty(Name = "scale", IsConfigurable = false)]
        public int Scale
        {
            get
            {
                return this.column.Scale;
            }
            set
            {
                this.column.Scale = value;
            }
        }

        [JSProperty(Name = "codePage", IsConfigurable = false)]
        public int CodePage
        {
            get
            {
                return this.column.CodePage;
            }
            set
            {
                this.column.CodePage = value;
            }
        }

        [JSProperty(Name = "mappedColumnID", IsConfigurable = false)]
        public int MappedColumnID
        {
            get
            {
                return this.column.MappedColumnID;
            }
            set
            {
                this.column.MappedColumnID = value;
            }
        }

        [JSProperty(Name = "customPropertyCollection", IsConfigurable = false)]
        public JavaScriptCustomPropertyCollection CustomPropertyCollection
        {
            get
            {
                // A fresh wrapper is built on every read, so two reads of customPropertyCollection
                // give distinct script objects over the same underlying collection, and comparing
                // them with === gives false.
                IDTSCustomPropertyCollection100 customProperties = this.column.CustomPropertyCollection;
                return new JavaScriptCustomPropertyCollection(this.Engine, customProperties);
            }
        }
    }
}
