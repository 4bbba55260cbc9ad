using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

using WelreRio.SqlServer.SSIS.Attributes;
using WelreRio.SharePoint;
using WelreRio.SharePoint.Lists;

namespace WelreRio.SqlServer.SSIS
{
	[DtsPipelineComponent(
		ComponentType=ComponentType.DestinationAdapter,
		IconResource="SharePoint.Destination.Icon.ico",
		LocalizationType=typeof(SharePointDestination))]
	[DataFlowDynamic]
	[ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SharePointDestination : PipelineComponent
	{
		// Implementation notes:
		//	http://msdn.microsoft.com/en-us/library/ms136005.aspx

		#region SSIS Package Constants

		/// <summary>
		/// SSIS constants
		/// </summary>
		internal static class Consts
		{
			public const string ComponentObject = "ComponentObject";
			public const string SharePointConnection = "SHAREPOINT";
			public const string List = "DestinationList";
			public const string ErrorDescription = "ErrorDescription";
			public const string Action = "Action";
			public const string AttributeType = "AttributeType";
			public const string BatchSize = "BatchSize";

			public const int MaxBatchSize = 500;

			public const string Batch_1P = "<Batch OnError=\"Continue\" ListVersion=\"1\" ViewName=\"\">{0}</Batch>";
			public const string MethodItem_3P = "<Method ID=\"{0}\" Cmd=\"{1}\">{2}</Method>";
			public const string Field_2P = "<Field Name=\"{0}\">{1}</Field>";

			public const string IdField = "ID";
		}

		#endregion

		/// <summary>
		/// Helper object
		/// </summary>
		private ComponentHelper m_helper;
		
		/// <summary>
		/// SharePoint connection object
		/// </summary>
		private IConnection m_connection;

		/// <summary>
		/// SharePoint lists service.
		/// </summary>
		private WelreRio.SharePoint.Connection.ListsEx m_listsService;

		/// <summary>
		/// All available tables
		/// </summary>
		private ArrayList m_tables;
		private string m_prevTablesID = string.Empty;

		/// <summary>
		/// Culture object
		/// </summary>
		private CultureInfo m_culture;
		
		/// <summary>
		/// Encoding object
		/// </summary>
		private Encoding m_encoding;
		
		/// <summary>
		/// Batch method items combined together.
		/// </summary>
		private StringBuilder m_sbBatch;

		/// <summary>
		/// Buffer indexes of the input columns by field id.
		/// </summary>
		private Hashtable m_inputIdx;

		/// <summary>
		/// Buffer index of the error description column.
		/// </summary>
		private int m_idxErrorDesc = -1;

		/// <summary>
		/// Constructor
		/// </summary>
		public SharePointDestination()
		{
			// Helper
			m_helper = new ComponentHelper(this);
		}

		/// <summary>
		///		Meta-data Initialization. Should be called post-deserialization to initialize static component information.
		/// For example, if a component has a list of values that it will provide or expect for a specific property name,
		/// this method should be used to populate that list of values
		/// </summary>
		/// <remarks>
		///		See SDK for more information on implementation details and requirements
		/// </remarks>
		public override void Initialize()
		{
			base.Initialize();

			// Add our version information
			try
			{
				// Check license
				m_helper.CheckLicense();

				// Component object reference
				IDTSCustomProperty90 property = null;
				property = m_helper.GetProperty(Consts.ComponentObject);
				// The component stores itself in this property so that editors can find this
				// instance through the metadata.
				property.Value = this;

				// List type converter fills up the dropdown with table names.
				property = m_helper.GetProperty(Consts.List);
				property.TypeConverter = Utils.GetTableEditor();

				// Action type converter
				property = m_helper.GetProperty(Consts.Action);
				property.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
			}
			catch (ApplicationException ex)
			{
				bool cancel = false;
				ErrorSupport.FireErrorWithArgs(
					(int)CZDTSComponentMetaDataErrorCodes.DTS_ValInfo_VarExecValueFormatProblem,
					out cancel, ex.Message);

				// Only an ApplicationException, such as a failed license check, stops
				// initialization. Any other exception is swallowed, and the rest of the property
				// setup is skipped.
				throw new PipelineComponentHResultException(CZDTSComponentMetaDataErrorCodes.DTS_E_VALIDATE_XML);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		///		Main worker of the Data Flow. Task of the method is to process a data stream buffer.
		///		Various properties can be checked to determine how processing should occur
		///	(for example its best performance to allow EU to allocate and promote input buffers if that is available.
		///	When PipelineBuffer.IsStorageAllocatedLocally is false it means its not possible and the component is required
		///	to detach and return any input buffers that are passed in the call
		/// </summary>
		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			bool fireAgain = false;

			try
			{
                // Use wrapped buffer as it provides more functionality
                PipelineBufferWS bufferWS = new PipelineBufferWS(
                    buffer,
                    CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID));

				// Track performance
				uint totalRecords = 0;

				// Obtain batch size
				int batchSize = this.BatchSize;

				// Obtain action
				ActionTypes action = this.Action;

				// Obtain update type indexes
				int idxUpdateID = -1;
				if (action != ActionTypes.Create)
				{
					// Update and Delete cannot address items without an ID column. Missing this
					// mapping fails the whole buffer before any row is sent.
					if (m_inputIdx.Contains(Consts.IdField) == false)
					{
						throw new Exception(Res.SpDestination.IdFieldNotFound);
					}
					idxUpdateID = (int)m_inputIdx[Consts.IdField];
				}

				// Main while loop.
				m_sbBatch.Length = 0;
				int cmdID = 1;
				while (buffer.NextRow())
				{
					// Build row update
					string cmd = String.Empty;	// operation type - New, Update, Delete
					string fld = String.Empty;	// fields set

					// build command fields
					switch (action)
					{
						case ActionTypes.Create:
							cmd = "New";
							// A new item carries the ID field with the value "New". The real ID is
							// assigned by the server.
							fld = String.Format(CultureInfo.InvariantCulture, Consts.Field_2P,
								Consts.IdField,	"New");
							// Create keeps every mapped column, including ID if it is mapped, so a
							// mapped ID column adds a second ID field to the Method.
							fld += _GetUpdateFields(bufferWS, false); // dont skip ids
							break;

						case ActionTypes.Update:
							cmd = "Update";
							fld = String.Format(CultureInfo.InvariantCulture,  Consts.Field_2P,
								Consts.IdField,	SecurityElement.Escape(_GetBufferValue(bufferWS, idxUpdateID)));
							fld += _GetUpdateFields(bufferWS, true); // skip ids
							break;

						case ActionTypes.Delete:
							cmd = "Delete";
							fld = String.Format(CultureInfo.InvariantCulture,  Consts.Field_2P,
								Consts.IdField,	SecurityElement.Escape(_GetBufferValue(bufferWS, idxUpdateID)));
							break;

						default:
							throw new Exception(
								String.Format(CultureInfo.InvariantCulture, Res.Common.UnhandledType_1P, action));
					}

					// build command item
					m_sbBatch.Append(String.Format(CultureInfo.InvariantCulture, Consts.MethodItem_3P,
						cmdID, cmd, fld));
					cmdID++;

					// A batch is sent once cmdID passes batchSize, so each call carries at most
					// batchSize Methods, and Method IDs start again at 1. With a batch size of
					// 200, rows 1 to 200 go in the first call and row 201 begins the next one with
					// ID 1.
					if (cmdID > batchSize)
					{
						// The batch is sent while the buffer is still on the last row appended.
						// _SetupData moves back from that position, so this call must come before
						// the next NextRow.
						totalRecords += _SetupData(buffer);
						cmdID = 1;
					}
				}

				// dont forget the remaining data
				totalRecords += _SetupData(buffer);

				// Manually set actual rows output.
				ComponentMetaData.IncrementPipelinePerfCounter(
					(int)CZDTSPipelinePerfCountersConstants.DTS_PIPELINE_COUNTER_ROWSWRITTEN,
					totalRecords);
			}
			catch (Exception ex)
			{
				fireAgain = false;
				ErrorSupport.FireErrorWithArgs(
					(int)CZDTSComponentMetaDataErrorCodes.DTS_ValInfo_VarExecValueFormatProblem,
					out fireAgain, ex.Message);

				// Log error
				fireAgain = false;
				ErrorSupport.FireErrorWithArgs(
					(int)CZDTSComponentMetaDataErrorCodes.DTS_E_PROCESSINPUTFAILED,
					out fireAgain, ComponentMetaData.IdentificationString);

				throw new PipelineComponentHResultException(
					CZDTSComponentMetaDataErrorCodes.DTS_E_PROCESSINPUTFAILED);
			}
		}

		/// <summary>
		///		Validates the component metadata and properties.
		/// </summary>
		public override DTSValidationStatus Validate()
		{
			// Validate component
			DTSValidationStatus status = base.Validate();
			if (status == DTSValidationStatus.VS_ISCORRUPT)
			{
				return status;
			}

			bool fireAgain;
			if (ComponentMetaData.InputCollection.Count != 1)
			{
				ErrorSupport.FireErrorWithArgs(
					(int)CZDTSComponentMetaDataErrorCodes.DTS_E_INCORRECTNUMBEROFINPUTS,
					out fireAgain, 1);

				return DTSValidationStatus.VS_ISCORRUPT;
			}
			if (ComponentMetaData.OutputCollection.Count != 1)
			{
				ErrorSupport.FireErrorWithArgs(
					(int)CZDTSComponentMetaDataErrorCodes.DTS_E_INCORRECTNUMBEROFOUTPUTS,
					out fireAgain, 1);
				
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			int inputID = -1;
			int outputID = -1;
			if (!GetErrorOutputInfo(ref inputID, ref outputID))
			{
				ErrorSupport.FireErrorWithArgs(
					(int)CZDTSComponentMetaDataErrorCodes.DTS_E_NOINPUTTOOUTPUTOURETLINKINFO,
					out fireAgain, ComponentMetaData.InputCollection[0].ID);
				
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			// Validate container properties

			if (String.IsNullOrEmpty(this.List))
			{
				ErrorSupport.FireError(
					(int)CZDTSComponentMetaDataErrorCodes.DTS_E_SPECIFYMACRONAMEORFILENAME,
					out fireAgain);

				return DTSValidationStatus.VS_ISBROKEN;
			}

			if ((this.BatchSize > Consts.MaxBatchSize) ||
				  (this.BatchSize <= 0))
			{
				ErrorSupport.FireErrorWithArgs(
					(int)CZDTSComponentMetaDataErrorCodes.DTS_E_INVALIDPROPERTYVALUE,
					out fireAgain, "BatchSize");

				return DTSValidationStatus.VS_ISBROKEN;
			}

			// Skip update check if no input columns defined (ProvideComponentProperties())
			if (m_connection != null && ComponentMetaData.ValidateExternalMetadata)
			{
				if (ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.Count == 0)
				{
					return DTSValidationStatus.VS_NEEDSNEWMETADATA;
				}
			}

			// Validate input columns

			IDTSInput90 input = ComponentMetaData.InputCollection[0];

			if (input.InputColumnCollection.Count == 0)
			{
				ErrorSupport.FireErrorWithArgs(
					(int)CZDTSComponentMetaDataErrorCodes.DTS_ValInfo_VarExecValueFormatProblem,
					out fireAgain,
					String.Format(
						CultureInfo.InvariantCulture,
						Res.Common.ColumnsNotMapped_1P,
						input.Name));

				return DTSValidationStatus.VS_ISBROKEN;
			}

			return status;
		}

		/// <summary>
		///		If the component has property values that should be validated or used during runtime processing, PreExecute is the
		/// time to optimize property access done during repetitive calls to ProcessInput. For example, this is where the component
		/// might cache a seldom-changed property value to eliminate the overhead of constantly fetching it within ProcessInput. Note
		/// that PreExecute/PostExecute can be called multiple times in the lifetime of the component between calls to Initialize and
		/// Cleanup
		/// </summary>
		public override void PreExecute()
		{
			base.PreExecute();

			// Make sure were using new batch for PreExecute
			m_sbBatch = new StringBuilder();

			// Obtain input information
			IDTSInput90 input = ComponentMetaData.InputCollection[0];
			IDTSOutput90 output = ComponentMetaData.OutputCollection[0];

			// The error description column is found in the input buffer, because error rows are
			// redirected from that buffer.
			m_idxErrorDesc = m_helper.GetColumnBufferIndex(input.Buffer, output, Consts.ErrorDescription);

			// Cache locale information
			m_culture = CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID);

            // Cache encoding
            m_encoding = Encoding.GetEncoding(m_culture.TextInfo.OEMCodePage);

			// Cache ids of external columns. Note that external columns could not have ids.
			int columnsCount = input.InputColumnCollection.Count;
			m_inputIdx = new Hashtable();
			for(int i=0; i < columnsCount; i++)
			{
				IDTSInputColumn90 inputColumn = input.InputColumnCollection[i];
				IDTSExternalMetadataColumn90 extColumn = input.ExternalMetadataColumnCollection.GetObjectByID(inputColumn.ExternalMetadataColumnID);

				// Make sure if aliased the alias gets used
				string id = string.Empty;
				try
				{
					// The field's internal name, stored under the ID property in
					// ReinitializeMetaData, is used as the key when present, because the external
					// column name may have been renamed to keep it unique. If the property cannot
					// be read, the column name is used instead.
					id = (string)extColumn.CustomPropertyCollection[Consts.IdField].Value;
				}
				catch
				{
					// use name if there is an exception
					id = extColumn.Name;
				}

				// Maps the field's internal name to its buffer index. Two columns with the same
				// key would leave only the last one.
				m_inputIdx[id] = BufferManager.FindColumnByLineageID(input.Buffer, inputColumn.LineageID);
			}
		}

		/// <summary>
		///		Called once per execution of the component after all data-flow has been processed
		/// </summary>
		public override void PostExecute()
		{
			base.PostExecute();

			// Cleanup
			m_idxErrorDesc = -1;
			m_culture = null;
			m_encoding = null;
			// Clears and drops the batch. A later ProcessInput needs PreExecute to run again,
			// which creates a new builder.
			m_sbBatch.Length = 0;
			m_sbBatch = null;
			// Release indexes
			m_inputIdx = null;
		}

		/// <summary>
		///		Acquires the SharePoint connection and its lists service.
		/// </summary>
		/// <remarks>
		/// Connections should not be cached because multiple connections break transactions.
		/// If connections are not released here SSIS will disallow ResolveReferences() call 
		/// from editors thus preventing some actions from happening.
		/// </remarks>
		public override void AcquireConnections(object transaction)
		{
			// The connection is reset first, so a failed acquire leaves it null, and
			// ReinitializeMetaData and Validate then see no connection.
			m_connection = null;

			// Check SharePoint connection
			IDTSRuntimeConnection90 runtimeConnection;
			try
			{
				runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.SharePointConnection];
			}
			catch (Exception)
			{
				bool fireAgain;
				ErrorSupport.FireErrorWithArgs(
					(int)CZDTSComponentMetaDataErrorCodes.E_CONNECTIONMANAGER_NEW,
					out fireAgain, Consts.SharePointConnection);

				throw new PipelineComponentHResultException(
					CZDTSComponentMetaDataErrorCodes.E_CONNECTIONMANAGER_NEW);
			}

			// Check if we have a assigned connection manager.
			IDTSConnectionManager90 connectionManager = runtimeConnection.ConnectionManager;
			if (connectionManager == null)
			{
				bool fireAgain;
				ErrorSupport.FireErrorWithArgs(
					(int)CZDTSComponentMetaDataErrorCodes.FILEMGR_MAPPING_NO_MANAGER,
					out fireAgain, runtimeConnection.ConnectionManagerID);

				throw new PipelineComponentHResultException(
					CZDTSComponentMetaDataErrorCodes.FILEMGR_MAPPING_NO_MANAGER);
			}

			// Aqcuire connection
			try
			{
				m_connection = (IConnection)connectionManager.AcquireConnection(null);
				m_connection.Connect();

				// Obtain list service
				m_listsService = (WelreRio.SharePoint.Connection.ListsEx)m_connection.GetService((int)WelreRio.SharePoint.ServiceTypes.SERVICE_LISTS);
			}
			catch (Exception ex)
			{
				bool fireAgain;
				ErrorSupport.FireErrorWithArgs(
					(int)CZDTSComponentMetaDataErrorCodes.DTS_ValInfo_VarExecValueFormatProblem,
					out fireAgain, ex.Message);

				throw new PipelineComponentHResultException(
					CZDTSComponentMetaDataErrorCodes.DTS_E_ACQUIRECONNECTIONSFAILED);
			}
		}

		/// <summary>
		///		Release any connections acquired using AcquireConnections, which is called by SSIS at appropriate times during
		/// package execution. Use this method to release connections acquired during AcquireConnections.
		/// </summary>
		/// <remarks>
		///		Connections should not be cached because multiple connections break transactions.
		///		If connections are not released here SSIS will disallow ResolveReferences() call 
		///	 from editors thus preventing some actions from happening.
		/// </remarks>
		public override void ReleaseConnections()
		{
			m_listsService = null;

			if (m_connection != null)
			{
				// Both the connection and the service are dropped, so nothing is held between
				// design-time calls.
				m_connection.Close();
				m_connection = null;
			}
		}

		/// <summary>
		///		Constructs a new SharePoint destination adapter
		/// </summary>
		public override void ProvideComponentProperties()
		{
			// Call base class
			base.ProvideComponentProperties();

			// Clear stuff
			RemoveAllInputsOutputsAndCustomProperties();

			// Setup component info

			// Validate with external metadata because inputs need that to do a reinit.
			// This also makes the componet validate its metadata because SSIS allows Component to skip this even if
			// ValidateExternalMetadata is set to true.
			ComponentMetaData.ValidateExternalMetadata = true;
			ComponentMetaData.UsesDispositions = true;

			ComponentMetaData.Description = Res.SpDestination.Description;
			ComponentMetaData.ContactInfo = 
				ComponentMetaData.Description+
				"; WELRERIO LLC; SSIS+; © 2006-2018 WELRERIO LLC; All Rights Reserved; http://www.vendor.example/;"+
				0.ToString();

			// Declare connections

			IDTSRuntimeConnection90 runtimeConnection = ComponentMetaData.RuntimeConnectionCollection.New();
			runtimeConnection.Name = Consts.SharePointConnection;
			runtimeConnection.Description = Res.SpDestination.ConnectionDescription;
			
			// Declare properties

			IDTSCustomProperty90 property = null;

			// dataflow - to be searched for our component
			property = ComponentMetaData.CustomPropertyCollection.New();
			property.Name = Consts.ComponentObject;
			property.Value = this;
			property.TypeConverter = CZDTSTypeConverter.NOTBROWSABLE;
			property.Description = Res.SpDestination.Description;

			// list with type converter
			property = ComponentMetaData.CustomPropertyCollection.New();
			property.Name = Consts.List;
			property.Value = String.Empty;
			property.TypeConverter = Utils.GetTableEditor();
			property.Description = Res.SpDestination.ListDescription;
			property.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;

			// batch size
			property = ComponentMetaData.CustomPropertyCollection.New();
			property.Name = Consts.BatchSize;
			property.Value = 200;
			property.Description = Res.SpDestination.BatchSizeDescription;

			// update type
			property = ComponentMetaData.CustomPropertyCollection.New();
			property.Name = Consts.Action;
			property.Value = ActionTypes.Create;
			property.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
			property.Description = Res.SpDestination.ActionDescription;

			// Declare input

			IDTSInput90 input = ComponentMetaData.InputCollection.New();
			input.Name = Res.SpDestination.InputName;
			input.HasSideEffects = true;
			// External columns are used to solve the issue with columns side effects that helps us find
			// the right columns to be used with the lists column on validation.
			input.ExternalMetadataColumnCollection.IsUsed = true;
			input.ErrorOrTruncationOperation = "Insert";
			// Server rejections fail the component by default. Redirection happens only when the
			// disposition is changed to redirect rows.
			input.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
			// Declare error output
			AddErrorOutput(Res.SpDestination.ErrorOutput, input.ID, 1);

			// Declare error column
			IDTSOutput90 outputError = ComponentMetaData.OutputCollection[0];
			IDTSOutputColumn90 outputColumn = outputError.OutputColumnCollection.New();
			outputColumn.Name = Consts.ErrorDescription;
			// The error description column is text with a length of 1024. This length is not
			// applied as a truncation limit in this component.
			outputColumn.SetDataTypeProperties(DataType.DT_WSTR, 1024, 0, 0, 0);
		}

		/// <summary>
		///		For more information see Microsoft help file SDK_ErrataAndKnownIssues.htm
		///	This method should only be called when ref "Initial Metadata Creation" is true.
		///	Should only be used for custom components updating to 2008.
		///	Caller : ComponentMetaData.ReinitializeMetaData(); or user from editor
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			// Get properties

			string castedList = this.List;

			bool fireAgain;
			if (String.IsNullOrEmpty(castedList))
			{
				ErrorSupport.FireErrorWithArgs(
					(int)CZDTSComponentMetaDataErrorCodes.E_COMP_REINIT, out fireAgain,
					Consts.List, ComponentMetaData.IdentificationString);

				throw new PipelineComponentHResultException(
					CZDTSComponentMetaDataErrorCodes.E_COMP_REINIT);
			}

			if (m_connection == null)
			{
				throw new Exception(Res.Common.NoConnectionForMetadata);
			}

			// Obtain list schema element
			XmlNode list = m_listsService.GetListAndView(castedList, String.Empty);
			// Obtain column nodes
			XmlNamespaceManager ns = new XmlNamespaceManager(list.OwnerDocument.NameTable);
			ns.AddNamespace("pf", @"http://schemas.microsoft.com/sharepoint/soap/");
			XmlNodeList fields = list.SelectNodes("pf:List/pf:Fields/pf:Field", ns);

			// Clear inputs
			IDTSInput90 input = ComponentMetaData.InputCollection[0];
			input.InputColumnCollection.RemoveAll();
			input.ExternalMetadataColumnCollection.RemoveAll();

			// Get all fields duplicates - needed for action throw exception
			Hashtable groups = _GetFieldGroups(fields);

			// Create metadata for input columns.
			ActionTypes action = this.Action;
			foreach(XmlElement fieldNode in fields)
			{
				// hidden filtering
				if (_IsFieldHidden(fieldNode))
				{
					continue;
				}

				// Obtain field attributes
				string name = fieldNode.Attributes["Name"].Value;
				string display = fieldNode.Attributes["DisplayName"].Value; 

				// Filter columns depending on update or select action.
				bool readOnly = _IsReadOnly(fieldNode);
				switch(action)
				{
					case ActionTypes.Create:
					{
						if (readOnly)
						{
							continue;
						}
						break;
					}
					case ActionTypes.Update:
					{
						// Update keeps writable fields plus ID, which is read-only on the server
						// but needed to address the item.
						if (name != Consts.IdField && readOnly != false)
						{
							continue;
						}
						break;
					}
					case ActionTypes.Delete:
					{
						// Delete needs only the ID, plus FsObjType where the list has it.
						if (name != Consts.IdField && name != "FsObjType")
						{
							continue;
						}
						break;
					}
					default:
						throw new Exception(
							String.Format(CultureInfo.InvariantCulture, Res.Common.UnhandledType_1P, action));
				}

				// Map field to dts type
				DataType type = 0;
				int length = 0;
				int precision = 0;
				int scale = 0;
				int codePage = 0;
				Connection.GetDtsTypeFromField(fieldNode, out type, out length, out precision, out scale, out codePage);
				
				// phase 1
				IDTSExternalMetadataColumn90 columnExt = input.ExternalMetadataColumnCollection.New();
				// note that names must be unique
				int fieldCount = (int)groups[display.ToLower()];
				// External column names must be unique, so display names shared by more than one
				// counted field get the decoded internal name appended. For example, two fields
				// shown as "Title" become "Title (Title)" and "Title (LinkTitle)".
				columnExt.Name = (fieldCount > 1) ? String.Format("{0} ({1})", display, XmlConvert.DecodeName(name)) : display;
				columnExt.Description = display;
				columnExt.DataType = type;
				columnExt.Length = length;
				columnExt.Precision = precision;
				columnExt.Scale = scale;
				columnExt.CodePage = codePage;

				// Set custom properties
				IDTSCustomProperty90 property = null;
				// direct field id
				property = columnExt.CustomPropertyCollection.New();
				property.Name = Consts.IdField;
				property.Value = name;
				// type of field
				property = columnExt.CustomPropertyCollection.New();
				property.Name = Consts.AttributeType;
				property.Value = fieldNode.Attributes["Type"].Value;
			}
		}

		#region Unsupported Methods

		/// <summary>
		/// Support of multiple inputs is not supported by the componet thus make sure to disable it
		/// with an exception.
		/// </summary>
		public override IDTSInput90 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool fireAgain;
			ErrorSupport.FireError(
				CZDTSComponentMetaDataErrorCodes.E_COMP_NOTSUPPORTSINPUTS,
				out fireAgain);
			throw new PipelineComponentHResultException(
				CZDTSComponentMetaDataErrorCodes.E_COMP_NOTSUPPORTSINPUTS);
		}

