/*
 * Implements an SSIS data flow source that reads records from the Sforce service, either as paged
 * SOAP queries or through a bulk job. The constructor wraps this component in a ComponentHelper,
 * and every internal property reads a custom property through it. AcquireConnections opens a
 * GzipSforceService from the runtime connection named by Consts.SforceConnection and keeps it
 * until ReleaseConnections. The execution and metadata code in the other partial files runs all
 * queries through that service and shares m_queryResult and m_job with it. The nested
 * OutputProcessor turns each query record and its nested child records into rows of the root and
 * child outputs, and SObjectsMetadataCache keeps describe results so each object is described
 * once. Any attempt to add or remove inputs or outputs is refused with an error.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS.Attributes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Web.Services.Protocols;
using System.Xml;
using C = WelreRio.Sforce;
using S = WelreRio.Sforce.Service;
using System.Reflection;
using LitJson;
using WelreRio.SqlServer.SSIS.Exceptions;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(false)]
	[DataFlowDynamic ()]
	[DtsPipelineComponent (
		IconResource = "Sforce.Source.Icon.ico",
		ComponentType = ComponentType.SourceAdapter,
		LocalizationType = typeof(SforceSource),
		UITypeName = "WelreRio.SqlServer.SSIS.SforceSourceUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public partial class SforceSource : PipelineComponentEx, ITableNamesProvider
	{
		/// <summary>
		/// Created once in the constructor; Initialize treats a null result from its GetProperty as
		/// a property missing from an older package.
		/// </summary>
		private ComponentHelper m_ComponentHelper;
		/// <summary>
		/// Set only after a successful AcquireConnections and cleared by ReleaseConnections; while
		/// it is set, AcquireConnections refuses to run again.
		/// </summary>
		private ISforceConnection m_sfConnection;
		/// <summary>
		/// Service returned by the connection's Connect. PreExecute, ReinitializeMetaData,
		/// GetQueryResultFields and the bulk job all send their calls through it.
		/// </summary>
		private GzipSforceService m_sfService;
		/// <summary>
		/// Current page of the regular-mode query. PreExecute fills it, PrimeOutput replaces it
		/// with each queryMore page and sets its records to null after the last page, and
		/// PostExecute clears it.
		/// </summary>
		private S.QueryResult m_queryResult;
		/// <summary>
		/// Bulk-mode job: opened in PreExecute, read one CSV record at a time in PrimeOutput,
		/// disposed in PostExecute.
		/// </summary>
		private C.Job m_job;

		public SforceSource()
		{
			m_ComponentHelper = new ComponentHelper(this);
		}

		#region Properties

		/// <summary>
		/// Number of records requested per query page in regular mode; Validate rejects values
		/// outside 1 to 2000. Unlike most properties here, it has no default and is read through a
		/// direct cast.
		/// </summary>
		internal int BatchSize
		{
			get
			{
				return (int)m_ComponentHelper.GetProperty(Consts.BatchSize).Value;
			}
		}
		/// <summary>
		/// Object builds a SELECT from the mapped columns and the Object property; Statement uses
		/// the Statement property as written.
		/// </summary>
		internal InputTypes InputType
		{
			get
			{
				return (InputTypes)m_ComponentHelper.GetProperty(Consts.InputType).Value;
			}
		}
		internal string Object
		{
			get
			{
				return m_ComponentHelper.GetPropertyAsString(Consts.Object);
			}
		}
		internal string Statement
		{
			get
			{
				return m_ComponentHelper.GetPropertyAsStringInvariant(Consts.Statement);
			}
		}
		/// <summary>
		/// When true, queryAll is used instead of query and the bulk job is opened with the same
		/// flag; reads as false when the property is absent.
		/// </summary>
		internal bool IncludeDeleted
		{
			get
			{
				return m_ComponentHelper.GetPropertyValue<bool>(Consts.IncludeDeleted, false);
			}
		}
		/// <summary>
		/// Handed to the bulk job's OpenRead; reads as 0 when the property is absent.
		/// </summary>
		internal int PKChunkSize
		{
			get
			{
				return m_ComponentHelper.GetPropertyValue<int>(Consts.PKChunkSize, 0);
			}
		}
		/// <summary>
		/// Used only in Object input mode, where GetQueryStatement appends it as a WHERE clause.
		/// </summary>
		internal string Filter
		{
			get
			{
				return m_ComponentHelper.GetPropertyAsString(Consts.Filter);
			}
		}
		/// <summary>
		/// Chooses between regular paged queries and the bulk job; packages without the property
		/// read as Regular.
		/// </summary>
		internal ModeTypes Mode
		{
			get
			{
				return m_ComponentHelper.GetPropertyValue<ModeTypes>(Consts.Mode, ModeTypes.Regular);
			}
		}

		/// <summary>
		/// See <see cref="PipelineComponent.ComponentDescription"/>.
		/// </summary>
		[Browsable(false)]
		public static string ComponentDescription
		{
			get
			{
				return Res.SforceSource.Description;
			}
		}
		/// <summary>
		/// See <see cref="PipelineComponent.ComponentDisplayName"/>.
		/// </summary>
		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get
			{
				return Res.SforceSource.DisplayName;
			}
		}

		#endregion

		#region PipelineComponent Overrides

		/// <summary>
		/// Re-applies the type converters and editors to the existing properties, then adds, with
		/// their defaults, any custom properties that a saved package lacks.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			// Nothing is done until ProvideComponentProperties has created the custom properties.
			if (ComponentMetaData.CustomPropertyCollection.Count == 0)
				return;

			try
			{
				m_ComponentHelper.SetComponentObjectReference();
				m_ComponentHelper.GetProperty(Consts.DtsComponentDesigner).Value = GetDtsComponentDesigner();
				m_ComponentHelper.GetProperty(Consts.InputType).TypeConverter = typeof(InputTypes).AssemblyQualifiedName;
				m_ComponentHelper.GetProperty(Consts.Object).TypeConverter = Utils.GetTableEditor();
				m_ComponentHelper.GetProperty(Consts.Statement).UITypeEditor = Utils.GetTextEditor();

				// add properties missing in packages saved by earlier versions
				if (m_ComponentHelper.GetProperty(Consts.IncludeDeleted) == null)
					ExtensionMethods.New(ComponentMetaData.CustomPropertyCollection, Consts.IncludeDeleted, Res.SforceSource.IncludeDeletedDescription, false, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
				if (m_ComponentHelper.GetProperty(Consts.Filter) == null)
					ExtensionMethods.New(ComponentMetaData.CustomPropertyCollection, Consts.Filter, Res.SforceSource.FilterDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
				if (m_ComponentHelper.GetProperty(Consts.PKChunkSize) == null)
					ExtensionMethods.New(ComponentMetaData.CustomPropertyCollection, Consts.PKChunkSize, Res.SforceSource.PKChunkSizeDescription, 0, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);

				// Mode gets its type converter whether it was just created or already present, so
				// the property is kept in a variable.
				IDTSCustomProperty100 modeProp = m_ComponentHelper.GetProperty(Consts.Mode);
				if (modeProp == null)
					modeProp = ExtensionMethods.New(ComponentMetaData.CustomPropertyCollection, Consts.Mode, Res.SforceSource.ModeDescription, ModeTypes.Regular, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
				modeProp.TypeConverter = typeof(ModeTypes).AssemblyQualifiedName;
			}
			catch (ApplicationException ex)
			{
				// An ApplicationException from the helper is reported and turned into a failing
				// HRESULT exception.
				FireError(ex.Message);
				throw new PipelineComponentHResultException(unchecked((int)0xC0000032));
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Looks up the runtime connection, asks its connection manager for an ISforceConnection
		/// and connects. The service is stored before the connection, and neither field is set if
		/// Connect or the cast fails.
		/// </summary>
		public override void AcquireConnections(object transaction)
		{
			// A connection still held from an earlier call is an error; ReleaseConnections must
			// run first.
			if (m_sfConnection != null)
			{
				FireError(Res.Common.AcquireConnectionsMustBeCalledBeforeReinitialize);
				throw new PipelineComponentHResultException(Res.Common.AcquireConnectionsMustBeCalledBeforeReinitialize);
			}

			IDTSRuntimeConnection100 runtimeConnection;
			try
			{
				// The indexer throws when no runtime connection by that name exists, which is
				// reported as a missing connection.
				runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.SforceConnection];
			}
			catch (Exception)
			{
				FireError(Res.Common.ConnectionNotSpecified_1P, Consts.SforceConnection);
				throw new PipelineComponentHResultException(Res.Common.ConnectionNotSpecified_1P, Consts.SforceConnection);
			}

			IDTSConnectionManager100 cm = runtimeConnection.ConnectionManager;
			if (cm == null)
			{
				FireError(Res.Common.RuntimeConnectionNotDefined_1P, runtimeConnection.ConnectionManagerID);
				throw new PipelineComponentHResultException(Res.Common.RuntimeConnectionNotDefined_1P, runtimeConnection.ConnectionManagerID);
			}
			try
			{
				// Failures here, including a Connect result that is not a GzipSforceService, go to
				// HandleAcquireConnectionError.
				ISforceConnection sc = (ISforceConnection)cm.AcquireConnection(null);
				m_sfService = (GzipSforceService)sc.Connect();
				m_sfConnection = sc;
			}
			catch (Exception ex)
			{
				m_ComponentHelper.HandleAcquireConnectionError(ex);
			}
		}
		/// <summary>
		/// Does nothing when no connection is held; otherwise drops the service, closes the
		/// connection and clears it so AcquireConnections may run again.
		/// </summary>
		public override void ReleaseConnections()
		{
			if (m_sfConnection != null)
			{
				m_sfService = null;
				m_sfConnection.Close();
				m_sfConnection = null;
			}
		}

		#endregion

		/// <summary>
		/// Writes one record and its nested child records to the pipeline buffers. The root
		/// processor reads fields of an sObject through RootFieldsIdx; each child processor reads
		/// the XML records elements of one nested query result found at CompositeFieldIndex. All
		/// processors of one run share a single DataCache, which PrimeOutput clears after each root
		/// record.
		/// </summary>
		private sealed class OutputProcessor : CompositeOutputProcessorWS
		{
			public IDTSOutput100 Output;
			/// <summary>
			/// For each root output column, in column order, the position of its field in a
			/// record's Any array, or -1 when the column is unmapped or its field was absent from
			/// the first record; built by CreateFieldIndex.
			/// </summary>
			public int[] RootFieldsIdx;
			/// <summary>
			/// Position in the root record's Any array of the nested result named like this output;
			/// a negative value turns child output off.
			/// </summary>
			public int CompositeFieldIndex;
			private readonly Microsoft.SqlServer.Dts.ManagedMsg.ErrorSupport m_errorSupport;

			public OutputProcessor(Microsoft.SqlServer.Dts.ManagedMsg.ErrorSupport errorSupport)
			{
				this.m_errorSupport = errorSupport;
				return;
			}

			public string OutputName
			{
				get
				{
					return this.Output.Name;
				}
			}

			public bool IsRoot
			{
				get
				{
					// The root is the output that ProvideComponentProperties names
					// Res.SforceSource.OutputName; every other output is a child.
					return this.OutputName == Res.SforceSource.OutputName;
				}
			}

			public IEnumerable<OutputProcessor> Children
			{
				get
				{
					return this.m_children.Cast<SforceSource.OutputProcessor>();
				}
			}

			/// <summary>
			/// Every non-root processor counts as a child, whichever processor asks.
			/// </summary>
			protected override bool IsParentOf(CompositeProcessor p)
			{
				return !((SforceSource.OutputProcessor)p).IsRoot;
			}

			/// <summary>
			/// Passes each records element under the nested result field to
			/// OutputRecordWithChildren; a negative index means the field was not in the first
			/// record, so nothing is written.
			/// </summary>
			protected override void OutputChildRecords(object o)
			{
				if (this.CompositeFieldIndex < 0)
				{
					return;
				}
				// GetElementsByTagName searches all descendants of the nested result, not only its
				// direct children.
				XmlNodeList xmlNodeList = ((S.sObject)o).Any[this.CompositeFieldIndex].GetElementsByTagName("records");
				for (int i = 0; i < xmlNodeList.Count; i++)
				{
					this.OutputRecordWithChildren(xmlNodeList[i]);
				}
			}

			/// <summary>
			/// The root fills DataCache keyed by external column name; a child keys it by output
			/// name plus field name. Empty strings are stored as null so the column is written as
			/// null.
			/// </summary>
			protected override void LoadRecordDataInCache(object a)
			{
				if (this.IsRoot)
				{
					S.sObject item = (S.sObject)a;
					// Relies on RootFieldsIdx holding one entry per output column, in the same
					// order.
					int count = this.Output.OutputColumnCollection.Count;
					for (int i = 0; i < count; i++)
					{
						int num = this.RootFieldsIdx[i];
						if (num != -1)
						{
							IDTSOutputColumn100 obj = this.Output.OutputColumnCollection[i];
							IDTSExternalMetadataColumn100 objectByID = this.Output.ExternalMetadataColumnCollection.GetObjectByID(obj.ExternalMetadataColumnID);
							// A dotted external name such as Owner.Name picks the Owner element by
							// index, and GetFieldValue then walks down to its Name child.
							string fieldValue = SforceSource.GetFieldValue(item.Any[num], objectByID.Name.Split(new char[]
							{
									'.'
							}));
							this.DataCache[objectByID.Name] = (!string.IsNullOrEmpty(fieldValue) ? fieldValue : null);
						}
					}
				}
				else
				{
					XmlNodeList childNodes = ((XmlElement)a).ChildNodes;
					foreach (XmlNode obj2 in childNodes)
					{
						var xmlNode = (XmlElement)obj2;
						// Example: output Contacts and element LastName give the key
						// Contacts.LastName; elements without such a column are skipped.
						var field = this.OutputName + "." + xmlNode.LocalName;
						if (this.m_colsMap.ContainsKey(field))
						{
							string strValue = xmlNode.InnerText;
							XmlAttribute type = xmlNode.Attributes["xsi:type"];
							// Compound values typed complexvalue are stored as a JSON object
							// instead of their concatenated inner text.
							if (type != null && type.Value == "complexvalue")
							{
								strValue = SforceSource.GetComplexFieldJSONValue(xmlNode);
							}
							this.DataCache[field] = string.IsNullOrEmpty(strValue) ? null : strValue;
						}
					}
				}
			}
		}

		/// <summary>
		/// Keeps describeSObject results per object and resolves relationship names to object names
		/// through the fields of the first FROM object.
		/// </summary>
		private sealed class SObjectsMetadataCache
		{
			private readonly S.SforceService m_service;

			private readonly Dictionary<string, S.DescribeSObjectResult> m_describeResults = new Dictionary<string, S.DescribeSObjectResult>();

			/// <summary>
			/// Only its first entry is used, by GetRelationshipObjectName; a null assigned through
			/// the setter becomes an empty array.
			/// </summary>
			private string[] m_fromClauseObjectNames = new string[0];

			public SObjectsMetadataCache(S.SforceService service)
			{
				this.m_service = service;
			}

			public string[] FromClauseObjectNames
			{
				set
				{
					this.m_fromClauseObjectNames = (value ?? new string[0]);
				}
			}

			/// <summary>
			/// With b true, a is first tried as a relationship name on the FROM object and replaced
			/// by the object it refers to; an unresolved name ending in __r returns no fields
			/// instead of a describe call.
			/// </summary>
			public S.Field[] GetFields(string a, bool b = true)
			{
				if (b)
				{
					string text = this.GetRelationshipObjectName(a);
					if (text != null)
					{
						a = text;
					}
					else if (a.ToLower().EndsWith("__r"))
					{
						return new S.Field[0];
					}
				}
				S.DescribeSObjectResult describeSObjectResult;
				// Keys are upper-cased so account and Account share one describe result.
				if (!this.m_describeResults.TryGetValue(a.ToUpper(), out describeSObjectResult))
				{
					describeSObjectResult = this.m_service.describeSObject(a);
					this.m_describeResults.Add(a.ToUpper(), describeSObjectResult);
				}
				return describeSObjectResult.fields;
			}

			private string GetRelationshipObjectName(string relationshipName)
			{
				string text = this.m_fromClauseObjectNames.FirstOrDefault<string>();
				if (text == null)
				{
					return null;
				}
				// Passing false keeps the FROM object's own lookup from resolving relationships
				// again, which would recurse.
				foreach (S.Field current in this.GetFields(text, false))
				{
					if (string.Compare(relationshipName, current.relationshipName, StringComparison.InvariantCultureIgnoreCase) == 0)
					{
						// The field's relationshipOrder is the index used into its referenceTo
						// array.
						return current.referenceTo[current.relationshipOrder];
					}
				}
				return null;
			}
		}


		/// <summary>
		/// Inputs and outputs are fixed: this and the next three overrides fire an error and throw,
		/// so the designer can neither add nor delete them.
		/// </summary>
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(Microsoft.SqlServer.Dts.Runtime.HResults.DTS_E_CANTADDINPUT, out cancel);
			throw new PipelineComponentHResultException(Microsoft.SqlServer.Dts.Runtime.HResults.DTS_E_CANTADDINPUT);
		}
		public override void DeleteInput(int inputID)
		{
			bool cancel;
			FireError(Res.Common.DelInputInvalid, out cancel);
			throw new PipelineComponentHResultException(Res.Common.DelInputInvalid);
		}
		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(Microsoft.SqlServer.Dts.Runtime.HResults.DTS_E_CANTADDOUTPUT, out cancel);
			throw new PipelineComponentHResultException(Microsoft.SqlServer.Dts.Runtime.HResults.DTS_E_CANTADDOUTPUT);
		}
		public override void DeleteOutput(int outputID)
		{
			bool cancel;
			FireError(Res.Common.DelOutputInvalid, out cancel);
			throw new PipelineComponentHResultException(Res.Common.DelOutputInvalid);
		}

		public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
		{
			// The requested name is first passed through GetOutputColumnName.
			return base.InsertOutputColumnAt(outputID, outputColumnIndex, m_ComponentHelper.GetOutputColumnName(outputID, name), description);
		}
		public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType, int length, int precision, int scale, int codePage)
		{
			// Applies whatever data type, length, precision, scale and code page the designer asks
			// for to the output column.
			ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID).SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}
	}
}
