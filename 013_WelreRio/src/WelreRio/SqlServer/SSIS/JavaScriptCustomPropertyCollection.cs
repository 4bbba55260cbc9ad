/*
 * Exposes an SSIS custom property collection to Jurassic scripts, forwarding each call to the
 * wrapped IDTSCustomPropertyCollection100. Returned properties are wrapped in
 * JavaScriptCustomProperty. Keys resolved through GetMissingPropertyValue may be a numeric string,
 * used as a position, or any other key passed to the collection's object indexer. No wrapper is
 * stored, so each lookup builds a fresh JavaScript object. Two lookups of one property are
 * therefore never the same object.
 */
using System;
using System.Diagnostics;
using Jurassic;
using Jurassic.Library;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    [DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    [DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    public class JavaScriptCustomPropertyCollection : WelreRio.Rest.JsMissingPropertyObject
    {
        IDTSCustomPropertyCollection100 customPropertyCollection;

        public JavaScriptCustomPropertyCollection(ScriptEngine engine, IDTSCustomPropertyCollection100 customPropertyCollection)
            : base(engine)
        {
            this.customPropertyCollection = customPropertyCollection;
            this.PopulateFunctions();
        }

        [JSFunction(Name = "new")]
        public JavaScriptCustomProperty New(string name)
        {
            // The name is applied only when it is not undefined. Otherwise the property keeps the
            // name New() gave it.
            IDTSCustomProperty100 clrResult = this.customPropertyCollection.New();

            if (!JavaScriptUtils.IsUndefinedValue(name))
                clrResult.Name = name;

            return new JavaScriptCustomProperty(this.Engine, clrResult);
        }

        [JSFunction(Name = "newAt")]
        public JavaScriptCustomProperty NewAt(int lIndex)
        {
            IDTSCustomProperty100 clrResult = this.customPropertyCollection.NewAt(lIndex);

            return new JavaScriptCustomProperty(this.Engine, clrResult);
        }

        [JSFunction(Name = "removeObjectByIndex", Flags = JSFunctionFlags.None)]
        public void RemoveObjectByIndex(object Index)
        {
            this.customPropertyCollection.RemoveObjectByIndex(Index);
        }

        [JSFunction(Name = "removeObjectByID", Flags = JSFunctionFlags.None)]
        public void RemoveObjectByID(int lID)
        {
            this.customPropertyCollection.RemoveObjectByID(lID);
        }

        [JSFunction(Name = "removeAll", Flags = JSFunctionFlags.None)]
        public void RemoveAll()
        {
            this.customPropertyCollection.RemoveAll();
        }
        
        [JSFunction(Name = "setIndex", Flags = JSFunctionFlags.None)]
        public void SetIndex(int lOldIndex, int lNewIndex)
        {
            this.customPropertyCollection.SetIndex(lOldIndex, lNewIndex);
        }

        [JSFunction(Name = "getObjectByID")]
        public JavaScriptCustomProperty GetObjectByID(int lID)
        {
            IDTSCustomProperty100 clrResult = this.customPropertyCollection.GetObjectByID(lID);

            return new JavaScriptCustomProperty(this.Engine, clrResult);
        }

        [JSFunction(Name = "getObjectIndexByID", Flags = JSFunctionFlags.None)]
        public int GetObjectIndexByID(int lID)
        {
            return this.customPropertyCollection.GetObjectIndexByID(lID);
        }

        [JSFunction(Name = "findObjectByID")]
        public JavaScriptCustomProperty FindObjectByID(int lID)
        {
            // A missing ID gives null to the script. getObjectByID, by contrast, wraps whatever
            // the collection returns without a null check.
            IDTSCustomProperty100 clrResult = this.customPropertyCollection.FindObjectByID(lID);

            if (clrResult == null)
                return null;

            return new JavaScriptCustomProperty(this.Engine, clrResult);
        }

        [JSFunction(Name = "findObjectIndexByID", Flags = JSFunctionFlags.None)]
        public int FindObjectIndexByID(int lID)
        {
            return this.customPropertyCollection.FindObjectIndexByID(lID);
        }

        [JSProperty(Name = "count", IsConfigurable = false)]
        public int Count
        {
            get
            {
                return this.customPropertyCollection.Count;
            }
        }

        [JSFunction(Name = "contains", Flags = JSFunctionFlags.None)]
        public bool Contains(object keyRaw)
        {
            // Numeric keys are checked only against the range 0 to Count-1, without reading any
            // item. With Count 3, a key of 2 gives true, while 3 or -1 gives false.
            object key = JavaScriptUtils.ConvertConcatenatedString(keyRaw);
            int index;

            if (JavaScriptUtils.TryGetIndex(key, out index))
                return index > -1 && index < this.customPropertyCollection.Count;

            // try as string
            string s = key as string;

            // A key that is not a string leaves s null, which matches only a property whose Name
            // is null. The == test is ordinal and case-sensitive, so "Prop" does not match "prop".
            foreach (IDTSCustomProperty100 property in this.customPropertyCollection)
            {
                if (s == property.Name)
                    return true;
            }

            return false;
        }

        protected override object GetMissingPropertyValue(object keyRaw)
        {
            try
            {
                object key = JavaScriptUtils.ConvertConcatenatedString(keyRaw);
                IDTSCustomProperty100 customProperty = null;
                int index;

                // A string that parses as an integer goes to the integer indexer, so "0" gives the
                // first item and "01" also reaches index 1. Anything else goes to the object
                // indexer unchanged.
                if (key is string && Int32.TryParse(key as string, out index))
                {
                    customProperty = this.customPropertyCollection[index];
                }
                else
                {
                    customProperty = this.customPropertyCollection[key];
                }

                return new JavaScriptCustomProperty(this.Engine, customProperty);
            }
            catch (Exception)
            {
                // Any failure in the lookup or wrapping is replaced by a JavaScriptException
                // carrying the original key. The CLR exception and its message are dropped.
                throw new JavaScriptException(Jurassic.Library.ErrorType.Error,
                    String.Format(Res.JavaScriptCommon.ExceptionMissingCustomProperty_1P, keyRaw));
            }
        }
    }
}
