/*
 * Exposes an SSIS output column collection to Jurassic JavaScript, keeping the wrapped
 * IDTSOutputColumnCollection100 from the constructor as its only state. Most script calls forward
 * directly to that collection. Any column the collection hands back is wrapped in a new
 * JavaScriptOutputColumn on the same engine. Beyond the native calls, contains tests a key as an
 * index or a name, and the GetMissingPropertyValue override resolves a key to a column by position
 * or by the collection's own indexer.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Jurassic;
using Jurassic.Library;
using System;

namespace WelreRio.SqlServer.SSIS
{
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    [System.Diagnostics.DebuggerTypeProxy(typeof(Jurassic.Library.ObjectInstanceDebugView))]
    public class JavaScriptOutputColumnCollection : WelreRio.Rest.JsMissingPropertyObject
    {
        IDTSOutputColumnCollection100 outputColumnCollection;

        public JavaScriptOutputColumnCollection(ScriptEngine engine, IDTSOutputColumnCollection100 outputColumnCollection)
    : base(engine)
        {
            this.outputColumnCollection = outputColumnCollection;
            // Registers the [JSFunction] and [JSProperty] members as script-visible properties,
            // after the collection field is set.
            this.PopulateFunctions();
        }

        [JSFunction(Name = "new")]
        public JavaScriptOutputColumn New(string name)
        {
            IDTSOutputColumn100 outputColumn = outputColumnCollection.New();

            // Only a supplied name overrides the name the collection gave the new column.
            if (!JavaScriptUtils.IsUndefinedValue(name))
                outputColumn.Name = name;

            // Each call builds a fresh wrapper, so two lookups of the same column yield distinct
            // script objects.
            return new JavaScriptOutputColumn(Engine, outputColumn);
        }

        [JSFunction(Name = "newAt")]
        public JavaScriptOutputColumn NewAt(int lIndex)
        {
            IDTSOutputColumn100 outputColumn = outputColumnCollection.NewAt(lIndex);
            return new JavaScriptOutputColumn(Engine, outputColumn);
        }

        [JSFunction(Name = "removeObjectByIndex")]
        public void RemoveObjectByIndex(object Index)
        {
            outputColumnCollection.RemoveObjectByIndex(Index);
        }

        [JSFunction(Name = "removeObjectByID")]
        public void RemoveObjectByID(int lID)
        {
            outputColumnCollection.RemoveObjectByID(lID);
        }

        [JSFunction(Name = "removeAll")]
        public void RemoveAll()
        {
            outputColumnCollection.RemoveAll();
        }

        [JSFunction(Name = "setIndex")]
        public void SetIndex(int lOldIndex, int lNewIndex)
        {
            outputColumnCollection.SetIndex(lOldIndex, lNewIndex);
        }

        [JSFunction(Name = "getObjectByID")]
        public JavaScriptOutputColumn GetObjectByID(int lID)
        {
            IDTSOutputColumn100 outputColumn = outputColumnCollection.GetObjectByID(lID);
            return new JavaScriptOutputColumn(Engine, outputColumn);
        }

        [JSFunction(Name = "getObjectIndexByID")]
        public int GetObjectIndexByID(int lID)
        {
            return outputColumnCollection.GetObjectIndexByID(lID);
        }

        [JSFunction(Name = "findObjectByID")]
        public JavaScriptOutputColumn FindObjectByID(int lID)
        {
            IDTSOutputColumn100 outputColumn = outputColumnCollection.FindObjectByID(lID);
            // A missing ID goes back to the script as null instead of becoming a wrapper around
            // null, unlike GetObjectByID.
            if (outputColumn == null)
                return null;

            return new JavaScriptOutputColumn(Engine, outputColumn);
        }

        [JSFunction(Name = "findObjectIndexByID")]
        public int FindObjectIndexByID(int lID)
        {
            return outputColumnCollection.FindObjectIndexByID(lID);
        }

        [JSProperty(Name = "count", IsConfigurable = false)]
        public int Count
        {
            // Read from the collection on every access, so it reflects columns added or removed
            // since.
            get { return outputColumnCollection.Count; }
        }

        #region extended functionality

        [JSFunction(Name = "contains")]
        public bool Contains(object keyRaw)
        {
            // The key is converted first so the same value can be tested both as an index and as a
            // name.
            var key = JavaScriptUtils.ConvertConcatenatedString(keyRaw);

            int index;
            // A key read as an index is only bounds-checked and names are not searched: with 3
            // columns, 2 gives true and 3 gives false.
            if (JavaScriptUtils.TryGetIndex(key, out index))
                return index > -1 && index < outputColumnCollection.Count;

            // The name match uses string ==, so it is ordinal and case-sensitive.
            var name = key as string;

            foreach (IDTSOutputColumn100 column in outputColumnCollection)
                if (name == column.Name)
                    return true;

            return false;
        }

        protected override object GetMissingPropertyValue(object keyRaw)
        {
            try
            {
                var key = JavaScriptUtils.ConvertConcatenatedString(keyRaw);

                IDTSOutputColumn100 outputColumn = null;

                var keyString = key as string;
                int index;
                // Only a string that parses as an int is taken as a position, so "2" selects the
                // third column. Any other key goes to the collection's indexer unchanged.
                if (keyString != null && int.TryParse(keyString, out index))
                    outputColumn = outputColumnCollection[index];
                else
                    outputColumn = outputColumnCollection[key];

                return new JavaScriptOutputColumn(Engine, outputColumn);
            }
            catch (Exception)
            {
                // Any failure, such as a bad index or an unknown name, becomes a script Error
                // naming the original key. The underlying exception is discarded.
                throw new JavaScriptException(ErrorType.Error,
                    string.Format(Res.JavaScriptCommon.ExceptionMissingOutputColumn_1P, keyRaw));
            }
        }
        #endregion
    }
}