		/// <summary>
		/// Support of multiple inputs is not supported by the componet thus make sure to disable it
		/// with an exception.
		/// </summary>
		public override void DeleteInput(int inputID)
		{
			bool fireAgain;
			ErrorSupport.FireError(
				-1071611888,
				out fireAgain);
			throw new PipelineComponentHResultException(
				-1071611888);
		}

		/// <summary>
		/// Support of output is not supported by the componet thus make sure to disable it
		/// with an exception.
		/// </summary>
		public override IDTSOutput90 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool fireAgain;
			ErrorSupport.FireError(
				CZDTSComponentMetaDataErrorCodes.E_COMP_NOTSUPPORTSOUTPUTS,
				out fireAgain);
			throw new PipelineComponentHResultException(
				CZDTSComponentMetaDataErrorCodes.E_COMP_NOTSUPPORTSOUTPUTS);
		}

		/// <summary>
		/// Support of output is not supported by the componet thus make sure to disable it
		/// with an exception.
		/// </summary>
		public override void DeleteOutput(int outputID)
		{
			bool fireAgain;
			ErrorSupport.FireError(
				-1071611887,
				out fireAgain);
			throw new PipelineComponentHResultException(
				-1071611887);
		}

		/// <summary>
		/// Intercept output columns manipulation to lock component to a defined set of
		/// columns.
		/// </summary>
		public override IDTSOutputColumn90 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
		{
			bool fireAgain;
			ErrorSupport.FireError(
				CZDTSComponentMetaDataErrorCodes.E_COMP_NOTSUPPORTNEWOUTPUTS,
				out fireAgain);
			throw new PipelineComponentHResultException(
				CZDTSComponentMetaDataErrorCodes.E_COMP_NOTSUPPORTNEWOUTPUTS);
		}

		/// <summary>
		/// Intercept output columns manipulation to lock component to a defined set of
		/// columns.
		/// </summary>
		public override void DeleteOutputColumn(int outputID, int outputColumnID)
		{
			bool fireAgain;
			ErrorSupport.FireError(
				CZDTSComponentMetaDataErrorCodes.E_COMP_NOTSUPPORTDELOUTPUTS,
				out fireAgain);
			throw new PipelineComponentHResultException(
				CZDTSComponentMetaDataErrorCodes.E_COMP_NOTSUPPORTDELOUTPUTS);
		}

		/// <summary>
		/// You need to override this only if you do not want a predefined algorithm to be
		/// used to propagate column data types
		/// pipelineMetaData should be a IDTSOutputColumn90. Also, related methods are SetOutputColumnDataTypeProperties
		/// </summary>
		public override void SetOutputColumnDataTypeProperties(
			int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
		{
			IDTSOutput90 output = ComponentMetaData.OutputCollection.GetObjectByID(outputID);
			IDTSOutputColumn90 outputColumn = output.OutputColumnCollection.GetObjectByID(outputColumnID);
			outputColumn.SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}
		#endregion

		#region Properties

		/// <summary>
		/// Component description
		/// </summary>
		[Browsable(false)]
		public static string ComponentDescription
		{
			get
			{
				return Res.SpDestination.Description;
			}
		}

		/// <summary>
		/// Component name displayed in the SSIS designer
		/// </summary>
		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get
			{
				return Res.SpDestination.DisplayName;
			}
		}

		internal string List
		{
			get
			{
				return m_helper.GetPropertyAsString(Consts.List);
			}
		}

		internal int BatchSize
		{
			get
			{
				return (int)m_helper.GetProperty(Consts.BatchSize).Value;
			}
		}

		internal ActionTypes Action
		{
			get
			{
				return (ActionTypes)m_helper.GetProperty(Consts.Action).Value;
			}
		}

        internal ArrayList GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager manager)
        {
            // Cache tables for expensive connections
            string cid = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
            // The table list is rebuilt only when the connection manager ID changes. The ID is
            // stored only after a successful read, so a failed read is tried again next time.
            if (cid == m_prevTablesID)
            {
                return m_tables;
            }

            m_tables = new ArrayList();

            // get tables
            IConnection connection = (IConnection)manager.AcquireConnection(null);
            connection.Connect();

            // Obtain list service
            Lists listsService = (Lists)connection.GetService((int)WelreRio.SharePoint.ServiceTypes.SERVICE_LISTS);
            
            try 
            {
                XmlNodeList lists = listsService.GetListCollection().ChildNodes;
                foreach (XmlNode table in lists) 
                {
                    m_tables.Add(table.Attributes["Title"].Value);
                }
                m_tables.Sort();

                m_prevTablesID = cid;
            } 
            finally 
            {
                // The connection opened just for listing is always closed, even when reading the
                // collection throws.
                connection.Close();
            }
            return m_tables;
        }

        #endregion
		
		/// <summary>
		/// Possible update types.
		/// </summary>
		public enum ActionTypes
		{
			Create,
			Update,
			Delete
		}

        /// <summary>
        /// Translate SharePoint errors to SSIS recognized ones.
        /// </summary>
        private string _GetErrorString(uint errorCode)
        {
            string msg = String.Format(Res.SpDestination.ErrorUnspecified_1P, errorCode);
            switch (errorCode)
            {
                case 0x80020005:
                    msg = Res.SpDestination.ErrorInvalidLookup;
                    break;
                case 0x81020014:
                    msg = Res.SpDestination.ErrorInvalidValueForField;
                    break;
                case 0x81020015:
                    msg = Res.SpDestination.ErrorChangeConflict;
                    break;
                case 0x81020016:
                    msg = Res.SpDestination.ErrorItemDoesNotExist;
                    break;
                case 0x8102001A:
                    msg = Res.SpDestination.ErrorInvalidNumber;
                    break;
                case 0x8102001B:
                    msg = Res.SpDestination.ErrorInvalidCurrency;
                    break;
                case 0x8102001C:
                    msg = Res.SpDestination.ErrorInvalidDateTime;
                    break;
                case 0x8102001D:
                    msg = Res.SpDestination.ErrorInvalidFieldValue;
                    break;
                case 0x8102001F:
                    msg = Res.SpDestination.ErrorInvalidBoolean;
                    break;
                case 0x81020020:
                    msg = Res.SpDestination.ErrorInvalidHyperlink;
                    break;
                case 0x8107080D:
                    msg = Res.SpDestination.ErrorFolderAlreadyExists;
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Build xml element from xml string.
        /// </summary>
        private XmlElement _GetXmlNode(string xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            return document.DocumentElement;
        }

		/// <summary>
		/// Sends the collected batch to the list and processes the results.
		/// </summary>
		/// <returns>Number of successfully written records</returns>
        private uint _SetupData(PipelineBuffer buffer)
		{
			uint recordsWritten = 0;
            if (m_sbBatch.Length == 0)
            {
                return recordsWritten;
            }

			// Create batch xml
            XmlNode xml = _GetXmlNode(String.Format(CultureInfo.InvariantCulture,
                Consts.Batch_1P, m_sbBatch.ToString()));

			// Update list
			XmlNode result = m_listsService.UpdateListItems(this.List, xml);

            // No more information in the sb
            m_sbBatch.Length = 0;

			// Process status
            IDTSInput90 input = ComponentMetaData.InputCollection[0];
            IDTSOutput90 output = ComponentMetaData.OutputCollection[0];
			int numOperations = result.ChildNodes.Count;
            StringBuilder sb = new StringBuilder();

            // Loop original buffer to the first row of the batch
            // Not too happy with this approach but its dictated by the batch delay in validation
            try
            {
                // The server returns one result per Method in the batch, and NextRow has already
                // moved the buffer past the last row sent, so stepping back numOperations - 1
                // lands on the first row of this batch. Results are then matched to rows by
                // position, so batch order and buffer order must stay the same.
                buffer.CurrentRow -= (numOperations - 1);
            }
            catch
            {
                // Fall back to RowCount if CurrentRow cannot be adjusted
                buffer.CurrentRow = buffer.RowCount - numOperations;
            }

            XmlNamespaceManager ns = new XmlNamespaceManager(result.OwnerDocument.NameTable);
            ns.AddNamespace("pf", @"http://schemas.microsoft.com/sharepoint/soap/");

            for (int i = 0; i < numOperations; i++)
			{
				XmlElement operation = (XmlElement)result.ChildNodes[i];

				// Get result codes
                uint eid = uint.Parse(operation.SelectSingleNode(@"pf:ErrorCode", ns).InnerText.Substring(2),//"0x"
                    NumberStyles.AllowHexSpecifier);
				if (eid == 0)
				{
					recordsWritten++;
				}
				else
				{
                    // Extract our message
                    XmlNode errorNode = operation.SelectSingleNode(@"pf:ErrorText", ns);
                    string message = (errorNode != null) ? errorNode.InnerText : String.Empty;
                    if (String.IsNullOrEmpty(message))
                    {
                        message = _GetErrorString(eid);
                    }
                    
                    switch (input.ErrorRowDisposition)
                    {
                        // Error rows are to be redirected
                        case DTSRowDisposition.RD_RedirectRow:
                            // Set message
                            m_helper.SetErrorColumn(buffer, m_idxErrorDesc, message);
                            // Redirect failed row on output
                            buffer.DirectErrorRow(output.ID, (int)eid, -1);
                            break;

                        // Errors are to be collected
                        case DTSRowDisposition.RD_FailComponent:
                            // Append to exception
                            sb.Append(Environment.NewLine).Append(String.Format(CultureInfo.CurrentCulture, "({0}) ", (buffer.CurrentRow + 1))).Append(message);
                            break;
                    }
				}
                buffer.NextRow();
			}

            // dont forget we incremented the rowcount unnecesary
            try
            {
                // The loop calls NextRow once per result, which leaves the buffer one row past the
                // batch. Stepping back one returns it to the last row sent, so the caller's own
                // NextRow continues with the next unread row.
                buffer.CurrentRow -= 1;
            }
            catch { }

            
            // Fail component if errors were collected
            if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent && sb.Length > 0)
            {
                throw new Exception(sb.ToString());
            }

			return recordsWritten;
		}

        /// <summary>
        /// Build insert data string of Field elements.
        /// </summary>
        private string _GetUpdateFields(PipelineBufferWS buffer, bool skipId)
		{
			string fields = String.Empty;

			// Loop all inputids
			foreach (DictionaryEntry pair in m_inputIdx)
			{
				string id = (string)pair.Key;
				int idx = (int)pair.Value;
                if (skipId && id == Consts.IdField)
                {
                    continue;
                }

				// Skip nulls
				if (buffer.IsNull(idx))
				{
					continue;
				}

				// Get dest value
				string val = _GetBufferValue(buffer, idx);
				// Values are escaped because they are placed into XML text that is then parsed as
				// the batch document.
				fields += String.Format(CultureInfo.InvariantCulture, Consts.Field_2P, id, SecurityElement.Escape(val));
			}

			return fields;
		}

        /// <summary>
        /// Get string from buffer value at specified index.
        /// </summary>
        private string _GetBufferValue(PipelineBufferWS buffer, int index)
		{
			string val = String.Empty;
			if (buffer.IsNull(index))
			{
				// A null value becomes an empty string. Callers that send this value, such as the
				// ID for Update and Delete, send an empty field.
				return val;
			}

            // Get the type of the column to transform
            switch (buffer.GetColumnType(index))
			{
				case DataType.DT_BOOL:
                    // Booleans go as "1" or "0" rather than the text True or False.
                    val = buffer.Wrapped.GetBoolean(index) ? "1" : "0";
					break;
                case DataType.DT_DBTIMESTAMP:
                    // Dates are sent as UTC in XML format, so the list receives the same value
                    // whatever the package locale.
                    val = XmlConvert.ToString(buffer.Wrapped.GetDateTime(index), XmlDateTimeSerializationMode.Utc);
					break;
				default:
					val = buffer.GetString(index);
					break;
			}

			return val;
		}

		bool _IsFieldHidden(XmlElement field)
		{
			return field.HasAttribute("Hidden") && Convert.ToBoolean(field.Attributes["Hidden"].Value);
		}

		bool _IsReadOnly(XmlElement field)
		{
			return field.HasAttribute("ReadOnly") && Convert.ToBoolean(field.Attributes["ReadOnly"].Value);
		}

        /// <summary>
        /// Counts fields by lower-cased display name.
        /// </summary>
        Hashtable _GetFieldGroups(IEnumerable fields)
        {
            Hashtable groups = new Hashtable();
            foreach (XmlElement column in fields)
            {
                // Obtain field attributes
                string name = column.Attributes["Name"].Value;
                string display = column.Attributes["DisplayName"].Value.ToLower(); 

                // Count the id and the visible, writable ones
                if (name == Consts.IdField || (!_IsFieldHidden(column) && !_IsReadOnly(column)))
                {
                    // Dont override already added information
                    if (!groups.Contains(display))
                    {
                        // The entry is set to 0 first so that the line below both creates and
                        // counts.
                        groups[display] = 0;
                    }
                    groups[display] = (int)groups[display] + 1;
                }
            }
            return groups;
        }
	}
}
