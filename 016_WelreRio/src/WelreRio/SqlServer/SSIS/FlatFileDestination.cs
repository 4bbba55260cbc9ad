namespace WelreRio.SqlServer.SSIS
{
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Collections.Generic;
	using Microsoft.SqlServer.Dts.Pipeline;
	using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
	using Microsoft.SqlServer.Dts.Runtime;
	using Microsoft.SqlServer.Dts.Runtime.Wrapper;
	using System.Runtime.InteropServices;
	using WelreRio.SqlServer.SSIS.Attributes;

	[DataFlowDynamic]
	[DtsPipelineComponent(
		ComponentType = ComponentType.DestinationAdapter,
		IconResource = "FlatFile.Destination.Icon.ico",
		UITypeName = "WelreRio.SqlServer.SSIS.FlatFileDestinationUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
		LocalizationType = typeof(FlatFileDestination))]
	[ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class FlatFileDestination : PipelineComponentEx
	{
		// HRESULT values used when reporting errors
		private const int ErrorOccurredCode = -1073548540;
		private const int InitializationFailedCode = -1073741774;
		private const int NoInputColumnsCode = -1071636453;
		private const int MissingRuntimeConnectionCode = -1071611878;
		private const int MissingConnectionManagerCode = -1071611877;
		private const int ComponentFailedCode = -1071607559;
		private const int CannotAddInputCode = -1071611890;
		private const int CannotAddOutputCode = -1071611889;
		private const int CannotDeleteInputCode = -1071611888;
		private const int CannotDeleteOutputCode = -1071611887;

		/// <summary>
		/// Access to Flat File Destination component common tasks.
		/// </summary>
		private readonly ComponentHelper ch;

		/// <summary>
		/// Flat File Connection manager
		/// </summary>
		private ConnectionManager cm;

		/// <summary>
		/// List of column mappings between the input and flat file.
		/// </summary>
		private List<ColumnMapping> cms;

		/// <summary>
		/// Utility class for some flat file operations.
		/// </summary>
		private FlatFileFastUtils ffu;

		/// <summary>
		/// Current stream of the output file or variable.
		/// </summary>
		private Stream os;

		/// <summary>
		/// Data writer for this output file.
		/// </summary>
		private FlatFileWriter ffw;

		/// <summary>
		/// Number of output files created so far.
		/// </summary>
		private int splittings;

		/// <summary>
		/// Number of rows in current split of output file.
		/// </summary>
		private int rowsInSplit;

		/// <summary>
		/// Threshold value based on splitting mode (rows or megabytes).
		/// </summary>
		private long splittingThreshold;

		/// <summary>
		/// Index of the column mapping whose value triggers output splitting.
		/// </summary>
		private int contextColumnBufferIndex;

		/// <summary>
		/// Current value of the data in the split column
		/// </summary>
		private FlatFileColumnData currentSplitColumnData;

		/// <summary>
		/// Stored value of the row data in the split column
		/// </summary>
		private FlatFileColumnData savedSplitColumnData;

		// cached pointers for copying
		private unsafe IntPtr* bufferOwner;
		private unsafe DTP_BUFFCOL* bufferColumns;

		public FlatFileDestination()
		{
			ch = new ComponentHelper(this);
		}

		public override void Initialize()
		{
			base.Initialize();

			// A component that has no custom properties yet, before ProvideComponentProperties has
			// run, has nothing to set up.
			if (ComponentMetaData.CustomPropertyCollection.Count == 0)
				return;

			try
			{
				ch.SetComponentObjectReference();

				// set drop down specific values
				ch.GetProperty(Consts.DestinationTypeProperty).TypeConverter = typeof(DestinationTypes).AssemblyQualifiedName;
				ch.GetProperty(Consts.DestinationVariableProperty).TypeConverter = Utils.GetVariableEditor();
				ch.GetProperty(Consts.WriteModeProperty).TypeConverter = typeof(WriteModes).AssemblyQualifiedName;
				ch.GetProperty(Consts.OutputSplitTriggerProperty).TypeConverter = typeof(OutputSplitTriggerMode).AssemblyQualifiedName;
			}
			catch (ApplicationException ex)
			{
				bool fail;

				// explicitly handled message
				ErrorSupport.FireErrorWithArgs(ErrorOccurredCode, out fail, new object[] { ex.Message });

				// fail execution
				throw new PipelineComponentHResultException(InitializationFailedCode);
			}
			catch (Exception)
			{
				// ignore other errors
			}
		}

		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			// default everything back to the original state
			RemoveAllInputsOutputsAndCustomProperties();

			// indicate that metadata must be validated against external resource
			ComponentMetaData.ValidateExternalMetadata = true;

			// set the description and contact information of the component.
			ch.SetDescriptionAndContactInfo(Res.FlatFileDestination.Description);

			// RuntimeConnection collection.
			ch.SetRuntimeConnection(Consts.FileConnection, Res.Connections.FileConnectionDescription);

			ch.SetComponentObjectReference();

			ComponentMetaData.CustomPropertyCollection.New(
				Consts.DestinationTypeProperty,
				Res.FlatFileDestination.DestinationTypeDescription,
				DestinationTypes.File
			).TypeConverter = typeof(DestinationTypes).AssemblyQualifiedName;

			ComponentMetaData.CustomPropertyCollection.New(
				Consts.DestinationVariableProperty,
				Res.FlatFileDestination.DestinationVariableDescription,
				String.Empty
			).TypeConverter = Utils.GetVariableEditor();

			ComponentMetaData.CustomPropertyCollection.New(
				Consts.WriteModeProperty,
				Res.FlatFileDestination.WriteModeDescription,
				WriteModes.Overwrite
			).TypeConverter = typeof(WriteModes).AssemblyQualifiedName;

			ComponentMetaData.CustomPropertyCollection.New(
				Consts.OutputSplitTriggerProperty,
				Res.FlatFileDestination.OutputSplitTriggerDescription,
				OutputSplitTriggerMode.None
			).TypeConverter = typeof(OutputSplitTriggerMode).AssemblyQualifiedName;

			ComponentMetaData.CustomPropertyCollection.New(
				Consts.OutputSplitArgumentProperty,
				Res.FlatFileDestination.OutputSplitArgumentDescription,
				Consts.MaxRowsThreshold.ToString(CultureInfo.InvariantCulture)
			);

			IDTSInput100 input = ComponentMetaData.InputCollection.New();
			input.Name = Res.FlatFileDestination.InputName;
			input.HasSideEffects = true;
			input.ExternalMetadataColumnCollection.IsUsed = true;
			input.ErrorRowDisposition = DTSRowDisposition.RD_NotUsed;
		}

		public override IDTSCustomProperty100 SetComponentProperty(string propertyName,
			object propertyValue)
		{
			if (propertyName == Consts.DestinationVariableProperty)
			{
				// if the user sets the variable name, and the variable has object type, 
				// reset the splitting to none.
				string variable = (string)propertyValue;

				if (!String.IsNullOrWhiteSpace(variable))
				{
					TypeCode typeCode;

					ch.GetVariableAndType(variable, out typeCode);

					if (typeCode == TypeCode.Object)
					{
						// Splitting is not compatible with an Object variable, so choosing one
						// resets the split trigger.
						base.SetComponentProperty(Consts.OutputSplitTriggerProperty, OutputSplitTriggerMode.None);
					}
				}
			}
			else if (propertyName == Consts.WriteModeProperty)
			{
				// if the user sets the append mode, reset the splitting to none
				if ((WriteModes)propertyValue == WriteModes.Append)
				{
					// Splitting is not compatible with append mode, so choosing append resets the
					// split trigger.
					base.SetComponentProperty(Consts.OutputSplitTriggerProperty, OutputSplitTriggerMode.None);
				}
			}
			else if (propertyName == Consts.OutputSplitTriggerProperty)
			{
				OutputSplitTriggerMode splitMode = (OutputSplitTriggerMode)propertyValue;

				if (splitMode != OutputSplitTriggerMode.None)
				{
					// do not allow this field to be modified if output mode is append
					if (WriteMode == WriteModes.Append)
					{
						// Returning null leaves the split trigger unchanged when append mode or an
						// Object variable would make splitting invalid.
						return null;
					}

					// or if the destination type is a variable of type object
					if (DestinationType == DestinationTypes.Variable && !String.IsNullOrWhiteSpace(DestinationVariable))
					{
						TypeCode typeCode;

						ch.GetVariableAndType(DestinationVariable, out typeCode);

						if (typeCode == TypeCode.Object)
						{
							return null;
						}
					}
				}

				// set a reasonable default for the property
				string argument = String.Empty;
				switch (splitMode)
				{
					case OutputSplitTriggerMode.MaxRows:
						argument = Consts.MaxRowsThreshold.ToString(CultureInfo.InvariantCulture);
						break;
					case OutputSplitTriggerMode.MaxSize:
						argument = Consts.MaxMegabytesThreshold.ToString(CultureInfo.InvariantCulture);
						break;
				}
				// Changing the trigger replaces the argument with that mode's default. For None
				// and ColumnValueChange the argument is cleared to an empty string.
				base.SetComponentProperty(Consts.OutputSplitArgumentProperty, argument);
			}

			return base.SetComponentProperty(propertyName, propertyValue);
		}

		public override DTSValidationStatus Validate()
		{
			ch.VerifyLicensed();

			DTSValidationStatus status = base.Validate();
			if (status == DTSValidationStatus.VS_ISCORRUPT)
				return status;

			if (ComponentMetaData.InputCollection.Count != 1)
				return DTSValidationStatus.VS_ISCORRUPT;

			Dictionary<string, IDTSConnectionManagerFlatFileColumn100> fileColumns =
				new Dictionary<string, IDTSConnectionManagerFlatFileColumn100>();
			// Validate compares against the connection manager's columns only when cm has been set
			// by AcquireConnections; otherwise the external metadata checks are skipped.
			if (cm != null)
				foreach (IDTSConnectionManagerFlatFileColumn100 fileColumn in cm.GetColumns())
				{
					fileColumns[((Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSName100)fileColumn).Name] = fileColumn;
				}

			int cmCodePage = cm != null ? cm.GetCodePage() : 0;

			IDTSInput100 input = ComponentMetaData.InputCollection[0];

			IDTSExternalMetadataColumnCollection100 eic = input.ExternalMetadataColumnCollection;

			int count = cm != null ? eic.Count : 0;

			for (int i = 0; i < count; i++)
			{
				IDTSExternalMetadataColumn100 eicColumn = eic[i];

				IDTSConnectionManagerFlatFileColumn100 filecolumn;
				// Any file column that is missing from the external metadata, or any external
				// column that is missing from the file or differs from it, requires the metadata
				// to be refreshed.
				if (fileColumns.TryGetValue(eicColumn.Name, out filecolumn))
				{
					if (FlatFileConnectionManagerUtils.AreColumnsDifferent(filecolumn, eicColumn, cmCodePage))
						return DTSValidationStatus.VS_NEEDSNEWMETADATA;
				}
				else
				{
					return DTSValidationStatus.VS_NEEDSNEWMETADATA;
				}
			}

			foreach (KeyValuePair<String, IDTSConnectionManagerFlatFileColumn100> fileColumn in fileColumns)
			{
				String fileColumnName = fileColumn.Key;
				IDTSConnectionManagerFlatFileColumn100 flatFileColumn = fileColumn.Value;

				IDTSExternalMetadataColumn100 externalColumn = eic.FindByName(fileColumnName);
				if (externalColumn == null)
				{
					return DTSValidationStatus.VS_NEEDSNEWMETADATA;
				}

				if (FlatFileConnectionManagerUtils.AreColumnsDifferent(flatFileColumn, externalColumn, cmCodePage))
				{
					return DTSValidationStatus.VS_NEEDSNEWMETADATA;
				}
			}

			bool _;

			// check that there is at least 1 column on the input
			if (input.IsAttached && input.InputColumnCollection.Count == 0)
			{
				ErrorSupport.FireErrorWithArgs(NoInputColumnsCode, out _, new object[] { input.IdentificationString });

				status = DTSValidationStatus.VS_ISBROKEN;
			}

			// check that a destination variable is specified
			if (DestinationType == DestinationTypes.Variable)
			{
				if (String.IsNullOrWhiteSpace(DestinationVariable))
				{
					ErrorSupport.FireErrorWithArgs(ErrorOccurredCode, out _, new object[] { Res.FlatFileDestination.DestinationVariableNotSelected });

					status = DTSValidationStatus.VS_ISBROKEN;
				}
				else
				{
					TypeCode typeCode;

					ch.GetVariableAndType(DestinationVariable, out typeCode);

					// check that the variable has the expected data type (can be string or object)
					if (typeCode != TypeCode.String && typeCode != TypeCode.Object)
					{
						ErrorSupport.FireErrorWithArgs(ErrorOccurredCode, out _, new object[] { String.Format(Res.FlatFileDestination.SupportedOnlyObjectOrStringVariable, typeCode) });

						status = DTSValidationStatus.VS_ISBROKEN;
					}
				}
			}

			// validate the output splitting properties
			if (OutputSplitTrigger != OutputSplitTriggerMode.None)
			{
				if (WriteMode == WriteModes.Append)
				{
					ErrorSupport.FireErrorWithArgs(ErrorOccurredCode, out _, new object[] { Res.FlatFileDestination.FileSplittingNotSupportedWithAppend });

					status = DTSValidationStatus.VS_ISBROKEN;
				}

				// check that the split criteria are met
				if (OutputSplitTrigger == OutputSplitTriggerMode.ColumnValueChange)
				{
					string columnName = OutputSplitArgument;
					if (String.IsNullOrWhiteSpace(columnName))
					{
						ErrorSupport.FireErrorWithArgs(ErrorOccurredCode, out _, new object[] { Res.FlatFileDestination.OutputSplitColumnNotSelected });

						status = DTSValidationStatus.VS_ISBROKEN;
					}
					else if (GetInputColumnByName(columnName) == null)
					{
						ErrorSupport.FireErrorWithArgs(ErrorOccurredCode, out _, new object[] { String.Format(Res.FlatFileDestination.OutputSplitColumnNotExist_1P, columnName) });

						status = DTSValidationStatus.VS_ISBROKEN;
					}
				}
				else
				{
					int splittingThreshold = 0;
					// For MaxRows and MaxSize the argument must parse as an integer of at least 1,
					// otherwise the component is broken.
					if (!Int32.TryParse(OutputSplitArgument, NumberStyles.Integer, CultureInfo.InvariantCulture, out splittingThreshold) || splittingThreshold < 1)
					{
						ErrorSupport.FireErrorWithArgs(ErrorOccurredCode, out _, new object[] { Res.FlatFileDestination.InvalidOutputSplitArgument });

						status = DTSValidationStatus.VS_ISBROKEN;
					}
				}

				// only string destination variables are supported when splitting output
				if (DestinationType == DestinationTypes.Variable && !String.IsNullOrWhiteSpace(DestinationVariable))
				{
					TypeCode typeCode;

					ch.GetVariableAndType(this.DestinationVariable, out typeCode);

					// check that the variable has the expected data type (must be string)
					if (typeCode != TypeCode.String)
					{
						ErrorSupport.FireErrorWithArgs(ErrorOccurredCode, out _, new object[] { Res.FlatFileDestination.FileSplittingSupportedWithStringVariableOnly });

						status = DTSValidationStatus.VS_ISBROKEN;
					}
				}
			}

			return status;
		}

		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			// if there is no connection manager, we cannot re-create the metadata
			if (cm == null)
				return;

			List<InputDefinition> inputDefinitions = new List<InputDefinition>();
			List<RefreshColumn> refreshColumns = new List<RefreshColumn>();

			InputDefinition inputDefinition = new InputDefinition
			{
				Name = ComponentMetaData.InputCollection[0].Name,
				HasSideEffects = true,
				ErrorRowDisposition = DTSRowDisposition.RD_NotUsed,
				Columns = refreshColumns
			};

			inputDefinitions.Add(inputDefinition);

			int cmCodePage = cm.GetCodePage();

			foreach (IDTSConnectionManagerFlatFileColumn100 column in cm.GetColumns())
			{
				var refCol = new RefreshColumn
				{
					Name = ((Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSName100)column).Name,
					DataType = column.DataType,
					Length = column.MaximumWidth,
					Precision = column.DataPrecision,
					Scale = column.DataScale,
					CodePage = ControlUtils.CodePageIgnored(column.DataType) ? 0 : cmCodePage
				};

				refreshColumns.Add(refCol);
			}

			// The external columns keep the order of the file columns.
			ch.RefreshExternalColumns(inputDefinitions, allowReordering: false);
		}

		public override void AcquireConnections(object transaction)
		{
			IDTSRuntimeConnection100 runtimeConnection;
			try
			{
				runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.FileConnection];
			}
			catch (Exception)
			{
				bool _;

				ErrorSupport.FireErrorWithArgs(MissingRuntimeConnectionCode, out _, new object[] { Consts.FileConnection });

				throw new PipelineComponentHResultException(MissingRuntimeConnectionCode);
			}

			IDTSConnectionManager100 connectionManager = runtimeConnection.ConnectionManager;
			if (connectionManager == null)
			{
				bool _;

				ErrorSupport.FireErrorWithArgs(MissingConnectionManagerCode, out _, new object[] { runtimeConnection.ConnectionManagerID });

				throw new PipelineComponentHResultException(MissingConnectionManagerCode);
			}

			try
			{
				this.cm = Utils.GetConnectionManager(connectionManager);
				this.cm.AcquireConnection(null);
			}
			catch (Exception ex)
			{
				ch.HandleAcquireConnectionError(ex);
			}
		}

		public override void ReleaseConnections()
		{
			// Dropping the reference makes ReinitializeMetaData skip its work until the connection
			// is acquired again.
			cm = null;
		}

		public override void PreExecute()
		{
			base.PreExecute();

			ffu = new FlatFileFastUtils(this.cm);

			this.CreateColumnEntries();

			this.splittings = 0;
			this.rowsInSplit = 0;

			OutputSplitTriggerMode splitmode = this.OutputSplitTrigger;

			if (splitmode == OutputSplitTriggerMode.MaxRows || splitmode == OutputSplitTriggerMode.MaxSize)
			{
				// Validate has already required a positive integer, so Parse is expected to
				// succeed here.
				this.splittingThreshold = Int32.Parse(this.OutputSplitArgument, NumberStyles.Integer, CultureInfo.InvariantCulture);

				if (splitmode == OutputSplitTriggerMode.MaxSize)
				{
					// The argument is given in megabytes and converted to bytes here, so 128
					// becomes 134,217,728. The field is a long so this product does not have to
					// fit in an int.
					splittingThreshold *= 1024 * 1024;
				}
			}

			// A column-value split opens its first file only when the first row is read, because
			// the file name depends on that row's value. When the input is empty, no file is
			// created.
			if (splitmode != OutputSplitTriggerMode.ColumnValueChange)
			{
				this.CreateFlatFileWriter(null);
			}

			// create a place to keep the value for the split column data
			currentSplitColumnData = new FlatFileColumnData(ffu);
		}

		public override unsafe void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			base.ProcessInput(inputID, buffer);

			// Raw pointers to the buffer internals are read by reflection on each call, because
			// every buffer has its own. The open writer must receive them before any row is
			// written.
			bufferOwner = (IntPtr*) System.Reflection.Pointer.Unbox(Utils.GetField(buffer, "pBufferOwner"));
			bufferColumns = (DTP_BUFFCOL*) System.Reflection.Pointer.Unbox(Utils.GetField(buffer, "pColStruct"));

			// set buffer pointers for fast copy of parent columns
			if (ffw != null)
			{
				ffw.SetPointers(bufferOwner, bufferColumns);
			}

			try
			{
				OutputSplitTriggerMode splitMode = OutputSplitTrigger;
				while (buffer.NextRow())
				{
					if (splitMode == OutputSplitTriggerMode.ColumnValueChange)
					{
						// get the split column data
						currentSplitColumnData.GetBufferValue(buffer, this.cms[this.contextColumnBufferIndex], bufferOwner, bufferColumns);
					}

					// check if we should split the output
					if (splitMode == OutputSplitTriggerMode.ColumnValueChange)
					{
						// A new file is started only when the split value differs from the
						// previous row's value. Input that is not sorted by the split column makes
						// a value come back later, and OpenFileStream then throws because that
						// file already exists.
						if (this.savedSplitColumnData == null || !AreBufferValuesEqual(this.savedSplitColumnData, currentSplitColumnData))
						{
							CloseFlatFile();
							CreateFlatFileWriter(this.MakeFileNameFromColumnData(currentSplitColumnData));

							// save the new split column value
							this.savedSplitColumnData = new FlatFileColumnData(ffu, currentSplitColumnData);
						}
					}
					else if (splitMode == OutputSplitTriggerMode.MaxRows)
					{
						// With a threshold of 5000, rows 1 to 5000 go to the first file and row
						// 5001 opens the next. rowsInSplit is reset in CreateFlatFileWriter.
						if (this.rowsInSplit >= this.splittingThreshold)
						{
							CreateFlatFileAndWriter();
						}
					}
					else if (splitMode == OutputSplitTriggerMode.MaxSize)
					{
						// The size check runs only once the current file holds a row, so every
						// file gets at least one row, even when a header alone already reaches the
						// threshold.
						if (this.rowsInSplit > 0)
						{
							// Flushing makes os.Length include rows still held in the writer's
							// buffer. Without it the size would lag behind and files would grow
							// past the threshold.
							this.ffw.Flush();

							var fileLen = this.os.Length;
							// The check happens before the row is written, so a file can end up
							// one row larger than the threshold. With 128 MB the limit is
							// 134,217,728 bytes.
							if (fileLen >= this.splittingThreshold)
							{
								this.CreateFlatFileAndWriter();
							}
						}
					}

					this.ffw.WriteRow(buffer, this.currentSplitColumnData, this.contextColumnBufferIndex);

					this.rowsInSplit++;
				}

				// signal that we have processed some rows
				this.IncrementRowsWritten(buffer.RowCount);
			}
			catch (Exception ex)
			{
				bool pbCancel;
				ErrorSupport.FireErrorWithArgs(ErrorOccurredCode, out pbCancel, new object[] { Utils.GetExceptionMessage(ex) });
				ErrorSupport.FireErrorWithArgs(ComponentFailedCode, out pbCancel, new object[] { ComponentMetaData.IdentificationString });
				throw new PipelineComponentHResultException(ComponentFailedCode);
			}
		}

		public override void PostExecute()
		{
			try
			{
				if (ffw != null)
				{
					ffw.Flush();
				}
			}
			finally
			{
				if (this.ffw != null)
				{
					this.ffw.Dispose();
				}
				this.ffw = null;
				this.os = null;
			}

			base.PostExecute();
		}

		public override void OnInputPathAttached(int inputID)
		{
			base.OnInputPathAttached(inputID);

			// all columns must be use
			IDTSVirtualInput100 vInput = ComponentMetaData.InputCollection.GetObjectByID(inputID).GetVirtualInput();
			foreach (IDTSVirtualInputColumn100 vColumn in vInput.VirtualInputColumnCollection)
			{
				// Every upstream column is marked read-only, so all of them are available to write
				// out.
				vInput.SetUsageType(vColumn.LineageID, DTSUsageType.UT_READONLY);
			}
		}

		public override void OnInputPathDetached(int inputID)
		{
			// unused columns are ignored
			IDTSVirtualInput100 vInput = ComponentMetaData.InputCollection.GetObjectByID(inputID).GetVirtualInput();
			foreach (IDTSVirtualInputColumn100 vColumn in vInput.VirtualInputColumnCollection)
			{
				vInput.SetUsageType(vColumn.LineageID, DTSUsageType.UT_IGNORED);
			}

			base.OnInputPathDetached(inputID);
		}

		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool fail;

			// The component has exactly one input and no outputs, so adding or removing inputs or
			// outputs is always rejected.
			ErrorSupport.FireError(CannotAddInputCode, out fail);

			throw new PipelineComponentHResultException(CannotAddInputCode);
		}

		public override void DeleteInput(int inputID)
		{
			bool fail;

			ErrorSupport.FireError(CannotDeleteInputCode, out fail);

			throw new PipelineComponentHResultException(CannotDeleteInputCode);
		}

		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool fail;

			ErrorSupport.FireError(CannotAddOutputCode, out fail);

			throw new PipelineComponentHResultException(CannotAddOutputCode);
		}

		public override void DeleteOutput(int outputID)
		{
			bool fail;

			ErrorSupport.FireError(CannotDeleteOutputCode, out fail);

			throw new PipelineComponentHResultException(CannotDeleteOutputCode);
		}

		/// <summary>
		/// Gets a value indicating where to write data.
		/// </summary>
		internal DestinationTypes DestinationType
		{
			get
			{
				return ch.GetPropertyValue<DestinationTypes>(Consts.DestinationTypeProperty, DestinationTypes.File);
			}
		}

		/// <summary>
		/// Gets a value indicating the name of the variable where to write data.
		/// </summary>
		internal string DestinationVariable
		{
			get
			{
				return ch.GetPropertyAsString(Consts.DestinationVariableProperty, String.Empty);
			}
		}

		internal WriteModes WriteMode
		{
			get
			{
				return ch.GetPropertyValue<WriteModes>(Consts.WriteModeProperty, WriteModes.Overwrite);
			}
		}

		/// <summary>
		/// Gets a value indicating when to split the output.
		/// </summary>
		internal OutputSplitTriggerMode OutputSplitTrigger
		{
			get
			{
				return ch.GetPropertyValue<OutputSplitTriggerMode>(Consts.OutputSplitTriggerProperty, OutputSplitTriggerMode.None);
			}
		}

		/// <summary>
		/// Gets a value indicating an argument of the output split trigger.
		/// </summary>
		internal string OutputSplitArgument
		{
			get
			{
				return ch.GetPropertyAsString(Consts.OutputSplitArgumentProperty, String.Empty);
			}
		}

		/// <summary>
		/// Description of this component to be shown on designer UI.
		/// </summary>
		[Browsable(false)]
		public static string ComponentDescription
		{
			get
			{
				return Res.FlatFileDestination.Description;
			}
		}

		/// <summary>
		/// Display name of this component to be shown on designer UI.
		/// </summary>
		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get
			{
				return Res.FlatFileDestination.DisplayName;
			}
		}

		/// <summary>
		/// Builds the mappings between the flat file columns and the input buffer columns.
		/// </summary>
		private void CreateColumnEntries()
		{
			contextColumnBufferIndex = -1;

			IDTSInput100 input = ComponentMetaData.InputCollection[0];
			cms = new List<ColumnMapping>();

			Dictionary<int, IDTSInputColumn100> inputColumns = new Dictionary<int, IDTSInputColumn100>();
			IDTSInputColumnCollection100 inputColumnCollection = input.InputColumnCollection;

			int count = inputColumnCollection.Count;
			for (int i = 0; i < count; i++)
			{
				IDTSInputColumn100 inputColumn = inputColumnCollection[i];
				// Input columns that are not mapped to an external column are left out.
				if (inputColumn.ExternalMetadataColumnID > 0)
				{
					inputColumns[inputColumn.ExternalMetadataColumnID] = inputColumn;
				}
			}

			string splitColumnName = OutputSplitArgument;
			bool splitByColumn = OutputSplitTrigger == OutputSplitTriggerMode.ColumnValueChange;

			IDTSConnectionManagerFlatFileColumns100 fileColumns = ffu.FileColumns;
			IDTSExternalMetadataColumnCollection100 externalColumns = input.ExternalMetadataColumnCollection;

			for (int i = 0; i < fileColumns.Count; i++)
			{
				string name = ((Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSName100)fileColumns[i]).Name;

				// The split column is matched against the file columns ignoring case, as
				// GetInputColumnByName in Validate does.
				if (splitByColumn && String.Equals(name, splitColumnName, StringComparison.OrdinalIgnoreCase))
				{
					contextColumnBufferIndex = i;
				}

				IDTSExternalMetadataColumn100 externalColumn = externalColumns.FindByName(name);
				if (externalColumn == null)
				{
					// A null entry is added for each file column that has no mapped input column,
					// so cms keeps the same indexes as the file columns.
					cms.Add(null);
					continue;
				}

				IDTSInputColumn100 inputColumn;
				if (inputColumns.TryGetValue(externalColumn.ID, out inputColumn))
				{
					cms.Add(new ColumnMapping
					{
						ExternalColumnIndex = externalColumns.FindObjectIndexByID(externalColumn.ID),
						BufferColumnIndex = BufferManager.FindColumnByLineageID(input.Buffer, inputColumn.LineageID),
						DataType = inputColumn.DataType,
						Length = inputColumn.Length,
						Precision = inputColumn.Precision,
						Scale = inputColumn.Scale
					});
				}
				else
				{
					cms.Add(null);
				}
			}
		}

		/// <summary>
		/// Finds an input column by name, ignoring case.
		/// </summary>
		private IDTSInputColumn100 GetInputColumnByName(string name)
		{
			foreach (IDTSInputColumn100 column in ComponentMetaData.InputCollection[0].InputColumnCollection)
			{
				if (String.Equals(column.Name, name, StringComparison.OrdinalIgnoreCase))
				{
					return column;
				}
			}

			return null;
		}

		/// <summary>
		/// Opens a new output and creates the writer for the connection's format.
		/// </summary>
		private unsafe void CreateFlatFileWriter(string fileSuffix)
		{
			os = OpenOutputStream(fileSuffix);

			if (ffu.Format == ControlsSR.FormatDelimited)
			{
				ffw = new FlatFileDelimitedWriter(ffu, os, cms);
			}
			else if (ffu.Format == ControlsSR.FormatFixedWidth)
			{
				ffw = new FlatFileFixedWriter(ffu, os, cms);
			}
			else if (ffu.Format == ControlsSR.FormatRaggedRight)
			{
				ffw = new FlatFileRaggedWriter(ffu, os, cms);
			}

			splittings++;
			rowsInSplit = 0;

			// A writer created in the middle of a buffer, during a split, gets the pointers of the
			// current buffer here.
			ffw.SetPointers(bufferOwner, bufferColumns);

			if (ShouldWriteHeader())
			{
				ffw.WriteHeader();
			}
		}

		private void CreateFlatFileAndWriter()
		{
			CloseFlatFile();
			CreateFlatFileWriter(null);
		}

		private void CloseFlatFile()
		{
			if (ffw == null)
				return;

			try
			{
				ffw.Flush();
			}
			finally
			{
				ffw.Dispose();
				ffw = null;
				os = null;
			}
		}

		/// <summary>
		/// Opens the stream where the output data is written.
		/// </summary>
		private Stream OpenOutputStream(string fileSuffix)
		{
			if (DestinationType == DestinationTypes.Variable)
			{
				TypeCode typeCode;
				object value = ch.GetVariableAndType(DestinationVariable, out typeCode);

				switch (typeCode)
				{
					// An Object variable receives the stream itself. A String variable holds the
					// path of the file to write.
					case TypeCode.Object:
						return OpenVariableStream();
					case TypeCode.String:
						return OpenFileStream(Convert.ToString(value), fileSuffix);
				}
			}

			return OpenFileStream(cm.ConnectionString, fileSuffix);
		}

		/// <summary>
		/// Creates a stream and stores it in the destination object variable.
		/// </summary>
		private Stream OpenVariableStream()
		{
			IDTSVariables100 variables = null;
			// The variable stays locked only while the stream is created and assigned to it. The
			// stream object itself becomes the variable's value.
			ch.GetVariableDispenser().LockOneForWrite(DestinationVariable, ref variables);

			try
			{
				IDTSVariable100 variable = variables[DestinationVariable];

				// CanFlush is set to false for the pipe stream stored in the variable, which is
				// how it is configured before it is exposed.
				PipeStreamEx stream = new PipeStreamEx { CanFlush = false };
				Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSName100 variableName = variable as Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSName100;
				stream.Name = variableName != null ? variableName.Description : null;

				variable.Value = stream;

				return stream;
			}
			finally
			{
				variables.Unlock();
			}
		}

		/// <summary>
		/// Opens the output file, creating its folder when needed.
		/// </summary>
		private Stream OpenFileStream(string path, string fileSuffix)
		{
			if (String.IsNullOrWhiteSpace(path))
			{
				throw new Exception(Res.FlatFileDestination.FlatFileNotSpecified);
			}

			string directory = Path.GetDirectoryName(path);
			if (!String.IsNullOrEmpty(directory) && !Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}

			string fileName = path;
			if (fileSuffix != null)
			{
				// A column-value split puts the sanitized column value before the extension, so
				// out.csv with value "A" becomes outA.csv. An existing file with that name is an
				// error rather than being overwritten, because each value is meant to map to
				// exactly one file.
				fileName = Path.Combine(directory ?? String.Empty, Path.GetFileNameWithoutExtension(path) + fileSuffix + Path.GetExtension(path));

				if (File.Exists(fileName))
				{
					throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture, Res.FlatFileDestination.OutputSplitFileAlreadyExists, fileName));
				}
			}
			else if (splittings > 0)
			{
				// Files after the first one in a row- or size-based split get "_N" before the
				// extension, where N counts files already opened, so out.csv becomes out_1.csv,
				// then out_2.csv. The first file keeps the plain path because splittings is still
				// zero when it is opened.
				fileName = Path.Combine(directory ?? String.Empty, String.Format("{0}_{1}{2}", Path.GetFileNameWithoutExtension(path), splittings, Path.GetExtension(path)));
			}

			FileMode mode = WriteMode == WriteModes.Append ? FileMode.Append : FileMode.Create;

			// FileShare.None keeps other processes from opening the file while it is being
			// written. Append mode adds to an existing file, and Create truncates one.
			return new FileStream(fileName, mode, FileAccess.Write, FileShare.None);
		}

		private static bool AreBufferValuesEqual(FlatFileColumnData first, FlatFileColumnData second)
		{
			// The mode of the first value decides how the two are compared. Byte values are
			// compared by length and then byte by byte, and ByteCopy values are compared only over
			// the valid ByteCopyLength bytes.
			if (first.Mode == FlatFileColumnMode.Empty)
			{
				return second.Mode == FlatFileColumnMode.Empty;
			}

			if (first.Mode == FlatFileColumnMode.String)
			{
				return first.StringValue == second.StringValue;
			}

			if (first.Mode == FlatFileColumnMode.Byte)
			{
				byte[] firstBytes = first.ByteValue;
				byte[] secondBytes = second.ByteValue;

				if (firstBytes.Length != secondBytes.Length)
				{
					return false;
				}

				for (int i = 0; i < firstBytes.Length; i++)
				{
					if (firstBytes[i] != secondBytes[i])
					{
						return false;
					}
				}
			}
			else if (first.Mode == FlatFileColumnMode.ByteCopy)
			{
				if (first.ByteCopyLength != second.ByteCopyLength)
				{
					return false;
				}

				byte[] firstBytes = first.ByteCopyValue;
				byte[] secondBytes = second.ByteCopyValue;

				for (int i = 0; i < first.ByteCopyLength; i++)
				{
					if (firstBytes[i] != secondBytes[i])
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Makes a file name part from the split column value.
		/// </summary>
		private string MakeFileNameFromColumnData(FlatFileColumnData data)
		{
			string name;
			if (data.Mode == FlatFileColumnMode.Empty)
			{
				// A NULL value is named "NULL", and an empty or fully trimmed value becomes
				// "EMPTY", so every row still gets a file name.
				name = "NULL";
			}
			else
			{
				name = ffu.GetStringValue(data);
			}

			if (String.IsNullOrEmpty(name))
			{
				name = "EMPTY";
			}

			char[] invalidChars = Path.GetInvalidFileNameChars();
			char[] chars = new char[name.Length];

			for (int i = 0; i < name.Length; i++)
			{
				char c = name[i];
				// Control characters and characters that are invalid in file names become '_'.
				// Trailing spaces and dots are trimmed afterwards, since Windows does not accept
				// them at the end of a name.
				chars[i] = c < ' ' || Array.IndexOf(invalidChars, c) >= 0 ? '_' : c;
			}

			name = new string(chars).TrimEnd(' ', '.');

			if (!String.IsNullOrEmpty(name))
			{
				return name;
			}

			return "EMPTY";
		}

		private bool ShouldWriteHeader()
		{
			if (!cm.GetColumnNamesInFirstDataRow())
			{
				return false;
			}

			// In overwrite mode, or on a stream that cannot seek, the header is always written. In
			// append mode it is written only when the existing file is still empty, so appending
			// does not repeat it.
			if (WriteMode == WriteModes.Overwrite || !os.CanSeek)
			{
				return true;
			}

			return os.Length == 0;
		}

		internal static class Consts
		{
			// custom property names
			public const string DestinationTypeProperty = "DestinationType";
			public const string DestinationVariableProperty = "DestinationVariable";
			public const string WriteModeProperty = "WriteMode";
			public const string OutputSplitTriggerProperty = "OutputSplitTrigger";
			public const string OutputSplitArgumentProperty = "OutputSplitArgument";

			// target connection manager types
			public const string FileConnection = "FLATFILE";

			public const string FileConnectionName = "Flat File Connection Manager";

			public const string RowDelimiterColumnName = "Row delimiter column";

			/// <summary>
			/// The maximum number of rows in a target output file when splitting of output is enabled
			/// and the trigger is rows threshold.
			/// </summary>
			public const int MaxRowsThreshold = 5000;

			/// <summary>
			/// The maximum size in megabytes of a output file when splitting of output is enabled
			/// and the trigger is size threshold.
			/// </summary>
			public const int MaxMegabytesThreshold = 128;
		}

		/// <summary>
		/// The different types of destination target.
		/// </summary>
		public enum DestinationTypes : int
		{
			File = 0,
			Variable = 1,
		}

		public enum OutputSplitTriggerMode : int
		{
			[Description("No splitting")]
			None = 0,
			[Description("Fixed Row Count")]
			MaxRows = 1,
			[Description("Output File Size")]
			MaxSize = 2,
			[Description("Column Value Change")]
			ColumnValueChange = 3
		};

		public enum WriteModes : int
		{
			Overwrite = 0,
			Append = 1
		};
	}
}
