/*
 * Reads a table from a file that holds an XML table header, a zero byte and then binary records,
 * and exposes it as an SSIS data flow source with one output. At design time, AcquireConnections
 * gets the file path from the "FILE" connection and deserializes the header into m_header, and
 * ReinitializeMetaData turns each header field into an output column through GetSsisType. At run
 * time, PreExecute opens the file past the header into m_reader, and PrimeOutput reads record
 * after record with ReadField until an end marker, writing values into the buffer through the
 * column map from GetColInfos. PostExecute closes the reader. AcquireConnections must run before
 * anything that reads m_header, and PreExecute must run before PrimeOutput.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using System.IO;
using System.Xml.Serialization;
using System.Globalization;
using WelreRio.QlikView;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Source adapter with no inputs and exactly one output. The insert and delete overrides refuse
	/// layout changes, so the output columns always come from the file header.
	/// </summary>
	[Microsoft.SqlServer.Dts.Pipeline.DtsPipelineComponent(
ComponentType = ComponentType.SourceAdapter,
IconResource = "QlikView.Source.Icon.ico",
						 LocalizationType = typeof(QlikViewSource))]
	[WelreRio.SqlServer.SSIS.Attributes.DataFlowDynamic]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	[System.Runtime.InteropServices.ComVisible(false)]
	public class QlikViewSource : PipelineComponentEx
	{
		/// <summary>
		/// Links one header field to one buffer column. Index stays -1 when no output column maps
		/// to the field, and PrimeOutput then reads the field but does not write it. Type is the
		/// managed type that Convert.ChangeType targets, and OutColumn supplies the name for error
		/// messages.
		/// </summary>
		sealed class ColumnInfo
		{
			public int Index = -1;
			public IDTSOutputColumn100 OutColumn = null;
			public Type Type = null;
		}

		/// <summary>
		/// QlikViewSource Description to use in BIDS 
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public static string ComponentDescription
		{
			get { return Res.QvSource.Description; }
		}

		/// <summary>
		/// Ssis Display NamE
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public static string ComponentDisplayName
		{
			get { return Res.QvSource.DisplayName; }
		}

		ComponentHelper m_helper;
		/// <summary>
		/// Set by AcquireConnections and opened again by PreExecute; ReleaseConnections resets it
		/// to empty.
		/// </summary>
		string m_fileName = string.Empty;
		/// <summary>
		/// Null until AcquireConnections succeeds and null again after ReleaseConnections.
		/// ReinitializeMetaData, GetColInfos and PrimeOutput all dereference it.
		/// </summary>
		WelreRio.QlikView.QvxTableHeader m_header;
		/// <summary>
		/// Open from PreExecute until PostExecute. It starts at the first record's marker byte, and
		/// every read helper advances it.
		/// </summary>
		System.IO.BinaryReader m_reader;
		CultureInfo m_ci;

		/// <summary>
		/// Constructor
		/// </summary>
		public QlikViewSource()
		{
			m_helper = new ComponentHelper(this);
		}

		/// <summary>
		/// Perform component initialization work. This method is called a single time per execution of the package containing the component
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			// An ApplicationException is reported and rethrown as an HRESULT exception. Any other
			// exception is swallowed, and Initialize returns normally.
			try
			{
				m_helper.SetComponentObjectReference();
			}
			catch (ApplicationException ex)
			{
				bool f;
				ErrorSupport.FireErrorWithArgs(ErrorCode.ComplexMsg, out f, ex.Message);
				throw new PipelineComponentHResultException(ErrorCode.ReInitializeMetadataFail);
			}
			catch (Exception)
			{
				return;
			}
		}

		/// <summary>
		/// Prepares a data flow component for data processing
		/// </summary>
		/// <param name="outputs"></param>
		/// <param name="outputIDs"></param>
		/// <param name="buffers"></param>
		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
		{
			base.PrimeOutput(outputs, outputIDs, buffers);

			try
			{
				// Built once per run; entry i belongs to header field i, and the reading loop
				// relies on that order.
				var colInfos = GetColInfos();

				var buffer = buffers[0];
				var outColl = ComponentMetaData.OutputCollection[0];

				int fieldsCount = m_header.Fields.Length;

				// Each record starts with one marker byte: 28 ends the rowset, and any other value
				// starts a row. If the stream ends before a 28, ReadByte throws
				// EndOfStreamException, and the outer catch reports it.
				while (m_reader.ReadByte() != 28)
				{
					IncrementRowsRead(1);
					buffer.AddRow();

					// Every field is read even when it is unmapped, because the records carry no
					// offsets. Skipping one read would shift every later field in this row and in
					// all later rows.
					for (int i = 0; i < fieldsCount; ++i)
					{
						var field = m_header.Fields[i];
						var val = ReadField(field);
						var colInfo = colInfos[i];
						if (colInfo.Index == -1)
							continue;

						if (val == null)
						{
							buffer.SetNull(colInfo.Index);
							continue;
						}

						try
						{
							// Converts to the column's managed type, so a column retyped through
							// SetOutputColumnDataTypeProperties still gets a value. If the
							// conversion fails, an error is fired and the row goes on with that
							// column left as AddRow created it.
							buffer[colInfo.Index] = Convert.ChangeType(val, colInfo.Type);
						}
						catch
						{
							bool cancel;
							ErrorSupport.FireErrorWithArgs(ErrorCode.ComplexMsg, out cancel, string.Format(Res.Common.FailedToProcess_2P, val, colInfo.OutColumn.Name));
						}
					}
				}
				buffer.SetEndOfRowset();
			}
			catch (Exception ex)
			{
				bool cancel;
				// Any other failure fires the message and the component identity, then surfaces as
				// ErrorInPrimeOutput.
				ErrorSupport.FireErrorWithArgs(ErrorCode.ComplexMsg, out cancel, Utils.GetExceptionMessage(ex, null));
				ErrorSupport.FireErrorWithArgs(ErrorCode.ErrorInPrimeOutput, out cancel, ComponentMetaData.IdentificationString);
				throw new PipelineComponentHResultException(ErrorCode.ErrorInPrimeOutput);
			}
		}

		/// <summary>
		/// Perform component work during package execution.
		/// Called before any calls to PrimeOutput.
		/// </summary>
		public override void PreExecute()
		{
			base.PreExecute();
			// Skips the XML header by reading up to and including the first zero byte; the loop
			// also stops at end of file (-1). The stream is disposed here only on failure, because
			// the reader does not own it yet.
			var fs = File.OpenRead(m_fileName);
			try
			{
				while (fs.ReadByte() > 0) ;
			}
			catch
			{
				fs.Dispose();
				throw;
			}

			// The reader takes over the stream; its Close in PostExecute releases the file.
			m_reader = new BinaryReader(fs);
			// Culture from the component's LocaleID, used when text fields are parsed as numbers
			// or dates.
			m_ci = CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID);
		}

		/// <summary>
		/// Perform component work during package execution after all calls to PrimeOutput have terminated
		/// </summary>
		public override void PostExecute()
		{
			base.PostExecute();

			// The null check lets PostExecute run after a PreExecute that failed before the reader
			// existed. Clearing the field stops a second Close.
			if (m_reader != null)
			{
				m_reader.Close();
				m_reader = null;
			}
		}

		/// <summary>
		/// Obtains access to a connection manager based on a connection manager ID in the design-time object collection.
		/// </summary>
		/// <param name="transaction"></param>
		public override void AcquireConnections(Object transaction)
		{
			IDTSRuntimeConnection100 rtConnection = null;
			try
			{
				// The connection name matches the one registered in ProvideComponentProperties;
				// the indexer throws when it is missing.
				rtConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.FileConnection];
			}
			catch (Exception)
			{
				bool f;
				ErrorSupport.FireErrorWithArgs(ErrorCode.ConnectionNotFound, out f, Consts.FileConnection);
				throw new PipelineComponentHResultException(ErrorCode.ConnectionNotFound);
			}

			IDTSConnectionManager100 connMgr = rtConnection.ConnectionManager;
			if (connMgr == null)
			{
				bool f;
				ErrorSupport.FireErrorWithArgs(ErrorCode.EmptyConnection, out f, rtConnection.ConnectionManagerID);
				throw new PipelineComponentHResultException(ErrorCode.EmptyConnection);
			}

			try
			{
				m_fileName = (string)connMgr.AcquireConnection(null);

				var ms = Utils.LoadStreamInMemory(File.OpenRead(m_fileName));
				// The XML header ends at the 0 byte that comes before the records; the serializer gets the header alone.
				int headerEnd = Array.IndexOf(ms.ToArray(), (byte)0);
				// When the file has no zero byte, the whole content goes to the serializer.
				if (headerEnd >= 0)
					ms.SetLength(headerEnd);
				var xs = new XmlSerializer(typeof(WelreRio.QlikView.QvxTableHeader));
				m_header = (WelreRio.QlikView.QvxTableHeader)xs.Deserialize(ms);

				// An explicit LittleEndian value overrides BigEndian. Otherwise BigEndian keeps
				// what the header gave. All read helpers consult only BigEndian.
				foreach (var f in m_header.Fields)
				{
					if (f.LittleEndianSpecified)
						f.BigEndian = !f.LittleEndian;
				}

			}
			catch (Exception ex)
			{
				m_helper.HandleAcquireConnectionError(ex);
			}
		}

		/// <summary>
		/// Releases the file name and the header read from the connection.
		/// </summary>
		public override void ReleaseConnections()
		{
			// After this, AcquireConnections must run again before metadata refresh or execution,
			// since both read m_header.
			m_fileName = string.Empty;
			m_header = null;
		}

		/// <summary>
		/// Returns the status of the componentre
		/// </summary>
		/// <returns></returns>
		public override DTSValidationStatus Validate()
		{
			var status = base.Validate();
			if (status == DTSValidationStatus.VS_ISCORRUPT)
				return status;
			// Any input makes the component corrupt without firing an error. A wrong output count
			// fires InvalidNumberOfOutputs first.
			if (ComponentMetaData.InputCollection.Count != 0)
				return DTSValidationStatus.VS_ISCORRUPT;
			if (ComponentMetaData.OutputCollection.Count != 1)
			{
				bool f;
				ErrorSupport.FireErrorWithArgs(ErrorCode.InvalidNumberOfOutputs, out f, 1);
				return DTSValidationStatus.VS_ISCORRUPT;
			}
			if (!ComponentMetaData.ValidateExternalMetadata)
				return status;

			// No external columns yet yields VS_NEEDSNEWMETADATA, which leads the designer to call
			// ReinitializeMetaData and build the columns from the header.
			if (ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.Count == 0)
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			return status;
		}

		/// <summary>
		/// Provide initial values for a component's design-time properties, including the inputs and outputs collections
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();
			base.RemoveAllInputsOutputsAndCustomProperties();
			// Set after the reset so that Validate reaches the external metadata check.
			ComponentMetaData.ValidateExternalMetadata = true;

			m_helper.SetDescriptionAndContactInfo(Res.QvSource.Description);
			m_helper.SetRuntimeConnection(Consts.FileConnection, Res.Connections.FileConnectionDescription);
			m_helper.SetComponentObjectReference();

			// The single output keeps external metadata in use, since GetColInfos maps columns to
			// header fields through ExternalMetadataColumnID.
			IDTSOutput100 output = ComponentMetaData.OutputCollection.New();
			output.Name = Res.QvSource.OutputName;
			output.ExternalMetadataColumnCollection.IsUsed = true;
		}

		/// <summary>
		/// Reintialize Metadata
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			// Builds one column per header field, in header order. GetSsisType throws on an
			// unsupported type, so one such field stops the whole refresh.
			ArrayList cols = new ArrayList();
			foreach (var f in m_header.Fields)
			{
				var col = new RefreshColumn();
				col.Name = f.FieldName;
				GetSsisType(f, out col.DataType, out col.Length, out col.Precision, out col.Scale, out col.CodePage);
				cols.Add(col);
			}

			m_helper.RefreshOutputColumns(cols);
		}

		/// <summary>
		/// Chooses the SSIS type and length for a header field; precision, scale and code page stay
		/// 0. DT_EMPTY marks "no case matched" and ends in an exception naming the type and width,
		/// for example a signed integer whose width is not 1, 2, 4 or 8.
		/// </summary>
		private static void GetSsisType(WelreRio.QlikView.QvxTableHeaderQvxFieldHeader f, out DataType type, out int length, out int precision, out int scale, out int codePage)
		{
			type = DataType.DT_EMPTY;
			length = 0;
			precision = 0;
			scale = 0;
			codePage = 0;

			switch (f.Type)
			{
				case WelreRio.QlikView.QvxFieldType.QVX_SIGNED_INTEGER:
					switch (f.ByteWidth)
					{
						case Consts.Byte1: type = DataType.DT_I1; break;
						case Consts.Byte2: type = DataType.DT_I2; break;
						case Consts.Byte4: type = DataType.DT_I4; break;
						case Consts.Byte8: type = DataType.DT_I8; break;
					}
					break;

				case WelreRio.QlikView.QvxFieldType.QVX_UNSIGNED_INTEGER:
					switch (f.ByteWidth)
					{
						case Consts.Byte1: type = DataType.DT_UI1; break;
						case Consts.Byte2: type = DataType.DT_UI2; break;
						case Consts.Byte4: type = DataType.DT_UI4; break;
						case Consts.Byte8: type = DataType.DT_UI8; break;
					}
					break;

				case WelreRio.QlikView.QvxFieldType.QVX_IEEE_REAL:
					// A date or time format wins over the width. An 8-byte real with a DATE format
					// becomes DT_DBDATE, matching ReadField, which turns such values into
					// DateTime.
					if (f.FieldFormat != null)
					{
						if (f.FieldFormat.Type == WelreRio.QlikView.FieldAttrType.DATE)
						{
							type = DataType.DT_DBDATE;
							break;
						}
						if (f.FieldFormat.Type == WelreRio.QlikView.FieldAttrType.TIMESTAMP)
						{
							type = DataType.DT_DBTIMESTAMP;
							break;
						}
						if (f.FieldFormat.Type == WelreRio.QlikView.FieldAttrType.TIME)
						{
							type = DataType.DT_DBTIME;
							break;
						}
					}

					switch (f.ByteWidth)
					{
						case Consts.Byte4: type = DataType.DT_R4; break;
						case Consts.Byte8: type = DataType.DT_R8; break;
					}
					break;

				case WelreRio.QlikView.QvxFieldType.QVX_PACKED_BCD:
					// Matches the ulong that ReadField builds from the digits.
					type = DataType.DT_UI8;
					break;

				case WelreRio.QlikView.QvxFieldType.QVX_BLOB:
					type = DataType.DT_IMAGE;
					break;

				case WelreRio.QlikView.QvxFieldType.QVX_TEXT:
					// Text without a format is a 250-character Unicode string. Numeric and date
					// formats give typed columns, because ReadField parses the text.
					if (f.FieldFormat == null)
					{
						type = DataType.DT_WSTR;
						length = 250;
						break;
					}

					switch (f.FieldFormat.Type)
					{
						case WelreRio.QlikView.FieldAttrType.INTEGER:
							type = DataType.DT_I4;
							break;
						case WelreRio.QlikView.FieldAttrType.REAL:
							type = DataType.DT_R8;
							break;
						case WelreRio.QlikView.FieldAttrType.FIX:
							type = DataType.DT_I8;
							break;
						case WelreRio.QlikView.FieldAttrType.MONEY:
							type = DataType.DT_CY;
							break;
						case WelreRio.QlikView.FieldAttrType.DATE:
							type = DataType.DT_DBDATE;
							break;
						case WelreRio.QlikView.FieldAttrType.TIME:
							type = DataType.DT_DBTIME;
							break;
						case WelreRio.QlikView.FieldAttrType.TIMESTAMP:
							type = DataType.DT_DBTIMESTAMP;
							break;
						case WelreRio.QlikView.FieldAttrType.UNKNOWN:
						case WelreRio.QlikView.FieldAttrType.ASCII:
							type = DataType.DT_WSTR;
							length = 250;
							break;
					}
					break;

				case WelreRio.QlikView.QvxFieldType.QVX_QV_DUAL:
					// ReadField yields an int, a double or a string here, and ChangeType turns
					// each into the string column.
					type = DataType.DT_WSTR;
					length = 250;
					break;
			}

			if (type == DataType.DT_EMPTY)
				throw new Exception(string.Format(Res.Common.UnhandledType_1P, string.Format("{0}({1})", f.Type, f.ByteWidth)));
		}

		/// <summary>
		/// Adding inputs is not supported by this source component.
		/// </summary>
		/// <param name="insertPlacement"></param>
		/// <param name="inputID"></param>
		/// <returns></returns>
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool f;
			ErrorSupport.FireError(Consts.CantAddInput, out f);
			throw new PipelineComponentHResultException(Consts.CantAddInput);
		}

		/// <summary>
		/// Deleting inputs is not supported by this source component.
		/// </summary>
		/// <param name="inputID"></param>
		public override void DeleteInput(int inputID)
		{
			bool f;
			ErrorSupport.FireError(Consts.CantDeleteInput, out f);
			throw new PipelineComponentHResultException(Consts.CantDeleteInput);
		}

		/// <summary>
		/// Adding outputs is not supported by this source component.
		/// </summary>
		/// <param name="insertPlacement"></param>
		/// <param name="outputID"></param>
		/// <returns></returns>
		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool f;
			ErrorSupport.FireError(Consts.CantAddOutput, out f);
			throw new PipelineComponentHResultException(Consts.CantAddOutput);
		}

		/// <summary>
		/// Deleting outputs is not supported by this source component.
		/// </summary>
		/// <param name="outputID"></param>
		public override void DeleteOutput(int outputID)
		{
			bool f;
			ErrorSupport.FireError(Consts.CantDeleteOutput, out f);
			throw new PipelineComponentHResultException(Consts.CantDeleteOutput);
		}

		/// <summary>
		/// Adding output columns is not supported by this source component.
		/// </summary>
		/// <param name="outputID"></param>
		/// <param name="outputColumnIndex"></param>
		/// <param name="name"></param>
		/// <param name="description"></param>
		/// <returns></returns>
		public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
		{
			bool f;
			ErrorSupport.FireError(Consts.CantAddOutputColumn, out f);
			throw new PipelineComponentHResultException(Consts.CantAddOutputColumn);
		}

		/// <summary>
		/// Enables designers to provide datatype attributes for input and output columns in the designer.
		/// </summary>
		/// <param name="outputID"></param>
		/// <param name="outputColumnID"></param>
		/// <param name="dataType"></param>
		/// <param name="length"></param>
		/// <param name="precision"></param>
		/// <param name="scale"></param>
		/// <param name="codePage"></param>
		public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
		{
			ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID).SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}

		private ColumnInfo[] GetColInfos()
		{
			var res = new ColumnInfo[m_header.Fields.Length];
			// Filled with fresh objects, so unmapped fields carry Index -1 instead of null
			// entries.
			Utils.Fill<ColumnInfo>(res, delegate() { return new ColumnInfo(); });

			var outColl = ComponentMetaData.OutputCollection[0];

			for (int i = 0, outputColsCount = outColl.OutputColumnCollection.Count; i < outputColsCount; ++i)
			{
				IDTSOutputColumn100 outCol = outColl.OutputColumnCollection[i];
				if (outCol.ExternalMetadataColumnID == 0)   // Output columns are not used.
					continue;

				var extCol = outColl.ExternalMetadataColumnCollection.GetObjectByID(outCol.ExternalMetadataColumnID);

				// Header fields are matched by name, ignoring case; with duplicate names, the
				// first field wins.
				int index = Array.FindIndex(m_header.Fields, delegate(QvxTableHeaderQvxFieldHeader f)
				{
					return f.FieldName.Equals(extCol.Name, StringComparison.OrdinalIgnoreCase);
				});

				if (index == -1)
				{
					// The column is left without data, but PrimeOutput still reads the field to
					// stay aligned.
					m_helper.FireWarning(Res.Common.ColumnNotFound_1P, extCol.Name);
					continue;
				}

				var colInfo = res[index];
				// The buffer's column order differs from the output column order, so the position
				// is found by lineage ID.
				colInfo.Index = BufferManager.FindColumnByLineageID(outColl.Buffer, outCol.LineageID);
				colInfo.OutColumn = outCol;

				bool lossting = false;
				// Maps the column's SSIS type to one the managed buffer accepts; the loss flag is
				// not checked. The record type of that mapping is what ChangeType converts to.
				var bufType = PipelineComponent.ConvertBufferDataTypeToFitManaged(outCol.DataType, ref lossting);
				colInfo.Type = PipelineComponent.BufferTypeToDataRecordType(bufType);
			}

			return res;
		}

		/// <summary>
		/// Reads exactly one field, leaving the reader at the next one, and returns a boxed value,
		/// or null for a null or unhandled width. The type and width branches mirror GetSsisType so
		/// that values fit the columns it chose.
		/// </summary>
		private unsafe object ReadField(QvxTableHeaderQvxFieldHeader f)
		{
			object res = null;

			// Other null representations have no flag byte; zero-length nulls are detected per
			// type below.
			if (f.NullRepresentation == QvxNullRepresentation.QVX_NULL_FLAG_WITH_UNDEFINED_DATA ||
				f.NullRepresentation == QvxNullRepresentation.QVX_NULL_FLAG_SUPPRESS_DATA)
			{
				// A flag byte of 1 means null. Undefined value bytes that follow are read and
				// discarded before the method returns.
				if (m_reader.ReadByte() == 1)
				{
					if (f.NullRepresentation == QvxNullRepresentation.QVX_NULL_FLAG_WITH_UNDEFINED_DATA)
						SkipValue(f);
					return res;
				}
			}

			switch (f.Type)
			{
				case WelreRio.QlikView.QvxFieldType.QVX_SIGNED_INTEGER:
					switch (f.ByteWidth)
					{
						case Consts.Byte1:
							res = m_reader.ReadSByte();
							break;
						case Consts.Byte2:
							// Big-endian bytes are assembled by hand, while BinaryReader reads
							// little-endian; for example, bytes 01 02 give 258 here.
							res = f.BigEndian ? ConvInt16(m_reader.ReadBytes(2)) : m_reader.ReadInt16();
							break;
						case Consts.Byte4:
							res = f.BigEndian ? ConvInt32(m_reader.ReadBytes(4)) : m_reader.ReadInt32();
							break;
						case Consts.Byte8:
							res = f.BigEndian ? ConvInt64(m_reader.ReadBytes(8)) : m_reader.ReadInt64();
							break;
					}
					break;

				case WelreRio.QlikView.QvxFieldType.QVX_UNSIGNED_INTEGER:
					switch (f.ByteWidth)
					{
						case Consts.Byte1:
							res = m_reader.ReadByte();
							break;
						case Consts.Byte2:
							res = f.BigEndian ? (UInt16)ConvInt16(m_reader.ReadBytes(2)) : m_reader.ReadUInt16();
							break;
						case Consts.Byte4:
							res = f.BigEndian ? (UInt32)ConvInt32(m_reader.ReadBytes(4)) : m_reader.ReadUInt32();
							break;
						case Consts.Byte8:
							res = f.BigEndian ? (UInt64)ConvInt64(m_reader.ReadBytes(8)) : m_reader.ReadUInt64();
							break;
					}
					break;

				case WelreRio.QlikView.QvxFieldType.QVX_IEEE_REAL:
					if (f.FieldFormat != null)
					{
						if (f.FieldFormat.Type == WelreRio.QlikView.FieldAttrType.DATE || f.FieldFormat.Type == WelreRio.QlikView.FieldAttrType.TIMESTAMP)
						{
							// The double is an OLE Automation date, where the integer part counts
							// days and the fraction is the time of day. TIME keeps only that
							// fraction, so 0.25 gives 06:00:00.
							res = DateTime.FromOADate(ReadDouble(f));
							break;
						}
						if (f.FieldFormat.Type == WelreRio.QlikView.FieldAttrType.TIME)
						{
							res = DateTime.FromOADate(ReadDouble(f)).TimeOfDay;
							break;
						}
					}

					switch (f.ByteWidth)
					{
						case Consts.Byte4:
							if (f.BigEndian)
							{
								// The int's bits are taken as a float: bytes 3F 80 00 00 give 1.0.
								var i = ConvInt32(m_reader.ReadBytes(4));
								res = *((float*)&i);
							}
							else
							{
								res = m_reader.ReadSingle();
							}
							break;
						case Consts.Byte8:
							res = ReadDouble(f);
							break;
					}
					break;

				case WelreRio.QlikView.QvxFieldType.QVX_PACKED_BCD:
					int byteCount = GetByteCount(f);
					// With zero-length null representation, a length of 0 means null rather than
					// zero.
					if (byteCount == 0 && f.NullRepresentation == QvxNullRepresentation.QVX_NULL_ZERO_LENGTH)
						return res;
					var value = m_reader.ReadBytes(byteCount);
					// Each byte holds two decimal digits. Big endian puts the high nibble first:
					// bytes 0x12 0x34 give 1234. The other branch reverses the bytes and swaps
					// nibbles, so the same bytes give 4321. The multiply is unchecked, so more
					// digits than a ulong holds wrap around.
					ulong valueInt = 0;

					if (f.BigEndian)
					{
						foreach (var b in value)
						{
							valueInt *= 100;
							valueInt += (UInt64)(10 * (b >> 4));     // high nible
							valueInt += (UInt64)(b & 15);            // low nible
						}
					}
					else
					{
						foreach (var b in Enumerable.Reverse(value))
						{
							valueInt *= 100;
							valueInt += (UInt64)((b & 15) * 10);     // low nible
							valueInt += (UInt64)(b >> 4);            // high nible
						}
					}
					res = valueInt;
					break;

				case WelreRio.QlikView.QvxFieldType.QVX_BLOB:
					int blobByteCount = GetByteCount(f);
					if (blobByteCount == 0 && f.NullRepresentation == QvxNullRepresentation.QVX_NULL_ZERO_LENGTH)
						return res;
					res = m_reader.ReadBytes(blobByteCount);
					break;

				case WelreRio.QlikView.QvxFieldType.QVX_TEXT:
					// A null string means a null field, so no parsing is tried.
					res = GetString(f);
					if (res == null) return res;

					if (f.FieldFormat != null)
					{
						switch (f.FieldFormat.Type)
						{
							case WelreRio.QlikView.FieldAttrType.INTEGER:
								res = Convert.ToInt32(res, m_ci);
								break;
							case WelreRio.QlikView.FieldAttrType.REAL:
								res = Convert.ToDouble(res, m_ci);
								break;
							case WelreRio.QlikView.FieldAttrType.FIX:
								// Parsed as decimal and then rounded half to even: with a period
								// decimal separator, "12.5" gives 12 and "13.5" gives 14.
								res = Convert.ToInt64(Convert.ToDecimal(res, m_ci));
								break;
							case WelreRio.QlikView.FieldAttrType.MONEY:
								res = Convert.ToDecimal(res, m_ci);
								break;
							case WelreRio.QlikView.FieldAttrType.DATE:
							case WelreRio.QlikView.FieldAttrType.TIME:
							case WelreRio.QlikView.FieldAttrType.TIMESTAMP:
								{
									// Three attempts: the header's exact format, then a rewritten
									// format, then Convert.ToDateTime with the current culture.
									// The replacements run in order, so an existing "tt" becomes
									// "d" before single "t" doubles; for example, "hh:mm t"
									// becomes "HH:mm tt".
									if (!ToDateTime(ref res, f.FieldFormat.Fmt))
									{
										var s = f.FieldFormat.Fmt.Replace("hh", "HH").Replace("tt", "d").Replace("t", "tt");
										if (!ToDateTime(ref res, s))
											res = Convert.ToDateTime(res);
									}

									// TIME columns get only the TimeSpan part of the parsed value.
									if (f.FieldFormat.Type == WelreRio.QlikView.FieldAttrType.TIME)
										res = ((DateTime)res).TimeOfDay;
								}
								break;
						}
					}
					break;

				case WelreRio.QlikView.QvxFieldType.QVX_QV_DUAL:
					// The first byte selects the layout: 0 gives null, 1 an int, 2 a double and 4
					// a string. Types 5 and 6 join the number, the string and two separators into
					// one string. These numbers are read little-endian whatever BigEndian says,
					// and the join formats a double with the current culture.
					byte nType = m_reader.ReadByte();
					switch (nType)
					{
						case 0: break;
						case 1: res = m_reader.ReadInt32(); break;
						case 2: res = m_reader.ReadDouble(); break;
						case 4: res = GetString(f); break;
						case 5: res = m_reader.ReadInt32() + GetString(f) + QvxConstruct.QVX_QV_INTERNAL_SEP + QvxConstruct.QVX_QV_INTERNAL_SEP; break;
						case 6: res = m_reader.ReadDouble() + GetString(f) + QvxConstruct.QVX_QV_INTERNAL_SEP + QvxConstruct.QVX_QV_INTERNAL_SEP; break;
						// Unknown type bytes throw, and PrimeOutput reports the exception.
						default: throw new Exception(string.Format(Res.Common.UnhandledType_1P, string.Format("{0}({1})", QvxFieldType.QVX_QV_DUAL, nType)));
					}
					break;

				default:
					// Any field type without a case throws here.
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, f.Type));
			}

			return res;
		}

		private int GetByteCount(QvxTableHeaderQvxFieldHeader f)
		{
			// Returns the payload length. A fixed extent uses ByteWidth. Zero-terminated and
			// special extents return -1, which GetString takes as "read up to a zero byte". Any
			// other extent reads a little-endian length prefix that is ByteWidth bytes wide. A
			// one-byte prefix is unsigned. An unlisted width
			// yields 0.
			int byteCount = 0;

			switch (f.Extent)
			{
				case QvxFieldExtent.QVX_FIX: byteCount = Convert.ToInt32(f.ByteWidth); break;
				case QvxFieldExtent.QVX_ZERO_TERMINATED:
				case QvxFieldExtent.QVX_QV_SPECIAL:
					byteCount = -1;
					break;
				default:
					switch (f.ByteWidth)
					{
						case Consts.Byte1: byteCount = m_reader.ReadByte(); break;
						case Consts.Byte2: byteCount = m_reader.ReadInt16(); break;
						case Consts.Byte4: byteCount = m_reader.ReadInt32(); break;
					}
					break;
			}

			return byteCount;
		}

		private void SkipValue(QvxTableHeaderQvxFieldHeader f)
		{
			// Reads and discards the undefined value bytes that follow a null flag.
			switch (f.Type)
			{
				case QvxFieldType.QVX_SIGNED_INTEGER:
				case QvxFieldType.QVX_UNSIGNED_INTEGER:
				case QvxFieldType.QVX_IEEE_REAL:
					m_reader.ReadBytes(Convert.ToInt32(f.ByteWidth));
					break;
				case QvxFieldType.QVX_QV_DUAL:
					// Consumes the same parts ReadField would for this type byte; for example,
					// type 5 reads an int and then a string.
					byte nType = m_reader.ReadByte();
					if (nType == 1 || nType == 5) m_reader.ReadInt32();
					if (nType == 2 || nType == 6) m_reader.ReadDouble();
					if (nType == 4 || nType == 5 || nType == 6) GetString(f);
					break;
				default:
					// Covers length-based types: -1 scans to the terminating zero byte, and any
					// other value reads that many bytes.
					int byteCount = GetByteCount(f);
					if (byteCount == -1)
						while (m_reader.ReadByte() != 0) ;
					else
						m_reader.ReadBytes(byteCount);
					break;
			}
		}

		/// <summary>
		/// Returns the next 8 bytes as a double, honouring BigEndian. Bytes 3F F0 00 00 00 00 00 00
		/// give 1.0. Date fields use it too, so they follow the same byte order.
		/// </summary>
		private unsafe double ReadDouble(QvxTableHeaderQvxFieldHeader f)
		{
			double res = 0;

			if (f.BigEndian)
			{
				var l = ConvInt64(m_reader.ReadBytes(8));
				res = *((double*)&l);
			}
			else
			{
				res = m_reader.ReadDouble();
			}

			return res;
		}

		private short ConvInt16(byte[] b)
		{
			// The sign comes through the short cast: bytes FF FE give -2.
			return (short)((b[0] << 8) | b[1]);
		}

		private int ConvInt32(byte[] b)
		{
			return (b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3];
		}

		private long ConvInt64(byte[] b)
		{
			int high = (b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3];
			// The low half is kept unsigned, so its top bit does not sign-extend into the high
			// half. For example, bytes 00 00 00 00 80 00 00 00 give 2147483648.
			uint low = (uint)((b[4] << 24) | (b[5] << 16) | (b[6] << 8) | b[7]);
			return low | ((long)high << 32);
		}

		static class Consts
		{
			/// <summary>
			/// Name of the runtime connection that is registered at design time and looked up in
			/// AcquireConnections.
			/// </summary>
			public const string FileConnection = "FILE";

			/// <summary>
			/// ByteWidth is a string in the header, so the width cases compare strings.
			/// </summary>
			public const string Byte1 = QvxConstruct.SIGNED_INTEGER_LENGTH_1;
			public const string Byte2 = QvxConstruct.SIGNED_INTEGER_LENGTH_2;
			public const string Byte4 = QvxConstruct.SIGNED_INTEGER_LENGTH_4;
			public const string Byte8 = QvxConstruct.SIGNED_INTEGER_LENGTH_8;

			/// <summary>
			/// HRESULT codes fired and thrown by the refusing insert and delete overrides.
			/// </summary>
			public const int CantAddInput = -1071611890;
			public const int CantAddOutput = -1071611889;
			public const int CantDeleteInput = -1071611888;
			public const int CantDeleteOutput = -1071611887;
			public const int CantAddOutputColumn = -1071611879;
		}

		/// <summary>
		/// Strict exact parse with the component culture. res is replaced only on success, so the
		/// caller can retry with the original string.
		/// </summary>
		bool ToDateTime(ref object res, string format)
		{
			DateTime d;
			var ok = DateTime.TryParseExact((string)res, format, m_ci, DateTimeStyles.None, out d);
			if (ok)
				res = d;
			return ok;
		}

		string GetString(QvxTableHeaderQvxFieldHeader f)
		{
			string res = null;
			// 0 with zero-length null representation means null. Otherwise, 0 yields an empty
			// string.
			int byteCount = GetByteCount(f);
			if (byteCount == 0 && f.NullRepresentation == QvxNullRepresentation.QVX_NULL_ZERO_LENGTH)
				return res;

			Encoding encoding = Encoding.UTF8;
			// The header code page is parsed as a number, and Encoding.GetEncoding throws for one
			// it does not know. Without it, UTF-8 is used.
			if (!string.IsNullOrEmpty(f.CodePage))
			{
				encoding = Encoding.GetEncoding(Convert.ToInt32(f.CodePage));
			}

			if (byteCount == -1)
			{
				var ms = new MemoryStream();
				byte b;
				while ((b = m_reader.ReadByte()) != 0)
				{
					ms.WriteByte(b);
				}

				// An empty zero-terminated value is null only under zero-length null
				// representation; otherwise it becomes "".
				if (ms.Length == 0 && f.NullRepresentation == QvxNullRepresentation.QVX_NULL_ZERO_LENGTH)
				{
					return res;
				}

				res = encoding.GetString(ms.ToArray());
			}
			else
			{
				res = encoding.GetString(m_reader.ReadBytes(byteCount));
			}

			return res;
		}
	}
}
