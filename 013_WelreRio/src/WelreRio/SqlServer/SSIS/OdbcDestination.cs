/*
 * Writes the rows of a data flow to a database table through an ODBC connection. At design time it
 * builds one input, one error output and custom properties for the table, batch size, timeout and
 * batch mode. Validate checks that shape and, when a connection is held, checks each column
 * mapping against the live table. AcquireConnections stores the OdbcConnection in
 * m_currentConnection, which validation, metadata refresh and the writer all read, and
 * ReleaseConnections disposes it. At run time PreExecute sets up OdbcDestinationWriter,
 * ProcessInput hands it each buffer and counts the rows written, and PostExecute disposes it.
 * Table names for the editor come from the connection's schema and are cached per connection
 * manager ID.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.Odbc;
    using System.Globalization;
    using System.Threading;
    using System.Runtime.InteropServices;
    using Microsoft.SqlServer.Dts.Pipeline;
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
    using Microsoft.SqlServer.Dts.Runtime;
    using Microsoft.SqlServer.Dts.Runtime.Wrapper;
    using WelreRio.SqlServer.SSIS.Attributes;

     
    [DataFlowDynamic]
    [EditorBrowsable( EditorBrowsableState.Never )]
    [DtsPipelineComponent(
        ComponentType = ComponentType.DestinationAdapter,
        IconResource = "OdbcDestination.Icon.ico", 
        LocalizationType = typeof(OdbcDestination))]
    [ComVisible( false )]
    public class OdbcDestination : PipelineComponentEx, ITableNamesProvider
    {
        /// <summary>
        /// Names of the custom properties and of the runtime connection. ProvideComponentProperties
        /// creates them under these names, and Initialize and the accessors look them up by the
        /// same strings. A rename must change both sides, and properties saved under the old name
        /// will no longer be found.
        /// </summary>
        private static class Consts
        {
            public const string DbConnection = "IDbConnection";
            public const string Table = "DestinationTable";
            public const string BatchSize = "BatchSize";
            public const string Timeout = "Timeout";
            public const string BatchMode = "BatchMode";
        }

        /// <summary>
        /// Stored as the BatchMode property. OdbcDestinationWriter.Init sets UseBulkOperations only
        /// for BulkOperations, so ArrayParameter makes the writer run without bulk operations.
        /// </summary>
        internal enum BatchModes
        {
            BulkOperations,
            ArrayParameter
        }
         
        /// <summary>
        /// One writer lives as long as the component. PreExecute configures it from the current
        /// properties and connection, and PostExecute disposes it.
        /// </summary>
        OdbcDestinationWriter           m_writer = new OdbcDestinationWriter();
        ComponentHelper                 m_componentHelper;

        /// <summary>
        /// Set only by AcquireConnections and cleared by ReleaseConnections. While it is null,
        /// validation skips the connection-based checks and ReinitializeMetaData refuses to run.
        /// </summary>
        OdbcConnection                  m_currentConnection;
        /// <summary>
        /// Together with m_cachedTables, caches the table list from GetTables. The list is reused
        /// while the first runtime connection keeps this connection manager ID.
        /// </summary>
        string m_lastConnectionID = string.Empty;
        List<string> m_cachedTables;


        #region Constructor

        public OdbcDestination()
        {
            m_componentHelper = new ComponentHelper( this );
        }

        #endregion

        #region Initialization / Cleanup

        /// <summary>
        /// Re-attaches the table editor and the enum type converter to custom properties that
        /// already exist.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

 
            // A component whose properties ProvideComponentProperties has not yet created has
            // none, so there is nothing to attach to.
            if( ComponentMetaData.CustomPropertyCollection.Count == 0 )
                return;

            try
            {
                m_componentHelper.SetComponentObjectReference();

                
                m_componentHelper.GetProperty( Consts.Table ).TypeConverter = Utils.GetTableEditor();
                
                IDTSCustomProperty100 variable = m_componentHelper.GetProperty( Consts.BatchMode );
                if( variable != null )
                    variable.TypeConverter = typeof( BatchModes ).AssemblyQualifiedName;
            }
            catch( ApplicationException appex )
            {
                // An ApplicationException is reported with its message and rethrown as an HRESULT
                // exception, so the host sees the failure.
                bool bcancel;
                ErrorSupport.FireErrorWithArgs( -1073548540, out bcancel, appex.Message );
                throw new PipelineComponentHResultException( -1073741774 );
            }
            catch( Exception )
            {
            }
        }

        #endregion

        #region ProcessInput

        /// <summary>
        /// The writer returns the number of rows it wrote for this buffer. That count is cast to
        /// int and added to the rows-written counter.
        /// </summary>
        public override void ProcessInput( int inputID, PipelineBuffer buffer )
        {
            base.ProcessInput( inputID, buffer );

            try
            {
                IncrementRowsWritten( ( int ) m_writer.Process( buffer ) );
            }
            catch( Exception ex )
            {
                // A writer failure raises two errors, one with the exception message and one with
                // the component's identification string. It then aborts with an HRESULT exception
                // so the data flow stops.
                bool bcancel;
                ErrorSupport.FireErrorWithArgs( -1073548540, out bcancel, Utils.GetExceptionMessage( ex, null ) );
                ErrorSupport.FireErrorWithArgs( -1071607559, out bcancel, ComponentMetaData.IdentificationString );
                throw new PipelineComponentHResultException( -1071607559 );
            }
        }

        #endregion

        #region Validate

        /// <summary>
        /// Checks run from structural to data-dependent. Shape problems return VS_ISCORRUPT,
        /// missing settings or mappings return VS_NEEDSNEWMETADATA, and an empty external column
        /// list while connected returns VS_ISBROKEN. Otherwise the base status is returned
        /// unchanged.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            m_componentHelper.VerifyLicensed();

            DTSValidationStatus status = base.Validate();
            if( status == DTSValidationStatus.VS_ISCORRUPT )
                return status;

            // Exactly one input and one output (the error output) are required. The Insert/Delete
            // overrides below stop these counts from changing.
            if( ComponentMetaData.InputCollection.Count != 1 )
            {
                bool bcancel;
                ErrorSupport.FireErrorWithArgs( -1071636454, out bcancel, 1 );
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if( ComponentMetaData.OutputCollection.Count != 1 )
            {
                bool bcancel;
                ErrorSupport.FireErrorWithArgs( -1071636456, out bcancel, 1 );
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            int inputID = -1;
            int outputID = -1;
            // GetErrorOutputInfo must find the error output tied to an input; without it the
            // component is treated as corrupt.
            if( !GetErrorOutputInfo( ref inputID, ref outputID ) )
            {
                bool bcancel;
                ErrorSupport.FireErrorWithArgs( -939524088, out bcancel, ComponentMetaData.InputCollection[0].ID );
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if( String.IsNullOrEmpty( Table ) )
            {
                bool bcancel;
                ErrorSupport.FireErrorWithArgs( -1073548540, out bcancel, Res.Common.DestinationTableNotSpecified );
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            // A batch size of zero or below is rejected. BatchSize 1 passes here, and it also
            // turns off the per-column checks in ValidateColumnsMapping.
            if( BatchSize <= 0 )
            {
                bool bcancel;
                ErrorSupport.FireErrorWithArgs( -1071636447, out bcancel, af.S.A.bme(-516183706) );
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            // When a connection is held and external metadata validation is on, an empty external
            // column list returns VS_ISBROKEN without firing an error.
            if( ( m_currentConnection != null ) && ComponentMetaData.ValidateExternalMetadata )
            {
                if( ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.Count == 0 )
                    return DTSValidationStatus.VS_ISBROKEN;
            }

            IDTSInput100 input = ComponentMetaData.InputCollection[0];
            if( input.InputColumnCollection.Count == 0 )
            {
                bool bcancel;
                ErrorSupport.FireErrorWithArgs( -1073548540, out bcancel, String.Format( Res.Common.ColumnsNotMapped_1P, input.Name ) );
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            // With external metadata validation off, the structural checks above are the only ones
            // applied.
            if( ComponentMetaData.ValidateExternalMetadata )
            {
                if( !ValidateColumnsMapping( input ) )
                    return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            return status;
        }

        /// <summary>
        /// Asks UtilsDB.ValidateOdbcConversion, over the live ODBC handle, whether each mapped
        /// input column converts to its external column in Table. Returns true without checking
        /// when there is no connection or when BatchSize is 1.
        /// </summary>
        bool ValidateColumnsMapping(IDTSInput100 input)
        {
            if( ( m_currentConnection == null ) || ( BatchSize == 1 ) )
                return true;

            bool valid = true;
            IntPtr connectionHandle = WelreRio.ODBC.OdbcBulkCopy.GetConnectionHandle( m_currentConnection );
            string quote_char = WelreRio.ODBC.OdbcBulkCopy.GetQuoteChar( m_currentConnection );

            IDTSInputColumnCollection100 inputColumns = input.InputColumnCollection;
            IDTSExternalMetadataColumnCollection100 externalColumns = input.ExternalMetadataColumnCollection;
            int count = inputColumns.Count;
            for( int index = 0; index < count; index++ )
            {
                IDTSInputColumn100 inputColumn = inputColumns[index];
                // An ID of zero means the input column is not mapped to a destination column, so
                // there is nothing to check.
                if( inputColumn.ExternalMetadataColumnID == 0 )
                    continue;

                IDTSExternalMetadataColumn100 externalColumn = externalColumns.GetObjectByID( inputColumn.ExternalMetadataColumnID );
                bool columnValid = UtilsDB.ValidateOdbcConversion( m_currentConnection, connectionHandle, Table, Res.DatabaseDestination.InsertColumn, inputColumn, externalColumn, m_componentHelper, quote_char, true );
                // The loop goes on after a failed column, so every mapped column is checked, and
                // valid stays false once any column fails.
                valid = columnValid & valid;
            }

            return valid;
        }
        #endregion

        #region Runtime

        /// <summary>
        /// Init copies Connection, Table, BatchSize, Timeout and BatchMode into the writer here.
        /// The connection must therefore already be acquired, and property changes made after this
        /// call do not reach the writer.
        /// </summary>
        public override void PreExecute()
        {
            base.PreExecute();

             
            m_writer.Init( this );
        }

        public override void PostExecute()
        {
            base.PostExecute();

            m_writer.Dispose();
        }

        #endregion

        #region Connections
        /// <summary>
        /// Refuses to run while a connection is already held, so ReleaseConnections must come
        /// between two acquisitions.
        /// </summary>
        public override void AcquireConnections( object transaction )
        {
            if( m_currentConnection != null )
            {
                bool bcancel;
                ErrorSupport.FireError( -1071636470, out bcancel );
                throw new PipelineComponentHResultException( -1071636470 );
            }

            IDTSRuntimeConnection100 rtConnection;
            try
            {
                // Looks up the runtime connection by the name registered in
                // ProvideComponentProperties. A failed lookup throws, and the catch turns it into
                // an error that names the connection.
                rtConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.DbConnection];
            }
            catch( Exception )
            {
                bool bcancel;
                ErrorSupport.FireErrorWithArgs( -1071611878, out bcancel, Consts.DbConnection );
                throw new PipelineComponentHResultException( -1071611878 );
            }

            IDTSConnectionManager100 iconnection = rtConnection.ConnectionManager;
            if( iconnection == null )
            {
                bool bcancel;
                ErrorSupport.FireErrorWithArgs( -1071611877, out bcancel, rtConnection.ConnectionManagerID );
                throw new PipelineComponentHResultException( -1071611877 );
            }

            ConnectionManager connection = Utils.GetConnectionManager( iconnection );
            // If the connection manager's connection object is not an OdbcConnection, the cast
            // gives null, which is rejected below with the manager's creation name.
            m_currentConnection = Utils.GetConnection( connection ) as OdbcConnection;

            if( m_currentConnection == null )
            {
                bool bcancel;
                ErrorSupport.FireErrorWithArgs( -1071611874, out bcancel, Consts.DbConnection, Res.OdbcDestination.ConnectionDescription, connection.CreationName );
                throw new PipelineComponentHResultException( -1071611874 );
            }
        }
        

        public override void ReleaseConnections()
        {
            if( m_currentConnection != null )
            {
                // Nulling the field lets the next AcquireConnections pass its already-held check.
                m_currentConnection.Dispose();
                m_currentConnection = null;
            }
        }
        #endregion

        #region IDTSComponentMetaData Methods

        /// <summary>
        /// Rebuilds the component from scratch. It clears everything, then creates the connection
        /// slot and four custom properties with defaults of 10000 rows per batch, a timeout of 30
        /// and BulkOperations mode. Last it adds one input and that input's error output.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();
             
            RemoveAllInputsOutputsAndCustomProperties();  
			ComponentMetaData.ValidateExternalMetadata = true;

            m_componentHelper.SetDescriptionAndContactInfo( Res.OdbcDestination.Description );

            m_componentHelper.SetRuntimeConnection( Consts.DbConnection, Res.OdbcDestination.ConnectionDescription );
            m_componentHelper.SetComponentObjectReference();

            // Only Table is CPET_NOTIFY, so it is the only property a property expression can set.
            ComponentMetaData.CustomPropertyCollection.New( Consts.Table, Res.OdbcDestination.TableDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT ).TypeConverter = Utils.GetTableEditor();
            ComponentMetaData.CustomPropertyCollection.New( Consts.BatchSize, Res.OdbcDestination.BatchSizeDescription, 10000, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT ); 
            ComponentMetaData.CustomPropertyCollection.New( Consts.Timeout, Res.OdbcDestination.TimeoutDescription, 30, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT );
            ComponentMetaData.CustomPropertyCollection.New( Consts.BatchMode, Res.OdbcDestination.BatchModeDescription, BatchModes.BulkOperations, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT ).TypeConverter = typeof( BatchModes ).AssemblyQualifiedName;

            IDTSInput100 input = ComponentMetaData.InputCollection.New();
            input.Name = Res.OdbcDestination.InputName;
            // HasSideEffects marks the input as doing work of its own, so the engine keeps the
            // component even though it has no consumed output.
            input.HasSideEffects = true;
			input.ExternalMetadataColumnCollection.IsUsed = true;
			input.ErrorOrTruncationOperation = af.S.A.bme(-516221352);
			// Error rows go to the error output by default, which relies on UsesDispositions and
			// on the error output added below.
			input.ErrorRowDisposition = DTSRowDisposition.RD_RedirectRow;


            ComponentMetaData.UsesDispositions = true;

            // The error output is bound to the input's ID. Validate later requires
            // GetErrorOutputInfo to find this pairing.
            AddErrorOutput(  Res.OdbcDestination.ErrorOutput, input.ID, 1  );
            m_componentHelper.AddErrorDescriptionToErrorOutput( ComponentMetaData.OutputCollection[0] );
        }

        /// <summary>
        /// Needs a destination table and an acquired connection, and throws if either is missing.
        /// External columns are read from the table using the ANSI code page of the component's
        /// locale, then passed to RefreshExternalColumns. For example, LocaleID 1033 gives code
        /// page 1252.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            String dest_table = Table;
            if( String.IsNullOrEmpty( dest_table ) )
                throw new PipelineComponentHResultException( Res.Common.DestinationTableNotSpecified, -1071628250 );

            if( m_currentConnection == null )
                throw new PipelineComponentHResultException( Res.Common.NoConnectionForMetadata, -1071628250 );

            RefreshColumn[] columns = UtilsDB.GetOdbcExternalColumns( m_currentConnection, new DatabaseDetermine(m_currentConnection), dest_table, new CultureInfo( ComponentMetaData.LocaleID ).TextInfo.ANSICodePage, null );
            m_componentHelper.RefreshExternalColumns( columns, true );
        }

        #endregion

        #region User Interface

        /// <summary>
        /// Serves the table editor. If the first runtime connection's manager ID matches the ID
        /// stored by the last successful call, the cached list is returned without querying.
        /// Otherwise a connection is taken from cm, its table schema is read, and the result is
        /// cached under that ID.
        /// </summary>
        string[] ITableNamesProvider.GetTables( ConnectionManager cm )
        {
            string cm_id = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;

            var res = m_lastConnectionID != cm_id;
 
            if( !res )
            {
                return m_cachedTables.ToArray();
            }
            else
            {
                List<string> list = new List<string>();

                
                // This connection is disposed in the finally block and is separate from
                // m_currentConnection.
                OdbcConnection oc = Utils.GetConnection( cm ) as OdbcConnection;
                if( oc == null )
                {
                    bool bcancel;
                    ErrorSupport.FireErrorWithArgs( -1071611874, out bcancel, Consts.DbConnection, Res.OdbcDestination.ConnectionDescription, cm.CreationName );
                    throw new PipelineComponentHResultException( -1071611874 );
                }

                try
                {
                    string quote_char = WelreRio.ODBC.OdbcBulkCopy.GetQuoteChar( oc );

                    foreach( DataRow r in oc.GetSchema( af.S.A.bme(-516223135) ).Rows )
                    {
                        // A row is kept only if its fourth column, uppercased, equals a fixed
                        // value; every other row is skipped.
                        if( ( ( string ) r[3] ).ToUpper() != af.S.A.bme(-516223204) )
                            continue;
                        // The name in the third column is wrapped with the driver's quote
                        // character. A non-empty schema from the second column is then put in
                        // front, using the same quote character.
                        string item = string.Format( af.S.A.bme(-516270301), quote_char, ( string ) r[2] );

                        var schemaName = r[1].ToString();
                        if( !string.IsNullOrEmpty( schemaName ) )
                            item = string.Format( af.S.A.bme(-516274118), quote_char, schemaName, item );

                        list.Add( item );
                    }

                    // The cache and its key are updated only after every row has been read, so an
                    // exception in the loop leaves the earlier cache in place.
                    m_cachedTables = list;
                    m_lastConnectionID = cm_id;
                }
                finally
                {
                    oc.Dispose();
                }

                return list.ToArray();
            }
        }
        #endregion

        #region No Error Output

        /// <summary>
        /// These overrides reject every change to inputs, outputs and output columns, each with its
        /// own error code. This keeps the single input and error output built in
        /// ProvideComponentProperties fixed.
        /// </summary>
        public override IDTSInput100 InsertInput( DTSInsertPlacement insertPlacement, int inputID )
        {
            bool bcancel;
            ErrorSupport.FireError( -1071611890, out bcancel );
            throw new PipelineComponentHResultException( -1071611890 );
        }

        public override void DeleteInput( int inputID )
        {
            bool bcancel;
            ErrorSupport.FireError( -1071611888, out bcancel );
            throw new PipelineComponentHResultException( -1071611888 );
        }

        public override IDTSOutput100 InsertOutput( DTSInsertPlacement insertPlacement, int outputID )
        {
            bool bcancel;
            ErrorSupport.FireError( -1071611889, out bcancel );
            throw new PipelineComponentHResultException( -1071611889 );
        }

        public override void DeleteOutput( int outputID )
        {
            bool bcancel;
            ErrorSupport.FireError( -1071611887, out bcancel );
            throw new PipelineComponentHResultException( -1071611887 );
        }

        public override IDTSOutputColumn100 InsertOutputColumnAt( int outputID, int outputColumnIndex, string name, string description )
        {
            bool bcancel;
            ErrorSupport.FireError( -1071611879, out bcancel );
            throw new PipelineComponentHResultException( -1071611879 );
        }

        public override void DeleteOutputColumn( int outputID, int outputColumnID )
        {
            bool bcancel;
            ErrorSupport.FireError( -1071611880, out bcancel );
            throw new PipelineComponentHResultException( -1071611880 );
        }

		/// <summary>
		/// Unlike the overrides above, this one throws a COMException directly, carrying the same
		/// code it reports.
		/// </summary>
		public override void SetOutputColumnDataTypeProperties(int iOutputID, int iOutputColumnID, DataType eDataType, int iLength, int iPrecision, int iScale, int iCodePage)
		{
			bool bcancel;
            ErrorSupport.FireErrorWithArgs( -1071611011, out bcancel, ComponentMetaData.IdentificationString );
            throw new COMException(string.Empty, -1071611011);
		}

        #endregion

        #region Public Properties

        /// <summary>
        /// LocalizationType in the class attribute names this class, so the designer reads these
        /// two static properties for the component's description and display name. Browsable false
        /// hides them from the property grid.
        /// </summary>
        [Browsable( false )]
        public static string ComponentDescription
        {
            get{ return Res.OdbcDestination.Description; }
        }

        [Browsable( false )]
        public static string ComponentDisplayName
        {
            get{ return Res.OdbcDestination.DisplayName; }
        }

        #endregion
        /// <summary>
        /// Passes straight through to the PipelineComponent conversion, so internal callers can
        /// reach it through this class. changed is set when the type had to be altered.
        /// </summary>
        internal static DataType ConvertBufferDataTypeToFitManaged(DataType t, ref bool changed)
        {
            return PipelineComponent.ConvertBufferDataTypeToFitManaged(t, ref changed);
        }

        /// <summary>
        /// Maps a pipeline data type to the .NET type used for record values. DT_DBTIME becomes
        /// TimeSpan and DT_IMAGE becomes byte[]; every other type goes to the base
        /// PipelineComponent mapping.
        /// </summary>
        internal static Type BufferTypeToDataRecordType(DataType t)
        {
            Type dtype = null;
            switch (t)
            {
                case DataType.DT_DBTIME:
                    dtype = typeof(TimeSpan);
                    break;
                case DataType.DT_IMAGE:
                    dtype = typeof(byte[]);
                    break;
                default:
                    dtype = PipelineComponent.BufferTypeToDataRecordType(t);
                    break;
            }
            return dtype;
        }

        #region Accessrs

        /// <summary>
        /// Null until AcquireConnections succeeds, and null again after ReleaseConnections.
        /// </summary>
        internal OdbcConnection Connection
        {
            get{ return m_currentConnection; }
        }

        internal string Table
        {
            // Falls back to string.Empty when unset, which both Validate and ReinitializeMetaData
            // reject.
            get{ return m_componentHelper.GetPropertyAsString( Consts.Table, string.Empty ); }
        }


        internal int BatchSize
        {
            // The stored value is unboxed straight to int, so it must be a boxed int; any other
            // stored type throws InvalidCastException.
            get { return ( int ) m_componentHelper.GetProperty( Consts.BatchSize ).Value; }
        }

        internal int Timeout
        {
            // The writer uses this value as both the bulk copy timeout and the command timeout.
            get { return ( int ) m_componentHelper.GetProperty( Consts.Timeout ).Value; }
        }

        internal BatchModes BatchMode
        {
            get
            {
                // BulkOperations is the fallback when reading or casting the property throws, and
                // it matches the default set in ProvideComponentProperties.
                BatchModes batchMode = BatchModes.BulkOperations;
                try
                {
                     
                    batchMode = ( BatchModes ) m_componentHelper.GetProperty( Consts.BatchMode ).Value;
                }
                catch( Exception )
                {
                }
                return batchMode;
            }
        }
        #endregion
    }
}
