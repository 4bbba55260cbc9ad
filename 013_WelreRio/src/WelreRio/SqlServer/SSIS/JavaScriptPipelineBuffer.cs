/*
 * Wraps an SSIS PipelineBuffer as a Jurassic script object so pipeline scripts can move through
 * rows, read and write columns, handle BLOB data and send rows to outputs. A script names a column
 * or an output either by numeric position or by name. _GetColumnBufferIndex and _GetOutputId turn
 * that into a buffer column index or an output ID, using the maps given to the constructor. The
 * public column accessors call NotifyErrorOutputSupport before touching data, and the
 * row-redirection calls first call NotifyInputBufferRowRedirectionSupport, so a buffer set up
 * without those capabilities fails with a script error before the buffer is used. _Get and _Set
 * convert between SSIS column types and script values, choosing by each column's DataType.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Jurassic;
using Jurassic.Library;

namespace WelreRio.SqlServer.SSIS
{
   // http://jurassic.codeplex.com/wikipage?title=How%20to%20Supply%20Custom%20Global%20Methods&referringTitle=Documentation
   [DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
   [DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
   public class JavaScriptPipelineBuffer : ObjectInstance
   {
      /// <summary>
      /// When true, every column read or write from script throws an error that names this buffer;
      /// it is set from outside through IsErrorOutputNotAttached.
      /// </summary>
      private bool _isErrorOutputNotAttached;
      /// <summary>
      /// Maps a script-side column position to a buffer column index: position i resolves to
      /// _columnIndexes[i].
      /// </summary>
      private Int32[] _columnIndexes;
      /// <summary>
      /// Maps a column name to its buffer column index; a name resolves only if it is a key here.
      /// </summary>
      private readonly Dictionary<String, Int32> _columnNames;
      /// <summary>
      /// Inverse of _columnNames (buffer index to name), used only to put the column name into the
      /// errors rethrown by the setters.
      /// </summary>
      private readonly Dictionary<Int32, String> _columnIndexesReverse;
      /// <summary>
      /// Maps an output name to the output ID passed to DirectRow and DirectErrorRow.
      /// </summary>
      private readonly Dictionary<String, Int32> _outputNames;
      /// <summary>
      /// Output IDs by script position; when null, the redirection functions refuse to run.
      /// </summary>
      private List<Int32> _outputIndexes;
      private readonly PipelineBuffer _pipelineBuffer;
      private readonly String _name;

      /// <summary>
      /// Both values are stored for the script to read and write; nothing in this class uses them.
      /// </summary>
      private string _syncInputName = null;
      private ArrayInstance _syncOutputsNames = null;

      internal JavaScriptPipelineBuffer(ScriptEngine engine, PipelineBuffer pipelineBuffer, String name
         , Int32[] columnIndexes, Dictionary<String, Int32> columnNames, Dictionary<String, Int32> outputNames, List<Int32> outputIndexes
         ) : base(engine)
      {
         // Registers the members marked JSFunction and JSProperty as properties of this script
         // object.
         this.PopulateFunctions();

         _pipelineBuffer = pipelineBuffer;
         _name = name;
         _columnIndexes = columnIndexes;
         _columnNames = columnNames;
         // ToDictionary throws if two names share one buffer index, so the names passed in must
         // map to distinct indexes.
         _columnIndexesReverse = _columnNames.ToDictionary(x => x.Value, x => x.Key);
         _outputNames = outputNames;
         _outputIndexes = outputIndexes;

      }

      public bool IsErrorOutputNotAttached
      {
         get { return _isErrorOutputNotAttached; }
         set { _isErrorOutputNotAttached = value; }
      }

      #region BUFFER

      [JSFunction(Name = "setEndOfRowset")]
      public void SetEndOfRowset()
      {
         _pipelineBuffer.SetEndOfRowset();
      }

      [JSFunction(Name = "addRow")]
      public void AddRow()
      {
         _pipelineBuffer.AddRow();
      }

      [JSFunction(Name = "nextRow")]
      public bool NextRow()
      {
         return _pipelineBuffer.NextRow();
      }

      [JSFunction(Name = "removeRow")]
      public void RemoveRow()
      {
         _pipelineBuffer.RemoveRow();
      }

      [JSFunction(Name = "directRow")]
      public void DirectRow(object outputNameOrIndex)
      {
         // Checks that redirection is available before resolving the output, so a buffer without
         // output indexes fails with that message rather than a lookup error.
         NotifyInputBufferRowRedirectionSupport(); 

         _pipelineBuffer.DirectRow(_GetOutputId(outputNameOrIndex));
      }

      [JSFunction(Name = "directErrorRow")]
      public void DirectErrorRow(object outputNameOrIndex, int errorCode, int errorColumn)
      {
         NotifyInputBufferRowRedirectionSupport();

         _pipelineBuffer.DirectErrorRow(_GetOutputId(outputNameOrIndex), errorCode, errorColumn);
      }

      /// <summary>
      /// Same as the overload above, but redirects the given row number instead of the current row.
      /// </summary>
      [JSFunction(Name = "directErrorRow")]
      public void DirectErrorRow(int row, object outputNameOrIndex, int errorCode, int errorColumn)
      {
         NotifyInputBufferRowRedirectionSupport();

         _pipelineBuffer.DirectErrorRow(row, _GetOutputId(outputNameOrIndex), errorCode, errorColumn);
      }

      [JSFunction(Name = "isNull")]
      public bool IsNull(object columnNameOrIndex)
      {
         NotifyErrorOutputSupport();

         return _pipelineBuffer.IsNull(_GetColumnBufferIndex(columnNameOrIndex));
      }

      [JSFunction(Name = "get")]
      public object Get(object columnNameOrIndex)
      {
         NotifyErrorOutputSupport();

         // For example, if _columnIndexes[0] equals _columnNames["Name"], get(0) and get("Name")
         // read the same buffer column.
         return _Get(_GetColumnBufferIndex(columnNameOrIndex));
      }

      [JSFunction(Name = "set")]
      public void Set(object columnNameOrIndex, object value)
      {
         NotifyErrorOutputSupport();

         // The column is resolved outside the try, so an unknown column keeps its own error; only
         // failures while writing are wrapped with the column name.
         var column = _GetColumnBufferIndex(columnNameOrIndex);
         try
         {
            _Set(column, value);
         }
         catch (System.Exception ex)
         {
            throw new System.Exception(string.Format(Res.JavaScriptCommon.ExceptionColumnSet_1P, _columnIndexesReverse[column])
               , ex);
         }
      }

      [JSFunction(Name = "getBlobColumn")]
      public object GetBlobColumn(object columnNameOrIndex)
      {
         NotifyErrorOutputSupport();

         return _GetBlobColumn(_GetColumnBufferIndex(columnNameOrIndex));
      }

      [JSFunction(Name = "setBlobColumn")]
      public void SetBlobColumn(object columnNameOrIndex, object value)
      {
         NotifyErrorOutputSupport();

         var column = _GetColumnBufferIndex(columnNameOrIndex);
         try
         {
            _SetBlobColumn(column, value);
         }
         catch (System.Exception ex)
         {
            throw new System.Exception(string.Format(Res.JavaScriptCommon.ExceptionColumnSet_1P, _columnIndexesReverse[column])
               , ex);
         }
      }

      [JSFunction(Name = "resetBlobData")]
      public void ResetBlobData(object columnNameOrIndex)
      {
         NotifyErrorOutputSupport();

         var column = _GetColumnBufferIndex(columnNameOrIndex);
         try
         {
            _ResetBlobData(column);
         }
         catch (System.Exception ex)
         {
            throw new System.Exception(string.Format(Res.JavaScriptCommon.ExceptionColumnSet_1P, _columnIndexesReverse[column])
               , ex);
         }
      }

      [JSFunction(Name = "addBlobData")]
      public void AddBlobData(object columnNameOrIndex, object value)
      {
         NotifyErrorOutputSupport();

         var column = _GetColumnBufferIndex(columnNameOrIndex);
         try
         {
            _AddBlobData(column, value);
         }
         catch (System.Exception ex)
         {
            throw new System.Exception(string.Format(Res.JavaScriptCommon.ExceptionColumnSet_1P, _columnIndexesReverse[column])
               , ex);
         }
      }

      [JSProperty(Name = "endOfRowset", IsConfigurable = false)]
      public bool EndOfRowset
      {
         get { return _pipelineBuffer.EndOfRowset; }
      }

      [JSProperty(Name = "rowCount", IsConfigurable = false)]
      public int RowCount
      {
         get { return _pipelineBuffer.RowCount; }
      }

      [JSProperty(Name = "columnCount", IsConfigurable = false)]
      public int ColumnCount
      {
         get { return _pipelineBuffer.ColumnCount; }
      }

      /// <summary>
      /// Setting this moves the buffer's row pointer, so later get and set calls act on that row.
      /// </summary>
      [JSProperty(Name = "currentRow", IsConfigurable = false)]
      public int CurrentRow
      {
         get
         {
            return _pipelineBuffer.CurrentRow;
         }
         set
         {
            _pipelineBuffer.CurrentRow = value;
         }
      }

      [JSProperty(Name = "syncInputName", IsConfigurable = false)]
      public string SyncInputName
      {
         get
         {
            return _syncInputName;
         }
         set
         {
            _syncInputName = value;
         }
      }

      [JSProperty(Name = "syncOutputsNames", IsConfigurable = false)]
      public ArrayInstance SyncOutputsNames
      {
         get
         {
            return _syncOutputsNames;
         }
         set
         {
            _syncOutputsNames = value;
         }
      }

      [JSProperty(Name = "name", IsConfigurable = false)]
      public string Name
      {
         get { return _name; }
      }

      # endregion

      private object _Get(int columnIndex)
      {
         object value = null;

         // A NULL column skips the type dispatch, and the null reference is passed to
         // WrapClrValues as is.
         if (!_pipelineBuffer.IsNull(columnIndex))
         {
            BufferColumn bc = _pipelineBuffer.GetColumnInfo(columnIndex);

            // Text columns come back as one whole string, and DT_IMAGE as a byte array read from
            // offset 0 for the full blob length, so the script gets the entire BLOB in one value.
            if (bc.DataType == DataType.DT_TEXT || bc.DataType == DataType.DT_NTEXT)
               value = _pipelineBuffer.GetString(columnIndex); // string
            else if (bc.DataType == DataType.DT_IMAGE) // bytes[]
               value = _pipelineBuffer.GetBlobData(columnIndex, 0, (int)_pipelineBuffer.GetBlobLength(columnIndex));
            else if (
              bc.DataType == DataType.DT_DATE || bc.DataType == DataType.DT_DBTIMESTAMP || bc.DataType == DataType.DT_DBTIMESTAMP2 || bc.DataType == DataType.DT_FILETIME
            )
            {
               // Date, timestamp and filetime columns all reach the script through GetDateTime.
               value = _pipelineBuffer.GetDateTime(columnIndex); // System.DateTime
            }
            else if (bc.DataType == DataType.DT_DBDATE)
               value = _pipelineBuffer.GetDate(columnIndex); // System.DateTime
            else if (bc.DataType == DataType.DT_DBTIME || bc.DataType == DataType.DT_DBTIME2)
            {
               // Time columns reach the script as a millisecond count rather than a TimeSpan; for
               // example, 01:30:00 becomes 5400000. _Set reads a number back the same way.
               value = _pipelineBuffer.GetTime(columnIndex).TotalMilliseconds; // TimeSpan
            }
            else if (bc.DataType == DataType.DT_DBTIMESTAMPOFFSET)
               value = _pipelineBuffer.GetDateTimeOffset(columnIndex); // DateTimeOffset
            else
               value = _pipelineBuffer[columnIndex];
         }

         // The result of every branch, including null, goes through WrapClrValues before reaching
         // the script.
         return TypeUtilities.WrapClrValues(Engine, value);
      }

      private void _Set(int columnIndex, object value)
      {
         // An undefined value, as JavaScriptUtils.IsUndefinedValue judges it, makes the column
         // NULL, and no type checks follow.
         if (JavaScriptUtils.IsUndefinedValue(value))
         {
            _pipelineBuffer.SetNull(columnIndex);
            return;
         }

         // The value is unwrapped first because the branches below test CLR types such as string,
         // byte[] and DateTime.
         var valueUnwrapped = TypeUtilities.UnwrapClrValues(value);

         BufferColumn bc = _pipelineBuffer.GetColumnInfo(columnIndex);

         // Each typed branch returns only when the value has the expected CLR type; any other
         // value falls through to the indexer assignment at the end.
         if (bc.DataType == DataType.DT_TEXT || bc.DataType == DataType.DT_NTEXT)
         {
            if (valueUnwrapped is string)
            {
               // The BLOB is reset first so the new text replaces the stored content instead of
               // adding to it.
               _pipelineBuffer.ResetBlobData(columnIndex);
               _pipelineBuffer.SetString(columnIndex, valueUnwrapped as String);
               return;
            }
         }
         else if (bc.DataType == DataType.DT_IMAGE)
         {
            if (valueUnwrapped is byte[])
            {
               _pipelineBuffer.ResetBlobData(columnIndex);
               _pipelineBuffer.AddBlobData(columnIndex, (byte[])valueUnwrapped);
               return;
            }
         }
         else if (
           bc.DataType == DataType.DT_DATE || bc.DataType == DataType.DT_DBTIMESTAMP || bc.DataType == DataType.DT_DBTIMESTAMP2 || bc.DataType == DataType.DT_FILETIME
         )
         {
            if (valueUnwrapped is DateTime)
            {
               _pipelineBuffer.SetDateTime(columnIndex, (DateTime)valueUnwrapped);
               return;
            }
         }
         else if (bc.DataType == DataType.DT_DBDATE)
         {
            if (valueUnwrapped is DateTime)
            {
               _pipelineBuffer.SetDate(columnIndex, (DateTime)valueUnwrapped);
               return;
            }
         }
         else if (bc.DataType == DataType.DT_DBTIME || bc.DataType == DataType.DT_DBTIME2)
         {
            try
            {
               var timeSpan = TimeSpan.FromMilliseconds(Convert.ToDouble(valueUnwrapped));

               _pipelineBuffer.SetTime(columnIndex, timeSpan);

               return;
            }
            catch {}
         }
         else if (bc.DataType == DataType.DT_DBTIMESTAMPOFFSET)
         {
            if (valueUnwrapped is DateTimeOffset)
            {
               _pipelineBuffer.SetDateTimeOffset(columnIndex, (DateTimeOffset)valueUnwrapped);
               return;
            }
         }

         _pipelineBuffer[columnIndex] = valueUnwrapped; // try this generic approach if the other type flows above didn't work
      }

      private object _GetBlobColumn(int columnIndex)
      {
         // A NULL column returns the script null value directly, without wrapping.
         if (_pipelineBuffer.IsNull(columnIndex))
            return Null.Value;

         var bc = _pipelineBuffer.GetColumnInfo(columnIndex);
         if (
            bc.DataType == DataType.DT_TEXT || bc.DataType == DataType.DT_NTEXT
            || bc.DataType == DataType.DT_IMAGE
         )
         {
            // Returns whatever the buffer indexer gives for the column, wrapped; unlike get, it
            // does not read the data into a string or byte array.
            return TypeUtilities.WrapClrValues(Engine, _pipelineBuffer[columnIndex]);
         }

         // Any column that is not text or image is rejected.
         throw new JavaScriptException(ErrorType.Error, Res.JavaScriptComponent.BlobColumnOnlyColumnTypes);
      }

      private void _SetBlobColumn(int columnIndex, object value)
      {
         // Undefined sets the column to NULL rather than writing a BLOB.
         if (JavaScriptUtils.IsUndefinedValue(value))
         {
            _pipelineBuffer.SetNull(columnIndex);
            return;
         }

         var valueUnwrapped = TypeUtilities.UnwrapClrValues(value);

         var bc = _pipelineBuffer.GetColumnInfo(columnIndex);
         if (
            bc.DataType == DataType.DT_TEXT || bc.DataType == DataType.DT_NTEXT
            || bc.DataType == DataType.DT_IMAGE
         )
         {
            // A BlobColumn is assigned through the indexer; a byte array replaces the stored
            // content through reset then add; any other value raises an error.
            if (valueUnwrapped is BlobColumn)
            {
               _pipelineBuffer[columnIndex] = valueUnwrapped;
               return;
            }
            else if (valueUnwrapped is byte[])
            {
               _pipelineBuffer.ResetBlobData(columnIndex);
               _pipelineBuffer.AddBlobData(columnIndex, (byte[])valueUnwrapped);
               return;
            }
            else
               throw new JavaScriptException(ErrorType.Error, Res.JavaScriptComponent.BlobColumnValueTypes);
         }

         throw new JavaScriptException(ErrorType.Error, Res.JavaScriptComponent.BlobColumnOnlyColumnTypes);
      }

      /// <summary>
      /// Clears BLOB content, and only on text or image columns.
      /// </summary>
      private void _ResetBlobData(int columnIndex)
      {
         var bc = _pipelineBuffer.GetColumnInfo(columnIndex);
         if (
            bc.DataType == DataType.DT_TEXT || bc.DataType == DataType.DT_NTEXT
            || bc.DataType == DataType.DT_IMAGE
         )
         {
            _pipelineBuffer.ResetBlobData(columnIndex);
         }
         else
            throw new JavaScriptException(ErrorType.Error, Res.JavaScriptComponent.BlobColumnOnlyColumnTypes);
      }

      private void _AddBlobData(int columnIndex, object value)
      {
         // Undefined makes the whole column NULL instead of appending.
         if (JavaScriptUtils.IsUndefinedValue(value))
         {
            _pipelineBuffer.SetNull(columnIndex);
            return;
         }

         var valueUnwrapped = TypeUtilities.UnwrapClrValues(value);

         var bc = _pipelineBuffer.GetColumnInfo(columnIndex);
         if (
            bc.DataType == DataType.DT_TEXT || bc.DataType == DataType.DT_NTEXT
            || bc.DataType == DataType.DT_IMAGE
         )
         {
            // Appends to the existing content; a BlobColumn gives all its bytes from offset 0 to
            // Length. For example, a 10-byte BLOB plus a 4-byte array becomes 14 bytes.
            if (valueUnwrapped is BlobColumn)
            {
               var blobColumn = valueUnwrapped as BlobColumn;
               _pipelineBuffer.AddBlobData(columnIndex, blobColumn.GetBlobData(0, (int)blobColumn.Length));
               return;
            }
            else if (valueUnwrapped is byte[])
            {
               _pipelineBuffer.AddBlobData(columnIndex, (byte[])valueUnwrapped);
               return;
            }
            else
               throw new JavaScriptException(ErrorType.Error, Res.JavaScriptComponent.BlobColumnValueTypes);
         }

         throw new JavaScriptException(ErrorType.Error, Res.JavaScriptComponent.BlobColumnOnlyColumnTypes);
      }

      /// <summary>
      /// A value that TryGetIndex reads as an index is range-checked against _outputIndexes and
      /// mapped through it. For example, with [7, 9], 1 gives 9, while 2 or -1 throw. Any other
      /// value must be a string key in _outputNames.
      /// </summary>
      public int _GetOutputId(object outputNameOrIndexRaw)
      {
         var outputNameOrIndex = JavaScriptUtils.ConvertConcatenatedString(outputNameOrIndexRaw);

         Int32 outputIndex;
         if (_OutputExistsByIndex(outputNameOrIndex, _outputIndexes.Count, Res.JavaScriptComponent.OutputDoesntExistsIndex_1P, out outputIndex))
            return _outputIndexes[outputIndex];

         var outputName2 = _OutputExistsByName(outputNameOrIndex, _outputNames, Res.JavaScriptComponent.GetOutputsByNameOrIndexOnly, Res.JavaScriptComponent.OutputDoesntExists_1P);
         return _outputNames[outputName2]; 
      }

      /// <summary>
      /// Same scheme for columns: an index is checked against _columnIndexes.Length and mapped
      /// through it, and a name is looked up in _columnNames.
      /// </summary>
      public int _GetColumnBufferIndex(object columnNameOrIndexRaw)
      {
         var columnNameOrIndex = JavaScriptUtils.ConvertConcatenatedString(columnNameOrIndexRaw);

         Int32 columnIndex;
         if (_OutputExistsByIndex(columnNameOrIndex, _columnIndexes.Length, Res.JavaScriptComponent.ColumnDoesntExistsIndex_1P, out columnIndex))
            return _columnIndexes[columnIndex];

         var columnName2 = _OutputExistsByName(columnNameOrIndex, _columnNames, Res.JavaScriptComponent.GetColumnsByNameOrIndexOnly, Res.JavaScriptComponent.ColumnDoesntExists_1P);
         return _columnNames[columnName2];
      }

      private bool _OutputExistsByIndex(object nameOrIndex, Int32 bufferLength, string doesNotExistMsg, out Int32 index)
      {
         // Returns false, without throwing, when the value is not an index. An index outside 0 to
         // bufferLength - 1 throws with that index in the message.
         var exists = JavaScriptUtils.TryGetIndex(JavaScriptUtils.ConvertConcatenatedString(nameOrIndex), out index);
         if (exists)
         {
            if (index < 0 || index >= bufferLength)
               throw new JavaScriptException(ErrorType.Error, string.Format(doesNotExistMsg, index));
         }

         return exists;
      }

      /// <summary>
      /// A value that is not a string gets the name-or-index-only error, and a string that is not a
      /// key gets the not-found error with the name in it.
      /// </summary>
      private string _OutputExistsByName(object nameOrIndex, Dictionary<string, Int32> bufferDict, string onlySupportsMsg, string doesNotExistMsg)
      {
         // throws error if not `String`
         if (!(nameOrIndex is string name))
            throw new JavaScriptException(ErrorType.Error, onlySupportsMsg);

         if (!bufferDict.ContainsKey(name))
            throw new JavaScriptException(ErrorType.Error, string.Format(doesNotExistMsg, name));

         return name;
      }

      private void NotifyInputBufferRowRedirectionSupport()
      {
         // A buffer built without output indexes cannot redirect rows.
         if (_outputIndexes == null)
            throw new JavaScriptException(ErrorType.Error, Res.JavaScriptComponent.OnlyInputBufferRowRedirection);
      }

      private void NotifyErrorOutputSupport()
      {
         if (_isErrorOutputNotAttached)
            throw new JavaScriptException(ErrorType.Error, string.Format(Res.JavaScriptComponent.ErrorOutputNotAttached_1P, _name));
      }
   }
}
