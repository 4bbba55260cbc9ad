/*
 * Streams SSIS pipeline rows into a Teradata bulk-load COM object, packing each row into one
 * binary record. A constructor copies the load settings, either from a TeradataDestination or from
 * a DatabaseDestination's custom settings. SetupBulkCopy then creates and configures the COM
 * object from the ODBC connection, registers the mapped columns and allocates one reusable record
 * buffer. For each row, SendRow gets that row's length from GetRecordSize, has WriteRecord fill
 * the null bitmap and the fields into the shared buffer, and passes the buffer on. Dispose
 * finishes the load and releases the COM object, so it must follow the last SendRow.
 */
using System;
using System.Runtime.InteropServices;
using System.Data.Odbc;
using System.IO;
using System.Text;
using System.Collections;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using CZSSISPlus;

namespace WelreRio.SqlServer.SSIS
{
	public class TeradataBulkCopy : IDisposable
	{
		ComponentHelper componentHelper;
		OdbcConnection conn;

		IDTSBufferManager100 bufferManager;

		/// <summary>
		/// Snapshot of the destination settings, taken by a constructor and read only when
		/// CreateTdBulkCopy configures the COM object.
		/// </summary>
		TeradataDestination.OperatorTypes mOperatorType;
		string mDestinationTable;
		int mErrorLimit;
		bool mDataEncryption;
		string mErrorTable;
		int mMinSessions;
		int mMaxSessions;
		string mTraceFile;
		int mTenacityHours;
		int mTenacitySleep;
		bool mAppendErrorTable;

		/// <summary>
		/// COM object owned by this instance; it is released either in Dispose or, if configuration
		/// fails, inside CreateTdBulkCopy.
		/// </summary>
		TdBulkCopy100 mTdBulkCopy;

		// Columns, as passed to the component
		//
		private TdUtils.ColumnData[] columns;

		//
		// Record layout
		//

		// null bitmap
		//
		private int nullBitmapLength;

		// data
		//
		private byte[] data;

		/// <summary>
		/// When set, column names go through DatabaseCommands.ReplaceNotAllowedAt, and unmapped
		/// columns are not registered with IgnoreColumn at all.
		/// </summary>
		bool replaceStartingAt = false;

		public TeradataBulkCopy(TeradataDestination destinationComponent)
		{
			bufferManager = destinationComponent.BufferManager;

			mOperatorType = destinationComponent.OperatorType;
			mDestinationTable = destinationComponent.Table;
			mErrorLimit = destinationComponent.ErrorLimit;
			mDataEncryption = destinationComponent.DataEncryption;
			mErrorTable = destinationComponent.ErrorTable;
			mMinSessions = destinationComponent.MinSessions;
			mMaxSessions = destinationComponent.MaxSessions;
			mTraceFile = destinationComponent.TraceFile;
			mTenacityHours = destinationComponent.TenacityHours;
			mTenacitySleep = destinationComponent.TenacitySleep;
			mAppendErrorTable = destinationComponent.AppendErrorTable;
			conn = destinationComponent.Connection as OdbcConnection;
			componentHelper = new ComponentHelper(destinationComponent);

			SetupBulkCopy(destinationComponent.ComponentMetaData);
		}

		/// <summary>
		/// The operator is always Load on this path, so the Stream-only AppendErrorTable setting
		/// ends up false here.
		/// </summary>
		public TeradataBulkCopy(DatabaseDestination destinationComponent, string tableName, bool replaceStartingAt)
		{
			bufferManager = destinationComponent.BufferManager;

			TeradataDestinationSettings s = new TeradataDestinationSettings(destinationComponent.CustomSettings);

			mOperatorType = TeradataDestination.OperatorTypes.Load;
			mDestinationTable = tableName;
			mErrorLimit = s.ErrorLimit;
			mDataEncryption = s.DataEncryption;
			mErrorTable = s.ErrorTable;
			mMinSessions = s.MinSessions;
			mMaxSessions = s.MaxSessions;
			mTraceFile = s.TraceFile;
			mTenacityHours = s.TenacityHours;
			mTenacitySleep = s.TenacitySleep;
			mAppendErrorTable = s.AppendErrorTable;
			conn = destinationComponent.Connection as OdbcConnection;
			componentHelper = new ComponentHelper(destinationComponent);
			this.replaceStartingAt = replaceStartingAt;

			SetupBulkCopy(destinationComponent.ComponentMetaData);
		}

