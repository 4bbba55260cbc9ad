/*
 * Exposes an SSIS pipeline buffer to Jurassic scripts as a JavaScript object whose methods move
 * through rows, read and write columns, handle BLOB data and redirect rows to outputs.
 * Script-facing methods resolve a column or output given as a name or a zero-based index through
 * the maps passed to the constructor, then call the wrapped PipelineBuffer. Column values pass
 * through type-specific branches keyed on the SSIS data type, wrapped for the engine on reads and
 * unwrapped on writes. Column access is blocked while IsErrorOutputNotAttached is true, and row
 * redirection is refused when no output IDs were supplied.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using Jurassic;
using Jurassic.Library;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using JavaScriptException = Jurassic.JavaScriptException;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Wrapper for the pipeline buffer.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
	[System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
	public class JavaScriptPipelineBuffer : ObjectInstance
	{
		/// <summary>
		/// When true, every column read and write throws a script error naming this buffer; row
		/// navigation and redirection are unaffected.
		/// </summary>
		private bool isErrorOutputNotAttached;
		/// <summary>
		/// Indexed by the script-visible column position and holding buffer column indexes, so
		/// index 0 from script maps to columnIndexMap[0] in the buffer.
		/// </summary>
		private int[] columnIndexMap;
		private readonly Dictionary<string, int> columnNameMap;
		/// <summary>
		/// Reverse of columnNameMap, used only to put the column name into the exceptions thrown by
		/// failed writes.
		/// </summary>
		private readonly Dictionary<int, string> columnNamesByIndex;
		private readonly Dictionary<string, int> outputNameMap;
		/// <summary>
		/// Null means this buffer cannot redirect rows; otherwise a position from script selects
		/// the output ID at that position.
		/// </summary>
		private List<int> outputIds;
		
		private PipelineBuffer buffer;
		private readonly string name;
		private string syncInputName;
		private ArrayInstance syncOutputsNames;
		
		/// <summary>
		/// Creates a new pipeline buffer instance.
		/// </summary>
		/// <param name="engine">The script engine that owns this object.</param>
		/// <param name="pipelineBuffer">The wrapped pipeline buffer.</param>
		/// <param name="name">The name of the buffer.</param>
		/// <param name="columnIndexMap">Maps column indexes to the column buffer indexes.</param>
		/// <param name="columnNameMap">Maps column names to the column buffer indexes.</param>
		/// <param name="outputNameMap">Maps output names to the output IDs.</param>
		/// <param name="outputIds">A collection of valid output IDs.</param>
		internal JavaScriptPipelineBuffer(ScriptEngine engine, PipelineBuffer pipelineBuffer, string name, int[] columnIndexMap, Dictionary<string, int> columnNameMap, Dictionary<string, int> outputNameMap, List<int> outputIds) : base(engine)
		{
			// Registers the JSFunction-marked methods on this object before any state is set, so
			// script calls are bound as soon as the object exists.
			this.PopulateFunctions ();
			
			buffer = pipelineBuffer;
			this.name = name;

			this.columnIndexMap = columnIndexMap;
			this.columnNameMap = columnNameMap;
			// ToDictionary throws if two names share one buffer index, so columnNameMap must map
			// each name to a distinct index.
			columnNamesByIndex = this.columnNameMap.ToDictionary(h => h.Value, i => i.Key);
			this.outputNameMap = outputNameMap;
			this.outputIds = outputIds;
			// Sets a member of the base class, named by a looked-up string, to false through
			// reflection, since it cannot be set directly from here.
			GetType().BaseType.InvokeMember (af.S.A.bme(1616392172), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetProperty, null, this, new object[] { false } );
		}

		/// <summary>
		/// Set by the owner of this buffer to block column access until an error output is
		/// attached.
		/// </summary>
		public bool IsErrorOutputNotAttached
		{
			get
			{
				return isErrorOutputNotAttached;
			}

			set
			{
				isErrorOutputNotAttached = value;
			}
		}

		/// <summary>Signals the end of the rowset.</summary>
		[JSFunction(Name = "setEndOfRowset")]
		public void SetEndOfRowset()
		{
			buffer.SetEndOfRowset();
		}

		/// <summary>
		/// Adds a row to the buffer.
		/// </summary>
		[JSFunction(Name = "addRow")]
		public void AddRow()
		{
			buffer.AddRow();
		}

		/// <summary>
		/// Moves to the next row in the buffer.
		/// </summary>
		[JSFunction(Name = "nextRow")]
		public bool NextRow()
		{
			return buffer.NextRow();
		}

		/// <summary>
		/// Removes the current row from the buffer.
		/// </summary>
		[JSFunction(Name = "removeRow")]
		public void RemoveRow()
		{
			buffer.RemoveRow();
		}
		
		/// <summary>
		/// Directs the current row to the given output.
		/// </summary>
		[JSFunction(Name = "directRow")]
		public void DirectRow(object outputNameOrIndex)
		{
			// Checked before resolving the output, so a buffer without outputs fails with the
			// redirection message rather than an index error.
			EnsureRowRedirectionAllowed ();
			buffer.DirectRow(_GetOutputId(outputNameOrIndex));
		}

		/// <summary>
		/// Directs the current row to the given error output.
		/// </summary>
		[JSFunction(Name = "directErrorRow")]
		public void DirectErrorRow(object outputNameOrIndex, int errorCode, int errorColumn)
		{
			EnsureRowRedirectionAllowed();
			buffer.DirectErrorRow(_GetOutputId(outputNameOrIndex), errorCode, errorColumn);
		}

		/// <summary>
		/// Directs the given row to the given error output.
		/// </summary>
		[JSFunction(Name = "directErrorRow")]
		public void DirectErrorRow(int row, object outputNameOrIndex, int errorCode, int errorColumn)
		{
			EnsureRowRedirectionAllowed();
			buffer.DirectErrorRow(row, _GetOutputId(outputNameOrIndex), errorCode, errorColumn);
		}

		/// <summary>
		/// Determines if a column contains a NULL value.
		/// </summary>
		[JSFunction(Name = "isNull")]
		public bool IsNull(object columnNameOrIndex)
		{
			// Checks only the error-output flag; the column key is resolved afterwards and may
			// still throw for an unknown name or out-of-range index.
			EnsureErrorOutputAttached();
			return buffer.IsNull(_GetColumnBufferIndex(columnNameOrIndex));
		}

		/// <summary>
		/// Gets a particular column value.
		/// </summary>
		[JSFunction(Name = "get")]
		public object Get(object columnNameOrIndex)
		{
			EnsureErrorOutputAttached();
			return GetColumnValue(_GetColumnBufferIndex(columnNameOrIndex));
		}

		/// <summary>
		/// Sets the value of particular column.
		/// </summary>
		[JSFunction(Name = "set")]
		public void Set(object columnNameOrIndex, object value)
		{
			EnsureErrorOutputAttached();
			// Resolved outside the try so lookup errors surface as script errors, while only
			// value-conversion failures are wrapped with the column name below.
			int index = _GetColumnBufferIndex(columnNameOrIndex);
			try
			{
				SetColumnValue(index, value);
			}
			catch (Exception e)
			{
				// Rethrows with the column name looked up from the resolved buffer index, keeping
				// the original failure as the inner exception.
				throw new Exception(string.Format(Res.JavaScriptCommon.ExceptionColumnSet_1P, columnNamesByIndex[index]), e);
			}
		}

		/// <summary>
		/// Gets a particular blob column value.
		/// </summary>
		[JSFunction(Name = "getBlobColumn")]
		public object GetBlobColumn(object columnNameOrIndex)
		{
			EnsureErrorOutputAttached();
			return GetBlobColumnValue(_GetColumnBufferIndex(columnNameOrIndex));
		}

		/// <summary>
		/// Sets a particular blob column value.
		/// </summary>
		[JSFunction(Name = "setBlobColumn")]
		public void SetBlobColumn(object columnNameOrIndex, object value)
		{
			EnsureErrorOutputAttached();
			int index = _GetColumnBufferIndex(columnNameOrIndex);
			try
			{
				SetBlobColumnValue(index, value);
			}
			catch (Exception e)
			{
				throw new Exception(string.Format(Res.JavaScriptCommon.ExceptionColumnSet_1P, columnNamesByIndex[index]), e);
			}
		}

		/// <summary>
		/// Resets BLOB data of the blob colum to zero length value. This is different from NULL value.
		/// </summary>
		[JSFunction(Name = "resetBlobData")]
		public void ResetBlobData(object columnNameOrIndex)
		{
			EnsureErrorOutputAttached();
			// Same pattern as Set: lookup outside the try, buffer failures wrapped with the column
			// name.
			int index = _GetColumnBufferIndex(columnNameOrIndex);
			try
			{
				ResetBlobColumnData(index);
			}
			catch (Exception e)
			{
				throw new Exception(string.Format(Res.JavaScriptCommon.ExceptionColumnSet_1P, columnNamesByIndex[index]), e);
			}
		}
		
		/// <summary>
		/// Adds BLOB data at the end of the existing blob column.
		/// </summary>
		[JSFunction(Name = "addBlobData")]
		public void AddBlobData(object columnNameOrIndex, object value)
		{
			EnsureErrorOutputAttached();
			int index = _GetColumnBufferIndex(columnNameOrIndex);
			try
			{
				AddBlobColumnData(index, value);
			}
			catch (Exception e)
			{
				throw new Exception(string.Format(Res.JavaScriptCommon.ExceptionColumnSet_1P, columnNamesByIndex[index]), e);
			}
		}

		#region buffer properties

		/// <summary>
		/// Gets whether the buffer represents the end of the rowset.
		/// </summary>
		[JSProperty (Name = "endOfRowset", IsConfigurable = false)]
		public bool EndOfRowset
		{
			get {return buffer.EndOfRowset;}
		}


		/// <summary>
		/// Gets the number of rows in the buffer
		/// </summary>
		[JSProperty (Name = "rowCount", IsConfigurable = false)]
		public int RowCount
		{
			get {return buffer.RowCount;}
		}

		/// <summary>
		/// Gets the number of columns in the buffer.
		/// </summary>
		[JSProperty (Name = "columnCount", IsConfigurable = false)]
		public int ColumnCount
		{
			get {return buffer.ColumnCount;}
		}

		/// <summary>
		/// Gets or sets the current row.
		/// The index is zero-based, with values between zero and one less than the row count, inclusive.
		/// </summary>
		[JSProperty (Name = "currentRow", IsConfigurable = false)]
		public int CurrentRow
		{
			get {return buffer.CurrentRow;}
			// Passed straight to the buffer, so range checking is left to PipelineBuffer.
			set {buffer.CurrentRow = value;}
		}

		/// <summary>
		/// Gets or sets the name of the synchronous input.
		/// </summary>
		[JSProperty (Name = "syncInputName", IsConfigurable = false)]
		public string SyncInputName
		{
			get {return syncInputName;}
			// Only stored here; nothing in this class reads it.
			set {syncInputName = value;}
		}
		
		/// <summary>
		/// Gets or sets the names of the synchronous outputs.
		/// </summary>
		[JSProperty (Name = "syncOutputsNames", IsConfigurable = false)]
		public ArrayInstance SyncOutputsNames
		{
			get {return syncOutputsNames;}
			set {syncOutputsNames = value;}
		}

		/// <summary>
		/// Gets the name of the buffer.
		/// </summary>
		[JSProperty (Name = "name", IsConfigurable = false)]
		public string Name
		{
			get {return name;}
		}

		#endregion

		/// <summary>
		/// Reads one column of the current row, choosing the typed getter from the column's SSIS
		/// data type and falling back to the buffer indexer; a NULL column skips all branches and
		/// wraps a null result.
		/// </summary>
		private object GetColumnValue(int index)
		{
			object result = null;
			if (!buffer.IsNull(index))
			{
				BufferColumn column = buffer.GetColumnInfo(index);

				if (column.DataType == DataType.DT_TEXT || column.DataType == DataType.DT_NTEXT)
				{
					result = buffer.GetString(index);
				}
				else if (column.DataType == DataType.DT_IMAGE)
				{
					// Reads the whole image from offset 0; the length is cast to int, so it must
					// fit in int range.
					result = buffer.GetBlobData(index, 0, (int) buffer.GetBlobLength(index));
				}
				else if (column.DataType == DataType.DT_DATE || column.DataType == DataType.DT_DBTIMESTAMP || column.DataType == DataType.DT_DBTIMESTAMP2 || column.DataType == DataType.DT_FILETIME)
				{
					result = buffer.GetDateTime(index);
				}
				else if (column.DataType == DataType.DT_DBDATE)
				{
					result = buffer.GetDate(index);
				}
				else if (column.DataType == DataType.DT_DBTIME || column.DataType == DataType.DT_DBTIME2)
				{
					// Times go to script as a millisecond count, e.g. 01:30:00 becomes 5400000.
					result = buffer.GetTime(index).TotalMilliseconds;
				}
				else if (column.DataType == DataType.DT_DBTIMESTAMPOFFSET)
				{
					result = buffer.GetDateTimeOffset(index);
				}
				else
				{
					result = buffer[index]; 
				}
			}
			return TypeUtilities.WrapClrValues(Engine, result, false);
		}
		/// <summary>
		/// Writes one column of the current row; a value whose type does not match its branch falls
		/// through to the generic buffer indexer at the end.
		/// </summary>
		private void SetColumnValue(int index, object value)
		{
			// Undefined from script stores a database NULL instead of a value.
			if (JavaScriptUtils.IsUndefinedValue(value))
			{
				buffer.SetNull(index);
				return;
			}
			object raw = TypeUtilities.UnwrapClrValues(value);
			BufferColumn column = buffer.GetColumnInfo(index);

			if (column.DataType == DataType.DT_TEXT || column.DataType == DataType.DT_NTEXT)
			{
				if (raw is string)
				{
					// Existing text is cleared before writing so the new string replaces rather
					// than extends it.
					buffer.ResetBlobData(index); buffer.SetString(index, raw as string);
					return;
				}
			}

			else if (column.DataType == DataType.DT_IMAGE)
			{
				if (raw is byte[])
				{
					buffer.ResetBlobData(index); buffer.AddBlobData(index, raw as byte[]);
					return;
				}
			}

			else if (column.DataType == DataType.DT_DATE || column.DataType == DataType.DT_DBTIMESTAMP || column.DataType == DataType.DT_DBTIMESTAMP2 || column.DataType == DataType.DT_FILETIME)
			{
				if (raw is DateTime)
				{
					buffer.SetDateTime(index, (DateTime) raw);
					return;
				}
			}
			else if (column.DataType == DataType.DT_DBDATE)
			{
				if (raw is DateTime)
				{
					buffer.SetDate(index, (DateTime) raw);
					return;
				}
			}
			else if (column.DataType == DataType.DT_DBTIME || column.DataType == DataType.DT_DBTIME2)
			{
				try
				{
					// Reverses the read conversion, e.g. 5400000 becomes 1h30m; if the value
					// cannot be turned into a double or a TimeSpan, the catch lets it fall through
					// to the indexer.
					TimeSpan ts = TimeSpan.FromMilliseconds(Convert.ToDouble(raw));
					buffer.SetTime(index, ts);
					return;
				}
				catch
				{
				}
			}
			else if (column.DataType == DataType.DT_DBTIMESTAMPOFFSET)
			{
				if(raw is DateTimeOffset)
				{
					buffer.SetDateTimeOffset(index, (DateTimeOffset) raw);
					return;
				}
			}

			// Reached for all other data types and for mismatched values in the typed branches,
			// leaving conversion to the buffer indexer.
			buffer[index] = raw;
		}

		#region blob column
		
		/// <summary>
		/// Returns the raw BLOB column object for text, ntext and image columns; a NULL column
		/// gives script null and any other type throws.
		/// </summary>
		private object GetBlobColumnValue(int index)
		{
			if (buffer.IsNull(index))
			{
				return Null.Value; 
			}

			BufferColumn column = buffer.GetColumnInfo(index);

			if (column.DataType == DataType.DT_TEXT || column.DataType == DataType.DT_NTEXT || column.DataType == DataType.DT_IMAGE)
			{
				return TypeUtilities.WrapClrValues(Engine, buffer[index], false);
			}
			else
			{
				throw new JavaScriptException(Engine, ErrorType.Error, Res.JavaScriptComponent.BlobColumnOnlyColumnTypes);
			}
		}

		/// <summary>
		/// Replaces a BLOB column's content: a BlobColumn is assigned through the indexer, a byte
		/// array clears the data and appends it, and any other value throws.
		/// </summary>
		private void SetBlobColumnValue(int index, object value)
		{
			if (JavaScriptUtils.IsUndefinedValue(value))
			{
				buffer.SetNull(index);
				return;
			}

			object raw = TypeUtilities.UnwrapClrValues(value);
			BufferColumn column = buffer.GetColumnInfo(index);

			if (column.DataType == DataType.DT_TEXT || column.DataType == DataType.DT_NTEXT || column.DataType == DataType.DT_IMAGE)
			{
				if(raw is BlobColumn)
				{
					buffer[index] = raw;
				}
				else if (raw is byte[])
				{
					buffer.ResetBlobData(index); buffer.AddBlobData(index, raw as byte[]);
				}
				else
				{
					throw new JavaScriptException(Engine, ErrorType.Error, Res.JavaScriptComponent.BlobColumnValueTypes);
				}
			}
			else
			{
				throw new JavaScriptException(Engine, ErrorType.Error, Res.JavaScriptComponent.BlobColumnOnlyColumnTypes);
			}
		}
		
		/// <summary>
		/// Clears the data to zero length without marking the column NULL; other column types
		/// throw.
		/// </summary>
		private void ResetBlobColumnData(int index)
		{
			BufferColumn column = buffer.GetColumnInfo(index);

			if (column.DataType == DataType.DT_TEXT || column.DataType == DataType.DT_NTEXT || column.DataType == DataType.DT_IMAGE)
			{
				buffer.ResetBlobData(index);
			}
			else
			{
				throw new JavaScriptException(Engine, ErrorType.Error, Res.JavaScriptComponent.BlobColumnOnlyColumnTypes);
			}
		}

		/// <summary>
		/// Appends to the existing BLOB data without clearing it, so repeated calls concatenate;
		/// undefined sets the column to NULL instead.
		/// </summary>
		private void AddBlobColumnData(int index, object value)
		{
			if (JavaScriptUtils.IsUndefinedValue(value))
			{
				buffer.SetNull(index);
				return;
			}

			object raw = TypeUtilities.UnwrapClrValues(value);
			BufferColumn column = buffer.GetColumnInfo(index);

			if (column.DataType == DataType.DT_TEXT || column.DataType == DataType.DT_NTEXT || column.DataType == DataType.DT_IMAGE)
			{
				if(raw is BlobColumn)
				{
					BlobColumn blobColumn = raw as BlobColumn;
					// Copies the whole source BLOB from offset 0, cast to int, and appends those
					// bytes.
					buffer.AddBlobData(index, blobColumn.GetBlobData(0, (int) blobColumn.Length));
				}
				else if (raw is byte[])
				{
					buffer.AddBlobData(index, raw as byte[]);
				}
				else
				{
					throw new JavaScriptException(Engine, ErrorType.Error, Res.JavaScriptComponent.BlobColumnValueTypes);
				}
			}
			else
			{
				throw new JavaScriptException(Engine, ErrorType.Error, Res.JavaScriptComponent.BlobColumnOnlyColumnTypes);
			}
		}
		#endregion

		/// <summary>
		/// Tries the key as an index first, then as a name; with outputIds [7, 9], key 1 gives 9,
		/// key 5 throws the out-of-range message and "x" is looked up in outputNameMap.
		/// </summary>
		public int _GetOutputId(object outputNameOrIndexRaw)
		{
			object key = JavaScriptUtils.ConvertConcatenatedString(outputNameOrIndexRaw);
			int index;
			if (TryGetValidIndex(key, outputIds.Count, Res.JavaScriptComponent.OutputDoesntExistsIndex_1P, out index))
				return outputIds[index];

			string name = GetValidName(key, outputNameMap, Res.JavaScriptComponent.GetOutputsByNameOrIndexOnly, Res.JavaScriptComponent.OutputDoesntExists_1P);
			return outputNameMap[name];
		}

		/// <summary>
		/// Same resolution as _GetOutputId over columns; with columnIndexMap {4, 2}, key 0 gives
		/// buffer index 4, while a name returns columnNameMap's value directly.
		/// </summary>
		public int _GetColumnBufferIndex(object columnNameOrIndexRaw)
		{
			object key = JavaScriptUtils.ConvertConcatenatedString(columnNameOrIndexRaw);
			int idx;
			if (TryGetValidIndex(key, columnIndexMap.Length, Res.JavaScriptComponent.ColumnDoesntExistsIndex_1P, out idx))
				return columnIndexMap[idx];
			
			string name = GetValidName(key, columnNameMap, Res.JavaScriptComponent.GetColumnsByNameOrIndexOnly, Res.JavaScriptComponent.ColumnDoesntExists_1P);
			return columnNameMap[name];
		}

		/// <summary>
		/// Returns false when the key is not an index so callers try it as a name; an index outside
		/// 0..size-1 throws with the index formatted into indexMsg.
		/// </summary>
		private bool TryGetValidIndex(object key, int size, string indexMsg, out int index)
		{
			bool isIndex = JavaScriptUtils.TryGetIndex(JavaScriptUtils.ConvertConcatenatedString(key), out index);
			if (isIndex)
				if (index < 0 || index >= size)
					throw new JavaScriptException(Engine, ErrorType.Error, string.Format(indexMsg, index));
			return isIndex;
		}

		/// <summary>
		/// A key that is neither an index nor a string throws nameMsg; a string missing from the
		/// map throws existMsg with the name.
		/// </summary>
		private string GetValidName(object key, Dictionary<string, int> map, string nameMsg, string existMsg)
		{
			string name = key as string;
			if (name == null)
				throw new JavaScriptException(Engine, ErrorType.Error, nameMsg);
			if (!map.ContainsKey(name))
				throw new JavaScriptException(Engine, ErrorType.Error, string.Format(existMsg, name));
			return name;
		}

		/// <summary>
		/// Raised when the buffer was created without output IDs, blocking all three
		/// row-redirection methods.
		/// </summary>
		private void EnsureRowRedirectionAllowed()
		{
			if (outputIds == null)
				throw new JavaScriptException(Engine, ErrorType.Error, Res.JavaScriptComponent.OnlyInputBufferRowRedirection);
		}

		/// <summary>
		/// Guards every column accessor, naming this buffer in the message.
		/// </summary>
		private void EnsureErrorOutputAttached()
		{
			if (IsErrorOutputNotAttached)
			{
				throw new JavaScriptException(Engine, ErrorType.Error, string.Format(Res.JavaScriptComponent.ErrorOutputNotAttached_1P, name));
			}
		}
	}
}
