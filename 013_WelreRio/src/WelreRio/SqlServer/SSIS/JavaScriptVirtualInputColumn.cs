/*
 * Wraps one virtual input column so scripts can inspect its metadata. Most members are read-only
 * pass-throughs to IDTSVirtualInputColumn100. ID, description, name, new name and new description
 * can also be set, and each write goes straight to the column. Enum-valued members are converted
 * with TypeUtilities, and the object keeps no state besides the wrapped column. Instances come
 * from the column collection wrapper's lookups.
 */
using System;
using Jurassic;
using Jurassic.Library;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    [System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    public class JavaScriptVirtualInputColumn : ObjectInstance
    {
        IDTSVirtualInputColumn100 virtualInputColumn;

        public JavaScriptVirtualInputColumn(ScriptEngine engine, IDTSVirtualInputColumn100 virtualInputColumn)
            : base(engine)
        {
            this.virtualInputColumn = virtualInputColumn;
            PopulateFunctions();
        }

        #region Methods

        [JSFunction(Name = "describeRedirectedErrorCode")]
        public string DescribeRedirectedErrorCode(int hrErrorCode)
        {
            // Passes the script's integer error code to the column and returns the column's text
            // describing it.
            return virtualInputColumn.DescribeRedirectedErrorCode(hrErrorCode);
        }
        #endregion

        #region Properties

        [JSProperty(Name = "id", IsConfigurable = false)]
        public int ID
        {
            get { return virtualInputColumn.ID; }
            // Writes go directly to the underlying column, with no checks here.
            set { virtualInputColumn.ID = value; }
        }

        [JSProperty(Name = "description", IsConfigurable = false)]
        public string Description
        {
            get { return virtualInputColumn.Description; }
            set { virtualInputColumn.Description = value; }
        }

        [JSProperty(Name = "name", IsConfigurable = false)]
        public string Name
        {
            get { return virtualInputColumn.Name; }
            set { virtualInputColumn.Name = value; }
        }

        [JSProperty(Name = "objectType", IsConfigurable = false)]
        public object ObjectType
        {
            get { return TypeUtilities.WrapClrValues(Engine, virtualInputColumn.ObjectType); }
        }

        [JSProperty(Name = "identificationString", IsConfigurable = false)]
        public string IdentificationString
        {
            get { return virtualInputColumn.IdentificationString; }
        }

        [JSProperty(Name = "dataType", IsConfigurable = false)]
        public Jurassic.Library.JsEnumValue DataType
        {
            // The as cast yields null if wrapping does not produce a JsEnumValue, so in that case
            // the script sees null rather than an error.
            get { return TypeUtilities.WrapClrValues(Engine, virtualInputColumn.DataType) as Jurassic.Library.JsEnumValue; }
        }

        [JSProperty(Name = "length", IsConfigurable = false)]
        public int Length
        {
            // Length, precision and scale are read-only here; scripts cannot change them through
            // this wrapper.
            get { return virtualInputColumn.Length; }
        }

        [JSProperty(Name = "precision", IsConfigurable = false)]
        public int Precision
        {
            get { return virtualInputColumn.Precision; }
        }

        [JSProperty(Name = "scale", IsConfigurable = false)]
        public int Scale
        {
            get { return virtualInputColumn.Scale; }
        }

        [JSProperty(Name = "usageType", IsConfigurable = false)]
        public Jurassic.Library.JsEnumValue UsageType
        {
            // As with dataType, a wrapped value that is not a JsEnumValue comes back as null.
            get { return TypeUtilities.WrapClrValues(Engine, virtualInputColumn.UsageType) as JsEnumValue; }
        }

        [JSProperty(Name = "lineageID", IsConfigurable = false)]
        public int LineageID
        {
            // The lineage ID is the value JavaScriptVirtualInput.setUsageType and
            // getVirtualInputColumnByLineageID take to select this column.
            get { return virtualInputColumn.LineageID; }
        }

        [JSProperty(Name = "sourceComponent", IsConfigurable = false)]
        public string SourceComponent
        {
            get { return virtualInputColumn.SourceComponent; }
        }
        [JSProperty(Name = "newDescription", IsConfigurable = false)]
        public string NewDescription
        {
            get { return virtualInputColumn.NewDescription; }
            // Unlike description and name, these setters write the column's NewDescription and
            // NewName members.
            set { virtualInputColumn.NewDescription = value; }
        }
        [JSProperty(Name = "newName", IsConfigurable = false)]
        public string NewName
        {
            get { return virtualInputColumn.NewName; }
            set { virtualInputColumn.NewName = value; }
        }
        [JSProperty(Name = "codePage", IsConfigurable = false)]
        public int CodePage
        {
            get { return virtualInputColumn.CodePage; }
        }
        [JSProperty(Name = "sortKeyPosition", IsConfigurable = false)]
        public int SortKeyPosition
        {
            get { return virtualInputColumn.SortKeyPosition; }
        }
        [JSProperty(Name = "comparisonFlags", IsConfigurable = false)]
        public int ComparisonFlags
        {
            get { return virtualInputColumn.ComparisonFlags; }
        }
        [JSProperty(Name = "upstreamComponentName", IsConfigurable = false)]
        public string UpstreamComponentName
        {
            get { return virtualInputColumn.UpstreamComponentName; }
        }
        [JSProperty(Name = "isAssociatedWithOutputColumn", IsConfigurable = false)]
        public bool IsAssociatedWithOutputColumn
        {
            get { return virtualInputColumn.IsAssociatedWithOutputColumn; }
        }
        #endregion
    }
}
