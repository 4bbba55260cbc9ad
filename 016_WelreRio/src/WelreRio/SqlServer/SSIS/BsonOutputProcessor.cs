/*
 * Writes BSON documents back out into SSIS output buffers, with one processor per array path and
 * one row per array element. PrepareArrayOutputProcessors creates a processor for each ArrayOutput
 * with its buffer and column table, and the node tree then links them through AddChildReference.
 * For a record, OutputChildRecords finds the array named by the last path segment and emits each
 * element. LoadRecordDataInCache copies this level's used columns into DataCache, and
 * WriteColumnValue converts each cached BSON value to the column's SSIS type through the supplied
 * converter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using Microsoft.SqlServer.Dts.Pipeline;
using System.Linq;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Collections;

namespace WelreRio.SqlServer.SSIS
{
	[DebuggerDisplay("{Summary}")]
	sealed class BsonOutputProcessor : CompositeOutputProcessor
	{
		readonly string m_arrayPropertyName;
		readonly CompositePath m_arrayElementPath;
		readonly string m_nameDelimiter;
		private readonly Func<object, DataType, object> m_ValueConverter;
		private List<string> m_usedColumnsOwnLevel = new List<string>();
		private readonly string m_colNamesPrefix;

		public BsonOutputProcessor(IDTSOutput100 output, PipelineBuffer buffer, Hashtable columns,
			Func<object, DataType, object> ValueConverter)
		{
			SetColumns(columns);
			SetBuffer(buffer);
			SetOutput(output);
			m_ValueConverter = ValueConverter;

			m_nameDelimiter = string.Empty;
			m_colNamesPrefix = string.Empty;
		}
		public BsonOutputProcessor(IDTSOutput100 output, PipelineBuffer buffer, Hashtable columns,
			Func<object, DataType, object> ValueConverter,
			string nameDelimiter, CompositePath arrayElementPath)
			: this(output, buffer, columns, ValueConverter)
		{
			m_arrayElementPath = arrayElementPath;
			m_nameDelimiter = nameDelimiter;
			// The prefix is every path item followed by the delimiter, trailing one included:
			// items orders and lines with delimiter _ give orders_lines_. The constructor without
			// a path leaves the prefix empty, so nothing is stripped.
			m_colNamesPrefix = GetColNamesPrefix();
		}

		private string GetColNamesPrefix()
		{
			string ret = string.Empty;
			foreach (var item in m_arrayElementPath.Items)
			{
				ret += item + m_nameDelimiter;
			}
			return ret;
		}

		private string GetOutputStringPrefix()
		{
			string ret = m_output.Name;
			if (!m_output.IsAttached) ret += " (!)";
			return ret;
		}

		public CompositePath Path => m_arrayElementPath;

		public List<string> UsedColumnsOwnLevel { get => m_usedColumnsOwnLevel; set => m_usedColumnsOwnLevel = value; }
		public string OwnColumnNamesPrefix => m_colNamesPrefix;

		// each child we are a parent of needs a reference to us so they can pull our column data from the buffer
		public void AddChildReference(BsonOutputProcessor child)
		{
			child.m_parent = this;
			var children = new List<CompositeProcessor>(m_children) { child };
			// m_children is an array, so adding a child means copying it into a list and
			// rebuilding the array with the child at the end.
			m_children = children.ToArray();
		}
	
		private string RemoveColNamesPrefix(string colName)
        {
			if (string.IsNullOrEmpty(m_colNamesPrefix)) return colName;
			if (!colName.StartsWith(m_colNamesPrefix)) return colName;
			return colName.Substring(m_colNamesPrefix.Length);
		}

		protected override bool IsParentOf(CompositeProcessor processor)
		{
			// Parent links in this class come from AddChildReference rather than a path
			// comparison, so this override always throws.
			throw new InvalidOperationException(Res.Common.BsonOutputProcessorInternalErrorCallingIsParentOf);
		}

		protected override void OutputChildRecords(object value)
		{
			if (value is BsonDocument bsonDoc)
			{
				var path = this.Path.LastSubPath;
				BsonValue bsonToOutput = GetValue(bsonDoc, path);
				// A missing field resolves to BsonNull, and any value that is not an array is
				// skipped, so the record yields no child rows. Scalar elements are passed on as
				// BsonValue and stored by LoadRecordDataInCache under the first used column.
				if (!bsonToOutput.IsBsonArray) return;
				foreach (var oneObj in bsonToOutput.AsBsonArray.Values)
				{
					if (oneObj.IsBsonDocument)
                        OutputRecordWithChildren(oneObj.AsBsonDocument);
                    else OutputRecordWithChildren(oneObj);
                }
            }
		}

		protected override void LoadRecordDataInCache(object value)
		{
			if (value is BsonDocument bsonDoc)
			{
				foreach (var colName_ in m_usedColumnsOwnLevel)
				{
					// Column names carry the path prefix, which is stripped to get the dot path
					// inside the element, while the cache keeps the full name: with prefix
					// orders_lines_, the column orders_lines_qty reads field qty.
					var colName = RemoveColNamesPrefix(colName_);
					var data = GetValue(bsonDoc, colName);
					DataCache[colName_] = data;
				}
			}
			else //BsonValue, we assume a scalar value we'll store in 1st column name
			{
				// Needs at least one used column, or the indexing throws.
				DataCache[m_usedColumnsOwnLevel[0]] = value;
			}
		}

		protected override void WriteColumnValue(int columnId, object rawValue)
		{
			var mongoValue = (BsonValue)rawValue;
			// BsonNull values, including those for missing fields, are not written, so the buffer
			// cell keeps whatever it already held.
			if (mongoValue.IsBsonNull) return;
			DataType columnType = m_buffer.GetColumnInfo(columnId).DataType;
			var outValue = m_ValueConverter.Invoke(mongoValue, columnType);
			m_buffer[columnId] = outValue;
		}

		private BsonValue GetValue(BsonDocument curDoc, string path)
        {
			int pos = path.IndexOf(".");
			// With no dot, or a dot only at position 0, the whole path is a single field name.
			// Otherwise the part before the first dot must name an embedded document, and the rest
			// is resolved inside it recursively, so a.b.c reads curDoc[a][b][c]. Any missing or
			// non-document step yields BsonNull.
			if (pos <= 0) return curDoc.GetValue(path, BsonNull.Value);
			var before = path.Substring(0, pos);
			if (!curDoc.TryGetElement(before, out var elt)) return BsonNull.Value;
			if (!elt.Value.IsBsonDocument) return BsonNull.Value;
            var after = path.Substring(pos + 1); // skip "."
            return GetValue(elt.Value.AsBsonDocument, after);
        }

		public static List<BsonOutputProcessor> PrepareArrayOutputProcessors(
			int[] columnMaps, PipelineBuffer[] buffers, List<int> proceed, Hashtable outputs,
			Func<object, DataType, object> ValueConverter,
			List<ArrayOutput> arrayOutputs, string nameDelimiter)
		{
			var arrayProcessors = new List<BsonOutputProcessor>();
			foreach (var ao in arrayOutputs)
			{
				// The column table is looked up by the output's name, and the delimiter and path
				// feed the prefix computation.
				arrayProcessors.Add(new BsonOutputProcessor(ao.Output, ao.Buffer, (Hashtable)outputs[ao.Output.Name],
					ValueConverter, nameDelimiter, ao.Path));
			}
			return arrayProcessors;
		}
	}
}
