extern alias sas;
using System;
using System.Globalization;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.ComponentModel;
using System.Runtime.InteropServices;
using sas::WelreRio.Sas;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
	#region Source Component
	//
	// SSIS common rules:
	// ------------------
	//
	// Consumers
	// When an output column is removed, all of its downstream references must be removed, including both input columns and output columns.
	//
	// ExtMetaCol
	// When an ExtMetaCol is removed, any IOCol bound with that ExtMetaCol must be removed too.
	//
	// IOCol
	// Once an IOCol is bound with an ExtMetaCol, the lineage ID of that IOCol is mirrored to the ExtMetaCol. If the ExternalMetadataColumnID of an IOCol is 0, then its lineage ID must also be 0.
	//

	[DtsPipelineComponent(ComponentType = ComponentType.SourceAdapter, IconResource = "Sas.DataSource.Icon.ico", LocalizationType = typeof (SasDataSource))]
	[DataFlowDynamic]
	[ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SasDataSource : PipelineComponentEx
	{
		#region Inner Types

		internal static class Consts
		{
			public const string FileConnection = "FILE";
		}

		private sealed class ColumnInfo
		{
			public int VarIndex = -1;
			public IDTSOutputColumn100 OutColumn;
		}

		#endregion

		#region Error Codes

		private const int ERROR_WITH_MESSAGE = -1073548540;
		private const int INITIALIZE_FAILED = -1073741774;
		private const int INVALID_CONNECTION_FOR_AQUIRE_CONNECTION = -1071611878;
		private const int CONNECTION_MANAGER_NOT_FOUND_ON_AQUIRE_CONNECTION = -1071611877;
		private const int VALIDATE_OUTPUT_NOT_FOUND = -1071636456;
		private const int USES_DISPOSITIONS_FALSE_WHEN_EXPECTED = -1073450961;
		private const int CANNOT_INSERT_INPUT = -1071611890;
		private const int CANNOT_DELETE_INPUT = -1071611888;
		private const int CANNOT_INSERT_OUTPUT = -1071611889;
		private const int CANNOT_DELETE_OUTPUT = -1071611887;
		private const int CANNOT_INSERT_OUTPUT_COLUMN = -1071611879;
		private const int COULD_NOT_CONVERT_TO_TYPE_EXACTLY = -1071628257;

		#endregion

		#region Private Member Variables

		private ComponentHelper ch;

		#endregion

		#region Component Methods

		//
		// Class constructor
		//
		public SasDataSource()
		{
			ch = new ComponentHelper(this);
		}

		//
		// Component initialization.
		//
		public override void Initialize()
		{
			base.Initialize();

			try
			{
				ch.SetComponentObjectReference();
			}
			catch (ApplicationException ex)
			{
				// A failure to set the object reference stops initialization; any other exception
				// is swallowed and initialization continues.
				bool cancel;
				ErrorSupport.FireErrorWithArgs(ERROR_WITH_MESSAGE, out cancel, ex.Message);
				throw new PipelineComponentHResultException(INITIALIZE_FAILED);
			}
			catch (Exception)
			{
			}
		}

		///<summary>Called at runtime for each buffer.</summary>
		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
		{
			base.PrimeOutput(outputs, outputIDs, buffers);

			try
			{
				// Column-to-variable mapping is resolved once per run rather than once per row.
				ColumnInfo[] outputInfo = getOutputDefinitions();

				// Get the error output info.
				IDTSOutput100 errorOutput = null;
				PipelineBuffer errorBuffer = null;

				int errorOutputID = 0, errorOutputIndex = 0;
				base.GetErrorOutputInfo(ref errorOutputID, ref errorOutputIndex);

				// With a single buffer the error output is not part of this run, and errorBuffer
				// stays null.
				if (outputs > 1)
				{
					errorOutput = base.ComponentMetaData.OutputCollection.GetObjectByID(errorOutputID);
					// An unattached error output has no consumer, so rows cannot be redirected and
					// errors are only reported.
					errorBuffer = errorOutput.IsAttached ? buffers[errorOutputIndex] : null;
				}

				// Get the normal output info.
				int outputIndex = (outputIDs[0] == errorOutputID) ? 1 : 0;

				IDTSOutput100 output = base.ComponentMetaData.OutputCollection.GetObjectByID(outputIDs[outputIndex]);
				PipelineBuffer outputBuffer = buffers[outputIndex];

				int outputColumnsCount = output.OutputColumnCollection.Count;

				// Iterate through the reader and write all the rows to the output buffer.
				foreach (Observation observation in mySasReader)
				{
					IncrementRowsRead(1);

					// Prime the output buffer.
					outputBuffer.AddRow();

					// Go through the output columns and set their values.
					for (int outputIndex2 = 0; outputIndex2 < outputColumnsCount; outputIndex2++)
					{
						ColumnInfo o = outputInfo[outputIndex2];

						if (o.VarIndex != -1)
						{
							// A NaN numeric value comes back as null here, so missing values
							// become database NULLs rather than failed conversions.
							object val = converColumnValue(o.OutColumn, observation[o.VarIndex].Value);

							if (val == null)
							{
								outputBuffer.SetNull(outputIndex2);
							}
							else
							{
								// Populate the output column, and if it fails then write to the redirect buffer (if redirecting errors).
								int errorDisposition = -1;

								try
								{
									// The buffer setter throws when the value does not fit the
									// column type; the catch below decides whether that row is
									// ignored, failed or redirected.
									outputBuffer[outputIndex2] = val;

									// Continue to the next output column
									continue;
								}
								catch (Exception ex)
								{
									errorDisposition = ch.HandleOutputColumnError(o.OutColumn, ex);

									// A disposition of -1 means the error is ignored: the column
									// keeps whatever the buffer held and the row stays in the
									// normal output.
									if (errorDisposition == -1)
										continue;
								}

								// Redirect Row - Remove the row from the normal output, and add it 
								// to the error output.
								if (errorBuffer == null)
								{
									// With no attached error output there is nowhere to redirect,
									// so the row stays in the normal output and only an error
									// event is raised.
									bool cancel;
									string errorCol = String.Format(CultureInfo.CurrentCulture, Res.Common.FailedToProcess_2P, val, o.OutColumn.Name);
									ErrorSupport.FireErrorWithArgs(ERROR_WITH_MESSAGE, out cancel, errorCol);
								}
								else
								{
									// The row was already added to the normal buffer before any
									// column failed, so it must be removed before it is copied to
									// the error output.
									outputBuffer.RemoveRow();
									errorBuffer.AddRow();

									// This assumes the error output has the same column count and
									// order as the normal output, as ReinitializeMetaData builds
									// them.
									for (int i = 0; i < outputColumnsCount; i++)
									{
										try
										{
											IDTSOutputColumn100 col = errorOutput.OutputColumnCollection[i];
											// A VarIndex of -1 makes the indexer fail, and the
											// catch then writes NULL for that column.
											errorBuffer[i] = converColumnValue(col, observation[outputInfo[i].VarIndex].Value);
										}
										catch
										{
											//if conversion fail set null
											errorBuffer.SetNull(i);
										}
									}

									errorBuffer.SetErrorInfo(errorOutput.ID, errorDisposition, o.OutColumn.ID);
									// Only the first failing column of a row is reported; the
									// remaining columns are not processed once the row is
									// redirected.
									break;
								}
							}
						}
					}
				}

				// Both buffers must be closed, even when no rows were read, or downstream
				// components wait for more rows.
				outputBuffer.SetEndOfRowset();

				if (errorBuffer != null)
					errorBuffer.SetEndOfRowset();
			}
			catch (Exception ex)
			{
				ch.HandleFatalPrimeOutputError(ex);
			}
		}

		///<summary>Acquire connections and prepare to transfer data.</summary>
		public override void AcquireConnections(object transaction)
		{
			// Get the connection manager.
			IDTSRuntimeConnection100 connection;
			try
			{
				connection = ComponentMetaData.RuntimeConnectionCollection["RT_CONN_FILE"];
			}
			catch (Exception)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(INVALID_CONNECTION_FOR_AQUIRE_CONNECTION, out cancel, "RT_CONN_FILE");
				throw new PipelineComponentHResultException(INVALID_CONNECTION_FOR_AQUIRE_CONNECTION);
			}

			IDTSConnectionManager100 cm = connection.ConnectionManager;
			if (cm == null)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(CONNECTION_MANAGER_NOT_FOUND_ON_AQUIRE_CONNECTION, out cancel, connection.ConnectionManagerID);
				throw new PipelineComponentHResultException(CONNECTION_MANAGER_NOT_FOUND_ON_AQUIRE_CONNECTION);
			}

			try
			{
				// A file connection manager returns the file path as a string.
				string path = (string) cm.AcquireConnection(null);

				mySasReader = new SasDataSet();
				mySasReader.LicenseHandler = handleLicenceProblem;
				mySasReader.Open(path);
			}
			catch (Exception ex)
			{
				// A reader that failed to open is disposed here so ReleaseConnections does not see
				// a half-opened data set.
				if (mySasReader != null)
				{
					mySasReader.Dispose();
					mySasReader = null;
				}

				ch.HandleAcquireConnectionError(ex);
			}
		}

		///<summary>Release connections at the end of the data flow task.</summary>
		public override void ReleaseConnections()
		{
			if (mySasReader != null)
			{
				mySasReader.Dispose();
				mySasReader = null;
			}
		}

		#region Validation

		public override DTSValidationStatus Validate()
		{
			DTSValidationStatus status = base.Validate();

			// Further checks run only if the base validation did not already mark the component
			// corrupt.
			if (status != DTSValidationStatus.VS_ISCORRUPT)
			{
				// Must not have any inputs
				if (ComponentMetaData.InputCollection.Count != 0)
					return DTSValidationStatus.VS_ISCORRUPT;

				// Must have two outputs
				if (ComponentMetaData.OutputCollection.Count != 2)
				{
					bool cancel;
					ErrorSupport.FireErrorWithArgs(VALIDATE_OUTPUT_NOT_FOUND, out cancel, 2);
					return DTSValidationStatus.VS_ISCORRUPT;
				}

				// Check to see if the component uses Dispositions.
				if (!ComponentMetaData.UsesDispositions)
				{
					bool cancel;
					ErrorSupport.FireError(USES_DISPOSITIONS_FALSE_WHEN_EXPECTED, out cancel);
					return DTSValidationStatus.VS_ISCORRUPT;
				}

				// External columns can only be validated if external metadata is not disabled.
				if (!ComponentMetaData.ValidateExternalMetadata)
					return status;

				// See if we need new metadata.
				int errorOutputID, errorOutputIndex;
				errorOutputID = errorOutputIndex = 0;
				GetErrorOutputInfo(ref errorOutputID, ref errorOutputIndex);

				IDTSOutputCollection100 outputCollection = ComponentMetaData.OutputCollection;
				// Exactly two outputs exist at this point, so the normal output is the one not at
				// the error index.
				var realOutIx = (errorOutputIndex == 0) ? 1 : 0;

				// No external columns means the file has never been read into metadata yet.
				if (outputCollection[realOutIx].ExternalMetadataColumnCollection.Count == 0)
					return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			return status;
		}

		#endregion

		#region Design-time API

		///<summary>Performs the design-time initialization of the component.</summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			//// Reset the component.
			RemoveAllInputsOutputsAndCustomProperties();
			ComponentMetaData.ValidateExternalMetadata = true;

			ch.SetDescriptionAndContactInfo(Res.SasDataSource.Description);

			//// Add connection manager
			ch.SetRuntimeConnection("RT_CONN_FILE", Res.Connections.FileConnectionDescription);

			//// Add a reference
			ch.SetComponentObjectReference();

			//// Add output
			IDTSOutput100 output = ComponentMetaData.OutputCollection.New();
			output.Name = Res.SasDataSource.OutputName;
			output.ExternalMetadataColumnCollection.IsUsed = true;

			ComponentMetaData.UsesDispositions = true;

			//// Configure the output error.
			AddErrorOutput(
				Res.SasDataSource.ErrorOutput,
				0, // exclusionGroup =
				0 // synchronousInputID =
				);
		}

		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			// Refresh all the columns - there is no flexible multiple output, so just
			// create the columns - do not try to use existing - there are none.

			SasVariable[] sasVariables = new SasVariable[mySasReader.Variables.Count];
			mySasReader.Variables.CopyTo(sasVariables);

			//// -------------- Prepare column information

			var cols = new System.Collections.ArrayList();
			var errorCols = new System.Collections.ArrayList(); // Nvarchar

			foreach (var variable in sasVariables)
			{
				var variableName = variable.Name;

				// Must add it as an ouput column since this is a source.
				var col = new RefreshColumn();
				col.Name = variableName;
				GetDtsTypeFromVariable(variable, out col.DataType, out col.Length, out col.Precision, out col.Scale, out col.CodePage);
				cols.Add(col);

				// Set Error columns - just NVARCHAR for all of them
				var errorCol = new RefreshColumn();
				errorCol.Name = variableName;
				errorCol.DataType = DataType.DT_WSTR;
				// Every error column is a 250-character Unicode string, so any variable value can
				// be written there as text; longer values fail and become NULL.
				errorCol.Length = 250;
				errorCols.Add(errorCol);
			}

			//// -------------- Refresh

			int errorOutputID, errorOutputIndex;
			errorOutputID = errorOutputIndex = 0;
			GetErrorOutputInfo(ref errorOutputID, ref errorOutputIndex);

			IDTSOutput100 normalOutput;
			IDTSOutput100 errorOutput;

			if (errorOutputIndex == 0) // 0 is error, 1 is normal
			{
				normalOutput = ComponentMetaData.OutputCollection[1];
				errorOutput = ComponentMetaData.OutputCollection[0];
			}
			else
			{
				normalOutput = ComponentMetaData.OutputCollection[0];
				errorOutput = ComponentMetaData.OutputCollection[1];
			}


			var refreshData = new System.Collections.Specialized.OrderedDictionary();
			// Keys are output names, so the two outputs must have different names.
			refreshData[normalOutput.Name] = cols;
			refreshData[errorOutput.Name] = errorCols;

			// Columns are rebuilt from the variables each time rather than merged with existing
			// ones.
			ch.RefreshOutputColumns(refreshData, true, false);
		}

		/// <summary>
		/// The component has a fixed shape: no inputs, one normal and one error output, and columns
		/// that come only from the file.
		/// </summary>
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(CANNOT_INSERT_INPUT, out cancel);
			throw new PipelineComponentHResultException(CANNOT_INSERT_INPUT);
		}

		public override void DeleteInput(int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(CANNOT_DELETE_INPUT, out cancel);
			throw new PipelineComponentHResultException(CANNOT_DELETE_INPUT);
		}

		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(CANNOT_INSERT_OUTPUT, out cancel);
			throw new PipelineComponentHResultException(CANNOT_INSERT_OUTPUT);
		}

		public override void DeleteOutput(int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(CANNOT_DELETE_OUTPUT, out cancel);
			throw new PipelineComponentHResultException(CANNOT_DELETE_OUTPUT);
		}

		public override IDTSOutputColumn100 InsertOutputColumnAt(
			int outputID, int outputColumnIndex,
			string name, string description)
		{
			bool cancel;
			ErrorSupport.FireError(CANNOT_INSERT_OUTPUT_COLUMN, out cancel);
			throw new PipelineComponentHResultException(CANNOT_INSERT_OUTPUT_COLUMN);
		}

		public override string DescribeRedirectedErrorCode(int iErrorCode)
		{
			string description = null;
			// Only the exact-conversion error code has a description; any other code returns null.
			if (iErrorCode == COULD_NOT_CONVERT_TO_TYPE_EXACTLY)
			{
				description = ComponentMetaData.GetErrorDescription(iErrorCode);
			}

			return description;
		}

		public override void SetOutputColumnDataTypeProperties(
			int outputID, int outputColumnID,
			DataType dataType, int length, int precision, int scale, int codePage)
		{
			ComponentMetaData
				.OutputCollection.GetObjectByID(outputID)
				.OutputColumnCollection.GetObjectByID(outputColumnID)
				.SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}

		#endregion

		#endregion

		#region Public interface

		[System.ComponentModel.Browsable(false)]
		public static string ComponentDescription
		{
			get { return Res.SasDataSource.Description; }
		}

		[System.ComponentModel.Browsable(false)]
		public static string ComponentDisplayName
		{
			get { return Res.SasDataSource.DisplayName; }
		}

		#endregion

		#region Utils

		static internal void GetDtsTypeFromVariable(SasVariable variable, out DataType dts, out int len, out int precision, out int scale, out int codePage)
		{
			codePage = 0; // none

			precision = 0;
			scale = 0;

			len = 0;

			switch (variable.VariableType)
			{
				case SasVariableType.Numeric:
					// Numeric variables are mapped by their format name: date formats become
					// dates, time formats become times, and everything else is a float.
					switch (string.IsNullOrEmpty(variable.FormatName) ? SasFormatType.Numeric : Utilities.DetermineSasFormatType(variable.FormatName))
					{
						case SasFormatType.Date:
							dts = DataType.DT_DBDATE;
							break;

						case SasFormatType.Time:
							dts = DataType.DT_DBTIME;
							break;

						default:
							// A 4-byte numeric variable is read as single precision; every other
							// length is read as double.
							dts = variable.Length == 4 ? DataType.DT_R4 : DataType.DT_R8;
							break;
					}

					break;

				case SasVariableType.Character:
					dts = DataType.DT_WSTR; // Unicode, not handling codepage as yet
					len = variable.Length;

					// Strings longer than 4000 characters are stored as DT_NTEXT with length 0,
					// since DT_WSTR is limited to 4000 characters.
					if (len > 4000)
					{
						dts = DataType.DT_NTEXT;
						len = 0;
					}

					break;

				default:
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, variable.VariableType));
			}
		}

		#endregion // Utils


		#region Helpers
		private ColumnInfo[] getOutputDefinitions()
		{
			// Get the error output info.
			int errorOutputID = 0, errorOutputIndex = 0;
			GetErrorOutputInfo(ref errorOutputID, ref errorOutputIndex);

			int outputIndex = (errorOutputIndex == 0) ? 1 : 0;

			IDTSOutput100 output = ComponentMetaData.OutputCollection[outputIndex];
			int outputColumnsCount = output.OutputColumnCollection.Count;

			var info = new ColumnInfo[outputColumnsCount];

			for (int i = 0; i < outputColumnsCount; i++)
			{
				var outCol = output.OutputColumnCollection[i];

				int varIndex = -1;

				// An external column ID of 0 means the column is unbound, so it maps to no
				// variable and is skipped in PrimeOutput.
				if (outCol.ExternalMetadataColumnID != 0)
				{
					var extColumn = output.ExternalMetadataColumnCollection.GetObjectByID(outCol.ExternalMetadataColumnID);
					// Variables are matched by name, ignoring case; a missing variable only raises
					// a warning, and the column stays empty.
					varIndex = mySasReader.Variables.FindIndex(variable => variable.Name.Equals(extColumn.Name, StringComparison.OrdinalIgnoreCase));
					if (varIndex == -1)
						ch.FireWarning(Res.Common.ColumnNotFound_1P, extColumn.Name);
				}

				info[i] =
					new ColumnInfo
					{
						VarIndex = varIndex,
						OutColumn = outCol,
					};
			}

			return info;
		}

		private object converColumnValue(IDTSOutputColumn100 column, object value)
		{
			object val = value;

			if (val is double && double.IsNaN((double) val))
				val = null;

			if (val == null)
				return val;

			// Only the date, time, timestamp, Unicode string and float types set up by
			// GetDtsTypeFromVariable, plus close variants, are handled; other column types throw.
			switch (column.DataType)
			{
				case DataType.DT_DATE:
				case DataType.DT_DBDATE:
					// Numeric date values are cast to double, so a column bound to a string
					// variable throws here.
					val = Utilities.ConvertSasToNetDateTime((double) val, true);
					return val;

				case DataType.DT_DBTIME:
				case DataType.DT_DBTIME2:
					val = Utilities.ConvertSasToNetDateTime((double) val, false).TimeOfDay;
					return val;

				case DataType.DT_FILETIME:
				case DataType.DT_DBTIMESTAMP:
				case DataType.DT_DBTIMESTAMP2:
					val = Utilities.ConvertSasToNetDateTime((double) val, false);
					return val;

				case DataType.DT_WSTR:
					string s = val.ToString().Trim();
					// Blank or whitespace-only strings become NULL instead of empty strings.
					val = String.IsNullOrEmpty(s) ? null : s;
					return val;

				// Long character values are trimmed the same way and passed as the blob's bytes.
				case DataType.DT_TEXT:
				case DataType.DT_NTEXT:
					string t = val.ToString().Trim();
					val = String.IsNullOrEmpty(t) ? null : (object)(column.DataType == DataType.DT_NTEXT ? System.Text.Encoding.Unicode : System.Text.Encoding.GetEncoding(column.CodePage)).GetBytes(t);
					return val;

				case DataType.DT_R4:
					return Convert.ToSingle(val, CultureInfo.InvariantCulture);

				case DataType.DT_R8:
					return val;

				default:
					throw new Exception(String.Format(Res.Common.UnhandledType_1P, column.DataType));
			}
		}

		SasDataSet mySasReader;

		/// <summary>
		/// Licence problems are reported as warnings, so reading goes on.
		/// </summary>
		void handleLicenceProblem(Exception ex, string msg)
		{
			if (ex != null)
				ch.FireWarning(ex.Message);

			if (!string.IsNullOrEmpty(msg))
				ch.FireWarning(msg);
		}

		#endregion
	}
	#endregion // Source Component
}
