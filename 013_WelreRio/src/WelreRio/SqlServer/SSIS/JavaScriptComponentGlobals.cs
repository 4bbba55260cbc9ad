/*
 * Exposes SSIS component services to a Jurassic script as a global object. The increment functions
 * forward to a ComponentHelper, while error text and the locale and disposition settings go
 * through the component metadata. Type conversion calls into the pipeline library by reflection.
 * Helper and ComponentMetadata start null and are assigned through their setters after
 * construction, so both must be set before a script uses any member that needs them.
 * PopulateFunctions in the constructor is what makes the JSFunction and JSProperty members visible
 * to script.
 */
using System;
using System.Diagnostics;
using System.Reflection;

using Jurassic;
using Jurassic.Library;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;


namespace WelreRio.SqlServer.SSIS
{
    [DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    [DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    public class JavaScriptComponentGlobals : ObjectInstance
    {
        private bool isDesignMode = false;
        private IDTSComponentMetaData100 componentMetadata = null;
        private ComponentHelper helper = null;

        public JavaScriptComponentGlobals(ScriptEngine engine)
            : base(engine)
        {
            // Registers the attributed members on this object; without this call the script sees
            // none of the functions or properties below.
            this.PopulateFunctions();
        }

        [JSFunction(Name = "incrementRowsRead")]
        public void IncrementRowsRead(int numberOfRows = 1)
        {
            // Passes the count straight to the shared helper, so Helper must already be assigned
            // when a script calls this or any of the other increment functions.
            Helper.IncrementRowsRead(numberOfRows);
        }

        [JSFunction(Name = "incrementRowsWritten")]
        public void IncrementRowsWritten(int numberOfRows = 1)
        {
            Helper.IncrementRowsWritten(numberOfRows);
        }

        [JSFunction(Name = "incrementBytesRead")]
        public void IncrementBytesRead(int numberOfBytes = 1)
        {
            Helper.IncrementBytesRead(numberOfBytes);
        }

        [JSFunction(Name = "incrementBytesWritten")]
        public void IncrementBytesWritten(int numberOfBytes = 1)
        {
            Helper.IncrementBytesWritten(numberOfBytes);
        }

        [JSFunction(Name = "getErrorDescription")]
        public string GetErrorDescription(int hrError)
        {
            // Looks the error code's text up through the component metadata, which must be
            // assigned first.
            return ComponentMetadata.GetErrorDescription(hrError);
        }

        [JSFunction(Name = "getIdentificationStringByID")]
        public string GetIdentificationStringByID(int lID)
        {
            return String.Empty;
        }

        [JSFunction(Name = "convertTypeToDataType")]
        public int ConvertTypeToDataType(object type)
        {
            // Unwraps the script value to its CLR form and invokes the pipeline library's static
            // non-public ConvertTypeToDataType by reflection. The returned value is then unboxed
            // to an int for script.
            BindingFlags bindingFlags = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.InvokeMethod;

            return (int)typeof(Microsoft.SqlServer.Dts.Pipeline.PipelineComponent).InvokeMember(
                "ConvertTypeToDataType",
                bindingFlags,
                null,
                null,
                new object[] { TypeUtilities.UnwrapClrValues(type) });
        }

        [JSProperty(Name = "localeID", IsConfigurable = false)]
        public int LocaleID
        {
            get
            {
                // Reads and writes go directly to the component metadata, so a script change to
                // localeID is applied to the component itself at once.
                return ComponentMetadata.LocaleID;
            }
            set
            {
                ComponentMetadata.LocaleID = value;
            }
        }

        [JSProperty(Name = "usesDispositions", IsConfigurable = false)]
        public bool UsesDispositions
        {
            get
            {
                return ComponentMetadata.UsesDispositions;
            }
            set
            {
                ComponentMetadata.UsesDispositions = value;
            }
        }

        [JSProperty(Name = "isDesignMode", IsConfigurable = false)]
        public bool IsDesignMode
        {
            get { return isDesignMode; }
            internal set { isDesignMode = value; }
        }

        public IDTSComponentMetaData100 ComponentMetadata
        {
            get { return componentMetadata; }
            set { componentMetadata = value; }
        }

        internal ComponentHelper Helper
        {
            get { return helper; }
            set { helper = value; }
        }
    }
}
