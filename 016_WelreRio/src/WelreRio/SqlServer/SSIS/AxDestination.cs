/*
 * Writes rows from an SSIS data flow input into one AX table, inserting, updating or deleting each
 * row according to the Action property. At design time, ProvideComponentProperties builds a fixed
 * layout of one input and one error output, ReinitializeMetaData fills the input's external
 * columns from the table's fields, and Validate checks that layout. At run time,
 * AcquireConnections opens the connection and Axapta session, and PreExecute maps external column
 * names to buffer indexes and creates the table record. ProcessInput then applies each row through
 * PrepareCommandFields, and PostExecute flushes buffered inserts and drops the per-run state.
 * Failing rows follow the input's error row disposition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{

	/// <summary>
	/// Destination adapter that also lists selectable table names through
	/// ITableNamesProvider.GetTables, filtered by the selected action.
	/// </summary>
	[ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DataFlowDynamic]
	[DtsPipelineComponent(ComponentType = ComponentType.DestinationAdapter, IconResource = "Dynamics.AxDestination.Icon.ico",
		 LocalizationType = typeof(AxDestination)
		)]
	public class AxDestination : PipelineComponentEx, ITableNamesProvider
	{
		/// <summary>
		/// AxConnection must be the same name in SetRuntimeConnection and AcquireConnections. In
		/// the statement templates only {0} is filled by string.Format, and %1 stays in the text
		/// passed to ExecuteStmt.
		/// </summary>
		internal static class Consts
		{
			public const string AxConnection = "DYNAMICS-AX";
			public const string Table = "DestinationTable";
			public const string Action = "Action";
			public const string RecIdField = "RECID";
			public const string DeleteStmt_1P = "delete_from %1 where %1.recid == {0}";
			public const string SelectUpdateStmt_1P = "select forupdate * from %1 where %1.recid == {0}";
			public const string RecordInsertList = "RecordInsertList";
			public const string ArraySize = "ArraySize";
		}

		/// <summary>
		/// Values of the Action custom property; Create (0) is both the property's initial value
		/// and the fallback of the Action getter.
		/// </summary>
		public enum ActionTypes
		{
			Create = 0,
			Update,
			Delete
		}

		//! connection
		protected WelreRio.Dynamics.AX.IConnection m_connection; // acquired connection
		/// <summary>
		/// Created once in the constructor and used for property reads, error column writes and
		/// metadata refresh.
		/// </summary>
		ComponentHelper helper;
		/// <summary>
		/// Session built over the connection in AcquireConnections; PreExecute, the row methods and
		/// PostExecute all use it.
		/// </summary>
		WelreRio.Dynamics.AX.Axapta axapta;

		//! executing data
		string cache_tables_conn = string.Empty;
		List<string> cache_tables;
		/// <summary>
		/// Buffer index of the error description column, resolved in PreExecute and reset to -1 in
		/// PostExecute.
		/// </summary>
		int errorBufferColumnIndex = -1;
		/// <summary>
		/// Maps each external column name (the AX field name) to its buffer index, one entry per
		/// mapped input column.
		/// </summary>
		Hashtable fieldBufferColumnIndexes;
		/// <summary>
		/// Maps the same names to the column's ArraySize property, which is 1 when the property is
		/// absent.
		/// </summary>
		Hashtable arraySizes;
		/// <summary>
		/// Table record reused for every row of the run.
		/// </summary>
		WelreRio.Dynamics.AX.AxaptaRecord rowset;
		/// <summary>
		/// RecordInsertList that buffers created rows; when it is null, InsertRecord inserts each
		/// row directly.
		/// </summary>
		WelreRio.Dynamics.AX.AxaptaObject rowsetExec;

		public AxDestination()
			: base()
		{
			this.helper = new ComponentHelper( this );
		}

		public override void Initialize()
		{
			base.Initialize();

			// A component with no custom properties has not been through
			// ProvideComponentProperties, so there are no Table or Action properties to attach
			// converters to.
			if( ComponentMetaData.CustomPropertyCollection.Count == 0 )
				return;

			try
			{
				helper.SetComponentObjectReference();

				// Table always exists after ProvideComponentProperties, while Action is
				// null-checked before its converter is set.
				helper.GetProperty( Consts.Table ).TypeConverter = Utils.GetTableEditor();
				var p = helper.GetProperty( Consts.Action );
				if( p != null )
					p.TypeConverter = typeof( ActionTypes ).AssemblyQualifiedName;
			}
			catch( ApplicationException ex )
			{
				bool cancel;
				// An ApplicationException is reported with its message and turned into an HRESULT
				// failure; any other exception is ignored.
				ErrorSupport.FireErrorWithArgs( -1073548540, out cancel, ex.Message );
				throw new PipelineComponentHResultException( -1073741774 );
			}
			catch( Exception )
			{
			}
		}

		public override void ProcessInput( int inputID, PipelineBuffer buffer )
		{
			base.ProcessInput( inputID, buffer );

			try
			{
				// Read once per buffer rather than once per row.
				ActionTypes action = Action;

				IDTSOutput100 errorOutput = ComponentMetaData.OutputCollection[ 0 ];
				IDTSInput100 input = ComponentMetaData.InputCollection[ 0 ];
				// In Delete mode, ReinitializeMetaData creates only the RECID external column, so
				// the first input column names the key used for deletes.
				IDTSExternalMetadataColumn100 retColumn = input.ExternalMetadataColumnCollection
					.GetObjectByID( input.InputColumnCollection[ 0 ].ExternalMetadataColumnID );

				while( buffer.NextRow() )
				{
					try
					{
						switch( action )
						{
							case ActionTypes.Create:
								InsertRecord( buffer );
								break;
							case ActionTypes.Update:
								UpdateRecord( buffer );
								break;
							case ActionTypes.Delete:
								long recid = Convert.ToInt64( AppendArrayBufferValues( buffer,
									(int) fieldBufferColumnIndexes[ retColumn.Name ] ) );
								// For recid 5637144576 the statement becomes "delete_from %1 where
								// %1.recid == 5637144576".
								rowset.ExecuteStmt( string.Format( Consts.DeleteStmt_1P, recid ) );
								break;
							default:
								throw new Exception( string.Format( Res.Common.UnhandledType_1P, action ) );
						}

						// Reached only when the action did not throw, so redirected or ignored
						// rows are not counted.
						IncrementRowsWritten( 1 );
					}
					catch( Exception ex )
					{
						// FailComponent rethrows to the outer handler, RedirectRow writes the
						// message into the error column and sends the row to the error output, and
						// IgnoreFailure drops the row.
						switch( input.ErrorRowDisposition )
						{
							case DTSRowDisposition.RD_FailComponent:
								throw;
							case DTSRowDisposition.RD_RedirectRow:
								helper.SetErrorColumn( buffer, errorBufferColumnIndex, ex.Message );
								buffer.DirectErrorRow( errorOutput.ID, 1, -1 );
								break;
							case DTSRowDisposition.RD_IgnoreFailure:
								break;
						}
					}
				}
			}
			catch( Exception ex )
			{
				bool cancel;
				// Any failure that reaches here, including a rethrown row error, fires one error
				// with the message and one with the component's identification string, then stops
				// the component.
				ErrorSupport.FireErrorWithArgs( -1073548540, out cancel, Utils.GetExceptionMessage( ex, null ) );
				ErrorSupport.FireErrorWithArgs( -1071607559, out cancel, ComponentMetaData.IdentificationString );
				throw new PipelineComponentHResultException( -1071607559 );
			}
		}

		public override DTSValidationStatus Validate()
		{
			helper.VerifyLicensed();

			DTSValidationStatus ret = base.Validate();
			if( ret == DTSValidationStatus.VS_ISCORRUPT )
				return ret;

			// The input and output counts are fixed by ProvideComponentProperties and the
			// unsupported methods below; any other count is reported as VS_ISCORRUPT.
			if( ComponentMetaData.InputCollection.Count != 1 )
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs( -1071636454, out cancel, 1 );
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			if( ComponentMetaData.OutputCollection.Count != 1 )
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs( -1071636456, out cancel, 1 );
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			int errorRowDisposition = -1;
			int truncationRowDisposition = -1;
			if( !GetErrorOutputInfo( ref errorRowDisposition, ref truncationRowDisposition ) )
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs( -939524088, out cancel, ComponentMetaData.InputCollection[ 0 ].ID );
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			// A missing table or an input with no mapped columns returns VS_ISBROKEN, which the
			// user can fix by editing the component, while layout mismatches return VS_ISCORRUPT.
			if( string.IsNullOrEmpty( Table ) )
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs( -1073548540, out cancel, Res.Common.DestinationTableNotSpecified );
				return DTSValidationStatus.VS_ISBROKEN;
			}

			// When connected with external validation on, an input without external columns asks
			// the designer for new metadata, which leads to ReinitializeMetaData.
			if( m_connection != null && ComponentMetaData.ValidateExternalMetadata &&
				ComponentMetaData.InputCollection[ 0 ].ExternalMetadataColumnCollection.Count == 0 )
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;

			IDTSInput100 input = ComponentMetaData.InputCollection[ 0 ];

			if( input.InputColumnCollection.Count == 0 )
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs( -1073548540, out cancel,
					string.Format( Res.Common.ColumnsNotMapped_1P, input.Name ) );
				return DTSValidationStatus.VS_ISBROKEN;
			}

			return ret;
		}

		public override void PreExecute()
		{
			base.PreExecute();

			IDTSInput100 input = ComponentMetaData.InputCollection[ 0 ];
			IDTSOutput100 errorOutput = ComponentMetaData.OutputCollection[ 0 ];
			// Resolves where the error description goes for redirected rows.
			errorBufferColumnIndex = helper.GetColumnBufferIndex( input.Buffer, errorOutput, Constants.ErrorColumn );

			int count = input.InputColumnCollection.Count;
			fieldBufferColumnIndexes = new Hashtable();
			arraySizes = new Hashtable();
			for( int i = 0; i < count; i++ )
			{
				IDTSInputColumn100 column = input.InputColumnCollection[ i ];
				IDTSExternalMetadataColumn100 eColumn = input.ExternalMetadataColumnCollection
					.GetObjectByID( column.ExternalMetadataColumnID );

				// Keys are external column names, so PrepareCommandFields sets AX fields by name
				// whatever the input columns are called.
				fieldBufferColumnIndexes[ eColumn.Name ] =
					BufferManager.FindColumnByLineageID( input.Buffer, column.LineageID );

				// Defaults to 1 when the external column has no ArraySize property, which makes
				// the value a plain field.
				int arraySize = eColumn.CustomPropertyCollection.GetValue( Consts.ArraySize, 1 );
				arraySizes[ eColumn.Name ] = arraySize;
			}

			// Uses axapta, so AcquireConnections must have run before PreExecute.
			rowset = axapta.CreateAxaptaRecord( Table );
			switch( Action )
			{
				case ActionTypes.Create:
					int tableId = m_connection.GetTableId( Table );
					// Only when SupportsInsertList returns true is a RecordInsertList created.
					// Rows are then only buffered by "add" and are written by "insertDatabase" in
					// PostExecute, so a failure there is not tied to any single row.
					if( SupportsInsertList( tableId ) )
						rowsetExec = axapta.CreateAxaptaObject( Consts.RecordInsertList, tableId );
					break;
			}
		}

		public override void PostExecute()
		{
			base.PostExecute();
			if( rowsetExec != null )
			{
				// Writes all rows buffered by InsertRecord in one call, after ProcessInput has
				// already counted each of them as written.
				rowsetExec.Call( "insertDatabase" );
				rowsetExec.Dispose();
				rowsetExec = null;
			}
			if( rowset != null )
			{
				rowset.Dispose();
				rowset = null;
			}
			// Cleared so the next run rebuilds them in PreExecute.
			fieldBufferColumnIndexes = null;
			arraySizes = null;

			errorBufferColumnIndex = -1;
		}

		public override void AcquireConnections( object transaction )
		{
			// A second acquire without an intervening ReleaseConnections fails.
			if( m_connection != null )
			{
				bool cancel;
				ErrorSupport.FireError( -1071636470, out cancel );
				throw new PipelineComponentHResultException( -1071636470 );
			}

			IDTSRuntimeConnection100 cm;
			try
			{
				// An unknown connection name throws here and is reported as a missing runtime
				// connection.
				cm = ComponentMetaData.RuntimeConnectionCollection[ Consts.AxConnection ];
			}
			catch( Exception )
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs( -1071611878, out cancel, Consts.AxConnection );
				throw new PipelineComponentHResultException( -1071611878 );
			}

			IDTSConnectionManager100 cmWrapper = cm.ConnectionManager;
			if( cmWrapper == null )
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs( -1071611877, out cancel, cm.ConnectionManagerID );
				throw new PipelineComponentHResultException( -1071611877 );
			}

			try
			{
				WelreRio.Dynamics.AX.IConnection conn =
					(WelreRio.Dynamics.AX.IConnection) cmWrapper.AcquireConnection( null );
				// m_connection is set only after Connect succeeds, so on failure it stays null and
				// Validate and ReinitializeMetaData treat the component as unconnected.
				axapta = new WelreRio.Dynamics.AX.Axapta( (IDisposable) conn.Connect() );
				m_connection = conn;
			}
			catch( Exception ex )
			{
				helper.HandleAcquireConnectionError( ex );
			}
		}

		public override void ReleaseConnections()
		{
			// Closing and clearing m_connection lets AcquireConnections run again.
			if( m_connection != null )
			{
				m_connection.Close();
				m_connection = null;
			}
		}

		/// <summary>
		/// Empty string when the property is unset, which Validate and ReinitializeMetaData reject.
		/// </summary>
		internal string Table => helper.GetPropertyAsString( Consts.Table, string.Empty, null, null, null );

		internal ActionTypes Action
		{
			get
			{
				// Falls back to Create when the property is missing or its value does not cast.
				ActionTypes action = ActionTypes.Create;
				try
				{
					action = (ActionTypes) helper.GetProperty( Consts.Action ).Value;
				}
				catch( Exception )
				{
				}
				return action;
			}
		}

		object AppendArrayBufferValues( PipelineBuffer buff, int ordinal )
		{
			// A null cell gives DBNull; blob columns are read whole into a string, and other
			// values are returned as the buffer holds them.
			object rv = DBNull.Value;
			if( buff.IsDbNull( ordinal ) )
				return rv;

			rv = buff[ ordinal ];
			if( rv is BlobColumn blobColumn )
			{
				switch( blobColumn.ColumnInfo.DataType )
				{
					case DataType.DT_IMAGE:
						// Binary blobs become Base64 text; for example, bytes 01 02 03 give
						// "AQID".
						rv = Convert.ToBase64String( blobColumn.GetBlobData( 0, (int) blobColumn.Length ) );
						break;
					case DataType.DT_TEXT:
						// DT_TEXT is decoded with the column's code page and DT_NTEXT as UTF-16
						// little-endian; any other blob type throws.
						rv = System.Text.Encoding.GetEncoding( blobColumn.ColumnInfo.CodePage ).GetString( blobColumn.GetBlobData( 0, (int) blobColumn.Length ) );
						break;
					case DataType.DT_NTEXT:
						rv = System.Text.Encoding.Unicode.GetString( blobColumn.GetBlobData( 0, (int) blobColumn.Length ) );
						break;
					default:
						throw new Exception( "AppendArrayBufferValues: " + Res.Common.UnableToTranslateDataType );
				}
			}

			return rv;
		}

		///<summary>insert record to AX object</summary>
		void InsertRecord( PipelineBuffer pip )
		{
			// initValue runs on the reused record before this row's fields are set over it.
			rowset.Call( "initValue" );

			foreach( DictionaryEntry de in PrepareCommandFields( pip ) )
				rowset.set_Field( (string) de.Key, de.Value );

			if( rowsetExec != null )
				rowsetExec.Call( "add", rowset.Wrapped );
			else
				rowset.Call( "insert" );
		}

		///<summary>update record in AX object</summary>
		void UpdateRecord( PipelineBuffer pip )
		{
			Hashtable fields = PrepareCommandFields( pip );
			object recid = fields[ Consts.RecIdField ];
			// RECID must be among the mapped columns; PrepareCommandFields normalizes its key, so
			// any casing of the column name works.
			if( recid == null )
				throw new Exception( string.Format( Res.Common.FailedGetField_1P, Consts.RecIdField ) );

			// Select, field assignment and update run in one TTS transaction; any failure aborts
			// it and rethrows, so ProcessInput applies the row disposition.
			axapta.TTSBegin();
			try
			{
				rowset.Call( "initValue" );
				rowset.ExecuteStmt( string.Format( Consts.SelectUpdateStmt_1P, recid ) );

				if( !rowset.Found )
					throw new Exception( string.Format( Res.AxDestination.RecordNotFound_1P, recid ) );

				// RECID is assigned too, with the same value it was selected by.
				foreach( DictionaryEntry de in fields )
					rowset.set_Field( (string) de.Key, de.Value );

				rowset.Call( "update" );
				axapta.TTSCommit();
			}
			catch
			{
				axapta.TTSAbort();
				throw;
			}
		}

		Hashtable PrepareCommandFields( PipelineBuffer pip )
		{
			// Builds a field-name-to-value table for one row from every mapped column.
			Hashtable ht = new Hashtable();

			foreach( DictionaryEntry de in fieldBufferColumnIndexes )
			{
				string key = (string) de.Key;
				object value = AppendArrayBufferValues( pip, (int) de.Value );
				int arraySize = (int) arraySizes[ key ];

				// A key equal to RECID in any casing is stored as RECID with its value converted
				// to long; for example, "RecId" with 42 gives RECID = 42L.
				if( key.Equals( Consts.RecIdField, StringComparison.OrdinalIgnoreCase ) )
				{
					key = Consts.RecIdField;
					value = Convert.ToInt64( value );
				}

				if( arraySize == 1 )
					ht[ key ] = value;
				else
				{
					// Array fields arrive as one text with CRLF-separated lines, and line i
					// becomes key plus (i+1). For key Dim and "A\r\n\r\nC" this gives Dim1 = "A"
					// and Dim3 = "C", while the empty line is skipped and Dim2 is left unset. The
					// number of keys follows the line count, not arraySize.
					var ss = value.ToString().Split( new[] { "\r\n" }, StringSplitOptions.None );
					for( int i = 0, n = ss.Length; i < n; i++ )
					{
						if( string.IsNullOrEmpty( ss[ i ] ) )
							continue;
						string key2 = string.Format( "{0}{1}", key, 1 + i );
						ht[ key2 ] = ss[ i ];
					}
				}
			}

			return ht;
		}

		bool SupportsInsertList( int tableId )
		{
			var supportsInsertList = false;
			// Asks a ReflectionPermissionsCheck object for the table whether
			// hasUserCreatePermissionsToTable holds; any failure counts as false, and the object
			// is disposed either way.
			using( var raicl = axapta.CreateAxaptaObject( "ReflectionPermissionsCheck", tableId ) )
				try
				{
					supportsInsertList = (bool) raicl.Call( "hasUserCreatePermissionsToTable" );
				}
				catch
				{
				}

			return supportsInsertList;
		}

		string[] ITableNamesProvider.GetTables( Microsoft.SqlServer.Dts.Runtime.ConnectionManager cm )
		{
			// The cache key pairs the first runtime connection's manager ID with the action, so
			// changing either refetches the list.
			string id = string.Format( "{0}:{1}", ComponentMetaData.RuntimeConnectionCollection[ 0 ].ConnectionManagerID, Action );

			if( id == cache_tables_conn )
				return cache_tables.ToArray();

			var res = new List<string>();

			// connect
			WelreRio.Dynamics.AX.IConnection conn = (WelreRio.Dynamics.AX.IConnection) cm.AcquireConnection( null );
			// Opens its own connection from the passed manager and closes it in finally,
			// independent of m_connection.
			conn.Connect();
			try
			{
				// Each action passes its own access value to GetTables, so the list depends on the
				// action.
				int access = 0;
				switch( Action )
				{
					case ActionTypes.Create:
						access = 3;
						break;
					case ActionTypes.Update:
						access = 2;
						break;
					case ActionTypes.Delete:
						access = 4;
						break;
					default:
						throw new Exception( string.Format( Res.Common.UnhandledType_1P, Action ) );
				}

				res.AddRange( conn.GetTables( access ) );
				res.Sort();

				// The cache keeps the sorted list, and each caller receives a copy through
				// ToArray.
				cache_tables = res;
				cache_tables_conn = id;
			}
			finally
			{
				conn.Close();
			}

			return res.ToArray();
		}

		#region ProvideComponentProperties
		[Browsable( false )]
		public static string ComponentDescription => Res.AxDestination.Description;

		[Browsable( false )]
		public static string ComponentDisplayName => Res.AxDestination.DisplayName;

		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			// Starts from an empty layout, so repeated calls produce the same single input, error
			// output and two properties.
			RemoveAllInputsOutputsAndCustomProperties();
			ComponentMetaData.ValidateExternalMetadata = true;

			helper.SetDescriptionAndContactInfo( Res.AxDestination.Description );
			helper.SetRuntimeConnection( Consts.AxConnection, Res.AxDestination.ConnectionDescription );
			helper.SetComponentObjectReference();

			// Table accepts property expressions (CPET_NOTIFY); Action does not.
			ComponentMetaData.CustomPropertyCollection
							.New( Consts.Table, Res.AxDestination.TableDescription, string.Empty,
								DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT )
							.TypeConverter = Utils.GetTableEditor();

			ComponentMetaData.CustomPropertyCollection
							.New( Consts.Action, Res.AxDestination.ActionDescription, ActionTypes.Create,
								DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT )
							.TypeConverter = typeof( ActionTypes ).AssemblyQualifiedName;

			// add input
			IDTSInput100 input = ComponentMetaData.InputCollection.New();
			input.Name = Res.AxDestination.InputName;
			input.HasSideEffects = true;
			input.ExternalMetadataColumnCollection.IsUsed = true;
			input.ErrorOrTruncationOperation = Constants.ErrorOrTruncationOperation;
			// A new input fails the component on a row error until another disposition is chosen.
			input.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
			ComponentMetaData.UsesDispositions = true;

			// add error output
			AddErrorOutput( Res.AxDestination.ErrorOutput, input.ID, 1 );

			// The error output is output 0, the one PreExecute and ProcessInput read.
			helper.AddErrorDescriptionToErrorOutput( ComponentMetaData.OutputCollection[ 0 ] );
		}

		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			string table = Table;
			if( string.IsNullOrEmpty( table ) )
				throw new PipelineComponentHResultException( Res.Common.DestinationTableNotSpecified, -1071628250 );

			if( m_connection == null )
				throw new PipelineComponentHResultException( Res.Common.NoConnectionForMetadata, -1071628250 );

			// Requires an acquired connection, because fields are read from the table through it.
			var fields = m_connection.GetTableFields( table );
			var action = Action;
			var columns = new List<RefreshColumn>();
			for( int i = 0, n = fields.Length; i < n; i++ )
			{
				var f = fields[ i ];
				// Create keeps fields whose Rights is 2 or more, Update also keeps RECID whatever
				// its Rights so rows can be located, and Delete keeps RECID only.
				switch( action )
				{
					case ActionTypes.Create:
						if( f.Rights < 2 )
							continue;
						break;
					case ActionTypes.Update:
						if( f.Rights < 2 && !f.Name.Equals( Consts.RecIdField, StringComparison.OrdinalIgnoreCase ) )
							continue;
						break;
					case ActionTypes.Delete:
						if( !f.Name.Equals( Consts.RecIdField, StringComparison.OrdinalIgnoreCase ) )
							continue;
						break;
					default:
						throw new Exception( string.Format( Res.Common.UnhandledType_1P, action ) );
				}

				WelreRio.Dynamics.AX.Connection.GetDtsTypeFromField( f,
					out DataType type, out int length, out int precision, out int scale, out int codepage );

				// ArraySize is stored on each external column for PreExecute to read back.
				columns.Add( new RefreshColumn
				{
					Name = f.Name,
					DataType = type,
					Length = length,
					Precision = precision,
					Scale = scale,
					CodePage = codepage,
					Properties = new[] { new PropertyDefinition { Name = Consts.ArraySize, Value = f.ArraySize } }
				} );
			}

			helper.RefreshExternalColumns( columns, true );
		}
		#endregion

		#region Unsupported methods
		/// <summary>
		/// Inputs and outputs are fixed at one each, which Validate requires, so adding or removing
		/// inputs, outputs or output columns fires an error and throws.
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

		public override IDTSOutputColumn100 InsertOutputColumnAt( int outputID, int outputColumnIndex, string name, string description )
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

		public override void SetOutputColumnDataTypeProperties( int outputID, int outputColumnID,
			DataType dataType, int length, int precision, int scale, int codePage )
		{

			// Data type settings for output columns are applied as given, without checks.
			ComponentMetaData.OutputCollection.GetObjectByID( outputID ).OutputColumnCollection.GetObjectByID( outputColumnID )
				.SetDataTypeProperties( dataType, length, precision, scale, codePage );
		}
		#endregion
	}
}
