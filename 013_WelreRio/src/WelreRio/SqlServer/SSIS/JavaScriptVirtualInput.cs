/*
 * Wraps one pipeline virtual input for Jurassic scripts, passing each property read or write
 * straight to the IDTSVirtualInput100 it holds. Enum-typed values are wrapped for the script. The
 * column collection is returned as a JavaScriptVirtualInputColumnCollection, so scripts can reach
 * individual columns and their lineage IDs, which setUsageType takes. Apart from the wrapped
 * input, no state is kept.
 */
using System;
using Jurassic;
using Jurassic.Library;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    [System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    public class JavaScriptVirtualInput : ObjectInstance
    {
        IDTSVirtualInput100 virtualInput;

        public JavaScriptVirtualInput(ScriptEngine engine, IDTSVirtualInput100 virtualInput)
            : base(engine)
        {
            this.virtualInput = virtualInput;
            PopulateFunctions();
        }

        [JSFunction(Name = "setUsageType")]
        public int SetUsageType(int lLineageID,
                                object eUsageType)
        {
            // The unwrapped value has to unbox to DTSUsageType; a value of another type, such as a
            // plain double, makes the cast throw InvalidCastException. The interface's int result
            // is returned unchanged.
            return virtualInput.SetUsageType(
                                lLineageID,
                                (DTSUsageType)TypeUtilities.UnwrapClrValues(eUsageType));
        }

        [JSProperty(Name = "id", IsConfigurable = false)]
        public int ID
        {
            get { return virtualInput.ID; }
            set { virtualInput.ID = value; }
        }
        [JSProperty(Name = "description", IsConfigurable = false)]
        public string Description
        {
            get { return virtualInput.Description; }
            set { virtualInput.Description = value; }
        }
        [JSProperty(Name = "name", IsConfigurable = false)]
        public string Name
        {
            get { return virtualInput.Name; }
            set { virtualInput.Name = value; }
        }
        [JSProperty(Name = "objectType", IsConfigurable = false)]
        public object ObjectType
        {
            // Wrapped through TypeUtilities because the value is not a plain string or number.
            get { return TypeUtilities.WrapClrValues(Engine, virtualInput.ObjectType); }
        }
        [JSProperty(Name = "identificationString", IsConfigurable = false)]
        public string IdentificationString
        {
            get { return virtualInput.IdentificationString; }
        }
        [JSProperty(Name = "virtualInputColumnCollection", IsConfigurable = false)]
        public JavaScriptVirtualInputColumnCollection VirtualInputColumnCollection
        {
            get
            {
                // A new wrapper is built on every read, so two reads give different script objects
                // over the same collection.
                IDTSVirtualInputColumnCollection100 columns = virtualInput.VirtualInputColumnCollection;

                JavaScriptVirtualInputColumnCollection virtualInputColumnCollection =
                        new JavaScriptVirtualInputColumnCollection(Engine, columns);
                return virtualInputColumnCollection;
            }
        }
        [JSProperty(Name = "isSorted", IsConfigurable = false)]
        public bool IsSorted
        {
            get { return virtualInput.IsSorted; }
        }
        [JSProperty(Name = "sourceLocale", IsConfigurable = false)]
        public int SourceLocale
        {
            get { return virtualInput.SourceLocale; }
        }
    }
}
