/*
 * Collects rows from SSIS pipeline buffers into per-column buffers and writes them to Parquet
 * through a ParquetFileManager, splitting the output when a trigger fires. Create flattens the
 * schema into FlatColumnBuffers, one per data field in schema order. WriteBuffer then sends each
 * pipeline buffer to one of three modes: row count, estimated size or column-value change. Each
 * mode calls FlushParquetBuffer when its limit is reached. That call writes the buffered columns
 * and, when splitting by files, flushes the file and may start the next one. rowCountFile,
 * newRowsSize and the last split value carry over between WriteBuffer calls, and Dispose flushes
 * whatever rows are still buffered.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Parquet.Schema;
using System.Collections.Generic;
using System.Linq;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class ParquetDirectBufferWriter : IDataFileDirectBufferWriter, global::System.IDisposable
	{
		private readonly Parquet.Schema.ParquetSchema schema;

		private readonly List<FlatColumnBuffer> flatColumnBuffers;

		/// <summary>
		/// Rows appended since the last flush; FlushParquetBuffer resets it to zero.
		/// </summary>
		private int rowCountFile;

		/// <summary>
		/// Running total of the estimated size of buffered rows, used only in MaxSize mode.
		/// </summary>
		private long newRowsSize;

		private readonly ParquetFileManager parquetFileManager;

		private readonly ParquetDestination.OutputSplitMethods outputSplitMethod;

		private readonly ParquetDestination.OutputSplitTriggerMode outputSplitTriggerMode;

		private readonly int outputSplitMaxValue;

		private readonly long maxSize;

		private readonly int outputSplitColumnIndex;

		/// <summary>
		/// Split value of the previous row; only meaningful once outputSplitColumnInitialized is
		/// true.
		/// </summary>
		private object outputSplitColumnValue;

		private bool outputSplitColumnInitialized;

		private ParquetDirectBufferWriter(string path, Parquet.Schema.ParquetSchema schema, ComponentHelper componentHelper, List<FlatColumnBuffer> flatColumnBuffers, int outputSplitColumnIndex)
		{
			this.schema = schema;
			this.flatColumnBuffers = flatColumnBuffers;
			this.parquetFileManager = new ParquetFileManager(path, this.schema, componentHelper);
			this.outputSplitMethod = componentHelper.GetPropertyValue<ParquetDestination.OutputSplitMethods>("OutputSplitMethod", ParquetDestination.OutputSplitMethods.RowGroups);
			this.outputSplitTriggerMode = componentHelper.GetPropertyValue<ParquetDestination.OutputSplitTriggerMode>(ParquetDestination.Consts.OutputSplitTriggerProperty, ParquetDestination.OutputSplitTriggerMode.MaxRows);
			this.outputSplitColumnIndex = outputSplitColumnIndex;
			if (this.outputSplitTriggerMode != ParquetDestination.OutputSplitTriggerMode.ColumnValueChange)
			{
				// The split argument is parsed only for the row and size triggers, with "5000" as
				// the default; a value that is not an integer makes int.Parse throw here.
				string propertyAsString = componentHelper.GetPropertyAsString(ParquetDestination.Consts.OutputSplitArgumentProperty, 5000.ToString(global::System.Globalization.CultureInfo.InvariantCulture), null, null, null);
				this.outputSplitMaxValue = int.Parse(propertyAsString, global::System.Globalization.NumberStyles.Integer, global::System.Globalization.CultureInfo.InvariantCulture);
				if (this.outputSplitTriggerMode == ParquetDestination.OutputSplitTriggerMode.MaxSize)
				{
					// The argument is in megabytes. It is widened to long before multiplying, so
					// 64 gives 67,108,864 bytes without int overflow.
					this.maxSize = (long)this.outputSplitMaxValue * 1024L * 1024L;
				}
			}
		}

		public static ParquetDirectBufferWriter Create(string path, Parquet.Schema.ParquetSchema schema, ComponentHelper componentHelper, List<SchemaNode> sourceSchemaNodes, List<WelreRio.MongoDb.DestinationColumnInfo> destinationColumns, int outputSplitColumnIndex)
		{
			List<FlatColumnBuffer> list = new List<FlatColumnBuffer>();
			// Field i of the schema is paired with source node i, so sourceSchemaNodes must follow
			// schema order.
			ParquetDirectBufferWriter.PrepareColumns(schema.Fields, sourceSchemaNodes, destinationColumns, null, list);
			return new ParquetDirectBufferWriter(path, schema, componentHelper, list, outputSplitColumnIndex);
		}

		public int WriteBuffer(PipelineBuffer buffer)
		{
			// An empty buffer returns before any writer is initialized.
			if (buffer.RowCount == 0)
			{
				return 0;
			}
			// In Files mode with column-value change, the file name needs a suffix from the first
			// row's value, so that writer is opened inside WriteBufferColumnValueChange.
			if (this.outputSplitMethod != ParquetDestination.OutputSplitMethods.Files || this.outputSplitTriggerMode != ParquetDestination.OutputSplitTriggerMode.ColumnValueChange)
			{
				this.parquetFileManager.InitializeWriter();
			}
			switch (this.outputSplitTriggerMode)
			{
			case ParquetDestination.OutputSplitTriggerMode.MaxRows:
				return this.WriteBufferMaxRows(buffer);
			case ParquetDestination.OutputSplitTriggerMode.MaxSize:
				return this.WriteBufferMaxSize(buffer);
			case ParquetDestination.OutputSplitTriggerMode.ColumnValueChange:
				return this.WriteBufferColumnValueChange(buffer);
			default:
				return 0;
			}
		}

		private int WriteBufferMaxRows(PipelineBuffer buffer)
		{
			int rowsWritten = 0;
			int count = this.flatColumnBuffers.Count;
			while (buffer.NextRow())
			{
				for (int i = 0; i < count; i++)
				{
					this.flatColumnBuffers[i].Append(buffer);
				}
				this.rowCountFile++;
				rowsWritten++;
				if (this.rowCountFile >= this.outputSplitMaxValue)
				{
					// The writer is reinitialized right away only when more rows remain in this
					// buffer; otherwise the next WriteBuffer call does it. Example: with a limit
					// of 5000, row 5000 triggers the flush.
					this.FlushParquetBuffer(buffer.CurrentRow < buffer.RowCount - 1, null);
				}
			}
			return rowsWritten;
		}

		private int WriteBufferMaxSize(PipelineBuffer buffer)
		{
			int rowsWritten = 0;
			int count = this.flatColumnBuffers.Count;
			while (buffer.NextRow())
			{
				long rowSize = 0L;
				for (int i = 0; i < count; i++)
				{
					// ReadAndSize reads the row's values and returns their size; AppendRead below
					// commits them, so the size check can happen before the row joins a batch.
					rowSize += this.flatColumnBuffers[i].ReadAndSize(buffer);
				}
				rowsWritten++;
				this.rowCountFile++;
				this.newRowsSize += rowSize;
				if (this.newRowsSize < this.maxSize)
				{
					for (int j = 0; j < count; j++)
					{
						this.flatColumnBuffers[j].AppendRead();
					}
				}
				else
				{
					// The row that crosses the limit is not part of the flushed batch. It starts
					// the next one: newRowsSize becomes its size and rowCountFile becomes 1.
					// Example: 9.5 MB buffered against 10 MB, plus a 1 MB row, flushes the 9.5 MB
					// and starts a new batch with the 1 MB row.
					this.newRowsSize = rowSize;
					this.FlushParquetBuffer(true, null);
					this.rowCountFile = 1;
					for (int k = 0; k < count; k++)
					{
						this.flatColumnBuffers[k].AppendRead();
					}
				}
			}
			return rowsWritten;
		}

		private int WriteBufferColumnValueChange(PipelineBuffer buffer)
		{
			int rowsWritten = 0;
			int count = this.flatColumnBuffers.Count;
			while (buffer.NextRow())
			{
				object outputSplitValue = ParquetDestination.GetOutputSplitValue(buffer, this.outputSplitColumnIndex);
				if (this.outputSplitColumnInitialized)
				{
					// A change of value ends the current batch. In Files mode the next file is
					// named from the new value; otherwise no suffix is used.
					if (!ParquetDestination.AreOutputSplitValuesEqual(this.outputSplitColumnValue, outputSplitValue))
					{
						string outputFileSuffix = null;
						if (this.outputSplitMethod == ParquetDestination.OutputSplitMethods.Files)
						{
							outputFileSuffix = ParquetDestination.GetOutputSplitFileSuffix(outputSplitValue);
						}
						this.FlushParquetBuffer(true, outputFileSuffix);
					}
				}
				else if (this.outputSplitMethod == ParquetDestination.OutputSplitMethods.Files)
				{
					string outputFileSuffix2 = ParquetDestination.GetOutputSplitFileSuffix(outputSplitValue);
					this.parquetFileManager.InitializeWriter(outputFileSuffix2);
				}
				for (int i = 0; i < count; i++)
				{
					this.flatColumnBuffers[i].Append(buffer);
				}
				rowsWritten++;
				this.rowCountFile++;
				this.outputSplitColumnValue = outputSplitValue;
				this.outputSplitColumnInitialized = true;
			}
			return rowsWritten;
		}

		public void Dispose()
		{
			// Remaining rows are written without opening a further file, then the manager is
			// disposed.
			this.FlushParquetBuffer(false, null);
			this.parquetFileManager.Dispose();
		}

		private static void PrepareColumns(global::System.Collections.Generic.IReadOnlyList<Parquet.Schema.Field> schemaFields, List<SchemaNode> sourceSchemaNodes, List<WelreRio.MongoDb.DestinationColumnInfo> destinationColumns, int? maxDefinitionLevelForce, List<FlatColumnBuffer> flatColumnBuffers)
		{
			for (int i = 0; i < schemaFields.Count; i++)
			{
				Parquet.Schema.Field field = schemaFields[i];
				SchemaNode node = sourceSchemaNodes[i];
				ParquetDirectBufferWriter.PrepareColumn(field, node, destinationColumns, maxDefinitionLevelForce, flatColumnBuffers);
			}
		}

		/// <summary>
		/// Data fields become one buffer each, matched to a destination column by name, or to null
		/// when there is no match. Structs are expanded into their children. Any other schema type
		/// adds no buffer.
		/// </summary>
		private static void PrepareColumn(Parquet.Schema.Field field, SchemaNode node, List<WelreRio.MongoDb.DestinationColumnInfo> destinationColumns, int? maxDefinitionLevelForce, List<FlatColumnBuffer> flatColumnBuffers)
		{
			switch (field.SchemaType)
			{
			case Parquet.Schema.SchemaType.Data:
			{
				string columnName = BaseFileHelper.GetColumnName(node, false);
				WelreRio.MongoDb.DestinationColumnInfo destinationColumn = ParquetDirectBufferWriter.GetDestinationColumn(destinationColumns, columnName);
				flatColumnBuffers.Add(FlatColumnBuffer.Create((DataField)field, destinationColumn, maxDefinitionLevelForce));
				break;
			}
			case Parquet.Schema.SchemaType.Struct:
				ParquetDirectBufferWriter.PrepareColumns(((Parquet.Schema.StructField)field).Fields, node.fields, destinationColumns, maxDefinitionLevelForce, flatColumnBuffers);
				break;
			case Parquet.Schema.SchemaType.List:
			{
				ListField listField = (ListField)field;
				Parquet.Schema.Field item = listField.Item;
				if (!maxDefinitionLevelForce.HasValue)
				{
					// The level is taken from the outermost list, one below its
					// MaxDefinitionLevel, and is passed unchanged to nested fields. Example: a
					// list with MaxDefinitionLevel 3 forces 2.
					maxDefinitionLevelForce = listField.MaxDefinitionLevel - 1;
				}
				if (item.SchemaType == Parquet.Schema.SchemaType.Data)
				{
					ParquetDirectBufferWriter.PrepareColumn(item, node.list[0], destinationColumns, maxDefinitionLevelForce, flatColumnBuffers);
				}
				else
				{
					if (item.SchemaType != Parquet.Schema.SchemaType.Struct)
					{
						throw new global::System.Exception(string.Format(Res.ParquetSource.SupportedOnlyListDataStructFields_1P, listField));
					}
					List<SchemaNode> list = node.list;
					// When the list node wraps a single node that has fields, those inner fields
					// are the ones that line up with the struct's fields.
					if (list.Count == 1 && list[0].fields != null)
					{
						list = list[0].fields;
					}
					ParquetDirectBufferWriter.PrepareColumns(((Parquet.Schema.StructField)item).Fields, list, destinationColumns, maxDefinitionLevelForce, flatColumnBuffers);
				}
				break;
			}
			}
		}

		private static WelreRio.MongoDb.DestinationColumnInfo GetDestinationColumn(List<WelreRio.MongoDb.DestinationColumnInfo> destinationColumns, string columnName)
		{
			return destinationColumns.FirstOrDefault((WelreRio.MongoDb.DestinationColumnInfo c) => c.ColumnName == columnName);
		}

		private void FlushParquetBuffer(bool initializerNeeded, string outputFileSuffix)
		{
			// With no buffered rows, nothing is written and no new file is started.
			if (this.rowCountFile == 0)
			{
				return;
			}
			this.parquetFileManager.WriteFlatColumns(this.flatColumnBuffers);
			// Only Files mode flushes the file and may open the next one; in other modes later
			// writes continue in the same file.
			if (this.outputSplitMethod == ParquetDestination.OutputSplitMethods.Files)
			{
				this.parquetFileManager.Flush();
				if (initializerNeeded)
				{
					this.parquetFileManager.InitializeWriter(outputFileSuffix);
				}
			}
			this.rowCountFile = 0;
		}
	}
}
