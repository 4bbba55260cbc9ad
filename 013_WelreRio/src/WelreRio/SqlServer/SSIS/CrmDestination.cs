/*
 * Writes data-flow rows into a Dynamics CRM entity as an SSIS destination adapter, sending them in
 * batches over an IConnection. At design time ProvideComponentProperties builds the custom
 * properties, a single input and an error output that carries an Id GUID column and an error
 * description. Initialize adds several of those properties when they are missing. At run time the
 * calls go in this order: AcquireConnections opens the connection, then PreExecute caches the
 * target entity, the buffer indexes and the UpdateOptions. Next, ProcessInput turns rows into
 * entity objects and FlushRows sends each batch through Create, Update, Delete or Upsert, while
 * UpdateStatus maps each result back onto its buffer row. Last, PostExecute reports totals and
 * clears the run state, and ReleaseConnections closes the connection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using WelreRio.Dynamics.Crm;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// The UITypeName string names the designer type by its assembly-qualified name, so the type
	/// name, assembly name, version and key token must all match the UI assembly for the designer
	/// to load.
	/// </summary>
	[ComVisible( false )]
	[ DataFlowDynamic ]
	[ SpecialColumn( Consts.ErrorId, true ) ]
	[ EditorBrowsable( EditorBrowsableState.Never ) ]
	[ DtsPipelineComponent(
	  ComponentType = ComponentType.DestinationAdapter,
	  IconResource = "Dynamics.CrmDestination.Icon.ico",
	  LocalizationType = typeof( CrmDestination ),
	  UITypeName = "WelreRio.SqlServer.SSIS.CrmDestinationUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea" )
	]
	public class CrmDestination : PipelineComponentEx, ITableNamesProvider
	{
		#region Properties

		[ Browsable( false ) ]
		public static string ComponentDescription
		{
			get { return Res.CrmDestination.Description; }
		}

		[ Browsable( false ) ]
		public static string ComponentDisplayName
		{
			get { return Res.CrmDestination.DisplayName; }
		}

		/// <summary>
		/// Each accessor in this region reads the component's custom property through
		/// m_componentHelper on every call, passing the value shown as the fallback. Values read
		/// inside loops, such as Action and EnableDiagnostics in FlushRows, are therefore fetched
		/// again for every batch.
		/// </summary>
		internal string Entity
		{
			get { return m_componentHelper.GetPropertyAsString( Consts.Entity, string.Empty ); }
		}

		internal ActionTypes Action
		{
			get { return m_componentHelper.GetPropertyValue( Consts.Action, ActionTypes.Create ); }
		}

		internal bool IgnoreMissingId
		{
			get { return m_componentHelper.GetPropertyValue( Consts.IgnoreMissingId, false ); }
		}

		internal bool DetectDuplicate
		{
			get { return m_componentHelper.GetPropertyValue( Consts.DetectDuplicate, false ); }
		}

		/// <summary>
		/// With the default of 1, every row is sent in its own batch. Because ProcessInput flushes
		/// when the count is greater than or equal to this value, a stored value of 0 or less also
		/// behaves like 1.
		/// </summary>
		internal int BatchSize
		{
			get { return m_componentHelper.GetPropertyValue( Consts.BatchSize, 1 ); }
		}

		internal UpsertMulti MultipleMatch
		{
			get { return m_componentHelper.GetPropertyValue( Consts.MultiMatch, UpsertMulti.UpdateFirst ); }
		}

		internal bool IgnoreUnchanged
		{
			get { return m_componentHelper.GetPropertyValue( Consts.IgnoreUnchanged, false ); }
		}

		internal bool EnableDiagnostics
		{
			get { return m_componentHelper.GetPropertyValue( Consts.EnableDiagnostics, false ); }
		}

		internal UpsertMatch UpsertMatch
		{
			get { return m_componentHelper.GetPropertyValue( Consts.UpsertMatch, UpsertMatch.DuplicateDetectionRules ); }
		}

		internal string UpsertKeys
		{
			get { return m_componentHelper.GetPropertyAsString( Consts.UpsertKeys, string.Empty ); }
		}

		internal bool IgnoreNullValue
		{
			get { return m_componentHelper.GetPropertyValue( Consts.IgnoreNullValue, false ); }
		}

		#endregion

		#region Initialization

		/// <summary>
		/// Set only by AcquireConnections after Connect succeeds and cleared by ReleaseConnections.
		/// It stays null at design time when no connection was acquired, which Validate and
		/// ReinitializeMetaData test for.
		/// </summary>
		protected IConnection m_connection;

		private ComponentHelper m_componentHelper;
		/// <summary>
		/// Cache key for GetTables in the form "connectionManagerId-Action". Every real key
		/// contains a dash, so the empty starting value never matches and the first call always
		/// queries the server.
		/// </summary>
		private string m_cachedConnectionId = string.Empty;
		private List<string> m_cachedTableNames;
		/// <summary>
		/// Buffer index of the error description column; -1 until PreExecute fills it, and reset to
		/// -1 by PostExecute.
		/// </summary>
		private int m_iErrorColIndex = -1;
		/// <summary>
		/// Buffer index of the Id output column. While it is -1, UpdateStatus writes no identifier
		/// back to the row.
		/// </summary>
		private int m_iIdColIndex = -1;

		public CrmDestination()
		{
			m_componentHelper = new ComponentHelper( this );
		}

		/// <summary>
		/// Returns early when the component has no custom properties yet, because the steps below
		/// look up properties that ProvideComponentProperties creates. Otherwise it creates several
		/// properties if they are absent and reapplies their converters and editors.
		/// IgnoreMissingId and DetectDuplicate are not ensured here, so their getters fall back to
		/// false.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			if( ComponentMetaData.CustomPropertyCollection.Count == 0 )
				return;

			try
			{
				m_componentHelper.SetComponentObjectReference();

				// Entity is not created here, so this step and the next assume the property
				// already exists.
				m_componentHelper.GetProperty( Consts.DtsComponentDesigner ).Value = ComponentDesignerType();

				m_componentHelper.GetProperty( Consts.Entity ).TypeConverter = Utils.GetTableEditor();

				IDTSCustomProperty100 pAction = m_componentHelper.GetProperty( Consts.Action );
				if( pAction == null )
					pAction = this.ComponentMetaData.CustomPropertyCollection.New( Consts.Action,
						Res.CrmDestination.ActionDescription,
						ActionTypes.Create );
				// The converter is assigned on every call, whether the property was just created
				// or already present.
				pAction.TypeConverter = typeof( ActionTypes ).AssemblyQualifiedName;

				const string sBatchSize = Consts.BatchSize;
				IDTSCustomProperty100 pBatchSize = m_componentHelper.GetProperty( sBatchSize );
				if( pBatchSize == null )
					pBatchSize = this.ComponentMetaData.CustomPropertyCollection.New( sBatchSize,
						Res.CrmDestination.BatchSizeDescription,
						1 );

				// Multi Match
				const string sMultiMatch = Consts.MultiMatch;
				IDTSCustomProperty100 pMultiMatch = m_componentHelper.GetProperty( sMultiMatch );
				if( pMultiMatch == null )
					pMultiMatch = ComponentMetaData.CustomPropertyCollection.New( sMultiMatch,
						Res.CrmDestination.MultiMatchDescription,
						UpsertMulti.UpdateFirst );
				pMultiMatch.TypeConverter = typeof( UpsertMulti ).AssemblyQualifiedName;

				// Ignore unchanged
				IDTSCustomProperty100 pIgnoreUnchanged = m_componentHelper.GetProperty( Consts.IgnoreUnchanged );
				if( pIgnoreUnchanged == null )
					this.ComponentMetaData.CustomPropertyCollection.New( Consts.IgnoreUnchanged,
						Res.CrmDestination.IgnoreUnchangedDescription,
						false );

				// Enable diagnostics
				IDTSCustomProperty100 pEnableDiagnostics = m_componentHelper.GetProperty( Consts.EnableDiagnostics );
				if( pEnableDiagnostics == null )
					ComponentMetaData.CustomPropertyCollection.New( Consts.EnableDiagnostics,
						string.Empty,
						false );

				// Upsert design
				const string sUpsertMatch = Consts.UpsertMatch;
				IDTSCustomProperty100 pUpsertMatch = m_componentHelper.GetProperty( sUpsertMatch );
				if( pUpsertMatch == null )
					pUpsertMatch = ComponentMetaData.CustomPropertyCollection.New( sUpsertMatch,
						Res.CrmDestination.UpsertMatchDescription,
						UpsertMatch.DuplicateDetectionRules );
				pUpsertMatch.TypeConverter = typeof( UpsertMatch ).AssemblyQualifiedName;

				const string sUpsertKeys = Consts.UpsertKeys;
				IDTSCustomProperty100 pUpsertKeys = m_componentHelper.GetProperty( sUpsertKeys );
				if( m_componentHelper.GetProperty( sUpsertKeys ) == null )
					pUpsertKeys = ComponentMetaData.CustomPropertyCollection.New( sUpsertKeys,
						Res.CrmDestination.UpsertKeysDescription,
						string.Empty );
				// The editor is attached after the property is guaranteed to exist, so an existing
				// property also gets it.
				pUpsertKeys.UITypeEditor = UpsertKeysTypeEditor();

				// Ignore null value
				const string sIgnoreNullValue = Consts.IgnoreNullValue;
				IDTSCustomProperty100 pIgnoreNullValue = m_componentHelper.GetProperty( sIgnoreNullValue );
				if( pIgnoreNullValue == null )
					ComponentMetaData.CustomPropertyCollection.New( sIgnoreNullValue,
						Res.CrmDestination.IgnoreNullValueDescription,
						false );
			}
			catch( ApplicationException e )
			{
				// An ApplicationException is reported as an error event and turned into an HResult
				// exception so the host sees a failure. Any other exception is swallowed by the
				// next handler.
				bool cancel = false;
				ErrorSupport.FireErrorWithArgs( -1073548540, out cancel, e.Message );
				throw new PipelineComponentHResultException( -1073741774 );
			}
			catch( Exception )
			{
				// don't log. Could be called when control is open in visual studio
			}
		}

		#endregion

		#region Processing

		/// <summary>
		/// Rows are gathered into crmObjectList and flushed as soon as the count reaches BatchSize,
		/// while the buffer still sits on the batch's last row; UpdateStatus depends on that
		/// position to rewind. For example, with a batch size of 3 and 7 rows, batches are sent
		/// after rows 3 and 6, and the trailing single row goes in the last flush. Batch numbers
		/// are pre-incremented, so they start at 1.
		/// </summary>
		public override void ProcessInput( int inputID,
			PipelineBuffer buffer )
		{
			base.ProcessInput( inputID, buffer );

			try
			{
				// Wraps the buffer so values are read with the culture given by the component's
				// LocaleID.
				PipelineBufferWS bufferWS = new PipelineBufferWS( buffer, CultureInfo.GetCultureInfo( ComponentMetaData.LocaleID ) );
				ArrayList crmObjectList = new ArrayList();
				int batchSize = BatchSize;
				while( buffer.NextRow() )
				{
					crmObjectList.Add( ConvertRowToEntity( bufferWS ) );
					if( crmObjectList.Count >= batchSize )
					{
						m_totalRows += crmObjectList.Count;
						// FlushRows clears the list on success, so the next batch starts empty.
						FlushRows( buffer, crmObjectList, ++m_totalBatches, batchSize );
					}
				}
				if( crmObjectList.Count > 0 )
				{
					m_totalRows += crmObjectList.Count;
					FlushRows( buffer, crmObjectList, ++m_totalBatches, batchSize );
				}
			}
			catch( Exception ex )
			{
				// Any failure, including the combined row errors that UpdateStatus throws under
				// RD_FailComponent, is reported as two error events and rethrown as an HResult
				// exception, which fails the component.
				bool cancel = false;
				ErrorSupport.FireErrorWithArgs( -1073548540, out cancel, Utils.GetExceptionMessage( ex ) );
				ErrorSupport.FireErrorWithArgs( -1071607559, out cancel, ComponentMetaData.IdentificationString );
				throw new PipelineComponentHResultException( -1071607559 );
			}
		}

		/// <summary>
		/// Checks run from structural to configuration level. A licence failure throws, a wrong
		/// input or output layout returns VS_ISCORRUPT, and a missing entity, missing alternate
		/// keys or unmapped columns return VS_ISBROKEN. VS_NEEDSNEWMETADATA is returned only when a
		/// connection is held and there are no external columns.
		/// </summary>
		public override DTSValidationStatus Validate()
		{
			// throws exception if unlicensed
			m_componentHelper.VerifyLicensed();

			DTSValidationStatus status = base.Validate();

			if( status == DTSValidationStatus.VS_ISCORRUPT )
				return status;

			int allowedInputs = 1;
			if( ComponentMetaData.InputCollection.Count != allowedInputs )
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs( -1071636454, out cancel, allowedInputs );
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			// The only output is the error output added in ProvideComponentProperties, so exactly
			// one is expected.
			int allowedOutputs = 1;
			if( ComponentMetaData.OutputCollection.Count != allowedOutputs )
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs( -1071636456, out cancel, allowedOutputs );
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			int iErrorOut = -1;
			int iErrorCol = -1;
			if( !GetErrorOutputInfo( ref iErrorOut, ref iErrorCol ) )
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs( -939524088, out cancel,
					ComponentMetaData.InputCollection[0].ID );
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			if( string.IsNullOrEmpty( Entity ) )
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs( -1073548540, out cancel, Res.CrmDestination.EntityNotSpecified );
				return DTSValidationStatus.VS_ISBROKEN;
			}

			// Upsert by alternate keys cannot match records without key names, so an empty
			// UpsertKeys breaks validation only in that combination.
			if( Action == ActionTypes.Upsert && UpsertMatch == UpsertMatch.AlternateKeys &&
				string.IsNullOrEmpty( UpsertKeys ) )
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs( -1073548540, out cancel, Res.CrmDestination.NoAlternateKeys );
				return DTSValidationStatus.VS_ISBROKEN;
			}

			// incomplete build tasks will not have a connection and can not validate 
			// external metadata
			if( null != m_connection && ComponentMetaData.ValidateExternalMetadata )
				if( ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.Count == 0 )
					return DTSValidationStatus.VS_NEEDSNEWMETADATA;

			IDTSInput100 input = ComponentMetaData.InputCollection[0];
			if( input.InputColumnCollection.Count == 0 )
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs( -1073548540, out cancel, string.Format( Res.Common.ColumnsNotMapped_1P, input.Name ) );
				return DTSValidationStatus.VS_ISBROKEN;
			}

			return status;
		}

		/// <summary>
		/// m_connection must already be set by AcquireConnections, because GetEntity is called on
		/// it here. Every value cached below stays fixed for the whole run, so property changes
		/// made during execution are not seen by ProcessInput apart from Action, BatchSize and
		/// EnableDiagnostics.
		/// </summary>
		public override void PreExecute()
		{
			base.PreExecute();

			IDTSInput100 input = this.ComponentMetaData.InputCollection[0];
			IDTSOutput100 output = this.ComponentMetaData.OutputCollection[0];

			// Error rows share the input buffer, so the error output's columns are located by
			// their index in the input buffer.
			m_iErrorColIndex = m_componentHelper.GetColumnBufferIndex( input.Buffer,
				output, ComponentHelper.Consts.ErrorDescriptionColumn );
			m_iIdColIndex = m_componentHelper.GetColumnBufferIndex( input.Buffer,
				output, Consts.ErrorId );
			m_targetEntity = m_connection.GetEntity( Entity );
			// Hashtable keyed by attribute name with the buffer index as value, as
			// ConvertRowToEntity casts them.
			m_inputColumnIndex = m_componentHelper.GetInputColumnsIndex( input );
			m_ignoreNullValue = IgnoreNullValue;

			m_updateOptions = new UpdateOptions();
			m_updateOptions.IgnoreUnchanged = IgnoreUnchanged;
			m_updateOptions.IgnoreMissingId = IgnoreMissingId;
			m_updateOptions.DetectDuplicate = DetectDuplicate;

			m_updateOptions.MultipleMatch = MultipleMatch;

			m_updateOptions.UpsertMatch = UpsertMatch;
			// Splits on commas and drops empty parts without trimming: "name,,code" gives
			// ["name","code"], "a, b" gives ["a"," b"], and an empty string gives an empty array.
			m_updateOptions.UpsertAlternateKeys = UpsertKeys.Split( new[] { "," }, StringSplitOptions.RemoveEmptyEntries );

			m_totalBatches = 0;
			m_totalRows = 0;

			// This stopwatch measures from PreExecute to PostExecute, and it is created only when
			// diagnostics are enabled.
			m_preExecuteStopWatch = EnableDiagnostics ? Stopwatch.StartNew() : null;
		}

		/// <summary>
		/// Reports run totals before calling the base class, then resets the counters and indexes
		/// so a later run starts from a clean state.
		/// </summary>
		public override void PostExecute()
		{
			if( m_preExecuteStopWatch != null )
			{
				m_preExecuteStopWatch.Stop();
				PreExecuteDiagnostics( m_totalBatches, m_totalRows, m_preExecuteStopWatch.Elapsed );
			}

			base.PostExecute();

			m_preExecuteStopWatch = null;

			m_totalBatches = 0;
			m_totalRows = 0;

			m_inputColumnIndex = null;
			m_iIdColIndex = -1;
			m_iErrorColIndex = -1;
		}

		#endregion

		#region Runtime

		/// <summary>
		/// Fails if a connection is already held, so ReleaseConnections must run between two
		/// acquisitions.
		/// </summary>
		public override void AcquireConnections( object transaction )
		{
			if( m_connection != null )
			{
				bool cancel;
				ErrorSupport.FireError( -1071636470, out cancel );
				throw new PipelineComponentHResultException( -1071636470 );
			}

			IDTSRuntimeConnection100 sqlServerADONETConnectionMetaData;
			try
			{
				// Looking up a runtime connection by a name that is absent throws, and that case
				// is reported with the connection name.
				sqlServerADONETConnectionMetaData = ComponentMetaData.RuntimeConnectionCollection[Consts.CrmConnection];
			}
			catch( Exception )
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs( -1071611878, out cancel, Consts.CrmConnection );
				throw new PipelineComponentHResultException( -1071611878 );
			}

			IDTSConnectionManager100 connectionManager = sqlServerADONETConnectionMetaData.ConnectionManager;
			if( connectionManager == null )
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs( -1071611877, out cancel, sqlServerADONETConnectionMetaData.ConnectionManagerID );
				throw new PipelineComponentHResultException( -1071611877 );
			}

			try
			{
				// m_connection is assigned only after Connect returns, so a failed connect leaves
				// it null and the error goes to the helper.
				IConnection connection = ( IConnection )connectionManager.AcquireConnection( null );
				connection.Connect();
				m_connection = connection;
			}
			catch( Exception ex )
			{
				m_componentHelper.HandleAcquireConnectionError( ex );
			}
		}

		public override void ReleaseConnections()
		{
			if( m_connection != null )
			{
				// Closing and clearing the field allows the next AcquireConnections call to
				// succeed.
				m_connection.Close();
				m_connection = null;
			}
		}
		#endregion

		#region Design Time

		/// <summary>
		/// Removes all inputs, outputs and custom properties, then rebuilds them. The defaults
		/// given here match the fallbacks used by the property getters.
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			RemoveAllInputsOutputsAndCustomProperties();

			ComponentMetaData.ValidateExternalMetadata = true;
			m_componentHelper.SetDescriptionAndContactInfo( Res.CrmDestination.Description );
			m_componentHelper.SetRuntimeConnection( Consts.CrmConnection,
				Res.CrmDestination.ConnectionDescription );

			m_componentHelper.SetComponentObjectReference();
			ComponentMetaData.CustomPropertyCollection.NewHidden( Consts.DtsComponentDesigner, ComponentDesignerType() );
			// CPET_NOTIFY lets the entity name be set through a property expression.
			IDTSCustomProperty100 pEntity = ComponentMetaData.CustomPropertyCollection.New( Consts.Entity,
				Res.CrmDestination.EntityDescription,
				string.Empty,
				DTSCustomPropertyExpressionType.CPET_NOTIFY );

			pEntity.TypeConverter = Utils.GetTableEditor();

			ComponentMetaData.CustomPropertyCollection.New( Consts.Action,
				Res.CrmDestination.ActionDescription,
				ActionTypes.Create ).TypeConverter = typeof( ActionTypes ).AssemblyQualifiedName;
			ComponentMetaData.CustomPropertyCollection.New( Consts.IgnoreMissingId,
				Res.CrmDestination.IgnoreMissingIdDescription,
				false );
			ComponentMetaData.CustomPropertyCollection.New( Consts.DetectDuplicate,
				Res.CrmDestination.DetectDuplicateDescription,
				false );
			ComponentMetaData.CustomPropertyCollection.New( Consts.BatchSize,
				Res.CrmDestination.BatchSizeDescription,
				1 );
			ComponentMetaData.CustomPropertyCollection.New( Consts.MultiMatch,
				Res.CrmDestination.MultiMatchDescription,
				UpsertMulti.UpdateFirst ).TypeConverter = typeof( UpsertMulti ).AssemblyQualifiedName;
			ComponentMetaData.CustomPropertyCollection.New( Consts.IgnoreUnchanged,
				Res.CrmDestination.IgnoreUnchangedDescription,
				false );

			ComponentMetaData.CustomPropertyCollection.New( Consts.EnableDiagnostics,
				string.Empty,
				false );

			ComponentMetaData.CustomPropertyCollection.New( Consts.UpsertMatch,
				Res.CrmDestination.UpsertMatchDescription,
				UpsertMatch.DuplicateDetectionRules ).TypeConverter = typeof( UpsertMatch ).AssemblyQualifiedName;

			IDTSCustomProperty100 pUpsertKeys = ComponentMetaData.CustomPropertyCollection.New( Consts.UpsertKeys,
				Res.CrmDestination.UpsertKeysDescription,
				string.Empty );
			pUpsertKeys.UITypeEditor = UpsertKeysTypeEditor();

			ComponentMetaData.CustomPropertyCollection.New( Consts.IgnoreNullValue,
				Res.CrmDestination.IgnoreNullValueDescription,
				false );

			IDTSInput100 input = ComponentMetaData.InputCollection.New();
			input.Name = Res.CrmDestination.InputName;
			// HasSideEffects keeps the engine from pruning this input even when nothing consumes
			// its output.
			input.HasSideEffects = true;
			input.ExternalMetadataColumnCollection.IsUsed = true;
			input.ErrorOrTruncationOperation = Res.CrmDestination.InputOperation;
			// By default a failed row fails the component; UsesDispositions lets the user choose
			// to redirect it instead.
			input.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
			ComponentMetaData.UsesDispositions = true;

			AddErrorOutput( Res.CrmDestination.ErrorOutput, input.ID, 1 );

			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

			// Receives the identifier that UpdateStatus parses from each successful result.
			IDTSOutputColumn100 col = output.OutputColumnCollection.New();
			col.Name = Consts.ErrorId;
			col.SetDataTypeProperties( DataType.DT_GUID, 0, 0, 0, 0 );

			m_componentHelper.AddErrorDescriptionToErrorOutput( output );
		}

		/// <summary>
		/// Needs both an entity name and an open connection. It rebuilds the external columns from
		/// the entity's attributes and keeps only those the chosen action can write: creatable ones
		/// for Create and Upsert, updatable ones for Update, and primary keys alone for Delete.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			if( string.IsNullOrEmpty( Entity ) )
				throw new PipelineComponentHResultException( Res.CrmDestination.EntityNotSpecified, -1071628250 );

			if( null == m_connection )
				throw new PipelineComponentHResultException( Res.Common.NoConnectionForMetadata, -1071628250 );

			IAttribute[] attributes = m_connection.GetEntity( Entity ).GetAttributes();
			ActionTypes action = Action;
			List<RefreshColumn> columns = new List<RefreshColumn>();
			for( int i = 0, length = attributes.Length; i < length; i++ )
			{
				IAttribute item = attributes[i];
				switch( action )			// filter attributes for action
				{
				case ActionTypes.Create:
				case ActionTypes.Upsert:
					if( !item.CanCreate )
						continue;
					break;

				case ActionTypes.Update:
					if( !item.CanUpdate )
						continue;
					break;

				case ActionTypes.Delete:
					if( !item.IsPrimaryKey )
						continue;
					break;

				default:
					throw new Exception( string.Format( Res.Common.UnhandledType_1P, action ) );
				}

				columns.Add( new RefreshColumn()
				{
					Name = item.Name,
					DataType = ( DataType )item.AttributeType,
					Length = item.Length,
					Precision = item.Precision,
					Scale = item.Scale,
					CodePage = 0
				} );
			}

			m_componentHelper.RefreshExternalColumns( columns, true );
		}

		#endregion

		#region ITableNamesProvider

		/// <summary>
		/// The entity list depends on the action, so the cache key combines the connection manager
		/// ID with the action; changing either one triggers a new query.
		/// </summary>
		string[] ITableNamesProvider.GetTables( Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionManager )
		{
			string connectionId = string.Format( "{0}-{1}",
				ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID,
				Action );
			if( connectionId == m_cachedConnectionId )
				return m_cachedTableNames.ToArray();

			List<string> tableNames = new List<string>();
			IConnection tmpConn = ( IConnection )connectionManager.AcquireConnection( null );
			tmpConn.Connect();

			try
			{
				// Each action maps to a mode value passed to GetEntityList, and any other action
				// throws before the cache is touched.
				int modes = 0;
				switch( Action )
				{
				case ActionTypes.Create:
				case ActionTypes.Upsert:
					modes = 1;
					break;

				case ActionTypes.Update:
					modes = 3;
					break;

				case ActionTypes.Delete:
					modes = 4;
					break;

				default:
					throw new Exception( string.Format( Res.Common.UnhandledType_1P, Action ) );
				}
				tableNames.AddRange( tmpConn.GetEntityList( modes ) );
				tableNames.Sort();
				// The cache is stored only after a successful query, and the temporary connection
				// is closed in every case by the finally block.
				m_cachedTableNames = tableNames;
				m_cachedConnectionId = connectionId;
			}
			finally
			{
				tmpConn.Close();
			}

			return tableNames.ToArray();
		}

		#endregion

		#region Entity Api

		/// <summary>
		///     Create an array of destination keys
		/// </summary>
		/// <returns>The keys.</returns>
		public Object[] GetKeys()
		{
			// Returns every attribute name of the entity, sorted, whatever the action. It needs
			// m_connection to be set.
			ArrayList inputKeys = new ArrayList();
			foreach( IAttribute item in m_connection.GetEntity( Entity ).GetAttributes() )
			{
				inputKeys.Add( item.Name );
			}
			inputKeys.Sort();
			return inputKeys.ToArray();
		}

		#endregion

		#region Unsupported properties and methods

		/// <summary>
		/// The input and output layout is fixed, so each structural change below fires an error
		/// event and throws.
		/// </summary>
		public override IDTSInput100 InsertInput( DTSInsertPlacement insertPlacement, int inputID )
		{
			bool cancel;
			ErrorSupport.FireError( -1071611890, out cancel );
			throw new PipelineComponentHResultException( -1071611890 );
		}

		public override void DeleteInput( int inputID )
		{
			bool cancel;
			ErrorSupport.FireError( -1071611888, out cancel );
			throw new PipelineComponentHResultException( -1071611888 );
		}

		public override IDTSOutput100 InsertOutput( DTSInsertPlacement insertPlacement, int outputID )
		{
			bool cancel;
			ErrorSupport.FireError( -1071611889, out cancel );
			throw new PipelineComponentHResultException( -1071611889 );
		}

		public override void DeleteOutput( int outputID )
		{
			bool cancel;
			ErrorSupport.FireError( -1071611887, out cancel );
			throw new PipelineComponentHResultException( -1071611887 );
		}

		public override IDTSOutputColumn100 InsertOutputColumnAt( int outputID, int outputColumnIndex, string name,
			string description )
		{
			bool cancel;
			ErrorSupport.FireError( -1071611879, out cancel );
			throw new PipelineComponentHResultException( -1071611879 );
		}

		public override void DeleteOutputColumn( int outputID, int outputColumnID )
		{
			bool cancel;
			ErrorSupport.FireError( -1071611880, out cancel );
			throw new PipelineComponentHResultException( -1071611880 );
		}

		/// <summary>
		/// Data type changes on output columns are allowed and applied directly, without checks.
		/// </summary>
		public override void SetOutputColumnDataTypeProperties( int outputID, int outputColumnID, DataType dataType, int length,
			int precision, int scale, int codePage )
		{
			ComponentMetaData.OutputCollection.GetObjectByID( outputID ).OutputColumnCollection.GetObjectByID(
				outputColumnID ).SetDataTypeProperties( dataType, length, precision, scale, codePage );
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Fixed string written into the hidden designer property by both
		/// ProvideComponentProperties and Initialize.
		/// </summary>
		private string ComponentDesignerType()
		{
			return "<component designer type>";
		}

		private string UpsertKeysTypeEditor()
		{
			return "<upsert keys type editor>";
		}

		/// <summary>
		/// Run state filled by PreExecute and ProcessInput and read while batches are flushed.
		/// </summary>
		private IEntity m_targetEntity;
		private Hashtable m_inputColumnIndex;
		private bool m_ignoreNullValue;
		private UpdateOptions m_updateOptions;
		private Stopwatch m_preExecuteStopWatch;
		private int m_totalBatches;
		private int m_totalRows;

		/// <summary>
		/// Sends one batch using the current Action; Delete takes only the rows, while the other
		/// actions also pass m_updateOptions. The finally block logs diagnostics even when the call
		/// or UpdateStatus throws, in which case success is false and result may be null. The list
		/// is cleared only when no exception escapes.
		/// </summary>
		private void FlushRows( PipelineBuffer buffer, ArrayList rows, int batch, int size )
		{
			if( rows.Count == 0 )
				return;

			int rowCount = rows.Count;
			object[] entityRows = rows.ToArray();
			ActionTypes action = Action;
			Stopwatch stopWatch = null;
			if( EnableDiagnostics )
			{
				PreExecuteBatchDiagnostics( action, batch, rowCount, size );
				stopWatch = Stopwatch.StartNew();
			}
			IStatus[] result = null;
			bool success = false;
			try
			{
				switch( action )
				{
				case ActionTypes.Create:
					result = m_targetEntity.Create( entityRows, m_updateOptions );
					break;

				case ActionTypes.Update:
					result = m_targetEntity.Update( entityRows, m_updateOptions );
					break;

				case ActionTypes.Delete:
					result = m_targetEntity.Delete( entityRows );
					break;

				case ActionTypes.Upsert:
					result = m_targetEntity.Upsert( entityRows, m_updateOptions );
					break;

				default:
					throw new Exception( string.Format( Res.Common.UnhandledType_1P, action ) );
				}
				UpdateStatus( buffer, result );
				success = true;
			}
			finally
			{
				if( stopWatch != null )
				{
					stopWatch.Stop();
					PostExecuteBatchDiagnostics( action, batch, rowCount, result, success, stopWatch.Elapsed );
				}
			}

			rows.Clear();
		}

		private void PreExecuteBatchDiagnostics( ActionTypes action, int batch, int batchSize, int maxSize )
		{
			// Alternate keys are joined with "|", so ["name","code"] is logged as "name|code".
			string alternateKeys = m_updateOptions.UpsertAlternateKeys == null
				? string.Empty
				: string.Join( "|", m_updateOptions.UpsertAlternateKeys );
			m_componentHelper.FireInformation( string.Format( CultureInfo.InvariantCulture,
				"CrmDestination.PreExecubteBatch - Entity: {0}, Action: {1}, Batch: {2}, Size: {3} of {4}, IgnoreUnchanged: {5}, " +
				"IgnoreMissingId: {6}, DetectDuplicate: {7}, MultipleMatch: {8}, UpsertMatch: {9}, UpsertKeys: {10}",
				Entity, action, batch, batchSize, maxSize,
				m_updateOptions.IgnoreUnchanged, m_updateOptions.IgnoreMissingId, m_updateOptions.DetectDuplicate,
				m_updateOptions.MultipleMatch, m_updateOptions.UpsertMatch, alternateKeys ) );
		}

		/// <summary>
		/// A status counts as a success only when it is non-null with Code 0; every other entry
		/// counts as a failure. A null result is logged as 0 results.
		/// </summary>
		private void PostExecuteBatchDiagnostics( ActionTypes action, int batch, int batchSize,
			IStatus[] result, bool success, TimeSpan elapsed )
		{
			int length = result?.Length ?? 0;
			int successes = 0;
			int failures = 0;
			if( result != null )
			{
				foreach( IStatus status in result )
				{
					if( status != null && status.Code == 0 )
						successes++;
					else
						failures++;
				}
			}
			m_componentHelper.FireInformation( string.Format( CultureInfo.InvariantCulture,
				"CrmDestination.PostExecuteBatch - Batch: {0}, Action: {1}, Size: {2}, Results: {3}, Succsesses: {4}, Failures: {5}, Total Elapsed: {6}ms, Success: {7}",
				batch, action, batchSize, length, successes, failures, elapsed.TotalMilliseconds, success ) );
		}

		private void PreExecuteDiagnostics( int batches, int rows, TimeSpan elapsed )
		{
			// Guards against dividing by zero. For example, 7 rows in 3 batches gives about 2.333,
			// and 7 rows over 0.5 seconds gives 14 rows per second.
			double rower = batches == 0 ? 0 : (double)rows / batches;
			double rowsPerSecond = elapsed.TotalSeconds <= 0.0 ? 0.0 : ((double)rows / elapsed.TotalSeconds);
			m_componentHelper.FireInformation( string.Format( CultureInfo.InvariantCulture,
				"CrmDestination.PostExecute - Batches: {0}, Rows {1}, Total Elapsed: {2}ms, Rows/Batches: {3}, Rows/Second: {4}",
				batches, rows, elapsed.TotalMilliseconds, rower, rowsPerSecond ) );
		}

		/// <summary>
		/// On entry the buffer sits on the batch's last row. Stepping back by length - 1 moves it
		/// to the first row of the batch. For example, rows 4 to 6 with a result length of 3 move
		/// from 6 to 4. If that step throws, the batch is taken as the buffer's final rows.
		/// </summary>
		private void UpdateStatus( PipelineBuffer buffer, IStatus[] result )
		{
			IDTSInput100 input = ComponentMetaData.InputCollection[0];
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

			int length = result.Length;

			StringBuilder allErrMsgs = new StringBuilder();

			// Assume the destination produced a result for every source record
			// Just map them on a one for one basis.
			try
			{
				buffer.CurrentRow -= length - 1;
			}
			catch
			{
				buffer.CurrentRow = buffer.RowCount - length;
			}

			for( int i = 0; i < length; i++ )
			{
				IStatus item = result[i];
				if( EnableDiagnostics )
					UpdateStatusDiagnostics( item );
				int errorCode = -1;

				if( item.Code == 0 )
				{
					// Only successful results count toward rows written.
					IncrementRowsWritten( 1 );

					if( m_iIdColIndex != -1 )
					{
						if( !string.IsNullOrEmpty( item.ID ) )
							buffer[m_iIdColIndex] = new Guid( item.ID );
					}
				}
				else
				{
					string strMessage = item.Message;
					switch( input.ErrorRowDisposition )
					{
					// Redirected rows get the error message in the error column, and their code is
					// passed to DirectErrorRow below.
					case DTSRowDisposition.RD_RedirectRow:
						m_componentHelper.SetErrorColumn( buffer, m_iErrorColIndex, strMessage );
						errorCode = item.Code;
						break;

					case DTSRowDisposition.RD_FailComponent:
						// The row number is 1-based in the message, so buffer row 4 is reported as
						// "Row 5". Rows under any other disposition leave no trace here.
						allErrMsgs.Append( Environment.NewLine )
							.Append( "Row " )
							.Append( buffer.CurrentRow + 1 )
							.Append( ": " )
							.Append( strMessage );
						break;
					}
				}
				// When redirection is on, every row in the batch goes to the error output,
				// successful ones included with code -1. Because that is the only output,
				// downstream components receive both kinds of row.
				if( input.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow )
					buffer.DirectErrorRow( output.ID, errorCode, -1 );

				buffer.NextRow();
			}

			try
			{
				// Steps back onto the batch's last row so the NextRow loop in ProcessInput
				// continues with the first unread row.
				buffer.CurrentRow--;
			}
			catch
			{
			}

			// The throw comes after the loop, so every row has already been handled before the
			// component fails.
			if( input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent
				&& allErrMsgs.Length > 0 )
				throw new Exception( allErrMsgs.ToString() );
		}

		/// <summary>
		/// Only results of the concrete Status type carry mismatch details; any other IStatus is
		/// skipped.
		/// </summary>
		private void UpdateStatusDiagnostics( IStatus item )
		{
			Status status = item as Status;
			if( status == null )
				return;
			foreach( var ignoreUnchangedMismatch in status.IgnoreUnchangedMismatches )
				m_componentHelper.FireInformation( GetIgnoreUnchangedMismatchMessage( ignoreUnchangedMismatch ) );
		}

		internal static string GetIgnoreUnchangedMismatchMessage( IgnoreUnchangedMismatch item )
		{
			return string.Format( CultureInfo.InvariantCulture,
				"CrmDestination.UpdateStatus - {0} Attribute: {1}, Id: {2}, Type: {3}{4}, Existing: {5}, Update: {6}",
				item.EntityName, item.AttributeName, item.EntityId, item.RawOldValueType, string.Empty, item.OldValue, item.NewValue );
		}

		/// <summary>
		/// Creates a new entity for each row and copies every mapped column into it. A null is
		/// written explicitly unless IgnoreNullValue is set, in which case that attribute is left
		/// untouched. Hashtable iteration order is not defined, so attributes are set in no fixed
		/// order.
		/// </summary>
		private object ConvertRowToEntity( PipelineBufferWS buffer )
		{
			object entity = m_targetEntity.NewEntity();
			foreach( DictionaryEntry item in m_inputColumnIndex )
			{
				object value = GetBufferValue( buffer, ( int )item.Value );
				if( value != null || !m_ignoreNullValue )
					m_targetEntity.SetAttributeValue( entity, ( string )item.Key, value );
			}
			return entity;
		}

		private object GetBufferValue( PipelineBufferWS buffer,
			int index )
		{
			// For blob columns the buffer returns a BlobColumn object,
			// so return the data as an array of bytes instead.
			object retVal = null;
			// Null columns return null before the column type is read.
			if( buffer.IsNull( index ) )
				return retVal;
			DataType meshed = buffer.GetColumnType( index );
			if( meshed == DataType.DT_IMAGE || meshed == DataType.DT_NTEXT || meshed == DataType.DT_TEXT )
			{
				BlobColumn v = ( BlobColumn )buffer.Wrapped[index];
				// Reads the whole blob from offset 0, so text columns are also passed on as byte
				// arrays.
				retVal = v.GetBlobData( 0, ( int )v.Length );
			}
			else
				retVal = buffer[index];

			return retVal;
		}

		#endregion

		/// <summary>
		/// These numeric values are what the Action property stores. Every switch over this enum
		/// throws on any value not listed.
		/// </summary>
		public enum ActionTypes
		{
			Create = 0,
			Update = 1,
			Delete = 2,
			Upsert = 3,
		}

		/// <summary>
		/// These strings are the property and column names saved in packages, and every lookup uses
		/// them, so changing one breaks how properties are found. ErrorId names both the output
		/// column and the SpecialColumn attribute on the class.
		/// </summary>
		internal static class Consts
		{
			public const string CrmConnection = "DYNAMICS-CRM";
			public const string DtsComponentDesigner = "DtsComponentDesigner";
			public const string Entity = "DestinationEntity";
			public const string Action = "Action";
			public const string IgnoreMissingId = "IgnoreMissingIdentifier";
			public const string ErrorId = "Id";
			public const string DetectDuplicate = "DetectDuplicate";
			public const string BatchSize = "BatchSize";
			public const string MultiMatch = "MultipleMatch";
			public const string IgnoreUnchanged = "IgnoreUnchanged";
			public const string EnableDiagnostics = "EnableDiagnostics";
			public const string UpsertMatch = "UpsertMatch";
			public const string UpsertKeys = "UpsertAlternateKeys";
			public const string IgnoreNullValue = "IgnoreNullValue";
		}
	}
}
