/*
 * SSIS data flow destination that takes one input, checks its settings, reads the target table's
 * column schema over a DbConnection, and passes incoming buffers to a writer running on its own
 * thread. PreExecute initializes the writer from the acquired connection and the DestinationTable
 * property, then starts the writer's Process method on a new thread. ProcessInput and that thread
 * share a queue of wrapped buffers and three events. Each ProcessInput call waits on the advance
 * event, enqueues under a lock on the queue, and signals the read event. PostExecute signals read
 * once more, blocks until the finished event is set, and then disposes the writer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Runtime.InteropServices;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Threading;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// InformixDestination
	/// </summary>
	[
		ComVisible(false),
		EditorBrowsable(EditorBrowsableState.Never),
		DtsPipelineComponent(
			ComponentType = ComponentType.DestinationAdapter,
			IconResource = "InformixDestination.Icon.ico",
			LocalizationType = typeof(InformixDestination)),
		DataFlowDynamic
	]
	public class InformixDestination : PipelineComponentEx, ITableNamesProvider
	{
		/// <summary>
		/// Fixed names: the runtime connection, the custom property holding the table name, and the
		/// schema-table column that gives each column's name.
		/// </summary>
		public static class Consts
		{
			public const string DbConnection = "IDbConnection";
			public const string Table        = "DestinationTable";
			public const string NameColumnName = "ColumnName";
		}

		public InformixDestination() : base()
		{
			// The helper is bound to this instance, and Initialize, Validate, the Table property
			// and metadata refresh all go through it.
			m_helper = new ComponentHelper(this);

			// Read starts unsignaled and, being manual-reset, stays set once set until something
			// resets it.
			m_eventRead = new ManualResetEvent(false);
			m_eventFinished = new AutoResetEvent(false);
			// Advance starts signaled, so the first ProcessInput call passes its wait at once.
			// Being auto-reset, it makes each later call block until the event is set again, which
			// this class itself never does.
			m_eventAdvance = new AutoResetEvent(true);
		}

		public override void Initialize()
		{
			base.Initialize();

			// A component whose properties have not been provided yet has no custom properties, so
			// there is nothing to attach the table editor to.
			if (this.ComponentMetaData.CustomPropertyCollection.Count == 0)
				return;

			try
			{
				m_helper.SetComponentObjectReference();

				IDTSCustomProperty100 property = m_helper.GetProperty(Consts.Table);
				// Gives the DestinationTable property the editor from Utils.GetTableEditor, as
				// ProvideComponentProperties does for a new component.
				property.TypeConverter			= Utils.GetTableEditor();
			}
			catch (ApplicationException error)
			{
				bool cancel = false;

				ErrorSupport.FireErrorWithArgs(
					-1073548540,
					out cancel,
					new object[1] {error.Message});

				// An ApplicationException is reported as an error event and then aborts
				// initialization; any other exception falls into the empty catch and is ignored.
				throw new PipelineComponentHResultException(-1073741774);
			}
			catch
			{
			}
		}

		public override void ProcessInput(
			int inputID,
			PipelineBuffer buffer)
		{
			base.ProcessInput(inputID, buffer);

			try
			{
				// Throttles this caller; see the advance event in the constructor.
				m_eventAdvance.WaitOne();

				// The same queue is handed to the writer through Init, so enqueuing is done under
				// a lock on the queue object itself.
				lock (m_bufferQueue)
				{
					QueueBuffer qb = new QueueBuffer(this.ComponentMetaData, buffer);

					m_bufferQueue.Enqueue(qb);
				}

				// Signals that a buffer is queued; the read event is the instance the writer
				// receives in Init.
				m_eventRead.Set();
			}
			catch (Exception x)
			{
				bool cancel = false;

				ErrorSupport.FireErrorWithArgs(
					-1073548540,
					out cancel,
					new object[1] { Utils.GetExceptionMessage(x, null) });

				// A failure is reported twice: first its message, then an induced-failure error
				// naming this component, before the exception that fails the data flow.
				ErrorSupport.FireErrorWithArgs(
					HRESULTS.DTS_E_INDUCEDTRANSFORMFAILUREONERROR,
					out cancel,
					new object[1] { this.ComponentMetaData.IdentificationString });

				throw new PipelineComponentHResultException(HRESULTS.DTS_E_INDUCEDTRANSFORMFAILUREONERROR);
			}
		}

		public override DTSValidationStatus Validate()
		{
			// The licence check runs before anything else, even before base validation.
			m_helper.VerifyLicensed();

			DTSValidationStatus vs = base.Validate();
			// A corrupt result from the base class is returned at once, skipping the checks below.
			if (vs == DTSValidationStatus.VS_ISCORRUPT)
				return vs;

			// Structural checks come first and return VS_ISCORRUPT: exactly one input, no outputs,
			// and error-row disposition left at RD_NotUsed, as ProvideComponentProperties sets it.
			if (this.ComponentMetaData.InputCollection.Count != 1)
			{
				bool cancel = false;

				ErrorSupport.FireErrorWithArgs(
					DTS_E_INCORRECTNUMBEROFINPUTS,
					out cancel,
					new object[] { 1 });

				return DTSValidationStatus.VS_ISCORRUPT;
			}

			if (this.ComponentMetaData.OutputCollection.Count != 0)
			{
				bool cancel = false;

				ErrorSupport.FireErrorWithArgs(
					DTS_E_INCORRECTNUMBEROFOUTPUTS,
					out cancel,
					new object[] {0});

				return DTSValidationStatus.VS_ISCORRUPT;
			}

			if (this.ComponentMetaData.InputCollection[0].ErrorRowDisposition != DTSRowDisposition.RD_NotUsed)
			{
				bool cancel = false;
				
				ErrorSupport.FireErrorWithArgs(
					DTS_E_INVALIDERRORROWDISPOSITION,
					out cancel,
					new object[1] {this.ComponentMetaData.InputCollection[0].IdentificationString});

                return DTSValidationStatus.VS_ISCORRUPT;
			}

			// An unset table and an input with no mapped columns give VS_ISBROKEN rather than
			// VS_ISCORRUPT.
			if (String.IsNullOrEmpty(Table))
			{
				bool cancel = false;

				ErrorSupport.FireErrorWithArgs(
					-1073548540,
					out cancel,
					new object[1] { Res.Common.DestinationTableNotSpecified });
			
				return DTSValidationStatus.VS_ISBROKEN;
			}

			// Only when a connection is held and external metadata validation is on does an empty
			// external column list ask for ReinitializeMetaData; with no connection this check is
			// skipped.
			if (m_connection != null && this.ComponentMetaData.ValidateExternalMetadata && ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.Count == 0)
			{
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			// Validate if we have at least one mapped column
			IDTSInput100 input = this.ComponentMetaData.InputCollection[0];
			if (input.InputColumnCollection.Count == 0)
			{
				bool cancel = false;
				
				ErrorSupport.FireErrorWithArgs(
					-1073548540,
					out cancel,
					new object[1] { String.Format(Res.Common.ColumnsNotMapped_1P, input.Name) });

				return DTSValidationStatus.VS_ISBROKEN;
			}

			// All checks passed, so the base class's status is returned unchanged.
			return vs;
		}

		public override void PreExecute()
		{
			base.PreExecute();

			// Init copies m_connection and the table name, so AcquireConnections must already have
			// run.
			m_writer.Init(this);

			// The thread object is not kept; PostExecute synchronizes with it only through the
			// events.
			Thread thread = new Thread(new ThreadStart(m_writer.Process));
			thread.Start();
		}

		public override void PostExecute()
		{
			base.PostExecute();

			// Sets read once more with no new buffer so a waiter wakes after the last ProcessInput
			// call, then waits for the finished event before disposing the writer.
			m_eventRead.Set();
			m_eventFinished.WaitOne();

			m_writer.Dispose();
		}

		public override void AcquireConnections(object transaction)
		{
			// A second call without ReleaseConnections in between is reported as an error.
			if (m_connection != null)
			{
				bool cancel =false;

				this.ErrorSupport.FireError(
					HRESULTS.DTS_E_CONNECTIONSALREADYMANAGED,
					out cancel);

				throw new PipelineComponentHResultException(HRESULTS.DTS_E_CONNECTIONSALREADYMANAGED);
			}

			// get the runtime connection
			IDTSRuntimeConnection100 runtimeConnection;

			try
			{
				// The indexer throws when no runtime connection has this name, and that is
				// reported as an invalid identifier.
				runtimeConnection = this.ComponentMetaData.RuntimeConnectionCollection[Consts.DbConnection];
			}
			catch
			{
				bool cancel =false;

				this.ErrorSupport.FireErrorWithArgs(
					ComponentError.RuntimeConnInvalidIdentifier,
					out cancel,
					Consts.DbConnection);

				throw new PipelineComponentHResultException(ComponentError.RuntimeConnInvalidIdentifier);
			}  
  
			// get the connection manager
			IDTSConnectionManager100 cm    = runtimeConnection.ConnectionManager;

			if (cm == null)
			{
				bool cancel = false;

				this.ErrorSupport.FireErrorWithArgs(
					ComponentError.UndefinedConnectionManager,
					out cancel,
					runtimeConnection.ConnectionManagerID);

				throw new PipelineComponentHResultException(ComponentError.UndefinedConnectionManager);
			} 

			// The as cast yields null for any connection object that is not a DbConnection, which
			// is then reported as a wrong connection type.
			m_connection = cm.AcquireConnection(transaction) as DbConnection;

			if (m_connection == null)
			{
				bool cancel =false;
				
				this.ErrorSupport.FireErrorWithArgs(
					ComponentError.RuntimeConnTypeInvalid,
					out cancel,
					Consts.DbConnection,
					Res.InformixDestination.ConnectionDescription, 
					Utils.GetConnectionManager(cm).CreationName);

				throw new PipelineComponentHResultException(ComponentError.RuntimeConnTypeInvalid);
			}
		}

		public override void ReleaseConnections()
		{
			if (m_connection != null)
			{
				// Nulling the field lets AcquireConnections run again and makes Validate skip its
				// metadata check.
				m_connection.Dispose();
				m_connection = null;
			}
		}

		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			// Starts from an empty component with one input, no outputs and a single
			// DestinationTable property defaulting to an empty string, which Validate reports as
			// not specified.
			RemoveAllInputsOutputsAndCustomProperties();
			ComponentMetaData.ValidateExternalMetadata = true;

			m_helper.SetDescriptionAndContactInfo(Res.InformixDestination.Description);
			m_helper.SetRuntimeConnection(Consts.DbConnection, Res.InformixDestination.ConnectionDescription);
			m_helper.SetComponentObjectReference();

			IDTSCustomProperty100 property;
			// CPET_NOTIFY lets the table name be set by an expression.
			property = ComponentMetaData.CustomPropertyCollection.New(Consts.Table, Res.InformixDestination.TableDescription, String.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
			property.TypeConverter	= Utils.GetTableEditor();

			IDTSInput100 input = this.ComponentMetaData.InputCollection.New();
			
			input.Name = Res.InformixDestination.InputName;
			// With no outputs, marking the input as having side effects keeps the engine from
			// treating the component as unused.
			input.HasSideEffects	= true;
			// Must stay RD_NotUsed, because Validate rejects anything else.
			input.ErrorRowDisposition = DTSRowDisposition.RD_NotUsed;
			input.ExternalMetadataColumnCollection.IsUsed = true;
		}
		
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			string tableName = Table;

			// A missing table and a missing connection both throw the same HRESULT, each with its
			// own message.
			if (String.IsNullOrEmpty(Table))
			{
				throw new PipelineComponentHResultException(
					Res.Common.DestinationTableNotSpecified,
					-1071628250);
			}

			if (m_connection == null)
			{
				throw new PipelineComponentHResultException(
					Res.Common.NoConnectionForMetadata,
					-1071628250);
			}

			List<RefreshColumn> columns = new List<RefreshColumn>();

			DataTable schemaTable = null;
			DbCommand command = null;
			try
			{
				command = m_connection.CreateCommand();
				// TableDirect with the bare table name, read with SchemaOnly, returns column
				// descriptions without fetching rows, and each schema row becomes one
				// RefreshColumn.
				command.CommandType = CommandType.TableDirect;
				command.CommandText = tableName;

				using (DbDataReader reader = command.ExecuteReader(CommandBehavior.SchemaOnly))
					schemaTable = reader.GetSchemaTable();

				// A null schema table ends the method without refreshing external columns; the
				// finally block still disposes the command.
				if (schemaTable == null)
					return;

				foreach (DataRow row in schemaTable.Rows)
				{
					DataType dataType;
					int length;
					int precision;
					int scale;
					int codePage;

					// Utils maps the type information in the schema row to the SSIS type, length,
					// precision, scale and code page.
					Utils.GetDtsTypeFromDataRow(
						row,
						out dataType,
						out length,
						out precision,
						out scale,
						out codePage);

					columns.Add(new RefreshColumn()
						{
							Name		= (string)row[Consts.NameColumnName],
							DataType	= dataType,
							Length		= length,
							Precision	= precision,
							Scale		= scale,
							CodePage	= codePage
						});
				}
			}
			finally
			{
				if (command != null)
				{
					command.Dispose();
				}

				if (schemaTable != null)
				{
					schemaTable.Dispose();
				}
			}

			// The collected columns go to the helper to refresh the input's external metadata
			// columns.
			m_helper.RefreshExternalColumns(columns, true);
		}

		string[] ITableNamesProvider.GetTables(ConnectionManager connection)
		{
			// The cache is keyed on the connection manager ID of the component's first runtime
			// connection, not on the connection argument, and a matching ID returns the cached
			// list without querying.
			string connectionID = this.ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
			if (connectionID == m_lastConnectionID)
				return m_tableNames.ToArray();

			List<string> tableNames = new List<string>();

			// The connection acquired here is disposed once the list is built.
			using (DbConnection conn = (DbConnection) connection.AcquireConnection(null))
			{
				DataTable tables = conn.GetSchema("Tables");
				foreach (DataRow row in tables.Rows)
				{
					// Rows whose fourth column, upper-cased, equals SYSTEM TABLE are skipped. The
					// others become the second and third columns joined by a dot, so "sales" and
					// "orders" give "sales.orders".
					if (((string)row[3]).ToUpper() == "SYSTEM TABLE")
						continue;
					string fullName = String.Format(("{0}.{1}"), (string) row[1], (string) row[2]);
					tableNames.Add(fullName);
				}
				// The cache and its key are updated only after the whole schema collection has
				// been read.
				m_tableNames = tableNames;
				m_lastConnectionID = connectionID;
			}

			return tableNames.ToArray();
		}

		/// <summary>
		/// Input and output counts are fixed at one and zero, so each of these overrides raises an
		/// error event and throws instead of changing the layout.
		/// </summary>
		public override IDTSInput100 InsertInput(
			DTSInsertPlacement insertPlacement,
			int inputID)
		{
			bool cancel = false;

			ErrorSupport.FireError(
				ComponentError.CannotAddInputs,
				out cancel);

			throw new PipelineComponentHResultException(ComponentError.CannotAddInputs);
		}

		public override void DeleteInput(int inputID)
		{
			bool cancel = false;

			ErrorSupport.FireError(
				ComponentError.CannotRemoveInputs,
				out cancel);

			throw new PipelineComponentHResultException(ComponentError.CannotRemoveInputs);
		}

		public override IDTSOutput100 InsertOutput(
			DTSInsertPlacement insertPlacement,
			int outputID)
		{
			bool cancel = false;

			ErrorSupport.FireError(
				ComponentError.CannotAddOutputs,
				out cancel);

			throw new PipelineComponentHResultException(ComponentError.CannotAddOutputs);
		}

		public override void DeleteOutput(int outputID)
		{
			bool cancel = false;

			ErrorSupport.FireError(
				ComponentError.CannotRemoveOutputs,
				out cancel);

			throw new PipelineComponentHResultException(ComponentError.CannotRemoveOutputs);
		}


		/// <summary>
		/// Output columns cannot be added or removed either, since the component has no outputs.
		/// </summary>
		public override IDTSOutputColumn100 InsertOutputColumnAt(
			int outputID,
			int outputColumnIndex,
			string name,
			string description)
		{
			bool cancel = false;

			ErrorSupport.FireError(
				ComponentError.CannotAddOutputCols,
				out cancel);

			throw new PipelineComponentHResultException(ComponentError.CannotAddOutputCols);
		}

		public override void DeleteOutputColumn(
			int outputID,
			int outputColumnID)
		{
			bool cancel = false;

			ErrorSupport.FireError(
				ComponentError.CannotRemoveOutputCols,
				out cancel);

			throw new PipelineComponentHResultException(ComponentError.CannotRemoveOutputCols);
		}

		public override void SetOutputColumnDataTypeProperties(
			int iOutputID,
			int iOutputColumnID,
			DataType eDataType,
			int iLength,
			int iPrecision,
			int iScale,
			int iCodePage)
		{
			bool cancel = false;

			ErrorSupport.FireErrorWithArgs(
				ComponentError.NotSupported,
				out cancel,
				this.ComponentMetaData.IdentificationString);

			// Throws a COMException carrying the NotSupported code directly, rather than a
			// PipelineComponentHResultException.
			throw new COMException(String.Empty, ComponentError.NotSupported);
		}

		/// <summary>
		/// ComponentDescription
		/// </summary>
		[Browsable(false)]
		public static string ComponentDescription
		{
			get
			{
				return Res.InformixDestination.Description;
			}
		}

		/// <summary>
		/// ComponentDisplayName
		/// </summary>
		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get
			{
				return Res.InformixDestination.DisplayName;
			}
		}

		#region PipelineComponent Wrappers
		/// <summary>
		/// These forward to PipelineComponent's static type conversions, giving other code in the
		/// assembly access through this class.
		/// </summary>
		static internal DataType ConvertBufferDataTypeToFitManaged(DataType type, ref bool integerOverflow)
		{
			return PipelineComponent.ConvertBufferDataTypeToFitManaged(type, ref integerOverflow);
		}

		static internal Type BufferTypeToDataRecordType(DataType type)
		{
			return PipelineComponent.BufferTypeToDataRecordType(type);
		}
		#endregion

		internal DbConnection Connection
		{
			get { return m_connection; }
		}

		internal string Table
		{
			// Read fresh from the DestinationTable property through the helper on every access.
			get { return m_helper.GetPropertyAsString(Consts.Table, String.Empty, null, null, null); }
		}

		/// <summary>
		/// The events and queue are exposed so that InformixDestinationWriter.Init can pass the
		/// same instances to the writer.
		/// </summary>
		internal ManualResetEvent EventRead
		{
			get { return m_eventRead; }
		}

		internal AutoResetEvent EventFinished
		{
			get { return m_eventFinished; }
		}

		internal AutoResetEvent EventAdvance
		{
			get { return m_eventAdvance; }
		}

		internal Queue BufferQueue
		{
			get { return m_bufferQueue; }
		}

		/// <summary>
		/// Null until AcquireConnections succeeds and again after ReleaseConnections; Validate,
		/// ReinitializeMetaData and the writer's Init all read it.
		/// </summary>
		protected DbConnection				m_connection;
 
		private ComponentHelper				m_helper;
		private InformixDestinationWriter	m_writer = new InformixDestinationWriter();

		/// <summary>
		/// Cached GetTables result, valid while the connection manager ID equals
		/// m_lastConnectionID.
		/// </summary>
		private List<string> m_tableNames;
		private string m_lastConnectionID = String.Empty;

		private ManualResetEvent	m_eventRead;
		private AutoResetEvent		m_eventFinished;
		private AutoResetEvent		m_eventAdvance;
		/// <summary>
		/// Shared with the writer, and enqueuing here locks on this queue object.
		/// </summary>
		private Queue				m_bufferQueue = new Queue();
	}

	sealed internal class InformixDestinationWriter : InformixDataWriter
	{
		public InformixDestinationWriter() : base() { }

		/// <summary>
		/// Must be called after AcquireConnections, as it copies the current connection and table
		/// name. The events and queue are the component's own instances, so both sides use the same
		/// objects, and _Init then runs the base writer's setup.
		/// </summary>
		public void Init(InformixDestination component)
		{
			m_destinationComponent = component;

			m_parameters.Connection				= component.Connection;
			m_parameters.DestinationTableName	= component.Table;

			m_parameters.EventRead				= component.EventRead;
			m_parameters.EventFinished			= component.EventFinished;
			m_parameters.EventAdvance			= component.EventAdvance;
            m_parameters.BufferQueue            = component.BufferQueue;

			this._Init();
		}
	}
}
