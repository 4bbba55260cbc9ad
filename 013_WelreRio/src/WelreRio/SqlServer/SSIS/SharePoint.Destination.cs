/*
 * Writes the rows of an SSIS data flow into a SharePoint list as creates, updates or deletes, and
 * maps each item's result back to its input row. At design time, ProvideComponentProperties
 * defines the properties, input and error output, and ReinitializeMetaData builds external columns
 * from the list's field schema. At run time, AcquireConnections opens the SharePoint connection
 * and PreExecute maps field names to buffer indexes. ProcessInput then turns each row into a CAML
 * Method element and flushes full batches through CommitAndProcessBatch. That method either posts
 * a CAML batch to the list service or, for updates that keep read-only fields, sends an OData
 * $batch over REST. Both paths rewind the buffer to the batch's first row and walk the results in
 * step with the rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Globalization;
using System.Xml;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SharePoint.Lists;
using System.Text.RegularExpressions;
using System.Linq;
using RestSharp;
using System.Net;
using System.Xml.Linq;
using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Destination adapter with one input and one error output. The connection and the list service
	/// are held between AcquireConnections and ReleaseConnections, while the per-execution state
	/// lives between PreExecute and PostExecute.
	/// </summary>
	[DtsPipelineComponent(
		ComponentType = ComponentType.DestinationAdapter,
		IconResource = "SharePoint.Destination.Icon.ico",
		LocalizationType = typeof(SharePointDestination),
		UITypeName = "WelreRio.SqlServer.SSIS.SharePointDestinationUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	[WelreRio.SqlServer.SSIS.Attributes.DataFlowDynamic]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[System.Runtime.InteropServices.ComVisible(false)]
	public class SharePointDestination : PipelineComponentEx, ITableNamesProvider
	{
		/// <summary>
		/// Chooses the CAML command written per row: Create emits Cmd "New", Update emits "Update",
		/// and Delete emits "Delete".
		/// </summary>
		public enum ActionTypes
		{
			Create
			, Update
			, Delete
		}

		/// <summary>
		/// Property names and XML templates shared by the design-time and run-time code.
		/// </summary>
		internal new static class Consts
		{
			public const string SharePointConnection = "SHAREPOINT";
			public const string List = "DestinationList";
			public const string Action = "Action";
			public const string AttributeType = "AttributeType";
			public const string BatchSize = "BatchSize";

			/// <summary>
			/// Upper bound that Validate enforces on the BatchSize property, so the accepted range
			/// is 1 to 500.
			/// </summary>
			public const int MaxBatchSize = 500;

			/// <summary>
			/// OnError="Continue" lets the list service process the remaining Method elements after
			/// one fails, which is why results are read per method.
			/// </summary>
			public const string Batch_1P = "<Batch OnError=\"Continue\" ListVersion=\"1\" ViewName=\"\">{0}</Batch>";
			public const string MethodItem_3P = "<Method ID=\"{0}\" Cmd=\"{1}\">{2}</Method>";
			public const string Field_2P = "<Field Name=\"{0}\">{1}</Field>";

			public const string IdField = "ID";

			public const string ReadOnly = "ReadOnly";
			public const string IgnoreNullValue = "IgnoreNullValue";
		}

		/// <summary>
		/// Wraps property access, column lookups and error-column handling for this component, and
		/// is created in the constructor so every other member can use it.
		/// </summary>
		private ComponentHelper componentHelper = null;

		/// <summary>
		/// Set only after Connect succeeds in AcquireConnections and cleared in ReleaseConnections;
		/// SupportsReadOnly dereferences it, so it must be acquired first.
		/// </summary>
		private WelreRio.SharePoint.IConnection connection = null;
		private WelreRio.SharePoint.Connection.ListsEx lists = null;
		/// <summary>
		/// Sorted list titles from the last successful GetTables call, reused while the runtime
		/// connection manager ID matches cachedConnectionManagerID.
		/// </summary>
		private List<string> cachedTables = null;
		private string cachedConnectionManagerID = "";

		private CultureInfo culture = null;
		private Encoding encoding = null;

		/// <summary>
		/// Buffer index of the error description column in the error output; it is -1 outside
		/// PreExecute/PostExecute.
		/// </summary>
		private int errorColumnBufferIndex = -1;

		/// <summary>
		/// Accumulates the Method elements of the current batch; its length is reset to zero after
		/// each commit.
		/// </summary>
		private StringBuilder buildString = null;

		/// <summary>
		/// Maps a SharePoint internal field name to its input buffer column index, and is built in
		/// PreExecute.
		/// </summary>
		private Hashtable inputColumnFieldNames = null;

		private bool ignoreNullValue = false;

		/// <summary>
		/// Set in PreExecute when an Update input maps any non-ID column flagged ReadOnly on a
		/// connection for which SupportsReadOnly is true; it routes batches to the REST path.
		/// </summary>
		private bool skipReadOnlyFields;

		public SharePointDestination()
		{
			// Initialize the data flow helper
			componentHelper = new ComponentHelper(this);
		}

		#region overloads
		/// <summary>
		/// Re-attaches the list editor and the Action enum converter to existing properties after
		/// load. An IgnoreNullValue property is added with default true when it is missing, whereas
		/// new components get false.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			// custom properties not initialized yet
			if (ComponentMetaData.CustomPropertyCollection.Count == 0)
				return;

			try
			{
				// An ApplicationException is reported and rethrown as an HResult exception; any
				// other exception ends initialization silently.
				componentHelper.SetComponentObjectReference();

				componentHelper.GetProperty(Consts.List).TypeConverter = Utils.GetTableEditor();
				componentHelper.GetProperty(Consts.Action).TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;

				if (componentHelper.GetProperty(Consts.IgnoreNullValue) == null)
				{
					ComponentMetaData.CustomPropertyCollection.New(Consts.IgnoreNullValue,
						Res.SpDestination.IgnoreNullValueDescription,
						true,
						DTSCustomPropertyExpressionType.CPET_NONE,
						DTSPersistState.PS_DEFAULT);
				}
			}
			catch (ApplicationException ex)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(
					-1073548540, out cancel, ex.Message);
				throw new PipelineComponentHResultException(
					-1073741774);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Converts each buffer row into one Method element and commits every BatchSize rows.
		/// Method IDs restart at 1 per batch, and those IDs are what GetItemsToUpdateFromXmlStr
		/// falls back on.
		/// </summary>
		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			base.ProcessInput(inputID, buffer);

			try
			{
				PipelineBufferWS pipelineBufferWS = new PipelineBufferWS(
					buffer, CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID));

				int batchSize = BatchSize;
				var action = Action;
				IDTSInput100 input = ComponentMetaData.InputCollection[0];
				var disposition = input.ErrorRowDisposition;
				IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

				int idBufferIndex = -1;

				// Update and Delete address items by ID, so an ID column must be mapped; otherwise
				// the whole input fails before any row is read.
				if (action != ActionTypes.Create)
				{
					// Retrieve the bufferIDIndex
					if (!inputColumnFieldNames.Contains(Consts.IdField))
						throw new Exception(Res.SpDestination.IdFieldNotFound);

					idBufferIndex = (int)inputColumnFieldNames[Consts.IdField];
				}

				// Discards anything left from a previous buffer so that batches never span two
				// ProcessInput calls.
				buildString.Length = 0;
				int iMethodID = 1;

				while (buffer.NextRow())
				{
					string s = string.Empty;
					string ss = string.Empty;

					switch (action)
					{
						case ActionTypes.Create:
							s = "New";
							// For Create the ID field carries the literal "New", and
							// GetFieldContent may still add the mapped ID column because isUpdate
							// is false.
							ss = string.Format("<Field Name=\"{0}\">{1}</Field>", Consts.IdField, "New");
							ss += GetFieldContent(pipelineBufferWS, false);
							break;

						// The ID value is XML-escaped here because it goes into the ID Field
						// element outside GetFieldContent; the ID column is then excluded from the
						// remaining fields.
						case ActionTypes.Update:
							s = "Update";
							ss = string.Format("<Field Name=\"{0}\">{1}</Field>", Consts.IdField, System.Security.SecurityElement.Escape(GetFieldValueAsString(pipelineBufferWS, idBufferIndex)));
							ss += GetFieldContent(pipelineBufferWS, true);
							break;

						// Delete sends only the item ID, so other mapped columns are ignored.
						case ActionTypes.Delete:
							s = "Delete";
							ss = string.Format("<Field Name=\"{0}\">{1}</Field>", Consts.IdField, System.Security.SecurityElement.Escape(GetFieldValueAsString(pipelineBufferWS, idBufferIndex)));
							break;

						default:
							throw new Exception(string.Format(Res.Common.UnhandledType_1P, action));
					}

					buildString.Append(string.Format(Consts.MethodItem_3P, iMethodID, s, ss));
					iMethodID++;

					// The commit happens while the current row is still the batch's last row,
					// which CommitAndProcessBatch relies on when it rewinds. For example, with
					// BatchSize 200, the 200th row raises iMethodID to 201, triggers the commit,
					// and the ID is reset to 1.
					if (iMethodID > batchSize)
					{
						CommitAndProcessBatch(buffer);
						iMethodID = 1;
					}
				}

				// Flushes the partial last batch; when the row count is an exact multiple of
				// BatchSize the builder is empty and the call returns at once.
				CommitAndProcessBatch(buffer);
			}
			catch (Exception ex)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(
					-1073548540, out cancel,
					Utils.GetExceptionMessage(ex, null));
				ErrorSupport.FireErrorWithArgs(
					-1071607559, out cancel,
					ComponentMetaData.IdentificationString);
				throw new PipelineComponentHResultException(
					-1071607559);
			}
		}

		/// <summary>
		/// Structural problems (input/output count, missing error output) return VS_ISCORRUPT,
		/// while bad property values or unmapped columns return VS_ISBROKEN.
		/// </summary>
		public override DTSValidationStatus Validate()
		{
			// Check for Runtime license.
			componentHelper.VerifyLicensed();

			// Call the base component, which will provide standard implementation
			// for validating inputs and outputs and properties.
			// Can return VALIDSTATUS_NEEDSNEW in Design time if external metadata
			// doesn't match current metadata.
			DTSValidationStatus status = base.Validate();
			if (status == DTSValidationStatus.VS_ISCORRUPT)
				return status;

			// Standard component has 1 input and 1 output
			// SharePoint Destination component has 1 input and 1 error output
			if (ComponentMetaData.InputCollection.Count != 1)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(
					-1071636454, out cancel, 1);
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			if (ComponentMetaData.OutputCollection.Count != 1)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(
					-1071636456, out cancel, 1);
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			// Verify that this component supports error output
			// At component design time, error output will be configured
			// based on whatever is specified in this properties at design time.
			int errorOutputIndex = -1;
			int errorOutputID = -1;
			if (!GetErrorOutputInfo(ref errorOutputIndex, ref errorOutputID))
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(
					-939524088, out cancel,
					ComponentMetaData.InputCollection[0].ID);
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			// Validate internal properties        
			if (String.IsNullOrEmpty(List))
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(
					-1073548540, out cancel,
					Res.SpDestination.ListNotSpecified);
				return DTSValidationStatus.VS_ISBROKEN;
			}

			// Rejects batch sizes outside 1..MaxBatchSize; a value of 0 would otherwise never
			// trigger the in-loop commit.
			if ((((BatchSize <= 0) || (BatchSize > Consts.MaxBatchSize))))
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(
					-1071636447, out cancel, Consts.BatchSize);
				return DTSValidationStatus.VS_ISBROKEN;
			}

			// Empty external metadata only asks for a refresh when a connection is present,
			// because ReinitializeMetaData needs one.
			if (connection != null && ComponentMetaData.ValidateExternalMetadata)
			{
				if (ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.Count == 0)
					return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			IDTSInput100 input = ComponentMetaData.InputCollection[0];

			if (input.InputColumnCollection.Count == 0)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(
					-1073548540, out cancel,
					string.Format(Res.Common.ColumnsNotMapped_1P, input.Name));
				return DTSValidationStatus.VS_ISBROKEN;
			}

			return status;
		}

		/// <summary>
		/// Prepares per-execution state used by ProcessInput and CommitAndProcessBatch: the error
		/// column index, the field-name-to-buffer map, the batch builder, and the IgnoreNullValue
		/// setting.
		/// </summary>
		public override void PreExecute()
		{
			base.PreExecute();

			// Get the error column buffer index
			IDTSInput100 input = ComponentMetaData.InputCollection[0];
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
			errorColumnBufferIndex = componentHelper.GetColumnBufferIndex(
				input.Buffer, output, ComponentHelper.Consts.ErrorDescriptionColumn);

			culture = CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID);
			encoding = Encoding.GetEncoding(culture.TextInfo.OEMCodePage);
			int inputColumnCount = input.InputColumnCollection.Count;
			inputColumnFieldNames = new Hashtable();
			for (int i = 0; i < inputColumnCount; i++)
			{
				IDTSInputColumn100 inputColumn = input.InputColumnCollection[i];
				IDTSExternalMetadataColumn100 externalMetaDataColumn =
					input.ExternalMetadataColumnCollection.GetObjectByID(inputColumn.ExternalMetadataColumnID);

				// get the field name & if the field is read only maintain a list
				string fieldName = externalMetaDataColumn.CustomPropertyCollection.GetValueAsString(Consts.IdField, externalMetaDataColumn.Name);
				// Reads the ReadOnly custom property that ReinitializeMetaData stored on each
				// external column. The lookup key is the ID custom property, which holds the
				// SharePoint internal name and falls back to the column name.
				if (fieldName != Consts.IdField && this.Action == ActionTypes.Update && this.SupportsReadOnly())
				{
					string isReadOnly = externalMetaDataColumn.CustomPropertyCollection.GetValueAsString(Consts.ReadOnly, string.Empty);
					if (!string.IsNullOrEmpty(isReadOnly) && Convert.ToBoolean(isReadOnly))
						skipReadOnlyFields = true;
				}

				// When two input columns resolve to the same internal name, the later column's
				// buffer index replaces the earlier one.
				inputColumnFieldNames[fieldName] = BufferManager.FindColumnByLineageID(input.Buffer, inputColumn.LineageID);
			}

			buildString = new StringBuilder();
			// The property is copied into a field once here instead of being read again for every
			// column of every row.
			ignoreNullValue = IgnoreNullValue;
		}

		/// <summary>
		/// Clears everything set in PreExecute, including skipReadOnlyFields, so the next execution
		/// starts from a clean state.
		/// </summary>
		public override void PostExecute()
		{
			base.PostExecute();

			errorColumnBufferIndex = -1;
			culture = null;
			encoding = null;

			buildString.Length = 0;
			buildString = null;

			inputColumnFieldNames = null;

			skipReadOnlyFields = false;
		}

		/// <summary>
		/// Acquiring twice without a release is an error. The connection and its list service are
		/// stored only after Connect succeeds, and failures are handed to
		/// HandleAcquireConnectionError.
		/// </summary>
		public override void AcquireConnections(Object transaction)
		{
			if (connection != null)
			{
				bool cancel;
				this.ErrorSupport.FireError(
					-1071636470, out cancel);
				throw new PipelineComponentHResultException(
					-1071636470);
			}

			IDTSRuntimeConnection100 runtimeConnection;

			try
			{
				runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.SharePointConnection];
			}
			catch (Exception)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(
					-1071611878, out cancel, Consts.SharePointConnection);
				throw new PipelineComponentHResultException(
					-1071611878);
			}

			// Get the connection manager for this runtime connection
			Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManager100 connectionManager = runtimeConnection.ConnectionManager;
			if (connectionManager == null)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(
					-1071611877,
					out cancel, runtimeConnection.ConnectionManagerID);
				throw new PipelineComponentHResultException(
					-1071611877);
			}

			try
			{
				// Acquire the underlying CONNECTION object.
				WelreRio.SharePoint.IConnection c =
					(WelreRio.SharePoint.IConnection)connectionManager.AcquireConnection(null);
				c.Connect();

				lists = (WelreRio.SharePoint.Connection.ListsEx)c.GetService(WelreRio.SharePoint.ServiceTypes.List);
				connection = c;
			}
			catch (Exception ex)
			{
				componentHelper.HandleAcquireConnectionError(ex);
			}
		} // AcquireConnections

		/// <summary>
		/// Closes the connection acquired in AcquireConnections; this is a no-op when nothing was
		/// acquired.
		/// </summary>
		public override void ReleaseConnections()
		{
			lists = null;
			if (connection != null)
			{
				connection.Close();
				connection = null;
			}
		}

		/// <summary>
		/// Resets the component and defines its defaults: an empty list name, BatchSize 200, Action
		/// Create, and IgnoreNullValue false.
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			// The ComponentType is set in the
			// DtsPipelineComponent attribute

			// Reset the component.
			base.RemoveAllInputsOutputsAndCustomProperties();

			// ValidExternalMetaData default is true for source and
			// default is false for destination, but we want to
			// indicate to the Validate routine that we don't require
			// external metadata if we don't have a connection.
			ComponentMetaData.ValidateExternalMetadata = true;

			// Set the basic information
			componentHelper.SetDescriptionAndContactInfo(Res.SpDestination.Description);

			// add run time connection
			componentHelper.SetRuntimeConnection(
				Consts.SharePointConnection, Res.SpDestination.ConnectionDescription);

			componentHelper.SetComponentObjectReference();

			// Define the custom properties. These properties can be
			// modified in the SetComponentProperties routine.
			ExtensionMethods.New(ComponentMetaData.CustomPropertyCollection, Consts.List,
				Res.SpDestination.ListDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY,
				DTSPersistState.PS_DEFAULT).TypeConverter = Utils.GetTableEditor(); // table name selector

			ExtensionMethods.New(ComponentMetaData.CustomPropertyCollection, Consts.BatchSize,
				Res.SpDestination.BatchSizeDescription, 200,
				DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);

			ExtensionMethods.New(ComponentMetaData.CustomPropertyCollection, Consts.Action,
				Res.SpDestination.ActionDescription, ActionTypes.Create,
				DTSCustomPropertyExpressionType.CPET_NONE,
				DTSPersistState.PS_DEFAULT).TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;

			ExtensionMethods.New(ComponentMetaData.CustomPropertyCollection, Consts.IgnoreNullValue,
				Res.SpDestination.IgnoreNullValueDescription, false,
				DTSCustomPropertyExpressionType.CPET_NONE,
				DTSPersistState.PS_DEFAULT);

			// Create the single input for this component.
			IDTSInput100 input = ComponentMetaData.InputCollection.New();
			input.Name = Res.SpDestination.InputName;
			// Marks the input as having side effects, so the engine keeps this component even
			// though it has no regular outputs.
			input.HasSideEffects = true;

			input.ExternalMetadataColumnCollection.IsUsed = true; // External metadata is used.

			input.ErrorOrTruncationOperation = "Insert Operation";
			// Row errors fail the component by default, and CommitAndProcessBatch then gathers all
			// row errors of a batch into one exception.
			input.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
			ComponentMetaData.UsesDispositions = true;

			// Add an error output with error columns that correspond to the
			// input columns.
			base.AddErrorOutput(Res.SpDestination.ErrorOutput, input.ID, 1);
			componentHelper.AddErrorDescriptionToErrorOutput(
				ComponentMetaData.OutputCollection[0]);
		}

		/// <summary>
		/// Rebuilds external columns from the list's field schema, which requires a list name and
		/// an acquired connection.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			string listName = List;
			if (string.IsNullOrEmpty(listName))
			{
				throw new PipelineComponentHResultException(
					Res.SpDestination.ListNotSpecified, -1071628250);
			}

			if (connection == null)
			{
				throw new PipelineComponentHResultException(
					Res.Common.NoConnectionForMetadata, -1071628250);
			}

			XmlNode listAndView = lists.GetListAndView(listName, string.Empty);

			XmlNamespaceManager xnm = new XmlNamespaceManager(listAndView.OwnerDocument.NameTable);
			xnm.AddNamespace(WelreRio.SharePoint.Lists.Factory.Consts.Prefix,
				WelreRio.SharePoint.Lists.Factory.Consts.Namespace);

			var nodes = listAndView.SelectNodes(string.Format("{0}:List/{0}:Fields/{0}:Field", WelreRio.SharePoint.Lists.Factory.Consts.Prefix), xnm);
			// Counts display names case-insensitively over the same non-hidden fields iterated
			// below, so the lookup inside the loop always finds an entry.
			Hashtable fieldCounts = GetFieldCountHashes(nodes);

			ActionTypes action = Action;

			List<RefreshColumn> refreshColumns = new List<RefreshColumn>();

			if (nodes == null)
				return;

			foreach (XmlElement fieldRef in nodes)
			{
				// Hidden fields never become columns, not even ID.
				if (IsHiddenField(fieldRef))
					continue;

				string internalName = fieldRef.Attributes["Name"].Value;
				string displayName = fieldRef.Attributes["DisplayName"].Value;
				bool isReadOnly = IsReadOnlyField(fieldRef);

				switch (action)
				{
					case ActionTypes.Create:
						if (isReadOnly)
							continue;
						break;

					// Read-only non-ID fields are dropped for Update unless SupportsReadOnly is
					// true; in that case they are kept, and their ReadOnly flag later switches
					// PreExecute to the REST path.
					case ActionTypes.Update:
						if (!SupportsReadOnly() && internalName != Consts.IdField && isReadOnly)
							continue;
						break;

					// Delete needs only identifying fields, so every field other than ID and GUID
					// is skipped.
					case ActionTypes.Delete:
						if (internalName != Consts.IdField && internalName != "GUID")
							continue;
						break;

					default:
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, action));
				}

				DataType dataType;
				int length, precision, scale, codePage;
				WelreRio.SharePoint.Connection.GetDtsTypeFromField(fieldRef, out dataType, out length, out precision, out scale, out codePage);

				// Duplicate display names are disambiguated with the decoded internal name. For
				// example, two visible fields shown as "Status" with internal names Status and
				// Status0 become "Status (Status)" and "Status (Status0)", and an internal name
				// such as My_x0020_Field decodes to "My Field".
				int duplicateCount = (int)fieldCounts[displayName.ToLower()];

				// The ID property stores the internal name that PreExecute uses as the field key;
				// ReadOnly and AttributeType carry the schema flags forward.
				refreshColumns.Add(new RefreshColumn()
				{
					Name = duplicateCount > 1 ? displayName + " (" + XmlConvert.DecodeName(internalName) + ")" : displayName
					, Description = displayName
					, DataType = dataType
					, Length = length
					, Precision = precision
					, Scale = scale
					, CodePage = codePage
					, Properties = new PropertyDefinition[]
					{
						new PropertyDefinition() { Name = Consts.IdField, Value = internalName }
						, new PropertyDefinition() { Name = Consts.ReadOnly, Value = isReadOnly }
						, new PropertyDefinition() { Name = Consts.AttributeType, Value = fieldRef.Attributes["Type"].Value }
					}
				});
			}

			componentHelper.RefreshExternalColumns(refreshColumns, true);
		}

		/// <summary>
		/// Lists the titles of all lists for the designer's list picker. The result is cached per
		/// runtime connection manager ID, so the connection is only opened when that ID changes.
		/// </summary>
		string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionManager)
		{
			// Buffered table names, because connecting and querying
			// takes some time and these calls are just to often.
			string connectionManagerID = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
			if (connectionManagerID == cachedConnectionManagerID)
				return cachedTables.ToArray();

			List<string> list = new List<string>();

			WelreRio.SharePoint.IConnection c =
				(WelreRio.SharePoint.IConnection)connectionManager.AcquireConnection(null);
			c.Connect();

			WelreRio.SharePoint.Lists.Lists l =
				(WelreRio.SharePoint.Lists.Lists)c.GetService(WelreRio.SharePoint.ServiceTypes.List);

			try
			{
				// The cache is updated only after enumeration succeeds, and the temporary
				// connection is closed either way.
				foreach (XmlNode node in l.GetListCollection())
					list.Add(node.Attributes["Title"].Value);
				list.Sort();
				cachedTables = list;
				cachedConnectionManagerID = connectionManagerID;
			}
			finally
			{
				c.Close();
			}

			return list.ToArray();
		}

		// Methods used only by the component designer
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement,
			int inputID)
		{
			// Support only one input to this destination.
			bool cancel;
			ErrorSupport.FireError(
				-1071611890, out cancel);
			throw new PipelineComponentHResultException(
				-1071611890);
		}

		public override void DeleteInput(int inputID)
		{
			// No deleteable inputs.
			bool cancel;
			ErrorSupport.FireError(
				-1071611888,
				out cancel);
			throw new PipelineComponentHResultException(
				-1071611888);
		}

		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement,
			int outputID)
		{
			// No outputs supported.
			bool cancel;
			ErrorSupport.FireError(
				-1071611889, out cancel);
			throw new PipelineComponentHResultException(
				-1071611889);
		}

		public override void DeleteOutput(int outputID)
		{
			// No deletable outputs.
			bool cancel;
			ErrorSupport.FireError(
				-1071611887, out cancel);
			throw new PipelineComponentHResultException(
				-1071611887);
		}

		public override IDTSOutputColumn100 InsertOutputColumnAt(
			int outputID, int outputColumnIndex,
			string name, string description)
		{
			// No outputs supported.
			bool cancel;
			ErrorSupport.FireError(
				-1071611879, out cancel);
			throw new PipelineComponentHResultException(
				-1071611879);
		}

		public override void DeleteOutputColumn(int outputID, int outputColumnID)
		{
			// No outputs supported.
			bool cancel;
			ErrorSupport.FireError(
				-1071611880, out cancel);
			throw new PipelineComponentHResultException(
				-1071611880);
		}

		// Invoked by the UI. The UI will then invoke the Reinitialize metadata.
		public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID,
			DataType dataType, int length, int precision, int scale, int codePage)
		{
			ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID).SetDataTypeProperties(
				dataType, length, precision, scale, codePage);
		}
		#endregion

		/// <summary>
		/// Parses a batch string through Utils.LoadXmlDocSafe and returns its root element for
		/// UpdateListItems.
		/// </summary>
		private XmlElement LoadXML(string xmlStr)
		{
			return Utils.LoadXmlDocSafe(xmlStr).DocumentElement;
		}

		/// <summary>
		/// Sends the accumulated Method elements and consumes one result per row. It expects the
		/// buffer's current row to be the batch's last row, and it leaves the current row there on
		/// return.
		/// </summary>
		private void CommitAndProcessBatch(PipelineBuffer buffer)
		{
			// An empty builder means there is nothing to send, which happens after a batch
			// boundary that coincides with the end of the buffer.
			if (buildString.Length == 0)
				return;

			// Same condition PreExecute used for skipReadOnlyFields, checked again so that only
			// Update batches take the REST path.
			if (this.skipReadOnlyFields && Action == ActionTypes.Update && this.SupportsReadOnly())
			{
				UpdateWithHttpClientWithToken(buildString.ToString(), buffer);
				buildString.Length = 0;
			}
			else
			{
				XmlNode batch = LoadXML(string.Format(Consts.Batch_1P, buildString.ToString()));
				XmlNode updateResultsNode = lists.UpdateListItems(List, batch);
				buildString.Length = 0;

				IDTSInput100 input = ComponentMetaData.InputCollection[0];
				IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

				// Results are assumed to come back one per Method element, in the order the
				// elements were sent.
				int count = updateResultsNode.ChildNodes.Count;
				StringBuilder allErrorSb = new StringBuilder();
				try
				{
					// Rewinds from the batch's last row to its first. For example, with 200
					// results and the current row at 399, the current row becomes 200.
					buffer.CurrentRow -= (count - 1);
				}
				catch
				{
					// When the relative move throws, as after the final NextRow, the batch is
					// taken as the buffer's last count rows; for example, RowCount 250 and count
					// 50 gives row 200.
					buffer.CurrentRow = buffer.RowCount - count;
				}

				XmlNamespaceManager xnm = new XmlNamespaceManager(updateResultsNode.OwnerDocument.NameTable);
				xnm.AddNamespace(WelreRio.SharePoint.Lists.Factory.Consts.Prefix,
					WelreRio.SharePoint.Lists.Factory.Consts.Namespace);

				for (int idx = 0; idx < count; idx++)
				{
					XmlElement resultElement = (XmlElement)updateResultsNode.ChildNodes[idx];
					// Strips the two-character prefix from the hex ErrorCode text and parses the
					// rest, so "0x00000000" yields 0 and counts as a written row.
					uint errorCode = uint.Parse(resultElement.SelectSingleNode(WelreRio.SharePoint.Lists.Factory.Consts.Prefix + ":ErrorCode", xnm).InnerText.Substring(2), NumberStyles.AllowHexSpecifier);
					if (errorCode == 0)
					{
						IncrementRowsWritten(1);
					}
					else
					{
						XmlNode errorTextNode = resultElement.SelectSingleNode(WelreRio.SharePoint.Lists.Factory.Consts.Prefix + ":ErrorText", xnm);
						string errorText = errorTextNode == null ? string.Empty : errorTextNode.InnerText;
						if (string.IsNullOrEmpty(errorText))
							errorText = WelreRio.SharePoint.Connection.GetErrorString(errorCode);

						// RD_IgnoreFailure falls through both cases, so such a row is neither
						// redirected nor counted as written.
						switch (input.ErrorRowDisposition)
						{
							case DTSRowDisposition.RD_RedirectRow:
								componentHelper.SetErrorColumn(buffer, errorColumnBufferIndex, errorText);
								buffer.DirectErrorRow(output.ID, (int)errorCode, -1);
								break;

							case DTSRowDisposition.RD_FailComponent:
								allErrorSb.Append(Environment.NewLine)
									.Append(string.Format("Error on row {0}:", buffer.CurrentRow + 1))
									.Append(errorText);
								break;
						}
					}
					// Advances in step with the result elements, so that result idx always lines
					// up with the idx-th row of the batch.
					buffer.NextRow();
				}
				try
				{
					// Steps back onto the batch's last row so that the NextRow call in
					// ProcessInput's loop moves to the first row after the batch.
					buffer.CurrentRow--;
				}
				catch
				{ }

				// Failures are reported together after all results are walked, so redirected rows
				// and rows-written counts for the batch are still recorded before the throw.
				if ((input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
					&& allErrorSb.Length > 0)
					throw new Exception(allErrorSb.ToString());
			}
		}

		/// <summary>
		/// Asks the contextinfo endpoint for XML rather than the client's default JSON, then reads
		/// FormDigestValue from the OData dataservices namespace; a non-200 response or a missing
		/// element throws.
		/// </summary>
		private string PostForAntiForgeryToken(RestClient client, string urlFormToken)
		{
			RestRequest request = new RestRequest(urlFormToken, Method.POST);
			request.AddHeader("Accept", "application/xml");

			// Acquire the anti-forgery token
			IRestResponse response = client.Execute(request);

			// check that the response was ok
			if (response.StatusCode != HttpStatusCode.OK)
				throw new Exception("Failed while getting token for form. Response: " + response.Content);

			// Retrieve requestDigest
			XDocument xml = XDocument.Parse(response.Content);
			XNamespace ns1 = "http://schemas.microsoft.com/ado/2007/08/dataservices";
			string token = xml.Root.Element(ns1 + "FormDigestValue")?.Value;
			if (token == null)
				throw new Exception("Failed while getting token for form.");

			return token;
		}

		/// <summary>
		/// REST update path: it authenticates with the stored FedAuth and rtFA cookies, obtains a
		/// form digest, and PATCHes every item of the batch in one $batch request.
		/// </summary>
		private void UpdateWithHttpClientWithToken(string buildString, PipelineBuffer buffer)
		{
			string server = connection.ServerHost;

			Uri theUri = new Uri(server);
			// The cookies and the client base URL use only the scheme and host, while the request
			// URLs are built from the full ServerHost path.
			string serverUrl = $"{theUri.Scheme}://{theUri.Host}";

			// this is the saved token (separated by new line)
			string[] savedToken = this.connection.Token.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
			// Expects the token to hold at least two non-empty lines, with FedAuth first and rtFA
			// second, each possibly carrying its "name=" prefix.
			string FedAuth = savedToken[0].Replace("FedAuth=", string.Empty);
			string rtFA = savedToken[1].Replace("rtFA=", string.Empty);

			RestClient client = new RestClient(serverUrl);
			client.AddDefaultHeader("Accept", "application/json;odata=verbose");
			client.CookieContainer = new CookieContainer();
			client.CookieContainer.Add(new Uri(serverUrl), new Cookie("FedAuth", FedAuth));
			client.CookieContainer.Add(new Uri(serverUrl), new Cookie("rtFA", rtFA));

			// The digest is sent as X-RequestDigest, which SharePoint requires for this POST.
			string requestDigest = PostForAntiForgeryToken(client: client, urlFormToken: connection.ServerHost + "/_api/contextinfo");

			// populate the list of items to update
			var updates = GetItemsToUpdateFromXmlStr(buildString);

			string batchGuid;
			var payloadContent = GenerateBatchPayload(updates, out batchGuid);

			RestRequest request = new RestRequest(server + "/_api/$batch", Method.POST);
			request.AddHeader("X-RequestDigest", requestDigest);
			request.AddParameter("multipart/mixed; boundary=" + batchGuid, payloadContent, ParameterType.RequestBody);

			var response = client.Execute(request);
			// updates.Count is the number of rows in the batch, which ProcessBatchResults uses to
			// rewind the buffer.
			ProcessBatchResults(response, buffer, updates.Count);
		}

		/// <summary>
		/// Builds a multipart/mixed OData batch body holding one changeset, which contains one
		/// PATCH request per item; the returned batchId is also the outer boundary.
		/// </summary>
		private string GenerateBatchPayload(List<ItemToUpdate> updates, out string batchId)
		{
			batchId = "batch_" + Guid.NewGuid();
			string changesetId = "changeset_" + Guid.NewGuid();

			StringBuilder batchBody = new StringBuilder();
			batchBody.AppendLine("--" + batchId);
			batchBody.AppendLine("Content-Type: multipart/mixed; boundary=" + changesetId);
			batchBody.AppendLine();
			foreach (var update in updates)
			{
				batchBody.AppendLine("--" + changesetId);
				batchBody.AppendLine("Content-Type: application/http");
				batchBody.AppendLine("Content-Transfer-Encoding: binary");
				batchBody.AppendLine();
				// The list is addressed by title through getbytitle and the item by ItemId, which
				// GetItemsToUpdateFromXmlStr took from the ID field when that field parsed as an
				// integer.
				batchBody.AppendLine($@"PATCH {this.connection.ServerHost}/_api/web/lists/getbytitle('{this.List}')/items({update.ItemId}) HTTP/1.1");
				batchBody.AppendLine("Content-Type: application/json;odata=verbose");
				// The wildcard IF-MATCH makes each PATCH apply whatever item version is current on
				// the server.
				batchBody.AppendLine("IF-MATCH: *");
				batchBody.AppendLine();

				var fields = new List<Dictionary<string, string>>();
				foreach (KeyValuePair<string, string> kvp in update.FieldUpdates)
				{
					// the ID field identifies the item and is not updated
					if (kvp.Key == "ID")
						continue;

					fields.Add(new Dictionary<string, string>() { { "FieldName", kvp.Key }, { "FieldValue", kvp.Value } });
				}

				// The field name/value pairs, without ID, are wrapped by Dict and written with the
				// MongoDB BSON JSON writer in indented relaxed extended mode.
				string updateString = new Dict<List<Dictionary<string, string>>>(fields)
					.ToJson(writerSettings: new JsonWriterSettings { NewLineChars = Environment.NewLine, Indent = true, IndentChars = "  ", OutputMode = JsonOutputMode.RelaxedExtendedJson });

				batchBody.AppendLine(updateString);
				batchBody.AppendLine();
			}

			// Closing boundaries end the changeset and then the batch, in that order, as multipart
			// nesting requires.
			batchBody.AppendLine("--" + changesetId + "--");
			batchBody.AppendLine("--" + batchId + "--");

			return batchBody.ToString();
		}

		/// <summary>
		/// Maps the $batch response back to the batch's rows. It uses the same
		/// rewind-walk-step-back pattern as CommitAndProcessBatch, so the current row ends on the
		/// batch's last row.
		/// </summary>
		private void ProcessBatchResults(IRestResponse response, PipelineBuffer buffer, int count)
		{
			// the results that had errors
			string data = response.Content;

			IDTSInput100 input = ComponentMetaData.InputCollection[0];
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

			try
			{
				buffer.CurrentRow -= (count - 1);
			}
			catch
			{
				buffer.CurrentRow = buffer.RowCount - count;
			}

			// A failed HTTP response is not split by item. Every row of the batch is redirected and
			// given the whole response body as its error.
			if (response.StatusCode != HttpStatusCode.OK)
			{
				if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
					throw new Exception(data);

				// Each row gets the full response body in its error column, and no SharePoint
				// error code is available, so -1 is passed.
				for (int idx = 0; idx < count; idx++)
				{
					componentHelper.SetErrorColumn(buffer, errorColumnBufferIndex, data);
					buffer.DirectErrorRow(output.ID, -1, -1);
					buffer.NextRow();
				}
				try
				{
					buffer.CurrentRow--;
				}
				catch
				{ }
				return;
			}

			// Extract each section (block) of interest with a regular expression...
			var blockPattern = @"{\s*""Buffer[\s\S]*?(?=}]}})}]}}";
			// Each match is taken as one item's result, in order, and is paired with the next
			// buffer row.
			var blocks = Regex.Matches(data, blockPattern, RegexOptions.Singleline);
			List<string> batchErrors = new List<string>();

			foreach (Match m in blocks)
			{
				batchErrors.Add(m.Value);
			}

			StringBuilder allErrorSb = new StringBuilder();

			foreach (string i in batchErrors)
			{
				StringBuilder errorString = new StringBuilder();
				XDocument j = XDocument.Parse(i);

				XNamespace ns = "http://schemas.microsoft.com/ado/2007/08/dataservices";
				// Only elements whose hasException is true contribute, each as a
				// "FieldName:errorMessage" line; a block with none counts as a successful write.
				var q = j.Descendants(ns + "element").Where(w => (bool)w.Element(ns + "hasException")).Select(w =>
				{
					var fieldname = (string)w.Element(ns + "FieldName");
					var errorMessage = (string)w.Element(ns + "errorMessage");
					return fieldname + ":" + errorMessage;
				}).Where(r => !string.IsNullOrEmpty(r));

				foreach (var err in q)
				{
					errorString.Append(err + Environment.NewLine);
				}

				if (errorString.ToString() == string.Empty)
				{
					IncrementRowsWritten(1);
				}
				else
				{
					switch (input.ErrorRowDisposition)
					{
						case DTSRowDisposition.RD_RedirectRow:
							componentHelper.SetErrorColumn(buffer, errorColumnBufferIndex, errorString.ToString());
							buffer.DirectErrorRow(output.ID, -1, -1);
							break;

						case DTSRowDisposition.RD_FailComponent:
							allErrorSb.Append(Environment.NewLine)
								.Append(string.Format("Error on row {0}:", buffer.CurrentRow + 1))
								.Append(errorString.ToString());
							break;
					}
				}
				// Advances one row per result block, so a row without a matching block is neither
				// counted nor redirected.
				buffer.NextRow();
			}
			try
			{
				buffer.CurrentRow--;
			}
			catch
			{ }

			if ((input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
					&& allErrorSb.Length > 0)
				throw new Exception(allErrorSb.ToString());
		}

		private string GetRequestDigest(string data)
		{
			string digestPattern = "<d:FormDigestValue>(?<value>.*?)</d:FormDigestValue>";
			int start = data.IndexOf(digestPattern);
			start += digestPattern.Length;
			int end = data.IndexOf("</d:FormDigestValue>", start);
			return data.Substring(start, end - start);
		}

		/// <summary>
		/// Reparses the Method fragments built in ProcessInput into one ItemToUpdate per Method.
		/// When a field name repeats within a Method, the last value wins.
		/// </summary>
		private List<ItemToUpdate> GetItemsToUpdateFromXmlStr(string xml)
		{
			List<ItemToUpdate> updates = new List<ItemToUpdate>();

			XmlDocument doc = new XmlDocument();
			// The fragments have no single root, so they are wrapped in a Batch element before
			// parsing.
			doc.LoadXml(@"<Batch>" + xml + @"</Batch>");

			foreach (XmlNode n in doc.SelectNodes("//Method"))
			{
				int id = int.Parse(n.Attributes["ID"].Value);
				Dictionary<string, string> fieldUpdates = new Dictionary<string, string>();

				foreach (XmlNode o in n.SelectNodes("Field"))
				{
					string fieldName = o.Attributes["Name"].Value;
					string fieldValue = o.InnerText;

					fieldUpdates[fieldName] = fieldValue;
				}

				string itemIdValue;
				int itemId;
				// The ID field takes precedence over the Method ID attribute; for example, Method
				// ID="3" with an ID field of "42" yields ItemId 42, while a non-integer ID keeps
				// 3.
				if (fieldUpdates.TryGetValue(Consts.IdField, out itemIdValue) && int.TryParse(itemIdValue, out itemId))
					id = itemId;

				updates.Add(new ItemToUpdate() { ItemId = id, FieldUpdates = fieldUpdates });
			}

			return updates;
		}

		/// <summary>
		/// True only when the connection reports deployment type 1. This gates keeping read-only
		/// columns and the REST update path, and it requires connection to be set.
		/// </summary>
		private bool SupportsReadOnly()
		{
			return connection.DeploymentType == 1;
		}

		/// <summary>
		/// One item's REST update: the target item ID and the field values to write, keyed by
		/// internal name.
		/// </summary>
		public class ItemToUpdate
		{
			public int ItemId { get; set; }
			public Dictionary<string, string> FieldUpdates { get; set; }
		}

		#region metadata

		[Browsable(false)]
		public static string ComponentDescription
		{
			get { return Res.SpDestination.Description; }
		}

		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get { return Res.SpDestination.DisplayName; }
		}

		#endregion

		#region properties

		/// <summary>
		/// Property accessors read the live custom property values each time they are called;
		/// run-time code copies IgnoreNullValue once in PreExecute.
		/// </summary>
		internal string List { get { return componentHelper.GetPropertyAsString(Consts.List); } }
		/// <summary>
		/// The direct cast throws if BatchSize is missing or not stored as an int.
		/// </summary>
		internal int BatchSize { get { return (int)componentHelper.GetProperty(Consts.BatchSize).Value; } }
		internal ActionTypes Action { get { return (ActionTypes)componentHelper.GetProperty(Consts.Action).Value; } }
		/// <summary>
		/// Falls back to true when the property is absent.
		/// </summary>
		internal bool IgnoreNullValue { get { return componentHelper.GetPropertyValue<bool>(Consts.IgnoreNullValue, true); } }

		#endregion

		/// <summary>
		/// Concatenates one escaped Field element per mapped column. The field order follows the
		/// Hashtable's enumeration, not the input column order.
		/// </summary>
		private string GetFieldContent(PipelineBufferWS pipelineBufferWS, bool isUpdate)
		{
			string fieldContent = string.Empty;
			foreach (DictionaryEntry de in inputColumnFieldNames)
			{
				string fieldName = (string)de.Key;
				int bufferIndex = (int)de.Value;

				// Do not include IdField if this is an Update operation.
				if (isUpdate && fieldName == Consts.IdField)
					continue;

				// With IgnoreNullValue off, a null becomes an empty Field element and sends an
				// empty value instead of leaving the field untouched.
				if (this.ignoreNullValue && pipelineBufferWS.IsNull(bufferIndex))
					continue;

				string ss = GetFieldValueAsString(pipelineBufferWS, bufferIndex);
				fieldContent += string.Format(Consts.Field_2P, fieldName, System.Security.SecurityElement.Escape(ss));
			}
			return fieldContent;
		}

		/// <summary>
		/// Converts one buffer cell to the text used in CAML. A null cell gives an empty string;
		/// other types not listed use the wrapper's GetString.
		/// </summary>
		private string GetFieldValueAsString(PipelineBufferWS pipelineBufferWS, int bufferIndex)
		{
			string fieldValue = string.Empty;
			if (!pipelineBufferWS.IsNull(bufferIndex))
			{
				switch (pipelineBufferWS.GetColumnType(bufferIndex))
				{
					case DataType.DT_BOOL:
						// Booleans are sent as "1" or "0" rather than as the words true and false.
						fieldValue = pipelineBufferWS.Wrapped.GetBoolean(bufferIndex) ? "1" : "0";
						break;
					case DataType.DT_DBTIMESTAMP:
						// Timestamps are written in XmlConvert's UTC form, an ISO 8601 string
						// ending in Z.
						fieldValue = XmlConvert.ToString(pipelineBufferWS.Wrapped.GetDateTime(bufferIndex), XmlDateTimeSerializationMode.Utc);
						break;
					default:
						fieldValue = pipelineBufferWS.GetString(bufferIndex);
						break;
				}
			}
			return fieldValue;
		}

		/// <summary>
		/// Convert.ToBoolean accepts any casing of true or false; any other attribute text throws a
		/// FormatException.
		/// </summary>
		private bool IsReadOnlyField(XmlElement field)
		{
			return field.HasAttribute("ReadOnly") && Convert.ToBoolean(field.Attributes["ReadOnly"].Value);
		}

		private bool IsHiddenField(XmlElement field)
		{
			return field.HasAttribute("Hidden") && Convert.ToBoolean(field.Attributes["Hidden"].Value);
		}

		/// <summary>
		/// Returns how many times each lowercased display name occurs. Hidden fields are skipped,
		/// except ID, which is always counted.
		/// </summary>
		private Hashtable GetFieldCountHashes(IEnumerable nodes)
		{
			Hashtable fieldCounts = new Hashtable();
			foreach (XmlElement fieldRef in nodes)
			{
				string internalName = fieldRef.Attributes["Name"].Value;
				string displayName = fieldRef.Attributes["DisplayName"].Value.ToLower();
				if (internalName != Consts.IdField && IsHiddenField(fieldRef))
					continue;
				if (!fieldCounts.Contains(displayName))
					fieldCounts[displayName] = 0;
				fieldCounts[displayName] = (int)fieldCounts[displayName] + 1;
			}
			return fieldCounts;
		}
	}
}