		/// <summary>
		/// recordSize includes the null bitmap, but the stream starts just after it, so writer
		/// position 0 is the first field byte. WriteRecord sets the bitmap bytes directly in data.
		/// </summary>
		public void SendRow(PipelineBuffer buffer)
		{
			int recordSize = GetRecordSize(buffer);
			BinaryWriter bw = new BinaryWriter(new MemoryStream(data, nullBitmapLength, recordSize - nullBitmapLength));
			WriteRecord(buffer, bw);
			mTdBulkCopy.SendRow(ref data, (uint)recordSize);
		}

		/// <summary>
		/// Calls Done before releasing the object and then clears the reference, so a second call
		/// does nothing.
		/// </summary>
		public void Dispose()
		{
			if (mTdBulkCopy != null)
			{
				mTdBulkCopy.Done();
				Marshal.ReleaseComObject(mTdBulkCopy);
				mTdBulkCopy = null;
			}

			columns = null;
			nullBitmapLength = 0;
			data = null;
		}

		/// <summary>
		/// Every AddColumn and IgnoreColumn call comes before Init. columns keeps the mapped
		/// columns in registration order, and that order is also the bit order of the null bitmap.
		/// </summary>
		void SetupBulkCopy(IDTSComponentMetaData100 componentMetadata)
		{
			// Create Teradata bulk copy object
			//
			mTdBulkCopy = CreateTdBulkCopy();

			// Get column defaults
			Hashtable columnDefaults = WelreRio.ODBC.OdbcBulkCopy.GetColumnsDefault(conn, mDestinationTable);

			// Add all the columns except defaults

			IDTSInput100 input = componentMetadata.InputCollection[0];

			int exCount = input.ExternalMetadataColumnCollection.Count;

			// Columns
			//
			ArrayList columnsArray = new ArrayList();

			// Record size
			int recordSize = 0;

			for (int i = 0; i < exCount; i++)
			{
				IDTSExternalMetadataColumn100 exColumn = input.ExternalMetadataColumnCollection[i];

				// Second lookup of the external column, under the name returned by
				// GetExtColumnName; its Length custom property supplies the column size used
				// below.
				IDTSExternalMetadataColumn100 exColumnX = input.ExternalMetadataColumnCollection[DatabaseDestinationMappings.GetExtColumnName(exColumn.Name)];

				string column = exColumn.Name;

				if (replaceStartingAt)
				{
					column = DatabaseCommands.ReplaceNotAllowedAt(column);
				}

				IDTSInputColumn100 inColumn = input.InputColumnCollection.GetInputColumnByExternalID(exColumn.ID);
				// An external column with no input column is not written. Unless names are being
				// replaced, it is registered as ignored with its table default, or with an empty
				// string when there is no default.
				if (inColumn == null)
				{
					if (!replaceStartingAt)
					{
						object o = columnDefaults[column];
						if (o == null)
						{
							o = string.Empty;
						}

						mTdBulkCopy.IgnoreColumn(column, o.ToString());
					}
				}
				else
				{
					TdUtils.ColumnData c = new TdUtils.ColumnData();


					c.Name = column;

					// Find buffer column index
					c.Index = bufferManager.FindColumnByLineageID(input.Buffer, inColumn.LineageID);
					c.Type = exColumn.DataType;
					c.Size = (int)exColumnX.CustomPropertyCollection[Constants.Destination.Input.ExternalColumnProperty.Length.GetValue()].Value;
					c.Precision = exColumn.Precision;
					c.Scale = exColumn.Scale;

					columnsArray.Add(c);

					// Every mapped column reserves its size plus 2 bytes, even fixed-width ones,
					// so recordSize is an upper bound on any single row.
					recordSize += c.Size;
					// VARCHAR length prefix
					recordSize += 2;

					mTdBulkCopy.AddColumn(c.Name, TdUtils.GetTdColumnType(c.Type), (uint)c.Size, (uint)c.Precision, (uint)c.Scale);
				}
			}

			mTdBulkCopy.Init();

			// Convert array to collection
			columns = (TdUtils.ColumnData[])columnsArray.ToArray(typeof(TdUtils.ColumnData));

			// Null bitmap
			nullBitmapLength = (columns.Length + 7) / 8;

			// One buffer is reused for every row; for example, 9 columns give a 2-byte bitmap,
			// (9+7)/8.
			data = new byte[nullBitmapLength + recordSize];
		}

