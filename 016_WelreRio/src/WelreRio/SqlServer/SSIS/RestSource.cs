/*
 * Implements a data-flow source adapter that reads records of a configured REST resource through a
 * REST connection and writes them into one or more outputs. At design time,
 * ProvideComponentProperties creates the custom properties, the main output and the error output.
 * ReinitializeMetaData then asks resource managers for fields and builds the column list for each
 * output. At run time, AcquireConnections stores a connected IConnection, which every resource
 * manager call needs. PrimeOutput builds a tree of OutputProcessor objects that share one data
 * cache, pages through records in batches and routes column errors. ReleaseConnections closes the
 * connection so it can be acquired again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.Rest;
using ConnectionManager=WelreRio.Rest.Configuration.ConnectionManager;

namespace WelreRio.SqlServer.SSIS
{
	[
		DtsPipelineComponent(
			ComponentType=ComponentType.SourceAdapter,
			IconResource="Rest.Source.Icon.ico",
			LocalizationType=typeof(RestSource),
			UITypeName="WelreRio.SqlServer.SSIS.RestSourceUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
		),
		Attributes.DataFlowDynamic,
		EditorBrowsable(EditorBrowsableState.Never),
		ComVisible(false)
	]
	public class RestSource : PipelineComponentEx, ITableNamesProvider
	{
		/// <summary>
		/// Names of the custom properties and connection used by the component; the string values
		/// are what gets persisted, so renaming one breaks lookup of existing properties.
		/// </summary>
		internal static class Consts
		{
			public const string RestConnection = "REST";

			public const string Resource = "Resource";
			public const string RootOutput = "RootOutput";
			public const string Endpoint = "Endpoint";
			public const string ExtendMetadata = "ResourceExtendMetadata";
			public const string Parameter = "ResourceParameter";
			public const string BatchSize = "BatchSize";

			/// <summary>
			/// Upper bound checked in Validate: BatchSize must lie in 1..10000.
			/// </summary>
			public const int MaxBatchSize = 10000;

			public const string LimitResult = "LimitResult";
		}

		/// <summary>
		/// Writes one resource level into one output; processors for nested levels are linked by
		/// resource name, and all of them share a single DataCache dictionary assigned by
		/// GetChildOutputProcessors.
		/// </summary>
		private sealed class OutputProcessor : CompositeOutputProcessorWS
		{
			/// <summary>
			/// Set for the processor of the resource chosen by the RootOutput property; it
			/// suppresses blank delimiter rows.
			/// </summary>
			private bool m_isCustomRootOutput;
			private IResourceManager m_rm;

			/// <summary>
			/// Starts with every field of the resource mapped to -1, keyed by the composite prefix
			/// plus the field id; GetChildOutputProcessors replaces this map with the real column
			/// index when the output is attached.
			/// </summary>
			public OutputProcessor(IResourceManager rm)
			{
				this.m_rm=rm;

				Hashtable ht=new Hashtable();

				foreach(IField field in m_rm.GetFields())
					ht[m_rm.Composite+field.Id]=-1;

				SetColumns(ht);
			}

			public IResourceManager GetResourceManager()
			{
				return m_rm;
			}

			public bool IsCustomRootOutput
			{
				get { return m_isCustomRootOutput; }
				set { m_isCustomRootOutput=value; }
			}

			/// <summary>
			/// A processor is a parent when the other resource name begins with this name followed
			/// by the separator, so a name such as A parents A, then separator, then B, but not AB.
			/// </summary>
			protected override bool IsParentOf(CompositeProcessor other)
			{
				return ((OutputProcessor)other).m_rm.Name.StartsWith(m_rm.Name+WelreRio.Rest.Resource.Separator);
			}

			/// <summary>
			/// GetCompositeData returns the nested records of a record; null means no children and
			/// nothing is written.
			/// </summary>
			protected override void OutputChildRecords(object record)
			{
				object[] records=m_rm.GetCompositeData(record);

				if(null!=records)
				{
					foreach(object rec in records)
						OutputRecordWithChildren(rec);
				}
			}

			protected override void AddBlankRowAsDelimiter()
			{
				// do not add a blank row between multiple root records
				if(IsCustomRootOutput)
					return;

				base.AddBlankRowAsDelimiter();
			}

			/// <summary>
			/// Fills the shared cache for one record: column keys carry the composite prefix, and
			/// the prefix is stripped to get the field name, e.g. composite X and key XId reads
			/// field Id.
			/// </summary>
			protected override void LoadRecordDataInCache(object record)
			{
				string compositeName=m_rm.Composite;

				foreach(DictionaryEntry entry in m_colsMap)
				{
					string name=(string)entry.Key;

					// With a composite set, columns of other resource levels are skipped, so each
					// processor only loads its own fields into the shared cache.
					if(!string.IsNullOrEmpty(compositeName))
					{
						if(!name.StartsWith(compositeName))
							continue;
					}

					object value=null;
					
					try
					{
						value=m_rm.GetFieldValue(record, name.Substring(compositeName.Length));
					}
					catch(Exception ex)
					{
						// Wraps the failure so the message names the column key that could not be
						// read, keeping the original exception as inner exception.
						throw new Exception(string.Format(Res.Common.FailedGetField_1P, name), ex);
					}

					DataCache[name]=value;
				}
			}
		}

		/// <summary>
		/// Resource, endpoint and root output of the last metadata refresh; ReinitializeMetaData
		/// compares them to tell the helper whether columns were already refreshed.
		/// </summary>
		private string m_currentResource = null;
		private string m_currentEndpoint = null;
		private string m_currentRootOutput = null;

		private ComponentHelper m_ch;
		/// <summary>
		/// Set only by AcquireConnections after Connect succeeds and cleared by ReleaseConnections;
		/// GetResourceManager depends on it.
		/// </summary>
		private IConnection m_connection=null;

		/// <summary>
		/// Resource names listed for the connection manager id in m_connectionID; GetTables reuses
		/// them while that id is unchanged.
		/// </summary>
		private List<string> m_tableNamesCache;
		private string m_connectionID=string.Empty;

		public RestSource()
		{
			m_ch=new ComponentHelper(this);
		}

		/// <summary>
		/// Brings stored component metadata up to date: adds properties and the error output that
		/// may be absent and reattaches editors, which are not persisted.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			// No custom properties means ProvideComponentProperties has not run yet, so there is
			// nothing to update.
			if(0==this.ComponentMetaData.CustomPropertyCollection.Count)
				return;

			try
			{
				m_ch.SetComponentObjectReference();

				// set TableEditor for Resource custom property
				m_ch.GetProperty(Consts.Resource).TypeConverter=Utils.GetTableEditor();

				// add new CP for RootOutput custom property if not exists
				if(null==m_ch.GetProperty(RestSource.Consts.RootOutput))
				{
					this.ComponentMetaData.CustomPropertyCollection.New(
						RestSource.Consts.RootOutput,
						Res.RestSource.RootOutputDescription,
						string.Empty,
						DTSCustomPropertyExpressionType.CPET_NOTIFY,
						DTSPersistState.PS_DEFAULT);
				}

				// set TextEditor for ResourceParameter CP
				try
				{
					m_ch.GetProperty(RestSource.Consts.Parameter).UITypeEditor=Utils.GetTextEditor();
				}
				catch // assume CP with name pCDescParameter does not exists and create it
				{
					// The missing parameter property is created with the value of the
					// ResourceParameterColumns property as its default.
					this.ComponentMetaData.CustomPropertyCollection.New(
						RestSource.Consts.Parameter,
						Res.RestSource.ParameterDescription,
						m_ch.GetProperty(RestSource.Consts.Parameter+"Columns").Value,
						DTSCustomPropertyExpressionType.CPET_NOTIFY,
						DTSPersistState.PS_DEFAULT).UITypeEditor
							= Utils.GetTextEditor();
				}

				try
				{
					m_ch.GetProperty(RestSource.Consts.ExtendMetadata).UITypeEditor=Utils.GetTextEditor();
				}
				catch // assume CP with name pCDescExtendMetadata does not exist and create it
				{
					// Persisted as hex, matching the way ProvideComponentProperties creates this
					// property.
					this.ComponentMetaData.CustomPropertyCollection.New(
						RestSource.Consts.ExtendMetadata,
						Res.RestSource.ExtendMetadataDescription,
						string.Empty,
						DTSCustomPropertyExpressionType.CPET_NOTIFY,
						DTSPersistState.PS_PERSISTASHEX).UITypeEditor=Utils.GetTextEditor();
				}

				// create error output if missing
				if(this.ComponentMetaData.OutputCollection.Count<2)
					AddErrorOutput(Res.RestSource.ErrorOutput, 0, 0);
			}
			catch(ApplicationException ex)
			{
				// Only ApplicationException is reported and rethrown; any other exception is
				// caught and ignored, so Initialize returns normally.
				bool cancel=false;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, ex.Message);
				throw new PipelineComponentHResultException(-1073741774);
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// Runs the data read: builds the processor tree, reads pages from the root resource
		/// manager and writes each record with its children until data runs out or LimitResult is
		/// reached.
		/// </summary>
		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
		{
			base.PrimeOutput(outputs, outputIDs, buffers);

			try
			{
				OutputProcessor root, rootCustom;

				// rootCustom is the processor marked by the RootOutput property, or null when that
				// property is empty.
				root=GetChildOutputProcessors(Resource, outputIDs, buffers, out rootCustom);

				if(null==root)
					throw new Exception(string.Format(Res.Common.OutputNotFound_1P, Utils.GetObjectName(this.Resource)));

				// deal with the error output
				int errorPoint = 0;
				int errorOutputIndex = 0;
				// Yields the ID of the error output; its buffer is located by the position of that
				// ID in outputIDs.
				GetErrorOutputInfo(ref errorPoint, ref errorOutputIndex);
				IDTSOutput100 errorOutput=ComponentMetaData.OutputCollection.GetObjectByID(errorPoint);
				PipelineBuffer errorBuffer=errorOutput.IsAttached ? buffers[Array.IndexOf(outputIDs, errorOutput.ID)] : null;
				// Without an attached error output, column errors are reported as warnings instead
				// of redirected rows.
				ErrorOutputHelper errorHandler= null != errorBuffer ? new ErrorOutputHelper(errorOutput, errorBuffer, this, m_ch) : null;

				IResourceManager rm=root.GetResourceManager();
				// Only fields mapped to columns of the main output are requested, plus the
				// composite key needed by a custom root.
				string[] names=GetIncludedFieldsForAccess(rm, rootCustom);

				// BatchSize is the page size, offset is advanced by GetData between calls, and cnt
				// counts records written across all pages.
				int batchSize = BatchSize;
				string offset = null;
				int limit = LimitResult;
				int cnt = 0;

				// requested limit is less than batch size so lets read limit only once.
				if(limit!=0 && batchSize>limit)
					batchSize=limit;

				// Example: LimitResult 250 and BatchSize 200 read a first page of 200, then stop
				// after 50 records of the second page; LimitResult 50 shrinks each page to 50.
				bool doWork=true;
				while(doWork)
				{
					object[] arr=rm.GetData(names, batchSize, ref offset);

					// A null or empty page is the end of data.
					if(null == arr || 0 == arr.Length)
						break;

					IncrementRowsRead(arr.Length);

					foreach(object item in arr)
					{
						++cnt;

						try
						{
							try
							{
								root.OutputRecordWithChildren(item);
							}
							catch(OutputWriteException ex)
							{
								IDTSOutputColumn100 outputColumn=ex.OutputColumn;

								// The helper applies the column disposition and returns the error
								// code used for the redirected row.
								int errorCode=m_ch.HandleOutputColumnError(outputColumn, ex);

								if(null!=errorHandler)
									errorHandler.RegisterError(ex, errorCode, outputColumn.ID, root.DataCache, null);
								else
									ErrorSupport.FireWarningWithArgs(-2147290364, ex.Message);
							}
						}
						finally
						{
							// The cache is shared by all processors, so clearing it in finally
							// keeps values of one record from leaking into the next even when
							// writing fails.
							root.DataCache.Clear();
						}
						// A limit of 0 means no limit; the break only leaves the foreach, and
						// doWork false then ends the while.
						doWork=0==limit || cnt<limit;
						if(!doWork)
							break;
					}
				}

				// signal we are at the end for each output buffer
				foreach(PipelineBuffer buffer in buffers)
					buffer.SetEndOfRowset();
			}
			catch(Exception ex)
			{
				// Any other failure, including a missing root output, is passed to the helper as a
				// fatal error.
				m_ch.HandleFatalPrimeOutputError(ex);
			}
		}

		/// <summary>
		/// Obtains the REST connection from the runtime connection named by the resource type and
		/// connects it; a second call before ReleaseConnections is rejected with an error.
		/// </summary>
		public override void AcquireConnections(object transaction)
		{
			ResourceManager.LoadInteractiveMode(VariableDispenser);

			if(null != m_connection)
			{
				bool cancel;
				ErrorSupport.FireError(-1071636470, out cancel);
				throw new PipelineComponentHResultException(-1071636470);
			}

			IDTSRuntimeConnection100 conn=null;

			try
			{
				// A missing runtime connection makes the indexer throw; this is turned into a
				// reported error.
				conn=ComponentMetaData.RuntimeConnectionCollection[Res.RestSource.Type];
			}
			catch(Exception)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, Res.RestSource.Type);
				throw new PipelineComponentHResultException(-1071611878);
			}

			Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManager100 iConnection=conn.ConnectionManager;

			if(null==iConnection)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, conn.ConnectionManagerID);
				throw new PipelineComponentHResultException(-1071611877);
			}

			try
			{
				// m_connection is assigned only after Connect succeeds, so a failed connect leaves
				// no half-open connection stored.
				IConnection restConnection=(IConnection)iConnection.AcquireConnection(null);
				restConnection.Connect();

				m_connection=restConnection;

				// Ensures the Endpoint property exists, creating it from the connection
				// configuration when absent.
				AssureProperties((Connection)m_connection);
			}
			catch(Exception ex)
			{
				m_ch.HandleAcquireConnectionError(ex);
			}
		}

		/// <summary>
		/// Clearing the field allows AcquireConnections to run again.
		/// </summary>
		public override void ReleaseConnections()
		{
			if(null!=m_connection)
			{
				m_connection.Close();
				m_connection=null;
			}
		}

		/// <summary>
		/// Checks structural rules first, which return corrupt, then external-metadata rules, which
		/// return broken or needs-new-metadata.
		/// </summary>
		public override DTSValidationStatus Validate()
		{
			m_ch.VerifyLicensed();

			DTSValidationStatus status=base.Validate();

			if(status==DTSValidationStatus.VS_ISCORRUPT)
				return status;

			// A source adapter must have no inputs.
			if(ComponentMetaData.InputCollection.Count!=0)
				return DTSValidationStatus.VS_ISCORRUPT;

			if(!ComponentMetaData.UsesDispositions)
			{
				bool cancel;
				ErrorSupport.FireError(-1073450961, out cancel);
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			// With external metadata validation off, the resource, batch size and column checks
			// are skipped.
			if(!ComponentMetaData.ValidateExternalMetadata)
				return status;

			if(string.IsNullOrEmpty(Resource))
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.RestSource.ResourceNotSpecified);
				return DTSValidationStatus.VS_ISBROKEN;
			}

			if(BatchSize<=0 || BatchSize>RestSource.Consts.MaxBatchSize)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071636447, out cancel, RestSource.Consts.BatchSize);
				return DTSValidationStatus.VS_ISBROKEN;
			}

			// An empty external column list asks for ReinitializeMetaData to be run.
			if(m_ch.GetOutput(false).ExternalMetadataColumnCollection.Count==0)
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;

			return status;
		}

		/// <summary>
		/// Sets up a new component: defaults are BatchSize 200 and LimitResult 0, meaning no limit,
		/// with LimitResult not settable by expression.
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			// remove pre-added by designer input
			RemoveAllInputsOutputsAndCustomProperties();

			// we need external metadata
			ComponentMetaData.ValidateExternalMetadata = true;

			m_ch.SetDescriptionAndContactInfo(Res.RestSource.Description);

			// 'Connection'
			m_ch.SetRuntimeConnection(Res.RestSource.Type, Res.RestSource.ConnectionDescription);

			// The main output is created before the error output, so the error output sits at
			// index 1, which the code below and the output count check in Initialize rely on.
			m_ch.SetComponentObjectReference();

			// 'Batch size'
			ComponentMetaData.CustomPropertyCollection.New(
				RestSource.Consts.BatchSize,
				Res.RestSource.BatchSizeDescription,
				200,
				DTSCustomPropertyExpressionType.CPET_NOTIFY,
				DTSPersistState.PS_DEFAULT);

			// 'Resource'
			ComponentMetaData.CustomPropertyCollection.New(
				RestSource.Consts.Resource,
				Res.RestSource.ResourceDescription,
				string.Empty,
				DTSCustomPropertyExpressionType.CPET_NOTIFY,
				DTSPersistState.PS_DEFAULT).TypeConverter=Utils.GetTableEditor();

			// 'Root output'
			ComponentMetaData.CustomPropertyCollection.New(
				RestSource.Consts.RootOutput,
				Res.RestSource.RootOutputDescription,
				string.Empty,
				DTSCustomPropertyExpressionType.CPET_NOTIFY,
				DTSPersistState.PS_DEFAULT);

			// 'Endpoint'
			ComponentMetaData.CustomPropertyCollection.New(
				RestSource.Consts.Endpoint,
				Res.RestSource.EndpointDescription,
				string.Empty,
				DTSCustomPropertyExpressionType.CPET_NOTIFY,
				DTSPersistState.PS_DEFAULT);

			// 'Parameter'
			ComponentMetaData.CustomPropertyCollection.New(
				RestSource.Consts.Parameter,
				Res.RestSource.ParameterDescription,
				string.Empty,
				DTSCustomPropertyExpressionType.CPET_NOTIFY,
				DTSPersistState.PS_DEFAULT).UITypeEditor=Utils.GetTextEditor();

			// 'Extend metadata'
			ComponentMetaData.CustomPropertyCollection.New(
				RestSource.Consts.ExtendMetadata,
				Res.RestSource.ExtendMetadataDescription,
				string.Empty,
				DTSCustomPropertyExpressionType.CPET_NOTIFY,
				DTSPersistState.PS_PERSISTASHEX).UITypeEditor=Utils.GetTextEditor();
			
			// 'Limit result'
			ComponentMetaData.CustomPropertyCollection.New(
				RestSource.Consts.LimitResult,
				Res.RestSource.LimitResultDescription,
				0,
				DTSCustomPropertyExpressionType.CPET_NONE,
				DTSPersistState.PS_DEFAULT);

			// add visible output required by custom properties
			IDTSOutput100 output=ComponentMetaData.OutputCollection.New();
			output.Name=Res.RestSource.OutputName;
			output.ExternalMetadataColumnCollection.IsUsed=true;

			// indicate that we use dispositions
			ComponentMetaData.UsesDispositions=true;

			// add error output with minimum description
			AddErrorOutput(Res.RestSource.ErrorOutput, 0, 0);

			// set custom description for error column
			m_ch.AddErrorDescriptionToErrorOutput(ComponentMetaData.OutputCollection[1]);
		}

		/// <summary>
		/// Builds column lists for each output of the included resource levels and for the main
		/// output, then lets the helper apply them.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			string resource=Resource;

			if(string.IsNullOrEmpty(resource))
				throw new PipelineComponentHResultException(Res.RestSource.ResourceNotSpecified, -1071628250);

			OrderedDictionary outputToColumns=new OrderedDictionary();
			Hashtable table=new Hashtable();

			// Includes the resource itself plus the collections its manager reports.
			string[] resources=GetResourceCollection(resource);

			string rootResource=GetRootResource(resources);

			// Keeps the root resource and every resource nested under it, matched
			// case-insensitively on the separator.
			string[] includedResources=Array.FindAll<string>(resources, delegate(string value)
				{
					return value.Equals(rootResource, StringComparison.OrdinalIgnoreCase) ||
							value.StartsWith(rootResource+WelreRio.Rest.Resource.Separator, StringComparison.OrdinalIgnoreCase);
				});

			ArrayList zeroOutputColumns=GetZeroOutputColumns(resource);

			bool writeOutputColumns=false;
			string customRoot=RootOutput;

            foreach (string res in includedResources)
            {
                ArrayList columns = new ArrayList();

                // Each output receives the fields of every ancestor prefix found in the resource
                // list, as well as its own: for A, then separator, then B, both A and that name
                // contribute fields.
                string[] curResList = res.Split(new string[] { WelreRio.Rest.Resource.Separator }, StringSplitOptions.None);

                string currentRes = string.Empty;

                foreach (string curRes in curResList)
                {
                    if (!string.IsNullOrEmpty(currentRes))
                        currentRes += WelreRio.Rest.Resource.Separator;

                    currentRes += curRes;

                    if (Array.Exists<string>(resources, delegate(string value)
                            {
                                return value.Equals(currentRes, StringComparison.OrdinalIgnoreCase);
                            }))
                    {
                        IResourceManager rm = GetResourceManager(currentRes);

                        string composite = rm.Composite;

                        // Fields are fetched once per resource and cached in the table, since
                        // ancestors are visited again for each nested resource.
                        IField[] fields = (IField[])table[currentRes];

                        if (null == fields)
                            table[currentRes] = fields = rm.GetFields();

                        foreach (IField field in fields)
                        {
                            // A field named value is never turned into a column.
                            if (field.Name == "value")
                                continue;

                            bool dt_str = (field.FieldType == (int)Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_STR)
                                || (field.FieldType == (int)Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT);

                            RefreshColumn c = new RefreshColumn();
                            c.Name = composite + field.Id;
                            c.DataType = (Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType)field.FieldType;
                            c.Length = field.Length;
                            c.Precision = field.Precision;
                            c.Scale = field.Scale;
                            // String and text columns get code page 1252; all other types use 0.
                            c.CodePage = dt_str ? 1252 : 0;

                            // Fields not selected automatically are hidden, except on the root
                            // resource when a custom root output is configured.
                            if (!field.AutoSelectForRead)
                            {
                                if (string.IsNullOrWhiteSpace(customRoot) || !res.Equals(rootResource, StringComparison.OrdinalIgnoreCase))
                                    c.SkipInOutput = true;
                            }

                            columns.Add(c);
                        }
                    }
                }

                string outputName = GetOutputName(res, resources);

                outputToColumns[outputName] = columns;

                // The main output gets the flat column list only once, on the first loop pass.
                if (!writeOutputColumns)
                {
                    outputToColumns[m_ch.GetOutput(true).Name] = zeroOutputColumns;
                    writeOutputColumns = true;
                }
            }

			// The helper is told the columns are already refreshed only when resource, endpoint
			// and root output equal the values recorded last time.
			bool alreadyRefreshed=m_currentResource != null &&
				m_currentResource == resource &&
				m_currentEndpoint == Endpoint &&
				m_currentRootOutput == RootOutput;

			m_ch.RefreshOutputColumns(outputToColumns, false, alreadyRefreshed);

			// The recorded values are only updated once a current resource was recorded, so the
			// first value must come through the CurrentResource setter.
			if (m_currentResource != null)
			{
				m_currentResource = resource;
				m_currentEndpoint = Endpoint;
				m_currentRootOutput = RootOutput;
			}
		}

		#region ITableNamesProvider Members

		/// <summary>
		/// Lists resource names for the designer: the list is cached by the ID of the first runtime
		/// connection manager and rebuilt, sorted, from a fresh connection when that ID changes.
		/// </summary>
		string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionManager)
		{
			string connectionID=ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;

			if (connectionID == m_connectionID)
				return m_tableNamesCache.ToArray();

			List<string> tableNames=new List<string>();

			IConnection conn=(IConnection)connectionManager.AcquireConnection(null);
			conn.Connect();
			try
			{
				tableNames.AddRange(conn.GetResourceList(0));
				tableNames.Sort();

				// The cache and its key are stored only after the list is read, so a failure
				// leaves the previous cache in place.
				m_tableNamesCache=tableNames;
				m_connectionID=connectionID;
			}
			finally
			{
				conn.Close();
			}
			
			return tableNames.ToArray();
		}

		#endregion

		#region Component Properties

		[Browsable(false)]
		public static string ComponentDescription { get { return Res.RestSource.Description; } }

		[Browsable(false)]
		public static string ComponentDisplayName { get { return Res.RestSource.DisplayName; } }

		/// <summary>
		/// Reads the raw property value cast to int; Validate enforces its range.
		/// </summary>
		internal int BatchSize
		{
			get { return (int)m_ch.GetProperty(RestSource.Consts.BatchSize).Value; }
		}

		internal string Resource
		{
			get { return m_ch.GetPropertyAsString(RestSource.Consts.Resource); }
		}

		internal string RootOutput
		{
			get { return m_ch.GetPropertyAsString(RestSource.Consts.RootOutput); }
		}

		internal string Endpoint
		{
			get { return m_ch.GetPropertyAsString(RestSource.Consts.Endpoint); }
		}

		/// <summary>
		/// Returns the parameter text with variable placeholders replaced, escaped for REST
		/// parameters; when the property is absent, the raw ResourceParameterColumns value is
		/// returned.
		/// </summary>
		internal string Parameter
		{
			get
			{
				IDTSCustomProperty100 prop=m_ch.GetProperty(RestSource.Consts.Parameter);

				if(null!=prop)
				{
					string parametersString=prop.Value.ToString();
					return VariablesPlaceholdersHelper.ReplaceValues(parametersString, this, null, null, Connection.EscapeRestParameterVariable(parametersString));
				}

				return m_ch.GetPropertyAsString(RestSource.Consts.Parameter+"Columns");
			}
		}

		internal string ExtendMetadata
		{
			get { return m_ch.GetPropertyAsString(RestSource.Consts.ExtendMetadata); }
		}

		internal int LimitResult
		{
			// If the property is missing, the limit defaults to 0, so all rows are read.
			get { return m_ch.GetPropertyValue<int>(RestSource.Consts.LimitResult, 0); }
		}

		/// <summary>
		/// These setters let code outside the class record the state that ReinitializeMetaData
		/// compares.
		/// </summary>
		internal string CurrentResource
		{
			get { return m_currentResource; }
			set { m_currentResource = value; }
		}

		internal string CurrentEndpoint
		{
			get { return m_currentEndpoint; }
			set { m_currentEndpoint = value; }
		}

		internal string CurrentRootOutput
		{
			get {return m_currentRootOutput;}
			set {m_currentRootOutput=value;}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Creates one processor per resource level, linking them by name through a shared table,
		/// and returns the processor of the requested resource itself.
		/// </summary>
		private OutputProcessor GetChildOutputProcessors(string res, int[] outputIDs, PipelineBuffer[] buffers, out OutputProcessor rootCustom)
		{
			OutputProcessor root=null;
			rootCustom=null;

			// we will store processors in this table to link them with parents
			Hashtable outputToOutputProcessor=new Hashtable();

			// each output processor will hold cached data in the DataCache
			Dictionary<string, object> dataCache = new Dictionary<string, object>();

			// maps output to custom properties
			Hashtable outputToColumns=m_ch.GetOutputColumnsIndex();

			// chop resource name in components. ex: A/B/C will produce A, A/B, A/B/C
			string[] resources=GetResourceCollection(res);

			string rootResource=GetRootResource(resources);

			// Iterates from the last entry to the first, so processors for later entries already
			// exist when an earlier one receives the table.
			int resourcesLength=resources.Length;

			string customRoot=RootOutput;

			// start outputing from the deepest resource to the parent ones
			for(int i=resourcesLength-1; i>=0; i--)
			{
				string r=resources[i];

				OutputProcessor op=new OutputProcessor(GetResourceManager(r));
				op.DataCache=dataCache;
				op.SetChildren(outputToOutputProcessor);

				// The root is the processor whose resource name equals the requested one exactly.
				if(r==res) // check for the root
					root=op;

				string outputName=GetOutputName(r, resources);

				IDTSOutput100 output=null;
				
				try
				{
					output=ComponentMetaData.OutputCollection[outputName];
				}
				catch {} // non existing output

				if(!string.IsNullOrEmpty(customRoot) && r.Equals(rootResource, StringComparison.OrdinalIgnoreCase))
				{
					op.IsCustomRootOutput=true;
					rootCustom=op;
				}

				if(null != output && output.IsAttached)
				{
					op.SetColumns((Hashtable)outputToColumns[outputName]);

					// The buffer position matches the output's position in outputIDs, and the
					// wrapper applies the component locale when writing values.
					int index=Array.FindIndex<int>(outputIDs, delegate(int value) { return value==output.ID; });

					PipelineBufferWS buffer=new PipelineBufferWS(buffers[index],
						System.Globalization.CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID));

					op.SetBuffer(buffer);
					op.SetOutput(output);
				}
				else
				{
					// A level with no attached output and no children is left out of the table, so
					// no parent links to it.
					if(!op.HasChildren())
						continue; // consider skipping that resource and all its children
				}

				outputToOutputProcessor[outputName]=op;
            }

			return root;
		}

		/// <summary>
		/// Splits a given composite resource name in components.
		/// </summary>
		/// <param name="res">Composite resourec name</param>
		/// <returns>An array sorted from the more general to the more specific ones</returns>
		private string[] GetResourceCollection(string res)
		{
			// The resulting array holds the given resource first, followed by the collections its
			// manager reports.
			ArrayList resources=new ArrayList();
			resources.Add(res);

			IResourceManager im=GetResourceManager(res);

			string decoded=string.Empty;

			// A read with no fields and size -1 is done before GetCollections is queried.
			im.GetData(new string[0], -1, ref decoded);

			resources.AddRange(im.GetCollections());

			return (string[])resources.ToArray(typeof(string));
		}

		/// <summary>
		/// Without RootOutput, the first resource is the root; otherwise it is the resource whose
		/// output name matches RootOutput case-insensitively, and no match throws.
		/// </summary>
		private string GetRootResource(string[] resources)
		{
			if(string.IsNullOrEmpty(RootOutput))
				return resources[0];

			string value=Array.Find<string>(resources, delegate(string other)
				{
					return GetOutputName(other, resources).Equals(RootOutput, StringComparison.OrdinalIgnoreCase);
				});

			if(null==value)
				throw new PipelineComponentHResultException(String.Format(Res.RestSource.RootOutputNotFound_1P, RootOutput), -1071628250);

			return value;
		}

		/// <summary>
		/// A single resource uses the fixed main output name; otherwise the output is named after
		/// the resource.
		/// </summary>
		private static string GetOutputName(string res, string[] resources)
		{
			return (1==resources.Length) ? Res.RestSource.OutputName : Utils.GetObjectName(res);
		}

		/// <summary>
		/// Builds the main output columns: every field except value, all as 250-character Unicode
		/// strings, hidden when not selected automatically.
		/// </summary>
		private ArrayList GetZeroOutputColumns(string res)
		{
			ArrayList outputColumns=new ArrayList();

			IField[] fields=GetResourceManager(res).GetFields();

			foreach(IField field in fields)
			{
				if(field.Name=="value")
					continue;

				RefreshColumn c=new RefreshColumn();
				c.Name=field.Id;
				c.DataType=Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR;
				c.Length=250;
				c.SkipInOutput=!field.AutoSelectForRead;

				outputColumns.Add(c);
			}

			return outputColumns;
		}

		private string[] GetParametersArray()
		{
			return Connection.GetParametersArray(Parameter);
		}

		/// <summary>
		/// Gets a manager from the stored connection and configures it with locale, extended
		/// metadata, endpoint and parameters; it is usable only while a connection is held.
		/// </summary>
		private IResourceManager GetResourceManager(string resource)
		{
			IResourceManager im=m_connection.GetResourceManager(resource);

			ResourceManager imImpl=im as ResourceManager;
			if(null != imImpl)
				imImpl.CreateComponentLogger(ComponentMetaData);

			im.LocaleID=ComponentMetaData.LocaleID;
			im.ExtendMetadata=ExtendMetadata; // eliminate ambigiouity in metadata
			im.Endpoint=Endpoint; // pass in endpoint from design to run-time connection

			im.SetParameters(GetParametersArray());
			return im;
		}

		/// <summary>
		/// Returns the ids of fields that appear as external metadata columns mapped by the main
		/// output.
		/// </summary>
		private string[] GetIncludedFieldsForAccess(IResourceManager im, OutputProcessor root)
		{
			Hashtable usedColumns=new Hashtable();

			IDTSOutput100 output=m_ch.GetOutput(false);

			foreach(IDTSOutputColumn100 column in output.OutputColumnCollection)
			{
				if(column.ExternalMetadataColumnID!=0)
				{
					IDTSExternalMetadataColumn100 em=output.ExternalMetadataColumnCollection.GetObjectByID(column.ExternalMetadataColumnID);
					usedColumns[em.Name]=null;
				}
			}

			ArrayList selectedColums=new ArrayList();

			foreach(IField field in im.GetFields())
			{
				if(usedColumns.Contains(field.Id))
					selectedColums.Add(field.Id);
			}

			// we need root column in case output is only divided in more then one rowset.
			if(null!=root)
			{
				// With a custom root, the part of its composite name before the first separator is
				// added, so the parent key is read even when no column selected it.
				string childId=root.GetResourceManager().Composite;
				int pos=childId.IndexOf(WelreRio.Rest.Resource.Separator);

				if(pos>=0)
					childId=childId.Substring(0, pos);

				if(!selectedColums.Contains(childId))
					selectedColums.Add(childId);
			}

			return (string[])selectedColums.ToArray(typeof(string));
		}

		/// <summary>
		/// Setting the editor on the Endpoint property serves as an existence test; a thrown
		/// exception leads to creating the property.
		/// </summary>
		private void AssureProperties(Connection conn)
		{
			// refresh the 'Endpoint' CP
			try
			{
				m_ch.GetProperty(RestSource.Consts.Endpoint).UITypeEditor=string.Empty;
			}
			catch // assume CP with name 'Endpoint' does not exists and create it
			{
				ComponentMetaData.CustomPropertyCollection.New(
					RestSource.Consts.Endpoint,
					Res.RestSource.EndpointDescription,
					GetEndpoints(conn),
					DTSCustomPropertyExpressionType.CPET_NOTIFY,
					DTSPersistState.PS_DEFAULT);
			}
		}

		/// <summary>
		/// Finds the configured resource by name and returns the first parameter whose name, taken
		/// before the second separator, matches a read id of that resource; no match or any
		/// exception yields an empty string.
		/// </summary>
		private string GetEndpoints(Connection conn)
		{
			string endpointType = string.Empty;

			try
			{
				ConnectionManager config = conn.GetConfiguration();

				string resourceName = Resource;

				WelreRio.Rest.Configuration.Resource resource = Array.Find(
					config.Resources.Resource,
					delegate(WelreRio.Rest.Configuration.Resource r) {
						return r.Name.Equals(resourceName, StringComparison.OrdinalIgnoreCase);
					}
				);

				if(resource==null)
					return endpointType;

				string[] parameters = GetParametersArray();
				
				foreach(string mapping in parameters)
				{
					int index = mapping.IndexOf(WelreRio.Rest.Resource.Separator2);

					string parameterName = mapping.Substring(0, index);

					if (Array.Exists(
						resource.Read,
						delegate(WelreRio.Rest.Configuration.Read r) {
							return r.Id.Equals(parameterName, StringComparison.OrdinalIgnoreCase);
						}
					))
					{
						endpointType = parameterName;
						break;
					}
				}
			}
			catch { }

			return endpointType;
		}

		#endregion

		#region IComponent Metadata

		/// <summary>
		/// Inputs and extra outputs cannot be added, and inputs cannot be deleted; each request
		/// fires an error and throws.
		/// </summary>
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611890, out cancel);
			throw new PipelineComponentHResultException(-1071611890);
		}

		public override void DeleteInput(int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611888, out cancel);
			throw new PipelineComponentHResultException(-1071611888);
		}

		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611889, out cancel);
			throw new PipelineComponentHResultException(-1071611889);
		}

		/// <summary>
		/// Deleting an output is allowed and removes it directly.
		/// </summary>
		public override void DeleteOutput(int outputID)
		{
			ComponentMetaData.OutputCollection.RemoveObjectByID(outputID);
		}

		/// <summary>
		/// The requested column name is replaced by one chosen by the helper before insertion.
		/// </summary>
		public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
		{
			String actualName=m_ch.GetOutputColumnName(outputID, name);
			return base.InsertOutputColumnAt(outputID, outputColumnIndex, actualName, description);
		}

		/// <summary>
		/// Only one error code has a description; for every other code null is returned.
		/// </summary>
		public override string DescribeRedirectedErrorCode(int iErrorCode)
		{
			string format=null;

			if(iErrorCode==-1071628257)
				format=ComponentMetaData.GetErrorDescription(iErrorCode);

			return format;
		}

		/// <summary>
		/// Applies the given data type properties to the column as supplied.
		/// </summary>
		public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType, int length, int precision, int scale, int codePage)
		{
			ComponentMetaData.OutputCollection.GetObjectByID(outputID).
				OutputColumnCollection.GetObjectByID(outputColumnID).
				SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}
		#endregion
	}
}
