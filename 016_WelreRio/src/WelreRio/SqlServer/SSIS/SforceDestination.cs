/*
 * Writes rows from an SSIS data flow to one named Sforce object, either through per-batch create,
 * update, delete or upsert calls or through a bulk job that sends CSV or ZipCSV batches. At design
 * time, ProvideComponentProperties and Initialize create the custom properties, one input, an
 * error output at index 0 and a result output at index 1. ReinitializeMetaData then turns the
 * object's described fields into external columns. At run time the calls go AcquireConnections,
 * PreExecute, ProcessInput per buffer, PostExecute and ReleaseConnections. PreExecute builds maps
 * from field names and lineage IDs to buffer indexes, and ProcessInput and its helpers read those
 * maps. Each sent row either goes to the result output with its returned id, is redirected to the
 * error output, or is gathered into one exception that fails the component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;
 
using WelreRio.Sforce;
using WelreRio.Sforce.Service;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS {

	/// <summary>
	/// LocalizationType names this class itself, which exposes the static ComponentDescription and
	/// ComponentDisplayName properties further down.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[ComVisible(false)]
	[DtsPipelineComponent(
		ComponentType = Microsoft.SqlServer.Dts.Pipeline.ComponentType.DestinationAdapter,
		IconResource = "Sforce.Destination.Icon.ico",
		UITypeName = "WelreRio.SqlServer.SSIS.SforceDestinationUI, WelreRio.SSISPlus.UI.2016, " +
			"Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
		LocalizationType = typeof(WelreRio.SqlServer.SSIS.SforceDestination))]
	[SpecialColumn("Id", false)]
	[DataFlowDynamic]
	public class SforceDestination : PipelineComponentEx, ITableNamesProvider {

		/// <summary>
		/// Names of the custom properties and columns shared by design-time and run-time code, plus
		/// the bulk jobInfo templates.
		/// </summary>
		internal static class Consts {

			public const string SforceConnection = "SFORCE";
			public const string DtsComponentDesigner = "DtsComponentDesigner";

			public const string Object = "DestinationObject";
			public const string BatchSize = "BatchSize";
			/// <summary>
			/// Validate applies this limit to Regular mode, comparing against the literal 200
			/// rather than this constant.
			/// </summary>
			public const int MaxRegularBatchSize = 200;
			/// <summary>
			/// Upper limit on BatchSize in every mode, also checked in Validate as a literal.
			/// </summary>
			public const int MaxBulkBatchSize = 10000;
			public const string Action = "Action";
			public const string Mode = "Mode";
			public const string JobIdVariable = "JobIdVariable";
			public const string Concurrency = "Concurrency";
			public const string IgnoreNullValue = "IgnoreNullValue";
			public const string BulkJobInfo = "BulkJobInfo";

			public const string RelationshipName = "RelationshipName";
			public const string ReferenceType = "ReferenceType";
			public const string ExternalId = "ExternalId";

			public const string InputColumnId = "InputColumnId";
			/// <summary>
			/// Name of the single column that AddResultOutput creates on the result output. It is
			/// also the key used to look that column up in errorOutputParams, and PreExecute
			/// searches the error output for a column with this name.
			/// </summary>
			public const string ErrorId = "Id";
			/// <summary>
			/// Matches the DT_WSTR length of 18 that AddResultOutput gives the Id column.
			/// </summary>
			public const int IdLength = 18;

			/// <summary>
			/// Filled by GetJob when BulkJobInfo is empty. {0} is insert, update or delete, {1} is
			/// the object name, {2} is the Concurrency enum name (Parallel or Serial) and {3} is
			/// CSV or ZipCSV.
			/// </summary>
			public const string JobInfo_4P =
				"<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
				"				<jobInfo xmlns=\"http://www.force.com/2009/06/asyncapi/dataload\">\r\n" +
				"					<operation>{0}</operation>\r\n" +
				"					<object>{1}</object>\r\n" +
				"					<concurrencyMode>{2}</concurrencyMode>\r\n" +
				"					<contentType>{3}</contentType>\r\n" +
				"				</jobInfo>";

			/// <summary>
			/// Upsert variant. The external id field name goes in {2}, which shifts concurrency to
			/// {3} and content type to {4}.
			/// </summary>
			public const string JobInfoUpsert_5P =
				"<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
				"				<jobInfo xmlns=\"http://www.force.com/2009/06/asyncapi/dataload\">\r\n" +
				"					<operation>{0}</operation>\r\n" +
				"					<object>{1}</object>\r\n" +
				"					<externalIdFieldName>{2}</externalIdFieldName>\r\n" +
				"					<concurrencyMode>{3}</concurrencyMode>\r\n" +
				"					<contentType>{4}</contentType>\r\n" +
				"				</jobInfo>";

		}

		/// <summary>
		/// Chooses the API call in ProcessInput_RegularAPI and the operation written into the bulk
		/// jobInfo. It also filters which objects GetTables offers and which fields
		/// ReinitializeMetaData exposes.
		/// </summary>
		public enum ActionTypes {
			Create,
			Update,
			Delete,
			Upsert
		}

		/// <summary>
		/// Regular sends batches through the call chosen by Action. BulkData and BulkBinary send
		/// rows through a bulk Job, and BulkBinary selects ZipCSV and passes true to OpenWrite.
		/// </summary>
		public enum ModeTypes {
			Regular,
			BulkData,
			BulkBinary
		}

		/// <summary>
		/// Only the bulk path uses this value, writing the member name into the concurrencyMode
		/// element of the jobInfo.
		/// </summary>
		public enum ConcurrencyTypes {
			Parallel,
			Serial
		}

		private ComponentHelper componentHelper;
		/// <summary>
		/// Non-null only between a successful AcquireConnections and ReleaseConnections.
		/// GetObjectFields and Validate treat it as the sign that the component is connected.
		/// </summary>
		private ISforceConnection sforceConnection;
		/// <summary>
		/// Service proxy returned by Connect. Every regular call, the describe calls and the bulk
		/// Job go through it.
		/// </summary>
		private GzipSforceService conn;
		/// <summary>
		/// Maps external column name, which is the Sforce field name, to its index in the input
		/// buffer. Filled in PreExecute.
		/// </summary>
		private Hashtable inputColumnsIndex;
		/// <summary>
		/// Maps field name to FieldExternalId, only for reference columns whose ExternalId property
		/// is set. Those fields are sent as lookups by external id rather than as raw ids.
		/// </summary>
		private Hashtable externalFieldsMap;
		/// <summary>
		/// One-shot flags, reset in PreExecute, so the summary message and the attachment warning
		/// are each fired at most once per execution.
		/// </summary>
		private bool logonInformation;
		private bool logonWarning;
		/// <summary>
		/// Used only as a factory for the XmlElement values that BuildSObject puts into
		/// sObject.Any.
		/// </summary>
		private XmlDocument xmlDocument;
		/// <summary>
		/// Bulk job created lazily by GetJob and shared by every buffer of the run. PostExecute
		/// disposes it.
		/// </summary>
		private Job job;
		private bool ignoreNullValue;
		private InputProcessor inputProcessor;
		/// <summary>
		/// Buffer of the result output, set by PrimeOutput only when that output is attached. A
		/// null value means successful rows are not emitted.
		/// </summary>
		private PipelineBuffer errorOutputBuffer;
		/// <summary>
		/// Buffer index of the error output's Id column, or -1 when that column is absent. Both
		/// this field and errorIdColumnIndex are set in PreExecute and reset in PostExecute.
		/// </summary>
		private int idColumnIndex = -1;
		private int errorIdColumnIndex = -1;
		/// <summary>
		/// Maps result output column name to buffer index. SetErrorParams_RegularAPI uses it to
		/// fill result rows.
		/// </summary>
		private Hashtable errorOutputParams;
		/// <summary>
		/// Maps input lineage ID to input buffer index. CompositeUtils.InsertInputToOutput uses it
		/// to copy input values into result rows.
		/// </summary>
		private Hashtable inputColumnsHash;
		/// <summary>
		/// Caches describeGlobal results by connection manager ID for GetTables. It lives as long
		/// as the component instance, so object lists are fetched once per connection.
		/// </summary>
		private Hashtable caseCollection = new Hashtable();

		public SforceDestination() {
			this.componentHelper = new ComponentHelper(this);
		}

		/// <summary>
		/// Runs each time the component is loaded. It re-attaches the type converters and editors
		/// and adds any property or result output that is missing, so packages saved without them
		/// receive the defaults below.
		/// </summary>
		public override void Initialize() {
			base.Initialize();
			// With no custom properties yet, the component has not been through
			// ProvideComponentProperties, so there is nothing to repair.
			if (base.ComponentMetaData.CustomPropertyCollection.Count == 0) {
				return;
			}
			try {
				this.componentHelper.SetComponentObjectReference();
				this.componentHelper.GetProperty(SforceDestination.Consts.DtsComponentDesigner).Value = this.GetComponentDesigner();
				this.componentHelper.GetProperty(SforceDestination.Consts.Object).TypeConverter = Utils.GetTableEditor();
				IDTSCustomProperty100 property = this.componentHelper.GetProperty(SforceDestination.Consts.Action);
				if (property == null) {
					property = ExtensionMethods.New(base.ComponentMetaData.CustomPropertyCollection, SforceDestination.Consts.Action, Res.SforceDestination.ActionDescription, SforceDestination.ActionTypes.Create, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
				}
				property.TypeConverter = typeof(SforceDestination.ActionTypes).AssemblyQualifiedName;
				IDTSCustomProperty100 dTSCustomProperty = this.componentHelper.GetProperty(SforceDestination.Consts.ExternalId);
				if (dTSCustomProperty == null) {
					dTSCustomProperty = ExtensionMethods.New(base.ComponentMetaData.CustomPropertyCollection, SforceDestination.Consts.ExternalId, Res.SforceDestination.ExternalIdDescription, "", DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
				}
				dTSCustomProperty.TypeConverter = this.GetExternalIdEditor();
				IDTSCustomProperty100 dTSCustomProperty2 = this.componentHelper.GetProperty(SforceDestination.Consts.Mode);
				if (dTSCustomProperty2 == null) {
					dTSCustomProperty2 = ExtensionMethods.New(base.ComponentMetaData.CustomPropertyCollection, SforceDestination.Consts.Mode, Res.SforceDestination.ModeDescription, SforceDestination.ModeTypes.Regular, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
				}
				dTSCustomProperty2.TypeConverter = typeof(SforceDestination.ModeTypes).AssemblyQualifiedName;
				IDTSCustomProperty100 dTSCustomProperty3 = this.componentHelper.GetProperty(SforceDestination.Consts.JobIdVariable);
				if (dTSCustomProperty3 == null) {
					dTSCustomProperty3 = ExtensionMethods.New(base.ComponentMetaData.CustomPropertyCollection, SforceDestination.Consts.JobIdVariable, Res.SforceDestination.JobIdVarDescription, "", DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
				}
				dTSCustomProperty3.TypeConverter = Utils.GetVariableEditor();
				IDTSCustomProperty100 dTSCustomProperty4 = this.componentHelper.GetProperty(SforceDestination.Consts.Concurrency);
				if (dTSCustomProperty4 == null) {
					dTSCustomProperty4 = ExtensionMethods.New(base.ComponentMetaData.CustomPropertyCollection, SforceDestination.Consts.Concurrency, Res.SforceDestination.ConcurrencyDescription, SforceDestination.ConcurrencyTypes.Parallel, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
				}
				dTSCustomProperty4.TypeConverter = typeof(SforceDestination.ConcurrencyTypes).AssemblyQualifiedName;
				if (this.componentHelper.GetProperty(SforceDestination.Consts.IgnoreNullValue) == null) {
					ExtensionMethods.New(base.ComponentMetaData.CustomPropertyCollection, SforceDestination.Consts.IgnoreNullValue, Res.SforceDestination.IgnoreNullValueDescription, false, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
				}
				IDTSCustomProperty100 dTSCustomProperty5 = this.componentHelper.GetProperty(SforceDestination.Consts.BulkJobInfo);
				if (dTSCustomProperty5 == null) {
					dTSCustomProperty5 = ExtensionMethods.New(base.ComponentMetaData.CustomPropertyCollection, SforceDestination.Consts.BulkJobInfo, Res.SforceDestination.BulkJobInfoDescription, "", DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
				}
				dTSCustomProperty5.UITypeEditor = Utils.GetTextEditor();
				if (ExtensionMethods.FindByName(base.ComponentMetaData.OutputCollection, Res.SforceDestination.ResultOutput) == null) {
					this.AddResultOutput();
					// Index 1 is the result output. Its columns are rebuilt from the main input
					// right after it is created.
					CompositeUtils.SyncOutputColumnsWithMainInput(base.ComponentMetaData, 1);
				}
			} catch (ApplicationException exc) {
				bool num;
				base.ErrorSupport.FireErrorWithArgs(-1073548540, out num, new object[] { exc.Message });
				throw new PipelineComponentHResultException(-1073741774);
			} catch (Exception) {
			}
		}

		public override void ProcessInput(int inputID, PipelineBuffer buffer) {
			base.ProcessInput(inputID, buffer);

			// The buffer is queued with the input processor first, so the GetInputData calls in
			// the per-row loops read values from this buffer.
			this.inputProcessor.EnqueueBuffer(base.ComponentMetaData, buffer);

			try {
				this.FireLogonInformation();

				PipelineBufferWS bufferWS = new PipelineBufferWS(buffer, CultureInfo.InvariantCulture);
				ModeTypes mode = this.Mode;
				// Each mode handles the whole buffer, including a final flush of any partial
				// batch. A batch therefore never spans two buffers, which the row rewinding in
				// SetErrorParams_RegularAPI relies on.
				if (mode != ModeTypes.Regular) {
					if (mode != ModeTypes.BulkData && mode != ModeTypes.BulkBinary) {
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, this.Mode));
					} else {
						this.ProcessInput_BulkAPI(bufferWS);
					}
				} else {
					this.ProcessInput_RegularAPI(bufferWS);
				}
				// The result output ends only after the last input buffer has been processed and
				// flushed, so no result row can follow the end marker.
				if (buffer.EndOfRowset && this.errorOutputBuffer != null) {
					this.errorOutputBuffer.SetEndOfRowset();
				}
			} catch (Exception e) {
				bool num;
				base.ErrorSupport.FireErrorWithArgs(-1073548540, out num, new object[] { Utils.GetExceptionMessage(e, null) });
				base.ErrorSupport.FireErrorWithArgs(-1071607559, out num, new object[] { base.ComponentMetaData.IdentificationString });
				throw new PipelineComponentHResultException(-1071607559);
			}

		}

		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers) {
			base.PrimeOutput(outputs, outputIDs, buffers);
			// Only the result output at index 1 is asynchronous, so it is the only buffer taken
			// from PrimeOutput. The error output at index 0 shares the input buffer and receives
			// rows through DirectErrorRow.
			IDTSOutput100 output = base.ComponentMetaData.OutputCollection[1];
			if (output.IsAttached) {
				int index = Array.IndexOf(outputIDs, output.ID);
				this.errorOutputBuffer = buffers[index];
			}
		}

		/// <summary>
		/// Checks run in a fixed order and stop at the first failure. Structural problems (input
		/// count, output count, error output) return VS_ISCORRUPT, and property problems return
		/// VS_ISBROKEN.
		/// </summary>
		public override DTSValidationStatus Validate() {
			// The license check runs before any validation.
			this.componentHelper.VerifyLicensed();
			DTSValidationStatus dTSValidationStatus = base.Validate();
			if (dTSValidationStatus == DTSValidationStatus.VS_ISCORRUPT) {
				return dTSValidationStatus;
			} else {
				if (base.ComponentMetaData.InputCollection.Count != 1) {
					bool num;
					base.ErrorSupport.FireErrorWithArgs(-1071636454, out num, new object[] { 1 });
					return DTSValidationStatus.VS_ISCORRUPT;
				} else if (base.ComponentMetaData.OutputCollection.Count != 2) {
					bool num2;
					base.ErrorSupport.FireErrorWithArgs(-1071636456, out num2, new object[] { 2 });
					return DTSValidationStatus.VS_ISCORRUPT;
				} else {
					int[] outputParams = new int[2] {
						-1,-1
					};
					if (base.GetErrorOutputInfo(ref outputParams[0], ref outputParams[1])) {
						if (string.IsNullOrEmpty(this.Object)) {
							bool num3;
							base.ErrorSupport.FireErrorWithArgs(-1073548540, out num3, new object[] { Res.SforceDestination.ObjectNotSpecified });
							return DTSValidationStatus.VS_ISBROKEN;
						} else if (this.BatchSize <= 0 || ((this.Mode == ModeTypes.Regular && this.BatchSize > 200) || this.BatchSize > 10000)) {
							bool num4;
							base.ErrorSupport.FireErrorWithArgs(-1071636447, out num4, new object[] { "BatchSize" });
							return DTSValidationStatus.VS_ISBROKEN;
						} else if (this.Action == ActionTypes.Upsert && string.IsNullOrEmpty(this.ExternalId)) {
							bool num5;
							base.ErrorSupport.FireErrorWithArgs(-1073548540, out num5, new object[] { Res.SforceDestination.ExternalIdNotSpecified });
							return DTSValidationStatus.VS_ISBROKEN;
						} else {
							// Reported only when connected and external metadata validation is on.
							// An input with no external columns yet asks the designer to call
							// ReinitializeMetaData.
							if (this.sforceConnection != null && base.ComponentMetaData.ValidateExternalMetadata && base.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.Count == 0) {
								return DTSValidationStatus.VS_NEEDSNEWMETADATA;
							}
							IDTSInput100 iDTSInput = base.ComponentMetaData.InputCollection[0];
							if (iDTSInput.InputColumnCollection.Count == 0) {
								bool num6;
								base.ErrorSupport.FireErrorWithArgs(-1073548540, out num6, new object[] { string.Format(Res.Common.ColumnsNotMapped_1P, iDTSInput.Name) });
								return DTSValidationStatus.VS_ISBROKEN;
							} else {
								return dTSValidationStatus;
							}
						}
					} else {
						bool num7;
						base.ErrorSupport.FireErrorWithArgs(-939524088, out num7, new object[] { base.ComponentMetaData.InputCollection[0].ID });
						return DTSValidationStatus.VS_ISCORRUPT;
					}
				}
			}
		}

		/// <summary>
		/// Builds every per-run lookup from the current metadata. It must finish before the first
		/// ProcessInput, because the helper methods read these fields without null checks.
		/// </summary>
		public override void PreExecute() {
			base.PreExecute();
			this.logonInformation = false;
			this.logonWarning = false;

			IDTSInput100 input = base.ComponentMetaData.InputCollection[0];

			this.inputColumnsHash = new Hashtable();
			foreach (IDTSInputColumn100 column in input.InputColumnCollection) {
				this.inputColumnsHash[column.LineageID] = base.BufferManager.FindColumnByLineageID(input.Buffer, column.LineageID);
			}

			this.inputProcessor = new InputProcessor();
			Hashtable inputColumnsIndex = this.componentHelper.GetInputColumnsIndex();
			inputProcessor.SetColumns(inputColumnsIndex);
			// The property is read once here, because each property access goes back to the
			// metadata.
			this.ignoreNullValue = this.IgnoreNullValue;

			// Error output params
			IDTSOutput100 output = base.ComponentMetaData.OutputCollection[0];
			// The error output shares the input buffer, so its Id column is looked up in the input
			// buffer's layout. Both indexes are -1 when that output has no such column.
			this.errorIdColumnIndex = this.componentHelper.GetColumnBufferIndex(input.Buffer, output, SforceDestination.Consts.ErrorId);
			this.idColumnIndex = this.componentHelper.GetColumnBufferIndex(input.Buffer, output, SforceDestination.Consts.ErrorId);

			int inputColumnsCount = input.InputColumnCollection.Count;
			this.inputColumnsIndex = new Hashtable();
			this.externalFieldsMap = new Hashtable();
			// Keys are external column names, so BuildSObject and the bulk header use the field
			// names from ReinitializeMetaData rather than upstream column names.
			for (int i = 0; i < inputColumnsCount; i++) {
				IDTSInputColumn100 iDTSInputColumn = input.InputColumnCollection[i];
				IDTSExternalMetadataColumn100 externalMetadataColumnByColumnID = input.ExternalMetadataColumnCollection.GetObjectByID(iDTSInputColumn.ExternalMetadataColumnID);
				this.inputColumnsIndex[externalMetadataColumnByColumnID.Name] = base.BufferManager.FindColumnByLineageID(input.Buffer, iDTSInputColumn.LineageID);

				string valueAsString = ExtensionMethods.GetValueAsString(externalMetadataColumnByColumnID.CustomPropertyCollection, SforceDestination.Consts.ExternalId, "");
				// Only a reference column whose ExternalId property the user filled in becomes a
				// lookup. An empty value leaves the column sent as a plain field.
				if (!string.IsNullOrEmpty(valueAsString)) {
					SforceDestination.FieldExternalId fieldExternalId = new SforceDestination.FieldExternalId {
						RelationshipName = ExtensionMethods.GetValueAsString(externalMetadataColumnByColumnID.CustomPropertyCollection, SforceDestination.Consts.RelationshipName, ""),
						ReferenceType = ExtensionMethods.GetValueAsString(externalMetadataColumnByColumnID.CustomPropertyCollection, SforceDestination.Consts.ReferenceType, ""),
						ExternalId = valueAsString
					};
					this.externalFieldsMap[externalMetadataColumnByColumnID.Name] = fieldExternalId;
				}
			}
			this.xmlDocument = new XmlDocument();
			// Column indexes of the result output, keyed by column name.
			this.errorOutputParams = this.componentHelper.GetOutputColumnsIndexes(1);
		}

		/// <summary>
		/// Clears all per-run state so the next execution rebuilds it in PreExecute. Disposing the
		/// job makes the next run open a fresh bulk job.
		/// </summary>
		public override void PostExecute() {
			base.PostExecute();
			this.errorIdColumnIndex = -1;
			this.idColumnIndex = -1;
			this.inputColumnsIndex = null;
			this.errorOutputParams = null;
			this.externalFieldsMap = null;
			this.xmlDocument = null;
			this.errorOutputBuffer = null;
			this.inputColumnsHash = null;
			if (this.job != null) {
				this.job.Dispose();
				this.job = null;
			}
		}

		/// <summary>
		/// A connection still held from an earlier call is an error. ReleaseConnections must run
		/// between two acquisitions.
		/// </summary>
		public override void AcquireConnections(object transaction) {
			if (this.sforceConnection != null) {
				bool flag;
				base.ErrorSupport.FireError(-1071636470, out flag);
				throw new PipelineComponentHResultException(-1071636470);
			}
			IDTSRuntimeConnection100 iDTSRuntimeConnection;
			try {
				// The indexer throws when no runtime connection named SFORCE exists, and that is
				// reported as a missing connection.
				iDTSRuntimeConnection = base.ComponentMetaData.RuntimeConnectionCollection[SforceDestination.Consts.SforceConnection];
			} catch (Exception) {
				bool flag2;
				base.ErrorSupport.FireErrorWithArgs(-1071611878, out flag2, new object[] { SforceDestination.Consts.SforceConnection });
				throw new PipelineComponentHResultException(-1071611878);
			}
			Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManager100 connectionManager = iDTSRuntimeConnection.ConnectionManager;
			if (connectionManager == null) {
				bool flag3;
				base.ErrorSupport.FireErrorWithArgs(-1071611877, out flag3, new object[] { iDTSRuntimeConnection.ConnectionManagerID });
				throw new PipelineComponentHResultException(-1071611877);
			}
			try {
				// Both fields are assigned only after Connect succeeds. A failure is passed to
				// HandleAcquireConnectionError and leaves the component unconnected.
				ISforceConnection sforceConnection = (ISforceConnection) connectionManager.AcquireConnection((object) null);
				GzipSforceService conn = (GzipSforceService) sforceConnection.Connect();
				this.conn = conn;
				this.sforceConnection = sforceConnection;
			} catch (Exception e2) {
				this.componentHelper.HandleAcquireConnectionError(e2);
			}
		}

		public override void ReleaseConnections() {
			if (this.sforceConnection != null) {
				// Drops the service proxy before closing the connection that produced it.
				this.conn = null;
				this.sforceConnection.Close();
				this.sforceConnection = null;
			}
		}

		/// <summary>
		/// Runs once when the component is added. It wipes any existing metadata and creates
		/// properties, input and outputs from scratch.
		/// </summary>
		public override void ProvideComponentProperties() {
			base.ProvideComponentProperties();
			base.RemoveAllInputsOutputsAndCustomProperties();
			base.ComponentMetaData.ValidateExternalMetadata = true;
			this.componentHelper.SetDescriptionAndContactInfo(Res.SforceDestination.Description);
			this.componentHelper.SetRuntimeConnection(SforceDestination.Consts.SforceConnection, Res.SforceDestination.ConnectionDescription);
			this.componentHelper.SetComponentObjectReference();
			ExtensionMethods.NewHidden(base.ComponentMetaData.CustomPropertyCollection, SforceDestination.Consts.DtsComponentDesigner, this.GetComponentDesigner());
			ExtensionMethods.New(base.ComponentMetaData.CustomPropertyCollection, SforceDestination.Consts.Object, Res.SforceDestination.ObjectDescription, "", DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT).TypeConverter = Utils.GetTableEditor();
			// The default of 200 equals the Regular mode maximum, so a new component passes the
			// BatchSize check.
			ExtensionMethods.New(base.ComponentMetaData.CustomPropertyCollection, SforceDestination.Consts.BatchSize, Res.SforceDestination.BatchSizeDescription, 200, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
			ExtensionMethods.New(base.ComponentMetaData.CustomPropertyCollection, SforceDestination.Consts.Action, Res.SforceDestination.ActionDescription, SforceDestination.ActionTypes.Create, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT).TypeConverter = typeof(SforceDestination.ActionTypes).AssemblyQualifiedName;
			ExtensionMethods.New(base.ComponentMetaData.CustomPropertyCollection, SforceDestination.Consts.ExternalId, Res.SforceDestination.ExternalIdDescription, "", DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT).TypeConverter = this.GetExternalIdEditor();
			ExtensionMethods.New(base.ComponentMetaData.CustomPropertyCollection, SforceDestination.Consts.Mode, Res.SforceDestination.ModeDescription, SforceDestination.ModeTypes.Regular, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT).TypeConverter = typeof(SforceDestination.ModeTypes).AssemblyQualifiedName;
			ExtensionMethods.New(base.ComponentMetaData.CustomPropertyCollection, SforceDestination.Consts.JobIdVariable, Res.SforceDestination.JobIdVarDescription, "", DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT).TypeConverter = Utils.GetVariableEditor();
			ExtensionMethods.New(base.ComponentMetaData.CustomPropertyCollection, SforceDestination.Consts.Concurrency, Res.SforceDestination.ConcurrencyDescription, SforceDestination.ConcurrencyTypes.Parallel, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT).TypeConverter = typeof(SforceDestination.ConcurrencyTypes).AssemblyQualifiedName;
			ExtensionMethods.New(base.ComponentMetaData.CustomPropertyCollection, SforceDestination.Consts.IgnoreNullValue, Res.SforceDestination.IgnoreNullValueDescription, false, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
			ExtensionMethods.New(base.ComponentMetaData.CustomPropertyCollection, SforceDestination.Consts.BulkJobInfo, Res.SforceDestination.BulkJobInfoDescription, "", DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT).UITypeEditor = Utils.GetTextEditor();
			IDTSInput100 iDTSInput = base.ComponentMetaData.InputCollection.New();
			iDTSInput.Name = Res.SforceDestination.InputName;
			// HasSideEffects keeps the data flow engine from removing this destination when it has
			// no downstream consumers.
			iDTSInput.HasSideEffects = true;
			iDTSInput.ExternalMetadataColumnCollection.IsUsed = true;
			iDTSInput.ErrorOrTruncationOperation = Res.SforceDestination.CompleteOrNone;
			// By default a failed row fails the component. SetErrorParams_RegularAPI then gathers
			// all row errors of a batch into one exception.
			iDTSInput.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
			base.ComponentMetaData.UsesDispositions = true;
			// Added before the result output, so the error output gets index 0 and the result
			// output index 1. Every later lookup by position depends on this order.
			base.AddErrorOutput(Res.SforceDestination.ErrorOutput, iDTSInput.ID, 1);
			IDTSOutput100 iDTSOutput = base.ComponentMetaData.OutputCollection[0];
			this.componentHelper.AddErrorDescriptionToErrorOutput(iDTSOutput);
			this.AddResultOutput();
		}

		/// <summary>
		/// Rebuilds the external columns from describeSObject, which needs a connection and an
		/// Object value. Fields are sorted by name, then filtered by Action.
		/// </summary>
		public override void ReinitializeMetaData() {
			base.ReinitializeMetaData();
			Field[] fields = (from a in GetObjectFields()
							  orderby a.name
							  select a).ToArray<Field>();
			SforceDestination.ActionTypes action = this.Action;
			switch (action) {
				case SforceDestination.ActionTypes.Create:
				case SforceDestination.ActionTypes.Update:
				case SforceDestination.ActionTypes.Delete:
				case SforceDestination.ActionTypes.Upsert:
					break;
				default:
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, action));
			}
			// Create keeps createable fields, Update keeps idLookup or updateable fields, Delete
			// keeps only idLookup fields, and Upsert keeps a field with any of idLookup,
			// externalId, createable or updateable.
			RefreshColumn[] columns = (from a in fields
							  where
								(action == SforceDestination.ActionTypes.Create && a.createable) || (action == SforceDestination.ActionTypes.Update && (a.idLookup || a.updateable)) || (action == SforceDestination.ActionTypes.Delete && a.idLookup) || (action == SforceDestination.ActionTypes.Upsert && (a.idLookup || a.externalId || a.createable || a.updateable))
							  select CreateRefreshColumn(a)).ToArray<RefreshColumn>();
			// Result output columns are first pruned, then resynced with the main input, before
			// the external columns are refreshed.
			CompositeUtils.RemoveOutdatedOutputColumns(base.ComponentMetaData, 1);
			CompositeUtils.SyncOutputColumnsWithMainInput(base.ComponentMetaData, 1);
			this.componentHelper.RefreshExternalColumns(columns, true);
		}

		/// <summary>
		/// Converts one described field into an external column definition, with the DTS type,
		/// length, precision, scale and code page from GetDtsTypeFromField.
		/// </summary>
		private static RefreshColumn CreateRefreshColumn(Field field) {
			DataType dataType;
			int length, precision, scale, codePage;
			SforceConnection.GetDtsTypeFromField(field, out dataType, out length, out precision, out scale, out codePage);
			RefreshColumn column = new RefreshColumn {
				Name = field.name,
				DataType = dataType,
				Length = length,
				Precision = precision,
				Scale = scale,
				CodePage = codePage
			};
			// Reference fields get three editable properties. RelationshipName and the first entry
			// of referenceTo come from the describe, and ExternalId starts empty until the user
			// picks a lookup field. For a reference with several targets, only the first target is
			// recorded.
			if (field.type == fieldType.reference) {
				column.Properties = new PropertyDefinition[] {
					new PropertyDefinition {
						Name = SforceDestination.Consts.RelationshipName,
						Description = Res.SforceDestination.RelationshipNameDesc,
						Value = field.relationshipName
					},
					new PropertyDefinition {
						Name = SforceDestination.Consts.ReferenceType,
						Description = Res.SforceDestination.ReferenceTypeDesc,
						Value = field.referenceTo[0]
					},
					new PropertyDefinition {
						Name = SforceDestination.Consts.ExternalId,
						Description = Res.SforceDestination.ExternalIdDesc,
						Value = string.Empty
					}
				};
			}
			return column;
		}

		/// <summary>
		/// Creates the asynchronous result output with only the Id column.
		/// SyncOutputColumnsWithMainInput adds the copies of the input columns afterwards.
		/// </summary>
		private void AddResultOutput() {
			IDTSOutput100 iDTSOutput = base.ComponentMetaData.OutputCollection.New();
			iDTSOutput.Name = Res.SforceDestination.ResultOutput;
			IDTSOutputColumn100 iDTSOutputColumn = iDTSOutput.OutputColumnCollection.New();
			iDTSOutputColumn.Name = SforceDestination.Consts.ErrorId;
			iDTSOutputColumn.SetDataTypeProperties(DataType.DT_WSTR, 18, 0, 0, 0);
		}

		/// <summary>
		/// Attaching the main input adds matching columns to the result output, and detaching it
		/// removes the stale ones.
		/// </summary>
		public override void OnInputPathAttached(int inputID) {
			base.OnInputPathAttached(inputID);
			if (inputID == base.ComponentMetaData.InputCollection[0].ID) {
				CompositeUtils.SyncOutputColumnsWithMainInput(base.ComponentMetaData, 1);
			}
		}

		public override void OnInputPathDetached(int inputID) {
			base.OnInputPathDetached(inputID);
			if (inputID == base.ComponentMetaData.InputCollection[0].ID) {
				CompositeUtils.RemoveOutdatedOutputColumns(base.ComponentMetaData, 1);
			}
		}

		/// <summary>
		/// Supplies the object list for the Object property editor. describeGlobal runs once per
		/// connection manager ID on a connection that is opened here and closed in the finally
		/// block. The Action filter is applied on every call, so changing Action needs no new
		/// describe.
		/// </summary>
		string[] WelreRio.SqlServer.SSIS.ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager ConnMgr) {
			string connID = base.ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
			DescribeGlobalSObjectResult[] sobjects = (DescribeGlobalSObjectResult[]) caseCollection[connID];
			if (sobjects == null) {
				ISforceConnection connection = (ISforceConnection) ConnMgr.AcquireConnection(null);
				SforceService sforce = (SforceService) connection.Connect();
				try {
					DescribeGlobalResult describeGlobal = sforce.describeGlobal();
					caseCollection[connID] = sobjects = describeGlobal.sobjects;
				}
				finally {
					connection.Close();
				}
			}
			List<string> tables = new List<string>();
			ActionTypes action = Action;
			foreach (DescribeGlobalSObjectResult sobject in sobjects) {
				bool include = false;
				switch (action) {
					case ActionTypes.Create:
						include = sobject.createable;
						break;
					case ActionTypes.Update:
						include = sobject.updateable;
						break;
					case ActionTypes.Delete:
						include = sobject.deletable;
						break;
					case ActionTypes.Upsert:
						// Upsert lists only objects that are both createable and updateable.
						include = sobject.createable && sobject.updateable;
						break;
					default:
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, action));
				}
				if (include)
					tables.Add(sobject.name);
			}
			tables.Sort();
			return tables.ToArray();
		}

		/// <summary>
		/// Returns the names of fields marked externalId or idLookup, the candidates for the upsert
		/// key. Like GetObjectFields, it needs a connection and an Object value.
		/// </summary>
		public object[] GetExternalFields() {
			ArrayList arrayList = new ArrayList();
			Field[] objectFields = this.GetObjectFields();
			for (int i = 0; i < objectFields.Length; i++) {
				Field field = objectFields[i];
				if (field.externalId || field.idLookup) {
					arrayList.Add(field.name);
				}
			}
			return arrayList.ToArray();
		}

		/// <summary>
		/// Structural edits are refused, so the component keeps the single input and two outputs
		/// that Validate requires.
		/// </summary>
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID) {
			bool num;
			base.ErrorSupport.FireError(-1071611890, out num);
			throw new PipelineComponentHResultException(-1071611890);
		}

		public override void DeleteInput(int inputID) {
			bool num;
			base.ErrorSupport.FireError(-1071611888, out num);
			throw new PipelineComponentHResultException(-1071611888);
		}

		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID) {
			bool num;
			base.ErrorSupport.FireError(-1071611889, out num);
			throw new PipelineComponentHResultException(-1071611889);
		}

		public override void DeleteOutput(int outputID) {
			bool num;
			base.ErrorSupport.FireError(-1071611887, out num);
			throw new PipelineComponentHResultException(-1071611887);
		}

		public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description) {
			bool num;
			base.ErrorSupport.FireError(-1071611879, out num);
			throw new PipelineComponentHResultException(-1071611879);
		}

		public override void DeleteOutputColumn(int outputID, int outputColumnID) {
			bool num;
			base.ErrorSupport.FireError(-1071611880, out num);
			throw new PipelineComponentHResultException(-1071611880);
		}

		/// <summary>
		/// Sets the type properties of any output column as given, with no checks.
		/// </summary>
		public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType, int length, int precision, int scale, int codePage) {
			base.ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID).SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}

		[Browsable(false)]
		public static string ComponentDescription {
			get {
				return Res.SforceDestination.Description;
			}
		}

		[Browsable(false)]
		public static string ComponentDisplayName {
			get {
				return Res.SforceDestination.DisplayName;
			}
		}

		/// <summary>
		/// Each accessor reads the custom property on every call. Hot paths such as the per-row
		/// loops copy the value into a local first.
		/// </summary>
		internal string Object {
			get {
				return this.componentHelper.GetPropertyAsString(SforceDestination.Consts.Object, "");
			}
		}

		internal int BatchSize {
			get {
				return (int) this.componentHelper.GetProperty(SforceDestination.Consts.BatchSize).Value;
			}
		}

		internal SforceDestination.ActionTypes Action {
			get {
				return this.componentHelper.GetPropertyValue(SforceDestination.Consts.Action, SforceDestination.ActionTypes.Create);
			}
		}

		internal string ExternalId {
			get {
				return this.componentHelper.GetPropertyAsString(SforceDestination.Consts.ExternalId, "");
			}
		}

		internal SforceDestination.ModeTypes Mode {
			get {
				return this.componentHelper.GetPropertyValue(SforceDestination.Consts.Mode, SforceDestination.ModeTypes.Regular);
			}
		}

		internal string JobIdVariable {
			get {
				return this.componentHelper.GetPropertyAsString(SforceDestination.Consts.JobIdVariable, "");
			}
		}

		internal SforceDestination.ConcurrencyTypes Concurrency {
			get {
				return this.componentHelper.GetPropertyValue(SforceDestination.Consts.Concurrency, SforceDestination.ConcurrencyTypes.Parallel);
			}
		}

		internal bool IgnoreNullValue {
			get {
				return this.componentHelper.GetPropertyValue(SforceDestination.Consts.IgnoreNullValue, false);
			}
		}

		internal string BulkJobInfo {
			get {
				return this.componentHelper.GetPropertyAsString(SforceDestination.Consts.BulkJobInfo, "");
			}
		}

		/// <summary>
		/// Builds one sObject from the current row. Fields with values become XmlElements in Any,
		/// and null fields are either listed in fieldsToNull or, when ignoreNullValue is set, left
		/// out entirely, so an update leaves them unchanged.
		/// </summary>
		private sObject BuildSObject(PipelineBufferWS buffer, bool skipInputColumnId) {
			sObject result = new sObject();
			ArrayList arrayList = new ArrayList();
			ArrayList arrayList2 = new ArrayList();
			IDictionaryEnumerator enumerator = this.inputColumnsIndex.GetEnumerator();
			while (enumerator.MoveNext()) {
				DictionaryEntry dictionaryEntry = (DictionaryEntry) enumerator.Current;
				string text = (string) dictionaryEntry.Key;
				// For attachment rows, the content column is uploaded as a stream and must not
				// also appear as a field.
				if (skipInputColumnId && text == SforceDestination.Consts.InputColumnId) {
					continue;
				}
				int num = (int)dictionaryEntry.Value;
				string inputRecord_GetRegularAPI = getInputRecord_GetRegularAPI(buffer, num);
				if (inputRecord_GetRegularAPI == null) {
					if (!this.ignoreNullValue) {
						arrayList2.Add(text);
					}
				} else {
					XmlElement xmlElement = null;
					// A lookup becomes a nested element. For example, RelationshipName Parent,
					// ReferenceType Obj, ExternalId Key and value 42 produce Parent containing
					// type with text Obj and Key with text 42.
					if (this.externalFieldsMap.Contains(text)) {
						SforceDestination.FieldExternalId fieldExternalId = (SforceDestination.FieldExternalId) this.externalFieldsMap[text];
						xmlElement = this.xmlDocument.CreateElement(fieldExternalId.RelationshipName);
						XmlElement xmlElement2 = this.xmlDocument.CreateElement("type");
						xmlElement2.InnerText = fieldExternalId.ReferenceType;
						xmlElement.AppendChild(xmlElement2);
						XmlElement xmlElement3 = this.xmlDocument.CreateElement(fieldExternalId.ExternalId);
						xmlElement3.InnerText = inputRecord_GetRegularAPI;
						xmlElement.AppendChild(xmlElement3);
					} else {
						xmlElement = this.xmlDocument.CreateElement(text);
						xmlElement.InnerText = inputRecord_GetRegularAPI;
					}
					arrayList.Add(xmlElement);
				}
			}
			result.Any = (XmlElement[]) arrayList.ToArray(typeof(XmlElement));
			result.fieldsToNull = (string[]) arrayList2.ToArray(typeof(string));
			return result;
		}

		/// <summary>
		/// Sends the pending batch with the Action's call and hands the results to
		/// SetErrorParams_RegularAPI. The buffer must sit on the batch's last row, and an empty
		/// batch does nothing.
		/// </summary>
		private void ProcessInput_RegularAPI(PipelineBuffer updator, ArrayList objs, List<object[]> records) {
			if (objs.Count > 0) {
				sObject[] objs2 = (sObject[]) objs.ToArray(typeof(sObject));
				switch (this.Action) {
					case SforceDestination.ActionTypes.Create:
						SaveResult[] array = this.conn.create(objs2);
						this.SetErrorParams_RegularAPI(updator, array, records);
						break;
					case SforceDestination.ActionTypes.Update:
						SaveResult[] array2 = this.conn.update(objs2);
						this.SetErrorParams_RegularAPI(updator, array2, records);
						break;
					case SforceDestination.ActionTypes.Delete:
						// Delete sends only the text of each object's first element as the record
						// id.
						int num = objs2.Length;
						string[] array3 = new string[num];
						for (int i = 0; i < num; i++) {
							array3[i] = objs2[i].Any[0].InnerText;
						}
						DeleteResult[] objs3 = this.conn.delete(array3);
						this.SetErrorParams_RegularAPI(updator, objs3, records);
						break;
					case SforceDestination.ActionTypes.Upsert:
						UpsertResult[] array4 = this.conn.upsert(this.ExternalId, objs2);
						this.SetErrorParams_RegularAPI(updator, array4, records);
						break;
					default:
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, this.Action));
				}
				// Both lists are cleared only after the results are applied, so records[i] still
				// lines up with result i during SetErrorParams_RegularAPI.
				records.Clear();
				objs.Clear();
			}
		}

		/// <summary>
		/// Applies one result per batch row, in order. It rewinds the buffer to the batch's first
		/// row, routes each row to the result or error output, then leaves the cursor on the
		/// batch's last row. objs is never empty when called, because every caller checks the count
		/// first.
		/// </summary>
		private void SetErrorParams_RegularAPI(PipelineBuffer buffer, object[] objs, List<object[]> records) {
			IDTSInput100 iDTSInput = base.ComponentMetaData.InputCollection[0];
			IDTSOutput100 iDTSOutput = base.ComponentMetaData.OutputCollection[0];
			IDTSOutput100 iDTSOutput2 = base.ComponentMetaData.OutputCollection[1];
			int num = objs.Length;
			StringBuilder stringBuilder = new StringBuilder();
			try {
				// With the cursor on the last batch row, moving back num - 1 rows reaches the
				// first one. For example, three results ending at row 9 start at row 7.
				buffer.CurrentRow -= num - 1;
			} catch {
				// If the relative move throws, the batch is taken as the last num rows of the
				// buffer, which is where the flush after the row loop leaves it.
				buffer.CurrentRow = buffer.RowCount - num;
			}
			int num2 = 0;
			// The result kind is taken from the first element. Every element of one call has the
			// same type.
			if (objs[0] is SaveResult) {
				num2 = 1;
			}
			if (objs[0] is DeleteResult) {
				num2 = 2;
			}
			if (objs[0] is UpsertResult) {
				num2 = 3;
			}
			for (int i = 0; i < num; i++) {
				object obj = objs[i];
				int columnIndex = -1;
				int rowIndex = -1;
				string text = string.Empty;
				Error[] array = null;
				switch (num2) {
					case 1:
						SaveResult saveResult = (SaveResult) obj;
						text = saveResult.id;
						array = saveResult.errors;
						break;
					case 2: {
						DeleteResult deleteResult = (DeleteResult) obj;
						text = deleteResult.id;
						array = deleteResult.errors;
						break;
					}
					case 3: {
						UpsertResult upsertResult = (UpsertResult) obj;
						text = upsertResult.id;
						array = upsertResult.errors;
						// On a redirected upsert success, the error Id column is set to Created or
						// Updated before the returned id is written below.
						if (array == null && iDTSInput.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow && this.errorIdColumnIndex != -1) {
							buffer[this.errorIdColumnIndex] = upsertResult.created ? "Created" : "Updated";
						}
						break;
					}
				}
				if (this.idColumnIndex != -1) {
					buffer[this.idColumnIndex] = text as object;
				}
				// A null errors array means success. The row counts as written and, when the
				// result output is attached, is copied there with the returned id.
				if (array == null) {
                    IncrementRowsWritten(1);
					if (this.errorOutputBuffer != null) {
						this.errorOutputBuffer.AddRow();
						CompositeUtils.InsertInputToOutput(records[i], this.inputColumnsHash, iDTSOutput2, this.errorOutputParams, this.errorOutputBuffer);
						int num3 = (int)this.errorOutputParams[SforceDestination.Consts.ErrorId];
						if (num3 != -1 && text != string.Empty) {
							this.errorOutputBuffer[num3] = text;
						}
					} else if (this.idColumnIndex != -1 && !string.IsNullOrEmpty(text) && iDTSInput.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow) {
						buffer.DirectErrorRow(iDTSOutput.ID, columnIndex, rowIndex);
					}
				} else {
					string errorDesc = this.GetErrorDesc(array);
					DTSRowDisposition errorRowDisposition = iDTSInput.ErrorRowDisposition;
					// Under RD_IgnoreFailure a failed row is skipped silently. Under
					// fail-component each error is recorded with its one-based row, and everything
					// is thrown together after the loop so every result is consumed first.
					if (errorRowDisposition != DTSRowDisposition.RD_RedirectRow) {
						if (errorRowDisposition == DTSRowDisposition.RD_FailComponent) {
							stringBuilder.Append(Environment.NewLine).Append(string.Format("At Row:{0} ", buffer.CurrentRow + 1)).Append(errorDesc);
						}
					} else {
						this.componentHelper.SetErrorColumn(buffer, this.errorIdColumnIndex, errorDesc);
						Error error = array[0];
						// columnIndex carries the status code as the error code, and rowIndex
						// carries the lineage ID of the first field named in the error. They match
						// the errorCode and errorColumn arguments of DirectErrorRow.
						columnIndex = (int) error.statusCode;
						if (error.fields != null && error.fields.Length != 0) {
							rowIndex = this.GetInputColumnLineageID(error.fields[0]);
						}
						buffer.DirectErrorRow(iDTSOutput.ID, columnIndex, rowIndex);
					}
				}
				buffer.NextRow();
			}
			try {
				// NextRow left the cursor one past the batch, so stepping back lets the caller's
				// next NextRow continue with the first unsent row. For a batch of rows 7 to 9, the
				// cursor goes back to 9 and the caller resumes at 10.
				buffer.CurrentRow--;
			} catch {
			}
			if (iDTSInput.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent && stringBuilder.Length > 0) {
				throw new Exception(stringBuilder.ToString());
			}
		}

		/// <summary>
		/// Formats one line per error, such as "Message: m; StatusCode: s; Fields: A; B", with the
		/// lines joined by newlines.
		/// </summary>
		private string GetErrorDesc(Error[] errors) {
			StringBuilder stringBuilder = new StringBuilder();
			int num = errors.Length;
			for (int i = 0; i < num; i++) {
				Error error = errors[i];
				string text = string.Format("Message: {0}; StatusCode: {1}", error.message, error.statusCode);
				if (error.fields != null && error.fields.Length != 0) {
					text += string.Format("; Fields: {0}", string.Join("; ", error.fields));
				}
				if (stringBuilder.Length > 0) {
					stringBuilder.AppendLine();
				}
				stringBuilder.Append(text);
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Stored in the hidden DtsComponentDesigner property by both ProvideComponentProperties
		/// and Initialize.
		/// </summary>
		private string GetComponentDesigner() {
			return ExtensionMethods.GetType(this).AssemblyQualifiedName;
		}

		/// <summary>
		/// Type converter string for the ExternalId property, naming the GetExternalFieldsForm
		/// editor in the UI assembly.
		/// </summary>
		private string GetExternalIdEditor() {
			return "FORMBUILDER;WelreRio.SqlServer.SSIS.SforceTypeEditors, WelreRio.SSISPlus.UI.2016, " +
				"Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16CF490BB80C34EA;GetExternalFieldsForm|||UITYPE_FORM";
		}

		/// <summary>
		/// Calls describeSObject on every call, with no caching. A missing Object value and a
		/// missing connection both throw with the same HRESULT.
		/// </summary>
		internal Field[] GetObjectFields() {
			string objectName = this.Object;
			if (string.IsNullOrEmpty(objectName)) {
				throw new PipelineComponentHResultException(Res.SforceDestination.ObjectNotSpecified, -1071628250);
			}
			if (this.sforceConnection == null) {
				throw new PipelineComponentHResultException(Res.Common.NoConnectionForMetadata, -1071628250);
			}
			return this.conn.describeSObject(objectName).fields;
		}

		/// <summary>
		/// Returns at most 100 names starting at startIndex. With 250 entries and startIndex 200 it
		/// returns 50. startIndex must not exceed describes.Length, or the array size goes
		/// negative.
		/// </summary>
		private string[] GetObjectFields_Range(DescribeGlobalSObjectResult[] describes, int startIndex) {
			int num = Math.Min(100, describes.Length - startIndex);
			string[] array = new string[num];
			for (int i = 0; i < num; i++) {
				array[i] = describes[startIndex + i].name;
			}
			return array;
		}

		/// <summary>
		/// Walks one buffer, collecting sObjects and the matching raw input values side by side so
		/// that index i of each refers to the same row. A batch is flushed when it reaches
		/// BatchSize and once more after the last row.
		/// </summary>
		private void ProcessInput_RegularAPI(PipelineBufferWS buffer) {
			ArrayList arrayList = new ArrayList();
			List<object[]> list = new List<object[]>();
			string objectName = this.Object;
			long batchSize = BatchSize;
			while (buffer.Wrapped.NextRow()) {
				inputProcessor.NextInput();
				object[] inputData = inputProcessor.GetInputData();
				BlobColumn blobColumn = this.FindAttachmentColumn(buffer, objectName);
				// Attachments are uploaded one by one unless the connection commits all or none.
				// In that case they are prepared and sent within the normal batch instead.
				bool flag = blobColumn != null && !this.sforceConnection.CommitAllOrNone;
				// Before a single upload, the pending batch is flushed with the cursor on the
				// previous row, so its rewind covers exactly those rows. The cursor is then
				// restored. With rows 5 and 6 pending on row 7, the flush runs from 6, and the
				// cursor returns to 7.
				if (flag && arrayList.Count > 0) {
					int currentRow = buffer.Wrapped.CurrentRow;
					try {
						buffer.Wrapped.CurrentRow = currentRow - 1;
						this.ProcessInput_RegularAPI(buffer.Wrapped, arrayList, list);
					}
					finally {
						buffer.Wrapped.CurrentRow = currentRow;
					}
				}
				sObject sObject;
				if (blobColumn != null) {
					using (Stream stream = this.GetAttachmentStream(buffer, blobColumn)) {
						sObject sObject2 = this.BuildSObject(buffer, true);
						sObject2.type = objectName;
						long length = stream.Length;
						if (flag) {
							this.componentHelper.FireInformation(string.Format(Res.SforceDestination.AttachmentUpload, length));
							SaveResult saveResult = this.conn.CreateContentVersion(sObject2, stream, length);
							// The single-row result is applied at the current row, and continue
							// keeps the uploaded row out of the batch.
							this.SetErrorParams_RegularAPI(buffer.Wrapped, new SaveResult[] {
								saveResult
							}, new List<object[]> {
								inputData
							});
							continue;
						}
						// Under all-or-none, the prepared object joins the batch and is committed
						// with the other rows.
						sObject = this.conn.PrepareContentVersion(sObject2, stream, length);
					}
				} else {
					sObject = this.BuildSObject(buffer, false);
					sObject.type = objectName;
				}
				list.Add(inputData);
				arrayList.Add(sObject);
				// At this point the cursor is on the batch's last row, which is what the result
				// handling expects.
				if ((long) arrayList.Count >= batchSize) {
					this.ProcessInput_RegularAPI(buffer.Wrapped, arrayList, list);
				}
			}
			// Flushes the rows left after the buffer's last row. It does nothing when the batch is
			// empty.
			this.ProcessInput_RegularAPI(buffer.Wrapped, arrayList, list);
		}

		/// <summary>
		/// Binary columns are read through a BlobStream. DT_TEXT and DT_NTEXT content must be
		/// Base64 text, which is decoded into a read-only MemoryStream.
		/// </summary>
		private Stream GetAttachmentStream(PipelineBufferWS buffer, BlobColumn blobColumn) {
			if (blobColumn.ColumnInfo.DataType != Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT && blobColumn.ColumnInfo.DataType != Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT) {
				return new BlobStream(blobColumn);
			}
			byte[] buffer2 = Convert.FromBase64String(buffer.GetString((int)this.inputColumnsIndex[SforceDestination.Consts.InputColumnId]));
			return new MemoryStream(buffer2, false);
		}

		/// <summary>
		/// Returns the content column only for a ContentVersion create with a usable InputColumnId
		/// value. Every other case returns null, and the row is sent as an ordinary record. Each
		/// reason for skipping is warned about at most once per run.
		/// </summary>
		private BlobColumn FindAttachmentColumn(PipelineBufferWS buffer, string objectName) {
			if (objectName != "ContentVersion" || Action != ActionTypes.Create) {
				return null;
			}
			if (!inputColumnsIndex.ContainsKey(SforceDestination.Consts.InputColumnId)) {
				FireAttachmentWarning(Res.SforceDestination.AttachmentWarning1);
				return null;
			}
			int bufferColumnIndex = (int)inputColumnsIndex[SforceDestination.Consts.InputColumnId];
			// The null check runs per row, so a row with no content is still created, just without
			// a file.
			if (buffer.IsNull(bufferColumnIndex)) {
				FireAttachmentWarning(Res.SforceDestination.AttachmentWarning2);
				return null;
			}
			DataType columnType = buffer.GetColumnType(bufferColumnIndex);
			if (columnType != Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_IMAGE && columnType != Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT &&
				columnType != Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT && columnType != Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BYTES) {
				FireAttachmentWarning(Res.SforceDestination.AttachmentWarning3 + columnType + Res.SforceDestination.AttachmentWarning4);
				return null;
			}
			return buffer.Wrapped[bufferColumnIndex] as BlobColumn;
		}

		/// <summary>
		/// Fires a one-time summary of the mode and attachment settings, but only when the object
		/// is ContentVersion or an InputColumnId column is mapped.
		/// </summary>
		private void FireLogonInformation() {
			if (this.logonInformation || this.Object != "ContentVersion" && !this.inputColumnsIndex.ContainsKey(SforceDestination.Consts.InputColumnId)) {
				return;
			}
			this.logonInformation = true;
			// REST support is reported as false when no connection is held.
			bool flag = this.conn != null && conn.SupportsRestContentVersionUpload;
			componentHelper.FireInformation(
				Res.Common.Mode + ": " + Mode + "; " +
				Res.SforceDestination.Object + ": " + Object + "; " +
				Res.SforceDestination.Action + ": " + Action + "; " +
				Res.SforceDestination.ProcessAttachment + ": " + this.inputColumnsIndex.ContainsKey(SforceDestination.Consts.InputColumnId) + "; " +
				Res.SforceDestination.AttachmentInRest + ": " + flag + "; " +
				Res.SforceDestination.AllOrNoneHeader + ": " + sforceConnection.CommitAllOrNone + "; " +
				Res.SforceDestination.AttachmentMultipartUpload + ": " + (sforceConnection.MultipartUploadSize == 0 ? Res.SforceDestination.AttachmentMultipartUploadOff : Res.SforceDestination.AttachmentMultipartUploadOn + (sforceConnection.MultipartUploadSize * 1000 * 1000) + Res.SforceDestination.AttachmentMultipartUploadBytes) + "; " +
				Res.SforceDestination.AttachmentMultipartAllowedSize + ": 2 GB; " +
				Res.SforceDestination.AttachmentMultipartMaxChunks + ": 3500");
		}

		/// <summary>
		/// Only the first warning of a run is shown, so later reasons for skipping an attachment go
		/// unreported.
		/// </summary>
		private void FireAttachmentWarning(string warning) {
			if (logonWarning)
				return;
			logonWarning = true;
			componentHelper.FireInformation(Res.SforceDestination.AttachmentWarning + warning);
		}

		/// <summary>
		/// Opens the bulk job on first use and reuses it for the rest of the run. The header is
		/// built by enumerating the same unchanged Hashtable that ProcessInput_BulkAPI enumerates
		/// for values, so header and values line up.
		/// </summary>
		private Job GetJob() {
			if (this.job != null) {
				return this.job;
			}
			this.job = new Job(this.conn);
			ArrayList arrayList = new ArrayList();
			foreach (DictionaryEntry dictionaryEntry in this.inputColumnsIndex) {
				string text = (string) dictionaryEntry.Key;
				if (externalFieldsMap.Contains(text)) {
					SforceDestination.FieldExternalId fieldExternalId = (SforceDestination.FieldExternalId) this.externalFieldsMap[text];
					// A lookup header is Relationship.ExternalId, wrapped as Type[...] when a
					// reference type is set. For example, Parent, Key and Obj give
					// Obj[Parent.Key].
					text = string.Format("{0}.{1}", (object)fieldExternalId.RelationshipName, (object)fieldExternalId.ExternalId);
					if (!string.IsNullOrEmpty(fieldExternalId.ReferenceType)) {
						text = string.Format("{0}[{1}]", (object)fieldExternalId.ReferenceType, (object)text);
					}
				}
				arrayList.Add(text);
			}
			string text2 = this.BulkJobInfo;
			bool num = this.Mode == ModeTypes.BulkBinary;
			// A non-empty BulkJobInfo is sent as the jobInfo exactly as written and replaces the
			// generated one, including its operation, object and concurrency.
			if (string.IsNullOrEmpty(text2)) {
				string text3 = num ? "ZipCSV" : "CSV";
				switch (this.Action) {
					case ActionTypes.Create:
						text2 = string.Format(SforceDestination.Consts.JobInfo_4P, "insert", this.Object, this.Concurrency, text3);
						break;
					case ActionTypes.Update:
						text2 = string.Format(SforceDestination.Consts.JobInfo_4P, "update", this.Object, this.Concurrency, text3);
						break;
					case ActionTypes.Delete:
						text2 = string.Format(SforceDestination.Consts.JobInfo_4P, "delete", this.Object, this.Concurrency, text3);
						break;
					case ActionTypes.Upsert:
						text2 = string.Format(SforceDestination.Consts.JobInfoUpsert_5P, "upsert", this.Object, this.ExternalId, this.Concurrency, text3);
						break;
					default:
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, this.Action));
				}
			}
			// OpenWrite returns the job id. When JobIdVariable is set, the id is written into that
			// variable under a write lock that is released even if the assignment throws.
			string text4 = this.job.OpenWrite(text2, (string[]) arrayList.ToArray(typeof(string)), num);
			if (!string.IsNullOrEmpty(this.JobIdVariable)) {
				Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariables100 vars = null;
				base.VariableDispenser.LockOneForWrite(this.JobIdVariable, ref vars);
				try {
					vars[this.JobIdVariable].Value = (object) text4;
				}
				finally {
					vars.Unlock();
				}
			}
			return this.job;
		}

		/// <summary>
		/// Adds each row of the buffer to the bulk job, in the same column order as the header, and
		/// sends a batch whenever the job holds BatchSize records. Returns the number of records
		/// sent.
		/// </summary>
		private uint ProcessInput_BulkAPI(PipelineBufferWS buffer) {
			uint num = 0u;
			Job job = null;
			long batchSize = BatchSize;
			List<object[]> list = new List<object[]>();
			while (buffer.Wrapped.NextRow()) {
				inputProcessor.NextInput();
				list.Add(inputProcessor.GetInputData());
				if (job == null) {
					job = this.GetJob();
				}
				ArrayList arrayList = new ArrayList();
				foreach (DictionaryEntry dictionaryEntry in this.inputColumnsIndex) {
					int num2 = (int)dictionaryEntry.Value;
					object value;
					DataType columnType = buffer.GetColumnType(num2);
					// Binary columns are read whole as byte arrays. Every other type goes through
					// the same string conversion as the regular path, so dates become UTC XML
					// strings.
					if (columnType == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BYTES || columnType == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_IMAGE) {
						BlobColumn blobColumn = (BlobColumn) buffer.Wrapped[num2];
						value = blobColumn.GetBlobData(0, (int)blobColumn.Length);
					} else {
						value = getInputRecord_GetRegularAPI(buffer, num2);
					}
					// With IgnoreNullValue a null becomes an empty string. Otherwise the null is
					// passed on to AddRecord.
					if (value == null && this.ignoreNullValue) {
						value = "";
					}
					arrayList.Add(value);
				}
				job.AddRecord(arrayList.ToArray());
				if ((long)job.RecordsCount >= batchSize) {
					num += this.ProcessInput_BulkAPI(buffer.Wrapped, list);
				}
			}
			num += this.ProcessInput_BulkAPI(buffer.Wrapped, list);
			return num;
		}

		/// <summary>
		/// Sends the job's pending records as one batch. Each row gets a result that carries the
		/// returned id and no errors, so every row counts as written and goes to the result output.
		/// The records list is cleared even when there was nothing to send.
		/// </summary>
		private uint ProcessInput_BulkAPI(PipelineBuffer updator, List<object[]> records) {
			uint num = 0u;
			if (this.job != null && this.job.RecordsCount > 0) {
				num = this.job.RecordsCount;
				string jobID = this.job.SendBatch();
				SaveResult[] array = new SaveResult[(int)num];
				int num2 = 0;
				while ((long)num2 < (long)((ulong)num)) {
					array[num2] = new SaveResult();
					array[num2].id = jobID;
					num2++;
				}
				this.SetErrorParams_RegularAPI(updator, array, records);
			}
			records.Clear();
			return num;
		}

		/// <summary>
		/// Maps a field name from an error to the lineage ID of the input column mapped to it.
		/// Returns -1 when the field has no external column or no mapped input.
		/// </summary>
		private int GetInputColumnLineageID(string externalField) {
			int result = -1;
			IDTSInput100 input = base.ComponentMetaData.InputCollection[0];
			IDTSExternalMetadataColumn100 extColumn = ExtensionMethods.FindByName(input.ExternalMetadataColumnCollection, externalField);
			if (extColumn != null) {
				IDTSInputColumn100 inputColumn = ExtensionMethods.GetInputColumnByExternalID(input.InputColumnCollection, extColumn.ID);
				if (inputColumn != null){
					result = inputColumn.LineageID;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns null for a null value, which callers turn into fieldsToNull, an empty string or
		/// an omitted field. Dates are converted to UTC with XmlConvert, and other types go through
		/// GetString on the wrapper that ProcessInput builds with the invariant culture.
		/// </summary>
		private string getInputRecord_GetRegularAPI(PipelineBufferWS buffer, int columnId) {
			string result = null;
			if (buffer.IsNull(columnId)) {
				return result;
			}
			Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType columnType = buffer.GetColumnType(columnId);
			if (columnType == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP) {
				result = XmlConvert.ToString(buffer.Wrapped.GetDateTime(columnId), XmlDateTimeSerializationMode.Utc);
			} else {
				result = buffer.GetString(columnId);
			}
			return result;
		}

		/// <summary>
		/// Adds nothing of its own. PreExecute gives it the column map, each buffer is queued in
		/// ProcessInput, and each row is read with NextInput followed by GetInputData.
		/// </summary>
		internal sealed class InputProcessor : CompositeInputProcessor {

			public InputProcessor() {
			}
		}

		/// <summary>
		/// Lookup settings of one reference column, copied from its external column's custom
		/// properties in PreExecute.
		/// </summary>
		private struct FieldExternalId {
			public string RelationshipName;
			public string ReferenceType;
			public string ExternalId;
		}
	}
}