		/// <summary>
		/// Reads the server, database and credentials from the ODBC connection and its connection
		/// string. Optional properties are set only when a value is present; otherwise the COM
		/// object's own values stay in place.
		/// </summary>
		TdBulkCopy100 CreateTdBulkCopy()
		{
			TdBulkCopy100 tdBulkCopy = new TdBulkCopy100Class();

			try
			{
				// Prevent the connection from being pulled from the pool.
				//
				object internalConnection = Utils.GetProperty(conn, Constants.Teradata.ConnectionInternal);
				// Sets a non-public field, declared on the base type of the connection's internal
				// object, to false by reflection. The call throws if either name does not resolve.
				internalConnection.GetType().BaseType.InvokeMember(Constants.Teradata.SetEnlistInTransaction, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.SetField, null, internalConnection, new object[] { false });

				string connStr = conn.ConnectionString;

				tdBulkCopy.Server = conn.DataSource;
				tdBulkCopy.Username = Utils.GetParameter(connStr, Constants.Teradata.CSProperty.Uid, string.Empty);
				tdBulkCopy.Password = Utils.GetParameter(connStr, Constants.Teradata.CSProperty.Pwd, string.Empty);

				if (!string.IsNullOrEmpty(conn.Database))
				{
					tdBulkCopy.Database = conn.Database;
				}

				// LogonMech
				//
				string logonMech = Utils.GetParameter(connStr, Constants.Teradata.CSProperty.LogonMech, string.Empty);
				if (!string.IsNullOrEmpty(logonMech))
				{
					tdBulkCopy.LogonMech = logonMech;
				}

				// LogonMechData
				//
				string logonMechData = Utils.GetParameter(connStr, Constants.Teradata.CSProperty.MechData, string.Empty);
				if (!string.IsNullOrEmpty(logonMechData))
				{
					tdBulkCopy.LogonMechData = logonMechData;
				}

				// AccountId
				string accountId = Utils.GetParameter(connStr, Constants.Teradata.CSProperty.AccountId, string.Empty);
				if (!string.IsNullOrEmpty(accountId))
				{
					tdBulkCopy.AccountId = accountId;
				}

				// Charset
				string charset = Utils.GetParameter(connStr, Constants.Teradata.CSProperty.Charset, string.Empty);
				if (!string.IsNullOrEmpty(charset))
				{
					tdBulkCopy.Charset = charset;
				}

				TdOperatorTypes operatorType = 0;
				// Maps the component's operator enum onto the COM enum; any other value throws,
				// and that exception also goes through the release in the catch.
				switch (mOperatorType)
				{
					case TeradataDestination.OperatorTypes.Load:
						operatorType = TdOperatorTypes.Load;
						break;
					case TeradataDestination.OperatorTypes.Update:
						operatorType = TdOperatorTypes.Update;
						break;
					case TeradataDestination.OperatorTypes.Stream:
						operatorType = TdOperatorTypes.Stream;
						break;
					default:
						throw new Exception(Res.Common.UnknownOperatorType);
				}
				tdBulkCopy.OperatorType = operatorType;

				tdBulkCopy.DestinationTable = mDestinationTable;

				// A limit of zero or below is not passed on, so the COM object keeps its own
				// limit.
				if (mErrorLimit > 0)
				{
					tdBulkCopy.ErrorLimit = mErrorLimit;
				}

				tdBulkCopy.DataEncryption = mDataEncryption;

				// Error tables
				string tempErrorTable = mErrorTable;
				// With no error table configured, the name is built from the destination table
				// plus a suffix. An empty destination name fails here on the [Length - 1] index.
				if (string.IsNullOrEmpty(tempErrorTable))
				{
					tempErrorTable = mDestinationTable;
					// For a quoted name such as "db"."t", the suffix goes inside the closing
					// quote, giving "db"."t<suffix>".
					if (tempErrorTable[tempErrorTable.Length - 1] == '\"')
					{
						tempErrorTable = tempErrorTable.Substring(0, tempErrorTable.Length - 1) + Constants.Teradata.ErrorTableSuffix + '\"';
					}
					else
					{
						tempErrorTable += Constants.Teradata.ErrorTableSuffix;
					}
				}
				tdBulkCopy.ErrorTable = tempErrorTable;

				tdBulkCopy.MinSessions = mMinSessions;
				tdBulkCopy.MaxSessions = mMaxSessions;

				if (!string.IsNullOrEmpty(mTraceFile))
				{
					tdBulkCopy.TraceFile = mTraceFile;
				}

				tdBulkCopy.TenacityHours = mTenacityHours;
				tdBulkCopy.TenacitySleep = mTenacitySleep;
				tdBulkCopy.AppendErrorTable = (mOperatorType == TeradataDestination.OperatorTypes.Stream) && mAppendErrorTable;
			}
			catch
			{
				// Releases the half-configured COM reference before rethrowing, so a failed setup
				// does not keep it alive.
				Marshal.ReleaseComObject(tdBulkCopy);
				throw;
			}

			return tdBulkCopy;
		}

