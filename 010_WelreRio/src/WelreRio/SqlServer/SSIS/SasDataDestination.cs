/*
 * Writes every row that reaches this SSIS data flow destination as one observation in a SAS data
 * set file. At design time it creates one input, a runtime connection named FILE and a hidden
 * custom property holding the component itself, and gives each selected input column empty Format
 * and Informat properties. At run time, AcquireConnections resolves the file path and builds the
 * SasDataSet. PreExecute declares one SAS variable per input column, opens the file and fills the
 * index arrays, then ProcessInput converts and writes rows, PostExecute ends the write and
 * ReleaseConnections disposes the data set. m_dataSet and the index arrays are shared between
 * these steps, so ProcessInput depends on AcquireConnections and PreExecute having run first.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.Sas;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(false)]
	[DataFlowDynamic]
	[DtsPipelineComponent
	(
		ComponentType= ComponentType.DestinationAdapter,
		IconResource = "Sas.DataDestination.Icon.ico",
		LocalizationType = typeof(SasDataDestination)
	)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SasDataDestination : PipelineComponent
	{
		#region Consts
		internal static class Consts
		{
			public const string ComponentObject = "ComponentObject";
			public const string FileConnection = "FILE";
			public const string FormatProperty = "Format";
			public const string InformatProperty = "Informat";
			/// <summary>
			/// Used as the character variable length when a text column reports a length of zero.
			/// </summary>
			public const int MaxTextLength = 32767;
		}
		#endregion

		private ComponentHelper m_helper;
		private SasDataSet m_dataSet;
		/// <summary>
		/// For input column i, its position in the pipeline buffer, found by lineage ID in
		/// PreExecute.
		/// </summary>
		private int[] m_idxInput;
		/// <summary>
		/// For input column i, the index of the SAS variable with the same name, so ProcessInput
		/// can place each value in variable order.
		/// </summary>
		private int[] m_idxVariable;
		/// <summary>
		/// SSIS data type of input column i, which selects the conversion in _GetBufferValue.
		/// </summary>
		private DataType[] m_types;

		public SasDataDestination()
		{
			m_helper = new ComponentHelper(this);
		}

		#region Overriden PipelineComponent members

		public override void Initialize()
		{
			base.Initialize();
			try
			{
				IDTSCustomProperty90 objProp;
				// Stores the live component instance in the ComponentObject property on every
				// initialization. An ApplicationException here is reported and rethrown as an
				// HRESULT failure, while any other exception ends the method with no further
				// action.
				objProp = m_helper.GetProperty(Consts.ComponentObject); objProp.Value = this;
			}
			catch (ApplicationException  e) {
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { e.Message });
				throw new PipelineComponentHResultException(-1073741774); }

			catch (Exception) {}
		}

		/// <summary>
		/// Builds one object array per buffer row, sized to the input column count, puts the
		/// converted value of column i into slot m_idxVariable[i], wraps the array in an
		/// Observation and writes it.
		/// </summary>
		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			try
			{
				IDTSInput90 il = ComponentMetaData.InputCollection[0];
				int cnt = il.InputColumnCollection.Count;
				uint dataRows = 0;
				while (buffer.NextRow())
				{
					var arr = new object[cnt];
					for (int i = 0; i < cnt; i++)
					{
						object val = _GetBufferValue(buffer, i);
						arr[m_idxVariable[i]] = val;
					}
					m_dataSet.Write(new Observation(m_dataSet, arr));
					dataRows++;
				}
				// Adds the number of rows written from this buffer to a pipeline performance
				// counter.
				ComponentMetaData.IncrementPipelinePerfCounter(103u, dataRows);
			}
			catch (Exception e)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { e.ToString() });
				ErrorSupport.FireErrorWithArgs(-1071607559, out cancel, new object[] { ComponentMetaData.IdentificationString });
				throw new PipelineComponentHResultException(-1071607559);
			}
		}

		/// <summary>
		/// Checks run in order: a corrupt base result is returned as is, then the component needs
		/// exactly one input, no outputs and an unused error disposition. An input with no columns
		/// returns VS_NEEDSNEWMETADATA, which leads the designer to call ReinitializeMetaData.
		/// </summary>
		public override DTSValidationStatus Validate()
		{
			DTSValidationStatus status = base.Validate();
			if (status == DTSValidationStatus.VS_ISCORRUPT) return status;

			//Check for number of inputs
			if (ComponentMetaData.InputCollection.Count != 1)
			{
				bool fail;
				ErrorSupport.FireErrorWithArgs(-1071636454, out fail, new object[] { 1 });
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			//Check for number of outputs
			if (ComponentMetaData.OutputCollection.Count != 0)
			{
				bool fail;
				ErrorSupport.FireErrorWithArgs(-1071636456, out fail, new object[] { 0 });
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			//Validate the error disposition
			IDTSInput90 il = ComponentMetaData.InputCollection[0];
			if (il.ErrorRowDisposition != DTSRowDisposition.RD_NotUsed)
			{
				bool fail;
				ErrorSupport.FireErrorWithArgs(-1071607777, out fail, new object[] { ComponentMetaData.InputCollection[0].IdentificationString });
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			//Check for invalid external meta data
			if (il.InputColumnCollection.Count == 0)
			{
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}
			else
			{
				return status;
			}
		}
		#endregion

		#region Execution phase

		public override void PreExecute()
		{
			base.PreExecute();

			// Relies on AcquireConnections having created m_dataSet. Variables are declared in
			// input column order, with length and type taken from _GetVariableTypeLength.
			IDTSInput90 il = ComponentMetaData.InputCollection[0];
			foreach (IDTSInputColumn90 column in il.InputColumnCollection)
			{
				SasVariableType varType = SasVariableType.Number;
				int varLength = 0;
				_GetVariableTypeLength(column, out varType, out varLength);
				// SetUsageType creates both properties with an empty string, so these reads expect
				// every input column to have gone through it.
				string varFormat   = column.CustomPropertyCollection[Consts.FormatProperty  ].Value.ToString();
				string varInformat = column.CustomPropertyCollection[Consts.InformatProperty].Value.ToString();
				m_dataSet.AddVariable
				(
					column.Name,
					column.Description,
					varLength,
					varType,
					varFormat, // Format
					varInformat // Informat
				);
			}
			// BeginWrite
			m_dataSet.BeginWrite(new FileStream(m_dataSet.InputFileName, FileMode.Create, FileAccess.Write, FileShare.None));
			// Prepare index arrays
			int cnt = il.InputColumnCollection.Count;
			m_idxInput = new int[cnt];
			m_idxVariable = new int[cnt];
			m_types = new DataType[cnt];

			// Prepare column name index array
			for (int i = 0; i < cnt; i++)
			{
				// Fetch the column
				IDTSInputColumn90 column = il.InputColumnCollection[i];
				// Translates the column's lineage ID into its index in this input's buffer, which
				// is what PipelineBuffer indexing needs.
				m_idxInput[i] = BufferManager.FindColumnByLineageID(il.Buffer, column.LineageID);
				// Convert to index in variables collection
				int nIdx = m_dataSet.Variables.FindIndex
				(
					item => { return item.Name.Equals(column.Name, StringComparison.InvariantCultureIgnoreCase); }
				);
				// If column not found, then error
				if (nIdx == -1)
				{
					// A result of -1 means no declared variable has this column's name, and the
					// run stops before any row is written.
					throw new Exception(string.Format(Res.Common.ColumnNotFound_1P, column.Name));
				}
				else
				{
					// Remember column index
					m_idxVariable[i] = nIdx;
					// Remember column type
					m_types[i] = column.DataType;
				}
			}
		}

		/// <summary>
		/// The null check covers a run in which AcquireConnections never created the data set.
		/// </summary>
		public override void PostExecute()
		{
			base.PostExecute();
			// EndWrite
			if (m_dataSet != null) m_dataSet.EndWrite();
			// Reset index arrays
			m_idxInput = null;
			m_idxVariable = null;
		}
		#endregion

		#region Connections
		/// <summary>
		/// Looks up the runtime connection named FILE. A missing connection and an unset connection
		/// manager each fire their own error and abort. The manager's AcquireConnection result is
		/// cast to string and used as the output path. A new SasDataSet is created on every call,
		/// with _LicenseHandler as its license callback.
		/// </summary>
		public override void AcquireConnections(Object transaction)
		{
			IDTSRuntimeConnection90 conn;
			try
			{
				conn = ComponentMetaData.RuntimeConnectionCollection[Consts.FileConnection];
			}
			catch (Exception)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, new object[] { Consts.FileConnection });
				throw new PipelineComponentHResultException(-1071611878);
			}
			IDTSConnectionManager90 connMgr = conn.ConnectionManager;
			if (connMgr == null)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, new object[] { conn.ConnectionManagerID });
				throw new PipelineComponentHResultException(-1071611877);
			}
			try
			{
				string file = (string)connMgr.AcquireConnection(null);
				m_dataSet = new SasDataSet()
				{
					LicenseHandler = _LicenseHandler,
					InputFileName = file
				};
			}
			catch (Exception ex)
			{
				bool fail;
				ErrorSupport.FireErrorWithArgs(-1073548540, out fail, new object[] { ex.Message });
				throw new PipelineComponentHResultException(-1071611876);
			}
		}

		public override void ReleaseConnections()
		{
			// Clearing the field after Dispose lets later calls such as PostExecute see that no
			// data set is open.
			if (m_dataSet != null) { m_dataSet.Dispose(); m_dataSet = null; }
		}
		#endregion

		#region Design-Time Methods
		/// <summary>
		/// Resets the component to a known shape: it clears all inputs, outputs and custom
		/// properties, then adds the FILE connection, the ComponentObject property and a single
		/// input.
		/// </summary>
		public override void ProvideComponentProperties()
		{
			//Let the Base Component do its thing
			base.ProvideComponentProperties();

			//Start by just clearing everything out
			RemoveAllInputsOutputsAndCustomProperties();

			//Setting this to true enables the SSIS Designer to warn users 
			//when the Component's metadata gets out of synch with the actual external data source.	
			ComponentMetaData.ValidateExternalMetadata = true;

			//Setting this allows the component to redirect rows
			ComponentMetaData.UsesDispositions = true;

			//Set basic contact information
			ComponentMetaData.Description = Res.SasDataDestination.Description;
			ComponentMetaData.ContactInfo =
				string.Concat(ComponentMetaData.Description, "; WELRERIO LLC; SSIS+; © 2006-2018 WELRERIO LLC; All Rights Reserved; http://www.welrerio.com/;", 0);

			// Add the connection
			IDTSRuntimeConnection90 conn; conn = ComponentMetaData.RuntimeConnectionCollection.New();
			conn.Name = Consts.FileConnection;
			conn.Description = Res.Connections.FileConnectionDescription;

			//Add the component object as a custom property
			IDTSCustomProperty90 objProp = null;
			objProp = ComponentMetaData.CustomPropertyCollection.New();
			objProp.Name = Consts.ComponentObject;
			objProp.Value = this;
			// NOTBROWSABLE hides the property from the designer's property grid.
			objProp.TypeConverter = "NOTBROWSABLE";
			objProp.Description = Res.SasDataDestination.Description;

			//Just add an input now, everything else can be done later
			IDTSInput90 input = ComponentMetaData.InputCollection.New();
			input.Name = Res.SasDataDestination.InputName;
			// Marks the input as having side effects, so the engine keeps this component even
			// though it has no outputs.
			input.HasSideEffects = true;
		}

		/// <summary>
		/// Needs an attached input. It drops every input column, then re-adds every upstream
		/// virtual column as read-only through the SetUsageType override, so each column gets fresh
		/// empty Format and Informat values. Values set earlier are lost.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			IDTSInput90 il = ComponentMetaData.InputCollection[0];

			if (il.IsAttached == false)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071607611, out cancel, new object[] { il.IdentificationString });
				throw new PipelineComponentHResultException(-1071607611);
			}

			//Get rid of previous columns information as we start over
			il.InputColumnCollection.RemoveAll();

			//Get all the input columns of the attached input
			IDTSVirtualInput90 vInput = il.GetVirtualInput();
			foreach (IDTSVirtualInputColumn90 vColumn in vInput.VirtualInputColumnCollection)
			{
				//Add each virtual input column explicitly to the component's input
				SetUsageType(il.ID, vInput, vColumn.LineageID, DTSUsageType.UT_READONLY);
			}
		}

		/// <summary>
		/// Sets the named custom property of one input column directly and returns it, without
		/// checking the value.
		/// </summary>
		public override IDTSCustomProperty90 SetInputColumnProperty(int inputID, int inputColumnID, string propertyName, object propertyValue)
		{
			// Select input, column and properties
			IDTSInput90 input = ComponentMetaData.InputCollection.GetObjectByID(inputID);
			IDTSInputColumn90 column = input.InputColumnCollection.GetObjectByID(inputColumnID);
			IDTSCustomProperty90 pr = column.CustomPropertyCollection[propertyName]; pr.Value = propertyValue;
			return pr;
		}

		#region Not supported members

		/// <summary>
		/// The single input and zero outputs are fixed, so each of these overrides fires an error
		/// and throws.
		/// </summary>
		public override IDTSInput90 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool fail;
			ErrorSupport.FireError(-1071611890, out fail);
			throw new PipelineComponentHResultException(-1071611890);
		}

		public override void DeleteInput(int inputID)
		{
			bool fail;
			ErrorSupport.FireError(-1071611888, out fail);
			throw new PipelineComponentHResultException(-1071611888);
		}

		public override IDTSOutput90 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool fail;
			ErrorSupport.FireError(-1071611889, out fail);
			throw new PipelineComponentHResultException(-1071611889);
		}

		public override void DeleteOutput(int outputID)
		{
			bool fail;
			ErrorSupport.FireError(-1071611887, out fail);
			throw new PipelineComponentHResultException(-1071611887);
		}

		public override IDTSOutputColumn90 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
		{
			bool fail;
			ErrorSupport.FireError(-1071611879, out fail);
			throw new PipelineComponentHResultException(-1071611879);
		}

		public override void DeleteOutputColumn(int outputID, int outputColumnID)
		{
			bool fail;
			ErrorSupport.FireError(-1071611880, out fail);
			throw new PipelineComponentHResultException(-1071611880);
		}

		/// <summary>
		/// Throws a COMException carrying the same code as the error it fires, because this
		/// component has no output columns.
		/// </summary>
		public override void SetOutputColumnDataTypeProperties(int iOutputID, int iOutputColumnID, DataType eDataType, int iLength, int iPrecision, int iScale, int iCodePage)
		{
			bool cancel;
			ErrorSupport.FireErrorWithArgs(-1071611011, out cancel, new object[] { ComponentMetaData.IdentificationString });
			COMException ex = new System.Runtime.InteropServices.COMException(string.Empty, -1071611011);
			throw ex;
		}

		/// <summary>
		/// Lets the base class create or update the input column. For any usage other than ignored,
		/// it then adds the Format and Informat properties that PreExecute later reads.
		/// </summary>
		public override IDTSInputColumn90 SetUsageType(int inputID, IDTSVirtualInput90 virtualInput, int lineageID, DTSUsageType usageType)
		{
			IDTSInputColumn90 column = base.SetUsageType(inputID, virtualInput, lineageID, usageType);
			if (usageType != DTSUsageType.UT_IGNORED)
			{
				IDTSCustomProperty90 prop = null;
				// Create properties
				prop = column.CustomPropertyCollection.New();
				prop.Name = Consts.FormatProperty;
				prop.Description = Res.SasDataDestination.FormatDescription;
				prop.Value = string.Empty;
				prop = column.CustomPropertyCollection.New();
				prop.Name = Consts.InformatProperty;
				prop.Description = Res.SasDataDestination.InformatDescription;
				prop.Value = string.Empty;
			}
			return column;
		}
		#endregion
		#endregion

		#region Private properties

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

		#region Private methods

		/// <summary>
		/// Maps the SSIS type to a SAS variable. Every integer, real, currency, decimal, boolean,
		/// date and time type becomes an 8-byte number. String and text types become character
		/// variables of the column length, and GUID becomes a 36-character variable. Any other type
		/// throws, which fails PreExecute.
		/// </summary>
		void _GetVariableTypeLength(IDTSInputColumn90 column, out SasVariableType varType, out int varLength)
		{
			// The out parameters must be assigned before the switch, because the method can leave
			// through the throw at its end.
			varType = SasVariableType.Number;
			varLength = 0;
			switch (column.DataType)
			{
				case DataType.DT_I1:
				case DataType.DT_I2:
				case DataType.DT_I4:
				case DataType.DT_I8:
				case DataType.DT_UI1:
				case DataType.DT_UI2: 
				case DataType.DT_UI4: 
				case DataType.DT_UI8:
				case DataType.DT_R4:
				case DataType.DT_R8:
				case DataType.DT_CY:
				case DataType.DT_DECIMAL:
				case DataType.DT_NUMERIC:
				case DataType.DT_BOOL:
					varType = SasVariableType.Number;
					varLength = 8; // Double is size 8 in bytes
					return;

				case DataType.DT_DBTIME:
				case DataType.DT_DATE:
				case DataType.DT_DBDATE:
				case DataType.DT_DBTIMESTAMP:
				case DataType.DT_FILETIME:
					varType = SasVariableType.Number;
					varLength = 8; // Double is size 8 in bytes
					return;

				case DataType.DT_TEXT:
				case DataType.DT_NTEXT:
				case DataType.DT_WSTR:
				case DataType.DT_STR:
					varType = SasVariableType.Character;
					// For example, a DT_WSTR column of length 50 gives a 50-character variable,
					// while a length of 0 gives 32767.
					varLength = column.Length;
					if (varLength == 0)
					{
						varLength = Consts.MaxTextLength;
					}
					return;

				case DataType.DT_GUID:
					varType = SasVariableType.Character;
					// 36 matches the default Guid.ToString() form: 32 hex digits and 4 hyphens.
					varLength = 36; // Guid is size 36 in chracters
					return;
			}
			throw new Exception(string.Format(Res.Common.UnhandledType_1P, column.DataType));
		}

		/// <summary>
		/// Get column value.
		/// </summary>
		object _GetBufferValue(PipelineBuffer buffer, int colIndex)
		{
			int idx = m_idxInput[colIndex];
			object value = buffer[idx];
			// DBNull is turned into null first, so that each case below only tests for null.
			if (value != null && value.Equals(DBNull.Value))
			{
				value = null;
			}
			switch (m_types[colIndex])
			{
				case DataType.DT_I1:
				case DataType.DT_I2:
				case DataType.DT_I4:
				case DataType.DT_I8:
				case DataType.DT_UI1:
				case DataType.DT_UI2:
				case DataType.DT_UI4:
				case DataType.DT_UI8:
				case DataType.DT_R4:
				case DataType.DT_R8:
				case DataType.DT_CY:
				case DataType.DT_DECIMAL:
				case DataType.DT_NUMERIC:
				case DataType.DT_BOOL:
					value = value == null ? double.NaN : Convert.ToDouble(value);
					return value;

				case DataType.DT_DBDATE:
					// DT_DBDATE passes true to the conversion, while the timestamp types below
					// pass false.
					value = value == null ? double.NaN : Utilities.ConvertNetToSasDateTime(
						(DateTime)value, true);
					return value;

				case DataType.DT_FILETIME:
				case DataType.DT_DBTIMESTAMP:
				case DataType.DT_DATE:
					value = value == null ? double.NaN : Utilities.ConvertNetToSasDateTime(
						(DateTime)value, false);
					return value;

				case DataType.DT_DBTIME:
					// A time of 01:30:00 gives a TimeSpan whose TotalSeconds is 5400.
					value = value == null ? double.NaN : ((TimeSpan)value).TotalSeconds;
					return value;

				case DataType.DT_GUID:
					// Null strings and GUIDs become an empty string rather than null.
					value = value == null ? string.Empty : buffer.GetGuid(idx).ToString();
					return value;

				case DataType.DT_TEXT:
				case DataType.DT_NTEXT:
					value = value == null ? string.Empty : _GetBlobString(buffer, idx, colIndex);
					return value;

				case DataType.DT_WSTR:
				case DataType.DT_STR:
					value = value == null ? string.Empty : buffer.GetString(idx);
					return value;
			}
			throw new Exception(string.Format(Res.Common.UnhandledType_1P, m_types[colIndex]));
		}

		/// <summary>
		/// Reads a long text column as a string.
		/// </summary>
		private string _GetBlobString(PipelineBuffer buffer, int idx, int colIndex)
		{
			// Reads the whole blob from offset 0 for its full length, which is cast to int.
			byte[] data = buffer.GetBlobData(idx, 0, (int)buffer.GetBlobLength(idx));
			// DT_NTEXT is decoded as UTF-16 little-endian, where "AB" takes 4 bytes. DT_TEXT uses
			// the code page of the input column at colIndex, which matches m_types because both
			// follow the input column order.
			Encoding enc = m_types[colIndex] == DataType.DT_NTEXT
				? Encoding.Unicode
				: Encoding.GetEncoding(ComponentMetaData.InputCollection[0].InputColumnCollection[colIndex].CodePage);
			return enc.GetString(data);
		}

		void _LicenseHandler(Exception e, string message)
		{
			// Passes the exception message and any non-empty message on only as warnings, so
			// license notices do not stop the run.
			if (e != null) m_helper.FireWarning(e.Message);
			if (!string.IsNullOrEmpty(message)) m_helper.FireWarning(message);
		}
		#endregion
	}
}
