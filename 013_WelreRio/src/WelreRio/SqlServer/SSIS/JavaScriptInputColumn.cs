/*
 * Exposes one SSIS input column, an IDTSInputColumn100, to Jurassic scripts. Every property reads,
 * and where a setter exists writes, the live column directly. Enum-typed values are wrapped with
 * TypeUtilities.WrapClrValues on read. The writable ones are unwrapped and cast to DTSUsageType or
 * DTSRowDisposition on write. Its custom property collection is handed out as a new wrapper on
 * each access. Type information (data type, length, precision, scale, code page) is read-only from
 * script. Identity and mapping values (id, lineageID, mappedColumnID, externalMetadataColumnID)
 * can be written.
 */
using System;
using Jurassic;
using Jurassic.Library;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    [System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    public class JavaScriptInputColumn : ObjectInstance
    {
        private IDTSInputColumn100 inputColumn;

        public JavaScriptInputColumn(ScriptEngine engine, IDTSInputColumn100 inputColumn)
            : base(engine)
        {
            this.inputColumn = inputColumn;

            PopulateFunctions();
        }

        /// <summary>
        /// Passes the error code to the column and returns its description string unchanged.
        /// </summary>
        [JSFunction(Name = "describeRedirectedErrorCode")]
        public string DescribeRedirectedErrorCode(int hrErrorCode)
        {
            return this.inputColumn.DescribeRedirectedErrorCode(hrErrorCode);
        }

        /// <summary>
        /// Writable from script. The new value goes straight to the column's ID, with no check
        /// here.
        /// </summary>
        [JSProperty(Name = "id", IsConfigurable = false)]
        public int ID
        {
            get { return this.inputColumn.ID; }
            set { this.inputColumn.ID = value; }
        }

        [JSProperty(Name = "description", IsConfigurable = false)]
        public string Description
        {
            get { return this.inputColumn.Description; }
            set { this.inputColumn.Description = value; }
        }

        [JSProperty(Name = "name", IsConfigurable = false)]
        public string Name
        {
            get { return this.inputColumn.Name; }
            set { this.inputColumn.Name = value; }
        }

        [JSProperty(Name = "objectType", IsConfigurable = false)]
        public object ObjectType
        {
            get { return TypeUtilities.WrapClrValues(Engine, this.inputColumn.ObjectType); }
        }

        [JSProperty(Name = "identificationString", IsConfigurable = false)]
        public string IdentificationString
        {
            get { return this.inputColumn.IdentificationString; }
        }

        /// <summary>
        /// Read-only. The data type enum is wrapped for the script, and there is no setter, so a
        /// script cannot change the column's type through this object.
        /// </summary>
        [JSProperty(Name = "dataType", IsConfigurable = false)]
        public object DataType
        {
            get { return TypeUtilities.WrapClrValues(Engine, this.inputColumn.DataType); }
        }

        /// <summary>
        /// Length, precision and scale are read-only pass-throughs of the column's type details.
        /// </summary>
        [JSProperty(Name = "length", IsConfigurable = false)]
        public int Length
        {
            get { return this.inputColumn.Length; }
        }

        [JSProperty(Name = "precision", IsConfigurable = false)]
        public int Precision
        {
            get { return this.inputColumn.Precision; }
        }

         [JSProperty(Name = "scale", IsConfigurable = false)]
        public int Scale
        {
            get { return this.inputColumn.Scale; }
        }

        /// <summary>
        /// The setter unwraps the script value and casts it to DTSUsageType. A value that does not
        /// unwrap to that enum type throws InvalidCastException.
        /// </summary>
        [JSProperty(Name = "usageType", IsConfigurable = false)]
        public object UsageType
        {
            get { return TypeUtilities.WrapClrValues(Engine, this.inputColumn.UsageType); }
            set { this.inputColumn.UsageType = (DTSUsageType)TypeUtilities.UnwrapClrValues(value); }
        }

        /// <summary>
        /// Each read builds a new JavaScriptCustomPropertyCollection over the live collection, so
        /// repeated reads give distinct script objects.
        /// </summary>
        [JSProperty(Name = "customPropertyCollection", IsConfigurable = false)]
        public JavaScriptCustomPropertyCollection CustomPropertyCollection
        {
            get
            {
                IDTSCustomPropertyCollection100 propertyCollection = this.inputColumn.CustomPropertyCollection;
                return new JavaScriptCustomPropertyCollection(Engine, propertyCollection);
            }
        }

        /// <summary>
        /// Writable. The value is stored on the column as given, with no check that it matches an
        /// upstream column.
        /// </summary>
        [JSProperty(Name = "lineageID", IsConfigurable = false)]
        public int LineageID
        {
            get { return this.inputColumn.LineageID; }
            set { this.inputColumn.LineageID = value; }
        }

        /// <summary>
        /// Writable pass-through with no validation here.
        /// </summary>
        [JSProperty(Name = "mappedColumnID", IsConfigurable = false)]
        public int MappedColumnID
        {
            get { return this.inputColumn.MappedColumnID; }
            set { this.inputColumn.MappedColumnID = value; }
        }

        [JSProperty(Name = "codePage", IsConfigurable = false)]
        public int CodePage
        {
            get { return this.inputColumn.CodePage; }
        }

        [JSProperty(Name = "isValid", IsConfigurable = false)]
        public bool IsValid
        {
            get { return this.inputColumn.IsValid; }
        }

        [JSProperty(Name = "sortKeyPosition", IsConfigurable = false)]
        public int SortKeyPosition
        {
            get { return this.inputColumn.SortKeyPosition; }
        }

        [JSProperty(Name = "comparisonFlags", IsConfigurable = false)]
        public int ComparisonFlags
        {
            get { return this.inputColumn.ComparisonFlags; }
        }

        [JSProperty(Name = "upstreamComponentName", IsConfigurable = false)]
        public string UpstreamComponentName
        {
            get { return this.inputColumn.UpstreamComponentName; }
        }

        /// <summary>
        /// Wrap on read, and unwrap with a cast to DTSRowDisposition on write. A value of any other
        /// type makes the cast throw.
        /// </summary>
        [JSProperty(Name = "errorRowDisposition", IsConfigurable = false)]
        public object ErrorRowDisposition
        {
            get { return TypeUtilities.WrapClrValues(Engine, this.inputColumn.ErrorRowDisposition); }
            set { this.inputColumn.ErrorRowDisposition = (DTSRowDisposition)TypeUtilities.UnwrapClrValues(value); }
        }

        /// <summary>
        /// Same handling as errorRowDisposition, applied to the truncation disposition.
        /// </summary>
        [JSProperty(Name = "truncationRowDisposition", IsConfigurable = false)]
        public object TruncationRowDisposition
        {
            get { return TypeUtilities.WrapClrValues(Engine, this.inputColumn.TruncationRowDisposition); }
            set { this.inputColumn.TruncationRowDisposition = (DTSRowDisposition)TypeUtilities.UnwrapClrValues(value); }
        }

        [JSProperty(Name = "errorOrTruncationOperation", IsConfigurable = false)]
        public string ErrorOrTruncationOperation
        {
            get { return this.inputColumn.ErrorOrTruncationOperation; }
            set { this.inputColumn.ErrorOrTruncationOperation = value; }
        }

        /// <summary>
        /// Writable pass-through. The value goes to the column unchanged.
        /// </summary>
        [JSProperty(Name = "externalMetadataColumnID", IsConfigurable = false)]
        public int ExternalMetadataColumnID
        {
            get { return this.inputColumn.ExternalMetadataColumnID; }
            set { this.inputColumn.ExternalMetadataColumnID = value; }
        }

        /// <summary>
        /// Read-only pass-through of the column's flag.
        /// </summary>
        [JSProperty(Name = "isAssociatedWithOutputColumn", IsConfigurable = false)]
        public bool IsAssociatedWithOutputColumn
        {
            get { return this.inputColumn.IsAssociatedWithOutputColumn; }
        }
    }
}
