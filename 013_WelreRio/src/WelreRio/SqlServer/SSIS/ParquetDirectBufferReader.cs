/*
 * Streams rows from one or more Parquet sources straight into an SSIS pipeline output buffer.
 * ReadDirectBuffer chooses the sources, wraps each one in a seekable stream and passes it to
 * ReadDirectBufferStream. ReadDirectBufferStream checks the schema, maps non-repeated data fields
 * to output columns through GetDirectColumns, then reads each row group, in slices of chunkSize
 * rows when that is set, and hands the column data to CopyRows. CopyRows adds one buffer row per
 * Parquet row. On a write error it cannot ignore, it removes the row and reports it together with
 * all its values. When the output defines a "$FileName" column, that column is filled from the
 * stream each row came from.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Parquet;
using Parquet.Schema;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class ParquetDirectBufferReader
	{
		private readonly string filenameExpression;

		private readonly string streamVariableName;

		private readonly ComponentHelper componentHelper;

		private readonly SchemedColumnName outputColumnNameHelper;

		/// <summary>
		/// Set once in the constructor from whether the output has a "$FileName" column; it decides
		/// whether file names are captured and written at all.
		/// </summary>
		private readonly bool outputIncludeFileName;

		/// <summary>
		/// Number of rows read per column slice; zero reads each row group in one piece.
		/// </summary>
		private readonly int chunkSize;

		public ParquetDirectBufferReader(string filenameExpression, string streamVariableName, ComponentHelper componentHelper, List<SchemaNode> sourceSchemaNodes, int chunkSize)
		{
			this.filenameExpression = filenameExpression;
			this.streamVariableName = streamVariableName;
			this.componentHelper = componentHelper;
			this.outputColumnNameHelper = new SchemedColumnName(sourceSchemaNodes);
			this.chunkSize = chunkSize;
			IDTSOutput100 output = componentHelper.GetOutput(false);
			this.outputIncludeFileName = (output.OutputColumnCollection.FindByName("$FileName") != null);
		}

		public void ReadDirectBuffer(PipelineBuffer directBuffer, IDTSOutput100 output, Hashtable outputColumnTable, Action<int> ReportOutputRowCount, Action<OutputWriteException, Dictionary<string, object>> ReportOutputException)
		{
			ParquetOptions parquetOptions = new ParquetOptions
			{
				TreatByteArrayAsString = true
			};
			// The source is chosen in order: first an enumerable held in the named variable, then
			// a multi-file match of the filename expression, and last the single stream opened
			// below.
			IEnumerable enumerableVariable = null;
			if (!string.IsNullOrEmpty(this.streamVariableName))
			{
				enumerableVariable = this.componentHelper.GetEnumerableVariable(this.streamVariableName);
			}
			if (enumerableVariable == null)
			{
				enumerableVariable = BaseFileHelper.GetEnumerableMultipleFiles(this.filenameExpression);
			}
			if (enumerableVariable == null)
			{
				string fileName = null;
				// A null, empty or whitespace variable name opens the filename expression as a
				// local file; any other name is loaded from the variable as a stream.
				using (Stream stream = string.IsNullOrWhiteSpace(this.streamVariableName) ? File.OpenRead(this.filenameExpression) : this.componentHelper.LoadStream(this.streamVariableName, true, 65001))
				{
					if (this.outputIncludeFileName)
					{
						// The name is read from the original stream, before it is wrapped for
						// seeking.
						fileName = ComponentHelper.GetStreamFileName(stream);
					}
					// Parquet keeps its metadata at the end of the file, so the reader needs a
					// stream it can seek in.
					using (Stream seekableStream = Utils.GetSeekableStream(stream))
					{
						this.ReadDirectBufferStream(seekableStream, parquetOptions, directBuffer, output, outputColumnTable, fileName, ReportOutputRowCount, ReportOutputException);
						return;
					}
				}
			}
			foreach (Stream item in Utils.EnumerateStreams(enumerableVariable, null))
			{
				this.componentHelper.ReportProcessStream(item);
				string fileName = null;
				if (this.outputIncludeFileName)
				{
					fileName = ComponentHelper.GetStreamFileName(item);
				}
				using (Stream seekableStream = Utils.GetSeekableStream(item))
				{
					this.ReadDirectBufferStream(seekableStream, parquetOptions, directBuffer, output, outputColumnTable, fileName, ReportOutputRowCount, ReportOutputException);
				}
			}
		}

		private void ReadDirectBufferStream(Stream streamSeekable, ParquetOptions parquetOptions, PipelineBuffer directBuffer, IDTSOutput100 output, Hashtable outputColumnTable, string currentFileName, Action<int> ReportOutputRowCount, Action<OutputWriteException, Dictionary<string, object>> ReportOutputException)
		{
			int outputColumnIndexFileName = 0;
			if (this.outputIncludeFileName)
			{
				// When there is no file name column, the index stays 0, and CopyRows never uses
				// it.
				outputColumnIndexFileName = (int)outputColumnTable["$FileName"];
			}
			using (ParquetReader parquetReader = ParquetReader.CreateAsync(streamSeekable, parquetOptions, true, default(CancellationToken)).GetAwaiter().GetResult())
			{
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				// Schema problems are collected as text, and any text at all stops this stream
				// before a single row is written.
				ParquetFileHelper.GetSchemaNodes(true, parquetReader.Schema.Fields, stringBuilder);
				string text = stringBuilder.ToString();
				if (!string.IsNullOrEmpty(text))
				{
					throw new Exception(text);
				}
				List<DirectColumn> directColumns = this.GetDirectColumns(parquetReader.Schema, output, outputColumnTable);
				for (int i = 0; i < parquetReader.RowGroupCount; i++)
				{
					using (ParquetRowGroupReader parquetRowGroupReader = parquetReader.OpenRowGroupReader(i))
					{
						long rowCount = parquetRowGroupReader.RowCount;
						// Example: a row group of 2,500 rows with chunkSize 1,000 gives slices of
						// 1,000, 1,000 and 500 rows; with chunkSize 0 it is one slice of 2,500. A
						// row group with 0 rows gives no slices.
						long sliceSize = (this.chunkSize == 0) ? rowCount : ((long)this.chunkSize);
						long firstRow = 0L;
						while (firstRow < rowCount)
						{
							int sliceRows = (int)Math.Min(sliceSize, rowCount - firstRow);
							foreach (DirectColumn item in directColumns)
							{
								// Each slice replaces the DataColumn of every mapped field, so
								// CopyRows sees data that is aligned across columns for exactly
								// sliceRows rows.
								item.DataColumn = ((this.chunkSize == 0) ? parquetRowGroupReader.ReadColumnAsync(item.Field, default(CancellationToken)).GetAwaiter().GetResult() : parquetRowGroupReader.ReadColumnAsync(item.Field, firstRow, sliceRows, default(CancellationToken)).GetAwaiter().GetResult());
							}
							this.CopyRows(directColumns, sliceRows, directBuffer, outputColumnIndexFileName, currentFileName, ReportOutputRowCount, ReportOutputException);
							// The last slice can be shorter, but adding the full sliceSize still
							// reaches or passes rowCount and ends the loop.
							firstRow += sliceSize;
						}
					}
				}
			}
		}

		private void CopyRows(List<DirectColumn> directColumns, int rowCount, PipelineBuffer directBuffer, int outputColumnIndexFileName, string currentFileName, Action<int> ReportOutputRowCount, Action<OutputWriteException, Dictionary<string, object>> ReportOutputException)
		{
			for (int i = 0; i < rowCount; i++)
			{
				// The row is added and counted before its values are written, so a row removed
				// below has already been reported to ReportOutputRowCount.
				directBuffer.AddRow();
				ReportOutputRowCount(1);
				bool rowRemoved = false;
				for (int j = 0; j < directColumns.Count; j++)
				{
					DirectColumn directColumn = directColumns[j];
					object obj = ParquetFileReader.ConvertDataValue(directColumn.Field, directColumn.DataColumn.Data.GetValue(i));
					// Null values are not assigned, so that column keeps whatever AddRow gave it.
					if (obj != null)
					{
						try
						{
							directBuffer[directColumn.BufferIndex] = obj;
						}
						catch (Exception ex)
						{
							// An ignorable error only skips this column, and the row is kept.
							if (CompositeOutputProcessor.CanIgnoreWriteValueError(directColumn.OutputColumn, ex))
							{
								continue;
							}
							// Any other error drops the row, collects the converted value of every
							// mapped column for the report, and skips the remaining columns.
							directBuffer.RemoveRow();
							string message = string.Format(Res.Common.FailedToProcess_2P, obj, directColumn.Name);
							Dictionary<string, object> dictionary = new Dictionary<string, object>();
							foreach (DirectColumn directColumn2 in directColumns)
							{
								dictionary[directColumn2.Name] = ParquetFileReader.ConvertDataValue(directColumn2.Field, directColumn2.DataColumn.Data.GetValue(i));
							}
							ReportOutputException(new OutputWriteException(message, ex)
							{
								OutputColumn = directColumn.OutputColumn
							}, dictionary);
							rowRemoved = true;
							break;
						}
					}
				}
				// This runs only while the row is still in the buffer.
				if (this.outputIncludeFileName && !rowRemoved)
				{
					directBuffer.SetString(outputColumnIndexFileName, currentFileName);
				}
			}
		}

		private List<DirectColumn> GetDirectColumns(ParquetSchema schema, IDTSOutput100 output, Hashtable outputColumnTable)
		{
			List<DirectColumn> list = new List<DirectColumn>();
			IDTSExternalMetadataColumnCollection100 externalMetadataColumnCollection = output.ExternalMetadataColumnCollection;
			IDTSOutputColumnCollection100 outputColumnCollection = output.OutputColumnCollection;
			foreach (DataField dataField in schema.GetDataFields())
			{
				string fullName = SchemedColumnName.GetFullName(dataField.Path.ToString());
				string name = this.outputColumnNameHelper.Get(fullName);
				// Repeated fields (MaxRepetitionLevel above 0) and fields with no matching output
				// column are left out, so they are never read from the file.
				if (dataField.MaxRepetitionLevel <= 0 && outputColumnTable.ContainsKey(name))
				{
					int bufferIndex = (int)outputColumnTable[name];
					// The output column is found through the ID of the external metadata column
					// that has the same name.
					IDTSExternalMetadataColumn100 external = externalMetadataColumnCollection[name];
					list.Add(new DirectColumn
					{
						Name = name,
						BufferIndex = bufferIndex,
						OutputColumn = ExtensionMethods.GetOutputColumnByExternalID(outputColumnCollection, external.ID),
						Field = dataField
					});
				}
			}
			return list;
		}

		/// <summary>
		/// Holds per-field state: the buffer slot to write to, the output column used for error
		/// handling, and the column data of the current slice, which is replaced on every slice.
		/// </summary>
		private sealed class DirectColumn
		{
			public string Name;

			public int BufferIndex;

			public IDTSOutputColumn100 OutputColumn;

			public DataField Field;

			public Parquet.Data.DataColumn DataColumn;
		}
	}
}
