/*
 * Writes the rows reaching this SSIS data flow destination into a SAS data set file.
 * AcquireConnections resolves the FILE connection manager to a path and creates the SasDataSet.
 * PreExecute declares one SAS variable per input column, opens the file and builds index maps.
 * ProcessInput turns each buffer row into an Observation laid out in SAS variable order.
 * PostExecute ends the write and ReleaseConnections disposes the data set. The design-time
 * overrides keep the metadata to a single input with no outputs, and give every used column Format
 * and Informat custom properties.
 */
extern alias sas;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.ComponentModel;

using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

using sas::WelreRio.Sas;
using WelreRio.SqlServer.SSIS.Attributes;


namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registers the class with the pipeline as a destination adapter; the icon is loaded from the
    /// embedded resource named here.
    /// </summary>
    [DtsPipelineComponent
        (
        IconResource = "Sas.DataDestination.Icon.ico",
        LocalizationType = typeof(SasDataDestination),
        ComponentType = ComponentType.DestinationAdapter
        )]
	[DataFlowDynamic]
    [ComVisible(false), EditorBrowsable(EditorBrowsableState.Never)]
	public class SasDataDestination : PipelineComponentEx
	{
		internal static class Consts
		{
			public const string FileConnection = "FILE";
			public const string FormatProperty = "Format";
			public const string InformatProperty = "Informat";
			/// <summary>
			/// Character length used when a text column reports a length of zero (see ColumnInfo).
			/// </summary>
			public const int MaxTextLength = 32767;
		}

		#region Members

		ComponentHelper m_helper;
		/// <summary>
		/// Created in AcquireConnections, given its variables and opened in PreExecute, written in
		/// ProcessInput, finished in PostExecute and disposed in ReleaseConnections.
		/// </summary>
		SasDataSet m_dataSet;

		/// <summary>
		/// Indexed by input column position; filled in PreExecute from each column's lineage ID.
		/// </summary>
		private int[] m_columInfoMap; //map column index to buffer column position
		/// <summary>
		/// Holds, for input column n, the slot in the row's values array, so values land in the
		/// order the data set's Variables list uses.
		/// </summary>
		private int[] m_sasVariableMap; //map input column indexes to SasDataSet.Variables indexes
		/// <summary>
		/// Input column data types cached in PreExecute; GetValue switches on them to pick a
		/// conversion.
		/// </summary>
		private DataType[] m_types;

		#endregion

		#region Constructors

		public SasDataDestination()
		{
			m_helper = new ComponentHelper(this);
		}

		#endregion

		#region Overrides
        /// <summary>
        /// An ApplicationException from SetComponentObjectReference is reported as an error and
        /// fails initialization. Any other exception is swallowed, and initialization goes on.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            try
            {
                m_helper.SetComponentObjectReference();
            }
            catch (ApplicationException ex)
            {
                bool cancel = false;
                ErrorSupport.FireErrorWithArgs(
                    unchecked((int)0xC002F304),
                    out cancel,
                    new object[] { ex.Message });
                throw new PipelineComponentHResultException(unchecked((int)0xC0000032));
            }
            catch (Exception)
            {
            }
        }

		/// <summary>
		/// Only InputCollection[0] is read, whatever inputID is passed; Validate guarantees there
		/// is exactly one input. Any exception, including an unhandled type from GetValue or a
		/// missing column name, fires two errors and is rethrown as an HResult exception, which
		/// fails the data flow.
		/// </summary>
		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			base.ProcessInput(inputID, buffer);

			try
			{
				int inputColumnCount = ComponentMetaData.InputCollection[0].InputColumnCollection.Count;

				while (buffer.NextRow())
				{
					object[] values = new object[inputColumnCount];

					for (int n = 0; n < inputColumnCount; ++n)
					{
						object value = GetValue(buffer, n);

						//store value for write
						values[m_sasVariableMap[n]] = value;
					}

					// Each buffer row becomes exactly one observation, and the rows-written
					// counter rises by one per row.
					m_dataSet.Write(new Observation(m_dataSet, values));

					IncrementRowsWritten(1);
				}
			}
			catch (Exception ex)
			{
				bool cancel = false;
				ErrorSupport.FireErrorWithArgs(
					unchecked((int)0xC002F304),
					out cancel,
					new object[] { Utils.GetExceptionMessage(ex, null) });
				ErrorSupport.FireErrorWithArgs(
					unchecked((int)0xC02090F9),
					out cancel,
					new object[] { ComponentMetaData.IdentificationString });

				throw new PipelineComponentHResultException(unchecked((int)0xC02090F9));
			}
		}
		/// <summary>
		/// Maps a buffer value to what the data set stores. Numeric, date and time types become
		/// doubles, with null becoming double.NaN. GUID and text types become strings, with null
		/// becoming an empty string. For example, a DT_I4 value of 42 gives 42.0, and a DT_DBTIME
		/// of 01:30:00 gives 5400 seconds. Dates go through Utilities.ConvertNetToSasDateTime, with
		/// the flag true for DT_DBDATE and false for the timestamp types.
		/// </summary>
		private object GetValue(PipelineBuffer buffer, int col)
		{
			//get SSIS buffer index for column
			int index = m_columInfoMap[col];

			// Null is tested first, so the typed getters below are only called on non-null cells.
			object value = buffer.IsDbNull(index) ? null : buffer[index];

			switch (m_types[col])
			{
				case DataType.DT_I1:
				case DataType.DT_I2:
				case DataType.DT_I4:
				case DataType.DT_I8:
				case DataType.DT_BOOL:
				case DataType.DT_R4:
				case DataType.DT_R8:
				case DataType.DT_DECIMAL:
				case DataType.DT_NUMERIC:
				case DataType.DT_UI1:
				case DataType.DT_UI2:
				case DataType.DT_UI4:
				case DataType.DT_UI8:
				case DataType.DT_CY:
					if (value == null)
						value = double.NaN;
					else
						value = Convert.ToDouble(value);
					break;

				case DataType.DT_DBDATE:
					value = value == null ? (object)double.NaN : Utilities.ConvertNetToSasDateTime((DateTime)value, true);
					break;
				
				case DataType.DT_DBTIME2:
				case DataType.DT_DBTIME:
					value = value == null ? (object)double.NaN : ((TimeSpan)value).TotalSeconds;
					break;

				case DataType.DT_DBTIMESTAMP:
				case DataType.DT_FILETIME:
				case DataType.DT_DBTIMESTAMP2:
				case DataType.DT_DATE:
					value = value == null ? (object)double.NaN : Utilities.ConvertNetToSasDateTime((DateTime)value, false);
					break;
				
				case DataType.DT_GUID:
					// The default Guid format has 36 characters, which matches the length of 36
					// that ColumnInfo declares for DT_GUID.
					value = value == null ? string.Empty : buffer.GetGuid(index).ToString();
					break;

				case DataType.DT_TEXT:
				case DataType.DT_NTEXT:
					value = value == null ? string.Empty : buffer.GetBlobText(index);
					break;

				case DataType.DT_STR:
				case DataType.DT_WSTR:
					value = value == null ? string.Empty : buffer.GetString(index);
					break;

				default:
					// This switch must cover the same types as ColumnInfo; a type added there but
					// not here fails at the first row.
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, m_types[col]));
			}

			return value;
		}
		/// <summary>
		/// Reports corrupt metadata if there is not exactly one input, if there is any output, or
		/// if the input uses an error row disposition. Returns NEEDSNEWMETADATA when no input
		/// columns are selected yet.
		/// </summary>
		public override DTSValidationStatus Validate()
		{
			DTSValidationStatus status = base.Validate();

			if (status == DTSValidationStatus.VS_ISCORRUPT)
				return status;

			bool cancel;

			if (ComponentMetaData.InputCollection.Count != 1)
			{
				ErrorSupport.FireErrorWithArgs(unchecked((int)0xC020201A), out cancel, new object[] { 1 });
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			if (ComponentMetaData.OutputCollection.Count != 0)
			{
				ErrorSupport.FireErrorWithArgs(unchecked((int)0xC0202018), out cancel, new object[] { 0 });
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			IDTSInput100 input = ComponentMetaData.InputCollection[0];

			if (input.ErrorRowDisposition != DTSRowDisposition.RD_NotUsed)
			{
				ErrorSupport.FireErrorWithArgs(unchecked((int)0xC020901F), out cancel, new object[] { input.IdentificationString });
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			if (input.InputColumnCollection.Count == 0)
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;

			return status;
		}
		/// <summary>
		/// The order matters here. All variables must be added before BeginWrite opens the file,
		/// and the index maps are built afterwards from the finished Variables list. Each column's
		/// Format and Informat properties are read by name, so they must exist (SetUsageType
		/// creates them).
		/// </summary>
		public override void PreExecute()
		{
			base.PreExecute();

			IDTSInput100 input = ComponentMetaData.InputCollection[0];

			foreach (IDTSInputColumn100 column in input.InputColumnCollection)
			{
				SasVariableType type = SasVariableType.Numeric;
				int length = 0;

				ColumnInfo(column, out type, out length);

				string format = column.CustomPropertyCollection[Consts.FormatProperty].Value.ToString();
				string informat = column.CustomPropertyCollection[Consts.InformatProperty].Value.ToString();

				// Add variables
				m_dataSet.AddVariable(column.Name, column.Description, length, type, format, informat);
			}

			// FileMode.Create overwrites an existing file at the path, and FileShare.None keeps
			// other readers and writers out until EndWrite.
			m_dataSet.BeginWrite(new FileStream(m_dataSet.InputFileName, FileMode.Create, FileAccess.Write, FileShare.None));

			//now create a mapping between task buffer structure and SAS variables
			int columnCount = input.InputColumnCollection.Count;
			m_columInfoMap = new int[columnCount];
			m_sasVariableMap = new int[columnCount];
			m_types = new DataType[columnCount];
			for (int n = 0; n < columnCount; ++n)
			{
				IDTSInputColumn100 column = input.InputColumnCollection[n];

				//get column, based on lineage id
				m_columInfoMap[n] = BufferManager.FindColumnByLineageID(input.Buffer, column.LineageID);

				// Names are matched case-insensitively and FindIndex returns the first match, so
				// columns whose names differ only in case resolve to the same variable.
				int sasVariableIndex = m_dataSet.Variables.FindIndex(
					delegate(SasVariable a) { return a.Name.Equals(column.Name, StringComparison.OrdinalIgnoreCase); });

				if (sasVariableIndex == -1)
					throw new Exception(String.Format(Res.Common.ColumnNotFound_1P, column.Name));

				m_sasVariableMap[n] = sasVariableIndex;

				m_types[n] = column.DataType;
			}
		}
		/// <summary>
		/// The null check covers the case where AcquireConnections failed before m_dataSet was
		/// assigned.
		/// </summary>
		public override void PostExecute()
		{
			base.PostExecute();

			if (m_dataSet != null)
				m_dataSet.EndWrite();

			m_columInfoMap = null;
			m_sasVariableMap = null;
		}

		/// <summary>
		/// The runtime connection is looked up by the name FILE. If the lookup throws, the
		/// connection is missing; if it has no manager, it is unassigned. Each case fires its own
		/// error and throws. The manager's AcquireConnection result is cast to a string file path.
		/// </summary>
		public override void AcquireConnections(object transaction)
		{
			IDTSRuntimeConnection100 conn = null;

			try
			{
				conn = ComponentMetaData.RuntimeConnectionCollection[Consts.FileConnection];
			}
			catch (Exception)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(unchecked((int)0xC020801A), out cancel, new object[] { Consts.FileConnection });
				throw new PipelineComponentHResultException(unchecked((int)0xC020801A));
			}

			IDTSConnectionManager100 connection = conn.ConnectionManager;

			if (connection == null)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(unchecked((int)0xC020801B), out cancel, new object[] { conn.ConnectionManagerID });
				throw new PipelineComponentHResultException(unchecked((int)0xC020801B));
			}

			try
			{
				string path = (string)(connection.AcquireConnection(null));
				SasDataSet dataSet = new SasDataSet();
				// Messages from the data set's license handler become component warnings through
				// LogException rather than errors.
				dataSet.LicenseHandler = LogException;
				dataSet.InputFileName = path;
				m_dataSet = dataSet;
			}
			catch (Exception ex)
			{
				m_helper.HandleAcquireConnectionError(ex);
			}
		}
		/// <summary>
		/// m_dataSet is set to null after disposal, so a repeated call does nothing.
		/// </summary>
		public override void ReleaseConnections()
		{
			if (m_dataSet != null)
			{
				m_dataSet.Dispose();
				m_dataSet = null;
			}
		}

		/// <summary>
		/// Resets the metadata, then registers the FILE connection and creates the only input.
		/// HasSideEffects keeps the data flow engine from removing this component even though it
		/// has no downstream outputs.
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();
			RemoveAllInputsOutputsAndCustomProperties();
			ComponentMetaData.ValidateExternalMetadata = true;

			m_helper.SetDescriptionAndContactInfo(Res.SasDataDestination.Description);
			m_helper.SetRuntimeConnection(Consts.FileConnection, Res.Connections.FileConnectionDescription);
			m_helper.SetComponentObjectReference();

			// Create the input.
			IDTSInput100 pInput = ComponentMetaData.InputCollection.New();
			pInput.Name = Res.SasDataDestination.InputName;
			pInput.HasSideEffects = true;
		}

		/// <summary>
		/// Every upstream column starts as a read-only input column.
		/// </summary>
		public override void OnInputPathAttached(int inputID)
		{
			base.OnInputPathAttached(inputID);

			IDTSVirtualInput100 vInput = ComponentMetaData.InputCollection.GetObjectByID(inputID).GetVirtualInput();

			foreach (IDTSVirtualInputColumn100 vColumn in vInput.VirtualInputColumnCollection)
			{
				//By default, mark each new column as read-only; this assumption can be adjusted in the editor.
				vInput.SetUsageType(vColumn.LineageID, DTSUsageType.UT_READONLY);
			}
		}
		/// <summary>
		/// Every column is set back to ignored before the base detach logic runs.
		/// </summary>
		public override void OnInputPathDetached(int inputID)
		{
			// Mark each column as unused; by doing this, the column becomes unavailable to the component and is not
			// shown in the editor.
			IDTSVirtualInput100 vInput = ComponentMetaData.InputCollection.GetObjectByID(inputID).GetVirtualInput();

			foreach (IDTSVirtualInputColumn100 vColumn in vInput.VirtualInputColumnCollection)
			{
				//remove this column from usage, effectively deleting the column from the input's virtual input.
				vInput.SetUsageType(vColumn.LineageID, DTSUsageType.UT_IGNORED);
			}
			base.OnInputPathDetached(inputID);
		}

		/// <summary>
		/// Stores the value unchecked; the named property must already exist on the column.
		/// </summary>
		public override IDTSCustomProperty100 SetInputColumnProperty(int inputID, int inputColumnID, string propertyName, object propertyValue)
		{
			IDTSCustomProperty100 property = ComponentMetaData.InputCollection.GetObjectByID(inputID).InputColumnCollection.GetObjectByID(inputColumnID).CustomPropertyCollection[propertyName];

			property.Value = propertyValue;

			return property;
		}

		/// <summary>
		/// The fixed shape of one input and no outputs is enforced by rejecting every structural
		/// edit below with an error and an exception.
		/// </summary>
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(unchecked((int)0xC020800E), out cancel);
			throw new PipelineComponentHResultException(unchecked((int)0xC020800E));
		}
		public override void DeleteInput(int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(unchecked((int)0xC0208010), out cancel);
			throw new PipelineComponentHResultException(unchecked((int)0xC0208010));
		}
		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(unchecked((int)0xC020800F), out cancel);
			throw new PipelineComponentHResultException(unchecked((int)0xC020800F));
		}
		public override void DeleteOutput(int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(unchecked((int)0xC0208011), out cancel);
			throw new PipelineComponentHResultException(unchecked((int)0xC0208011));
		}
		public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
		{
			bool cancel;
			ErrorSupport.FireError(unchecked((int)0xC0208019), out cancel);
			throw new PipelineComponentHResultException(unchecked((int)0xC0208019));
		}
		public override void DeleteOutputColumn(int outputID, int outputColumnID)
		{
			bool cancel;
			ErrorSupport.FireError(unchecked((int)0xC0208018), out cancel);
			throw new PipelineComponentHResultException(unchecked((int)0xC0208018));
		}
		/// <summary>
		/// There are no outputs, so any attempt to change output column types is rejected.
		/// </summary>
		public override void SetOutputColumnDataTypeProperties(
			int iOutputID, int iOutputColumnID, DataType eDataType, int iLength, int iPrecision, int iScale, int iCodePage)
		{
			bool cancel;
			ErrorSupport.FireErrorWithArgs(unchecked((int)0xC020837D), out cancel, new object[] { ComponentMetaData.IdentificationString });
			throw new COMException(String.Empty, unchecked((int)0xC020837D));
		}

		/// <summary>
		/// Any usage other than ignored adds empty Format and Informat custom properties;
		/// PreExecute later reads them by name and passes them to AddVariable.
		/// </summary>
		public override IDTSInputColumn100 SetUsageType(int inputID, IDTSVirtualInput100 virtualInput, int lineageID, DTSUsageType usageType)
		{
			IDTSInputColumn100 column = base.SetUsageType(inputID, virtualInput, lineageID, usageType);

			if (usageType != DTSUsageType.UT_IGNORED)
			{
				//Configure custom properties
				column.CustomPropertyCollection.New(
					Consts.FormatProperty,
					Res.SasDataDestination.FormatDescription,
					String.Empty,
					DTSCustomPropertyExpressionType.CPET_NONE,
					DTSPersistState.PS_DEFAULT);

				column.CustomPropertyCollection.New(
					Consts.InformatProperty,
					Res.SasDataDestination.InformatDescription,
					String.Empty,
					DTSCustomPropertyExpressionType.CPET_NONE,
					DTSPersistState.PS_DEFAULT);
			}
		
			return column;
		}

		/// <summary>
		/// Static text for the designer, hidden from the property grid.
		/// </summary>
		[Browsable(false)]
		public static string ComponentDescription
		{
			get { return Res.SasDataDestination.Description; }
		}
		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get { return Res.SasDataDestination.DisplayName; }
		}
		#endregion

		#region Helpers

		/// <summary>
		/// Numeric, date and time types become Numeric variables of length 8, and GUID becomes
		/// Character 36. Text types become Character with the column's own length, so DT_WSTR of
		/// length 50 gives 50, while a length of 0 (as DT_NTEXT reports) gives 32767. Other types
		/// throw.
		/// </summary>
		void ColumnInfo(
			IDTSInputColumn100 column,
			out SasVariableType type,
			out int length)
		{
			type = SasVariableType.Numeric;
			length = 0;
			switch (column.DataType)
			{
				case DataType.DT_I1:
				case DataType.DT_I2:
				case DataType.DT_I4:
				case DataType.DT_I8:
				case DataType.DT_BOOL:
				case DataType.DT_R4:
				case DataType.DT_R8:
				case DataType.DT_DECIMAL:
				case DataType.DT_NUMERIC:
				case DataType.DT_UI1:
				case DataType.DT_UI2:
				case DataType.DT_UI4:
				case DataType.DT_UI8:
				case DataType.DT_CY:
				case DataType.DT_DBDATE:
				case DataType.DT_DATE:
				case DataType.DT_DBTIME2:
				case DataType.DT_DBTIME:
				case DataType.DT_DBTIMESTAMP:
				case DataType.DT_FILETIME:
				case DataType.DT_DBTIMESTAMP2:
					length = 8;
					break;

				case DataType.DT_GUID:
					type = SasVariableType.Character;
					length = 36;
					break;

				case DataType.DT_TEXT:
				case DataType.DT_NTEXT:
				case DataType.DT_STR:
				case DataType.DT_WSTR:
					type = SasVariableType.Character;
					length = column.Length;
					if (length == 0)
						length = Consts.MaxTextLength;
					break;

				default:
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, column.DataType));
			}
		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// The exception message and the log text each become a separate warning when present;
		/// neither stops execution.
		/// </summary>
		private void LogException(Exception ex, string log)
		{
			if (ex != null)
			{
				m_helper.FireWarning(ex.Message);
			}

			if (!string.IsNullOrEmpty(log))
			{
				m_helper.FireWarning(log);
			}
		}
		#endregion
	}
}