		/// <summary>
		/// Variable-length columns count their actual byte length, capped at col.Size, plus a
		/// 2-byte prefix; fixed columns count col.Size. For example, a bitmap of 1, a 4-byte int
		/// and the string "ab" in a 20-byte column give 1 + 4 + 4 + 2 = 11.
		/// </summary>
		int GetRecordSize(PipelineBuffer buffer)
		{
			int recordSize = nullBitmapLength;

			int colCount = columns.Length;

			for (int i = 0; i < colCount; i++)
			{
				TdUtils.ColumnData col = columns[i];
				int colSize = 0;
				bool useVarLen = true;

				bool isNull = buffer.IsDbNull(col.Index);
				switch (col.Type)
				{
					case DataType.DT_STR:
					case DataType.DT_WSTR:
					case DataType.DT_TEXT:
					case DataType.DT_NTEXT:
						if (!isNull)
						{
							string s = buffer.GetString(col.Index);
							// Uses UTF-16 byte counts, 2 per char here, to match the
							// Encoding.Unicode bytes that WriteRecord writes.
							colSize = Encoding.Unicode.GetByteCount(s);
						}
						break;
					case DataType.DT_IMAGE:
						if (!isNull)
						{
							colSize = (int)buffer.GetBlobLength(col.Index);
						}
						break;
					case DataType.DT_BYTES:
						if (!isNull)
						{
							colSize = buffer.GetBytes(col.Index).Length;
						}
						break;
					default:
						colSize = col.Size;
						useVarLen = false;
						break;
				}

				// An oversized value raises a warning that shows the column, both sizes and the
				// value, with blob values read as text for the message. The length is then capped,
				// matching the truncation in WriteRecord.
				if (colSize > col.Size)
				{
					object obj = buffer[col.Index];
					if (obj == null)
					{
						obj = string.Empty;
					}
					if (obj is BlobColumn)
					{
						obj = buffer.GetString(col.Index);
					}
					componentHelper.FireWarning(Res.TdDestination.ColumnOverflow_4P, col.Name, col.Size, colSize, obj);
					colSize = col.Size;
				}

				recordSize += colSize;
				if (useVarLen)
				{
					recordSize += 2;
				}
			}

			return recordSize;
		}

