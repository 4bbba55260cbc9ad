/*
 * Converts SSIS pipeline buffer rows into MongoDB BSON documents, nesting each child processor's
 * output as an array field. Every processor is tied to a CompositePath, and a child is one whose
 * path directly follows its parent's. BuildRecord asks the subclass for the row's own document,
 * then calls BuildCompositeRecords on each child and stores any non-null result as a BsonArray
 * under the child's last path segment. GetBsonValueFromBuffer and GetString turn single buffer
 * cells into BSON values for subclasses building those documents.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	[DebuggerDisplay("{m_arrayElementPath.FullDisplayPath}")]
	abstract class BsonInputProcessor : CompositeInputProcessor
	{
		private readonly CompositePath m_arrayElementPath;
		private readonly string m_currentPathName;

		public BsonInputProcessor(CompositePath arrayElementPath)
		{
			m_arrayElementPath = arrayElementPath;
			// Only the last segment is kept, because BuildRecord uses it as the field name under
			// which the parent stores this processor's array.
			m_currentPathName = arrayElementPath.LastSubPath;
		}

		protected override bool IsParentOf(CompositeProcessor possibleChildProcessor)
		{
			// The cast assumes every processor in the tree derives from this class; any other
			// CompositeProcessor here throws InvalidCastException.
			var childProcessor = (BsonInputProcessor)possibleChildProcessor;
			return m_arrayElementPath.IsImmediatePredecessorOf(childProcessor.m_arrayElementPath);
		}

		protected abstract BsonDocument CreateBsonDocumentFromBuffer(PipelineBuffer buffer);

		protected override object BuildRecord(PipelineBuffer buffer)
		{
			BsonDocument mainDocument = CreateBsonDocumentFromBuffer(buffer);

			foreach (BsonInputProcessor child in m_children)
			{
				object childRecord = child.BuildCompositeRecords();
				if (childRecord != null)
				{
					// The child result is treated as a sequence of BsonValue; a null result adds
					// no field at all.
					var bsonArray = new BsonArray((IEnumerable<BsonValue>)childRecord);
					var docNames = new WelreRio.MongoDb.DestinationColumnInfo
					{
						ColumnName = child.m_currentPathName
					};
					SetValueDotNotated(mainDocument, docNames, bsonArray);
				}
			}

			return mainDocument;
		}

		protected void SetValueDotNotated(BsonDocument doc, WelreRio.MongoDb.DestinationColumnInfo colInfo, BsonValue bsonValue)
		{
			var d = doc;
			int i;
			// Walks every name except the last, descending into existing embedded documents or
			// creating empty ones, so names a, b, c on an empty document give { a: { b: { c: value
			// } } }. An existing non-document value at an intermediate name makes AsBsonDocument
			// throw. DocNames needs at least one entry, since the last one is read after the loop.
			for (i = 0; i < colInfo.DocNames.Length - 1; i++)
			{
				var docName = colInfo.DocNames[i];
				if (d.TryGetValue(docName, out var embed))
				{
					d = embed.AsBsonDocument;
				}
				else
				{
					var newDoc = new BsonDocument();
					d[docName] = newDoc;
					d = newDoc;
				}
			}

			var lastDocName = colInfo.DocNames[i];
			d[lastDocName] = bsonValue;
		}

		protected BsonValue GetBsonValueFromBuffer(
			PipelineBuffer buffer,
			int index,
			DataType columnType,
			IFormatProvider provider = null,
			DateTimeKind dateTimeKind = DateTimeKind.Unspecified)
		{
			// Nulls are checked before the type switch, so a null cell of any type becomes
			// BsonNull, even a type the switch does not support.
			if (buffer.IsDbNull(index))
			{
				return BsonNull.Value;
			}
			switch (columnType)
			{
				case DataType.DT_BOOL:
					return Convert.ToBoolean(buffer[index], provider);

				case DataType.DT_DATE:
				case DataType.DT_FILETIME:
				case DataType.DT_DBTIMESTAMP:
				case DataType.DT_DBTIMESTAMP2:
					var dt = buffer.GetDateTime(index);
					// SpecifyKind only relabels the value and does not convert the clock time;
					// Unspecified leaves the kind as the buffer returned it.
					return dateTimeKind == DateTimeKind.Unspecified ? dt : DateTime.SpecifyKind(dt, dateTimeKind);

				case DataType.DT_DBDATE:
					var date = buffer.GetDate(index);
					return dateTimeKind == DateTimeKind.Unspecified ? date : DateTime.SpecifyKind(date, dateTimeKind);

				case DataType.DT_GUID:
					return buffer.GetGuid(index);

				case DataType.DT_IMAGE:
					return buffer.GetBlobData(index, 0, (int)buffer.GetBlobLength(index));

				case DataType.DT_BYTES:
					return buffer.GetBytes(index);

				case DataType.DT_EMPTY:
				case DataType.DT_NULL:
					return BsonNull.Value;

				case DataType.DT_R4:
				case DataType.DT_R8:
					return Convert.ToDouble(buffer[index], provider);

				case DataType.DT_CY:
				case DataType.DT_NUMERIC:
				case DataType.DT_DECIMAL:
					return Convert.ToDecimal(buffer[index], provider);

				case DataType.DT_I1:
				case DataType.DT_I2:
					// Small signed integers widen to a BSON 32-bit int.
					return (int)Convert.ToInt16(buffer[index], provider);

				case DataType.DT_I4:
					return Convert.ToInt32(buffer[index], provider);

				case DataType.DT_I8:
					return Convert.ToInt64(buffer[index], provider);

				case DataType.DT_UI1:
				case DataType.DT_UI2:
					return (int)Convert.ToUInt16(buffer[index], provider);

				case DataType.DT_UI4:
					// Unsigned types widen to the next type that holds their whole range: a DT_UI4
					// of 4,000,000,000 exceeds Int32's 2,147,483,647, so it becomes a 64-bit long,
					// and DT_UI8 goes to decimal because it can exceed Int64.
					return (long)Convert.ToUInt32(buffer[index], provider);

				case DataType.DT_UI8:
					return (decimal)Convert.ToUInt64(buffer[index], provider);

				case DataType.DT_WSTR:
				case DataType.DT_STR:
					return GetString(buffer, index, provider);

				case DataType.DT_NTEXT:
				case DataType.DT_TEXT:
					{
						string jsonAsString = GetString(buffer, index, provider);
						// Text wrapped in braces is parsed as one document. Anything else is
						// parsed as an array, wrapped in brackets first unless it already starts
						// with one, so "1, 2" becomes [1, 2]. Text that is not valid JSON for
						// either shape makes the deserializer throw.
						if (jsonAsString.TrimStart().StartsWith("{") && jsonAsString.TrimEnd().EndsWith("}"))
						{
							return BsonSerializer.Deserialize<BsonDocument>(jsonAsString);
						}
						else
						{
							if (!jsonAsString.TrimStart().StartsWith("["))
							{
								jsonAsString = "[" + jsonAsString + "]";
							}
							return BsonSerializer.Deserialize<BsonArray>(jsonAsString);
						}
					}

				default:
					// Any type not listed stops the conversion with an exception naming the column
					// type.
					throw new Exception(string.Format(Res.Common.UnsupportedDataType_1P, columnType));
			}
		}

		protected static string GetString(PipelineBuffer buffer, int index, IFormatProvider provider)
		{
			object raw = buffer[index];
			// Plain string cells are returned as they are. Blob cells are read whole and decoded,
			// DT_NTEXT as UTF-16 and others with the column's code page. Any other value is
			// formatted with the provider.
			switch (raw)
			{
				case string rawAsString:
					return rawAsString;

				case BlobColumn _:
					byte[] data = buffer.GetBlobData(index, 0, (int)buffer.GetBlobLength(index));
					var columnInfo = buffer.GetColumnInfo(index);
					return columnInfo.DataType == DataType.DT_NTEXT
						? System.Text.Encoding.Unicode.GetString(data)
						: System.Text.Encoding.GetEncoding(columnInfo.CodePage).GetString(data);

				default:
					return Convert.ToString(raw, provider);
			}
		}
	}
}
