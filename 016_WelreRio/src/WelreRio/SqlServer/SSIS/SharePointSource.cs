/*
 * Exposes a SharePoint list as a data flow source: at design time it defines custom properties,
 * one SharePoint runtime connection and a single output, then builds output columns from the
 * list's field definitions. At run time AcquireConnections opens the connection and gets the lists
 * service, PrimeOutput pages through the list items and copies each item's attributes into the
 * output buffer, and ReleaseConnections closes the connection. GetViewId and GetListFields reach
 * the server through that connection, so they work only between AcquireConnections and
 * ReleaseConnections. GetTables opens its own connection to list titles for the editor and caches
 * them per connection manager ID.
 */
using System;
using System.Linq;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Data.OleDb;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS.Attributes;
using WelreRio.SharePoint;
using WelreRio.SharePoint.Connection;
using WelreRio.SharePoint.Lists;
using WelreRio.SharePoint.Views;

namespace WelreRio.SqlServer.SSIS {
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DtsPipelineComponent(
		ComponentType = Microsoft.SqlServer.Dts.Pipeline.ComponentType.SourceAdapter,
		IconResource = "SharePoint.Source.Icon.ico",
		LocalizationType = typeof(SharePointSource),
		UITypeName = "WelreRio.SqlServer.SSIS.SharePointSourceUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
	)]
	[ComVisible(false)]
	[DataFlowDynamic]
	public class SharePointSource : PipelineComponentEx, ITableNamesProvider {

		/// <summary>
		/// Keys of the component's custom properties, the batch size limit, and the query options
		/// template used by PrimeOutput.
		/// </summary>
		internal static class Consts {
			/// <summary>
			/// Upper bound enforced by Validate; BatchSize must lie in 1..5000.
			/// </summary>
			public const int MaxBatchSize = 5000;
			public const string SharePointConnection = "SHAREPOINT";
			public const string BatchSize = "BatchSize";
			public const string List = "InputList";
			public const string Caml = "InputQuery";
			public const string View = "InputView";
			public const string IsRecursive = "IsRecursive";
			/// <summary>
			/// These two property names come from resource strings rather than literals, hence
			/// static readonly instead of const.
			/// </summary>
			public static readonly string IncludeFolders = Res.SpSource.IncludeFolders;
			public static readonly string IncludeHidden = Res.SpSource.IncludeHidden;
			/// <summary>
			/// Template whose {0} is filled by GetQueryOptions; its Paging attribute is rewritten
			/// for every page request in PrimeOutput.
			/// </summary>
			public const string QueryOptions_1P =
				"<QueryOptions>" +
				"<IncludeMandatoryColumns>FALSE</IncludeMandatoryColumns>" +
				"<IncludeAttachmentUrls>TRUE</IncludeAttachmentUrls>" +
				"<Paging ListItemCollectionPositionNext=\"\"/>" +
				"<ViewAttributes Scope=\"{0}\"></ViewAttributes>" +
			"</QueryOptions>";
		}

		/// <summary>
		/// Created in the constructor and used by every other member, so it exists before any SSIS
		/// call arrives.
		/// </summary>
		ComponentHelper helper;

		/// <summary>
		/// Set together with listsEx only after a successful connect; non-null means a connection
		/// is open and a second acquire is refused.
		/// </summary>
		IConnection spConnection;
		WelreRio.SharePoint.Connection.ListsEx listsEx;

		/// <summary>
		/// Cache for GetTables, valid only while cachedConnectionManagerID matches the current
		/// runtime connection.
		/// </summary>
		List<string> cachedLists;
		string cachedConnectionManagerID = string.Empty;

		public SharePointSource()
			: base() {
			helper = new ComponentHelper(this);
		}

		/// <summary>
		/// Reattaches the property editors and converters on a component that already exists, since
		/// ProvideComponentProperties sets them only when the component is first created.
		/// </summary>
		public override void Initialize() {
			base.Initialize();

			// No custom properties means ProvideComponentProperties has not run yet, so there is
			// nothing to set up.
			if (ComponentMetaData.CustomPropertyCollection.Count == 0) return;
			try {
				helper.SetComponentObjectReference();
				helper.GetProperty(Consts.List).TypeConverter = Utils.GetTableEditor();
				helper.GetProperty(Consts.Caml).UITypeEditor = GetEditorType();
				helper.GetProperty(Consts.View).TypeConverter = GetViewConverterType();
			}
			catch (ApplicationException e) {
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, e.Message);
				throw new PipelineComponentHResultException(-1073741774);
			}
			catch (Exception) {
			}
		}

		/// <summary>
		/// Reads every page of list items and writes one buffer row per item, skipping folder items
		/// unless IncludeFolders is set.
		/// </summary>
		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers) {
			base.PrimeOutput(outputs, outputIDs, buffers);

			try {
				var buffer = new PipelineBufferWS(buffers[0], System.Globalization.CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID));
				var output = ComponentMetaData.OutputCollection[0];
				var columnsCount = output.OutputColumnCollection.Count;
				// Maps a column name without the ows_ prefix to its buffer index; Hashtable
				// returns null for names with no output column.
				var columnsIndex = (Hashtable)helper.GetOutputColumnsIndex()[output.Name];

				var listName = List;
				var viewName = GetViewId();
				var viewFields = GetViewFields();
				var queryDocument = GetQueryDocument();
				var batchSize = BatchSize.ToString();
				var queryOptions = GetQueryOptions();
				// Refers into queryOptions, so setting its attribute changes the options sent with
				// the next request.
				var queryOptionsPaging = (XmlElement)queryOptions.SelectSingleNode("//Paging");
				var includeFolders = IncludeFolders;

				// get all records (batch by batch)
				var listItemCollectionPositionNext = string.Empty;
				XmlNamespaceManager ns = null;
				// Paging loop: the first request sends an empty position; each reply may carry
				// ListItemCollectionPositionNext on z:data, and the loop ends once that is missing
				// or empty.
				do {
					queryOptionsPaging.SetAttribute("ListItemCollectionPositionNext", listItemCollectionPositionNext);
					var listItems = listsEx.GetListItems
						(listName, viewName, queryDocument, viewFields, batchSize, queryOptions, string.Empty);
					// Built once from the first reply's name table and reused for later pages to
					// select z:data.
					if (ns == null) {
						ns = new XmlNamespaceManager(listItems.OwnerDocument.NameTable);
						ns.AddNamespace("z", "#RowsetSchema");
					}
					var data = (XmlElement)listItems.SelectSingleNode("//z:data", ns);
					foreach (XmlNode iRow in data.ChildNodes) {
						if (iRow is XmlElement) {
							var row = (XmlElement)iRow;
							// ContentType is always requested by GetViewFields, so this attribute
							// is present for the folder check.
							if (!includeFolders && row.GetAttribute("ows_ContentType") == "Folder")
								continue;
							IncrementRowsRead(1);
							buffer.AddRow();

							// Every column starts null, so a column with no matching attribute in
							// this item stays null.
							for (var i = 0; i < columnsCount; i++)
								buffer.SetNull(i);

							foreach (XmlAttribute attr in row.Attributes) {
								// Drops the four-character prefix, e.g. ows_Title gives Title,
								// which is then looked up in columnsIndex.
								var name = attr.Name.Substring("ows_".Length);
								var columnIndex = columnsIndex[name];
								if (columnIndex != null) {
									var text = attr.InnerText;
									try {
										// The buffer converts the text using the component's
										// locale; a failed conversion fires an error and the loop
										// moves on to the next attribute.
										buffer[(int)columnIndex] = text;
									}
									catch {
										bool cancel;
										ErrorSupport.FireErrorWithArgs
											(-1073548540, out cancel, string.Format(Res.Common.FailedToProcess_2P, text, name));
									}
								}
							}
						}
					}
					listItemCollectionPositionNext = data.HasAttribute("ListItemCollectionPositionNext")
						? data.Attributes["ListItemCollectionPositionNext"].Value
						: string.Empty;
				}
				while (!string.IsNullOrEmpty(listItemCollectionPositionNext));

				// Reached only after the last page, telling downstream components no more rows
				// follow.
				buffer.SetEndOfRowset();
			}
			catch (Exception e) {
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Utils.GetExceptionMessage(e));
				ErrorSupport.FireErrorWithArgs(-1071607563, out cancel, ComponentMetaData.IdentificationString);
				throw new PipelineComponentHResultException(-1071607563);
			}
		}

		/// <summary>
		/// Refuses to run while a connection is already held, so ReleaseConnections must come
		/// between two calls.
		/// </summary>
		public override void AcquireConnections(object transaction) {

			if (spConnection != null) {
				bool cancel;
				ErrorSupport.FireError(-1071636470, out cancel);
				throw new PipelineComponentHResultException(-1071636470);
			}

			IDTSRuntimeConnection100 connection;
			try {
				// A lookup failure means the SHAREPOINT runtime connection is missing and is
				// reported under that name.
				connection = ComponentMetaData.RuntimeConnectionCollection[Consts.SharePointConnection];
			}
			catch (Exception) {
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, Consts.SharePointConnection);
				throw new PipelineComponentHResultException(-1071611878);
			}

			Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManager100 connectionManager = connection.ConnectionManager;
			if (connectionManager == null) {
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, connection.ConnectionManagerID);
				throw new PipelineComponentHResultException(-1071611877);
			}

			try {
				// The connection manager is expected to return an IConnection; spConnection is set
				// last, so any failure here leaves the component unconnected and retryable.
				var sc = (IConnection)connectionManager.AcquireConnection(null);
				sc.Connect();
				listsEx = (ListsEx)sc.GetService(WelreRio.SharePoint.Connection.Services.ServiceType.Lists);
				spConnection = sc;
			}
			catch (Exception e) {
				helper.HandleAcquireConnectionError(e);
			}
		}

		/// <summary>
		/// Clears both references so a later AcquireConnections passes its already-connected check.
		/// </summary>
		public override void ReleaseConnections() {
			listsEx = null;
			if (spConnection != null) {
				spConnection.Close();
				spConnection = null;
			}
		}

		#region Design Time

		/// <summary>
		/// Checks licensing, then the fixed shape of zero inputs and one output, then the list
		/// settings and external metadata when external validation is on.
		/// </summary>
		public override Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSValidationStatus Validate() {

			helper.VerifyLicensed();

			var baseResult = base.Validate();

			if (baseResult != Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSValidationStatus.VS_ISCORRUPT) {

				// Any input or more than one output is treated as corrupt, matching the blocked
				// Insert/Delete methods below.
				if (ComponentMetaData.InputCollection.Count != 0)
					return Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSValidationStatus.VS_ISCORRUPT;

				if (ComponentMetaData.OutputCollection.Count != 1)
					return Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSValidationStatus.VS_ISCORRUPT;

				// With external metadata validation off, the list name, batch size and columns are
				// not checked.
				if (!ComponentMetaData.ValidateExternalMetadata)
					return baseResult;

				// validate list
				if (string.IsNullOrEmpty(List)) {
					bool cancel;
					ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.SpSource.ListNotSpecified);
					return Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSValidationStatus.VS_ISBROKEN;
				}

				// A bad batch size marks the component broken but goes on, so missing external
				// columns can still return NEEDSNEWMETADATA instead.
				if (BatchSize <= 0 || BatchSize > Consts.MaxBatchSize) {
					bool cancel;
					ErrorSupport.FireErrorWithArgs(-1071636447, out cancel, Consts.BatchSize);
					baseResult = Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSValidationStatus.VS_ISBROKEN;
				}

				// validate output columns
				if (ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.Count == 0)
					return Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			return baseResult;
		}

		/// <summary>
		/// Creates the component from scratch: clears everything, then adds the description, the
		/// SHAREPOINT connection, seven custom properties and one output.
		/// </summary>
		public override void ProvideComponentProperties() {
			base.ProvideComponentProperties();

			// remove everything
			RemoveAllInputsOutputsAndCustomProperties();

			// comp props
			ComponentMetaData.ValidateExternalMetadata = true;

			// comp info
			helper.SetDescriptionAndContactInfo(Res.SpSource.Description);

			// conn manager
			helper.SetRuntimeConnection(Consts.SharePointConnection, Res.SpSource.ConnectionDescription);

			// comp object
			helper.SetComponentObjectReference();

			// custom props
			ComponentMetaData.CustomPropertyCollection.New(Consts.BatchSize, Res.SpSource.BatchSizeDescription, 1000, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
			// List and CAML properties use CPET_NOTIFY, so they can be driven by expressions;
			// batch size and view cannot.
			ComponentMetaData.CustomPropertyCollection.New(Consts.List, Res.SpSource.ListDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT).TypeConverter = Utils.GetTableEditor();
			ComponentMetaData.CustomPropertyCollection.New(Consts.Caml, Res.SpSource.CamlDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT).UITypeEditor = GetEditorType();
			ComponentMetaData.CustomPropertyCollection.New(Consts.View, Res.SpSource.ViewDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT).TypeConverter = GetViewConverterType();
			ComponentMetaData.CustomPropertyCollection.New(Consts.IsRecursive, Res.SpSource.IsRecursiveDescription, false, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
			ComponentMetaData.CustomPropertyCollection.New(Consts.IncludeFolders, Res.SpSource.IncludeFoldersDescription, false, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
			ComponentMetaData.CustomPropertyCollection.New(Consts.IncludeHidden, Res.SpSource.IncludeHiddenDescription, false, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);

			// output
			ComponentMetaData.OutputCollection.New();
			ComponentMetaData.OutputCollection[0].Name = Res.SpSource.OutputName;
			// External metadata columns are used, which Validate relies on when it checks for an
			// empty collection.
			ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.IsUsed = true;
		}

		/// <summary>
		/// Rebuilds output columns from the list fields, skipping hidden ones unless IncludeHidden,
		/// and makes output names unique when display names collide.
		/// </summary>
		public override void ReinitializeMetaData() {
			base.ReinitializeMetaData();

			var listFields = GetListFields();

			var index = GetFieldsIndex(listFields);

			var columns = new ArrayList();
			foreach (XmlElement field in listFields) {
				if (IsFilterField(field))
					continue;
				var fieldName = field.Attributes["Name"].Value;
				var displayName = field.Attributes["DisplayName"].Value;
				// Count of visible fields sharing this display name, ignoring case; 1 means
				// unique.
				var ind = (int)index[displayName.ToLower()];
				// If two fields named Status and Status0 both show as Status, the count is 2 and
				// they become Status_Status and Status_Status0; DecodeName turns escapes such as
				// _x0020_ back into spaces.
				var column = new RefreshColumn {
					Name = fieldName,
					OutputName = ind > 1
						? $"{displayName}_{System.Xml.XmlConvert.DecodeName(fieldName)}"
						: displayName // in case of name collision, add internal name to ensure uniqueness
				};
				// Derives SSIS type, length, precision, scale and code page from the field's XML
				// definition.
				WelreRio.SharePoint.Connection.GetDtsTypeFromField(field, out column.DataType, out column.Length, out column.Precision, out column.Scale, out column.CodePage);
				columns.Add(column);
			}

			helper.RefreshOutputColumns(columns, false);
		}

		#endregion

		#region ITableNamesProvider Members

		/// <summary>
		/// Returns sorted list titles, reusing the cached array while the first runtime connection
		/// still points to the same connection manager.
		/// </summary>
		string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionManager) {
			var currentConnectionManagerID = base.ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
			if (currentConnectionManagerID == cachedConnectionManagerID)
				return cachedLists.ToArray();
			var lists = new List<string>();
			var sc = (IConnection)connectionManager.AcquireConnection(null);
			sc.Connect();
			var lists2 = (WelreRio.SharePoint.Lists.Lists)sc.GetService(WelreRio.SharePoint.Connection.Services.ServiceType.Lists);
			try {
				// Each child of the list collection contributes its Title attribute.
				foreach (XmlNode list in lists2.GetListCollection().ChildNodes)
					lists.Add(list.Attributes["Title"].Value);
				lists.Sort();
				this.cachedLists = lists;
				this.cachedConnectionManagerID = currentConnectionManagerID;
			}
			finally {
				// Closed in finally so a failed listing does not leave the design-time connection
				// open.
				sc.Close();
			}
			return lists.ToArray();
		}

		#endregion

		/// <summary>
		/// Inputs and outputs are fixed; each of these four overrides fires an error and throws
		/// instead of changing the layout.
		/// </summary>
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID) {
			bool cancel;
			ErrorSupport.FireError(-1071611890, out cancel);
			throw new PipelineComponentHResultException(-1071611890);
		}

		public override void DeleteInput(int inputID) {
			bool cancel;
			ErrorSupport.FireError(-1071611888, out cancel);
			throw new PipelineComponentHResultException(-1071611888);
		}

		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID) {
			bool cancel;
			ErrorSupport.FireError(-1071611889, out cancel);
			throw new PipelineComponentHResultException(-1071611889);
		}

		public override void DeleteOutput(int outputID) {
			bool cancel;
			ErrorSupport.FireError(-1071611887, out cancel);
			throw new PipelineComponentHResultException(-1071611887);
		}

		public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description) {
			// The requested name passes through the helper before the base method inserts the
			// column.
			return base.InsertOutputColumnAt(outputID, outputColumnIndex, helper.GetOutputColumnName(outputID, name), description);
		}

		/// <summary>
		/// Applies the requested data type settings straight to the column so users can change
		/// column types.
		/// </summary>
		public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType, int length, int precision, int scale, int codePage) {

			ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection
				.GetObjectByID(outputColumnID).SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}

		#region Properties

		[Browsable(false)]
		public static string ComponentDescription { get { return Res.SpSource.Description; } }
		[Browsable(false)]
		public static string ComponentDisplayName { get { return Res.SpSource.DisplayName; } }
		internal int BatchSize { get { return (int)helper.GetProperty(Consts.BatchSize).Value; } }
		internal string List { get { return helper.GetPropertyAsString(Consts.List, string.Empty); } }
		internal string Caml { get { return helper.GetPropertyAsStringInvariant(Consts.Caml); } }
		internal string View { get { return helper.GetPropertyAsString(Consts.View, string.Empty); } }
		internal bool IsRecursive { get { return (bool)helper.GetProperty(Consts.IsRecursive).Value; } }
		internal bool IncludeFolders { get { return (bool)helper.GetProperty(Consts.IncludeFolders).Value; } }
		internal bool IncludeHidden { get { return (bool)helper.GetProperty(Consts.IncludeHidden).Value; } }

		#endregion

		#region Impl

		string GetViewConverterType() {
			return "WelreRio.SqlServer.SSIS.SharePointSourceViewTypeConverter";
		}

		string GetEditorType() {
			return "WelreRio.SqlServer.SSIS.CamlBuilderEditor";
		}

		/// <summary>
		/// Turns the View display name into the view's internal Name, matching without regard to
		/// case; an empty View yields an empty ID, and a name with no match throws.
		/// </summary>
		string GetViewId() {
			var viewId = string.Empty;
			var viewName = View;
			if (!string.IsNullOrEmpty(viewName)) {
				// Uses spConnection, so this needs a connection from AcquireConnections.
				var views = ((WelreRio.SharePoint.Views.Views)spConnection.GetService(WelreRio.SharePoint.Connection.Services.ServiceType.Views)).GetViewCollection(List);
				foreach (XmlNode view in (views).ChildNodes) {
					if (view.Attributes["DisplayName"].Value.Equals(viewName, StringComparison.OrdinalIgnoreCase)) {
						viewId = view.Attributes["Name"].Value;
						break;
					}
				}
				if (string.IsNullOrEmpty(viewId))
					throw new ApplicationException(string.Format(Res.SpSource.ViewNotFound_1P, viewName));
			}
			return viewId;
		}

		XmlElement CreateDocumentFromText(string textXml) {
			return Utils.LoadXmlDocSafe(textXml).DocumentElement;
		}

		/// <summary>
		/// Builds the ViewFields element from the external names of mapped output columns;
		/// ContentType is always added for the folder check in PrimeOutput.
		/// </summary>
		XmlElement GetViewFields() {

			var columns = ComponentMetaData.OutputCollection[0];
			var columnsCount = columns.OutputColumnCollection.Count;
			var extColumnNames = new string[columnsCount];

			for (var i = 0; i < columnsCount; i++) {
				var column = columns.OutputColumnCollection[i];
				// Unmapped columns leave a null slot, which string.Join writes as nothing.
				if (column.ExternalMetadataColumnID != 0) {
					var name = columns.ExternalMetadataColumnCollection.GetObjectByID(column.ExternalMetadataColumnID).Name;
					extColumnNames[i] = string.Format(@"<FieldRef Name=""{0}""/>", name);
				}
			}

			var xml = string.Format(
				@"<ViewFields>
					<FieldRef Name=""ContentType"" />
					{0}
				</ViewFields>",
				string.Join(string.Empty, extColumnNames)
			);

			return CreateDocumentFromText(xml);
		}

		/// <summary>
		/// Fills the template's placeholder with the recursive scope text only when IsRecursive is
		/// set, otherwise with an empty string.
		/// </summary>
		XmlElement GetQueryOptions() {
			var xml = string.Format(Consts.QueryOptions_1P, IsRecursive ? "Scope=\"RecursiveAll\"" : string.Empty);
			return CreateDocumentFromText(xml);
		}

		/// <summary>
		/// An empty CAML property becomes an empty Query element so the request always carries a
		/// query.
		/// </summary>
		XmlElement GetQueryDocument() {
			var result = Caml;
			if (string.IsNullOrEmpty(result))
				result = "<Query/>";
			return CreateDocumentFromText(result);
		}

		/// <summary>
		/// Returns the list's field elements with fields in the chosen view first, in field order,
		/// followed by the remaining fields.
		/// </summary>
		internal ArrayList GetListFields() {
			var result = new ArrayList();

			// validate list name
			var listName = List;
			if (string.IsNullOrEmpty(listName))
				throw new Microsoft.SqlServer.Dts.Pipeline.PipelineComponentHResultException(Res.SpSource.ListNotSpecified, -1071628250);

			// get fields and view fields
			var listAndFields = listsEx.GetListAndView(listName, GetViewId());
			var ns = new XmlNamespaceManager(listAndFields.OwnerDocument.NameTable);
			// Field and ViewFields elements in the reply live in this SOAP namespace, so queries
			// must use the s prefix.
			ns.AddNamespace("s", "http://schemas.microsoft.com/sharepoint/soap/");

			// get view fields
			var viewFieldsNames = new ArrayList();
			foreach (XmlElement viewField in listAndFields.SelectNodes(".//s:ViewFields/s:FieldRef", ns))
				viewFieldsNames.Add(viewField.Attributes["Name"].Value);

			var fields = listAndFields.SelectNodes(".//s:Field", ns);
			foreach (XmlElement field in fields) {
				var fieldName = field.Attributes["Name"].Value;
				if (viewFieldsNames.Contains(fieldName))
					result.Add(field);
			}

			foreach (XmlElement field in fields) {
				var fieldName = field.Attributes["Name"].Value;
				if (!viewFieldsNames.Contains(fieldName))
					result.Add(field);
			}

			return result;
		}

		/// <summary>
		/// True when the field is marked Hidden and hidden fields are excluded; the Hidden text is
		/// parsed as a boolean.
		/// </summary>
		bool IsFilterField(XmlElement element) {
			return !IncludeHidden && element.HasAttribute("Hidden") && System.Convert.ToBoolean(element.Attributes["Hidden"].Value);
		}

		/// <summary>
		/// Counts visible fields per lower-cased display name, e.g. Title, title and Status give
		/// title=2 and status=1.
		/// </summary>
		Hashtable GetFieldsIndex(IEnumerable listFields) {
			var index = new Hashtable();
			foreach (XmlElement field in listFields) {
				if (IsFilterField(field))
					continue;
				var displayName = field.Attributes["DisplayName"].Value.ToLower();
				if (!index.Contains(displayName))
					index[displayName] = 0;
				index[displayName] = (int)index[displayName] + 1;
			}
			return index;
		}

		#endregion

	}
}
