/*
 * Exposes an SSIS input collection, an IDTSInputCollection100, to Jurassic scripts. It forwards
 * add, remove, reorder and lookup calls, and wraps each returned IDTSInput100 in a new
 * JavaScriptInput. It derives from JsMissingPropertyObject and overrides GetMissingPropertyValue
 * to turn a key into an input, by index for numeric strings and by the collection's own indexer
 * otherwise. contains answers the same index-or-name question without throwing.
 */
using System;
using Jurassic;
using Jurassic.Library;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    [System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    public class JavaScriptInputCollection : WelreRio.Rest.JsMissingPropertyObject
    {
        private IDTSInputCollection100 inputCollection;

        public JavaScriptInputCollection(ScriptEngine engine, IDTSInputCollection100 inputCollection)
            : base(engine)
        {
            this.inputCollection = inputCollection;

            PopulateFunctions();
        }

        #region IDTSInputCollection100
        /// <summary>
        /// The input is created first. Its Name is set only when JavaScriptUtils.IsUndefinedValue
        /// does not report the name argument as undefined, so new() without a name leaves the
        /// collection's default name in place.
        /// </summary>
        [JSFunction(Name = "new")]
        public JavaScriptInput New(string name)
        {
            IDTSInput100 input = this.inputCollection.New();
            if (!JavaScriptUtils.IsUndefinedValue(name))
                input.Name = name;
            return new JavaScriptInput(Engine, input);
        }

        [JSFunction(Name = "newAt")]
        public JavaScriptInput NewAt(int lIndex)
        {
            IDTSInput100 input = this.inputCollection.NewAt(lIndex);
            return new JavaScriptInput(Engine, input);
        }

        /// <summary>
        /// The index argument is passed to the collection as a raw object, with no conversion here.
        /// </summary>
        [JSFunction(Name = "removeObjectByIndex")]
        public void RemoveObjectByIndex(object Index)
        {
            this.inputCollection.RemoveObjectByIndex(Index);
        }

        [JSFunction(Name = "removeObjectByID")]
        public void RemoveObjectByID(int lID)
        {
            this.inputCollection.RemoveObjectByID(lID);
        }

        [JSFunction(Name = "removeAll")]
        public void RemoveAll()
        {
            this.inputCollection.RemoveAll();
        }

        [JSFunction(Name = "setIndex")]
        public void SetIndex(int lOldIndex, int lNewIndex)
        {
            this.inputCollection.SetIndex(lOldIndex, lNewIndex);
        }

        [JSFunction(Name = "getObjectByID")]
        public JavaScriptInput GetObjectByID(int lID)
        {
            IDTSInput100 input = this.inputCollection.GetObjectByID(lID);
            return new JavaScriptInput(Engine, input);
        }

        [JSFunction(Name = "getObjectIndexByID")]
        public int GetObjectIndexByID(int lID)
        {
            return this.inputCollection.GetObjectIndexByID(lID);
        }

        /// <summary>
        /// Returns null to the script when the collection finds no input. getObjectByID, by
        /// contrast, wraps whatever the collection returns.
        /// </summary>
        [JSFunction(Name = "findObjectByID")]
        public JavaScriptInput FindObjectByID(int lID)
        {
            IDTSInput100 input = this.inputCollection.FindObjectByID(lID);
            if (input == null)
                return null;

            return new JavaScriptInput(Engine, input);
        }

        [JSFunction(Name = "findObjectIndexByID")]
        public int FindObjectIndexByID(int lID)
        {
            return this.inputCollection.FindObjectIndexByID(lID);
        }

        [JSProperty(Name = "count", IsConfigurable = false)]
        public int Count
        {
            get { return this.inputCollection.Count; }
        }

        /// <summary>
        /// The key is first normalised with ConvertConcatenatedString. If TryGetIndex yields an
        /// index, only the range is checked and names are never compared: with Count 2, index 1
        /// gives true and index 2 gives false. Otherwise the key is compared to each input's Name
        /// with string ==, which is exact and case-sensitive. A non-string key gives a null
        /// stringKey.
        /// </summary>
        [JSFunction(Name = "contains")]
        public bool Contains(object keyRaw)
        {
            object key = JavaScriptUtils.ConvertConcatenatedString(keyRaw);

            int index;
            if (JavaScriptUtils.TryGetIndex(key, out index))
            {
                // Check if index is valid.
                return (index > -1) && (index < this.inputCollection.Count);
            }

            string stringKey = key as string;

            foreach (IDTSInput100 inputColumn in this.inputCollection)
            {
                if (stringKey == inputColumn.Name)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Resolves a property access that no defined member handles.
        /// </summary>
        protected override object GetMissingPropertyValue(object keyRaw)
        {
            try
            {
                object key = JavaScriptUtils.ConvertConcatenatedString(keyRaw);
                IDTSInput100 input = null;
                int index;

                // A string that parses as an int is used as a position, e.g. "1" selects the
                // second input. Any other key, a non-numeric string included, goes to the
                // collection's indexer as it is.
                if (key is string && int.TryParse((key as string), out index))
                {
                    input = this.inputCollection[index];
                }
                else
                {
                    input = this.inputCollection[key];
                }

                return new JavaScriptInput(Engine, input);
            }
            catch (Exception)
            {
                // Any exception from the lookup is replaced by a JavaScriptException whose message
                // is built from ExceptionMissingInput_1P and the raw key. The original exception
                // is not kept.
                throw new JavaScriptException(ErrorType.Error, string.Format(Res.JavaScriptCommon.ExceptionMissingInput_1P, keyRaw));
            }
        }
        #endregion

    }
}
