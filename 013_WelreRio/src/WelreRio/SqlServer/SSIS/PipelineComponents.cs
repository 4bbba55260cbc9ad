using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.VisualBasic.FileIO;
using System.Diagnostics;
using System.Data.OleDb;
using Jurassic.Library;
using Microsoft.SqlServer.Dts.Pipeline.Localization;
using System.Data.SqlClient;
using System.Data.Odbc;
using Jurassic;
namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// JavaScriptInputColumnCollection.
	/// </summary>
	[DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
	[DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
	public class JavaScriptInputColumnCollection : WelreRio.Rest.JsMissingPropertyObject {

		/// <summary>
		/// Object.
		/// </summary>
		IDTSInputColumnCollection100 inputColumnCollection;

		/// <summary>
		/// Constructor.
		/// </summary>
		public JavaScriptInputColumnCollection(ScriptEngine engine, IDTSInputColumnCollection100 inputColumnCollection) : base(engine)
		{
            // Every wrapper here holds the live pipeline object rather than a copy, so property
            // setters change the component metadata immediately.
            this.inputColumnCollection = inputColumnCollection;
            // PopulateFunctions registers the JSFunction and JSProperty members. Without it, the
            // script object would have none of them.
            this.PopulateFunctions();
		}

		#region Functions

        
		/// <summary>
		/// new().
		/// </summary>
		[JSFunction(Name = "new")]
		public JavaScriptInputColumn New(string name)
		{
			IDTSInputColumn100 result = inputColumnCollection.New();
			if (!JavaScriptUtils.IsUndefinedValue(name)) result.Name = name;
			return new JavaScriptInputColumn(this.Engine, result);
		}

		/// <summary>
		/// newAt().
        /// Inserts a new member of the collection after the member at a specified position
        /// and returns a reference to the newly inserted item.
		/// </summary>
		[JSFunction(Name = "newAt")]
		public JavaScriptInputColumn NewAt(int lIndex)
		{
			IDTSInputColumn100 result = inputColumnCollection.NewAt(lIndex);
			return new JavaScriptInputColumn(this.Engine, result);
		}

		/// <summary>
		/// removeObjectByIndex()
        /// Removes the member at the specified index from the collection.
		/// </summary>
		[JSFunction(Name = "removeObjectByIndex")]
		public void RemoveObjectByIndex(object Index)
		{
			 inputColumnCollection.RemoveObjectByIndex(Index);
		}

		/// <summary>
		/// removeObjectByID().
        /// Removes the member that has the specified ID from the collection.
		/// </summary>
		[JSFunction(Name = "removeObjectByID")]
		public void RemoveObjectByID(int lID)
		{
			 inputColumnCollection.RemoveObjectByID(lID);
		}

		/// <summary>
		/// removeAll().
        /// Removes all the members from the collection.
		/// </summary>
		[JSFunction(Name = "removeAll")]
		public void RemoveAll()
		{
			 inputColumnCollection.RemoveAll();
		}

		/// <summary>
		/// setIndex().
        /// Sets the collection member with the specified ID to a new index location.
		/// </summary>
		[JSFunction(Name = "setIndex")]
		public void SetIndex(int lOldIndex, int lNewIndex)
		{
			 inputColumnCollection.SetIndex(lOldIndex, lNewIndex);
		}

		/// <summary>
		/// getObjectByID().
        /// Returns an object reference to a member of the collection that has the specified ID.
		/// </summary>
		[JSFunction(Name = "getObjectByID")]
		public JavaScriptInputColumn GetObjectByID(int lID)
		{
			IDTSInputColumn100 result = inputColumnCollection.GetObjectByID(lID);
			return new JavaScriptInputColumn(this.Engine, result);
		}

		/// <summary>
		/// getObjectIndexByID().
        /// Returns the index for a member of the collection that has the specified ID.
		/// </summary>
		[JSFunction(Name = "getObjectIndexByID")]
		public int GetObjectIndexByID(int lID)
		{
			return inputColumnCollection.GetObjectIndexByID(lID);
		}

		/// <summary>
		/// findObjectByID().
        /// Locates and returns a pointer to an object in this collection that has the
        /// specified ID.
		/// </summary>
		[JSFunction(Name = "findObjectByID")]
		public JavaScriptInputColumn FindObjectByID(int lID)
		{
			IDTSInputColumn100 result = inputColumnCollection.FindObjectByID(lID);
			return new JavaScriptInputColumn(this.Engine, result);
		}

		/// <summary>
		/// findObjectIndexByID().
        /// Locates and returns the index of an object in this collection that has the
        /// specified ID.
		/// </summary>
		[JSFunction(Name = "findObjectIndexByID")]
		public int FindObjectIndexByID(int lID)
		{
			return inputColumnCollection.FindObjectIndexByID(lID);
		}

		/// <summary>
		/// getInputColumnByLineageID().
        /// Returns the input column that has the specified lineage ID.
		/// </summary>
		[JSFunction(Name = "getInputColumnByLineageID")]
		public JavaScriptInputColumn GetInputColumnByLineageID(int lLineageID)
		{
			IDTSInputColumn100 result = inputColumnCollection.GetInputColumnByLineageID(lLineageID);
			return new JavaScriptInputColumn(this.Engine, result);
		}

		/// <summary>
		/// getInputColumnByName().
        /// Gets the input column that has the specified name.
		/// </summary>
		[JSFunction(Name = "getInputColumnByName")]
		public JavaScriptInputColumn GetInputColumnByName(string bstrComponentName, string bstrName)
		{
			IDTSInputColumn100 result = inputColumnCollection.GetInputColumnByName(bstrComponentName, bstrName);
			return new JavaScriptInputColumn(this.Engine, result);
		}
		#endregion
		#region Properties

		/// <summary>
		/// count.
		/// </summary>
		[JSProperty(Name = "count", IsConfigurable = false)]
		public int Count
		{
			get
			{
				return inputColumnCollection.Count;
			}
		}

		/// <summary>
		/// Contains
		/// </summary>
		/// <param name="keyRaw">An object index or name.</param>
		[JSFunction(Name = "contains")]
		public bool Contains(object keyRaw)
		{
			object key = JavaScriptUtils.ConvertConcatenatedString(keyRaw);
			int index;
			if (JavaScriptUtils.TryGetIndex(key, out index))
			{
				return (index > -1 && index < inputColumnCollection.Count);
			}
			
			// The name path walks the whole collection, so its cost grows with the number of
			// columns.
			string name = key as string;
			foreach (IDTSInputColumn100 item in inputColumnCollection)
			{
				if (name == item.Name)
				{
					return true;
				}
			}

			return false;
		}

		#endregion

        /// <summary>
        /// Handles script indexing such as `cols[0]`, `cols["0"]` or `cols["Name"]`. A string that
        /// parses as an int is used as a positional index, so `cols["3"]` gets the fourth column,
        /// not a column named "3". Any other key is passed through to the collection indexer
        /// unchanged.
        /// </summary>
        protected override object GetMissingPropertyValue(object keyRaw)
        {
            try
            {
                // A concatenated script string is flattened first so that the int parse and the
                // name lookup see a plain string.
                object key = JavaScriptUtils.ConvertConcatenatedString(keyRaw);
                IDTSInputColumn100 col = null;

                int index;
                if (key is string && int.TryParse(key as string, out index))
                {
                    col = inputColumnCollection[index];
                }
                else
                {
                    col = inputColumnCollection[key];
                }

                return new JavaScriptInputColumn(base.Engine, col);
            }
            catch (Exception)
            {
                throw new JavaScriptException(ErrorType.Error, string.Format(Res.JavaScriptCommon.ExceptionMissingInputColumn_1P, keyRaw));
            }
        }
	}

	/// <summary>
	/// JavaScriptOFTPConnection.
	/// </summary>
	[DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
	[DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
	public class JavaScriptOFTPConnection: ObjectInstance
	{
		/// <summary>
		/// Object.
		/// </summary>
		OftpConnection connection;

		/// <summary>
		/// Constructor.
		/// </summary>
		internal JavaScriptOFTPConnection(ScriptEngine engine, OftpConnection connection) : base(engine)
		{
            // The session object is held, not owned; this wrapper never disposes or closes it.
            this.connection = connection;
            this.PopulateFunctions();
		}

		#region Functions

		/// <summary>
		/// connect().
		/// </summary>
		[JSFunction(Name = "connect")]
		public object Connect()
		{
			return connection.Connect();
		}

		/// <summary>
		/// receiveSingleFile().
		/// </summary>
		[JSFunction(Name = "receiveSingleFile")]
		public object ReceiveSingleFile()
		{
			return connection.ReceiveSingleFile();
		}

		/// <summary>
		/// initiate().
		/// </summary>
		[JSFunction(Name = "initiate")]
		public void Initiate()
		{
			 connection.InitiateSession();
		}

		/// <summary>
		/// setFileDescriptor().
		/// </summary>
		[JSFunction(Name = "setFileDescriptor")]
		public void SetFileDescriptor(string fileDesc)
		{
			 connection.SetFileDescriptor(fileDesc);
		}

		/// <summary>
		/// setFilePath().
		/// </summary>
		[JSFunction(Name = "setFilePath")]
		public void SetFilePath(string filePath)
		{
			 connection.SetFilePath(filePath);
		}

		/// <summary>
		/// setLocalDirectory().
		/// </summary>
		[JSFunction(Name = "setLocalDirectory")]
		public void SetLocalDirectory(string localDir)
		{
			 connection.SetLocalDirectory(localDir);
		}

		/// <summary>
		/// getInput().
		/// </summary>
		[JSFunction(Name = "getInput")]
		public Stream GetInputStream()
		{
			 return connection.GetInputStream();
		}

		/// <summary>
		/// getOutput().
		/// </summary>
		[JSFunction(Name = "getOutput")]
		public Stream GetOutputStream()
		{
			 return connection.GetOutputStream();
		}

		/// <summary>
		/// upload().
		/// </summary>
		[JSFunction(Name = "upload")]
		public void Upload()
		{
			 connection.Upload();
		}

		/// <summary>
		/// download().
		/// </summary>
		[JSFunction(Name = "download")]
		public void Download()
		{
			 connection.Download();
		}
		#endregion
	}
	/// <summary>
	/// JavaScriptOFTPConnectionConstructor.
	/// </summary>
	public class JavaScriptOFTPConnectionConstructor: ClrFunction {
		/// <summary>
		/// Exposes the single wrapped session under the global name OftpConnection. The given
		/// instance serves as this function's instance prototype.
		/// </summary>
		internal JavaScriptOFTPConnectionConstructor(ScriptEngine engine, JavaScriptOFTPConnection instance) : base(engine.Function.InstancePrototype, "OftpConnection", instance) { }
	}
	/// <summary>
	/// JavaScriptOutput.
	/// </summary>
	[DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
	[DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
	public class JavaScriptOutput: ObjectInstance {

		/// <summary>
		/// Object.
		/// </summary>
		IDTSOutput100 output;

		/// <summary>
		/// Constructor.
		/// </summary>
		public JavaScriptOutput(ScriptEngine engine, IDTSOutput100 output) : base(engine)
		{
            this.output = output;
            this.PopulateFunctions();
		}

		#region Properties

		/// <summary>
		/// id.
		/// </summary>
		[JSProperty(Name = "id", IsConfigurable = false)]
		public int ID
		{
			get
			{
				return output.ID;
			}
			set
			{
				output.ID = value;
			}
		}

		/// <summary>
		/// description.
		/// </summary>
		[JSProperty(Name = "description", IsConfigurable = false)]
		public string Description
		{
			get
			{
				return output.Description;
			}
			set
			{
				output.Description = value;
			}
		}

		/// <summary>
		/// name.
		/// </summary>
		[JSProperty(Name = "name", IsConfigurable = false)]
		public string Name
		{
			get
			{
				return output.Name;
			}
			set
			{
				output.Name = value;
			}
		}

		/// <summary>
		/// objectType.
		/// </summary>
		[JSProperty(Name = "objectType", IsConfigurable = false)]
		public object ObjectType
		{
			get
			{
				// Enum values are wrapped so that scripts get an engine object rather than a raw
				// CLR enum.
				return TypeUtilities.WrapClrValues(this.Engine, output.ObjectType );
			}
		}

		/// <summary>
		/// identificationString.
		/// </summary>
		[JSProperty(Name = "identificationString", IsConfigurable = false)]
		public string IdentificationString
		{
			get
			{
				return output.IdentificationString;
			}
		}

		/// <summary>
		/// exclusionGroup.
		/// </summary>
		[JSProperty(Name = "exclusionGroup", IsConfigurable = false)]
		public int ExclusionGroup
		{
			get
			{
				return output.ExclusionGroup;
			}
			set
			{
				output.ExclusionGroup = value;
			}
		}

		/// <summary>
		/// synchronousInputID.
		/// </summary>
		[JSProperty(Name = "synchronousInputID", IsConfigurable = false)]
		public int SynchronousInputID
		{
			get
			{
				return output.SynchronousInputID;
			}
			set
			{
				output.SynchronousInputID = value;
			}
		}

		/// <summary>
		/// buffer.
		/// </summary>
		[JSProperty(Name = "buffer", IsConfigurable = false)]
		public int Buffer
		{
			get
			{
				return output.Buffer;
			}
		}

		/// <summary>
		/// customPropertyCollection.
		/// </summary>
		[JSProperty(Name = "customPropertyCollection", IsConfigurable = false)]
		public JavaScriptCustomPropertyCollection CustomPropertyCollection
		{
			get
			{
				IDTSCustomPropertyCollection100 result = output.CustomPropertyCollection;
				return new JavaScriptCustomPropertyCollection(this.Engine, result);
			}
		}

		/// <summary>
		/// deleteOutputOnPathDetached.
		/// </summary>
		[JSProperty(Name = "deleteOutputOnPathDetached", IsConfigurable = false)]
		public bool DeleteOutputOnPathDetached
		{
			get
			{
				return output.DeleteOutputOnPathDetached;
			}
			set
			{
				output.DeleteOutputOnPathDetached = value;
			}
		}

		/// <summary>
		/// outputColumnCollection.
		/// </summary>
		[JSProperty(Name = "outputColumnCollection", IsConfigurable = false)]
		public JavaScriptOutputColumnCollection OutputColumnCollection
		{
			get
			{
				IDTSOutputColumnCollection100 result = output.OutputColumnCollection;
				return new JavaScriptOutputColumnCollection(this.Engine, result);
			}
		}

		/// <summary>
		/// hasSideEffects.
		/// </summary>
		[JSProperty(Name = "hasSideEffects", IsConfigurable = false)]
		public bool HasSideEffects
		{
			get
			{
				return output.HasSideEffects;
			}
			set
			{
				output.HasSideEffects = value;
			}
		}

		/// <summary>
		/// isErrorOut.
		/// </summary>
		[JSProperty(Name = "isErrorOut", IsConfigurable = false)]
		public bool IsErrorOut
		{
			get
			{
				return output.IsErrorOut;
			}
			set
			{
				output.IsErrorOut = value;
			}
		}

		/// <summary>
		/// isAttached.
		/// </summary>
		[JSProperty(Name = "isAttached", IsConfigurable = false)]
		public bool IsAttached
		{
			get
			{
				return output.IsAttached;
			}
		}

		/// <summary>
		/// isSorted.
		/// </summary>
		[JSProperty(Name = "isSorted", IsConfigurable = false)]
		public bool IsSorted
		{
			get
			{
				return output.IsSorted;
			}
			set
			{
				output.IsSorted = value;
			}
		}

		/// <summary>
		/// errorRowDisposition.
		/// </summary>
		[JSProperty(Name = "errorRowDisposition", IsConfigurable = false)]
		public object ErrorRowDisposition
		{
			get
			{
				// The value is wrapped so that scripts can compare it with the wrapped
				// DTSRowDisposition members.
				return TypeUtilities.WrapClrValues(this.Engine, output.ErrorRowDisposition );
			}
			// The script value must unwrap to a DTSRowDisposition or a boxed value of its
			// underlying type, or the cast throws.
			set
			{
				output.ErrorRowDisposition = (DTSRowDisposition)TypeUtilities.UnwrapClrValues(value);
			}
		}

		/// <summary>
		/// truncationRowDisposition.
		/// </summary>
		[JSProperty(Name = "truncationRowDisposition", IsConfigurable = false)]
		public object TruncationRowDisposition
		{
			get
			{
				return TypeUtilities.WrapClrValues(this.Engine, output.TruncationRowDisposition );
			}
			// Same unwrapping rule as errorRowDisposition.
			set
			{
				output.TruncationRowDisposition = (DTSRowDisposition)TypeUtilities.UnwrapClrValues(value);
			}
		}

		/// <summary>
		/// errorOrTruncationOperation.
		/// </summary>
		[JSProperty(Name = "errorOrTruncationOperation", IsConfigurable = false)]
		public string ErrorOrTruncationOperation
		{
			get
			{
				return output.ErrorOrTruncationOperation;
			}
			set
			{
				output.ErrorOrTruncationOperation = value;
			}
		}

		/// <summary>
		/// externalMetadataColumnCollection.
		/// </summary>
		[JSProperty(Name = "externalMetadataColumnCollection", IsConfigurable = false)]
		public JavaScriptExternalMetadataColumnCollection ExternalMetadataColumnCollection
		{
			get
			{
				IDTSExternalMetadataColumnCollection100 result = output.ExternalMetadataColumnCollection;
				return new JavaScriptExternalMetadataColumnCollection(this.Engine, result);
			}
		}

		/// <summary>
		/// dangling.
		/// </summary>
		[JSProperty(Name = "dangling", IsConfigurable = false)]
		public bool Dangling
		{
			get
			{
				return output.Dangling;
			}
			set
			{
				output.Dangling = value;
			}
		}
		#endregion
	}
	/// <summary>
	/// JavaScriptOutputBuffers.
	/// </summary>
	[DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
	[DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
	public class JavaScriptOutputBuffers : WelreRio.Rest.JsMissingPropertyObject {
		/// <summary>
		/// Arrays and the name map are supplied by the caller and are not copied.
		/// </summary>
		private ArrayInstance sync;
		private ArrayInstance async;
        private Dictionary<string, JavaScriptPipelineBuffer> outputsByName;

		/// <summary>
		/// Constructor.
		/// </summary>
		internal JavaScriptOutputBuffers(ScriptEngine engine, ArrayInstance syncOutputBufferList, ArrayInstance asyncOutputBufferList, Dictionary<string, JavaScriptPipelineBuffer> outputsByName) : base(engine)
		{
            this.sync = syncOutputBufferList;
            this.async = asyncOutputBufferList;
            this.outputsByName = outputsByName;

            // Functions and properties are populated so the named members below exist.
            this.PopulateFunctions();
		}

		#region Properties

		/// <summary>
		/// sync.
		/// </summary>
		[JSProperty(Name = "sync", IsConfigurable = false)]
		public object Sync
		{
			// Returns the same array instance passed to the constructor, so changes a script makes
			// to it are seen by every holder of that array.
			get
			{
				return this.sync;
			}
		}

		/// <summary>
		/// async.
		/// </summary>
		[JSProperty(Name = "async", IsConfigurable = false)]
		public object Async
		{
			// Returns the same array instance passed to the constructor, like sync.
			get
			{
				return this.async;
			}
		}
		#endregion
        /// <summary>
        /// Output buffers are reached only by name: script access such as `buffers.Orders` or
        /// `buffers["Orders"]` lands here when no declared property such as sync or async matches.
        /// A numeric or other non-string key raises an error instead of being treated as an index.
        /// </summary>
        protected override object GetMissingPropertyValue(object keyRaw)
        {
            // A concatenated script string is first flattened to a CLR string, so `buffers["Ord" +
            // "ers"]` behaves like `buffers["Orders"]`. Any key that is still not a string becomes
            // null here.
            string key = JavaScriptUtils.ConvertConcatenatedString(keyRaw) as string;
            if (key == null)
            {
                throw new JavaScriptException(ErrorType.Error, Res.JavaScriptCommon.AccessingOutputBuffersByNameOnly);
            }

            JavaScriptPipelineBuffer result;
            // Lookup uses whatever comparer the caller gave the dictionary. An unknown name raises
            // a script error naming the key rather than returning undefined.
            if (!outputsByName.TryGetValue(key, out result))
            {
                throw new JavaScriptException(ErrorType.Error, string.Format(Res.JavaScriptCommon.MissingOutputBuffer_1P, key));
            }

            return result;
        }
	}
	/// <summary>
	/// JavaScriptOutputCollection.
	/// </summary>
	[DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
	[DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
	public class JavaScriptOutputCollection : WelreRio.Rest.JsMissingPropertyObject {

		/// <summary>
		/// Object.
		/// </summary>
		IDTSOutputCollection100 outputCollection;

		/// <summary>
		/// Constructor.
		/// </summary>
		public JavaScriptOutputCollection(ScriptEngine engine, IDTSOutputCollection100 outputCollection) : base(engine)
		{
            this.outputCollection = outputCollection;
            this.PopulateFunctions();
		}

		#region Functions

		/// <summary>
		/// new().
		/// </summary>
		[JSFunction(Name = "new")]
		public JavaScriptOutput New(string name)
		{
			IDTSOutput100 result = outputCollection.New();
			if (!JavaScriptUtils.IsUndefinedValue(name)) result.Name = name;
			return new JavaScriptOutput(this.Engine, result);
		}

		/// <summary>
		/// newAt().
        /// Inserts a new member of the collection after the member at a specified position
        /// and returns a reference to the newly inserted item.
		/// </summary>
		[JSFunction(Name = "newAt")]
		public JavaScriptOutput NewAt(int lIndex)
		{
			IDTSOutput100 result = outputCollection.NewAt(lIndex);
			return new JavaScriptOutput(this.Engine, result);
		}

		/// <summary>
		/// removeObjectByIndex()
        /// Removes the member at the specified index from the collection.
		/// </summary>
		[JSFunction(Name = "removeObjectByIndex")]
		public void RemoveObjectByIndex(object Index)
		{
			 outputCollection.RemoveObjectByIndex(Index);
		}

		/// <summary>
		/// removeObjectByID().
        /// Removes the member that has the specified ID from the collection.
		/// </summary>
		[JSFunction(Name = "removeObjectByID")]
		public void RemoveObjectByID(int lID)
		{
			 outputCollection.RemoveObjectByID(lID);
		}

		/// <summary>
		/// removeAll().
        /// Removes all the members from the collection.
		/// </summary>
		[JSFunction(Name = "removeAll")]
		public void RemoveAll()
		{
			 outputCollection.RemoveAll();
		}

		/// <summary>
		/// setIndex().
        /// Sets the collection member with the specified ID to a new index location.
		/// </summary>
		[JSFunction(Name = "setIndex")]
		public void SetIndex(int lOldIndex, int lNewIndex)
		{
			 outputCollection.SetIndex(lOldIndex, lNewIndex);
		}

		/// <summary>
		/// getObjectByID().
        /// Returns an object reference to a member of the collection that has the specified ID.
		/// </summary>
		[JSFunction(Name = "getObjectByID")]
		public JavaScriptOutput GetObjectByID(int lID)
		{
			IDTSOutput100 result = outputCollection.GetObjectByID(lID);
			return new JavaScriptOutput(this.Engine, result);
		}

		/// <summary>
		/// getObjectIndexByID().
        /// Returns the index for a member of the collection that has the specified ID.
		/// </summary>
		[JSFunction(Name = "getObjectIndexByID")]
		public int GetObjectIndexByID(int lID)
		{
			return outputCollection.GetObjectIndexByID(lID);
		}

		/// <summary>
		/// findObjectByID().
        /// Locates and returns a pointer to an object in this collection that has the
        /// specified ID.
		/// </summary>
		[JSFunction(Name = "findObjectByID")]
		public JavaScriptOutput FindObjectByID(int lID)
		{
			IDTSOutput100 result = outputCollection.FindObjectByID(lID);
			return new JavaScriptOutput(this.Engine, result);
		}

		/// <summary>
		/// findObjectIndexByID().
        /// Locates and returns the index of an object in this collection that has the
        /// specified ID.
		/// </summary>
		[JSFunction(Name = "findObjectIndexByID")]
		public int FindObjectIndexByID(int lID)
		{
			return outputCollection.FindObjectIndexByID(lID);
		}
		#endregion
		#region Properties

		/// <summary>
		/// count.
		/// </summary>
		[JSProperty(Name = "count", IsConfigurable = false)]
		public int Count
		{
			get
			{
				return outputCollection.Count;
			}
		}

		/// <summary>
		/// Contains
		/// </summary>
		/// <param name="keyRaw">An object index or name.</param>
		[JSFunction(Name = "contains")]
		public bool Contains(object keyRaw)
		{
			object key = JavaScriptUtils.ConvertConcatenatedString(keyRaw);
			int index;
			if (JavaScriptUtils.TryGetIndex(key, out index))
			{
				return (index > -1 && index < outputCollection.Count);
			}
			
			string name = key as string;
			foreach (IDTSOutput100 item in outputCollection)
			{
				if (name == item.Name)
				{
					return true;
				}
			}

			return false;
		}
		#endregion
		#region Indexers
        /// <summary>
        /// Same rule as the input column collection: a numeric string is a position, anything else
        /// goes to the collection indexer, and any failure becomes one script error naming the raw
        /// key.
        /// </summary>
        protected override object GetMissingPropertyValue(object keyRaw)
        {
            try
            {
                object key = JavaScriptUtils.ConvertConcatenatedString(keyRaw);
                IDTSOutput100 output = null;
				

                int index;
                if (key is string && int.TryParse(key as string, out index))
                {
                    output = outputCollection[index];
                }
                else
                {
                    output = outputCollection[key];
                }

                return new JavaScriptOutput(base.Engine, output);
            }
            catch(Exception)
            {
                throw new JavaScriptException(ErrorType.Error, string.Format(Res.JavaScriptCommon.ExceptionMissingOutput_1P, keyRaw));
            }
        }
		#endregion
	}
	/// <summary>
	/// JavaScriptOutputColumn.
	/// </summary>
	[DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
	[DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
	public class JavaScriptOutputColumn: ObjectInstance {

		/// <summary>
		/// Object.
		/// </summary>
		IDTSOutputColumn100 outputColumn;

		/// <summary>
		/// Constructor.
		/// </summary>
		public JavaScriptOutputColumn(ScriptEngine engine, IDTSOutputColumn100 outputColumn) : base(engine)
		{
            this.outputColumn = outputColumn;
            this.PopulateFunctions();
		}

		#region Functions

		/// <summary>
		/// setDataTypeProperties().
		/// </summary>
		[JSFunction(Name = "setDataTypeProperties")]
		public void SetDataTypeProperties(object eDataType, int lLength, int lPrecision, int lScale, int lCodePage)
		{
			 outputColumn.SetDataTypeProperties((DataType)TypeUtilities.UnwrapClrValues(eDataType), lLength, lPrecision, lScale, lCodePage);
		}
		#endregion
		#region Properties

		/// <summary>
		/// id.
		/// </summary>
		[JSProperty(Name = "id", IsConfigurable = false)]
		public int ID
		{
			get
			{
				return outputColumn.ID;
			}
			set
			{
				outputColumn.ID = value;
			}
		}

		/// <summary>
		/// description.
		/// </summary>
		[JSProperty(Name = "description", IsConfigurable = false)]
		public string Description
		{
			get
			{
				return outputColumn.Description;
			}
			set
			{
				outputColumn.Description = value;
			}
		}

		/// <summary>
		/// name.
		/// </summary>
		[JSProperty(Name = "name", IsConfigurable = false)]
		public string Name
		{
			get
			{
				return outputColumn.Name;
			}
			set
			{
				outputColumn.Name = value;
			}
		}

		/// <summary>
		/// objectType.
		/// </summary>
		[JSProperty(Name = "objectType", IsConfigurable = false)]
		public object ObjectType
		{
			get
			{
				// Enum values are wrapped for the script, as for outputs.
				return TypeUtilities.WrapClrValues(this.Engine, outputColumn.ObjectType );
			}
		}

		/// <summary>
		/// identificationString.
		/// </summary>
		[JSProperty(Name = "identificationString", IsConfigurable = false)]
		public string IdentificationString
		{
			get
			{
				return outputColumn.IdentificationString;
			}
		}

		/// <summary>
		/// dataType.
		/// </summary>
		[JSProperty(Name = "dataType", IsConfigurable = false)]
		public JsEnumValue DataType
		{
			get
			{
				// The cast is a soft one: if wrapping yields something other than JsEnumValue, the
				// script sees null rather than an exception.
				return TypeUtilities.WrapClrValues(this.Engine, outputColumn.DataType ) as JsEnumValue;
			}
		}

		/// <summary>
		/// length.
		/// </summary>
		[JSProperty(Name = "length", IsConfigurable = false)]
		public int Length
		{
			get
			{
				return outputColumn.Length;
			}
		}

		/// <summary>
		/// precision.
		/// </summary>
		[JSProperty(Name = "precision", IsConfigurable = false)]
		public int Precision
		{
			get
			{
				return outputColumn.Precision;
			}
		}

		/// <summary>
		/// scale.
		/// </summary>
		[JSProperty(Name = "scale", IsConfigurable = false)]
		public int Scale
		{
			get
			{
				return outputColumn.Scale;
			}
		}

		/// <summary>
		/// customPropertyCollection.
		/// </summary>
		[JSProperty(Name = "customPropertyCollection", IsConfigurable = false)]
		public JavaScriptCustomPropertyCollection CustomPropertyCollection
		{
			get
			{
				IDTSCustomPropertyCollection100 result = outputColumn.CustomPropertyCollection;
				return new JavaScriptCustomPropertyCollection(this.Engine, result);
			}
		}

		/// <summary>
		/// lineageID.
		/// </summary>
		[JSProperty(Name = "lineageID", IsConfigurable = false)]
		public int LineageID
		{
			get
			{
				return outputColumn.LineageID;
			}
			set
			{
				outputColumn.LineageID = value;
			}
		}

		/// <summary>
		/// mappedColumnID.
		/// </summary>
		[JSProperty(Name = "mappedColumnID", IsConfigurable = false)]
		public int MappedColumnID
		{
			get
			{
				return outputColumn.MappedColumnID;
			}
			set
			{
				outputColumn.MappedColumnID = value;
			}
		}

		/// <summary>
		/// codePage.
		/// </summary>
		[JSProperty(Name = "codePage", IsConfigurable = false)]
		public int CodePage
		{
			get
			{
				return outputColumn.CodePage;
			}
		}

		/// <summary>
		/// sortKeyPosition.
		/// </summary>
		[JSProperty(Name = "sortKeyPosition", IsConfigurable = false)]
		public int SortKeyPosition
		{
			get
			{
				return outputColumn.SortKeyPosition;
			}
			set
			{
				outputColumn.SortKeyPosition = value;
			}
		}

		/// <summary>
		/// comparisonFlags.
		/// </summary>
		[JSProperty(Name = "comparisonFlags", IsConfigurable = false)]
		public int ComparisonFlags
		{
			get
			{
				return outputColumn.ComparisonFlags;
			}
			set
			{
				outputColumn.ComparisonFlags = value;
			}
		}

		/// <summary>
		/// specialFlags.
		/// </summary>
		[JSProperty(Name = "specialFlags", IsConfigurable = false)]
		public int SpecialFlags
		{
			get
			{
				return outputColumn.SpecialFlags;
			}
			set
			{
				outputColumn.SpecialFlags = value;
			}
		}

		/// <summary>
		/// errorRowDisposition.
		/// </summary>
		[JSProperty(Name = "errorRowDisposition", IsConfigurable = false)]
		public object ErrorRowDisposition
		{
			get
			{
				return TypeUtilities.WrapClrValues(this.Engine, outputColumn.ErrorRowDisposition );
			}
			// The script value must unwrap to a DTSRowDisposition or its underlying type, or the
			// cast throws.
			set
			{
				outputColumn.ErrorRowDisposition = (DTSRowDisposition)TypeUtilities.UnwrapClrValues(value);
			}
		}

		/// <summary>
		/// truncationRowDisposition.
		/// </summary>
		[JSProperty(Name = "truncationRowDisposition", IsConfigurable = false)]
		public object TruncationRowDisposition
		{
			get
			{
				return TypeUtilities.WrapClrValues(this.Engine, outputColumn.TruncationRowDisposition );
			}
			// Same unwrapping rule as errorRowDisposition.
			set
			{
				outputColumn.TruncationRowDisposition = (DTSRowDisposition)TypeUtilities.UnwrapClrValues(value);
			}
		}

		/// <summary>
		/// errorOrTruncationOperation.
		/// </summary>
		[JSProperty(Name = "errorOrTruncationOperation", IsConfigurable = false)]
		public string ErrorOrTruncationOperation
		{
			get
			{
				return outputColumn.ErrorOrTruncationOperation;
			}
			set
			{
				outputColumn.ErrorOrTruncationOperation = value;
			}
		}

		/// <summary>
		/// externalMetadataColumnID.
		/// </summary>
		[JSProperty(Name = "externalMetadataColumnID", IsConfigurable = false)]
		public int ExternalMetadataColumnID
		{
			get
			{
				return outputColumn.ExternalMetadataColumnID;
			}
			set
			{
				outputColumn.ExternalMetadataColumnID = value;
			}
		}
		#endregion
	}
}
