/*
 * Exposes a virtual input column collection to scripts. Scripts can count columns, look them up by
 * ID, lineage ID, name or index, and reorder them. Each lookup that finds a column wraps it in a
 * new JavaScriptVirtualInputColumn, and nothing is cached. Reading a missing property treats the
 * key as an index when it parses as an integer and otherwise hands it to the collection indexer as
 * a key. Any failure there becomes a script Error.
 */
using System;
using Jurassic;
using Jurassic.Library;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    [System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    public class JavaScriptVirtualInputColumnCollection : WelreRio.Rest.JsMissingPropertyObject
    {
        IDTSVirtualInputColumnCollection100 virtualInputColumnCollection;

        public JavaScriptVirtualInputColumnCollection(ScriptEngine engine, IDTSVirtualInputColumnCollection100 inputVirtualColumnCollection)
            : base(engine)
        {
            virtualInputColumnCollection = inputVirtualColumnCollection;
            PopulateFunctions();
        }

        [JSFunction(Name = "setIndex")]
        public void SetIndex(int lOldIndex, int lNewIndex)
        {
            // Moves a column from one position to another inside the collection.
            virtualInputColumnCollection.SetIndex(lOldIndex, lNewIndex);
        }

        [JSFunction(Name = "getObjectByID")]
        public JavaScriptVirtualInputColumn GetObjectByID(int lID)
        {
            // Unlike findObjectByID, the result is wrapped without a null check.
            IDTSVirtualInputColumn100 c = virtualInputColumnCollection.GetObjectByID(lID);
            return new JavaScriptVirtualInputColumn(Engine, c);
        }

        [JSFunction(Name = "getObjectIndexByID")]
        public int GetObjectIndexByID(int lID)
        {
            return virtualInputColumnCollection.GetObjectIndexByID(lID);
        }

        [JSFunction(Name = "findObjectByID")]
        public JavaScriptVirtualInputColumn FindObjectByID(int lID)
        {
            // Find can return null for an unknown ID; that null reaches the script as null instead
            // of as a wrapper around nothing.
            IDTSVirtualInputColumn100 c = virtualInputColumnCollection.FindObjectByID(lID);
            if (c == null)
                return null;

            return new JavaScriptVirtualInputColumn(Engine, c);
        }

        [JSFunction(Name = "findObjectIndexByID")]
        public int FindObjectIndexByID(int lID)
        {
            return virtualInputColumnCollection.FindObjectIndexByID(lID);
        }

        [JSFunction(Name = "getVirtualInputColumnByLineageID")]
        public JavaScriptVirtualInputColumn GetVirtualInputColumnByLineageID(int lLineageID)
        {
            IDTSVirtualInputColumn100 c = virtualInputColumnCollection.GetVirtualInputColumnByLineageID(lLineageID);
            return new JavaScriptVirtualInputColumn(Engine, c);
        }

        [JSFunction(Name = "getVirtualInputColumnByName")]
        public JavaScriptVirtualInputColumn GetVirtualInputColumnByName(string bstrComponentName, string bstrName)
        {
            IDTSVirtualInputColumn100 c = virtualInputColumnCollection.GetVirtualInputColumnByName(bstrComponentName, bstrName);
            return new JavaScriptVirtualInputColumn(Engine, c);
        }

        [JSProperty(Name = "count", IsConfigurable = false)]
        public int Count
        {
            get
            {
                return virtualInputColumnCollection.Count;
            }
        }

        [JSFunction(Name = "contains")]
        public bool Contains(object keyRaw)
        {
            object key = JavaScriptUtils.ConvertConcatenatedString(keyRaw);

            int index;
            // Integer keys are checked against the range 0 to Count - 1; with 3 columns, 2 gives
            // true while 3 and -1 give false.
            if (JavaScriptUtils.TryGetIndex(key, out index))
            {
                // integer referencing index
                return (index > -1) && (index < virtualInputColumnCollection.Count);
            }
            else
            {
                // string referencing
                string name = key as string;

                // Names are compared with ==, so matching is exact and case-sensitive. A key that
                // is neither an index nor a string becomes null and matches only a column whose
                // Name is null.
                foreach (IDTSVirtualInputColumn100 item in virtualInputColumnCollection)
                {
                    if (name == item.Name)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        protected override object GetMissingPropertyValue(object keyRaw)
        {
            try
            {
                object key = JavaScriptUtils.ConvertConcatenatedString(keyRaw);
                IDTSVirtualInputColumn100 inputVirtualColumn = null;

                int index;
                // A numeric string such as "2" selects by position through the int indexer. Any
                // other key, including a non-numeric string, goes to the indexer as an object.
                if ((key is string) && int.TryParse(key as string, out index))
                {
                    inputVirtualColumn = virtualInputColumnCollection[index];
                }
                else
                {
                    inputVirtualColumn = virtualInputColumnCollection[key];
                }

                // Returned without being stored, so each read of the same key builds a new
                // wrapper.
                return new JavaScriptVirtualInputColumn(Engine, inputVirtualColumn);
            }
            catch (Exception ex)
            {
                // Any failure during lookup becomes a script Error naming the raw key; the
                // original exception's message is not passed on.
                throw new JavaScriptException(Jurassic.Library.ErrorType.Error, string.Format(Res.JavaScriptCommon.ExceptionMissingInputColumn_1P, keyRaw));
            }
        }
    }
}
