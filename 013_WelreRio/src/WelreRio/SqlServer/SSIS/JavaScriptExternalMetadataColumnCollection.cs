/*
 * Exposes an SSIS external metadata column collection to script, forwarding each call to the
 * wrapped COM collection and wrapping any column it returns in a new
 * JavaScriptExternalMetadataColumn. Besides the named methods, GetMissingPropertyValue turns other
 * keys into columns: a numeric string is taken as a position, and anything else is passed as a key
 * to the collection's indexer. Contains answers the same kind of question by index range or exact
 * name. Column wrappers are made per call, so fetching the same column twice gives two script
 * objects.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using Jurassic;
using Jurassic.Library;
using Res;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Exposes a DtsPipeline ExternalMetadataColumn Collection to JavaScript.
    /// </summary>
    [System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    public class JavaScriptExternalMetadataColumnCollection : WelreRio.Rest.JsMissingPropertyObject
    {
        /// <summary>
        /// The wrapped collection, which all methods and properties act on live.
        /// </summary>
        IDTSExternalMetadataColumnCollection100 collection;

        public JavaScriptExternalMetadataColumnCollection(ScriptEngine engine, IDTSExternalMetadataColumnCollection100 externalMetadataColumnCollection)
            : base(engine)
        {
            this.collection = externalMetadataColumnCollection;
            this.PopulateFunctions();
        }

        #region === Method ===
        [JSFunction(Name = "new")]
        public JavaScriptExternalMetadataColumn New(string name)
        {
            IDTSExternalMetadataColumn100 externalMetadataColumn = this.collection.New();
            // The name is applied only when JavaScriptUtils.IsUndefinedValue does not flag it;
            // otherwise the column keeps whatever name New gave it.
            if (!JavaScriptUtils.IsUndefinedValue(name))
            {
                externalMetadataColumn.Name = name;
            }    
            return new JavaScriptExternalMetadataColumn(this.Engine, externalMetadataColumn);
        }

        [JSFunction(Name = "newAt")]
        public JavaScriptExternalMetadataColumn NewAt(int lIndex)
        {
            // Nothing here validates lIndex; it goes to the collection's NewAt as given.
            IDTSExternalMetadataColumn100 externalMetadataColumn = this.collection.NewAt(lIndex);
            return new JavaScriptExternalMetadataColumn(this.Engine, externalMetadataColumn);
        }

        [JSFunction(Name = "removeObjectByIndex")]
        public void RemoveObjectByIndex(object Index)
        {
            // The index object is passed through unchanged, so the key types the collection
            // accepts are the ones accepted here.
            this.collection.RemoveObjectByIndex(Index);
        }

        [JSFunction(Name = "removeObjectByID")]
        public void RemoveObjectByID(int lID)
        {
            this.collection.RemoveObjectByID(lID);
        }

        [JSFunction(Name = "removeAll")]
        public void RemoveAll()
        {
            this.collection.RemoveAll();
        }

        [JSFunction(Name = "setIndex")]
        public void SetIndex(int lOldIndex, int lNewIndex)
        {
            this.collection.SetIndex(lOldIndex, lNewIndex);
        }

        [JSFunction(Name = "getObjectByID")]
        public JavaScriptExternalMetadataColumn GetObjectByID(int lID)
        {
            IDTSExternalMetadataColumn100 externalMetadataColumn = this.collection.GetObjectByID(lID);
            return new JavaScriptExternalMetadataColumn(this.Engine, externalMetadataColumn);
        }

        [JSFunction(Name = "getObjectIndexByID")]
        public int GetObjectIndexByID(int lID)
        {
            return this.collection.GetObjectIndexByID(lID);
        }

        [JSFunction(Name = "findObjectByID")]
        public JavaScriptExternalMetadataColumn FindObjectByID(int lID)
        {
            // A missing ID yields null, so script can detect that no column was found.
            IDTSExternalMetadataColumn100 externalMetadataColumn = this.collection.FindObjectByID(lID);
            if (externalMetadataColumn == null)
            {
                return null;
            }
            return new JavaScriptExternalMetadataColumn(this.Engine, externalMetadataColumn);
        }

        [JSFunction(Name = "findObjectIndexByID")]
        public int FindObjectIndexByID(int lID)
        {
            return this.collection.FindObjectIndexByID(lID);
        }
        #endregion

        #region === Property ===
        [JSProperty(Name = "count", IsConfigurable = false)]
        public int Count
        {
            get
            {
                // Read live on every access, and also used by Contains for its range check.
                return this.collection.Count;
            }
        }

        [JSProperty(Name = "isUsed", IsConfigurable = false)]
        public bool IsUsed
        {
            get
            {
                return this.collection.IsUsed;
            }
            set
            {
                this.collection.IsUsed = value;
            }
        }
        #endregion

        [JSFunction(Name = "contains")]
        public bool Contains(object keyRaw)
        {
            // Turns the raw key into a plain value first, as the indexer path in
            // GetMissingPropertyValue also does.
            object key = JavaScriptUtils.ConvertConcatenatedString(keyRaw);
            int iIndex;
            // A key that TryGetIndex reads as an index is checked only against the range. With
            // Count 3, index 2 gives true, while 3 or -1 gives false.
            if (JavaScriptUtils.TryGetIndex(key, out iIndex))
            {
                return iIndex >= 0 && iIndex < collection.Count;
            }
            else
            {
                // Any other key is compared with column names using ordinal, case-sensitive string
                // equality. A key that is not a string becomes null here, so it matches only a
                // column whose Name is null.
                string strKey = key as string;
				foreach (IDTSExternalMetadataColumn100 column in collection)
				{
					if (strKey == column.Name)
					{
						return true;
					}
				}

				return false;
            }
        }
		/// <summary>
		/// Turns a key into a column. A string that int.TryParse accepts, such as "2", is used as
		/// the position in collection[2]. Any other key, including a column name, goes to the
		/// collection's object indexer unchanged.
		/// </summary>
		protected override object GetMissingPropertyValue(object keyRaw)
        {
            try
            {
                object key = JavaScriptUtils.ConvertConcatenatedString(keyRaw);
                IDTSExternalMetadataColumn100 column = null;
                int iIndex;
                if (key is string && int.TryParse(key as string, out iIndex))
                {
                    column = this.collection[iIndex];
                }
                else
                {
                    column = this.collection[key];
                }
                return new JavaScriptExternalMetadataColumn(this.Engine, column);
            }
			catch (Exception)
            {
                // Every failure inside the try, whether a bad index, an unknown name or the
                // wrapper construction, becomes one script Error. Its message is built from
                // JavaScriptCommon.ExceptionMissingExternalMetadataColumn_1P and the original raw
                // key, not the converted one.
                throw new JavaScriptException(ErrorType.Error, string.Format(JavaScriptCommon.ExceptionMissingExternalMetadataColumn_1P, keyRaw));
            }
        }
    }
}
