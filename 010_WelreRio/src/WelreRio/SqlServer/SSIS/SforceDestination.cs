namespace WelreRio.SqlServer.SSIS
{
	using System;
	using System.Data;
	using System.Xml;
	using System.Collections;
	using System.ComponentModel;
	using System.Globalization;
	using System.Runtime.InteropServices;
	using System.Text;
	using Microsoft.SqlServer.Dts.Pipeline;
	using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
	using Microsoft.SqlServer.Dts.Runtime.Wrapper;
	using WelreRio.Sforce;
	using WelreRio.Sforce.Service;
	using WelreRio.SqlServer.SSIS.Attributes;

	#region Component descriptor
#if !NO_COMPONENT_ATTRIBUTE
	[
	DtsPipelineComponent(
		ComponentType = ComponentType.DestinationAdapter,
		IconResource = "Sforce.Destination.Icon.ico",
		LocalizationType = typeof(SforceDestination),
		UITypeName = "WelreRio.SqlServer.SSIS.SforceDestinationUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
	)
	]
#endif
	#endregion

	[DataFlowDynamic]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[ComVisible(false)]
	public class SforceDestination : PipelineComponent
	{
		#region Constants

		internal static class Consts
		{
			public const string ComponentObject = "ComponentObject";
			public static readonly string SforceConnection = "SFORCE";
			public static readonly string Object = "DestinationObject";
			public static readonly string BatchSize = "BatchSize";
			public const int MaxRegularBatchSize = 200;
			public const int MaxBulkBatchSize = 10000;
			public static readonly string ErrorDescription = "ErrorDescription";
			public static readonly string Action = "Action";
			public static readonly string DtsComponentDesigner = "DtsComponentDesigner";
			public static readonly string ExternalId = "ExternalId";
			public static readonly string ErrorId = "Id";
			public const int IdLength = 18;
			public static readonly string RelationshipName = "RelationshipName";
			public static readonly string ReferenceType = "ReferenceType";
			public static readonly string Mode = "Mode";
			public static readonly string JobIdVariable = "JobIdVariable";
			public static readonly string Concurrency = "Concurrency";
			public static readonly string IgnoreNullValue = "IgnoreNullValue";
			public static readonly string BulkJobInfo = "BulkJobInfo";
			public const string JobInfo_4P =
@"<?xml version=""1.0"" encoding=""UTF-8""?>
				<jobInfo xmlns=""http://www.force.com/2009/06/asyncapi/dataload"">
					<operation>{0}</operation>
					<object>{1}</object>
					<concurrencyMode>{2}</concurrencyMode>
					<contentType>{3}</contentType>
				</jobInfo>";
			public const string JobInfoUpsert_5P =
@"<?xml version=""1.0"" encoding=""UTF-8""?>
				<jobInfo xmlns=""http://www.force.com/2009/06/asyncapi/dataload"">
					<operation>{0}</operation>
					<object>{1}</object>
					<externalIdFieldName>{2}</externalIdFieldName>
					<concurrencyMode>{3}</concurrencyMode>
					<contentType>{4}</contentType>
				</jobInfo>";
		}

		#endregion

		#region Data structures

		public enum ActionTypes
		{
			Create,
			Update,
			Delete,
			Upsert,
		}

		public enum ModeTypes
		{
			Regular,
			BulkData,
			BulkBinary
		}

		public enum ConcurrencyTypes
		{
			Parallel,
			Serial
		}

		#endregion

		#region Member fields

		private ComponentHelper m_helper;
		private ISforceConnection m_connection;
		private SforceService m_service;

		#endregion

		#region PipelineComponent Overrides

		/// <exclude/>
		public SforceDestination()
		{
			m_helper = new ComponentHelper(this);
		}

		/// <exclude/>
		public override void Initialize()
		{
			base.Initialize();

			IDTSCustomProperty90 customProperty = null;

			try
			{
				// validate license
				m_helper.CheckLicense();

				// ComponentObject
				customProperty = m_helper.GetProperty(Consts.ComponentObject);
				customProperty.Value = this;

				// DtsComponentDesigner
				customProperty = m_helper.GetProperty(Consts.DtsComponentDesigner);
				customProperty.Value = _GetComponentDesigner();

				// Object
				customProperty = m_helper.GetProperty(Consts.Object);
				customProperty.TypeConverter = Utils.GetTableEditor();

				// Action
				customProperty = m_helper.GetProperty(Consts.Action);
				if (customProperty == null)
				{
					customProperty = ComponentMetaData.CustomPropertyCollection.New();
					customProperty.Name = Consts.Action;
					customProperty.Value = ActionTypes.Create;
					customProperty.Description = Res.SforceDestination.ActionDescription;
				}
				customProperty.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;

				// ExternalId
				customProperty = m_helper.GetProperty(Consts.ExternalId);
				if (customProperty == null)
				{
					customProperty = ComponentMetaData.CustomPropertyCollection.New();
					customProperty.Name = Consts.ExternalId;
					customProperty.Value = string.Empty;
					customProperty.Description = Res.SforceDestination.ExternalIdDescription;
					customProperty.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;
				}
				customProperty.TypeConverter = _GetExternalIdEditor();

				// Mode
				customProperty = m_helper.GetProperty(Consts.Mode);
				if (customProperty == null)
				{
					customProperty = ComponentMetaData.CustomPropertyCollection.New();
					customProperty.Name = Consts.Mode;
					customProperty.Value = ModeTypes.Regular;
					customProperty.Description = Res.SforceDestination.ModeDescription;
				}
				customProperty.TypeConverter = typeof(ModeTypes).AssemblyQualifiedName;

				// JobIdVariable
				customProperty = m_helper.GetProperty(Consts.JobIdVariable);
				if (customProperty == null)
				{
					customProperty = ComponentMetaData.CustomPropertyCollection.New();
					customProperty.Name = Consts.JobIdVariable;
					customProperty.Value = string.Empty;
					customProperty.Description = Res.SforceDestination.JobIdVarDescription;
				}
				customProperty.TypeConverter = Utils.GetVariableEditor();

				// Concurrency
				customProperty = m_helper.GetProperty(Consts.Concurrency);
				if (customProperty == null)
				{
					customProperty = ComponentMetaData.CustomPropertyCollection.New();
					customProperty.Name = Consts.Concurrency;
					customProperty.Value = ConcurrencyTypes.Parallel;
					customProperty.Description = Res.SforceDestination.ConcurrencyDescription;
				}
				customProperty.TypeConverter = typeof(ConcurrencyTypes).AssemblyQualifiedName;

				// IgnoreNullValue
				customProperty = m_helper.GetProperty(Consts.IgnoreNullValue);
				if (customProperty == null)
				{
					customProperty = ComponentMetaData.CustomPropertyCollection.New();
					customProperty.Name = Consts.IgnoreNullValue;
					customProperty.Value = false;
					customProperty.Description = Res.SforceDestination.IgnoreNullValueDescription;
				}

				// BulkJobInfo
				customProperty = m_helper.GetProperty(Consts.BulkJobInfo);
				if (customProperty == null)
				{
					customProperty = ComponentMetaData.CustomPropertyCollection.New();
					customProperty.Name = Consts.BulkJobInfo;
					customProperty.Value = string.Empty;
					customProperty.Description = Res.SforceDestination.BulkJobInfoDescription;
				}
				customProperty.UITypeEditor = Utils.GetTextEditor();
			}
			catch (ApplicationException ex)
			{
				bool cancel = false;
				ErrorSupport.FireErrorWithArgs(Const.DTS_E_PROPSET, out cancel, ex.Message);
				throw new PipelineComponentHResultException(Const.PIPE_E_INVALID_PARAM);
			}
			catch (Exception)
			{
			}
		}

		/// <exclude/>
		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			try
			{
				PipelineBufferWS wsbuffer = new PipelineBufferWS(buffer, CultureInfo.InvariantCulture);

				uint processedRecords = 0;

				switch (Mode)
				{
					case ModeTypes.Regular:
						processedRecords = _ProcessRegular(wsbuffer);
						break;
					case ModeTypes.BulkData:
					case ModeTypes.BulkBinary:
						processedRecords = _ProcessBulk(wsbuffer);
						break;
					default:
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, Mode));
				}

				// mark performance metrics
				ComponentMetaData.IncrementPipelinePerfCounter(Const.DTS_PIPELINE_CTR_ROWSWRITTEN, processedRecords);
			}
			catch (Exception ex)
			{
				bool cancel = false;
				ErrorSupport.FireErrorWithArgs(Const.DTS_E_PROPSET, out cancel, ex.Message);
				ErrorSupport.FireErrorWithArgs(Const.DTS_E_COMPONENT_ERROR, out cancel, ComponentMetaData.IdentificationString);
				throw new PipelineComponentHResultException(Const.DTS_E_COMPONENT_ERROR);
			}
		}

		/// <exclude/>
		public override DTSValidationStatus Validate()
		{
			DTSValidationStatus validationStatus = base.Validate();

			if (validationStatus == DTSValidationStatus.VS_ISCORRUPT)
			{
				// If status is already corrupt cancel further validation
				return validationStatus;
			}

			if (ComponentMetaData.InputCollection.Count != 1)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(Const.DTS_E_INCORRECTNUMBEROFINPUTS, out cancel, 1);
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			if (ComponentMetaData.OutputCollection.Count != 1)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(Const.DTS_E_INCORRECTNUMBEROFOUTPUTS, out cancel, 1);
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			int outputID = -1;
			int outputIndex = -1;

			if (!GetErrorOutputInfo(ref outputID, ref outputIndex))
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(Const.DTS_E_ERROROUTPUT_NOTFOUND, out cancel, ComponentMetaData.InputCollection[0].ID);
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			if (string.IsNullOrEmpty(Object))
			{
				bool cancel;
				ErrorSupport.FireError(Const.DTS_E_OBJECTNOTSPECIFIED, out cancel);
				return DTSValidationStatus.VS_ISBROKEN;
			}

			if (BatchSize <= 0 || (Mode == ModeTypes.Regular && BatchSize > Consts.MaxRegularBatchSize) || BatchSize > Consts.MaxBulkBatchSize)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(Const.DTS_E_PROPERTYINVALID, out cancel, "BatchSize");
				return DTSValidationStatus.VS_ISBROKEN;
			}

			if (Action == ActionTypes.Upsert && string.IsNullOrEmpty(ExternalId))
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(Const.DTS_E_PROPSET, out cancel, Res.SforceDestination.ExternalIdNotSpecified);
				return DTSValidationStatus.VS_ISBROKEN;
			}

			if (m_connection != null && ComponentMetaData.ValidateExternalMetadata)
			{
				if (ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.Count == 0)
				{
					return DTSValidationStatus.VS_NEEDSNEWMETADATA;
				}
			}

			IDTSInput90 input = ComponentMetaData.InputCollection[0];

			if (input.InputColumnCollection.Count == 0)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(Const.DTS_E_PROPSET, out cancel, string.Format(Res.Common.ColumnsNotMapped_1P, input.Name));
				return DTSValidationStatus.VS_ISBROKEN;
			}

			return validationStatus;
		}

		/// <exclude/>
		public override void PreExecute()
		{
			base.PreExecute();

			IDTSInput90 input = ComponentMetaData.InputCollection[0];

			m_ignoreNullValue = IgnoreNullValue;

			IDTSOutput90 output = ComponentMetaData.OutputCollection[0];

			m_idxErrorDesc = m_helper.GetColumnBufferIndex(input.Buffer, output, Consts.ErrorDescription);
			m_idxId = m_helper.GetColumnBufferIndex(input.Buffer, output, Consts.ErrorId);

			int fieldCount = input.InputColumnCollection.Count;

			m_fieldsIdx = new Hashtable();
			m_fieldsExternalId = new Hashtable();

			for (int i = 0; i < fieldCount; i++)
			{
				IDTSInputColumn90 inputColumn = input.InputColumnCollection[i];
				IDTSExternalMetadataColumn90 externalColumn = input.ExternalMetadataColumnCollection.GetObjectByID(inputColumn.ExternalMetadataColumnID);
				m_fieldsIdx[externalColumn.Name] = BufferManager.FindColumnByLineageID(input.Buffer, inputColumn.LineageID);

				string er_externalId = string.Empty;
				try
				{
					er_externalId = (string)externalColumn.CustomPropertyCollection[Consts.ExternalId].Value;
				}
				catch
				{
				}

				if (!string.IsNullOrEmpty(er_externalId))
				{
					FieldExternalId er;
					er.RelationshipName = (string)externalColumn.CustomPropertyCollection[Consts.RelationshipName].Value;
					er.ReferenceType = (string)externalColumn.CustomPropertyCollection[Consts.ReferenceType].Value;
					er.ExternalId = er_externalId;
					m_fieldsExternalId[externalColumn.Name] = er;
				}
			}

			m_xmlDocument = new XmlDocument();
		}

		/// <exclude/>
		public override void PostExecute()
		{
			base.PostExecute();

			m_idxId = -1;
			m_idxErrorDesc = -1;
			m_fieldsIdx = null;
			m_fieldsExternalId = null;
			m_xmlDocument = null;

			if (m_job != null)
			{
				m_job.Dispose();
				m_job = null;
			}
		}

		/// <exclude/>
		public override void AcquireConnections(object transaction)
		{
			m_connection = null;

			IDTSRuntimeConnection90 runtimeConnection;
			try
			{
				runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.SforceConnection];
			}
			catch (Exception)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(Const.DTS_E_UNINITIALIZED, out cancel, Consts.SforceConnection);
				throw new PipelineComponentHResultException(Const.DTS_E_UNINITIALIZED);
			}

			IDTSConnectionManager90 cm = runtimeConnection.ConnectionManager;

			if (cm == null)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(Const.DTS_E_CONNECTIONMANAGERNOTFOUND, out cancel, runtimeConnection.ConnectionManagerID);
				throw new PipelineComponentHResultException(Const.DTS_E_CONNECTIONMANAGERNOTFOUND);
			}

			try
			{
				m_connection = (ISforceConnection)cm.AcquireConnection(null);
				m_service = (SforceService)m_connection.Connect();
			}
			catch (Exception ex)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(Const.DTS_E_PROPSET, out cancel, ex.Message);
				throw new PipelineComponentHResultException(Const.DTS_E_NOCONNECTIONS);
			}
		}

		/// <exclude/>
		public override void ReleaseConnections()
		{
			m_service = null;
			m_connection.Close();
			m_connection = null;
		}

		/// <exclude/>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();
			RemoveAllInputsOutputsAndCustomProperties();

			ComponentMetaData.ValidateExternalMetadata = true;
			ComponentMetaData.UsesDispositions = true;
			ComponentMetaData.Description = Res.SforceDestination.Description;
			ComponentMetaData.ContactInfo = Res.SforceDestination.Description + "; WELRERIO LLC; SSIS+; © 2006-2018 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;" + 0.ToString();

			// Add connection managers
			IDTSRuntimeConnection90 con = ComponentMetaData.RuntimeConnectionCollection.New();
			con.Name = Consts.SforceConnection;
			con.Description = Res.SforceDestination.ConnectionDescription;

			// Add custom properties

			IDTSCustomProperty90 prop = null;

			// ComponentObject
			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.ComponentObject;
			prop.Value = this;
			prop.TypeConverter = "NOTBROWSABLE";
			prop.Description = Res.SforceDestination.Description;

			// DtsComponentDesigner
			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.DtsComponentDesigner;
			prop.Value = _GetComponentDesigner();
			prop.TypeConverter = "NOTBROWSABLE";

			// Object
			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.Object;
			prop.Value = string.Empty;
			prop.TypeConverter = Utils.GetTableEditor();
			prop.Description = Res.SforceDestination.ObjectDescription;
			prop.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;

			// BatchSize
			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.BatchSize;
			prop.Value = (int)200;
			prop.Description = Res.SforceDestination.BatchSizeDescription;
			prop.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;

			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.Action;
			prop.Value = ActionTypes.Create;
			prop.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
			prop.Description = Res.SforceDestination.ActionDescription;

			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.ExternalId;
			prop.Value = string.Empty;
			prop.TypeConverter = _GetExternalIdEditor();
			prop.Description = Res.SforceDestination.ExternalIdDescription;
			prop.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;

			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.Mode;
			prop.Value = ModeTypes.Regular;
			prop.TypeConverter = typeof(ModeTypes).AssemblyQualifiedName;
			prop.Description = Res.SforceDestination.ModeDescription;

			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.JobIdVariable;
			prop.Value = string.Empty;
			prop.TypeConverter = Utils.GetVariableEditor();
			prop.Description = Res.SforceDestination.JobIdVarDescription;

			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.Concurrency;
			prop.Value = ConcurrencyTypes.Parallel;
			prop.TypeConverter = typeof(ConcurrencyTypes).AssemblyQualifiedName;
			prop.Description = Res.SforceDestination.ConcurrencyDescription;

			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.IgnoreNullValue;
			prop.Value = false;
			prop.Description = Res.SforceDestination.IgnoreNullValueDescription;

			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.BulkJobInfo;
			prop.Value = string.Empty;
			prop.UITypeEditor = Utils.GetTextEditor();
			prop.Description = Res.SforceDestination.BulkJobInfoDescription;

			// Add input
			IDTSInput90 input = ComponentMetaData.InputCollection.New();
			input.Name = Res.SforceDestination.InputName;
			input.HasSideEffects = true;
			input.ExternalMetadataColumnCollection.IsUsed = true;
			input.ErrorOrTruncationOperation = "Insert";
			input.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;

			// Add error output
			AddErrorOutput(Res.SforceDestination.ErrorOutput, input.ID, 1);

			// Add error output columns
			IDTSOutput90 output = ComponentMetaData.OutputCollection[0];
			IDTSOutputColumn90 outputColumn = output.OutputColumnCollection.New();
			outputColumn.Name = Consts.ErrorId;
			outputColumn.SetDataTypeProperties(DataType.DT_WSTR, Consts.IdLength, 0, 0, 0);

			outputColumn = output.OutputColumnCollection.New();
			outputColumn.Name = Consts.ErrorDescription;
			outputColumn.SetDataTypeProperties(DataType.DT_WSTR, 1024, 0, 0, 0);
		}

		/// <exclude/>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			Field[] fields = GetObjectFields();

			Array.Sort<Field>(fields,
				delegate(Field x, Field y)
				{
					return x.name.CompareTo(y.name);
				}
			);

			IDTSInput90 input = ComponentMetaData.InputCollection[0];
			input.InputColumnCollection.RemoveAll();
			input.ExternalMetadataColumnCollection.RemoveAll();

			ActionTypes action = Action;

			for (int i = 0, count = fields.Length; i < count; i++)
			{
				Field field = fields[i];

				switch (action)
				{
					case ActionTypes.Create:
						if (!field.createable)
							continue;
						break;
					case ActionTypes.Update:
						if (field.type != fieldType.id && !field.updateable)
							continue;
						break;
					case ActionTypes.Delete:
						if (field.type != fieldType.id)
							continue;
						break;
					case ActionTypes.Upsert:
						if (!field.externalId && !field.createable && !field.updateable)
							continue;
						break;
					default:
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, action));
				}

				DataType dataType = DataType.DT_EMPTY;
				int length = 0;
				int precision = 0;
				int scale = 0;
				int codepage = 0;

				// Internal conversion
				SforceConnection.GetDtsTypeFromField(field, out dataType, out length, out precision, out scale, out codepage);

				// add to external metadata
				IDTSExternalMetadataColumn90 externalColumn = input.ExternalMetadataColumnCollection.New();
				externalColumn.Name = field.name;
				externalColumn.DataType = dataType;
				externalColumn.Length = length;
				externalColumn.Precision = precision;
				externalColumn.Scale = scale;
				externalColumn.CodePage = codepage;

				if (field.type == fieldType.reference)
				{
					IDTSCustomProperty90 prop;
					prop = null;

					prop = externalColumn.CustomPropertyCollection.New();
					prop.Name = Consts.RelationshipName;
					prop.Value = field.relationshipName;
					prop.Description = Res.SforceDestination.RelationshipNameDesc;

					prop = externalColumn.CustomPropertyCollection.New();
					prop.Name = Consts.ReferenceType;
					prop.Value = field.referenceTo[0];
					prop.Description = Res.SforceDestination.ReferenceTypeDesc;

					prop = externalColumn.CustomPropertyCollection.New();
					prop.Name = Consts.ExternalId;
					prop.Value = string.Empty;
					prop.Description = Res.SforceDestination.ExternalIdDesc;
				}
			}
		}

		#endregion

		#region Public methods

		/// <exclude/>
		internal ArrayList GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager manager)
		{
			string guid = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;

			DescribeGlobalSObjectResult[] sobjects = (DescribeGlobalSObjectResult[])m_objects[guid];

			if (sobjects == null)
			{
				ISforceConnection c = (ISforceConnection)manager.AcquireConnection(null);
				SforceService p = (SforceService)c.Connect();

				try
				{
					DescribeGlobalResult dgr = p.describeGlobal();
					m_objects[guid] = sobjects = dgr.sobjects;
				}
				finally
				{
					c.Close();
				}
			}

			ArrayList results = new ArrayList();

			ActionTypes action = Action;

			foreach (DescribeGlobalSObjectResult sobject in sobjects)
			{
				bool isApplicable = false;

				switch (action)
				{
					case ActionTypes.Create:
						isApplicable = sobject.createable;
						break;
					case ActionTypes.Update:
						isApplicable = sobject.updateable;
						break;
					case ActionTypes.Delete:
						isApplicable = sobject.deletable;
						break;
					case ActionTypes.Upsert:
						isApplicable = sobject.createable && sobject.updateable;
						break;
					default:
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, action));
				}

				if (isApplicable)
					results.Add(sobject.name);
			}

			return results;
		}

		/// <exclude/>
		public object[] GetExternalFields()
		{
			ArrayList results = new ArrayList();

			Field[] fields = GetObjectFields();

			for (int i = 0, count = fields.Length; i < count; i++)
			{
				Field field = fields[i];

				if (field.externalId || field.idLookup)
					results.Add(field.name);
			}

			return results.ToArray();
		}

		/// <exclude/>
		public override IDTSInput90 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(Const.DTS_E_CANTINSERTINPUT, out cancel);
			throw new PipelineComponentHResultException(Const.DTS_E_CANTINSERTINPUT);
		}
		
		/// <exclude/>
		public override void DeleteInput(int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(Const.DTS_E_CANTDELETEINPUT, out cancel);
			throw new PipelineComponentHResultException(Const.DTS_E_CANTDELETEINPUT);
		}

		/// <exclude/>
		public override IDTSOutput90 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(Const.DTS_E_CANTINSERTOUTPUT, out cancel);
			throw new PipelineComponentHResultException(Const.DTS_E_CANTINSERTOUTPUT);
		}

		/// <exclude/>
		public override void DeleteOutput(int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(Const.DTS_E_CANTDELETEOUTPUT, out cancel);
			throw new PipelineComponentHResultException(Const.DTS_E_CANTDELETEOUTPUT);
		}

		/// <exclude/>
		public override IDTSOutputColumn90 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
		{
			bool cancel;
			ErrorSupport.FireError(Const.DTS_E_CANTINSERTOUTPUTCOLUMN, out cancel);
			throw new PipelineComponentHResultException(Const.DTS_E_CANTINSERTOUTPUTCOLUMN);
		}

		/// <exclude/>
		public override void DeleteOutputColumn(int outputID, int outputColumnID)
		{
			bool cancel;
			ErrorSupport.FireError(Const.DTS_E_CANTDELETEOUTPUTCOLUMN, out cancel);
			throw new PipelineComponentHResultException(Const.DTS_E_CANTDELETEOUTPUTCOLUMN);
		}

		/// <exclude/>
		public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
		{
			IDTSOutput90 output = ComponentMetaData.OutputCollection.GetObjectByID(outputID);
			IDTSOutputColumn90 vOutputColumn = output.OutputColumnCollection.GetObjectByID(outputColumnID);
			vOutputColumn.SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}

		#endregion

		#region Design-time properties

		[Browsable(false)]
		public static string ComponentDescription
		{
			get { return Res.SforceDestination.Description; }
		}

		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get { return Res.SforceDestination.DisplayName; }
		}

		#endregion

		#region Runtime properties

		internal string Object
		{
			get { return m_helper.GetPropertyAsString(Consts.Object); }
		}

		internal int BatchSize
		{
			get
			{
				int value = (int)m_helper.GetProperty(Consts.BatchSize).Value;
				return value;
			}
		}

		internal ActionTypes Action
		{
			get
			{
				ActionTypes value = ActionTypes.Create;
				try
				{
					value = (ActionTypes)m_helper.GetProperty(Consts.Action).Value;
				}
				catch (Exception)
				{
				}
				return value;
			}
		}

		internal string ExternalId
		{
			get
			{
				string value = string.Empty;
				try
				{
					value = (string)m_helper.GetPropertyAsString(Consts.ExternalId);
				}
				catch (Exception)
				{
				}
				return value;
			}
		}

		internal ModeTypes Mode
		{
			get
			{
				ModeTypes value = ModeTypes.Regular;
				try
				{
					value = (ModeTypes)m_helper.GetProperty(Consts.Mode).Value;
				}
				catch (Exception)
				{
				}
				return value;
			}
		}

		internal string JobIdVariable
		{
			get
			{
				string value = string.Empty;
				try
				{
					value = (string)m_helper.GetPropertyAsString(Consts.JobIdVariable);
				}
				catch (Exception)
				{
				}
				return value;
			}
		}

		internal ConcurrencyTypes Concurrency
		{
			get
			{
				ConcurrencyTypes value = ConcurrencyTypes.Parallel;
				try
				{
					value = (ConcurrencyTypes)m_helper.GetProperty(Consts.Concurrency).Value;
				}
				catch (Exception)
				{
				}
				return value;
			}
		}

		internal bool IgnoreNullValue
		{
			get
			{
				bool value = false;
				try
				{
					value = (bool)m_helper.GetProperty(Consts.IgnoreNullValue).Value;
				}
				catch (Exception)
				{
				}
				return value;
			}
		}

		internal string BulkJobInfo
		{
			get
			{
				string value = string.Empty;
				try
				{
					value = (string)m_helper.GetPropertyAsString(Consts.BulkJobInfo);
				}
				catch (Exception)
				{
				}
				return value;
			}
		}

		#endregion

		#region Implementation

		// Buffer fields ids
		private Hashtable m_fieldsIdx;
		private Hashtable m_fieldsExternalId;
		private int m_idxId = -1;
		private int m_idxErrorDesc = -1;
		private XmlDocument m_xmlDocument;
		private Hashtable m_objects = new Hashtable();
		private Job m_job;
		private bool m_ignoreNullValue;


		private sObject _NewRecord(PipelineBufferWS buffer)
		{
			sObject payLoad = new sObject();
			ArrayList f_values = new ArrayList();
			ArrayList f_nulls = new ArrayList();


			foreach (DictionaryEntry de in m_fieldsIdx)
			{
				string fName = (string)de.Key;
				int fIndex = (int)de.Value;

				string fValue = _GetBufferValue(buffer, fIndex);

				if (fValue == null)
				{
					if (!m_ignoreNullValue)
						f_nulls.Add(fName);
				}
				else
				{
					XmlElement elem = null;
					if (m_fieldsExternalId.Contains(fName))
					{
						FieldExternalId fExDetails = (FieldExternalId)m_fieldsExternalId[fName];
						elem = m_xmlDocument.CreateElement(fExDetails.RelationshipName);

						XmlElement elTypeXml = m_xmlDocument.CreateElement("type");
						elTypeXml.InnerText = fExDetails.ReferenceType;
						elem.AppendChild(elTypeXml);

						XmlElement elExIDXml = m_xmlDocument.CreateElement(fExDetails.ExternalId);
						elExIDXml.InnerText = fValue;
						elem.AppendChild(elExIDXml);
					}
					else
					{
						elem = m_xmlDocument.CreateElement(fName);
						elem.InnerText = fValue;
					}

					f_values.Add(elem);
				}
			}

			payLoad.Any = (XmlElement[])f_values.ToArray(typeof(XmlElement));
			payLoad.fieldsToNull = (string[])f_nulls.ToArray(typeof(string));

			return payLoad;
		}

		private uint _SetupData(PipelineBuffer buffer, ArrayList records)
		{
			uint result = 0;

			if (records.Count > 0)
			{
				// Act accordingly to action
				sObject[] obj = (sObject[])records.ToArray(typeof(sObject));

				switch (Action)
				{
					case ActionTypes.Create:
						SaveResult[] crRes = m_service.create(obj);
						result = _HandleResult(buffer, crRes);
						break;
					case ActionTypes.Update:
						SaveResult[] upRes = m_service.update(obj);
						result = _HandleResult(buffer, upRes);
						break;
					case ActionTypes.Delete:
						int c = obj.Length;
						string[] ids = new string[c];

						for (int i = 0; i < c; i++)
						{
							ids[i] = obj[i].Any[0].InnerText;
						}

						DeleteResult[] dlRes = m_service.delete(ids);
						result = _HandleResult(buffer, dlRes);
						break;
					case ActionTypes.Upsert:
						UpsertResult[] usRes = m_service.upsert(ExternalId, obj);
						result = _HandleResult(buffer, usRes);
						break;
					default:
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
				}

				records.Clear();
			}

			return result;
		}

		private uint _HandleResult(PipelineBuffer buffer, object[] resList)
		{
			uint successRecords = 0;

			IDTSInput90 input = ComponentMetaData.InputCollection[0];
			IDTSOutput90 output = ComponentMetaData.OutputCollection[0];

			int count = resList.Length;
			StringBuilder err = new StringBuilder();

			try
			{
				buffer.CurrentRow -= count - 1;
			}
			catch
			{
				buffer.CurrentRow = buffer.RowCount - count;
			}


			int resType = 0;

			if (resList[0] is SaveResult)
				resType = 1;
			if (resList[0] is DeleteResult)
				resType = 2;
			if (resList[0] is UpsertResult)
				resType = 3;

			for (int i = 0; i < count; i++)
			{
				object res = resList[i];

				int errStatusCode = -1;
				int errColIndex = -1;
				string id = string.Empty;
				Error[] errList = null;

				switch (resType)
				{
					case 1:
						SaveResult sRes = (SaveResult)res;
						id = sRes.id;
						errList = sRes.errors;
						break;
					case 2:
						DeleteResult dRes = (DeleteResult)res;
						id = dRes.id;
						errList = dRes.errors;
						break;
					case 3:
						UpsertResult uRes = (UpsertResult)res;
						id = uRes.id;
						errList = uRes.errors;

						if (errList == null && input.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow && m_idxErrorDesc != -1)
						{
							buffer[m_idxErrorDesc] = uRes.created ? "Created" : "Updated";
						}

						break;
				}

				// set row values
				if (m_idxId != -1)
				{
					buffer[m_idxId] = id;
				}

				// no errors
				if (errList == null)
				{
					// count success
					successRecords++;
				}
				else
				{
					string errText = _GetErrorString(errList);

					// Determine error disposition type
					switch (input.ErrorRowDisposition)
					{
						case DTSRowDisposition.RD_FailComponent:
							err.Append(System.Environment.NewLine)
								.Append(string.Format("({0}) ", buffer.CurrentRow + 1))
								.Append(errText);
							break;
						case DTSRowDisposition.RD_RedirectRow:
							m_helper.SetErrorColumn(buffer, m_idxErrorDesc, errText);

							Error error = errList[0];
							errStatusCode = (int)error.statusCode;
							if (error.fields != null && error.fields.Length > 0)
							{
								errColIndex = _GetErrorColumnID(error.fields[0]);
							}
							break;
					}
				}

				// Generate error row
				if (input.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow)
				{
					buffer.DirectErrorRow(output.ID, errStatusCode, errColIndex);
				}

				buffer.NextRow();
			}

			try
			{
				buffer.CurrentRow -= 1;
			}
			catch
			{
			}

			// Fail component error disposition
			if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent && err.Length > 0)
			{
				throw new Exception(err.ToString());
			}

			return successRecords;
		}

		private string _GetErrorString(Error[] errors)
		{
			StringBuilder _err = new StringBuilder();

			for (int j = 0, cnt = errors.Length; j < cnt; j++)
			{
				Error error = errors[j];

				string err = string.Format("{0} [STATUS: {1}]", error.message, error.statusCode);

				if (error.fields != null && error.fields.Length > 0)
				{
					err += string.Format(" [FIELDS: {0}]", string.Join(", ", error.fields));
				}

				if (_err.Length > 0)
					_err.AppendLine();
				_err.Append(err);
			}

			return _err.ToString();
		}

		private string _GetComponentDesigner()
		{
			return "WelreRio.SqlServer.SSIS.SforceDestinationDesigner, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea";
		}

		private string _GetExternalIdEditor()
		{
			return "WelreRio.SqlServer.SSIS.ExternalIdEditor, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea";
		}

		internal Field[] GetObjectFields()
		{
			string destObject = Object;

			if (string.IsNullOrEmpty(destObject))
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071607640, out cancel
					, Consts.Object, ComponentMetaData.IdentificationString);
				throw new PipelineComponentHResultException(-1071607640);
			}

			if (m_connection == null)
			{
				throw new Exception(Res.Common.NoConnectionForMetadata);
			}

			return m_service.describeSObject(destObject).fields;
		}

		private string[] _GetDescribeTypes(DescribeGlobalSObjectResult[] sobjects, int startIndex)
		{
			int count = Math.Min(100, sobjects.Length - startIndex);
			string[] types = new string[count];

			for (int i = 0; i < count; i++)
			{
				types[i] = sobjects[startIndex + i].name;
			}

			return types;
		}

		private uint _ProcessRegular(PipelineBufferWS buffer)
		{
			uint processedRecords = 0;
			ArrayList recordBatch = new ArrayList();

			string destObject = Object;
			int batchSize = BatchSize;

			while (buffer.Wrapped.NextRow())
			{
				sObject item = _NewRecord(buffer);
				item.type = destObject;

				recordBatch.Add(item);

				if (recordBatch.Count >= batchSize)
				{
					processedRecords += _SetupData(buffer.Wrapped, recordBatch);
				}
			}
			processedRecords += _SetupData(buffer.Wrapped, recordBatch);

			return processedRecords;
		}

		private Job _GetBulkJob()
		{
			if (m_job != null)
				return m_job;

			m_job = new Job(m_service);

			ArrayList f_names = new ArrayList();

			foreach (DictionaryEntry de in m_fieldsIdx)
			{
				// keep the original field name
				string fName = (string)de.Key;

				// if the external field is specified change its name
				if (m_fieldsExternalId.Contains(fName))
				{
					FieldExternalId fExDetails = (FieldExternalId)m_fieldsExternalId[fName];
					fName = string.Format("{0}.{1}", fExDetails.RelationshipName, fExDetails.ExternalId);
					if (!string.IsNullOrEmpty(fExDetails.ReferenceType))
					{
						fName = string.Format("{0}:{1}", fExDetails.ReferenceType, fName);
					}
				}

				// add header to metadata
				f_names.Add(fName);
			}

			string jobInfo = BulkJobInfo;
			bool useZip = Mode == ModeTypes.BulkBinary;

			if (string.IsNullOrEmpty(jobInfo))
			{
				string contentType = useZip ? "ZIP_CSV" : "CSV";

				switch (Action)
				{
					case ActionTypes.Create:
						jobInfo = string.Format(Consts.JobInfo_4P, "insert", Object, Concurrency, contentType);
						break;
					case ActionTypes.Update:
						jobInfo = string.Format(Consts.JobInfo_4P, "update", Object, Concurrency, contentType);
						break;
					case ActionTypes.Delete:
						jobInfo = string.Format(Consts.JobInfo_4P, "delete", Object, Concurrency, contentType);
						break;
					case ActionTypes.Upsert:
						jobInfo = string.Format(Consts.JobInfoUpsert_5P, "upsert", Object, ExternalId, Concurrency, contentType);
						break;
					default:
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
				}
			}

			string jobId = m_job.OpenWrite(jobInfo, (string[])f_names.ToArray(typeof(string)), useZip);

			if (!string.IsNullOrEmpty(JobIdVariable))
			{
				IDTSVariables90 variables = null;
				VariableDispenser.LockOneForWrite(JobIdVariable, ref variables);
				try
				{
					IDTSVariable90 variable = variables[JobIdVariable];
					variable.Value = jobId;
				}
				finally
				{
					variables.Unlock();
				}
			}

			return m_job;
		}

		private uint _ProcessBulk(PipelineBufferWS buffer)
		{
			uint processedRecords = 0;
			Job job = null;

			int batchSize = BatchSize;

			while (buffer.Wrapped.NextRow())
			{
				if (job == null)
				{
					job = _GetBulkJob();
				}

				ArrayList f_values = new ArrayList();

				foreach (DictionaryEntry de in m_fieldsIdx)
				{
					int fIndex = (int)de.Value;

					object newValue = null;

					DataType dt = buffer.GetColumnType(fIndex);
					if (dt == DataType.DT_BYTES || dt == DataType.DT_IMAGE)
					{
						BlobColumn blob = (BlobColumn)buffer.Wrapped[fIndex];
						newValue = blob.GetBlobData(0, (int)blob.Length);
					}
					else
					{
						newValue = _GetBufferValue(buffer, fIndex);
					}

					if (newValue == null && m_ignoreNullValue)
					{
						newValue = string.Empty;
					}
					f_values.Add(newValue);
				}

				job.AddRecord(f_values.ToArray());

				if (job.RecordsCount >= batchSize)
				{
					processedRecords += _SendBulkBatch(buffer.Wrapped);
				}
			}
			processedRecords += _SendBulkBatch(buffer.Wrapped);

			return processedRecords;
		}

		private uint _SendBulkBatch(PipelineBuffer buffer)
		{
			uint processedRecords = 0;

			if (m_job != null && m_job.RecordsCount > 0)
			{
				processedRecords = m_job.RecordsCount;
				string id = m_job.SendBatch();

				SaveResult[] saveRes = new SaveResult[processedRecords];
				for (int i = 0; i < processedRecords; i++)
				{
					saveRes[i] = new SaveResult();
					saveRes[i].id = id;
				}

				_HandleResult(buffer, saveRes);
			}

			return processedRecords;
		}

		private int _GetErrorColumnID(string column)
		{
			int errColIndex = -1;

			IDTSInput90 input = ComponentMetaData.InputCollection[0];

			IDTSExternalMetadataColumn90 xColumn = null;
			try
			{
				xColumn = input.ExternalMetadataColumnCollection[column];
			}
			catch
			{
				return errColIndex;
			}

			IDTSInputColumn90 inputColumn = input.InputColumnCollection.GetInputColumnByExternalID(xColumn.ID);

			if (inputColumn != null)
			{
				errColIndex = inputColumn.LineageID;
			}

			return errColIndex;
		}

		private string _GetBufferValue(PipelineBufferWS buffer, int index)
		{
			string ret = null;

			if (buffer.IsNull(index))
				return ret;

			DataType dt = buffer.GetColumnType(index);

			if (dt == DataType.DT_DBTIMESTAMP)
			{
				ret = System.Xml.XmlConvert.ToString(buffer.Wrapped.GetDateTime(index), XmlDateTimeSerializationMode.Utc);
			}
			else
				ret = buffer.GetString(index);

			return ret;
		}

		struct FieldExternalId
		{
			public string RelationshipName;
			public string ReferenceType;
			public string ExternalId;
		}

		#endregion
	}
}
