/*
 * Writes SSIS pipeline rows into Parquet output, either through a file connection or into a
 * package variable, and can split the output into row groups or separate files.
 * ProvideComponentProperties creates the custom properties for a new component. Initialize
 * recreates any that are missing when an existing one loads, and moves the older threshold
 * properties into OutputSplitArgument. SetComponentProperty keeps related properties consistent
 * while the designer edits them, and Validate checks the split argument and the destination
 * variable. At run time _ProcessBuffers picks a split routine by trigger mode. Each routine
 * batches DataFileRow records into _WriteRows and, for file splits, flushes and reinitializes the
 * ParquetFileWriter held in m_writer.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.IO.Compression;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.MongoDb;
using Res = WelreRio.SqlServer.SSIS.Properties.Resources;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registers the class as an SSIS destination adapter with its icon and designer UI type;
    /// ParquetDestination itself is the localization type, and it exposes ComponentDescription and
    /// ComponentDisplayName.
    /// </summary>
    [DtsPipelineComponent(
		ComponentType = ComponentType.DestinationAdapter,
		IconResource = "Parquet.Destination.Icon.ico",
		UITypeName = "WelreRio.SqlServer.SSIS.ParquetDestinationUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
		LocalizationType = typeof(ParquetDestination))]
    [System.Runtime.InteropServices.ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ParquetDestination : DataFileDestination
    {

		/// <summary>
		/// Names of the keys in the custom property collection, plus the default split thresholds.
		/// </summary>
		internal static class Consts
		{
			public const string CompressionMethodProperty = "CompressionMethod";
			public const string CompressionLevelProperty = "CompressionLevel";
			public const string UseDictionaryEncodingProperty = "UseDictionaryEncoding";
			public const string UseDeltaBinaryPackedEncodingProperty = "UseDeltaBinaryPackedEncoding";
			public const string OutputSplitMethodProperty = "OutputSplitMethod";
			public const string OutputSplitTriggerProperty = "OutputSplitTrigger";
			public const string OutputSplitArgumentProperty = "OutputSplitArgument";
			/// <summary>
			/// Older property that Initialize reads once, copies into OutputSplitArgument and then
			/// deletes.
			/// </summary>
			public const string LegacyOutputSplitThresholdProperty = "OutputSplitThreshold";

			/// <summary>
			/// Default for the MaxRows trigger, used as the argument text "5000". Initialize also
			/// falls back to it when no older threshold exists.
			/// </summary>
			public const int MaxRowsThreshold = 5000;

			/// <summary>
			/// Default for the MaxSize trigger, in megabytes. _WriteSplitByDataSize multiplies it
			/// by 1024 * 1024, so 128 becomes 134,217,728 bytes.
			/// </summary>
			public const int MaxMegabytesThreshold = 128;
		}

		/// <summary>
		/// The custom property holds these explicit numbers, so renumbering a member would change
		/// the meaning of values that are already set.
		/// </summary>
		public enum CompressionMethod
		{
			None = 0,
			Snappy = 1,
			Gzip = 2,
			LZ4 = 5,
			Zstd = 6,
			Lz4Raw = 7,
		}

		/// <summary>
		/// Decides what a split does: RowGroups keeps one writer open, while Files flushes it and
		/// starts a new one.
		/// </summary>
		public enum OutputSplitMethods
		{
			[System.ComponentModel.Description("Row Groups")]
			RowGroups,
			[System.ComponentModel.Description("Files")]
			Files,
		}

		/// <summary>
		/// Decides what ends a batch. For ColumnValueChange, OutputSplitArgument holds a column
		/// name; for the other two modes it holds a positive integer.
		/// </summary>
		public enum OutputSplitTriggerMode
		{
			[System.ComponentModel.Description("Fixed Row Count")]
			MaxRows,
			[System.ComponentModel.Description("Input Data Size")]
			MaxSize,
			[System.ComponentModel.Description("Column Value Change")]
			ColumnValueChange,
		}

		/// <summary>
		/// Reads properties and connections for this instance. The same object is given to the
		/// ParquetFileHelper built in the constructor.
		/// </summary>
		private ComponentHelper m_helper;
		
		/// <summary>
		/// Runs once, before any instance is constructed or a static member is used.
		/// </summary>
		static ParquetDestination()
        {
			AssemblyResolver.InitLoadingFromInstallFolder();
		}

		public ParquetDestination()
		{
			this.m_helper = new ComponentHelper(this);
			DataFileHelper = new ParquetFileHelper(m_helper);
		}

		/// <summary>
		/// Initializes this component instance.
		/// </summary>
		public override void Initialize()
		{
			// When the collection is empty, Initialize returns early and creates nothing, leaving
			// property creation to ProvideComponentProperties.
			base.Initialize();

			var cpc = ComponentMetaData.CustomPropertyCollection;
			if (ComponentMetaData.CustomPropertyCollection.Count == 0)
				return;

			try
			{
				m_helper.SetComponentObjectReference();

				// Each block below creates the property if it is absent, using the same default as
				// ProvideComponentProperties, and then reapplies its type converter. This lets a
				// component saved with fewer properties gain the newer ones.
				var propReadMode = m_helper.GetProperty(DataFileDestination.Consts.DestinationTypeProperty);
				if (propReadMode == null)
					propReadMode = cpc.New(DataFileDestination.Consts.DestinationTypeProperty, Res.ParquetDestination.DestinationTypeDescription, DataFileDestinationType.File);
				propReadMode.TypeConverter = typeof(DataFileDestinationType).AssemblyQualifiedName;

				var propVariableName = m_helper.GetProperty(DataFileDestination.Consts.DestinationVariableProperty);
				if (propVariableName == null)
					propVariableName = cpc.New(DataFileDestination.Consts.DestinationVariableProperty, Res.ParquetDestination.DestinationVariableDescription, string.Empty);
				propVariableName.TypeConverter = Utils.GetVariableEditor();


				var compressionMethodProperty = m_helper.GetProperty(Consts.CompressionMethodProperty);
				if (compressionMethodProperty == null)
					compressionMethodProperty = cpc.New(Consts.CompressionMethodProperty, Res.ParquetDestination.CompressionMethodDescription, CompressionMethod.Snappy);
				compressionMethodProperty.TypeConverter = typeof(CompressionMethod).AssemblyQualifiedName;

				var compressionLevelProperty = m_helper.GetProperty(Consts.CompressionLevelProperty);
				if (compressionLevelProperty == null)
					compressionLevelProperty = cpc.New(Consts.CompressionLevelProperty, Res.ParquetDestination.CompressionLevelDescription, CompressionLevel.Optimal);
				compressionLevelProperty.TypeConverter = typeof(CompressionLevel).AssemblyQualifiedName;

				// The two boolean encoding flags get no type converter, so only their absence
				// matters here.
				var useDictionaryEncodingProperty = m_helper.GetProperty(Consts.UseDictionaryEncodingProperty);
				if (useDictionaryEncodingProperty == null)
					cpc.New(Consts.UseDictionaryEncodingProperty, Res.ParquetDestination.UseDictionaryEncodingDescription, true);

				var useDeltaBinaryPackedEncodingProperty = m_helper.GetProperty(Consts.UseDeltaBinaryPackedEncodingProperty);
				if (useDeltaBinaryPackedEncodingProperty == null)
					cpc.New(Consts.UseDeltaBinaryPackedEncodingProperty, Res.ParquetDestination.UseDeltaBinaryPackedEncodingDescription, true);

				// The older threshold is read before the split properties are built so that its
				// value can seed OutputSplitArgument. For example, an old value of 10000 becomes
				// the argument "10000".
				var legacyThreshold = Consts.MaxRowsThreshold;
				var legacyThresholdProperty = cpc.FindByName(Consts.LegacyOutputSplitThresholdProperty);
				if (legacyThresholdProperty != null)
				{
					legacyThreshold = (int)legacyThresholdProperty.Value;
					cpc.RemoveObjectByID(legacyThresholdProperty.ID);
				}

				var outputSplitMethodProperty = m_helper.GetProperty(Consts.OutputSplitMethodProperty);
				if (outputSplitMethodProperty == null)
					outputSplitMethodProperty = cpc.New(
						Consts.OutputSplitMethodProperty,
						Res.ParquetDestination.OutputSplitMethodDescription,
						OutputSplitMethods.RowGroups);
				outputSplitMethodProperty.TypeConverter = typeof(OutputSplitMethods).AssemblyQualifiedName;

				var outputSplitTypeProperty = m_helper.GetProperty(Consts.OutputSplitTriggerProperty);
				if (outputSplitTypeProperty == null)
					outputSplitTypeProperty = cpc.New(
						Consts.OutputSplitTriggerProperty,
						Res.ParquetDestination.OutputSplitTriggerDescription,
						OutputSplitTriggerMode.MaxRows);
				outputSplitTypeProperty.TypeConverter = typeof(OutputSplitTriggerMode).AssemblyQualifiedName;

				var outputSplitArgumentProperty = m_helper.GetProperty(Consts.OutputSplitArgumentProperty);
				// A threshold property defined by the base class takes priority over the older
				// one. It is removed below after its value has been read, whether or not the
				// argument already existed.
				var outputSplitThresholdProperty = cpc.FindByName(DataFileDestination.Consts.OutputSplitThresholdProperty);
				if (outputSplitArgumentProperty == null)
				{
					var outputSplitArgument = string.Empty;
					// When the trigger is ColumnValueChange, the argument stays empty because it
					// must name a column, and Validate then reports that no column is selected.
					if (OutputSplitTrigger != OutputSplitTriggerMode.ColumnValueChange)
						outputSplitArgument = outputSplitThresholdProperty != null ?
							Convert.ToString(outputSplitThresholdProperty.Value, CultureInfo.InvariantCulture) :
							legacyThreshold.ToString(CultureInfo.InvariantCulture);
					cpc.New(
						Consts.OutputSplitArgumentProperty,
						Res.ParquetDestination.OutputSplitArgumentDescription,
						outputSplitArgument);
				}
				if (outputSplitThresholdProperty != null)
					cpc.RemoveObjectByID(outputSplitThresholdProperty.ID);
			}
			catch (ApplicationException ex)
			{
				// An ApplicationException is reported through ErrorSupport and then rethrown as a
				// pipeline HRESULT exception.
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, ex.Message);
				throw new PipelineComponentHResultException(-1073741774);
			}
            catch (Exception)
			{
			}
		}

		/// <summary>
		/// Layouts this component.
		/// 
		/// This method is executed also after component properties load from an XML document and before Validate method.
		/// </summary>
		public override void ProvideComponentProperties()
		{
			// Creates every custom property with its default. The defaults mirror Initialize
			// except for OutputSplitArgument, which starts empty here. With the default MaxRows
			// trigger it fails Validate until a number is entered or the trigger is set again
			// through SetComponentProperty.
			base.ProvideComponentProperties();
			var cpc = ComponentMetaData.CustomPropertyCollection;

			var propRead = cpc.New(
				DataFileDestination.Consts.DestinationTypeProperty,
				Res.ParquetDestination.DestinationTypeDescription,
				DataFileDestinationType.File);
			propRead.TypeConverter = typeof(DataFileDestinationType).AssemblyQualifiedName;

			var propDestinationVariable = cpc.New(
				DataFileDestination.Consts.DestinationVariableProperty,
				Res.ParquetDestination.DestinationVariableDescription,
				string.Empty);
			propDestinationVariable.TypeConverter = Utils.GetVariableEditor();

			var compressionMethodProperty = cpc.New(
				Consts.CompressionMethodProperty,
				Res.ParquetDestination.CompressionMethodDescription,
				CompressionMethod.Snappy);
			compressionMethodProperty.TypeConverter = typeof(CompressionMethod).AssemblyQualifiedName;

			var compressionLevelProperty = cpc.New(
				Consts.CompressionLevelProperty,
				Res.ParquetDestination.CompressionLevelDescription,
				CompressionLevel.Optimal);
			compressionLevelProperty.TypeConverter = typeof(CompressionLevel).AssemblyQualifiedName;

			cpc.New(
				Consts.UseDictionaryEncodingProperty,
				Res.ParquetDestination.UseDictionaryEncodingDescription,
				true);

			cpc.New(
				Consts.UseDeltaBinaryPackedEncodingProperty,
				Res.ParquetDestination.UseDeltaBinaryPackedEncodingDescription,
				true);


			var outputSplitMethodProperty = cpc.New(
				Consts.OutputSplitMethodProperty,
				Res.ParquetDestination.OutputSplitMethodDescription,
				OutputSplitMethods.RowGroups);
			outputSplitMethodProperty.TypeConverter = typeof(OutputSplitMethods).AssemblyQualifiedName;

			var outputSplitTypeProperty = cpc.New(
				Consts.OutputSplitTriggerProperty,
				Res.ParquetDestination.OutputSplitTriggerDescription,
				OutputSplitTriggerMode.MaxRows);
			outputSplitTypeProperty.TypeConverter = typeof(OutputSplitTriggerMode).AssemblyQualifiedName;

			cpc.New(
				Consts.OutputSplitArgumentProperty,
				Res.ParquetDestination.OutputSplitArgumentDescription,
				string.Empty);

		}

		/// <summary>
		/// Adjusts dependent properties before storing the requested one. The final base call
		/// stores propertyValue in every branch except one: choosing Files for an Object-typed
		/// variable returns null and stores nothing. The dependent writes call the base method
		/// directly, so they skip the checks in this override.
		/// </summary>
		public override IDTSCustomProperty100 SetComponentProperty(
			string propertyName,
			object propertyValue)
		{
			if (propertyName == DataFileDestination.Consts.DestinationTypeProperty)
			{
				var destinationType = (DataFileDestinationType)propertyValue;
				switch (destinationType)
				{
					case DataFileDestinationType.File:
						// Switching to File makes sure a runtime connection exists and clears the
						// variable name. Switching to Variable drops every runtime connection.
						if (ComponentMetaData.RuntimeConnectionCollection.Count < 1)
						{
							m_helper.SetRuntimeConnection(DataFileDestination.Consts.AccessConnectionName, Res.Connections.FileConnectionDescription);
						}
						base.SetComponentProperty(DataFileDestination.Consts.DestinationVariableProperty, string.Empty);
						break;

					case DataFileDestinationType.Variable:
						ComponentMetaData.RuntimeConnectionCollection.RemoveAll();
						break;

				}
			}
			else if (propertyName == DataFileDestination.Consts.DestinationVariableProperty)
			{
				var newValue = (string)propertyValue;
				if (!string.IsNullOrWhiteSpace(newValue))
				{
					System.TypeCode type;
					m_helper.GetVariableAndType(newValue, out type);
					// Validate rejects file splitting for Object variables, so picking such a
					// variable resets the split method to RowGroups.
					if (type == TypeCode.Object)
					{
						base.SetComponentProperty(Consts.OutputSplitMethodProperty, OutputSplitMethods.RowGroups);
					}
				}
			}
			else if (propertyName == Consts.OutputSplitMethodProperty)
			{
				var outputSplitMethod = (OutputSplitMethods)propertyValue;
				// Refuses Files only when the destination is a named variable of type Object;
				// every other combination is stored.
				if (outputSplitMethod == OutputSplitMethods.Files &&
					DestinationType == DataFileDestinationType.Variable &&
					!string.IsNullOrWhiteSpace(DestinationVariable))
				{
					System.TypeCode variableType;
					m_helper.GetVariableAndType(DestinationVariable, out variableType);
					if (variableType == TypeCode.Object)
						return null;
				}
			}
			else if (propertyName == Consts.OutputSplitTriggerProperty)
			{
				// Changing the trigger replaces the argument with that mode's default: "5000" for
				// MaxRows, "128" for MaxSize and an empty string for ColumnValueChange. The user
				// must then fill in a column name.
				var outputSplitTrigger = (OutputSplitTriggerMode)propertyValue;
				var outputSplitArgument = string.Empty;
				switch (outputSplitTrigger)
				{
					case OutputSplitTriggerMode.MaxRows:
						outputSplitArgument = Consts.MaxRowsThreshold.ToString(CultureInfo.InvariantCulture);
						break;

					case OutputSplitTriggerMode.MaxSize:
						outputSplitArgument = Consts.MaxMegabytesThreshold.ToString(CultureInfo.InvariantCulture);
						break;
				}

				base.SetComponentProperty(Consts.OutputSplitArgumentProperty, outputSplitArgument);
			}

			return base.SetComponentProperty(propertyName, propertyValue);
		}

		/// <summary>
		/// Validates this component instance.
		/// </summary>
		/// <returns>A value from <see cref="DTSValidationStatus"/> enumeration</returns>
		public override DTSValidationStatus Validate()
		{
			// A base status other than valid is returned unchanged. Otherwise each check below can
			// mark the component VS_ISBROKEN. Every failing check fires its own error rather than
			// stopping at the first.
			var result = base.Validate();
			if (result != DTSValidationStatus.VS_ISVALID)
				return result;

			if (OutputSplitTrigger == OutputSplitTriggerMode.ColumnValueChange)
			{
				var splitColumnName = OutputSplitArgument;
				if (string.IsNullOrWhiteSpace(splitColumnName))
				{
					bool cancel;
					ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.ParquetDestination.OutputSplitColumnNotSelected);
					result = DTSValidationStatus.VS_ISBROKEN;
				}
				else
				if (FindMainInputColumnByName(splitColumnName) == null)
				{
					bool cancel;
					ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, string.Format(Res.ParquetDestination.OutputSplitColumnNotExist_1P, splitColumnName));
					result = DTSValidationStatus.VS_ISBROKEN;
				}
			}
			else
			if (!int.TryParse(OutputSplitArgument, NumberStyles.Integer, CultureInfo.InvariantCulture, out var outputSplitArgument) || outputSplitArgument < 1)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.ParquetDestination.InvalidOutputSplitArgument);
				result = DTSValidationStatus.VS_ISBROKEN;
			}

			if (DestinationType == DataFileDestinationType.Variable)
			{
				var destinationVariableName = DestinationVariable;
				if (string.IsNullOrWhiteSpace(destinationVariableName))
				{
					bool cancel;
					ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.ParquetDestination.DestinationVariableNotSelected);
					result = DTSValidationStatus.VS_ISBROKEN;
				}
				else
				if (OutputSplitMethod == OutputSplitMethods.Files)
				{
					System.TypeCode variableType;
					m_helper.GetVariableAndType(destinationVariableName, out variableType);
					if (variableType == TypeCode.Object)
					{
						bool cancel;
						ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.ParquetDestination.FileSplittingNotSupportedWithObjectVariable);
						result = DTSValidationStatus.VS_ISBROKEN;
					}
				}
			}

			return result;
		}

        /// <summary>
        /// Runs only when no schema is set yet. It builds one node per virtual input column from
        /// its name, data type, length, precision and scale, stores the nodes as schema JSON and
        /// reinitializes metadata. A schema that is already set is left unchanged.
        /// </summary>
        public override void OnInputPathAttached(int inputID)
        {
			base.OnInputPathAttached(inputID);

			if (string.IsNullOrWhiteSpace(Schema))
			{
				var virtualInput = ComponentMetaData.InputCollection
					.GetObjectByID(inputID).GetVirtualInput();

                var schema = new List<SchemaNode>();
				foreach (IDTSVirtualInputColumn100 vic in virtualInput.VirtualInputColumnCollection)
				{
                    var node = new SchemaNode();
                    node.name = vic.Name;
                    node.type = vic.DataType.ToString();
                    node.length = vic.Length;
                    node.precision = vic.Precision;
                    node.scale = vic.Scale;
                    schema.Add(node);
                }

                base.SetComponentProperty(DataFileDestination.Consts.SchemaProperty, BaseFileHelper.GetSchemaJsonFromNodes(schema));
                ReinitializeMetaData();
            }
        }

		/// <summary>
		/// Exceptions are stored in m_procException and passed to the input processor's Finish
		/// instead of being thrown from here. A trigger outside the three members matches no case
		/// and writes nothing.
		/// </summary>
		protected override void _ProcessBuffers()
		{
			var dataFileInputProcessor = (DataFileInputProcessor)m_procs[MainInput.ID];
			try
			{
				switch (OutputSplitTrigger)
				{
					case OutputSplitTriggerMode.MaxRows:
						_WriteSplitByRowCount();
						break;

					case OutputSplitTriggerMode.MaxSize:
						_WriteSplitByDataSize();
						break;

					case OutputSplitTriggerMode.ColumnValueChange:
						_WriteSplitByColumnValueChange();
						break;

				}
			}
			catch (Exception ex)
			{
				m_procException = ex;
				dataFileInputProcessor.Finish(ex);
			}
		}

		/// <summary>
		/// Collects rows until the list holds the threshold. The next row triggers a write of the
		/// full batch and starts a new one. With a threshold of 3 and 7 rows, the batches are 3, 3
		/// and then 1, written after the loop. With Files the writer is flushed and reinitialized
		/// after each full write, so each file gets exactly one batch.
		/// </summary>
		private void _WriteSplitByRowCount()
		{
			var outputSplitMethod = OutputSplitMethod;
			var outputSplitThreshold = _GetOutputSplitArgumentAsInt32();

			var parquetFileWriter = (ParquetFileWriter)m_writer;
			parquetFileWriter.InitializeWriter();

			var dataFileInputProcessor = (DataFileInputProcessor)m_procs[MainInput.ID];
			var dataFileRows = new List<DataFileRow>();
			while (dataFileInputProcessor.NextInput())
			{
				var value = (DataFileRow)dataFileInputProcessor.BuildRootRecord();
				if (dataFileRows.Count < outputSplitThreshold)
				{
					dataFileRows.Add(value);
					continue;
				}

				_WriteRows(dataFileRows);
				dataFileRows.Clear();
				dataFileRows.Add(value);

				if (outputSplitMethod == OutputSplitMethods.Files)
				{
					parquetFileWriter.Flush();
					parquetFileWriter.InitializeWriter();
				}
			}

			// Writes the last, partial batch; when there are no input rows the list is empty.
			_WriteRows(dataFileRows);
		}

		/// <summary>
		/// Keeps a running total from DataFileMemoryCalculator. A row that brings the total to the
		/// threshold or beyond starts a new batch, and the total restarts at that row's size. With
		/// a 1 MB limit and 400,000-byte rows, the totals run 400k, 800k, 1.2M, so the third row
		/// starts the second batch.
		/// </summary>
		private void _WriteSplitByDataSize()
		{
			var outputSplitMethod = OutputSplitMethod;
			var outputSplitThreshold = _GetOutputSplitArgumentAsInt32();
			// The value is cast to long before multiplying so that 2048 MB and above do not
			// overflow int.
			var outputSplitThresholdBytes = (long)outputSplitThreshold * 1024 * 1024;

			var parquetFileWriter = (ParquetFileWriter)m_writer;
			parquetFileWriter.InitializeWriter();

			var dataFileInputProcessor = (DataFileInputProcessor)m_procs[MainInput.ID];
			var dataFileRows = new List<DataFileRow>();
			var totalBytesProcessed = 0L;
			while (dataFileInputProcessor.NextInput())
			{
				var value = (DataFileRow)dataFileInputProcessor.BuildRootRecord();
				var valueBytes = DataFileMemoryCalculator.CalculateValueSize(value);

				totalBytesProcessed += valueBytes;

				// The Count == 0 test stops a single row that is larger than the threshold from
				// flushing an empty batch.
				if (totalBytesProcessed < outputSplitThresholdBytes || dataFileRows.Count == 0)
				{
					dataFileRows.Add(value);
					continue;
				}

				totalBytesProcessed = valueBytes;

				_WriteRows(dataFileRows);
				dataFileRows.Clear();
				dataFileRows.Add(value);

				if (outputSplitMethod == OutputSplitMethods.Files)
				{
					parquetFileWriter.Flush();
					parquetFileWriter.InitializeWriter();
				}
			}

			_WriteRows(dataFileRows);
		}

		/// <summary>
		/// Groups consecutive rows whose split column values are equal. A change writes the group
		/// and, for Files, opens a new writer with a suffix taken from the new value. Repeats that
		/// are not adjacent start a new group each time, so the values A, A, B, A give three
		/// groups.
		/// </summary>
		private void _WriteSplitByColumnValueChange()
		{
			var outputSplitMethod = OutputSplitMethod;
			var parquetFileWriter = (ParquetFileWriter)m_writer;
			// For Files the writer is opened only when the first row arrives, so that its suffix
			// can come from that row's value. For RowGroups it opens now with no suffix.
			if (outputSplitMethod != OutputSplitMethods.Files)
			{
				parquetFileWriter.InitializeWriter();
			}

			var dataFileInputProcessor = (DataFileInputProcessor)m_procs[MainInput.ID];
			var dataFileRows = new List<DataFileRow>();
			var outputSplitColumnIndex = _FindMainInputColumnIndexForOutputSplit();
			object currentOutputSplitValue = null;
			var hasOutputSplitValue = false;
			while (dataFileInputProcessor.NextInput())
			{
				// Reads the split value from the current buffer row, at the buffer index resolved
				// from the split column's lineage ID.
				var nextOutputSplitValue = GetOutputSplitValue(dataFileInputProcessor.Input.Buffer, outputSplitColumnIndex);
				if (hasOutputSplitValue)
				{
					if (!AreOutputSplitValuesEqual(currentOutputSplitValue, nextOutputSplitValue))
					{
						_WriteRows(dataFileRows);
						dataFileRows.Clear();

						if (outputSplitMethod == OutputSplitMethods.Files)
						{
							parquetFileWriter.Flush();
							parquetFileWriter.InitializeWriter(GetOutputSplitFileSuffix(nextOutputSplitValue));
						}
					}
				}
				else
				if (outputSplitMethod == OutputSplitMethods.Files)
				{
					parquetFileWriter.InitializeWriter(GetOutputSplitFileSuffix(nextOutputSplitValue));
				}

				var value = (DataFileRow)dataFileInputProcessor.BuildRootRecord();
				dataFileRows.Add(value);
				currentOutputSplitValue = nextOutputSplitValue;
				hasOutputSplitValue = true;
			}

			_WriteRows(dataFileRows);
		}

		/// <summary>
		/// Returns false without creating a writer when direct writing is not supported. Otherwise
		/// it builds a ParquetDirectBufferWriter from the output file, the Parquet schema derived
		/// from schemaNodes and the input's external column info. The split column index is passed
		/// only for ColumnValueChange, and -1 otherwise.
		/// </summary>
		protected override bool _TryInitializeDirectBufferWriter(List<SchemaNode> schemaNodes)
		{
			if (!_IsDirectBufferWritingSupported())
			{
				return false;
			}

			var dataSourceColumnsOfInput = _GetExternalColumnsInfoFromInput(MainInput);
			var outputSplitColumnIndex =
				OutputSplitTrigger == OutputSplitTriggerMode.ColumnValueChange ?
					_FindMainInputColumnIndexForOutputSplit() :
					-1;
			m_directBufferWriter = ParquetDirectBufferWriter.Create(
				m_outputFile,
				ParquetFileHelper.GetParquetSchema(schemaNodes),
				m_helper,
				schemaNodes,
				dataSourceColumnsOfInput,
				outputSplitColumnIndex);

			return true;
		}

		/// <summary>
		/// Requires the main input to be attached and every other input to be detached; a single
		/// other attached input turns direct writing off.
		/// </summary>
		private bool _IsDirectBufferWritingSupported()
		{
			var mainInput = MainInput;
			if (!mainInput.IsAttached)
			{
				return false;
			}

			foreach (IDTSInput100 item in ComponentMetaData.InputCollection)
			{
				if (item.ID != mainInput.ID && item.IsAttached)
				{
					return false;
				}
			}

			return true;
		}


		#region Custom component UI public properties


		/// <summary>
		/// Static properties read through the LocalizationType given in the class attribute.
		/// </summary>
		[Browsable(false)]
		public static string ComponentDescription
		{
			get { return Res.ParquetDestination.Description; }
		}

		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get { return Res.ParquetDestination.DisplayName; }
		}

		#endregion

		/// <summary>
		/// Each accessor returns its stated default when the property is missing.
		/// </summary>
		internal OutputSplitMethods OutputSplitMethod
		{
			get { return m_helper.GetPropertyValue<OutputSplitMethods>(Consts.OutputSplitMethodProperty, OutputSplitMethods.RowGroups); }
		}

		internal OutputSplitTriggerMode OutputSplitTrigger
		{
			get { return m_helper.GetPropertyValue<OutputSplitTriggerMode>(Consts.OutputSplitTriggerProperty, OutputSplitTriggerMode.MaxRows); }
		}

		internal string OutputSplitArgument
		{
			get { return m_helper.GetPropertyAsString(Consts.OutputSplitArgumentProperty, string.Empty); }
		}

		/// <summary>
		/// Throws for an argument that is not an integer. The callers use it only for numeric
		/// triggers, which Validate requires to be at least 1.
		/// </summary>
		private int _GetOutputSplitArgumentAsInt32()
		{
			return int.Parse(OutputSplitArgument, NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Compares names ordinally and ignores case, returning the first match or null.
		/// </summary>
		private IDTSInputColumn100 FindMainInputColumnByName(string columnName)
		{
			foreach (IDTSInputColumn100 inputColumn in MainInput.InputColumnCollection)
			{
				if (string.Equals(inputColumn.Name, columnName, StringComparison.OrdinalIgnoreCase))
				{
					return inputColumn;
				}
			}

			return null;
		}

		/// <summary>
		/// Throws when the configured column is not among the main input columns. Otherwise it maps
		/// the column's lineage ID to its index in the main input buffer.
		/// </summary>
		private int _FindMainInputColumnIndexForOutputSplit()
		{
			var inputColumn = FindMainInputColumnByName(OutputSplitArgument);
			if (inputColumn == null)
			{
				throw new InvalidOperationException(Res.ParquetDestination.OutputSplitColumnNotSelected);
			}

			return BufferManager.FindColumnByLineageID(MainInput.Buffer, inputColumn.LineageID);
		}

		/// <summary>
		/// Two nulls count as equal through ReferenceEquals, and a single null is unequal. Arrays,
		/// such as the byte[] read from blob columns, compare element by element, so two separate
		/// {1, 2} arrays are equal. Any other value uses object.Equals.
		/// </summary>
		internal static bool AreOutputSplitValuesEqual(object left, object right)
		{
			if (ReferenceEquals(left, right))
			{
				return true;
			}

			if (left == null || right == null)
			{
				return false;
			}

			if (left is Array leftArray && right is Array rightArray)
			{
				return StructuralComparisons.StructuralEqualityComparer.Equals(leftArray, rightArray);
			}

			return object.Equals(left, right);
		}

		/// <summary>
		/// Returns null for DBNull. Text blobs (DT_TEXT, DT_NTEXT) are read as strings and other
		/// blobs as their full bytes, so values are compared by content and not by BlobColumn
		/// instance.
		/// </summary>
		internal static object GetOutputSplitValue(PipelineBuffer buffer, int columnIndex)
		{
			if (buffer.IsDbNull(columnIndex))
			{
				return null;
			}

			var value = buffer[columnIndex];
			if (value is BlobColumn blobColumn)
			{
				if (blobColumn.ColumnInfo.DataType == DataType.DT_TEXT ||
					blobColumn.ColumnInfo.DataType == DataType.DT_NTEXT)
				{
					return buffer.GetString(columnIndex);
				}

				return blobColumn.GetBlobData(0, (int)blobColumn.Length);
			}

			return value;
		}

		/// <summary>
		/// Turns a split value into a file-name fragment. Null maps to the DbNull resource text,
		/// and byte arrays become uppercase hex with the dashes removed, so {0x0A, 0xFF} gives
		/// "0AFF".
		/// </summary>
		internal static string GetOutputSplitFileSuffix(object value)
		{
			string fileSuffix;
			if (value == null)
			{
				fileSuffix = Res.Consts.DbNull;
			}
			else
			if (value is byte[] binaryValue)
			{
				fileSuffix = BitConverter.ToString(binaryValue).Replace("-", string.Empty);
			}
			else
			if (value is IFormattable formattableValue)
			{
				// Invariant culture keeps the suffix independent of the locale; 1.5 always becomes
				// "1.5".
				fileSuffix = formattableValue.ToString(null, CultureInfo.InvariantCulture);
			}
			else
			{
				fileSuffix = value.ToString();
			}

			if (string.IsNullOrEmpty(fileSuffix))
			{
				fileSuffix = Res.Consts.EmptyString;
			}

			// Characters below space, and characters that Path reports as invalid in file names,
			// become '_'. On Windows, "a/b" gives "a_b".
			var invalidFileNameChars = Path.GetInvalidFileNameChars();
			var safeFileSuffix = new char[fileSuffix.Length];
			for (var index = 0; index < fileSuffix.Length; index++)
			{
				var character = fileSuffix[index];
				safeFileSuffix[index] =
					character < ' ' || Array.IndexOf(invalidFileNameChars, character) >= 0 ?
						'_' :
						character;
			}

			// Trailing spaces and dots are trimmed. If nothing is left, as with "..", the
			// EmptyString resource text is used instead.
			fileSuffix = new string(safeFileSuffix).TrimEnd(' ', '.');
			return string.IsNullOrEmpty(fileSuffix) ? Res.Consts.EmptyString : fileSuffix;
		}
		/// <summary>
		/// Defaults to File when the property is missing.
		/// </summary>
		internal DataFileDestinationType DestinationType
		{
			get { return m_helper.GetPropertyValue<DataFileDestinationType>(DataFileDestination.Consts.DestinationTypeProperty, DataFileDestinationType.File); }
		}

		internal string DestinationVariable
		{
			get { return m_helper.GetPropertyAsString(DataFileDestination.Consts.DestinationVariableProperty, string.Empty); }
		}
	}
}
