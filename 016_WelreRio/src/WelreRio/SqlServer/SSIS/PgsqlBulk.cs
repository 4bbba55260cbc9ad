namespace WelreRio.SqlServer.SSIS
{
	using System;
	using System.Collections.Generic;
	using System.Data.SqlTypes;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using WelreRio.PostgreSQL;
	using Microsoft.SqlServer.Dts.Pipeline;
	using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
	using Microsoft.SqlServer.Dts.Runtime.Wrapper;

	/// <summary>
	/// PostgreSQL bulk writer, based on PostgreSQL binary copy API which supports NpgsqlConnection as well.
	/// </summary>
	internal sealed class PgsqlDataWriter : IDisposable, IBatchReader
	{
		private DatabaseDestination component;
		private System.Data.Common.DbConnection npgsqlConnection;
		private WelreRio.PostgreSQL.Connection postgreSqlConnection;
		private int? batchSize;

		private int rowsNo = 0;
		private string copyCommand;

		// Use IDisposable to fast-call NpgsqlBinaryImporter.Dispose().
		private IDisposable writer;
		private ReflectionFastCall.FastInvokeHandler writerStartRowInvoker;
		private MethodInfo writerWriteMethodMethodInfo;
		private ReflectionFastCall.FastInvokeHandler writerWriteNullInvoker;
		private int[] inputColumnIndicies;
		private DataType[] inputColumnType;
		private string[] inputColumnNames;
		private Dictionary<string, string> ni2PgsqlTypeMap;
		private Dictionary<Type, ReflectionFastCall.FastInvokeHandler> writerWriteInvokers =
			new Dictionary<Type, ReflectionFastCall.FastInvokeHandler>();

		/// <summary>
		/// Initializes a new instance of the <see cref="PgsqlDataWriter"/> class.
		/// </summary>
		/// <param name="batchSize">Default batch size. Use null for infinite.</param>
		public PgsqlDataWriter(int? batchSize)
		{
			this.batchSize = batchSize;
		}

		/// <summary>
		/// Releases all resources used by this instance.
		/// </summary>
		public void Dispose()
		{
			// Closing the importer runs before disposing the writer and connection; when the
			// writer is the connection wrapper itself, Dispose is reached twice, once through
			// writer and once below.
			if (this.postgreSqlConnection != null)
			{
				// If commit has happened the importer is already closed. Call closing anyway in case of revert.
				try
				{
					this.postgreSqlConnection.CloseImporterRemote();
				}
				catch
				{
					// Exceptions here are not interesting.
					// Catch all since we don't want this in case of error.
				}
			}

			if (this.writer != null)
			{
				this.writer.Dispose();
				this.writer = null;
			}

			if (this.postgreSqlConnection != null)
			{
				// Close native connection if created, before the wrapper.
				try
				{
					this.postgreSqlConnection.Dispose();
				}
				catch
				{
					// Exceptions here are not interesting.
					// Catch all since we don't want this in case of error.
				}

				this.postgreSqlConnection = null;
			}
		}

		/// <summary>
		/// Initializes the writer.
		/// </summary>
		/// <param name="component">Associated database destination instance.</param>
		/// <param name="tableName">Destination table name.</param>
		/// <param name="ni2PgsqlTypeMap">Map of column names to PostgreSQL type names.</param>
		public void Init(DatabaseDestination component, string tableName,
			Dictionary<string, string> ni2PgsqlTypeMap)
		{
			this.component = component;
			this.npgsqlConnection = component.Connection;
			this.ni2PgsqlTypeMap = ni2PgsqlTypeMap;

			// Casting the DbConnection to its actual type and reaching its fields is not an option
			// as it will throw SecurityException in SSIS if CLR is set to partial.
			// Common known workaround is to set the project's security level to full trust
			// but I don't like that approach.
			this.postgreSqlConnection = PostrgeDatabaseCommands.TryGetPostgreSqlConnection(component);

			// List of input columns
			IDTSInput100 input = component.ComponentMetaData.InputCollection[0];
			int numColumns = input.InputColumnCollection.Count;

			// A COPY with an empty column list cannot be built, so a destination without input
			// columns fails at initialization.
			if (numColumns == 0)
				throw new Exception(Res.DatabaseDestination.NoInputColumns);

			this.inputColumnIndicies = new int[numColumns];
			this.inputColumnType = new DataType[numColumns];
			this.inputColumnNames = new string[numColumns];
			var inputColumnNameList = new List<string>();

			for (int i = 0; i < numColumns; i++)
			{

				IDTSInputColumn100 inputColumn = input.InputColumnCollection[i];
				IDTSExternalMetadataColumn100 externalColumn = input.ExternalMetadataColumnCollection.GetObjectByID(inputColumn.ExternalMetadataColumnID);
				// Column order in the COPY list matches the order of inputColumnIndicies, which is
				// the order values are written in each row.
				inputColumnNameList.Add(string.Format("\"{0}\"", EscapeIdentifier(externalColumn.Name)));
				this.inputColumnIndicies[i] = component.BufferManager.FindColumnByLineageID(input.Buffer, inputColumn.LineageID);
				this.inputColumnType[i] = inputColumn.DataType;
				this.inputColumnNames[i] = externalColumn.Name;
			}

			// Table and column names are quoted and embedded quotes doubled, e.g. my"col becomes
			// "my""col", so any name is sent as a single identifier.
			this.copyCommand = string.Format("COPY \"{0}\" ({1}) FROM STDIN (FORMAT BINARY)", EscapeIdentifier(tableName),
				string.Join(",", inputColumnNameList));

			// Without a batch size the single COPY is opened here and spans every buffer until end
			// of rowset; with a batch size the caller opens each batch through Reset.
			if (!this.batchSize.HasValue)
				Reset();
		}

		/// <summary>
		/// Processes input buffer.
		/// </summary>
		/// <param name="buffer">Input buffer.</param>
		public void Process(PipelineBuffer buffer)
		{
			try
			{
				WriteAllRows(buffer);
			}
			catch
			{
				// Close postgres writer (and its connection)..
				if (this.postgreSqlConnection != null)
				{
					this.postgreSqlConnection.CloseImporterRemote();
				}
				else
				{
					// Invoked by name through reflection because the importer type is reached only
					// as IDisposable.
					writer.GetType().InvokeMember("Close", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, writer, null);
				}

				throw;
			}

			// Complete import if needed
			if (buffer.EndOfRowset || this.batchSize != null)
			{
				// Signal end of import to the server.
				if (this.postgreSqlConnection != null)
				{
					this.postgreSqlConnection.CompleteImportRemote();
				}
				else
				{
					writer.GetType().InvokeMember("Complete", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, writer, null);
				}
			}

			// Close importer if using an explicit batch size
			if (this.batchSize != null)
			{
				if (this.postgreSqlConnection != null)
				{
					this.postgreSqlConnection.CloseImporterRemote();
				}
				else
				{
					writer.GetType().InvokeMember("Close", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, writer, null);
				}
			}
		}

		/// <summary>
		/// Resets writer to start a new batch.
		/// </summary>
		public void Reset()
		{
			if (this.postgreSqlConnection != null)
			{
				// Signal the server we are ready for a fresh batch import.
				this.postgreSqlConnection.BeginBinaryImport(this.copyCommand);
				this.writer = this.postgreSqlConnection;
			}
			else
			{
				// Signal the server we are ready for a fresh batch import.
				this.writer = (IDisposable)npgsqlConnection.GetType().InvokeMember("BeginBinaryImport",
					BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null,
					npgsqlConnection, new object[] { this.copyCommand });

				// Create invokers if needed.
				if (writerStartRowInvoker == null)
				{
					Type writerType = writer.GetType();
					writerStartRowInvoker = ReflectionFastCall.GetMethodInvoker(writerType.GetMethod("StartRow"));
					// Single throws unless exactly one public Write overload takes two parameters
					// with a string second parameter; that overload is the generic one closed per
					// value type below.
					writerWriteMethodMethodInfo = writerType.GetMethods()
						.Where(a => a.Name == "Write" && a.GetParameters().Length == 2 && a.GetParameters()[1].ParameterType == typeof(string))
						.Single();
					writerWriteNullInvoker = ReflectionFastCall.GetMethodInvoker(writerType.GetMethod("WriteNull"));
				}
			}
			rowsNo = 0;
		}

		/// <summary>
		/// Returns the number of rows written in the current batch.
		/// </summary>
		public int RowsWritten { get { return rowsNo; } }

		void WriteAllRows(PipelineBuffer buffer)
		{
			int columns = inputColumnIndicies.Length;

			while (true)
			{
				// Exit batch
				if (batchSize != null && rowsNo >= batchSize)
					break;

				// Exit
				if (!buffer.NextRow())
					break;

				// Iterate columns
				if (this.postgreSqlConnection != null)
				{
					this.postgreSqlConnection.StartRowRemote();
				}
				else
				{
					this.writerStartRowInvoker.Invoke(this.writer, null);
				}
				for (int c = 0; c < columns; c++)
				{
					object value = GetPipelineBufferValue(buffer, c);

					if (value == null)
					{
						if (this.postgreSqlConnection != null)
						{
							this.postgreSqlConnection.WriteNullRemote();
						}
						else
						{
							this.writerWriteNullInvoker.Invoke(this.writer, null);
						}
					}

					else
					{
						// The map is keyed by external column name; a column missing from it
						// throws KeyNotFoundException, which the catch in Process turns into
						// closing the importer and rethrowing.
						var targetType = this.ni2PgsqlTypeMap[inputColumnNames[c]];
						// Type names passed to the importer are rewritten before writing: varying
						// character and bit types, and xml from DT_NTEXT or DT_IMAGE, go as text.
						if (targetType == "character varying" || targetType == "bit varying" ||
							(targetType == "xml" && (inputColumnType[c] == DataType.DT_NTEXT || inputColumnType[c] == DataType.DT_IMAGE)))
							targetType = "text";

						if (postgreSqlConnection != null)
						{
							postgreSqlConnection.WriteValueRemote(value, targetType);
						}
						else
						{
							Type valueType = value.GetType();

							ReflectionFastCall.FastInvokeHandler invoker;
							// Write<T> is generic, so each distinct runtime value type needs its
							// own closed method; the invoker is built once per type and cached,
							// since MakeGenericMethod and invoker creation are costly per value.
							if (!writerWriteInvokers.TryGetValue(valueType, out invoker))
							{
								// Cache the "NpgsqlBinaryImporter.Write<T>(T value, string type)" method invoker per value type.
								invoker = ReflectionFastCall.GetMethodInvoker(writerWriteMethodMethodInfo.MakeGenericMethod(valueType));
								writerWriteInvokers[valueType] = invoker;
							}

							// Call the fast-invoking descriptor of the generic method.
							invoker.Invoke(this.writer, new object[] { value, targetType });
						}
					}
				}

				rowsNo++;
			}
		}

		object GetPipelineBufferValue(PipelineBuffer buffer, int index)
		{
			int loc = inputColumnIndicies[index];

			return component.GetPostgreBufferValue(buffer, this.inputColumnType[index], loc, inputColumnNames[index]);
		}

		static string EscapeIdentifier(string name)
		{
			// A null name becomes an empty string instead of throwing.
			return (name ?? string.Empty).Replace("\"", "\"\"");
		}
	}

	// PipeStream which flushes only when flushing is enabled.
	internal sealed class PipeStreamEx : PipeStream
	{
		private bool canFlush;
		private string name;
		public PipeStreamEx()
		{
		}

		public override void Flush()
		{
			if (this.CanFlush)
			{
				base.Flush();
			}
		}

		public override void Close()
		{
			base.Close();
		}

		public bool CanFlush
		{
			get { return this.canFlush; }
			set { this.canFlush = value; }
		}

		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}
	}

	/// <summary>
	/// A helper class that takes <see cref="PipelineBuffer"/> from SSIS data-flow
	/// and presents it as a typed-values-indexable indexed container.
	/// It also provides helper functions for working with SSIS-specific values in the buffer.
	/// </summary>
	internal sealed class PipelineBufferWS
	{
		private PipelineBuffer buffer;

		private DataType[] types;

		private CultureInfo culture;

		/// <summary>
		/// Initializes a new instance of the <see cref="PipelineBufferWS"/> class.
		/// </summary>
		/// <param name="buffer">An instance of <see cref="PipelineBuffer"/> to wrap.</param>
		/// <param name="culture">Culture info to be used while rendering as a string.</param>
		public PipelineBufferWS(PipelineBuffer buffer, CultureInfo culture)
		{
			this.buffer = buffer;
			this.culture = culture;

			int numColumns = this.buffer.ColumnCount;
			this.types = new DataType[numColumns];

			for (int i = 0; i < numColumns; i++)
			{
				this.types[i] = this.buffer.GetColumnInfo(i).DataType;
			}
		}

		/// <summary>
		/// See <see cref="PipelineBuffer.AddRow"/>.
		/// </summary>
		public void AddRow()
		{
			this.buffer.AddRow();
		}

		/// <summary>
		/// See <see cref="PipelineBuffer.SetEndOfRowset"/>.
		/// </summary>
		public void SetEndOfRowset()
		{
			this.buffer.SetEndOfRowset();
		}

		/// <summary>
		/// See <see cref="PipelineBuffer.SetNull"/>.
		/// </summary>
		/// <param name="index">Column index to set value to null in the buffer.</param>
		public void SetNull(int index)
		{
			this.buffer.SetNull(index);
		}

		/// <summary>
		/// Gets the <see cref="DataType"/> of a buffer column by its index.
		/// </summary>
		/// <param name="index">Buffer column index to get <see cref="DataType"/> for.</param>
		/// <returns>The value of the <see cref="DataType"/> of a buffer column by its index.</returns>
		public DataType GetColumnType(int index)
		{
			return this.types[index];
		}

		/// <summary>
		/// Checks whether the buffer value at the index is null.
		/// </summary>
		/// <param name="index">Buffer column index to check.</param>
		/// <returns>True if the value at the index is null.</returns>
		public bool IsNull(int index)
		{
			return this.buffer.IsDbNull(index);
		}

		public string GetString(int index)
		{
			if (this.IsNull(index))
				return null;

			return Convert.ToString(this[index], this.culture);
		}

		/// <summary>
		/// Gets or sets a value in the wrapped <see cref="PipelineBuffer"/>.
		/// </summary>
		/// <param name="index">Buffer column index to get/set value from/at.</param>
		/// <returns>A value stored in the wrapped <see cref="PipelineBuffer"/> at the specified index.</returns>
		public object this[int index]
		{
			get
			{
				if (this.IsNull(index))
					return null;

				object value = this.buffer[index];

				var columnType = this.types[index];

				switch (columnType)
				{
					// Replace invalid characters with space https://www.w3.org/TR/xml/#charsets
					// when value contains any XML invalid characters.
					case DataType.DT_NTEXT:
					case DataType.DT_TEXT:
					case DataType.DT_STR:
					case DataType.DT_WSTR:
						value = Utils.ReplaceInvalidXmlCharsWithSpace(this.buffer.GetString(index));
						break;

					case DataType.DT_IMAGE:
					case DataType.DT_BYTES:
						BlobColumn blobColumn = (BlobColumn)value;
						// Blob data is read in full as one array and sent as Base64, so the cast
						// to int limits a single value to int.MaxValue bytes.
						value = Convert.ToBase64String(blobColumn.GetBlobData(0, (int)blobColumn.Length));
						break;

					// Pgsql 'timestamp' is 6 digits after dot e.g. 2000-12-12 12:24:48.000000
					// SQLserver 'datetime' is 3 digits after dot  e.g. 2000-12-12 12:24:48.000
					case DataType.DT_DATE:
					case DataType.DT_DBDATE:
						// Only three fractional digits are kept, e.g. 12:24:48.123456 becomes
						// 12:24:48.123.
						value = ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fff");
						break;

					// Round-trip format for DT_DBTIMESTAMP.
					case DataType.DT_DBTIMESTAMP:
						value = System.Xml.XmlConvert.ToString((DateTime)value, System.Xml.XmlDateTimeSerializationMode.RoundtripKind);
						break;

					// Convert boolean values through their string representation.
					case DataType.DT_BOOL:
						// Any text other than 1, true or t in any case yields false, so a value
						// such as yes becomes false.
						value = StrToPgBool(Convert.ToString(value));
						break;
				}

				return value;
			}

			set
			{
				if (value == null)
				{
					// Null values need an explicit call.
					this.buffer.SetNull(index);
					return;
				}

				var columnType = this.types[index];

				switch (columnType)
				{
					// Handle values such as 't' and 'f' for the BIT column type which expects Booleans.
					case DataType.DT_BOOL:
						this.buffer[index] = StrToPgBool(Convert.ToString(value));
						break;
					case DataType.DT_R8:
						// Conversions use the wrapper's culture, so a string like 1,5 parses as
						// 1.5 only under a culture with a comma decimal separator.
						this.buffer[index] = Convert.ToDouble(value, this.culture);
						break;
					case DataType.DT_I4:
						this.buffer[index] = Convert.ToInt32(value, this.culture);
						break;
					case DataType.DT_DBDATE:
					case DataType.DT_DBTIMESTAMP:
						this.buffer[index] = Convert.ToDateTime(value, this.culture);
						break;
					case DataType.DT_GUID:
						this.buffer[index] = new Guid(Convert.ToString(value));
						break;
					case DataType.DT_NUMERIC:
					case DataType.DT_DECIMAL:
					case DataType.DT_CY:
						this.buffer[index] =
							decimal.Parse(
								Convert.ToString(value, this.culture),
								NumberStyles.Any,
								this.culture);
						// Note that DT_CY values are converted to string, parsed as a decimal and then preserved as DT_CY.
						break;

					case DataType.DT_IMAGE:
					case DataType.DT_BYTES:
						if (value is byte[])
						{
							this.buffer[index] = value;
						}
						else if (value is Stream)
						{
							using (var stream = (Stream)value)
							{
								// The stream is appended to the existing blob column in 4096-byte
								// chunks and disposed afterwards; the caller loses the stream.
								var blobColumn = (BlobColumn)this.buffer[index];
								byte[] bytes = new byte[4096];
								int index2;
								while ((index2 = stream.Read(bytes, 0, bytes.Length)) > 0)
								{
									// This API expect that an actual number of bytes is specified.
									blobColumn.AddBlobData(bytes, index2);
								}
							}
						}
						else
						{
							this.buffer[index] = Convert.FromBase64String(Convert.ToString(value));
						}
						break;

					// For time-of-day representation in C# we can use DateTime or TimeSpan.
					// DbType.Time is mapped to TimeSpan by default.
					case DataType.DT_DBTIME:
					case DataType.DT_DBTIME2:
						TimeSpan? time = value as TimeSpan?;
						// Values that are not TimeSpan go through DateTime conversion and keep
						// only the time of day, e.g. 2000-01-01 08:30 stores 08:30.
						if (!time.HasValue)
							time = Convert.ToDateTime(value, this.culture).TimeOfDay;
						// Assign the non-nullable value.
						this.buffer[index] = time.Value;
						break;

					default:
						this.buffer[index] = value;
						break;
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="PipelineBuffer"/> wrapped by this instance.
		/// </summary>
		public PipelineBuffer Wrapped
		{
			get
			{
				return this.buffer;
			}
		}

		/// <summary>
		/// ToLower uses the current culture; a null input throws.
		/// </summary>
		private bool StrToPgBool(string input)
		{
			input = input.ToLower();
			return input.Equals("1") || input.Equals("true") || input.Equals("t");
		}
	}

	/// <summary>
	/// Provides a base class for a data flow component with additional support
	/// for telemetry, component properties, etc.
	/// </summary>
	public abstract class PipelineComponentEx : PipelineComponent
	{
		private readonly System.Diagnostics.Stopwatch executionStopwatch = new System.Diagnostics.Stopwatch();

		private long localRowsReadCount;
		private long localRowsWrittenCount;

		protected PipelineComponentEx()
		{
		}

		private Dictionary<string, string> GetBasicCustomEvents()
		{
			return new Dictionary<string, string>{
				{ "Type", this.GetType().Name },
				{ "InstanceName", this.ComponentMetaData.Name }
			};
		}

		public override void PreExecute()
		{
			// The stopwatch is not reset, so elapsed time accumulates across repeated PreExecute
			// and PostExecute pairs.
			if (!this.executionStopwatch.IsRunning)
			{
				this.executionStopwatch.Start();
			}

			base.PreExecute();
		}

		public override void PostExecute()
		{
			this.executionStopwatch.Stop();

			Telemetry.TrackComponentPostExecute(this.GetType().Name, this.ComponentMetaData.Name,
				this.executionStopwatch.Elapsed.TotalSeconds, localRowsReadCount, localRowsWrittenCount);

			// Reset counters - PostExecute may be ran multiple times.
			System.Threading.Interlocked.Exchange(ref this.localRowsReadCount, 0);
			System.Threading.Interlocked.Exchange(ref this.localRowsWrittenCount, 0);

			base.PostExecute();
		}

		public override void Initialize()
		{
			Telemetry.LoadLicenseeInfo(VariableDispenser);

			Telemetry.TrackEvent("ComponentInit", GetBasicCustomEvents());

			base.Initialize();
		}

		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			ComponentMetaData.CustomPropertyCollection.New(
				VersionIncompatibilityDetector.PropNameWelreRioComponentVersion,
				"Component critical version. Contact product support if changing the value of this configuration.",
				VersionIncompatibilityDetector.CurrentVersion,
				DTSCustomPropertyExpressionType.CPET_NONE,
				DTSPersistState.PS_DEFAULT)
				.Hide();
		}

		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
		{
			var eventValues = new Dictionary<string, double> {
				{ "OutputsNum", outputs }
			};

			Telemetry.TrackEvent("ComponentPrimeOutput", GetBasicCustomEvents(), eventValues);

			base.PrimeOutput(outputs, outputIDs, buffers);
		}

		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			// The base ProcessInput is called here and again after tracking, so the base handling
			// runs twice per buffer.
			base.ProcessInput(inputID, buffer);

			var eventValues = new Dictionary<string, double>();

			eventValues.Add("RowCount", buffer.RowCount);
			eventValues.Add("RowSize", buffer.RowSize);
			// Widened to long so that row count times row size cannot overflow int on large
			// buffers.
			eventValues.Add("RowsSizeTotal", (long)buffer.RowCount * (int)buffer.RowSize);

			Telemetry.TrackEvent("ComponentProcessInput", GetBasicCustomEvents(), eventValues);

			base.ProcessInput(inputID, buffer);
		}

		public void IncrementRowsRead(int numberOfRows = 1)
		{
			// Interlocked keeps the local totals correct if rows are counted from several threads.
			System.Threading.Interlocked.Add(ref this.localRowsReadCount, numberOfRows);
			this.ComponentMetaData.IncrementRowsRead(numberOfRows);
		}

		public void IncrementRowsWritten(int numberOfRows = 1)
		{
			System.Threading.Interlocked.Add(ref this.localRowsWrittenCount, numberOfRows);
			this.ComponentMetaData.IncrementRowsWritten(numberOfRows);
		}
	}
}
