/*
 * Writes rows from an SSIS data flow into a SharePoint list as a destination component, creating,
 * updating or deleting one list item per input row. Design-time methods set up the custom
 * properties and one input with an error output, then read the list schema through the
 * connection's lists service to build external columns. PreExecute maps each mapped column's
 * SharePoint field name to its buffer index. ProcessInput turns rows into batch Method elements
 * and sends each batch through Flush. Flush either posts the batch through the lists service and
 * reads back one result per row, or, for updates to read-only fields online, sends a multipart
 * REST batch instead. Both paths move the buffer back over the sent rows to count successes and
 * redirect or collect failures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using WelreRio.SharePoint;
using WelreRio.SharePoint.Lists;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using MongoDB.Bson;
using MongoDB.Bson.IO;
using RestSharp;
using Res = WelreRio.SqlServer.SSIS.Res;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Destination component with a fixed layout: one input and one error output. The overrides
	/// further down reject any attempt to add or remove inputs, outputs or output columns.
	/// </summary>
	[ComVisible(false), EditorBrowsable(EditorBrowsableState.Never), DtsPipelineComponent(ComponentType=ComponentType.DestinationAdapter, IconResource="SharePoint.Destination.Icon.ico", LocalizationType=typeof(SharePointDestination), UITypeName="WelreRio.SqlServer.SSIS.SharePointDestinationUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"), DataFlowDynamic]
	public class SharePointDestination : PipelineComponentEx, ITableNamesProvider
	{
		/// <summary>
		/// Property names, limits and XML templates. Most of the methods below repeat these values
		/// as inline literals, so a change here must be copied to those places.
		/// </summary>
		internal static class Consts
		{
			public const string SharePointConnection = "SHAREPOINT";

			public const string List = "DestinationList";

			public const string Action = "Action";

			public const string AttributeType = "AttributeType";

			public const string BatchSize = "BatchSize";

			/// <summary>
			/// Upper bound that Validate enforces on BatchSize; Validate uses the literal 500
			/// rather than this constant.
			/// </summary>
			public const int MaxBatchSize = 500;

			/// <summary>
			/// Envelope for one lists-service batch; {0} receives the concatenated Method elements.
			/// OnError="Continue" asks the service to keep going past failed items, so results come
			/// back per row.
			/// </summary>
			public const string Batch_1P = "<Batch OnError=\"Continue\" ListVersion=\"1\" ViewName=\"\">{0}</Batch>";

			/// <summary>
			/// {0} is the running number of the row within the batch, {1} is the command (New,
			/// Update or Delete), {2} is the Field elements.
			/// </summary>
			public const string MethodItem_3P = "<Method ID=\"{0}\" Cmd=\"{1}\">{2}</Method>";

			public const string Field_2P = "<Field Name=\"{0}\">{1}</Field>";

			public const string IdField = "ID";

			public const string ReadOnly = "ReadOnly";

			public const string IgnoreNullValue = "IgnoreNullValue";
		}

		/// <summary>
		/// One REST update built by ParseItemsToUpdate from a Method element: its ID attribute and
		/// a map from field name to text.
		/// </summary>
		public class ItemToUpdate
		{
			public int ItemId { get; set; }

			public Dictionary<string, string> FieldUpdates { get; set; }
		}

		/// <summary>
		/// Stored as an integer in the Action custom property. It picks both the batch command and
		/// which list fields ReinitializeMetaData exposes as columns.
		/// </summary>
		public enum ActionTypes
		{
			Create = 0,
			Update = 1,
			Delete = 2
		}

		private ComponentHelper m_componentHelper;

		/// <summary>
		/// Set only after a successful Connect in AcquireConnections and cleared in
		/// ReleaseConnections. ReinitializeMetaData, Validate and IsSharePointOnline depend on it
		/// being set.
		/// </summary>
		private IConnection m_connection;

		private WelreRio.SharePoint.Connection.ListsEx m_lists;

		/// <summary>
		/// Cache key for m_tables: GetTables reuses the stored titles while the runtime connection
		/// manager ID has not changed.
		/// </summary>
		private string m_lastConnectionManagerId = string.Empty;

		/// <summary>
		/// Buffer index of the ErrorDescription column on the error output; -1 outside execution.
		/// </summary>
		private int m_errorColumnIndex = -1;

		private List<string> m_tables;

		private CultureInfo m_culture;

		private Encoding m_encoding;

		/// <summary>
		/// Holds the Method elements of the batch currently being filled; Flush empties it after
		/// each send.
		/// </summary>
		private StringBuilder m_sb;

		/// <summary>
		/// Maps a SharePoint internal field name (for example "ID") to the buffer column index
		/// holding its value. It is filled in PreExecute and read by ProcessInput and BindFields.
		/// </summary>
		private Hashtable m_fieldBufferIndexMap;

		/// <summary>
		/// Copy of the IgnoreNullValue property taken in PreExecute so BindFields does not look it
		/// up on every row.
		/// </summary>
		private bool m_ignoreNullValue;

		/// <summary>
		/// Set in PreExecute when an update online maps at least one read-only field other than ID.
		/// Flush then uses the REST batch path instead of the lists service.
		/// </summary>
		private bool m_anonymousContribution;

		[Browsable(false)]
		public static string ComponentDescription
		{
			get
			{
				return Res.SpDestination.Description;
			}
		}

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
				return this.m_componentHelper.GetPropertyAsString("DestinationList", string.Empty, null, null, null);
			}
		}

		internal int BatchSize
		{
			get
			{
				return (int)this.m_componentHelper.GetProperty("BatchSize").Value;
			}
		}

		internal SharePointDestination.ActionTypes Action
		{
			get
			{
				return (SharePointDestination.ActionTypes)this.m_componentHelper.GetProperty("Action").Value;
			}
		}

		internal bool IgnoreNullValue
		{
			get
			{
				// The default of true applies only when the property cannot be read;
				// ProvideComponentProperties creates it with false.
				return this.m_componentHelper.GetPropertyValue<bool>("IgnoreNullValue", true);
			}
		}

		public SharePointDestination()
		{
			this.m_componentHelper = new ComponentHelper(this);
		}

		/// <summary>
		/// Runs for both new and loaded components. A component with no custom properties has not
		/// had ProvideComponentProperties run yet, so there is nothing to set up.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			if (base.ComponentMetaData.CustomPropertyCollection.Count == 0)
			{
				return;
			}
			try
			{
				this.m_componentHelper.SetComponentObjectReference();
				// Reattaches the editors that the designer uses for the list picker and the Action
				// drop-down.
				this.m_componentHelper.GetProperty("DestinationList").TypeConverter = Utils.GetTableEditor();
				this.m_componentHelper.GetProperty("Action").TypeConverter = typeof(SharePointDestination.ActionTypes).AssemblyQualifiedName;
				// Metadata that lacks IgnoreNullValue gets it here with a default of true, unlike
				// the false default a new component gets.
				if (this.m_componentHelper.GetProperty("IgnoreNullValue") == null)
				{
					base.ComponentMetaData.CustomPropertyCollection.New("IgnoreNullValue", Res.SpDestination.IgnoreNullValueDescription, true, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
				}
			}
			catch (ApplicationException ex)
			{
				// An ApplicationException is reported with its message and then rethrown as a
				// generic failure HResult. Any other exception ends Initialize without an error.
				bool flag;
				this.ErrorSupport.FireErrorWithArgs(-1073548540, out flag, new object[]
				{
					ex.Message
				});
				throw new PipelineComponentHResultException(-1073741774);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Turns each buffer row into one Method element and sends a batch whenever BatchSize rows
		/// have built up, then sends the remainder. Flush walks the buffer back over the rows it
		/// sent, so every Flush must leave the current row on the last row of its batch.
		/// </summary>
		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			base.ProcessInput(inputID, buffer);
			try
			{
				// The wrapper formats values with the component's locale.
				PipelineBufferWS pipelineBufferWS = new PipelineBufferWS(buffer, CultureInfo.GetCultureInfo(base.ComponentMetaData.LocaleID));
				int batchSize = this.BatchSize;
				SharePointDestination.ActionTypes action = this.Action;
				int num = -1;
				// Update and Delete address existing items by ID, so the ID field must be among
				// the mapped columns.
				if (action != SharePointDestination.ActionTypes.Create)
				{
					if (!this.m_fieldBufferIndexMap.Contains("ID"))
					{
						throw new Exception(Res.SpDestination.IdFieldNotFound);
					}
					num = (int)this.m_fieldBufferIndexMap["ID"];
				}
				this.m_sb.Length = 0;
				// Method IDs start at 1 in each batch. With BatchSize 200, the 200th row raises
				// num2 to 201, which triggers a flush and resets it to 1.
				int num2 = 1;
				string value = string.Empty;
				string value2 = string.Empty;
				while (buffer.NextRow())
				{
					switch (action)
					{
					case SharePointDestination.ActionTypes.Create:
						value = "New";
						// For Create the ID field carries the literal "New", which asks the
						// service for a new item.
						value2 = string.Format("<Field Name=\"{0}\">{1}</Field>", "ID", "New");
						value2 += this.BindFields(pipelineBufferWS, false);
						break;
					case SharePointDestination.ActionTypes.Update:
						value = "Update";
						value2 = string.Format("<Field Name=\"{0}\">{1}</Field>", "ID", this.GetRowValue(pipelineBufferWS, num));
						// isUpdate stops BindFields from adding ID a second time.
						value2 += this.BindFields(pipelineBufferWS, true);
						break;
					case SharePointDestination.ActionTypes.Delete:
						value = "Delete";
						// A delete sends only the item ID; other mapped columns are ignored.
						value2 = string.Format("<Field Name=\"{0}\">{1}</Field>", "ID", this.GetRowValue(pipelineBufferWS, num));
						break;
					default:
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, action));
					}
					this.m_sb.Append(string.Format("<Method ID=\"{0}\" Cmd=\"{1}\">{2}</Method>", num2, value, value2));
					num2++;
					if (num2 > batchSize)
					{
						this.Flush(buffer);
						num2 = 1;
					}
				}
				// Sends the last partial batch. It returns at once when nothing is pending, as
				// when the buffer had no rows or the last row filled a batch exactly.
				this.Flush(buffer);
			}
			catch (Exception ex)
			{
				// Any failure, including row errors collected by Flush in fail-component mode, is
				// reported with its message and then as a component failure. The HResult exception
				// stops the data flow.
				bool cancel;
				this.ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[]
				{
					Utils.GetExceptionMessage(ex, null)
				});
				this.ErrorSupport.FireErrorWithArgs(-1071607559, out cancel, new object[]
				{
					base.ComponentMetaData.IdentificationString
				});
				throw new PipelineComponentHResultException(-1071607559);
			}
		}

		/// <summary>
		/// Checks run in order and return at the first problem. VS_NEEDSNEWMETADATA for a missing
		/// list or bad batch size lets the designer offer a metadata refresh; VS_ISCORRUPT covers a
		/// connected component whose external columns were never built.
		/// </summary>
		public override DTSValidationStatus Validate()
		{
			// Runs before any other check, so licensing failures surface whatever state the
			// metadata is in.
			this.m_componentHelper.VerifyLicensed();
			DTSValidationStatus result = base.Validate();
			if (result == DTSValidationStatus.VS_ISBROKEN)
			{
				return result;
			}
			if (base.ComponentMetaData.InputCollection.Count != 1)
			{
				bool flag;
				this.ErrorSupport.FireErrorWithArgs(-1071636454, out flag, new object[]
				{
					1
				});
				return DTSValidationStatus.VS_ISBROKEN;
			}
			if (base.ComponentMetaData.OutputCollection.Count != 1)
			{
				bool flag;
				this.ErrorSupport.FireErrorWithArgs(-1071636456, out flag, new object[]
				{
					1
				});
				return DTSValidationStatus.VS_ISBROKEN;
			}
			int num = -1;
			int num2 = -1;
			if (!base.GetErrorOutputInfo(ref num, ref num2))
			{
				bool flag;
				this.ErrorSupport.FireErrorWithArgs(-939524088, out flag, new object[]
				{
					base.ComponentMetaData.InputCollection[0].ID
				});
				return DTSValidationStatus.VS_ISBROKEN;
			}
			if (string.IsNullOrEmpty(this.List))
			{
				bool flag;
				this.ErrorSupport.FireErrorWithArgs(-1073548540, out flag, new object[]
				{
					Res.SpDestination.ListNotSpecified
				});
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}
			// Accepts 1 to 500 inclusive; 0 or 501 fail.
			if (this.BatchSize <= 0 || this.BatchSize > 500)
			{
				bool flag;
				this.ErrorSupport.FireErrorWithArgs(-1071636447, out flag, new object[]
				{
					"BatchSize"
				});
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}
			if (this.m_connection != null && base.ComponentMetaData.ValidateExternalMetadata && base.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.Count == 0)
			{
				return DTSValidationStatus.VS_ISCORRUPT;
			}
			IDTSInput100 iDTSInput = base.ComponentMetaData.InputCollection[0];
			if (iDTSInput.InputColumnCollection.Count == 0)
			{
				bool flag;
				this.ErrorSupport.FireErrorWithArgs(-1073548540, out flag, new object[]
				{
					string.Format(Res.Common.ColumnsNotMapped_1P, iDTSInput.Name)
				});
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}
			return result;
		}

		/// <summary>
		/// Builds the per-run state that ProcessInput, BindFields and Flush read, and must complete
		/// before any buffer arrives.
		/// </summary>
		public override void PreExecute()
		{
			base.PreExecute();
			IDTSInput100 idTSInput = base.ComponentMetaData.InputCollection[0];
			IDTSOutput100 output = base.ComponentMetaData.OutputCollection[0];
			// The ErrorDescription column added at design time on the error output; its buffer
			// index is needed to write error text into redirected rows.
			this.m_errorColumnIndex = this.m_componentHelper.GetColumnBufferIndex(idTSInput.Buffer, output, "ErrorDescription");
			this.m_culture = CultureInfo.GetCultureInfo(base.ComponentMetaData.LocaleID);
			this.m_encoding = Encoding.GetEncoding(this.m_culture.TextInfo.OEMCodePage);
			int count = idTSInput.InputColumnCollection.Count;
			this.m_fieldBufferIndexMap = new Hashtable();
			for (int i = 0; i < count; i++)
			{
				IDTSInputColumn100 iDTSInputColumn = idTSInput.InputColumnCollection[i];
				IDTSExternalMetadataColumn100 objectByID = idTSInput.ExternalMetadataColumnCollection.GetObjectByID(iDTSInputColumn.ExternalMetadataColumnID);
				// The external column's ID custom property holds the SharePoint internal name
				// written by ReinitializeMetaData; the column name is the fallback when it is
				// absent.
				string valueAsString = objectByID.CustomPropertyCollection.GetValueAsString("ID", objectByID.Name);
				// IsSharePointOnline reads m_connection, but that call only runs for Update
				// because the && short-circuits.
				if (valueAsString != "ID" && this.Action == SharePointDestination.ActionTypes.Update && this.IsSharePointOnline())
				{
					string valueAsString2 = objectByID.CustomPropertyCollection.GetValueAsString("ReadOnly", string.Empty);
					if (!string.IsNullOrEmpty(valueAsString2) && Convert.ToBoolean(valueAsString2))
					{
						this.m_anonymousContribution = true;
					}
				}
				// Keys are internal names, so a second input column mapped to the same field
				// overwrites the earlier entry.
				this.m_fieldBufferIndexMap[valueAsString] = BufferManager.FindColumnByLineageID(idTSInput.Buffer, iDTSInputColumn.LineageID);
			}
			this.m_sb = new StringBuilder();
			this.m_ignoreNullValue = this.IgnoreNullValue;
		}

		/// <summary>
		/// Clears the per-run state so the next execution starts with the flag off and no batch
		/// text.
		/// </summary>
		public override void PostExecute()
		{
			base.PostExecute();
			this.m_errorColumnIndex = -1;
			this.m_culture = null;
			this.m_encoding = null;
			this.m_sb.Length = 0;
			this.m_sb = null;
			this.m_fieldBufferIndexMap = null;
			this.m_anonymousContribution = false;
		}

		/// <summary>
		/// A second call while a connection is still held is reported as an error rather than
		/// opening another one.
		/// </summary>
		public override void AcquireConnections(object transaction)
		{
			if (this.m_connection != null)
			{
				bool flag;
				this.ErrorSupport.FireError(-1071636470, out flag);
				throw new PipelineComponentHResultException(-1071636470);
			}
			IDTSRuntimeConnection100 iDTSRuntimeConnection;
			try
			{
				// The indexer throws when no runtime connection named SHAREPOINT exists; that is
				// turned into a specific error.
				iDTSRuntimeConnection = base.ComponentMetaData.RuntimeConnectionCollection["SHAREPOINT"];
			}
			catch (Exception)
			{
				bool flag;
				this.ErrorSupport.FireErrorWithArgs(-1071611878, out flag, new object[]
				{
					"SHAREPOINT"
				});
				throw new PipelineComponentHResultException(-1071611878);
			}
			IDTSConnectionManager100 connectionManager = iDTSRuntimeConnection.ConnectionManager;
			if (connectionManager == null)
			{
				bool flag;
				this.ErrorSupport.FireErrorWithArgs(-1071611877, out flag, new object[]
				{
					iDTSRuntimeConnection.ConnectionManagerID
				});
				throw new PipelineComponentHResultException(-1071611877);
			}
			try
			{
				// m_lists and m_connection are assigned only after Connect and GetService have
				// both succeeded. On failure they stay null and the helper handles the error.
				IConnection connection = (IConnection)connectionManager.AcquireConnection(null);
				connection.Connect();
				this.m_lists = (WelreRio.SharePoint.Connection.ListsEx)connection.GetService(0);
				this.m_connection = connection;
			}
			catch (Exception ex)
			{
				this.m_componentHelper.HandleAcquireConnectionError(ex);
			}
		}

		/// <summary>
		/// m_lists is cleared first; m_connection is closed only if AcquireConnections set it.
		/// </summary>
		public override void ReleaseConnections()
		{
			this.m_lists = null;
			if (this.m_connection != null)
			{
				this.m_connection.Close();
				this.m_connection = null;
			}
		}

		/// <summary>
		/// Creates the component from scratch: the four custom properties (BatchSize 200, Action
		/// Create, IgnoreNullValue false), the SHAREPOINT connection slot, one input and an error
		/// output carrying an ErrorDescription column.
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();
			base.RemoveAllInputsOutputsAndCustomProperties();
			base.ComponentMetaData.ValidateExternalMetadata = true;
			this.m_componentHelper.SetDescriptionAndContactInfo(Res.SpDestination.Description);
			this.m_componentHelper.SetRuntimeConnection("SHAREPOINT", Res.SpDestination.ConnectionDescription);
			this.m_componentHelper.SetComponentObjectReference();
			// CPET_NOTIFY lets the list name be set by an expression; the other properties accept
			// no expressions.
			base.ComponentMetaData.CustomPropertyCollection.New("DestinationList", Res.SpDestination.ListDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT).TypeConverter = Utils.GetTableEditor();
			base.ComponentMetaData.CustomPropertyCollection.New("BatchSize", Res.SpDestination.BatchSizeDescription, 200, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
			base.ComponentMetaData.CustomPropertyCollection.New("Action", Res.SpDestination.ActionDescription, SharePointDestination.ActionTypes.Create, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT).TypeConverter = typeof(SharePointDestination.ActionTypes).AssemblyQualifiedName;
			base.ComponentMetaData.CustomPropertyCollection.New("IgnoreNullValue", Res.SpDestination.IgnoreNullValueDescription, false, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
			IDTSInput100 iDTSInput = base.ComponentMetaData.InputCollection.New();
			iDTSInput.Name = Res.SpDestination.InputName;
			iDTSInput.HasSideEffects = true;
			iDTSInput.ExternalMetadataColumnCollection.IsUsed = true;
			iDTSInput.ErrorOrTruncationOperation = "Insert";
			// By default a failed row fails the component; users can switch to redirecting rows to
			// the error output, which Flush and ProcessResult check.
			iDTSInput.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
			base.ComponentMetaData.UsesDispositions = true;
			base.AddErrorOutput(Res.SpDestination.ErrorOutput, iDTSInput.ID, 1);
			this.m_componentHelper.AddErrorDescriptionToErrorOutput(base.ComponentMetaData.OutputCollection[0]);
		}

		/// <summary>
		/// Rebuilds the external columns from the list's field definitions. Which fields appear
		/// depends on Action, so changing Action needs a refresh. It needs both a list name and an
		/// open connection.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();
			string text = this.List;
			if (string.IsNullOrEmpty(text))
			{
				throw new PipelineComponentHResultException(Res.SpDestination.ListNotSpecified, -1071628250);
			}
			if (this.m_connection == null)
			{
				throw new PipelineComponentHResultException(Res.Common.NoConnectionForMetadata, -1071628250);
			}
			XmlNode listAndView = this.m_lists.GetListAndView(text, string.Empty);
			XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(listAndView.OwnerDocument.NameTable);
			xmlNamespaceManager.AddNamespace("sp", "http://schemas.microsoft.com/sharepoint/soap/");
			// Field definitions live in the SharePoint SOAP namespace, so the XPath must use the
			// sp prefix registered above.
			XmlNodeList xmlNodeList = listAndView.SelectNodes("//sp:List/sp:Fields/sp:Field", xmlNamespaceManager);
			// Counts are taken before filtering so duplicate display names are detected across all
			// non-deprecated fields.
			Hashtable fieldNameCountMap = this.GetFieldNameCountMap(xmlNodeList);
			SharePointDestination.ActionTypes action = this.Action;
			List<RefreshColumn> list = new List<RefreshColumn>();
			if (xmlNodeList == null)
			{
				return;
			}
			foreach (XmlElement xmlElement in xmlNodeList)
			{
				if (!SharePointDestination.IsDeprecated(xmlElement))
				{
					string value = xmlElement.Attributes["Name"].Value;
					string value2 = xmlElement.Attributes["DisplayName"].Value;
					bool flag = SharePointDestination.IsReadOnly(xmlElement);
					switch (action)
					{
					// Create omits read-only fields because they cannot be set on a new item.
					case SharePointDestination.ActionTypes.Create:
						if (flag)
						{
							continue;
						}
						break;
					case SharePointDestination.ActionTypes.Update:
						// Update keeps ID even though it is read-only. When not online, other
						// read-only fields are dropped; online, they stay and later switch Flush
						// to the REST path.
						if ((!this.IsSharePointOnline() && value != "ID") & flag)
						{
							continue;
						}
						break;
					case SharePointDestination.ActionTypes.Delete:
						// Delete exposes only the ID field, or a field whose internal name is
						// "Counter".
						if (value != "ID" && value != "Counter")
						{
							continue;
						}
						break;
					default:
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, action));
					}
					DataType dataType;
					int length;
					int precision;
					int scale;
					int codePage;
					WelreRio.SharePoint.Connection.GetDtsTypeFromField(xmlElement, out dataType, out length, out precision, out scale, out codePage);
					// Display names are compared in lower case. When two fields share one, the
					// internal name is appended so column names stay unique; a field named
					// "My_x0020_Field" would show as "Title (My Field)" after
					// XmlConvert.DecodeName.
					int num = (int)fieldNameCountMap[value2.ToLower()];
					RefreshColumn item = new RefreshColumn
					{
						Name = ((num > 1) ? (value2 + " (" + XmlConvert.DecodeName(value) + ")") : value2),
						Description = value2,
						DataType = dataType,
						Length = length,
						Precision = precision,
						Scale = scale,
						CodePage = codePage,
						Properties = new PropertyDefinition[]
						{
							new PropertyDefinition
							{
								// These three properties feed PreExecute: ID is the internal name
								// used as the key of m_fieldBufferIndexMap, and ReadOnly drives
								// the anonymous-contribution flag.
								Name = "ID",
								Value = value
							},
							new PropertyDefinition
							{
								Name = "ReadOnly",
								Value = flag
							},
							new PropertyDefinition
							{
								Name = "AttributeType",
								Value = xmlElement.Attributes["Type"].Value
							}
						}
					};
					list.Add(item);
				}
			}
			// Hands the full column list to the helper, which updates the input's external
			// metadata columns.
			this.m_componentHelper.RefreshExternalColumns(list, true);
		}

		/// <summary>
		/// Supplies the list titles for the designer's list picker. Titles are sorted and cached
		/// per connection manager ID, so a repeat call with the same manager does not reconnect.
		/// </summary>
		string[] ITableNamesProvider.GetTables(ConnectionManager connectionManager)
		{
			string connectionManagerID = base.ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
			if (connectionManagerID == this.m_lastConnectionManagerId)
			{
				return this.m_tables.ToArray();
			}
			List<string> list = new List<string>();
			// Uses its own connection, separate from m_connection, and closes it in the finally
			// block even when reading the collection fails.
			IConnection connection = (IConnection)connectionManager.AcquireConnection(null);
			connection.Connect();
			Lists lists = (Lists)connection.GetService(0);
			try
			{
				foreach (XmlNode xmlNode in lists.GetListCollection().ChildNodes)
				{
					list.Add(xmlNode.Attributes["Title"].Value);
				}
				list.Sort();
				this.m_tables = list;
				this.m_lastConnectionManagerId = connectionManagerID;
			}
			finally
			{
				connection.Close();
			}
			return list.ToArray();
		}

		/// <summary>
		/// Rejects structural edits so the layout made by ProvideComponentProperties stays one
		/// input with one error output.
		/// </summary>
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool flag;
			this.ErrorSupport.FireError(-1071611890, out flag);
			throw new PipelineComponentHResultException(-1071611890);
		}

		public override void DeleteInput(int inputID)
		{
			bool flag;
			this.ErrorSupport.FireError(-1071611888, out flag);
			throw new PipelineComponentHResultException(-1071611888);
		}

		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool flag;
			this.ErrorSupport.FireError(-1071611889, out flag);
			throw new PipelineComponentHResultException(-1071611889);
		}

		public override void DeleteOutput(int outputID)
		{
			bool flag;
			this.ErrorSupport.FireError(-1071611887, out flag);
			throw new PipelineComponentHResultException(-1071611887);
		}

		public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
		{
			bool flag;
			this.ErrorSupport.FireError(-1071611879, out flag);
			throw new PipelineComponentHResultException(-1071611879);
		}

		public override void DeleteOutputColumn(int outputID, int outputColumnID)
		{
			bool flag;
			this.ErrorSupport.FireError(-1071611880, out flag);
			throw new PipelineComponentHResultException(-1071611880);
		}

		/// <summary>
		/// The only output edit allowed: changing the data type of an existing error output column.
		/// </summary>
		public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
		{
			base.ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID).SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}

		private XmlElement LoadXml(string xml)
		{
			return Utils.LoadXmlDocSafe(xml).DocumentElement;
		}

		/// <summary>
		/// Sends the pending batch and accounts for each of its rows. On return, the buffer's
		/// current row is the last row of the batch, so the caller's next NextRow continues after
		/// it.
		/// </summary>
		private void Flush(PipelineBuffer buffer)
		{
			if (this.m_sb.Length == 0)
			{
				return;
			}
			// Online updates that touch read-only fields go through the REST batch instead of the
			// lists service.
			if (this.m_anonymousContribution && this.Action == SharePointDestination.ActionTypes.Update && this.IsSharePointOnline())
			{
				this.FlushODataFormUrlEncoded(this.m_sb.ToString(), buffer);
				this.m_sb.Length = 0;
				return;
			}
			string innerXml = string.Format("<Batch OnError=\"Continue\" ListVersion=\"1\" ViewName=\"\">{0}</Batch>", this.m_sb.ToString());
			// The reply holds one child element per Method, in the same order as the rows were
			// appended.
			XmlNode xmlNode = this.m_lists.UpdateListItems(this.List, this.LoadXml(innerXml));
			this.m_sb.Length = 0;
			IDTSInput100 idTSInput = base.ComponentMetaData.InputCollection[0];
			IDTSOutput100 output = base.ComponentMetaData.OutputCollection[0];
			int count = xmlNode.ChildNodes.Count;
			StringBuilder stringBuilder = new StringBuilder();
			try
			{
				// Steps back to the first row of the batch. If rows 5, 6 and 7 were sent with row
				// 7 current, 7 - (3 - 1) = 5. When moving the row fails, as for the final flush
				// after NextRow has passed the end, the start is computed from RowCount instead.
				buffer.CurrentRow -= count - 1;
			}
			catch
			{
				buffer.CurrentRow = buffer.RowCount - count;
			}
			XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlNode.OwnerDocument.NameTable);
			xmlNamespaceManager.AddNamespace("z", "#RowsetSchema");
			for (int i = 0; i < count; i++)
			{
				XmlElement xmlElement = (XmlElement)xmlNode.ChildNodes[i];
				// The error code arrives as hex text with a two-character prefix that is stripped
				// before parsing; a code that parses to 0 means the item was written.
				uint num = uint.Parse(xmlElement.SelectSingleNode("z:row/@ows_ErrorCode", xmlNamespaceManager).InnerText.Substring(2), NumberStyles.AllowHexSpecifier);
				if (num == 0u)
				{
					base.IncrementRowsWritten(1);
				}
				else
				{
					XmlNode xmlNode2 = xmlElement.SelectSingleNode("z:row/@ows_ErrorText", xmlNamespaceManager);
					string value = (xmlNode2 == null) ? string.Empty : xmlNode2.InnerText;
					if (string.IsNullOrEmpty(value))
					{
						// When the service gives no error text, a message is looked up from the
						// numeric code.
						value = WelreRio.SharePoint.Connection.GetErrorString(num);
					}
					DTSRowDisposition errorRowDisposition = idTSInput.ErrorRowDisposition;
					switch (errorRowDisposition)
					{
					case DTSRowDisposition.RD_RedirectRow:
						this.m_componentHelper.SetErrorColumn(buffer, this.m_errorColumnIndex, value);
						// The parsed code is passed on as the error code of the redirected row.
						buffer.DirectErrorRow(output.ID, (int)num, -1);
						break;
					case DTSRowDisposition.RD_FailComponent:
						// In fail mode errors are only collected, one line per failing row with
						// its 1-based buffer position, so the whole batch is checked before
						// throwing.
						stringBuilder.Append(Environment.NewLine).Append(string.Format("Row {0}. ", buffer.CurrentRow + 1)).Append(value);
						break;
					}
				}
				buffer.NextRow();
			}
			try
			{
				// Returns to the last row of the batch. At the end of the buffer the step may
				// fail, and that is ignored.
				buffer.CurrentRow--;
			}
			catch
			{
			}
			if (idTSInput.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent && stringBuilder.Length > 0)
			{
				throw new Exception(stringBuilder.ToString());
			}
		}

		/// <summary>
		/// Posts to the contextinfo endpoint and returns the form digest value that SharePoint
		/// requires in the X-RequestDigest header of later write requests. A non-OK status or a
		/// reply with no FormDigestValue element throws.
		/// </summary>
		private string GetRequestDigest(RestClient odataClient, string url)
		{
			RestRequest restRequest = new RestRequest(url, Method.POST);
			restRequest.AddHeader("Accept", "application/xml");
			IRestResponse restResponse = odataClient.Execute(restRequest);
			if (restResponse.StatusCode != HttpStatusCode.OK)
			{
				throw new Exception("Error getting X-RequestDigest. " + restResponse.Content);
			}
			XDocument xDocument = XDocument.Parse(restResponse.Content);
			XNamespace dataServices = "http://schemas.microsoft.com/ado/2007/08/dataservices";
			XElement xElement = xDocument.Root.Element(dataServices + "FormDigestValue");
			if (xElement == null)
			{
				throw new Exception("Error getting X-RequestDigest.");
			}
			return xElement.Value;
		}

		/// <summary>
		/// Sends the pending batch as one REST $batch request authenticated with cookies. The
		/// connection token must hold at least two non-empty lines, the first starting with rtFa=
		/// and the second with FedAuth=.
		/// </summary>
		private void FlushODataFormUrlEncoded(string body, PipelineBuffer buffer)
		{
			string serverHost = this.m_connection.ServerHost;
			Uri uri = new Uri(serverHost);
			// The REST client base is only the scheme and host of the server URL; the request URLs
			// below carry the full server path.
			string text = uri.Scheme + "://" + uri.Host;
			string[] array = this.m_connection.Token.Split(new string[]
			{
				Environment.NewLine
			}, StringSplitOptions.RemoveEmptyEntries);
			string value = array[0].Replace("rtFa=", string.Empty);
			string value2 = array[1].Replace("FedAuth=", string.Empty);
			RestClient restClient = new RestClient(text);
			restClient.AddDefaultHeader("Accept", "application/json");
			restClient.CookieContainer = new CookieContainer();
			// Each cookie is given the value taken from its own line.
			restClient.CookieContainer.Add(new Uri(text), new Cookie("FedAuth", value2));
			restClient.CookieContainer.Add(new Uri(text), new Cookie("rtFa", value));
			string requestDigest = this.GetRequestDigest(restClient, this.m_connection.ServerHost + "/_api/contextinfo");
			// Reparses the Method XML already built for the batch, so both flush paths share the
			// row-to-XML code in ProcessInput.
			List<SharePointDestination.ItemToUpdate> list = this.ParseItemsToUpdate(body);
			string boundary;
			string value3 = this.BuildPostBody(list, out boundary);
			RestRequest restRequest = new RestRequest(serverHost + "/_api/$batch", Method.POST);
			restRequest.AddHeader("X-RequestDigest", requestDigest);
			// The boundary returned by BuildPostBody must match the one in this Content-Type, or
			// the server cannot split the body.
			restRequest.AddParameter("multipart/mixed; boundary=" + boundary, value3, ParameterType.RequestBody);
			RestResponse response = restClient.Execute(restRequest) as RestResponse;
			// The item count tells ProcessResult how far to step back in the buffer.
			this.ProcessResult(response, buffer, list.Count);
		}

		/// <summary>
		/// Builds a multipart body with one batch part holding one changeset and one MERGE request
		/// per item. The batch boundary is returned through batchId for the request's Content-Type
		/// header.
		/// </summary>
		private string BuildPostBody(List<SharePointDestination.ItemToUpdate> itemsToUpdate, out string batchId)
		{
			batchId = "batch_" + Guid.NewGuid();
			string value = "changeset_" + Guid.NewGuid();
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("--" + batchId);
			stringBuilder.AppendLine("Content-Type: multipart/mixed; boundary=" + value);
			stringBuilder.AppendLine();
			foreach (SharePointDestination.ItemToUpdate itemToUpdate in itemsToUpdate)
			{
				stringBuilder.AppendLine("--" + value);
				stringBuilder.AppendLine("Content-Type: application/http");
				stringBuilder.AppendLine("Content-Transfer-Encoding: binary");
				stringBuilder.AppendLine();
				// Single quotes in the list title are doubled for the OData string literal, so
				// "Bob's List" becomes 'Bob''s List'.
				stringBuilder.AppendLine(string.Format("MERGE {0}/_api/web/lists/GetByTitle('{1}')/GetItemById({2}) HTTP/1.1", this.m_connection.ServerHost, (this.List ?? string.Empty).Replace("'", "''"), itemToUpdate.ItemId));
				stringBuilder.AppendLine("Accept: application/json;odata=verbose");
				stringBuilder.AppendLine("Content-Type: application/json;odata=verbose");
				stringBuilder.AppendLine();
				List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
				foreach (KeyValuePair<string, string> current in itemToUpdate.FieldUpdates)
				{
					// ID identifies the item in the URL and is left out of the values sent.
					if (current.Key != "ID")
					{
						list.Add(new Dictionary<string, string>
						{
							{
								"Code",
								current.Key
							},
							{
								"Value",
								current.Value
							}
						});
					}
				}
				// The field values are serialized as strict JSON of the form {"formValues":
				// [{"Code": name, "Value": text}, ...]}, indented with tabs.
				string value2 = new
				{
					formValues = list
				}.ToJson(new JsonWriterSettings
				{
					NewLineChars = Environment.NewLine,
					Indent = true,
					IndentChars = "\t",
					OutputMode = JsonOutputMode.Strict
				}, null);
				stringBuilder.AppendLine(value2);
				stringBuilder.AppendLine();
			}
			// Closing markers end the changeset first and then the outer batch.
			stringBuilder.AppendLine("--" + value + "--");
			stringBuilder.AppendLine("--" + batchId + "--");
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Walks the buffer over the rows of a REST batch, counting successes and redirecting or
		/// collecting failures, in the same way Flush handles lists-service replies. It also leaves
		/// the current row on the last row of the batch.
		/// </summary>
		private void ProcessResult(RestResponse response, PipelineBuffer buffer, int itemsUpdated)
		{
			string content = response.Content;
			IDTSInput100 idTSInput = base.ComponentMetaData.InputCollection[0];
			IDTSOutput100 output = base.ComponentMetaData.OutputCollection[0];
			try
			{
				buffer.CurrentRow -= itemsUpdated - 1;
			}
			catch
			{
				buffer.CurrentRow = buffer.RowCount - itemsUpdated;
			}
			// A failed HTTP call is reported once. In redirect mode every row of the batch is sent
			// to the error output.
			if (response.StatusCode != HttpStatusCode.OK)
			{
				if (idTSInput.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
				{
					// In fail mode the whole response text becomes the exception message without
					// touching any row.
					throw new Exception(content);
				}
				for (int i = 0; i < itemsUpdated; i++)
				{
					this.m_componentHelper.SetErrorColumn(buffer, this.m_errorColumnIndex, content);
					buffer.DirectErrorRow(output.ID, -1, -1);
					buffer.NextRow();
				}
				try
				{
					buffer.CurrentRow--;
				}
				catch
				{
				}
				return;
			}
			else
			{
				// Each match is treated as one item's result and paired in order with the next
				// buffer row.
				string pattern = "HTTP/1.1 ([0-9]{3})";
				MatchCollection matchCollection = Regex.Matches(content, pattern, RegexOptions.Singleline);
				List<string> list = new List<string>();
				foreach (Match match in matchCollection)
				{
					list.Add(match.Value);
				}
				StringBuilder stringBuilder = new StringBuilder();
				foreach (string current in list)
				{
					StringBuilder stringBuilder2 = new StringBuilder();
					XDocument xDocument = XDocument.Parse(current);
					XNamespace d = "http://schemas.microsoft.com/ado/2007/08/dataservices";
					// Only error elements whose HasException is true count; each gives a
					// "Code*Message" line.
					foreach (string current2 in xDocument.Descendants(d + "error")
						.Where(node => (bool)node.Element(d + "HasException"))
						.Select(node => (string)node.Element(d + "Code") + "*" + (string)node.Element(d + "Message"))
						.Where(x => !string.IsNullOrEmpty(x)))
					{
						stringBuilder2.Append(current2 + Environment.NewLine);
					}
					if (stringBuilder2.ToString() == string.Empty)
					{
						base.IncrementRowsWritten(1);
					}
					else
					{
						switch (idTSInput.ErrorRowDisposition)
						{
						case DTSRowDisposition.RD_RedirectRow:
							this.m_componentHelper.SetErrorColumn(buffer, this.m_errorColumnIndex, stringBuilder2.ToString());
							buffer.DirectErrorRow(output.ID, -1, -1);
							break;
						case DTSRowDisposition.RD_FailComponent:
							stringBuilder.Append(Environment.NewLine).Append(string.Format("Row {0}. ", buffer.CurrentRow + 1)).Append(stringBuilder2.ToString());
							break;
						}
					}
					buffer.NextRow();
				}
				try
				{
					buffer.CurrentRow--;
				}
				catch
				{
				}
				if (idTSInput.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent && stringBuilder.Length > 0)
				{
					throw new Exception(stringBuilder.ToString());
				}
				return;
			}
		}

		/// <summary>
		/// The text is the content of m_sb, so it is wrapped in a Batch element to form one XML
		/// document. Each Method gives one item, keyed by its ID attribute, with every Field's name
		/// mapped to its inner text.
		/// </summary>
		private List<SharePointDestination.ItemToUpdate> ParseItemsToUpdate(string xmlString)
		{
			List<SharePointDestination.ItemToUpdate> list = new List<SharePointDestination.ItemToUpdate>();
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml("<Batch OnError=\"Continue\" ListVersion=\"1\" ViewName=\"\">" + xmlString + "</Batch>");
			foreach (XmlNode xmlNode in xmlDocument.SelectNodes("//Method"))
			{
				int itemId = int.Parse(xmlNode.Attributes["ID"].Value);
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				foreach (XmlNode xmlNode2 in xmlNode.SelectNodes("Field"))
				{
					string value = xmlNode2.Attributes["Name"].Value;
					string innerText = xmlNode2.InnerText;
					dictionary[value] = innerText;
				}
				list.Add(new SharePointDestination.ItemToUpdate
				{
					ItemId = itemId,
					FieldUpdates = dictionary
				});
			}
			return list;
		}

		/// <summary>
		/// Reads m_connection, so it may only be called while a connection is held. A
		/// DeploymentType of 1 turns on the read-only-field and REST handling in this class.
		/// </summary>
		private bool IsSharePointOnline()
		{
			return this.m_connection.DeploymentType == 1;
		}

		/// <summary>
		/// Concatenates one escaped Field element per mapped column. Update skips ID because the
		/// caller already wrote it, and null values are skipped when IgnoreNullValue is on. The
		/// field order is the Hashtable's enumeration order.
		/// </summary>
		private string BindFields(PipelineBufferWS buffer, bool isUpdate)
		{
			string text = string.Empty;
			foreach (DictionaryEntry dictionaryEntry in this.m_fieldBufferIndexMap)
			{
				string text2 = (string)dictionaryEntry.Key;
				int num = (int)dictionaryEntry.Value;
				if ((!isUpdate || !(text2 == "ID")) && (!this.m_ignoreNullValue || !buffer.IsNull(num)))
				{
					string text3 = this.GetRowValue(buffer, num);
					// SecurityElement.Escape replaces XML special characters, so a value like
					// "a<b" cannot break the batch markup.
					text += string.Format("<Field Name=\"{0}\">{1}</Field>", text2, SecurityElement.Escape(text3));
				}
			}
			return text;
		}

		/// <summary>
		/// Converts one cell to the text the service receives. Null becomes an empty string,
		/// booleans become 1 or 0, DT_DBTIMESTAMP becomes an XML date-time serialized as UTC, and
		/// every other type uses the buffer's string form.
		/// </summary>
		private string GetRowValue(PipelineBufferWS pipelineBuffer, int fieldId)
		{
			string empty = string.Empty;
			if (pipelineBuffer.IsNull(fieldId))
			{
				return empty;
			}
			DataType columnType = pipelineBuffer.GetColumnType(fieldId);
			if (columnType != DataType.DT_BOOL)
			{
				if (columnType != DataType.DT_DBTIMESTAMP)
				{
					return pipelineBuffer.GetString(fieldId);
				}
				return XmlConvert.ToString(pipelineBuffer.Wrapped.GetDateTime(fieldId), XmlDateTimeSerializationMode.Utc);
			}
			else
			{
				if (!pipelineBuffer.Wrapped.GetBoolean(fieldId))
				{
					return Convert.ToString(0, this.m_culture);
				}
				return Convert.ToString(1, this.m_culture);
			}
		}

		/// <summary>
		/// A field without the attribute counts as writable; Convert.ToBoolean expects "TRUE" or
		/// "FALSE" in any case.
		/// </summary>
		private static bool IsReadOnly(XmlElement element)
		{
			return element.HasAttribute("ReadOnly") && Convert.ToBoolean(element.Attributes["ReadOnly"].Value);
		}

		private static bool IsDeprecated(XmlElement element)
		{
			return element.HasAttribute("Deprecated") && Convert.ToBoolean(element.Attributes["Deprecated"].Value);
		}

		/// <summary>
		/// Counts fields per lower-cased display name, skipping deprecated fields except ID.
		/// ReinitializeMetaData reads a count above 1 as a clash that needs the internal name to
		/// tell the columns apart.
		/// </summary>
		private Hashtable GetFieldNameCountMap(IEnumerable fields)
		{
			Hashtable hashtable = new Hashtable();
			foreach (XmlElement xmlElement in fields)
			{
				string value = xmlElement.Attributes["Name"].Value;
				string text = xmlElement.Attributes["DisplayName"].Value.ToLower();
				if (value == "ID" || !SharePointDestination.IsDeprecated(xmlElement))
				{
					if (!hashtable.Contains(text))
					{
						hashtable[text] = 0;
					}
					hashtable[text] = (int)hashtable[text] + 1;
				}
			}
			return hashtable;
		}
	}
}
