/*
 * Writes SSIS data flow rows to a MongoDB collection, using one of four actions chosen by the
 * Action property: batched inserts, upserting replacements, field updates or single deletes. At
 * design time, ProvideComponentProperties, ReinitializeMetaData and the path callbacks build the
 * component's shape. That shape is one main input, child inputs for arrays of sub-documents found
 * by sampling the collection, an error output at index 0 and a result output at index 1. At run
 * time, AcquireConnections opens the database and PreExecute builds a DocumentInputHandler per
 * input and starts a worker thread. ProcessInput queues buffers to those handlers and joins the
 * thread once the main input is complete. RunProcessing, on the worker thread, turns each main row
 * into a BSON document and writes it, and ProcessInputBufferRow routes the row by the captured
 * WriteOperationResult, while worker exceptions are stored and rethrown on the pipeline thread.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using WelreRio.SqlServer.SSIS.Attributes;
using WelreRio.MongoDb;
using MongoDB.Driver;
using MongoDB.Bson;
using MongoDbConsts = WelreRio.MongoDb.Consts;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Pipeline component for publishing documents to MongoDB database.
    /// </summary>
    [ComVisible( false )]
    [SpecialColumnAttribute( "Id",false )]
    [SpecialColumnAttribute( "Id",true )]
    [SpecialColumnAttribute( "Description", false )]
    [EditorBrowsable( EditorBrowsableState.Never )]
    [DtsPipelineComponent( IconResource = "MongoDb.Destination.Icon.ico"
      , ComponentType = ComponentType.DestinationAdapter
      , UITypeName = "WelreRio.SqlServer.SSIS.MongoDbDestinationUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
      , LocalizationType = typeof( MongoDbDestination ) )]
    public class MongoDbDestination : PipelineComponentEx, ITableNamesProvider
    {
        // Error codes
        const int ErrorComponentFailure = -1073548540;
        const int WarningComponentFailure = -2147290364;
        const int ErrorInitializationFailed = -1073741774;
        const int ErrorIncorrectOutputCount = -1071636456;
        const int ErrorNoErrorOutput = -939524088;
        const int ErrorNoInputColumns = -1071636453;
        const int ErrorNeedsNewMetadata = -1071628250;
        const int ErrorConnectionNotFound = -1071611878;
        const int ErrorConnectionManagerNotFound = -1071611877;
        const int ErrorCantDeleteInput = -1071611888;
        const int ErrorCantAddOutput = -1071611889;
        const int ErrorCantDeleteOutput = -1071611887;

        readonly ComponentHelper component;
        // Private members
        IConnection connection = null;
        /// <summary>
        /// Database handle obtained from the connection manager's connection in AcquireConnections
        /// and dropped in ReleaseConnections.
        /// </summary>
        MongoDB.Driver.IMongoDatabase database = null;
        /// <summary>
        /// Cache for the collection picker: the connection manager ID the list was loaded for, and
        /// the sorted collection names loaded for it.
        /// </summary>
        string tableConnectionString = string.Empty;
        List<string> tableNames;

        /// <summary>
        /// Output buffers captured in PrimeOutput; each stays null when its output is not attached,
        /// and rows are only added to them from the worker thread.
        /// </summary>
        PipelineBuffer successRows;
        PipelineBuffer errorRows;
        /// <summary>
        /// Output column index maps from GetOutputColumnsIndexes, used when copying a row's input
        /// values into the error and result outputs.
        /// </summary>
        Hashtable successColumnsIndex;
        Hashtable errorColumnsIndex;
        /// <summary>
        /// Main input lineage ID to buffer column index, built in PreExecute for
        /// InsertInputToOutput.
        /// </summary>
        Hashtable columnByLineageID;
        /// <summary>
        /// The main input's error row disposition, read once in PreExecute and consulted for every
        /// failed row.
        /// </summary>
        DTSRowDisposition failureDisposition;
        /// <summary>
        /// One DocumentInputHandler per input, keyed by input ID.
        /// </summary>
        Hashtable inputHandlers;
        /// <summary>
        /// Shared between threads: RunProcessing stores its failure in processingException and
        /// ProcessInput rethrows it; the thread is joined in ProcessInput and handed to
        /// CompleteProcessing in PostExecute.
        /// </summary>
        Thread processingThread;
        Exception processingException;
        IMongoCollection<MongoDB.Bson.BsonDocument> mongoCollection;

        /// <summary>
        /// Column positions in the output buffers, resolved in PrimeOutput; -1 is the value
        /// ProcessInputBufferRow treats as an absent column.
        /// </summary>
        int errorCodeBufferIdx = -1;
        int errorDescriptionBufferIdx = -1;
        int idColumnErrorBufferIdx = -1;
        int idColumnSuccessBufferIdx = -1;

        static MongoDbDestination()
        {
            // A static constructor runs once before the type is first used, so loading from the
            // install folder is set up before any instance or pipeline callback needs dependent
            // assemblies.
            AssemblyResolver.InitLoadingFromInstallFolder();
        }

        /// <summary>
        /// Create an instance.
        /// </summary>
        public MongoDbDestination()
        {
            // Every override below reads properties, outputs and columns through this helper,
            // which is bound to this instance.
            component = new ComponentHelper( this );
        }

        /// <summary>
        /// One time initialization for the component.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // ProvideComponentProperties is what adds custom properties, so an empty collection
            // means there is nothing yet to patch up.
            if( ComponentMetaData.CustomPropertyCollection.Count == 0 )
                return; //design time

            try
            {
                component.SetComponentObjectReference();

                // Type converter names are reassigned on each load so the editor shows the enum
                // choices and the collection picker for these properties.
                component.GetProperty( Consts.ActionProperty ).TypeConverter = typeof( ActionTypes ).AssemblyQualifiedName;
                component.GetProperty( Consts.CollectionProperty ).TypeConverter = Utils.GetTableEditor();
                component.GetProperty( Consts.TimezoneProperty ).TypeConverter = typeof( TimezoneProcessingMode ).AssemblyQualifiedName;

                // Metadata without KeepNulls gets the property added as false, matching
                // KeepNulls()'s own default, so null elements keep being removed from built
                // documents.
                if( component.GetProperty( Consts.KeepNulls ) == null )
                    ComponentMetaData.CustomPropertyCollection.New( Consts.KeepNulls,
                        Res.MongoDbDestination.KeepNullsDescription,
                        false, DTSCustomPropertyExpressionType.CPET_NOTIFY );

                // When no output carries the result output name, it is created and its columns are
                // synced with the main input as output index 1.
                if( ComponentMetaData.OutputCollection.FindByName( Res.MongoDbDestination.ResultOutput ) == null )
                {
                    AddResultOutput();
                    // New metadata means output metadata changed.
                    // Adding columns will handle metadata refresh.
                    CompositeUtils.SyncOutputColumnsWithMainInput( ComponentMetaData, 1 );
                }
            }
            catch( System.ApplicationException ae )
            {
                bool f;
                // ApplicationException is treated as a configuration failure: it is reported
                // through the error event with its message and then turned into an
                // initialization-failed HRESULT so loading stops; any other exception is swallowed
                // below.
                ErrorSupport.FireErrorWithArgs( ErrorComponentFailure, out f, new object[] { ae.Message } );
                throw new PipelineComponentHResultException( ErrorInitializationFailed );
            }
            catch( Exception )
            {
                // Since it is 'Initialize', 
                //  we don't care about unexpected situations, and ignore any exception.
            }
        }

        /// <summary>
        /// Process buffers.
        /// </summary>
        /// <param name="inputID">Input id.</param>
        /// <param name="buffer">Buffer.</param>
        public override void ProcessInput( int inputID, PipelineBuffer buffer )
        {
            // Throw processing exception if any.
            CompositeUtils.RethrowProcessingExceptionIfAny( processingException );

            base.ProcessInput( inputID, buffer );

            // Accumulate input buffer.
            var componentExtensions = ( (DocumentInputHandler)inputHandlers[inputID] );
            // The handler for this input stores the buffer for the worker thread to consume; the
            // handlers exist only after PreExecute has filled inputHandlers.
            componentExtensions.EnqueueBuffer( ComponentMetaData, buffer );

            // Wait for the worker thread once all buffers of the main input were enqueued.
            if( ( (DocumentInputHandler)inputHandlers[ComponentMetaData.InputCollection[0].ID] ).WereAllBuffersEnqueued() )
            {
                // Blocking here keeps the main input's last ProcessInput call open until
                // RunProcessing has consumed every row and ended both output rowsets; the rethrow
                // below then surfaces any worker failure on the pipeline thread.
                processingThread.Join();
                // Throw processing exception if any.
                CompositeUtils.RethrowProcessingExceptionIfAny( processingException );
            }
        }

        /// <summary>
        /// Deletes at most one document whose Id field equals the document's object id. A thrown
        /// error is recorded in writeOp and the row is then routed like any other outcome, so a
        /// delete that matches nothing counts as success.
        /// </summary>
        private void ExecuteDelete( MongoDB.Bson.BsonDocument document, object[] inputValues )
        {
            var writeOp = new WriteOperationResult();
            try
            {
                var deletedCount = mongoCollection.DeleteOne( MongoDB.Driver.Builders<MongoDB.Bson.BsonDocument>.Filter
                        .Eq( Consts.ErrorIdColumnName, MongoDbMetadataUtil.GetObjectId( document ) ) ).DeletedCount;
            }
            catch( Exception ex )
            {
                writeOp.RegisterException( ex );
            }

            ProcessInputBufferRow( document, inputValues, writeOp );
        }

        /// <summary>
        /// Sets every non-Id, non-array field on the first document matching the Id. UpdateOne runs
        /// without upsert, so an unmatched Id writes nothing and still reports success, as no
        /// exception is raised.
        /// </summary>
        private void ExecuteUpdate( MongoDB.Bson.BsonDocument document, object[] inputValues )
        {
            var writeOp = new WriteOperationResult();
            try
            {
                // Create filer by document IDs.
                var filter = MongoDB.Driver.Builders<MongoDB.Bson.BsonDocument>.Filter
                    .Eq( Consts.ErrorIdColumnName, MongoDbMetadataUtil.GetObjectId( document ) );
                // Create update definition.
                var update = CreateUpdateDefinition( document );
                // Update document(s).
                var updateResult = mongoCollection.UpdateOne( filter, update );

                if( updateResult.IsModifiedCountAvailable )
                {
                    var modifiedCount = updateResult.ModifiedCount;
                }
            }
            catch( Exception ex )
            {
                writeOp.RegisterException( ex );
            }

            ProcessInputBufferRow( document, inputValues, writeOp );
        }

        /// <summary>
        /// Replaces the whole document matched by Id with the built document; IsUpsert makes the
        /// server insert it when nothing matches, so Replace also creates missing records.
        /// </summary>
        private void ExecuteReplace( MongoDB.Bson.BsonDocument document, object[] inputValues )
        {
            var writeOp = new WriteOperationResult();
            try
            {
                // Create filer by document IDs.
                var filter = MongoDB.Driver.Builders<MongoDB.Bson.BsonDocument>.Filter
                    .Eq( Consts.ErrorIdColumnName, MongoDbMetadataUtil.GetObjectId( document ) );
                var replaceResult = mongoCollection.ReplaceOne( filter, document,
                    new ReplaceOptions()
                    {
                        IsUpsert = true
                    } );
                if( replaceResult.IsModifiedCountAvailable )
                {
                    long modifiedCount = replaceResult.ModifiedCount;
                }
            }
            catch( Exception ex )
            {
                writeOp.RegisterException( ex );
            }

            ProcessInputBufferRow( document, inputValues, writeOp );
        }

        /// <summary>
        /// Walks the document recursively and chains one Set per scalar field, prefixing nested
        /// names with their parent path in dot notation. Id elements are skipped at every level and
        /// arrays are left untouched. For {Id:1, a:{b:2, c:[3]}, d:4} the result is
        /// Set("a.b",2).Set("d",4). The accumulated definition is passed down and returned back up,
        /// and stays null when nothing settable exists.
        /// </summary>
        private static UpdateDefinition<MongoDB.Bson.BsonDocument> CreateUpdateDefinition( MongoDB.Bson.BsonDocument document, UpdateDefinition<MongoDB.Bson.BsonDocument> updateDefinition = null, string dotNotationPrefix = "" )
        {
            foreach( var element in document.Elements )
                if( element.Name != Consts.ErrorIdColumnName )
                {
                    if( element.Value.IsBsonArray )
                        continue; //cannot update arrays this way. Too much effort.
                    if( element.Value.IsBsonDocument )
                    {
                        //sub-document
                        var updatedDotNotationPrefix = dotNotationPrefix + element.Name + ".";
                        updateDefinition =
                            CreateUpdateDefinition( element.Value.AsBsonDocument, updateDefinition, updatedDotNotationPrefix );
                    }
                    else
                        updateDefinition = updateDefinition != null ? updateDefinition.Set( dotNotationPrefix + element.Name, element.Value )
                            : MongoDB.Driver.Builders<MongoDB.Bson.BsonDocument>.Update.Set( dotNotationPrefix + element.Name, element.Value );
                }

            return updateDefinition;
        }

        /// <summary>
        /// Sends the whole batch in one unordered InsertMany, so the server keeps inserting after a
        /// failing document and reports failures by index. Afterwards each row is routed with its
        /// own outcome, taken from the shared result.
        /// </summary>
        private void ExecuteWriteMany( List<MongoDB.Bson.BsonDocument> documents, ArrayList inputValues )
        {
            // The batch size is stored so a batch-wide error description is wrapped with the
            // number of documents it covered.
            var opResult = new WriteOperationResult( documents.Count );
            try
            {
                mongoCollection.InsertMany( documents, new MongoDB.Driver.InsertManyOptions()
                {
                    IsOrdered = false
                } );
            }
            catch( Exception ex )
            {
                /*
                 * Insert failure can be full or partial. 
                 * In both cases, the driver throws MongoBulkWriteException, 
                 * which contains information about each item operation outcome.
                 * 
                 * Register global exception first, as this information is not stored per item.
                 * Loop through all rows, and process each accordingly.
                 */
                opResult.RegisterException( ex );
            }

            // Process rows
            for( int i = 0; i < inputValues.Count; i++ )
            {
                // RunProcessing fills documents and inputValues side by side, so index i is the
                // same row in both lists and in the bulk error indexes.
                var doc = documents[i];
                var inputVals = (object[])inputValues[i];
                ProcessInputBufferRow( doc, inputVals, opResult.GetItemWriteOperationResult( i ) );
            }
        }

        /// <summary>
        /// Routes one written row by its outcome. With the fail-component disposition, a failure
        /// throws, which RunProcessing stores and ProcessInput rethrows. The error output receives
        /// a row when the write failed or when it has an Id column. The Id and the success status
        /// go into that same row, so with an Id column the error output also lists successful rows
        /// with code StatusSuccess. The result output gets the input values plus the Id of each
        /// success.
        /// </summary>
        private void ProcessInputBufferRow( MongoDB.Bson.BsonDocument document, object[] inputValues, WriteOperationResult writeOperationResult )
        {
            if( failureDisposition == DTSRowDisposition.RD_FailComponent && !writeOperationResult.Ok )
                throw new Exception( writeOperationResult.ErrorDescription );

            if( errorRows != null )
            {
                /*
                * An error output row is added if:
                *  1. There is an id column in the error output, or
                *  2. The row failed.
                */
                if( !writeOperationResult.Ok || idColumnErrorBufferIdx != -1 )
                {
                    // AddRow must come before InsertInputToOutput and the SetErrorColumn calls
                    // below, which all write into the buffer's current row.
                    errorRows.AddRow();
                    CompositeUtils.InsertInputToOutput( inputValues, columnByLineageID, GetErrorOutput(), errorColumnsIndex, errorRows );
                }
            }

            if( writeOperationResult.Ok )
            {
                IncrementRowsWritten( 1 );

                if( idColumnErrorBufferIdx != -1 )
                {
                    // The Id is stored as text because the output column is DT_WSTR; an ObjectId
                    // becomes its string form.
                    errorRows[idColumnErrorBufferIdx] = document[Consts.ErrorIdColumnName].ToString();
                    component.SetErrorColumn( errorRows, errorCodeBufferIdx, Consts.StatusSuccess );
                }

                if( successRows != null )
                {
                    successRows.AddRow();
                    CompositeUtils.InsertInputToOutput( inputValues, columnByLineageID, ComponentMetaData.OutputCollection[1], successColumnsIndex, successRows );
                    if( idColumnSuccessBufferIdx != -1 )
                        successRows[idColumnSuccessBufferIdx] = document[Consts.ErrorIdColumnName].ToString();
                }
            }
            else
            {
                // The description is filled only for redirected rows. The code falls back to 1
                // when the result carried none, which is the case for failures that are neither
                // bulk item errors nor write concern errors.
                if( failureDisposition == DTSRowDisposition.RD_RedirectRow )
                    component.SetErrorColumn( errorRows, errorDescriptionBufferIdx, writeOperationResult.ErrorDescription );

                component.SetErrorColumn( errorRows, errorCodeBufferIdx, writeOperationResult.ErrorCode ?? 1 );
            }
        }

        /// <summary>
        /// Additional initialization after prior to execution.
        /// </summary>
        public override void PrimeOutput( int outputs, int[] outputIDs, PipelineBuffer[] buffers )
        {
            base.PrimeOutput( outputs, outputIDs, buffers );

            // Buffer column positions are looked up once per output and reused for every row. Each
            // buffer is taken from the position of its output ID in outputIDs.
            var output = GetErrorOutput();
            if( output.IsAttached )
            {
                errorDescriptionBufferIdx = component.GetColumnBufferIndex( output.Buffer, output, "ErrorDescription" );
                errorCodeBufferIdx = component.GetColumnBufferIndex( output.Buffer, output, Consts.ErrorCodeColumnName );
                idColumnErrorBufferIdx = component.GetColumnBufferIndex( output.Buffer, output, Consts.ErrorIdColumnName );
                errorRows = buffers[Array.IndexOf( outputIDs, output.ID )];
            }

            // Index 1 is the result output, created by AddResultOutput after the error output.
            var successOutput = ComponentMetaData.OutputCollection[1];
            if( successOutput.IsAttached )
            {
                int index = Array.IndexOf( outputIDs, successOutput.ID );
                successRows = buffers[index];
                idColumnSuccessBufferIdx = component.GetColumnBufferIndex( successOutput.Buffer, successOutput, Consts.ErrorIdColumnName );
            }
        }

        /// <summary>
        /// Component validation.
        /// This method similar to primeoutput, can be called multiple times.
        /// </summary>
        /// <see cref="http://msdn.microsoft.com/en-us/library/microsoft.sqlserver.dts.pipeline.pipelinecomponent.validate.aspx"/>
        public override DTSValidationStatus Validate()
        {
            component.VerifyLicensed();

            DTSValidationStatus status = base.Validate();
            if( status == DTSValidationStatus.VS_ISCORRUPT )
                return status; //no component topology

            // Topology checks come first and return corrupt; setting checks follow and return
            // broken; the first failing check ends validation.
            if( ComponentMetaData.OutputCollection.Count != 2 )
            {
                bool f;
                ErrorSupport.FireErrorWithArgs( ErrorIncorrectOutputCount, out f, new object[] { 2 } );
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if( GetErrorOutput() == null )
            {
                bool f;
                ErrorSupport.FireErrorWithArgs( ErrorNoErrorOutput, out f, new object[] { GetMainInput().ID } );
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if( String.IsNullOrEmpty( GetCollectionName() ) )
            {
                bool f;
                ErrorSupport.FireErrorWithArgs( ErrorComponentFailure, out f, new object[] { Res.MongoDbDestination.CollectionNotSpecified } );
                return DTSValidationStatus.VS_ISBROKEN;
            }

            //verify collection exists
            if( connection != null && ComponentMetaData.ValidateExternalMetadata )
            {
                // Checked only while connected and validating against external metadata. All() is
                // true when no listed name equals the configured collection, including an empty
                // list. A listing failure only raises a warning, so validation can continue.
                try
                {
                    if( connection.GetCollectionNames().All( ExcludeCurrentCollection ) )
                    {
                        bool f;
                        ErrorSupport.FireErrorWithArgs( ErrorComponentFailure, out f, new object[] { Res.MongoDbDestination.CollectionMissingInDatabase } );
                        return DTSValidationStatus.VS_ISBROKEN;
                    }
                }
                catch( Exception ex )
                {
                    ErrorSupport.FireWarningWithArgs( WarningComponentFailure, new object[] { string.Format( Res.MongoDbDestination.CollectionExistenceCheckFail_1P, ex.Message ) } );
                }
            }

            // Zero is accepted and means a single unbounded batch; see GetSetBufferSize.
            if( GetBatchSize() < 0 )
            {
                bool f;
                ErrorSupport.FireErrorWithArgs( ErrorComponentFailure, out f, new object[] { Res.MongoDbDestination.BatchSizeTooSmall } );
                return DTSValidationStatus.VS_ISBROKEN;
            }

            // Sample size must lie within 1 to 5000, since it caps how many documents
            // ReinitializeMetaData reads to infer columns.
            if( GetSampleSize() < 1 )
            {
                bool f;
                ErrorSupport.FireErrorWithArgs( ErrorComponentFailure, out f, new object[] { Res.MongoDbDestination.SampleSizeTooSmall } );
                return DTSValidationStatus.VS_ISBROKEN;
            }

            if( GetSampleSize() > 5000 )
            {
                bool f;
                ErrorSupport.FireErrorWithArgs( ErrorComponentFailure, out f, new object[] { string.Format( Res.MongoDbDestination.SampleSizeTooBig_1P, 5000 ) } );
                return DTSValidationStatus.VS_ISBROKEN;
            }

            //Do not do mapping check while offline. Defer it for when component fixed up
            if( connection != null && ComponentMetaData.ValidateExternalMetadata && GetMainInput().ExternalMetadataColumnCollection.Count == 0 )
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;

            if( GetMainInput().InputColumnCollection.Count == 0 )
            {
                bool f;
                ErrorSupport.FireErrorWithArgs( ErrorNoInputColumns, out f, new object[] { GetMainInput().IdentificationString } );
                return DTSValidationStatus.VS_ISBROKEN;
            }

            //if action is not insert, then Id column needs to be mapped
            if( GetAction() != ActionTypes.Create && !IsIdColumnMapped() )
            {
                bool f;
                ErrorSupport.FireErrorWithArgs( ErrorComponentFailure, out f, new object[] { string.Format( Res.MongoDbDestination.IdNotMapped_1P, GetAction() ) } );
                return DTSValidationStatus.VS_ISBROKEN;
            }

            // The Id is only used as the filter, so an Update with no mapped column besides the Id
            // would have nothing to set.
            if( GetAction() == ActionTypes.Update && GetMainInput().InputColumnCollection.Count <= 1 )
            {
                bool f;
                ErrorSupport.FireErrorWithArgs( ErrorComponentFailure, out f, new object[] { Res.MongoDbDestination.UpdateNeedsMappedColumnsBesidesId } );
                return DTSValidationStatus.VS_ISBROKEN;
            }

            return status;
        }

        /// <summary>
        /// True only when an external column named Id exists and some main input column points at
        /// its ID.
        /// </summary>
        private bool IsIdColumnMapped()
        {
            var idColumn = GetColumnIdIndex();
            if( idColumn < 0 )
                return false;

            foreach( IDTSInputColumn100 inputColumn in GetMainInput().InputColumnCollection )
                if( inputColumn.ExternalMetadataColumnID == idColumn ) return true;

            return false;
        }

        /// <summary>
        /// Returns the external column's ID, not its position, or -1 when no column is named Id.
        /// </summary>
        private int GetColumnIdIndex()
        {
            foreach( IDTSExternalMetadataColumn100 column in GetMainInput().ExternalMetadataColumnCollection )
                if( column.Name == Consts.ErrorIdColumnName )
                    return column.ID;
            return -1;
        }

        /// <summary>
        /// This method is invoked once before post execute is executed.
        /// </summary>
        public override void PreExecute()
        {
            base.PreExecute();

            // The component's locale is passed to each handler as the format provider used when
            // reading buffer values.
            CultureInfo cultureInfo = CultureInfo.GetCultureInfo( ComponentMetaData.LocaleID );
            IDTSInput100 input = GetMainInput();

            failureDisposition = input.ErrorRowDisposition;
            // database comes from AcquireConnections, which the runtime calls before PreExecute.
            mongoCollection = database.GetCollection<BsonDocument>( GetCollectionName() );

            #region Prepare column lookups

            // Lets InsertInputToOutput copy a row's values from the main input buffer into the
            // error and result outputs.
            columnByLineageID = new Hashtable();

            foreach( IDTSInputColumn100 inputColumn in input.InputColumnCollection )
                columnByLineageID[inputColumn.LineageID] = BufferManager.FindColumnByLineageID( input.Buffer, inputColumn.LineageID );
            #endregion

            #region Prepare per input handlers
            // Child inputs locate their place in the document from the ArrayRepresentativePath
            // property that CreateArrayDefinition wrote; a child input without it cannot be placed
            // and fails execution here.
            inputHandlers = new Hashtable();

            foreach( DictionaryEntry entry in component.GetInputColumnsIndex() )
            {
                IDTSInput100 columnInput = ComponentMetaData.InputCollection[entry.Key];
                Hashtable columnsIndex = (Hashtable)entry.Value;

                var columnInfos = CreateDestinationColumnInfos( columnInput );
                CompositePath objectPath;
                if( columnInput.ID == input.ID )
                    objectPath = new CompositePath(); //root
                else
                {
                    objectPath = CompositePath.GetArrayElementPath( columnInput.CustomPropertyCollection.FindByName( MongoDbConsts.Special.ArrayRepresentativePathPropertyName ), MongoDbConsts.Special.NameDelimiter );
                    if( objectPath == null )
                        throw new Exception( string.Format( Res.MongoDbDestination.MissingArrayPathProperty_2P, columnInput.Name, MongoDbConsts.Special.ArrayRepresentativePathPropertyName ) );
                }

                // Set up destination writer
                var inputHandler = new DocumentInputHandler( objectPath, columnInfos, KeepNulls(), GetTimezoneProcessingMode(), cultureInfo );
                inputHandler.SetColumns( columnsIndex );

                inputHandlers[columnInput.ID] = inputHandler;
            }

            CompositeUtils.DestinationSetupChildren( ComponentMetaData, inputHandlers );
            #endregion

            #region Setup output columns cache and writer
            // Index 0 is the error output and 1 the result output, matching the order in which
            // ProvideComponentProperties creates them.
            errorColumnsIndex = component.GetOutputColumnsIndexes( 0 );
            successColumnsIndex = component.GetOutputColumnsIndexes( 1 );
            #endregion

            //start processing
            processingThread = new Thread( RunProcessing );
            // The worker starts last, after every lookup it reads has been built; from here it
            // runs alongside the ProcessInput calls that feed it.
            processingThread.Start();
        }

        /// <summary>
        /// Cleanup tasks after execution.
        /// </summary>
        public override void PostExecute()
        {
            // inputHandlers is null when PreExecute did not get far enough to build it, hence the
            // null-conditional access.
            CompositeUtils.CompleteProcessing( processingThread, inputHandlers?.Values );
            base.PostExecute();
        }

        /// <summary>
        /// Worker loop that pulls rows from the main handler until it reports no more input, builds
        /// each root document and dispatches it by Action. Exceptions escaping the loop are kept in
        /// processingException for the pipeline thread and passed to the handler's Finish. Both
        /// outputs receive end of rowset whether processing succeeded or failed.
        /// </summary>
        void RunProcessing()
        {
            var output = GetErrorOutput();
            var mainInputHandler = (DocumentInputHandler)inputHandlers[GetMainInput().ID];
            var bufferSize = GetSetBufferSize();

            // Cache accumulated before reaching buffer size.
            var inputBuffers = new ArrayList();
            // For Create, sampledDocuments and inputBuffers grow in step, so their positions match
            // the bulk error indexes.
            var sampledDocuments = new List<MongoDB.Bson.BsonDocument>();
            try
            {
                while( mainInputHandler.NextInput() )
                {
                    BsonDocument document = null;

                    var inputValues = mainInputHandler.GetInputData();

                    try
                    {
                        document = (BsonDocument)mainInputHandler.BuildRootRecord();
                    }
                    catch( Exception ex )
                    {
                        // The composite input state for the failed record is flushed before the
                        // row's disposition is applied.
                        mainInputHandler.FlushCompositeInputsAfterFailure();
                        switch( failureDisposition )
                        {
                            case DTSRowDisposition.RD_FailComponent:
                                // The rethrow leaves the row loop, and the outer catch records the
                                // exception.
                                throw;

                            case DTSRowDisposition.RD_IgnoreFailure:
                                continue;

                            case DTSRowDisposition.RD_RedirectRow:
                                // Redirected build failures get the full exception text and code
                                // 1; with no error output attached, the row is dropped.
                                if( errorRows != null )
                                {
                                    errorRows.AddRow();
                                    CompositeUtils.InsertInputToOutput( inputValues, columnByLineageID, output, errorColumnsIndex, errorRows );
                                    component.SetErrorColumn( errorRows, errorDescriptionBufferIdx, ex.ToString() );
                                    component.SetErrorColumn( errorRows, errorCodeBufferIdx, 1 );
                                }
                                continue;
                        }
                    }

                    switch( GetAction() )
                    {
                        case ActionTypes.Create:
                            inputBuffers.Add( inputValues );
                            sampledDocuments.Add( document );
                            // The batch is flushed when the list exceeds the batch size, so with
                            // BatchSize 500 each InsertMany carries 501 documents. With BatchSize
                            // 0 the size is int.MaxValue, and everything goes in the final write
                            // below.
                            if( sampledDocuments.Count > bufferSize )
                            {
                                ExecuteWriteMany( sampledDocuments, inputBuffers );
                                // Reset buffered data
                                sampledDocuments = new List<MongoDB.Bson.BsonDocument>();
                                inputBuffers = new ArrayList();
                            }
                            break;
                        // Replace, Update and Delete write one row at a time, as each record is
                        // built.
                        case ActionTypes.Replace:
                            ExecuteReplace( document, inputValues );
                            break;
                        case ActionTypes.Update:
                            ExecuteUpdate( document, inputValues );
                            break;
                        case ActionTypes.Delete:
                            ExecuteDelete( document, inputValues );
                            break;
                    }
                }

                // Documents left after the last full batch are written here; for Create with no
                // more rows than the batch size, this is the only write.
                if( GetAction() == ActionTypes.Create )
                {
                    //process any sampledDocuments cached for insert
                    if( sampledDocuments.Count > 0 )
                        ExecuteWriteMany( sampledDocuments, inputBuffers );
                }
            }
            catch( Exception ex )
            {
                processingException = ex;
                mainInputHandler.Finish( ex );
            }

            // End of rowset is signalled after success and failure alike, so downstream components
            // see both outputs complete.
            if( errorRows != null )
                errorRows.SetEndOfRowset();

            if( successRows != null )
                successRows.SetEndOfRowset();
        }

        /// <summary>
        /// Only Create batches; the other actions get 1, and their branches in RunProcessing do not
        /// read it.
        /// </summary>
        private int GetSetBufferSize()
        {
            var result = 1;
            if( GetAction() == ActionTypes.Create )
            {
                result = GetBatchSize();
                // 0 means no batching, do not use 0 as Buffer Size
                if( result == 0 ) 
                    result = int.MaxValue;
            }
            return result;
        }

        /// <summary>
        /// Builds the column descriptions a handler uses to read its buffer. Only input columns
        /// mapped to an external column are included, each with its buffer index, the external name
        /// and type, and the BsonType hint stored on the external column.
        /// </summary>
        List<DestinationColumnInfo> CreateDestinationColumnInfos( IDTSInput100 input )
        {
            var destinationColumnInfoList = new List<DestinationColumnInfo>();

            foreach( IDTSInputColumn100 inputColumn in input.InputColumnCollection )
            {
                if( inputColumn.ExternalMetadataColumnID == 0 )
                    continue; // No external metadata

                IDTSExternalMetadataColumn100 column = input.ExternalMetadataColumnCollection.GetObjectByID( inputColumn.ExternalMetadataColumnID );
                int bi = BufferManager.FindColumnByLineageID( input.Buffer, inputColumn.LineageID );

                destinationColumnInfoList.Add( new DestinationColumnInfo
                {
                    BufferColumnIndex = bi
                    ,
                    ColumnName = column.Name
                    ,
                    DataType = column.DataType
                    ,
                    BsonType = GetBsonType( column )
                } );
            }

            return destinationColumnInfoList;
        }

        /// <summary>
        /// Null when the external column has no BsonType property or its value is not a string.
        /// </summary>
        static string GetBsonType( IDTSExternalMetadataColumn100 column )
        {
            var prop = column.CustomPropertyCollection.FindByName( MongoDbConsts.PropertiesNames.BsonType );
            return prop?.Value as string;
        }

        /// <summary>
        /// Acquire connections and perform setup task.
        /// </summary>
        public override void AcquireConnections( object transaction )
        {
            // Cleared first so that a failed acquisition leaves no connection from an earlier
            // call.
            connection = null;
            IDTSRuntimeConnection100 connectionManager;
            Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManager100 managedConnection;

            try
            {
                // A missing named runtime connection makes the indexer throw; that is reported and
                // converted into an HRESULT exception.
                connectionManager = ComponentMetaData.RuntimeConnectionCollection[Consts.ConnectionManagerName];
            }
            catch( Exception )
            {
                bool f;
                ErrorSupport.FireErrorWithArgs( ErrorConnectionNotFound, out f, new object[] { Consts.ConnectionManagerName } );
                throw new PipelineComponentHResultException( ErrorConnectionNotFound );
            }

            managedConnection = connectionManager.ConnectionManager;
            if( managedConnection == null )
            {
                bool f;
                ErrorSupport.FireErrorWithArgs( ErrorConnectionManagerNotFound, out f, new object[] { connectionManager.ConnectionManagerID } );
                throw new PipelineComponentHResultException( ErrorConnectionManagerNotFound );
            }

            try
            {
                var _connection = (IConnection)managedConnection.AcquireConnection( null );

                // connection is assigned only after Connect succeeds, so on failure it stays null
                // and Validate skips its connected checks.
                database = (MongoDB.Driver.IMongoDatabase)_connection.Connect();

                connection = _connection;
            }
            catch( Exception ex )
            {
                // Acquisition errors are handed to the helper instead of being thrown from here.
                component.HandleAcquireConnectionError( ex );
            }
        }

        /// <summary>
        /// Release any session wide resources.
        /// </summary>
        public override void ReleaseConnections()
        {
            if( connection != null )
            {
                // The database handle is dropped together with the connection it came from.
                database = null;
                connection.Close();
                connection = null;
            }
        }

        /// <summary>
        /// Adds input connection and establishes the base state of the component.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            //remove all inputs, outputs, columns, properties
            RemoveAllInputsOutputsAndCustomProperties();

            // Enables validation against external metadata by default, which turns on Validate's
            // collection-existence and metadata-freshness checks when a connection is available.
            ComponentMetaData.ValidateExternalMetadata = true;

            component.SetDescriptionAndContactInfo( Res.MongoDbDestination.Description );

            //connection
            component.SetRuntimeConnection( Consts.ConnectionManagerName, Res.Connections.MongoDbConnectionDescription );

            component.SetComponentObjectReference();

            //define the custom properties 
            ComponentMetaData.CustomPropertyCollection.New( Consts.ActionProperty,
                Res.MongoDbDestination.ActionDescription,
                ActionTypes.Create )
                .TypeConverter = typeof( ActionTypes ).AssemblyQualifiedName;

            // Empty by default, so Validate reports the collection as not specified until it is
            // set.
            ComponentMetaData.CustomPropertyCollection.New( Consts.CollectionProperty,
                Res.MongoDbDestination.CollectionDescription,
                String.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY )
                .TypeConverter = Utils.GetTableEditor();

            // BatchSize defaults to 500; 0 is also accepted and means one batch.
            ComponentMetaData.CustomPropertyCollection.New( Consts.BatchSizeProperty,
                Res.MongoDbDestination.BatchSizeDescription,
                Consts.DefaultBatchSize );

            // The default of 500 sits inside the 1 to 5000 range that Validate enforces.
            ComponentMetaData.CustomPropertyCollection.New(
                Consts.SampleSizeProperty,
                Res.MongoDbDestination.SampleSizeDescription,
                500, DTSCustomPropertyExpressionType.CPET_NOTIFY );

            // UTC maps to DateTimeKind.Utc and LocalTime to DateTimeKind.Local in
            // DocumentInputHandler.
            ComponentMetaData.CustomPropertyCollection.New( Consts.TimezoneProperty,
                Res.MongoDbDestination.TimezoneHandlingDescription,
                TimezoneProcessingMode.UTC )
                .TypeConverter = typeof( TimezoneProcessingMode ).AssemblyQualifiedName;

            ComponentMetaData.CustomPropertyCollection.New( Consts.KeepNulls,
                Res.MongoDbDestination.KeepNullsDescription,
                false, DTSCustomPropertyExpressionType.CPET_NOTIFY );

            //error ouput
            ComponentMetaData.UsesDispositions = true;

            // The error output is created first and the result output last, which gives the
            // indexes 0 and 1 used throughout.
            AddErrorOutput( Res.MongoDbDestination.ErrorOutput, 0, 0 );

            // Add extra column to error output
            IDTSOutput100 output = GetErrorOutput();

            // This Id column lets error output rows carry the document Id, including rows that
            // succeeded; see ProcessInputBufferRow.
            IDTSOutputColumn100 column = output.OutputColumnCollection.New();
            column.Name = Consts.ErrorIdColumnName;
            column.SetDataTypeProperties( Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR, 1024, 0, 0, 0 );

            component.AddErrorDescriptionToErrorOutput( output );

            AddResultOutput();
        }

        /// <summary>
        /// This method is called when the component has been reconfigured 
        /// and must recreate its metadata based on what is stored in the 
        /// custom properties collection. 
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            // Without a collection there is nothing to sample, so the call fails with a
            // needs-new-metadata HRESULT.
            string collectionName = GetCollectionName();
            if( String.IsNullOrEmpty( collectionName ) )
            {
                throw new PipelineComponentHResultException( Res.MongoDbDestination.CollectionNotSpecified, ErrorNeedsNewMetadata );
            }

            var inputDefs = new List<InputDefinition>();
            List<DocumentMetadata> collectionRecords = null;
            // The main input starts with the fail-component disposition.
            var main = new InputDefinition
            {
                Name = Res.MongoDbDestination.InputName
                ,
                HasSideEffects = true
                ,
                ErrorOrTruncationOperation = "Insert"
                ,
                ErrorRowDisposition = DTSRowDisposition.RD_FailComponent
            };

            inputDefs.Add( main );

            // Delete needs only the Id, so the collection is not sampled and collectionRecords
            // stays null. CreateArrayDefinitions never receives it, because that call is skipped
            // for Delete.
            if( GetAction() == ActionTypes.Delete )
            {
                main.Columns = new List<RefreshColumn>
                {
                    new RefreshColumn {
                        Name = Consts.ErrorIdColumnName
                        , DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR
                        , Length = 1024
                    }
                };
            }
            else
            {
                // Columns are inferred from up to SampleSize documents; an empty collection leaves
                // nothing to infer, so the call fails.
                collectionRecords = GetCollectionRecords( collectionName ).ToEnumerable().Select( d => DocumentMetadataAnalyzer.AnalyzeDocument( d ) ).ToList();
                if( collectionRecords.Count == 0 )
                    throw new PipelineComponentHResultException( string.Format( Res.MongoDbDestination.CollectionHasNoData_1P, collectionName ), ErrorNeedsNewMetadata );

                main.Columns = CreateArrayDefinitionInput( collectionRecords );

            }

            // Remove outdated output columns.
            CompositeUtils.RemoveOutdatedOutputColumns( ComponentMetaData, 0 );

            // Process all arrays
            if( !( GetAction() == ActionTypes.Delete || GetAction() == ActionTypes.Update ) )
                CreateArrayDefinitions( collectionRecords, inputDefs, "" );

            // Applies the main input definition and any array input definitions to the component's
            // inputs. Update and Delete get no array inputs, which matches CreateUpdateDefinition
            // skipping arrays.
            component.RefreshExternalColumns( inputDefs, false );

            // Outputs 0 and 1 are then trimmed and resynced against the refreshed main input.
            CompositeUtils.RemoveOutdatedOutputColumns( ComponentMetaData, 0 );
            CompositeUtils.SyncOutputColumnsWithMainInput( ComponentMetaData, 0 );

            CompositeUtils.RemoveOutdatedOutputColumns( ComponentMetaData, 1 );
            CompositeUtils.SyncOutputColumnsWithMainInput( ComponentMetaData, 1 );
        }

        /// <summary>
        /// Describes a child input for one array path. The prefix is stored in the
        /// ArrayRepresentativePath property, which PreExecute reads back to find where the input's
        /// rows belong in the document.
        /// </summary>
        static InputDefinition CreateArrayDefinition( string prefix, List<RefreshColumn> columns )
        {
            var arrayDef = new InputDefinition();
            arrayDef.Name = CompositePath.GetValidObjectName( prefix, MongoDbConsts.Special.NameDelimiter, MongoDbConsts.Special.ArrayElementPathIndicator );
            arrayDef.HasSideEffects = true;
            arrayDef.Columns = columns;
            arrayDef.Properties = new PropertyDefinition[] { new PropertyDefinition { Name = MongoDbConsts.Special.ArrayRepresentativePathPropertyName, Description = Res.MongoDbDestination.ArrayRepresentativePathPropertyDescription, Value = prefix } };
            return arrayDef;
        }

        /// <summary>
        /// Collects the distinct object-array paths across the sampled documents, groups each
        /// path's elements, and adds one child input per path. It then recurses into each path's
        /// elements with the extended prefix, so a nested array gets a prefix such as outer prefix
        /// + "items" + delimiter + "tags" + delimiter. Recursion stops at elements that have no
        /// further object arrays.
        /// </summary>
        static void CreateArrayDefinitions( List<DocumentMetadata> docs, List<InputDefinition> arrayDefs, string outerprefix )
        {
            var arrayRepresentativeNames = ( from d in docs
                                             from n in d.ChildComplexObjectArraysPaths
                                             select n ).Distinct().ToArray();
            if( arrayRepresentativeNames.Length == 0 )
                return;

            var dictOfLists = DocumentMetadataAnalyzer.GroupArrayRepresentatives( arrayRepresentativeNames, docs );

            foreach( string arrayRepresentativeName in arrayRepresentativeNames )
            {
                var listsOfDocs_subDocs_inThisComplexArray = dictOfLists[arrayRepresentativeName];

                var columns = CreateArrayDefinitionInput( listsOfDocs_subDocs_inThisComplexArray );

                // create definition for the array of "first level fields elements"
                string arrayDefName = outerprefix + arrayRepresentativeName + MongoDbConsts.Special.NameDelimiter;
                arrayDefs.Add( CreateArrayDefinition( arrayDefName, columns ) );

                // we need to recursively second, third... level fields elements arrays, but they will only exist in "first level fields elements" that are complex objects
                CreateArrayDefinitions( listsOfDocs_subDocs_inThisComplexArray, arrayDefs, arrayDefName );
            }
        }

        /// <summary>
        /// An empty filter matches all documents and Limit caps the read at SampleSize; the
        /// collection metadata is verified before any documents are read.
        /// </summary>
        private MongoDB.Driver.IAsyncCursor<BsonDocument> GetCollectionRecords( string name )
        {
            var collection = database.GetCollection<MongoDB.Bson.BsonDocument>( name );

            MongoDbMetadataUtil.VerifyCollectionMetadataIsAvailable( collection );

            return collection
                .Find( new BsonDocument() )
                .Limit( GetSampleSize() )
                .ToCursor();
        }

        /// <summary>
        /// Every input starts with the $JSON column; mapping it makes DocumentInputHandler parse
        /// the whole document from that text and ignore the other columns. The deduced field
        /// columns follow.
        /// </summary>
        static List<RefreshColumn> CreateArrayDefinitionInput( List<DocumentMetadata> docs )
        {
            var result = new List<RefreshColumn> { new RefreshColumn { Name = Consts.CompleteJsonDocColumnName, Description = Res.MongoDbDestination.CompleteJsonDocColumnDescription, DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT } };
            var fields = DocumentMetadataAnalyzer.DeduceColumnsMetadata( docs, 250 );
            result.AddRange( fields );
            return result;
        }

        /// <summary>
        /// Creates the result output; its Id column carries the stored document Id of each
        /// successful row.
        /// </summary>
        void AddResultOutput()
        {
            IDTSOutput100 output = ComponentMetaData.OutputCollection.New();
            output.Name = Res.MongoDbDestination.ResultOutput;
            IDTSOutputColumn100 column = output.OutputColumnCollection.New();
            column.Name = Consts.ErrorIdColumnName;

            //this is the maximum length of id
            column.SetDataTypeProperties( Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR, 1024, 0, 0, 0 );

            component.AddDescriptionToResultOutput( output );
        }

        /// <summary>
        /// Called after a new path has been attached.
        /// </summary>
        /// <see cref="http://msdn.microsoft.com/en-us/library/microsoft.sqlserver.dts.pipeline.pipelinecomponent.oninputpathattached.aspx"/>
        public override void OnInputPathAttached( int inputID )
        {
            base.OnInputPathAttached( inputID );

            // Only the main input feeds output columns; child array inputs just get their external
            // metadata IDs assigned.
            if( inputID == GetMainInput().ID )
            {
                //sync error and result output columns with input
                CompositeUtils.SyncOutputColumnsWithMainInput( ComponentMetaData, 0 );

                CompositeUtils.SyncOutputColumnsWithMainInput( ComponentMetaData, 1 );
            }

            //assign ECID's
            ComponentHelper.AssignExternalMetadataColumnID( ComponentMetaData.InputCollection.GetObjectByID( inputID ) );
        }

        /// <summary>
        /// Called before an input path is detached.
        /// </summary>
        /// <see cref="http://msdn.microsoft.com/en-us/library/microsoft.sqlserver.dts.pipeline.pipelinecomponent.oninputpathdetached.aspx"/>
        public override void OnInputPathDetached( int inputID )
        {
            base.OnInputPathDetached( inputID );

            // Detaching the main input first drops the output columns derived from it; every
            // detached input then clears its own columns.
            if( inputID == GetMainInput().ID )
            {
                CompositeUtils.RemoveOutdatedOutputColumns( ComponentMetaData, 0 );
                CompositeUtils.RemoveOutdatedOutputColumns( ComponentMetaData, 1 );
            }

            //remove columns
            ComponentHelper.RemoveAllInputColumns( ComponentMetaData.InputCollection.GetObjectByID( inputID ) );
        }

        #region ITableNamesProvider Members

        /// <summary>
        /// Return list of options for Table editor.
        /// </summary>
        /// <param name="connectionManager">Connection manager.</param>
        /// <returns>List of options.</returns>
        string[] ITableNamesProvider.GetTables( Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionManager )
        {
            // Names are cached per connection manager ID of runtime connection 0. The cache key is
            // stored only after the list loads, so a failed load is retried on the next call.
            string connectionManagerID = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;

            if( connectionManagerID == tableConnectionString )
                return tableNames.ToArray();
            tableNames = new List<string>();

            // A separate connection is opened from the supplied manager for listing and closed in
            // finally.
            IConnection connection = (IConnection)connectionManager.AcquireConnection( null );
            connection.Connect();
            try
            {
                tableNames.AddRange( connection.GetCollectionNames() );
                tableNames.Sort();
                tableConnectionString = connectionManagerID;
            }
            finally
            {
                connection.Close();
            }

            return tableNames.ToArray();
        }

        #endregion

        /// <summary>
        /// Called after a input is deleted.
        /// </summary>
        /// <param name="inputID">The input ID.</param>
        /// <see cref="http://msdn.microsoft.com/en-us/library/microsoft.sqlserver.dts.pipeline.pipelinecomponent.input-members.deleteinput.aspx"/>
        public override void DeleteInput( int inputID )
        {
            // Inputs cannot be removed: each deletion request raises an error event and throws.
            bool f;
            ErrorSupport.FireError( ErrorCantDeleteInput, out f );
            throw new PipelineComponentHResultException( ErrorCantDeleteInput );
        }

        /// <summary>
        /// Called to inser an output.
        /// </summary>
        /// <param name="insertPlacement">The position of the new output.</param>
        /// <param name="outputID">The output ID.</param>
        /// <returns>The new output.</returns>
        /// <see cref="http://msdn.microsoft.com/en-us/library/microsoft.sqlserver.dts.pipeline.pipelinecomponent.output-members.insertoutput.aspx"/>
        public override IDTSOutput100 InsertOutput( DTSInsertPlacement insertPlacement, int outputID )
        {
            // The outputs are fixed at error and result; each request to add one raises an error
            // and throws.
            bool f;
            ErrorSupport.FireError( ErrorCantAddOutput, out f );
            throw new PipelineComponentHResultException( ErrorCantAddOutput );
        }

        /// <summary>
        /// Called to delete an output.
        /// </summary>
        /// <param name="outputID">The output ID.</param>
        /// <see cref="http://msdn.microsoft.com/en-us/library/microsoft.sqlserver.dts.pipeline.pipelinecomponent.output-members.deleteoutput.aspx"/>
        public override void DeleteOutput( int outputID )
        {
            // Removing either fixed output is refused the same way.
            bool f;
            ErrorSupport.FireError( ErrorCantDeleteOutput, out f );
            throw new PipelineComponentHResultException( ErrorCantDeleteOutput );
        }

        /// <summary>
        /// Called to update or set output data type.
        /// </summary>
        /// <param name="outputID">The output ID.</param>
        /// <param name="outputColumnID">The output column ID.</param>
        /// <param name="dataType">Data type.</param>
        /// <param name="length">Length.</param>
        /// <param name="precision">Precision.</param>
        /// <param name="scale">Scale.</param>
        /// <param name="codePage">Code page.</param>
        public override void SetOutputColumnDataTypeProperties( int outputID
          , int outputColumnID
          , Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType
          , int length
          , int precision
          , int scale
          , int codePage )
        {
            // Applies whatever type the user sets to the given output column, without any checks.
            IDTSOutput100 output = ComponentMetaData.OutputCollection.GetObjectByID( outputID );
            IDTSOutputColumn100 column = output.OutputColumnCollection.GetObjectByID( outputColumnID );
            column.SetDataTypeProperties( dataType, length, precision, scale, codePage );
        }

        #region Properties

        /// <summary>
        /// Static resource-backed text, readable without an instance.
        /// </summary>
        [Browsable( false )]
        public static string ComponentDescription { get { return Res.MongoDbDestination.Description; } }

        [Browsable( false )]
        public static string ComponentDisplayName { get { return Res.MongoDbDestination.DisplayName; } }
        #endregion

        #region Component configuration

        ActionTypes GetAction()
        {
            // The stored value is unboxed directly to the enum.
            return (ActionTypes)( component.GetProperty( Consts.ActionProperty ).Value );
        }

        string GetCollectionName()
        {
            // Returns empty when the property is unset, which Validate and ReinitializeMetaData
            // treat as "not specified".
            return component.GetPropertyAsString( Consts.CollectionProperty, String.Empty );
        }

        int GetBatchSize()
        {
            return (int)( component.GetProperty( Consts.BatchSizeProperty ).Value );
        }

        int GetSampleSize()
        {
            return (int)( component.GetProperty( Consts.SampleSizeProperty ).Value );
        }

        TimezoneProcessingMode GetTimezoneProcessingMode()
        {
            return (TimezoneProcessingMode)( component.GetProperty( Consts.TimezoneProperty ).Value );
        }

        bool KeepNulls()
        {
            // Defaults to false for metadata without the property.
            return component.GetPropertyValue<bool>( Consts.KeepNulls, false );
        }
        #endregion

        IDTSInput100 GetMainInput()
        {
            // Index 0 is the main input; any further inputs are array child inputs.
            return ComponentMetaData.InputCollection[0];
        }

        IDTSOutput100 GetErrorOutput()
        {
            return component.GetOutput( true );    // Suitable for DAsync, DSync.
        }

        bool ExcludeCurrentCollection( string name )
        {
            // Predicate for Validate's All(): true for every collection name other than the
            // configured one.
            return name != GetCollectionName();
        }

        /// <summary>
        /// Selects the DateTimeKind given to converted dates: Utc or Local.
        /// </summary>
        public enum TimezoneProcessingMode
        {
            UTC,
            LocalTime
        }

        /// <summary>
        /// Create inserts in batches, Replace upserts a whole document, Update sets fields and
        /// Delete removes one document; every action except Create matches by Id.
        /// </summary>
        public enum ActionTypes
        {
            Create,

            Replace,

            Update,

            Delete
        }

        /// <summary>
        /// Converts the pipeline rows of one input into BsonDocuments for RunProcessing through the
        /// base processor. A document comes either from a mapped $JSON column parsed whole, or from
        /// a template filled column by column. In both cases, a string Id that parses as an
        /// ObjectId is converted.
        /// </summary>
        internal sealed class DocumentInputHandler : BsonInputProcessor
        {
            readonly DocumentTemplate schemaFetcher;
            readonly List<DestinationColumnInfo> columnData;
            readonly bool keepNulls;
            readonly DateTimeKind destinationDateTimeKind;
            readonly IFormatProvider inputFormatProvider;

            /// <summary>
            /// Stays -1 unless a $JSON column is mapped; that case also leaves schemaFetcher null,
            /// and CreateBsonDocumentFromBuffer picks its branch by this value.
            /// </summary>
            readonly int completeDocBufferIdx = -1;

            public DocumentInputHandler( CompositePath path, List<DestinationColumnInfo> meta, bool keepNulls, MongoDbDestination.TimezoneProcessingMode timezoneProcessingMode, IFormatProvider cultureInfo )
                : base( path )
            {
                columnData = meta;
                this.keepNulls = keepNulls;
                this.destinationDateTimeKind = ( timezoneProcessingMode == TimezoneProcessingMode.UTC ) ? DateTimeKind.Utc : DateTimeKind.Local;
                inputFormatProvider = cultureInfo;

                // A mapped $JSON column takes over: the constructor returns before building the
                // template, so column-by-column mapping is not used for this input.
                var completeDoc = columnData.FirstOrDefault( g => g.ColumnName == Consts.CompleteJsonDocColumnName );
                if( completeDoc != null )
                {
                    completeDocBufferIdx = completeDoc.BufferColumnIndex;
                    return;
                }

                // This will do validation and throw if required.
                schemaFetcher = new DocumentTemplate( meta );
            }

            protected override BsonDocument CreateBsonDocumentFromBuffer( PipelineBuffer buffer )
            {
                BsonDocument doc;

                if( completeDocBufferIdx >= 0 )
                    doc = MongoDB.Bson.BsonDocument.Parse( GetString( buffer, completeDocBufferIdx, inputFormatProvider ) );
                else
                {
                    // Each mapped column is read with the configured locale and DateTimeKind,
                    // checked against its objectId hint, then placed into the template under its
                    // dot-notated name.
                    doc = schemaFetcher.CreateDocument();
                    foreach( var column in columnData )
                    {
                        var bsonValue = GetBsonValueFromBuffer( buffer, column.BufferColumnIndex, column.DataType, inputFormatProvider, destinationDateTimeKind );
                        bsonValue = ValidateObjectId( column, bsonValue );
                        SetValueDotNotated( doc, column, bsonValue );
                    }

                    // Without KeepNulls, empty elements are stripped after all columns are set.
                    if( !keepNulls )
                        BsonHelper.RemoveEmptyElementsInDocument( doc );
                }

                // Runs on both branches, so a parsed JSON document with a string Id is converted
                // too.
                VerifyObjectId( doc );

                return doc;
            }
            /// <summary>
            /// For columns hinted as objectId, an existing ObjectId or a null passes, a
            /// 24-hex-digit string is parsed into an ObjectId, and anything else throws a
            /// FormatException naming the column and value. Other columns pass through unchanged.
            /// </summary>
            static BsonValue ValidateObjectId( DestinationColumnInfo column, BsonValue bsonValue )
            {
                if( column.BsonType == MongoDbConsts.Special.BsonTypeObjectId )
                {
                    if( bsonValue.IsObjectId || bsonValue.IsBsonNull )
                        return bsonValue;

                    if( bsonValue.IsString && MongoDB.Bson.ObjectId.TryParse( bsonValue.AsString, out ObjectId objectId ) )
                        return objectId;

                    throw new FormatException( string.Format( Res.MongoDbDestination.FailedToSetIdColumn_2P, column.ColumnName, bsonValue ) );
                }
                return bsonValue;
            }
            /// <summary>
            /// Best effort: a document Id that is a string of valid ObjectId text becomes an
            /// ObjectId. AsString throws for non-string values and the constructor throws for
            /// invalid text; both are swallowed, so the original value stays, and an Id of "abc"
            /// remains a string.
            /// </summary>
            static void VerifyObjectId( BsonDocument document )
            {
                BsonElement element;
                if( !document.TryGetElement( Consts.ErrorIdColumnName, out element ) )
                    return;

                if( element.Value.IsObjectId )
                    return;

                try
                {
                    document[Consts.ErrorIdColumnName] = new MongoDB.Bson.ObjectId( element.Value.AsString );
                }
                catch { }
            }
        }
        /// <summary>
        /// Holds the outcome of one write call or one row; Ok means no description is set. For a
        /// bulk insert it also keeps per-index write errors, so each row can get its own result.
        /// </summary>
        sealed class WriteOperationResult
        {
            readonly int writeBatchSize;
            /// <summary>
            /// Keyed by the document's index within the InsertMany batch.
            /// </summary>
            Dictionary<int, BulkWriteError> itemsErrors = new Dictionary<int, BulkWriteError>();
            Exception processorException;

            public WriteOperationResult( int writeBatchSize = 1 )
            {
                this.writeBatchSize = writeBatchSize;
            }

            public int? ErrorCode { get; private set; } = null;

            public string ErrorDescription { get; private set; } = null;

            public bool Ok
            {
                get
                {
                    return string.IsNullOrEmpty( ErrorDescription );
                }
            }

            /// <summary>
            /// The exception message becomes the description. Bulk failures also record per-item
            /// errors, while write concern failures replace the description and code with the
            /// server's last error. Batch descriptions are then wrapped with the batch size.
            /// </summary>
            public void RegisterException( Exception ex )
            {
                processorException = ex;

                ErrorDescription = ex.Message;

                if( processorException is MongoBulkWriteException<BsonDocument> bue )
                {
                    foreach( var e in bue.WriteErrors )
                        itemsErrors[e.Index] = e;
                }
                else
                {
                    if( ex is MongoWriteConcernException wce )
                    {
                        ErrorCode = wce.Code;
                        ErrorDescription = ( wce.WriteConcernResult.HasLastErrorMessage ? wce.WriteConcernResult.LastErrorMessage : "<Unknown>" );
                    }
                }

                AppendInternalExceptionDetails();
            }

            private void AppendInternalExceptionDetails()
            {
                // Applies only to batches larger than one, such as a failed 501-document
                // InsertMany; single-row operations keep the raw message.
                if( ErrorDescription != null && writeBatchSize > 1 )
                    ErrorDescription = string.Format( Res.MongoDbDestination.FailedProcessingBatch_2P, writeBatchSize, ErrorDescription );
            }

            string FormatBeforeWrite()
            {
                if( !Ok ) return ErrorDescription;

                return "No error";
            }

            /// <summary>
            /// Builds the result for one row of a batch. A row with its own bulk error gets that
            /// code and message. A row without one is Ok when there was no exception or only a bulk
            /// exception, since bulk errors are per item. Any other exception failed the whole
            /// call, so this shared result is returned and every row fails with it. For example, in
            /// a batch of 3 with a bulk error at index 1, rows 0 and 2 succeed and row 1 fails.
            /// </summary>
            public WriteOperationResult GetItemWriteOperationResult( int inputValueIndex )
            {
                BulkWriteError bulkWriteError;

                if( !itemsErrors.TryGetValue( inputValueIndex, out bulkWriteError ) )
                    return processorException == null || processorException is MongoBulkWriteException<BsonDocument> ? new WriteOperationResult() : this;

                var result = new WriteOperationResult();
                result.ErrorCode = bulkWriteError.Code;
                result.ErrorDescription = bulkWriteError.Message;
                return result;
            }
        }
        /// <summary>
        /// ErrorIdColumnName is both the document field matched by filters and the name of the Id
        /// column in the inputs and outputs.
        /// </summary>
        internal static class Consts
        {
            public const string ErrorIdColumnName = "Id";

            public const string ErrorCodeColumnName = "ErrorCode";

            /// <summary>
            /// Name of the input column that carries a whole document as JSON text.
            /// </summary>
            public const string CompleteJsonDocColumnName = "$JSON";

            public const string ActionProperty = "Action";

            public const string CollectionProperty = "Collection";

            public const string BatchSizeProperty = "BatchSize";

            public const string SampleSizeProperty = "SampleSize";

            public const string TimezoneProperty = "Timezone";

            public const string KeepNulls = "KeepNulls";

            public const int DefaultBatchSize = 500;

            public const int MinBatchSize = 0;

            /// <summary>
            /// Written into the error code column of successful rows on the error output.
            /// </summary>
            public const int StatusSuccess = -1;

            public const int StatusError = 1;
        }

    }
}
