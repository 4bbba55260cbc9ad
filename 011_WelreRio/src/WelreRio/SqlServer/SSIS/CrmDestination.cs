/*
 * An SSIS data flow destination that writes each input row to a chosen CRM entity as a create,
 * update, delete or upsert, using the connection manager named by Consts.CrmConnection. At design
 * time, ProvideComponentProperties builds the metadata, Initialize adds later properties missing
 * from stored metadata, and ReinitializeMetaData turns the entity's attributes into external
 * columns. At run time, AcquireConnections opens the connection and PreExecute caches the entity,
 * column indices and update options. ProcessInput then gathers rows into batches that _SetupData
 * sends and _HandleResult maps back onto the buffer rows. Under the redirect disposition, rows
 * leave through the single error output, which carries the new record Id and an error description.
 */
using System;
using System.Text;
using System.Collections;
using System.Runtime.InteropServices;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

using WelreRio.SqlServer.SSIS.Attributes;
using Dynamics = WelreRio.Dynamics.Crm;
using DesignerAttributes = System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// SSIS Destination Crm data flow component
	/// </summary>
	[DtsPipelineComponent(
		ComponentType = ComponentType.DestinationAdapter,
		UITypeName = "WelreRio.SqlServer.SSIS.CrmDestinationUI, WelreRio.SSISPlus.UI.2008, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
		IconResource = "Dynamics.CrmDestination.Icon.ico",
		LocalizationType = typeof(CrmDestination))]

	[DesignerAttributes.EditorBrowsable(
		state: DesignerAttributes.EditorBrowsableState.Never)]

	[DataFlowDynamic()]

	[ComVisible(false)]
	public class CrmDestination : PipelineComponent
	{
		/// <summary>
		/// Read through the Action property. The same value decides which attributes
		/// ReinitializeMetaData exposes, which entity list GetTables requests and which entity call
		/// _SetupData makes; Create and Upsert share the create filters.
		/// </summary>
		public enum ActionTypes
		{
			Create,
			Update,
			Delete,
			Upsert,
		}

		/// <summary>
		/// Names under which custom properties, the runtime connection and the error output columns
		/// are stored in package metadata and looked up again. Changing a value means anything
		/// stored under the old name is no longer found.
		/// </summary>
		internal static class Consts
		{
			public const string ComponentObject = "ComponentObject";
			public const string CrmConnection = "DYNAMICS-CRM";
			public const string DtsComponentDesigner = "DtsComponentDesigner";
			public const string Entity = "DestinationEntity";
			public const string ErrorDescription = "ErrorDescription";
			public const string Action = "Action";
			public const string IgnoreMissingId	= "IgnoreMissingIdentifier";
			public const string ErrorId = "Id";
			public const string DetectDuplicate = "DetectDuplicate";
			public const string BatchSize = "BatchSize";
			public const string MultiMatch = "MultipleMatch";
			public const string IgnoreUnchanged = "IgnoreUnchanged";
			public const string UpsertMatch = "UpsertMatch";
			public const string UpsertKeys = "UpsertAlternateKeys";
			public const string IgnoreNullValue = "IgnoreNullValue";
		}
		
		/// <summary>
		/// Bound to this component in the constructor; used for property lookup, column index
		/// resolution and writing the error column.
		/// </summary>
		private ComponentHelper m_helper;
		/// <summary>
		/// Opened by AcquireConnections and closed by ReleaseConnections. PreExecute and GetKeys
		/// dereference it without a check, so they need AcquireConnections to have run first.
		/// </summary>
		private Dynamics.IConnection m_connection;
		/// <summary>
		/// Entity names cached by GetTables; they are reused only while m_prevTablesID matches the
		/// current connection manager ID and action.
		/// </summary>
		private ArrayList m_tables;
		private string m_prevTablesID = string.Empty;
		/// <summary>
		/// Resolved in PreExecute; _NewRecord and _SetupData use it for every row and batch.
		/// </summary>
		private Dynamics.IEntity m_entity;

		/// <summary>
		/// Maps attribute names to buffer column indices. PreExecute builds it, _NewRecord walks it
		/// for each row and PostExecute clears it.
		/// </summary>
		private Hashtable m_inputIdx;
		/// <summary>
		/// Buffer indices of the error output's ErrorDescription and Id columns, or -1 outside
		/// execution. _HandleResult writes the Id only when its index is not -1.
		/// </summary>
		private int m_idxErrorDesc = -1;
		private int m_idxId = -1;
		private bool m_ignoreNullValue;
		/// <summary>
		/// Snapshot of the custom properties taken in PreExecute, so every batch reuses the same
		/// settings instead of rereading them.
		/// </summary>
		private Dynamics.UpdateOptions m_options;

		///<summary>
		///Constructor
		///</summary>
		public CrmDestination() { m_helper = new ComponentHelper(this); }

		/// <summary>
		/// Destination initialization
		/// </summary>
		public override void Initialize()
		{
			// always start by chaining
			base.Initialize();

			// Runs each time the component is loaded. It points the design-time properties at this
			// instance and the designer, then reattaches type converters and editors.
			// IgnoreMissingId and DetectDuplicate are never added here; their getters fall back to
			// false when absent.
			try
			{
				// check for valid license
				m_helper.CheckLicense();

				// The first three properties are expected to exist already; only the ones after
				// them are created when missing.
				IDTSCustomProperty100 prop = null;

				// setup the design time connection
				prop = m_helper.GetProperty(Consts.ComponentObject);
				prop.Value = this;
				//
				// setup the DataFlowUI connection
				prop = m_helper.GetProperty(Consts.DtsComponentDesigner);
				prop.Value = _GetComponentDesigner();
				//
				// Setup target table property
				prop = m_helper.GetProperty(Consts.Entity);
				prop.TypeConverter = Utils.GetTableEditor();
				//
				// Setup action property
				prop = m_helper.GetProperty(Consts.Action);
				// A property absent from stored metadata is created with the same default
				// ProvideComponentProperties uses. An existing one keeps its stored value and only
				// has its type converter or editor set again.
				if (null == prop)
				{
					prop = ComponentMetaData.CustomPropertyCollection.New();
					prop.Name = Consts.Action;
					prop.Value = ActionTypes.Create;
					prop.Description = Res.CrmDestination.ActionDescription;
				}
				//
				prop.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
				//
				// setup batch size property
				prop = m_helper.GetProperty(Consts.BatchSize);
				if (null == prop)
				{
					prop = ComponentMetaData.CustomPropertyCollection.New();
					prop.Name = Consts.BatchSize;
					prop.Value = 1;
					prop.Description = Res.CrmDestination.BatchSizeDescription;
				}
				//
				// setup multiple match property
				prop = m_helper.GetProperty(Consts.MultiMatch);
				if (null == prop)
				{
					prop = ComponentMetaData.CustomPropertyCollection.New();
					prop.Name = Consts.MultiMatch;
					prop.Value = Dynamics.UpsertMulti.UpdateFirst;
					prop.Description = Res.CrmDestination.MultiMatchDescription;
				}
				prop.TypeConverter = typeof(Dynamics.UpsertMulti).AssemblyQualifiedName;
				//
				// setup ignore unchanged field
				prop = m_helper.GetProperty(Consts.IgnoreUnchanged);
				if (null == prop)
				{
					prop = ComponentMetaData.CustomPropertyCollection.New();
					prop.Name = Consts.IgnoreUnchanged;
					prop.Value = false;
					prop.Description = Res.CrmDestination.IgnoreUnchangedDescription;
				}
				//
				// setup upsert match property
				prop = m_helper.GetProperty(Consts.UpsertMatch);
				if (null == prop)
				{
					prop = ComponentMetaData.CustomPropertyCollection.New();
					prop.Name = Consts.UpsertMatch;
					prop.Value = Dynamics.UpsertMatch.DuplicateDetectionRules;
					prop.Description = Res.CrmDestination.UpsertMatchDescription;
				}
				prop.TypeConverter = typeof(Dynamics.UpsertMatch).AssemblyQualifiedName;
				//
				// setup upsert keys property
				prop = m_helper.GetProperty(Consts.UpsertKeys);
				if (null == prop)
				{
					prop = ComponentMetaData.CustomPropertyCollection.New();
					prop.Name = Consts.UpsertKeys;
					prop.Value = string.Empty;
					prop.Description = Res.CrmDestination.UpsertKeysDescription;
				}
				prop.UITypeEditor = _GetListEditor();
				//
				// setup ignore null value
				prop = m_helper.GetProperty(Consts.IgnoreNullValue);
				if (null == prop)
				{
					prop = ComponentMetaData.CustomPropertyCollection.New();
					prop.Name = Consts.IgnoreNullValue;
					prop.Value = false;
					prop.Description = Res.CrmDestination.IgnoreNullValueDescription;
				}
			}
			catch (System.ApplicationException appErr)
			{
				// An ApplicationException is reported with its message and turned into a pipeline
				// HRESULT exception, so Initialize fails. Any other exception reaches the empty
				// catch below and leaves the setup as far as it got.
				bool cancel;
				ErrorSupport.FireErrorWithArgs((int)Errors.FireExceptions, out cancel, appErr.Message);
				throw new PipelineComponentHResultException((int)Errors.RaiseException);
			}
			// this component doesn't respond to license exceptions
			catch (Exception) { }
		}
		
		/// <summary>
		/// Component ProcessInput method.
		/// </summary>
		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			try
			{
				// The wrapper carries the component's locale and is what _NewRecord reads values
				// through; row positioning uses the raw buffer.
				PipelineBufferWS wsBuffer = new PipelineBufferWS(
					buffer, 
					System.Globalization.CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID));

				// Records pending for the current batch; _SetupData empties it after each send.
				ArrayList list = new ArrayList();

				int batchWriteSize = this.BatchSize;
				uint count = 0;
				while (buffer.NextRow())
				{
					// insert new record
					list.Add(_NewRecord(wsBuffer));
					// Sends once BatchSize records are pending. A BatchSize of 0 or less passes
					// this check after every row, so each row goes alone. Example: BatchSize 3 on
					// 7 rows sends 3, then 3, then the last 1 after the loop.
					if (list.Count >= batchWriteSize)
					{
						// Here the buffer's current row is the last row of the batch;
						// _HandleResult relies on that to walk back over it.
						count += _SetupData(buffer, list);
					}
				}
				// Flushes the remaining partial batch, which lies at the end of the buffer; an
				// empty list returns 0 without any entity call.
				count += _SetupData(buffer, list);

				// Adds the number of records that succeeded, not the number of rows read.
				ComponentMetaData.IncrementPipelinePerfCounter(103u, count);
			}
			catch (Exception ex)
			{
				// Any failure is reported with its full text and the component identification
				// before the HRESULT exception stops the data flow. This includes the combined row
				// errors that _HandleResult throws under the fail disposition.
				bool cancel;
				ErrorSupport.FireErrorWithArgs(
					(int)Errors.FireExceptions, out cancel, ex.ToString());
				ErrorSupport.FireErrorWithArgs(
					(int)Errors.FireIdentification, out cancel, ComponentMetaData.IdentificationString);
				throw new PipelineComponentHResultException((int)Errors.FireIdentification);
			}
		}

		/// <summary>
		/// Destination validation
		/// </summary>
		public override DTSValidationStatus Validate()
		{
			// validate the base classes first
			DTSValidationStatus status = base.Validate();

			// if the base class determines that the package is invalid
			// stop and return so that we don't cause additional errors.
			if (status == DTSValidationStatus.VS_ISCORRUPT)
			{
				return status;
			}

			// we will only have one input
			bool cancel;

			// The component must have exactly one input and one output, the error output built in
			// ProvideComponentProperties; any other shape is reported as corrupt.
			if (1 != ComponentMetaData.InputCollection.Count)
			{
				ErrorSupport.FireErrorWithArgs((int)Errors.BadMappingCount, out cancel, 1);
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			// we will only have one output
			if (1 != ComponentMetaData.OutputCollection.Count)
			{
				ErrorSupport.FireErrorWithArgs((int)Errors.BadOutputMappingCount, out cancel, 1);
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			// check for synchronous outputs
			int errOutput = -1;
			int errColumn = -1;
			if (!GetErrorOutputInfo(ref errOutput, ref errColumn))
			{
				ErrorSupport.FireErrorWithArgs(
					(int)Errors.ErrorOutputNotSynchronous, out cancel, 
					ComponentMetaData.InputCollection[0].ID);
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			// verify target entity set
			if (string.IsNullOrEmpty(this.Entity))
			{
				ErrorSupport.FireError(
					(int)Errors.EntityNotSelected, out cancel);

				// this error shouldn't be redirected, it would cause exceptions if it is
				return DTSValidationStatus.VS_ISBROKEN;
			}

			// verify alternate keys specified
			if (this.Action == ActionTypes.Upsert && 
				this.UpsertMatch == Dynamics.UpsertMatch.AlternateKeys &&
				string.IsNullOrEmpty(this.UpsertKeys))
			{
				// Only upsert with alternate key matching needs UpsertKeys; duplicate detection
				// matching passes with the list empty.
				ErrorSupport.FireErrorWithArgs(
					(int)Errors.GenericError, out cancel,
					Res.CrmDestination.NoAlternateKeys);

				// this error shouldn't be redirected, it would cause exceptions if it is
				return DTSValidationStatus.VS_ISBROKEN;
			}

			// no metadata -> prompt external metadata update
			if (null != m_connection && 
				ComponentMetaData.ValidateExternalMetadata && 
				0 == ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.Count)
			{
				// New metadata is requested only when a connection is open and no external columns
				// exist yet, which leads the designer to ReinitializeMetaData. Without a
				// connection, this check is skipped.
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			// verify at least one column used
			IDTSInput100 input = ComponentMetaData.InputCollection[0];
			// An input with no mapped columns is reported as broken, naming the input.
			if (0 == input.InputColumnCollection.Count)
			{
				ErrorSupport.FireErrorWithArgs((int)Errors.GenericError, out cancel,
					string.Format(Res.Common.ColumnsNotMapped_1P, input.Name));
				return DTSValidationStatus.VS_ISBROKEN;
			}

			// When every check passes, the status from the base validation is returned unchanged.
			return status;
		}

		/// <summary>
		/// Destination pre execute.
		/// </summary>
		public override void PreExecute()
		{
			base.PreExecute();

			IDTSInput100 inputDef = ComponentMetaData.InputCollection[0];
			IDTSOutput100 outputDef = ComponentMetaData.OutputCollection[0];
			// The indices are resolved in the input's buffer; _HandleResult writes into them
			// before directing a row to the error output.
			m_idxErrorDesc = m_helper.GetColumnBufferIndex(inputDef.Buffer, outputDef, Consts.ErrorDescription);
			m_idxId = m_helper.GetColumnBufferIndex(inputDef.Buffer, outputDef, Consts.ErrorId);

			// Needs the connection from AcquireConnections; m_connection is used without a null
			// check.
			m_entity = m_connection.GetEntity(Entity);
			m_inputIdx = m_helper.GetInputColumnsIndex(inputDef);
			// Cached here because _NewRecord checks it for every column of every row.
			m_ignoreNullValue = this.IgnoreNullValue;

			m_options = new Dynamics.UpdateOptions();
			m_options.IgnoreUnchanged = this.IgnoreUnchanged;
			m_options.IgnoreMissingId = this.IgnoreMissingId;
			m_options.DetectDuplicate = this.DetectDuplicate;
			m_options.MultipleMatch = this.MultipleMatch;
			m_options.UpsertMatch = this.UpsertMatch;
			// Keys are split on a comma followed by a newline. "name,\ncode" gives two keys,
			// "name,code" stays one key, and an empty value gives no keys.
			m_options.UpsertAlternateKeys = UpsertKeys.Split(new string[] { ",\n" }, StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>
		/// Destination post execute.
		/// </summary>
		public override void PostExecute()
		{
			base.PostExecute();

			// Clears the per-execution map and indices; m_entity and m_options stay until the next
			// PreExecute replaces them.
			m_inputIdx = null;
			m_idxErrorDesc = -1;
			m_idxId = -1;
		}

		/// <summary>
		/// Component AcquireConnection method.
		/// </summary>
		public override void AcquireConnections(object transaction)
		{
			// Cleared first so a failed acquisition leaves no earlier connection behind.
			m_connection = null;

			// Get the connection
			IDTSRuntimeConnection100 connection;
			try
			{
				// The collection indexer throws when no runtime connection has this name; that
				// becomes a ConnectionNotFound error.
				connection = ComponentMetaData.RuntimeConnectionCollection[Consts.CrmConnection];
			}
			catch(Exception)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(
					(int) Errors.ConnectionNotFound, out cancel, Consts.CrmConnection);
				throw new PipelineComponentHResultException((int)Errors.ConnectionNotFound);
			}

			// get the managed connection manager
			IDTSConnectionManager100 connectionManager = connection.ConnectionManager;

			// A runtime connection with no connection manager assigned is reported with the
			// manager ID it refers to.
			if(null == connectionManager)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(
					(int) Errors.ConnectionManagerNotFound, out cancel, 
					connection.ConnectionManagerID);
				throw new PipelineComponentHResultException((int)Errors.ConnectionManagerNotFound);
			}

			try
			{
				// The manager must return an IConnection. A wrong type fails the cast and, like a
				// Connect failure, is reported with its message as an acquisition error.
				m_connection = (Dynamics.IConnection)connectionManager.AcquireConnection(null);
				m_connection.Connect();
			}
			catch (Exception cacheErr)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs((int)Errors.FireExceptions, out cancel, cacheErr.Message);
				throw new PipelineComponentHResultException((int)Errors.AcquireConnectionError);
			}
		}

		/// <summary>
		/// Component ReleaseConnection method.
		/// </summary>
		public override void ReleaseConnections()
		{
			// Does nothing when no connection was acquired; otherwise closes it and clears the
			// field.
			if (null != m_connection)
			{
				m_connection.Close();
				m_connection = null;
			}
		}

		/// <summary>
		/// Destination ProvideComponentProperties method.
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			// just in case the collections are not empty
			base.RemoveAllInputsOutputsAndCustomProperties();
			// External metadata validation lets Validate ask for new metadata when the external
			// column list is empty. Dispositions enable the error row disposition that
			// _HandleResult reads.
			ComponentMetaData.ValidateExternalMetadata = true;
			ComponentMetaData.UsesDispositions = true;
			ComponentMetaData.Description = Res.CrmDestination.Description;
			ComponentMetaData.ContactInfo = ComponentMetaData.Description + "; WELRERIO LLC; SSIS+; © 2006-2018 WELRERIO LLC; All Rights Reserved; http://www.welrerio.com/;" + 0;

			//
			// Add connection
			IDTSRuntimeConnection100 connection = ComponentMetaData.RuntimeConnectionCollection.New();
			// AcquireConnections looks up this name in the runtime connection collection.
			connection.Name = Consts.CrmConnection;
			connection.Description = Res.CrmDestination.ConnectionDescription;

			//
			// Setup Custom properties
			IDTSCustomProperty100 prop = null;
			//
			// ComponentObject is added to allow the receipt of a runtime connection in the
			// AcquireConnections method. Attempt to circumvent the specialized connection
			// management handling that the executable performs.
			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.ComponentObject;
			prop.Value = this;
			prop.TypeConverter = "NOTBROWSABLE";
			prop.Description = Res.CrmDestination.Description;
			//
			// DataFlowUI connection
			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.DtsComponentDesigner;
			prop.Value = _GetComponentDesigner();
			prop.TypeConverter = "NOTBROWSABLE";
			//
			// Destination selection
			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.Entity;
			prop.Value = string.Empty;
			prop.TypeConverter = Utils.GetTableEditor();
			prop.Description = Res.CrmDestination.EntityDescription;
			// Lets a property expression drive the entity name.
			prop.ExpressionType = Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSCustomPropertyExpressionType.CPET_NOTIFY;

			//
			// Action selection
			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.Action;
			// Create is the default, matching the fallback in the Action getter.
			prop.Value = ActionTypes.Create;
			prop.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
			prop.Description = Res.CrmDestination.ActionDescription;

			//
			// Setup the ignore missing Id flag
			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.IgnoreMissingId;
			prop.Value = false;
			prop.Description = Res.CrmDestination.IgnoreMissingIdDescription;

			//
			// Setup the detect duplicate flag
			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.DetectDuplicate;
			prop.Value = false;
			prop.Description = Res.CrmDestination.DetectDuplicateDescription;

			//
			// Setup batch size property
			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.BatchSize;
			// A batch size of 1 sends each row in its own entity call.
			prop.Value = 1;
			prop.Description = Res.CrmDestination.BatchSizeDescription;

			//
			// Setup multiple match property
			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.MultiMatch;
			prop.Value = Dynamics.UpsertMulti.UpdateFirst;
			prop.TypeConverter = typeof(Dynamics.UpsertMulti).AssemblyQualifiedName;
			prop.Description = Res.CrmDestination.MultiMatchDescription;

			//
			// Setup ignore unchanged property
			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.IgnoreUnchanged;
			prop.Value = false;
			prop.Description = Res.CrmDestination.IgnoreUnchangedDescription;

			//
			// Setup upsert match property
			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.UpsertMatch;
			prop.Value = Dynamics.UpsertMatch.DuplicateDetectionRules;
			prop.TypeConverter = typeof(Dynamics.UpsertMatch).AssemblyQualifiedName;
			prop.Description = Res.CrmDestination.UpsertMatchDescription;

			//
			// Setup upsert keys property
			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.UpsertKeys;
			prop.Value = string.Empty;
			prop.UITypeEditor = _GetListEditor();
			prop.Description = Res.CrmDestination.UpsertKeysDescription;

			//
			// Setup ignore null value
			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.IgnoreNullValue;
			prop.Value = false;
			prop.Description = Res.CrmDestination.IgnoreNullValueDescription;

			//
			// Add input object
			IDTSInput100 input = ComponentMetaData.InputCollection.New();
			input.Name = Res.CrmDestination.InputName;
			input.HasSideEffects = true;
			// The input maps onto external columns, which ReinitializeMetaData fills from the
			// entity's attributes.
			input.ExternalMetadataColumnCollection.IsUsed = true;
			input.ErrorOrTruncationOperation = "Insert";
			// By default, row errors fail the component; _HandleResult then gathers the messages
			// of a whole batch into one exception.
			input.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
			//
			// Add error output
			base.AddErrorOutput(Res.CrmDestination.ErrorOutput, input.ID, 1);

			//
			// Add target output
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
			IDTSOutputColumn100 column;

			column = output.OutputColumnCollection.New();
			// Receives the record Id returned by the entity call for rows that succeeded.
			column.Name = Consts.ErrorId;
			column.SetDataTypeProperties(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_GUID, 0, 0, 0, 0);

			column = output.OutputColumnCollection.New();
			column.Name = Consts.ErrorDescription;
			// A 1024-character Unicode string holding the failure message of redirected rows.
			column.SetDataTypeProperties(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR, 1024, 0, 0, 0);
		}

		/// <summary>
		/// Component ReinitializeMetaData method.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			// verify table is set
			if (string.IsNullOrEmpty(Entity))
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs((int)Errors.NoAssignedTable, out cancel, Consts.Entity, ComponentMetaData.IdentificationString);
				throw new PipelineComponentHResultException((int)Errors.NoAssignedTable);
			}

			// Attributes come from the live connection, so this needs AcquireConnections to have
			// succeeded.
			if (null == m_connection)
			{
				throw new Exception(Res.Common.NoConnectionForMetadata);
			}

			// handle input
			IDTSInput100 input = ComponentMetaData.InputCollection[0];

			Dynamics.IEntity entity = m_connection.GetEntity(Entity);
			Dynamics.IAttribute[] attributes = entity.GetAttributes();
			// Sorting by name makes the external columns appear in alphabetical order.
			Array.Sort<Dynamics.IAttribute>(attributes, (Dynamics.IAttribute x, Dynamics.IAttribute y) => { return x.Name.CompareTo(y.Name); });

			// clear inputs
			input.InputColumnCollection.RemoveAll();
			// Both collections are emptied, so existing input mappings are dropped and must be
			// redone against the rebuilt columns.
			input.ExternalMetadataColumnCollection.RemoveAll();

			ActionTypes action = this.Action;
			for (int i = 0, count = attributes.Length; i < count; i++)
			{
				Dynamics.IAttribute attribute = attributes[i];

				// filter based on action
				switch (action)
				{
					// Only attributes usable by the chosen action become columns: creatable ones
					// for Create and Upsert, updatable ones for Update, and the primary key alone
					// for Delete.
					case ActionTypes.Create:
					case ActionTypes.Upsert:
						if (!attribute.CanCreate) continue;
						break;
					case ActionTypes.Update:
						if (!attribute.CanUpdate) continue;
						break;
					case ActionTypes.Delete:
						if (!attribute.IsPrimaryKey) continue;
						break;
					default:
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, action));
				}

				// add columns to mappings
				IDTSExternalMetadataColumn100 meta = input.ExternalMetadataColumnCollection.New();
				meta.Name = attribute.Name;
				// The attribute type is cast straight to the SSIS DataType, so the entity layer's
				// type values must line up with that enumeration.
				meta.DataType = (DataType) attribute.AttributeType;
				meta.Length = attribute.Length;
				meta.Precision = attribute.Precision;
				meta.Scale = attribute.Scale;
				meta.CodePage = 0;
			}
		}

		/// <summary>
		/// Returns entity names for design-time selection, read through the passed connection
		/// manager. They are cached under a key made of the first runtime connection's manager ID
		/// and the action, such as "&lt;id&gt;_Update"; a repeat call with the same key returns the
		/// cached list without connecting.
		/// </summary>
		internal ArrayList GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager manager)
		{
			string currID = string.Format("{0}_{1}",
				ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID, Action);
			if (currID == this.m_prevTablesID)
			{
				return m_tables;
			}
			// The list is replaced before the fetch, but m_prevTablesID changes only after a
			// successful fetch, so a failure leads to a new fetch next time.
			m_tables = new ArrayList();

			Dynamics.IConnection connection = (Dynamics.IConnection) manager.AcquireConnection(null);
			connection.Connect();
			try
			{
				// Each action maps to a numeric filter passed to GetEntityList, with Create and
				// Upsert sharing one.
				int filter = 0;
				switch (Action)
				{
					case ActionTypes.Create:
					case ActionTypes.Upsert:
						filter = 1;
						break;
					case ActionTypes.Update:
						filter = 3;
						break;
					case ActionTypes.Delete:
						filter = 4;
						break;
					default:
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));

				}
				string[] names = connection.GetEntityList(filter);
				Array.Sort(names);
				m_tables.AddRange(names);

				this.m_prevTablesID = currID;
			}
			finally
			{
				// The temporary connection is closed even when the fetch throws.
				connection.Close();
			}

			return m_tables;
		}

		/// <summary>
		/// Lists every attribute name of the selected entity, sorted, without the action filter
		/// ReinitializeMetaData applies. It reads m_connection, so a connection must already be
		/// acquired.
		/// </summary>
		public object[] GetKeys()
		{
			ArrayList list = new ArrayList();

			Dynamics.IEntity entity = m_connection.GetEntity(Entity);
			Dynamics.IAttribute[] attributes = entity.GetAttributes();
			foreach (Dynamics.IAttribute attr in attributes)
			{
				list.Add(attr.Name);
			}
			list.Sort();

			return list.ToArray();
		}

		#region NOT SUPPORTED
		/// <summary>
		/// Destination InsertInput method.
		/// </summary>
		public override Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInput100 InsertInput(
			Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSInsertPlacement insertPlacement, 
			int inputID)
		{
			// Each override in this region fires its fixed error code and throws, so the one input
			// and one error output created in ProvideComponentProperties can't be added to or
			// removed.
			bool cancel;
			ErrorSupport.FireError(-1071611890, out cancel);
			throw new PipelineComponentHResultException(-1071611890);
		}

		/// <summary>
		/// Destination DeleteInput method.
		/// </summary>
		public override void DeleteInput(int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611888, out cancel);
			throw new PipelineComponentHResultException(-1071611888);
		}

		/// <summary>
		/// Destination InsertOutput method.
		/// </summary>
		public override Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100 InsertOutput(
			Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSInsertPlacement insertPlacement, 
			int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611889, out cancel);
			throw new PipelineComponentHResultException(-1071611889);
		}

		/// <summary>
		/// Destination DeleteOutput method.
		/// </summary>
		public override void DeleteOutput(int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611887, out cancel);
			throw new PipelineComponentHResultException(-1071611887);
		}

		/// <summary>
		/// Destination InsertOutputColumnAt method.
		/// </summary>
		public override Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100 InsertOutputColumnAt(
			int outputID, 
			int outputColumnIndex, 
			string name, 
			string description)
		{
			// Output columns are fixed as well; only their data type can change, through
			// SetOutputColumnDataTypeProperties below.
			bool cancel;
			ErrorSupport.FireError(-1071611879, out cancel);
			throw new PipelineComponentHResultException(-1071611879);
		}

		/// <summary>
		/// Destination DeleteOutputColumn method.
		/// </summary>
		public override void DeleteOutputColumn(int outputID, int outputColumnID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611880, out cancel);
			throw new PipelineComponentHResultException(-1071611880);
		}
		#endregion

		/// <summary>
		/// Destination SetOutputColumnDataTypeProperties method.
		/// </summary>
		public override void SetOutputColumnDataTypeProperties(
			int outputID, 
			int outputColumnID, 
			Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType, 
			int length, 
			int precision, 
			int scale, 
			int codePage)
		{
			// Applies the requested type to whichever output column matches the ID, including the
			// Id and ErrorDescription columns.
			IDTSOutput100 output = ComponentMetaData.OutputCollection.GetObjectByID(outputID);
			IDTSOutputColumn100 outputColumn = output.OutputColumnCollection.GetObjectByID(outputColumnID);
			outputColumn.SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}

		/// <summary>
		/// Component Description
		/// </summary>
		[DesignerAttributes.Browsable(false)]
		public static string ComponentDescription
		{
			get { return Res.CrmDestination.Description; }
		}

		/// <summary>
		/// Component DisplayName
		/// </summary>
		[DesignerAttributes.Browsable(false)]
		public static string ComponentDisplayName
		{
			get { return Res.CrmDestination.DisplayName; }
		}

		/// <summary>
		/// Destination selection
		/// </summary>
		internal string Entity
		{
			get
			{
				// Validate and ReinitializeMetaData treat a null or empty result as no entity
				// chosen.
				return (string)m_helper.GetPropertyAsString(Consts.Entity);
			}
		}

		/// <summary>
		/// Action type
		/// </summary>
		internal ActionTypes Action
		{
			get
			{
				// This getter and those below start from a default and keep it when the property
				// is missing or holds a value of another type, because any exception from the
				// lookup or cast is swallowed.
				ActionTypes action = ActionTypes.Create;
				try
				{
					action = (ActionTypes)m_helper.GetProperty(Consts.Action).Value;
				}
				catch (Exception) { }
				return action;
			}
		}

		/// <summary>
		/// True if we ignore missing identifier errors
		/// </summary>
		internal bool IgnoreMissingId
		{
			get
			{
				bool ignore = false;
				try
				{
					ignore = (bool)m_helper.GetProperty(Consts.IgnoreMissingId).Value;
				}
				catch (Exception) { }
				return ignore;
			}
		}

		/// <summary>
		/// True if we detect duplicate records
		/// </summary>
		internal bool DetectDuplicate
		{
			get
			{
				bool ignore = false;
				try
				{
					ignore = (bool)m_helper.GetProperty(Consts.DetectDuplicate).Value;
				}
				catch (Exception) { }
				return ignore;
			}
		}

		/// <summary>
		/// Batch size
		/// </summary>
		internal int BatchSize
		{
			get
			{
				int res = 1;
				try
				{
					// Unboxing needs a stored int; a value of another numeric type throws and
					// leaves the result at 1.
					res = (int)m_helper.GetProperty(Consts.BatchSize).Value;
				}
				catch (Exception) { }
				return res;
			}
		}

		/// <summary>
		/// Duplicate update selection strategy
		/// </summary>
		internal Dynamics.UpsertMulti MultipleMatch
		{
			get
			{
				Dynamics.UpsertMulti res = Dynamics.UpsertMulti.UpdateFirst;
				try
				{
					res = (Dynamics.UpsertMulti)m_helper.GetProperty(Consts.MultiMatch).Value;
				}
				catch (Exception) { }
				return res;
			}
		}

		/// <summary>
		/// Ignore unchanged fields
		/// </summary>
		internal bool IgnoreUnchanged
		{
			get
			{
				bool res = false;
				try
				{
					res = (bool)m_helper.GetProperty(Consts.IgnoreUnchanged).Value;
				}
				catch (Exception) { }
				return res;
			}
		}

		/// <summary>
		/// Upsert match strategy
		/// </summary>
		internal Dynamics.UpsertMatch UpsertMatch
		{
			get
			{
				Dynamics.UpsertMatch res = Dynamics.UpsertMatch.DuplicateDetectionRules;
				try
				{
					res = (Dynamics.UpsertMatch)m_helper.GetProperty(Consts.UpsertMatch).Value;
				}
				catch (Exception) { }
				return res;
			}
		}

		/// <summary>
		/// Alternate keys for querying for existing records
		/// </summary>
		internal string UpsertKeys
		{
			get
			{
				string res = string.Empty;
				try
				{
					// A missing property gives an empty string, which PreExecute splits into no
					// keys.
					res = m_helper.GetPropertyAsString(Consts.UpsertKeys);
				}
				catch (Exception) { }
				return res;
			}
		}

		/// <summary>
		/// Ignore null value
		/// </summary>
		internal bool IgnoreNullValue
		{
			get
			{
				bool cancel = false;
				try
				{
					cancel = (bool)m_helper.GetProperty(Consts.IgnoreNullValue).Value;
				}
				catch (Exception) { }
				return cancel;
			}
		}

		/// <summary>
		/// Assembly-qualified designer type name stored in the DtsComponentDesigner property by
		/// ProvideComponentProperties and Initialize.
		/// </summary>
		private string _GetComponentDesigner()
		{
			return "WelreRio.SqlServer.SSIS.CrmDestinationDesigner, WelreRio.SSISPlus.UI.2008, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea";
		}

		/// <summary>
		/// Assembly-qualified editor type name attached to the UpsertKeys property.
		/// </summary>
		private string _GetListEditor()
		{
			return "WelreRio.SqlServer.SSIS.ListEditor, WelreRio.SSISPlus.UI.2008, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea";
		}

		/// <summary>
		/// Builds one entity record from the current row by setting each mapped column's buffer
		/// value on the attribute of the same name. A null value is skipped when IgnoreNullValue is
		/// on, leaving that attribute unset; otherwise null is set explicitly.
		/// </summary>
		private object _NewRecord(PipelineBufferWS buffer)
		{
			object record = m_entity.NewEntity();

			object value;
			foreach (DictionaryEntry entry in m_inputIdx)
			{
				// set only non-null value fields
				value = _GetBufferValue(buffer, (int)entry.Value);
				if (null == value && m_ignoreNullValue)
				{
					continue;
				}

				m_entity.SetAttributeValue(record, (string)entry.Key, value);
			}
			return record;
		}

		/// <summary>
		/// Sends the pending records in one entity call chosen by the current action and passes the
		/// statuses to _HandleResult, returning how many succeeded. The list is cleared only after
		/// _HandleResult returns, so if it throws, the records stay in the list.
		/// </summary>
		private uint _SetupData(PipelineBuffer buffer, ArrayList records)
		{
			uint count = 0;

			int recordCount = records.Count;
			if (0 == recordCount)
			{
				return count;
			}

			object[] data = records.ToArray();
			// The action is read from its property on each batch rather than cached in PreExecute.
			switch (this.Action)
			{
				case ActionTypes.Create:
					Dynamics.IStatus[] createResults = m_entity.Create(data, m_options);
					count = _HandleResult(buffer, createResults);
					break;
				case ActionTypes.Update:
					Dynamics.IStatus[] updateResults = m_entity.Update(data, m_options);
					count = _HandleResult(buffer, updateResults);
					break;
				case ActionTypes.Delete:
					// Delete is the only call made without the update options.
					Dynamics.IStatus[] deleteResults = m_entity.Delete(data);
					count = _HandleResult(buffer, deleteResults);
					break;
				case ActionTypes.Upsert:
					Dynamics.IStatus[] upsertResults = m_entity.Upsert(data, m_options);
					count = _HandleResult(buffer, upsertResults);
					break;
				default:
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
			}

			records.Clear();

			return count;
		}

		/// <summary>
		/// Walks the buffer rows that produced the batch in step with the status array, applying
		/// status i to the batch's i-th row. The entity calls must therefore return one status per
		/// record, in order.
		/// </summary>
		private uint _HandleResult(PipelineBuffer buffer, Dynamics.IStatus[] resList)
		{
			uint count = 0;

			IDTSInput100 inDef = ComponentMetaData.InputCollection[0];
			IDTSOutput100 outDef = ComponentMetaData.OutputCollection[0];

			int recordCount = resList.Length;
			StringBuilder sb = new System.Text.StringBuilder();
			try
			{
				// Moves from the batch's last row back to its first. Example: a batch of 3 read as
				// rows 4 to 6 leaves CurrentRow at 6, and 6 - 2 gives 4.
				buffer.CurrentRow -= (recordCount - 1);
			}
			catch
			{
				// If that move throws, the batch is located from the end of the buffer, where the
				// final flush's rows lie: 10 rows and 3 records give row 7.
				buffer.CurrentRow = buffer.RowCount - recordCount;
			}
			for (int i = 0; i < recordCount; i++)
			{
				Dynamics.IStatus status = resList[i];
				int errCode = -1;
				// Code 0 means success. The row is counted, and when the Id column exists and an
				// ID came back, that ID is parsed into the GUID column.
				if (0 == status.Code)
				{
					count++;

					if (m_idxId != -1 && !string.IsNullOrEmpty(status.ID))
					{
						buffer[m_idxId] = new Guid(status.ID);
					}
				}
				else
				{
					string msg = status.Message;
					switch (inDef.ErrorRowDisposition)
					{
						case DTSRowDisposition.RD_FailComponent:
							// Under the fail disposition, each message is prefixed with the
							// 1-based buffer row number and collected; nothing is thrown until the
							// whole batch has been walked.
							sb.Append(Environment.NewLine).Append(string.Format("({0}) ", buffer.CurrentRow + 1)).Append(msg);
							break;
						case DTSRowDisposition.RD_RedirectRow:
							// Under redirect, the message goes into the ErrorDescription column
							// and the status code becomes the row's error code.
							m_helper.SetErrorColumn(buffer, m_idxErrorDesc, msg);
							errCode = status.Code;
							break;
					}
				}

				// With redirect, every row is sent to the error output, successes included; those
				// carry error code -1 and the new Id. Under other dispositions, a failed row is
				// neither counted nor reported.
				if (inDef.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow)
				{
					buffer.DirectErrorRow(outDef.ID, errCode, -1);
				}

				// After the batch's last row, this leaves the position one row past the batch.
				buffer.NextRow();
			}

			try
			{
				// Steps back to the batch's last row so the NextRow call in ProcessInput moves to
				// the first unread row; with rows 4 to 6, the walk ends at 7 and this returns to
				// 6.
				buffer.CurrentRow -= 1;
			}
			catch { }

			if (inDef.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent && sb.Length > 0)
			{
				// One exception carries the messages of every failed row in the batch;
				// ProcessInput reports it and stops.
				throw new Exception(sb.ToString());
			}

			return count;
		}

		/// <summary>
		/// Returns null for a null column, and the plain buffer value for most types. Text, ntext
		/// and image columns are instead read whole as bytes.
		/// </summary>
		private object _GetBufferValue(PipelineBufferWS buffer, int index)
		{
			object value = null;

			//
			// Get the value. If the value is not null, convert it into the
			// proper object. This is necessary for the LOB types.
			if (buffer.IsNull(index))
			{
				return value;
			}

			BlobColumn blob;
			DataType dt = buffer.GetColumnType(index);
			if (dt == DataType.DT_NTEXT || dt == DataType.DT_IMAGE || dt == DataType.DT_TEXT)
			{
				blob = (BlobColumn)buffer.Wrapped[index];
				// Reads the complete BLOB from offset 0. Its length is cast to int, so the data
				// must fit within an int-sized byte count.
				value = blob.GetBlobData(0, (int)blob.Length);
			}
			else
			{
				value = buffer[index];
			}

			return value;
		}
	}
}