		/// <summary>
		/// Writes the fields in columns order. Each case has to write the number of bytes that
		/// GetRecordSize counted for it, because SendRow sends exactly that length.
		/// </summary>
		void WriteRecord(PipelineBuffer buffer, BinaryWriter bw)
		{
			// Null bitmap
			//
			for (int i = 0; i < nullBitmapLength; i++)
			{
				// The buffer keeps the previous row's bytes and SetNullBit only ORs bits in, so
				// the bitmap must be cleared first.
				data[i] = 0;
			}

			int colCount = columns.Length;

			for (int ccnt = 0; ccnt < colCount; ccnt++)
			{
				TdUtils.ColumnData col = columns[ccnt];

				// A null variable-length column is written as a zero length prefix. A null fixed
				// column is skipped by seeking past col.Size bytes, which leaves whatever bytes
				// were there before.
				if (buffer.IsNull(col.Index))
				{
					SetNullBit(ccnt);

					switch (col.Type)
					{
						case DataType.DT_BYTES:
						case DataType.DT_STR:
						case DataType.DT_WSTR:
						case DataType.DT_IMAGE:
						case DataType.DT_TEXT:
						case DataType.DT_NTEXT:
							bw.Write((ushort)0);
							break;
						default:
							bw.Seek(col.Size, SeekOrigin.Current);
							break;
					}
				}
				else
				{
					switch (col.Type)
					{
						case DataType.DT_I1:
							// Number SBYTE 1 S
							bw.Write(buffer.GetSByte(col.Index));
							break;
						case DataType.DT_I2:
							// Number SMALLINT 2 S 
							bw.Write(buffer.GetInt16(col.Index));
							break;
						case DataType.DT_I4:
							// Number INTEGER 4 S 
							bw.Write(buffer.GetInt32(col.Index));
							break;
						case DataType.DT_I8:
							// Number BIGINT 8 S 
							bw.Write(buffer.GetInt64(col.Index));
							break;
						case DataType.DT_UI1:
							bw.Write(buffer.GetByte(col.Index));
							break;
						case DataType.DT_UI2:
							bw.Write(buffer.GetUInt16(col.Index));
							break;
						case DataType.DT_UI4:
							bw.Write(buffer.GetUInt32(col.Index));
							break;
						case DataType.DT_UI8:
							bw.Write(buffer.GetUInt64(col.Index));
							break;

						case DataType.DT_R4:
							// Number FLOAT 8 
							bw.Write(Convert.ToDouble(buffer.GetSingle(col.Index)));
							break;
						case DataType.DT_R8:
							// Number FLOAT 8 
							bw.Write(buffer.GetDouble(col.Index));
							break;

						case DataType.DT_STR:
						case DataType.DT_WSTR:
						case DataType.DT_TEXT:
						case DataType.DT_NTEXT:
							// VARCHAR
							//
							string s = buffer.GetString(col.Index);
							byte[] srcBytes = Encoding.Unicode.GetBytes(s);
							int sLength = srcBytes.Length;
							// Truncates to the column size in bytes, the same cap used in
							// GetRecordSize, so the 16-bit prefix never exceeds col.Size.
							if (sLength > col.Size)
							{
								sLength = col.Size;
							}

							bw.Write((UInt16)sLength);
							bw.Write(srcBytes, 0, sLength);
							break;
						case DataType.DT_NUMERIC:
						case DataType.DT_DECIMAL:
							{
								byte[] desBytes = new byte[col.Size];
								decimal d = buffer.GetDecimal(col.Index);

								// Scale the decimal value up to the column scale
								//
								int[] dbits;
								// Byte 14 of decimal.GetBits is bits 16-23 of the flags word,
								// which hold the value's scale.
								byte decimalScale = Buffer.GetByte(decimal.GetBits(d), 14);

								// A value with more decimals than the column allows throws instead
								// of losing digits.
								if (col.Scale - decimalScale < 0)
								{
									throw new ArgumentOutOfRangeException(col.Name, string.Format(Res.TdDestination.FloatNotAsDecimalOrScale_1P, d));
								}

								// This factor is computed for each value, from its scale and its
								// column's scale: 1 written with that many decimals.
								decimal hundredPoweredTo = Convert.ToDecimal(1.ToString("N" + (col.Scale - decimalScale)));
								// Multiplying decimals adds their scales without changing the
								// digits. For 12.5 (mantissa 125, scale 1) in a scale-3 column,
								// the factor is 1.00, and the product 12.500 has mantissa 12500,
								// the value times 10^3 as an integer.
								dbits = decimal.GetBits(d * hundredPoweredTo);

								// Copies the 96-bit magnitude little-endian, 4 bytes per GetBits
								// element. Bytes from offset 12 upward are zeros, and negation
								// later turns them into 0xFF.
								for (int i = 0; i < col.Size; i += 4)
								{
									if (i < 12)
									{
										byte[] b = BitConverter.GetBytes(dbits[i / 4]);
										for (int j = 0; i + j < col.Size && j < 4; j++)
										{
											desBytes[i + j] = b[j];
										}
									}
									else
									{
										desBytes[i] = 0;
										desBytes[i + 1] = 0;
										desBytes[i + 2] = 0;
										desBytes[i + 3] = 0;
									}
								}
								// If the value is negative get the two's complement
								//
								if (dbits[3] < 0)
								{
									// Negates the magnitude in place by subtracting 1 with borrow
									// and then inverting every byte, since ~(x - 1) == -x. For
									// example, 01 00 becomes 00 00 and then FF FF, which is -1.
									bool doAdd = true;
									for (int i = 0; i < col.Size; i++)
									{
										if (doAdd)
										{
											if (desBytes[i] > 0)
												doAdd = false;
											desBytes[i]--;
										}
										desBytes[i] = (byte)~desBytes[i];
									}
								}

								bw.Write(desBytes);
							}
							break;
						case DataType.DT_DBTIMESTAMP:
							{
								DateTime dt = buffer.GetDateTime(col.Index);
								// Only the date part is written, as ten UTF-16 characters (20
								// bytes); the time of day is dropped.
								string ds = dt.ToString("yyyy-MM-dd");

								bw.Write(Encoding.Unicode.GetBytes(ds));
							}
							break;
						case DataType.DT_DBTIME:
						case DataType.DT_DBTIME2:
							{
								TimeSpan ts = buffer.GetTime(col.Index);
								// ffffff keeps trailing zero fractions, so the text length is
								// the same for every value.
								string dt = (new DateTime(ts.Ticks)).ToString("HH:mm:ss.ffffff");

								bw.Write(Encoding.Unicode.GetBytes(dt));
							}
							break;
						case DataType.DT_DBDATE:
							{
								DateTime dt = (DateTime)buffer[col.Index];
								// Packs the date into a 4-byte int as (year - 1900) * 10000 +
								// month * 100 + day, so year 1900 contributes 0 and month 12, day
								// 31 add 1231.
								int v = (dt.Year - 1900) * 10000 + dt.Month * 100 + dt.Day;
								bw.Write(v);
							}
							break;
						case DataType.DT_IMAGE:
							{
								// Reads the whole blob and then truncates it to col.Size, writing
								// the same 16-bit length prefix as the string columns.
								byte[] srcBytesN = buffer.GetBlobData(col.Index, 0, (int)buffer.GetBlobLength(col.Index));
								int sLengthN = srcBytesN.Length;
								if (sLengthN > col.Size)
								{
									sLengthN = col.Size;
								}

								bw.Write((UInt16)sLengthN);
								bw.Write(srcBytesN, 0, sLengthN);
							}
							break;
						case DataType.DT_BYTES:
							// VARCHAR
							//
							byte[] srcBytesB = buffer.GetBytes(col.Index);
							int sLengthB = srcBytesB.Length;
							if (sLengthB > col.Size)
							{
								sLengthB = col.Size;
							}

							bw.Write((UInt16)sLengthB);
							bw.Write(srcBytesB, 0, sLengthB);
							break;

						default:
							throw new Exception(string.Format(Res.Common.UnhandledType_1P, col.Type));
					}
				}
			}
		}

		/// <summary>
		/// Bits are filled from the most significant bit down: column 0 sets 0x80 in byte 0, and
		/// column 9 sets 0x40 in byte 1.
		/// </summary>
		void SetNullBit(int i)
		{
			int b = i / 8;
			int t = 7 - (i % 8);

			data[b] = (byte)(data[b] | (1 << t));
		}
	}
}
