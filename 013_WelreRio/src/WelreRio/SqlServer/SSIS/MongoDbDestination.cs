/*
 * Writes the rows of an SSIS data flow to a MongoDB collection, as inserts, upserting replaces,
 * field updates or deletes, chosen by the Action property. Design-time methods set up custom
 * properties and two outputs, and rebuild input metadata by sampling existing documents of the
 * collection, with extra inputs for nested arrays of objects. At run time, PreExecute builds one
 * Worker per input and starts a background thread running processInput. ProcessInput hands each
 * incoming buffer to its Worker, and the thread turns rows into BsonDocuments and writes them.
 * Per-row outcomes are written to the error output and result output through
 * AddResultsToOutputBuffers.
 */
using WelreRio.MongoDb;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using MongoDB.Bson;
using MongoDB.Driver;
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

using WelreRio.SqlServer.SSIS;



namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registers the class as an SSIS destination adapter with its icon and editor UI. As
    /// ITableNamesProvider it also supplies the list of collection names for the Collection
    /// property editor.
    /// </summary>
    [DtsPipelineComponent(
         ComponentType = ComponentType.DestinationAdapter,
         IconResource = "MongoDb.Destination.Icon.ico",
         LocalizationType = typeof(MongoDbDestination),
         UITypeName = "WelreRio.SqlServer.SSIS.MongoDbDestinationUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [SpecialColumn("Id", true)]
    [SpecialColumn("Description", false)]
    [SpecialColumn("Id", false)]
    public class MongoDbDestination : PipelineComponentEx, ITableNamesProvider
    {
        #region Properties
        
      
        /// <summary>
        /// Cached collection names returned by GetTables; refilled only when the runtime connection
        /// manager ID differs from connectionManagerID.
        /// </summary>
        private List<string> collectionNames;


        /// <summary>
        /// Names of the custom properties and columns used throughout, and the status codes written
        /// to the ErrorCode column.
        /// </summary>
        internal static class Consts
        {
            public const string ActionProperty = "Action";
            public const string CollectionProperty = "Collection";
            public const string BatchSizeProperty = "BatchSize";
            public const string SampleSizeProperty = "SampleSize";
            public const string TimezoneProperty = "Timezone";
            public const string KeepNulls = "KeepNulls";

            /// <summary>
            /// Default for both BatchSize and SampleSize in ProvideComponentProperties; a BatchSize
            /// of 0 means one InsertMany for all rows (see getCommandBatchSize).
            /// </summary>
            public const int DefaultBatchSize = 500;
            public const int MinBatchSize = 0;

            public const string ErrorIdColumnName = "Id";
            public const string ErrorCodeColumnName = "ErrorCode";
            public const string CompleteJsonDocColumnName = "$JSON";

            /// <summary>
            /// Written to the ErrorCode column of rows that succeeded; StatusError is used when a
            /// failure carries no MongoDB error code.
            /// </summary>
            public const int StatusSuccess = -1;
            public const int StatusError = 1;
        }

        /// <summary>
        /// Value of the Action property; picks the write call in processInput and the metadata
        /// built in ReinitializeMetaData.
        /// </summary>
        public enum ActionTypes
        {
            Create = 0,
            Replace,
            Update,
            Delete
        }

        /// <summary>
        /// Selects the DateTimeKind that Worker applies to date values read from the buffer.
        /// </summary>
        public enum TimezoneProcessingMode
        {
            UTC = 0,
            LocalTime
        }

        /// <summary>
        /// Upper bound for SampleSize checked in Validate; the sample is the number of documents
        /// read in ReinitializeMetaData.
        /// </summary>
        private const int MaxSampleSize = 5000;

        /// <summary>
        /// HRESULT codes passed to ErrorSupport and PipelineComponentHResultException when raising
        /// errors and warnings.
        /// </summary>
        private const int DTS_E_USER = -1073548540;
        private const int DTS_W_USER = -2147290364;
        private const int DTS_E_INITIALIZEFAILED = -1073741774;
        private const int DTS_E_OUTPUTSCOUNTNOTEQUALTO = -1071636456;
        private const int DTS_E_INPUTNAMEUNRECOGNIZED = -939524088;
        private const int DTS_E_MISSING_CONNECTIONCOLLECTION = -1071636453;
        private const int DTS_E_OBJECTDOESNOTEXIST = -1071611878;
        private const int DTS_E_CANNOTACQUIRECONNECTIONFROMCM = -1071611877;
        private const int DTS_E_METADATAREFRESHFAILED = -1071628250;
        private const int DTS_E_CANTDELETEINPUT = -1071611888;
        private const int DTS_E_CANTADDOUTPUT = -1071611889;
        private const int DTS_E_CANTDELETEOUTPUT = -1071611887;

        private readonly ComponentHelper CH;

        /// <summary>
        /// Set only after AcquireConnections connects successfully, so a null value tells Validate
        /// to skip checks against the server.
        /// </summary>
        private WelreRio.MongoDb.IConnection mongoDbConnection;
        private IMongoDatabase database;
        /// <summary>
        /// Connection manager ID for which collectionNames was last filled.
        /// </summary>
        private string connectionManagerID = string.Empty;

        /// <summary>
        /// Buffer of the output returned by getMainOutput (the error output); null when that output
        /// is not attached, so no error or status rows are written.
        /// </summary>
        private PipelineBuffer buffer1;
        /// <summary>
        /// Buffer of output 1, the result output; null when not attached.
        /// </summary>
        private PipelineBuffer buffer2;

        /// <summary>
        /// Maps lineage IDs of main input columns to their buffer indexes; used to copy input
        /// values into output rows.
        /// </summary>
        private Hashtable inputBufferLoc;
        /// <summary>
        /// Output column indexes of output 0 and output 1, filled in PreExecute from
        /// CH.GetOutputColumnsIndexes.
        /// </summary>
        private Hashtable outputBufferLoc1;
        private Hashtable outputBufferLoc2;

        /// <summary>
        /// Worker per input, keyed by input ID; the main input's Worker drives processInput and the
        /// others feed nested arrays.
        /// </summary>
        private Hashtable workers;

        private DTSRowDisposition errorRowDisposition;
        /// <summary>
        /// Buffer indexes of the error description, Id and ErrorCode columns of output 0 and of the
        /// Id column of output 1; -1 means the column is not used.
        /// </summary>
        private int errorDescLoc = -1;
        private int resultLoc = -1;
        private int errorCodeLoc = -1;
        private int resultIdLoc = -1;

        /// <summary>
        /// Background thread started in PreExecute; ProcessInput joins it once the main input has
        /// delivered all buffers.
        /// </summary>
        private Thread workerThread;
        /// <summary>
        /// Set by the worker thread when processing fails and rethrown on the pipeline thread by
        /// ProcessInput.
        /// </summary>
        private Exception processingException;

        /// <summary>
        /// Collection resolved in PreExecute from the Collection property; every write goes to it.
        /// </summary>
        private IMongoCollection<BsonDocument> currentCollection;

        #endregion Properties

        #region Methods

        public MongoDbDestination()
        {
            CH = new ComponentHelper(this);
        }
        /// <summary>
        /// Runs once, before the first instance is created or any static member is used, so the
        /// resolver is in place before other assemblies are loaded.
        /// </summary>
        static MongoDbDestination()
        {
            AssemblyResolver.InitLoadingFromInstallFolder();
        }
        #region Setup

        /* GENERIC */

        public override void Initialize()
        {
            base.Initialize();
            // An empty property collection means ProvideComponentProperties has not run yet, so
            // there is nothing to patch.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try {
                CH.SetComponentObjectReference();

                // Type converters are not kept with the stored properties, so they are set again
                // each time the component is loaded.
                CH.GetProperty(Consts.ActionProperty).TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
                CH.GetProperty(Consts.CollectionProperty).TypeConverter = Utils.GetTableEditor();

                CH.GetProperty(Consts.TimezoneProperty).TypeConverter = typeof(TimezoneProcessingMode).AssemblyQualifiedName;

                /* The following properties were added after V 1.*/
                if (CH.GetProperty(Consts.KeepNulls) == null)
                    ComponentMetaData.CustomPropertyCollection.New(
                        Consts.KeepNulls, Res.MongoDbDestination.KeepNullsDescription, false,
                        DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);


                /* The following are added only once because a loaded package incorporates them.
                     * However, in the Editor we cannot detect the version of the package in order
                     * to change the collection and refresh the column */
                if (ExtensionMethods.FindByName(ComponentMetaData.OutputCollection, Res.MongoDbDestination.ResultOutput) == null) {
                    // Adds the result output and copies the main input's columns into it, for
                    // stored components that lack it.
                    addResultOutput();
                    CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 1);
                }
            }
            catch (ApplicationException appEx) {
                bool cancel;
                // Reports the message as a component error, then fails initialization with an
                // HRESULT.
                this.ErrorSupport.FireErrorWithArgs(DTS_E_USER, out cancel, appEx.Message);
                throw new PipelineComponentHResultException(DTS_E_INITIALIZEFAILED);
            }
            catch (Exception) { }
        }

        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            // Rethrows a failure from the worker thread before accepting more input, so the
            // package stops on the first error.
            CompositeUtils.RethrowProcessingExceptionIfAny(processingException);
            base.ProcessInput(inputID, buffer);

            // Each input has its own Worker, so buffers of nested-array inputs are queued apart
            // from the main input.
            var worker = (Worker)workers[inputID];
            worker.EnqueueBuffer(ComponentMetaData, buffer);

            // Only the main input's last buffer ends the wait: the thread is joined and any
            // failure it recorded is rethrown here.
            if (((Worker)workers[getMainInput().ID]).WereAllBuffersEnqueued()) {
                workerThread.Join();
                CompositeUtils.RethrowProcessingExceptionIfAny(processingException);
            }
        }

        /// <summary>
        /// Deletes the document whose _id matches; only an exception marks the row as failed, so a
        /// filter that matches nothing still reports success.
        /// </summary>
        private void UpsertDelete(BsonDocument _document, object[] inputData)
        {
            var result = new OperationResult(); //error information
            try {
                // The deleted count is read but does not affect the result.
                long deletedRecords = currentCollection.DeleteOne(Builders<BsonDocument>.Filter.Eq("_id", MongoCollectionHelper.GetObjectId(_document))).DeletedCount;
            }
            catch (Exception ex) {
                result.RegisterException(ex);
            }

            AddResultsToOutputBuffers(_document, inputData, result);
        }


        /// <summary>
        /// Sets the mapped fields of the document with matching _id, leaving other fields
        /// untouched; no upsert is requested, so a missing document is not created and is not
        /// reported as an error.
        /// </summary>
        private void UpsertUpdate(BsonDocument _document, object[] inputData)
        {
            var result = new OperationResult(); //error information
            try {
                var filter = Builders<BsonDocument>.Filter.Eq("_id", MongoCollectionHelper.GetObjectId(_document));
                // Starts with a null builder and an empty base path, so top-level names are used
                // as they are.
                var update = buildUpdate(_document, null, string.Empty);
                var updateResult = this.currentCollection.UpdateOne(filter, update);
                if (updateResult.IsModifiedCountAvailable) {
                    var modifiedCount = updateResult.ModifiedCount;
                }
            }
            catch (Exception ex) {
                result.RegisterException(ex);
            }
            AddResultsToOutputBuffers(_document, inputData, result);
        }


        /// <summary>
        /// Replaces the whole document with matching _id; IsUpsert inserts it when no document
        /// matches.
        /// </summary>
        private void UpsertReplace(BsonDocument _document, object[] inputData)
        {
            var result = new OperationResult(); //error information
            try {
                var filter = Builders<BsonDocument>.Filter.Eq("_id", MongoCollectionHelper.GetObjectId(_document));
                var replaceResult = this.currentCollection.ReplaceOne(filter, _document, new ReplaceOptions { IsUpsert = true });
                if (replaceResult.IsModifiedCountAvailable) {
                    var modified = replaceResult.ModifiedCount;
                }

            }
            catch (Exception ex) {
                result.RegisterException(ex);
            }

            AddResultsToOutputBuffers(_document, inputData, result);
        }

        /*
		 * Builds the update definition for the document, ignoring the _id field and array fields.
		 * Nested documents are processed recursively, using the base path of their parent.
		 * 
		 * @BsonDocument _document: the BSON document generated by the destination component
		 * UpdateDefinition builder: the update definition built so far
		 */
        private static UpdateDefinition<BsonDocument> buildUpdate(BsonDocument _document, UpdateDefinition<BsonDocument> builder, string basePath)
        {
            // Example: {_id: 1, a: {b: 2}, c: [3]} yields one Set on "a" + separator + "b" with 2;
            // _id and the array c are skipped. Elements named _id are skipped at every depth.
            foreach (var element in _document.Elements) {
                if (element.Name != "_id") {
                    if (!element.Value.IsBsonArray) {
                        if (element.Value.IsBsonDocument) {
                            // The nested name becomes the prefix for the child's elements, ending
                            // with the separator.
                            var path = basePath + element.Name + CompositePath.ElementSeparator;
                            builder = buildUpdate(element.Value.AsBsonDocument, builder, path);
                            continue;
                        }
                        // The first Set creates the definition; later ones chain onto it. A
                        // document with no settable element returns null.
                        builder =
                            builder == null
                                ? Builders<BsonDocument>.Update.Set(basePath + element.Name, element.Value)
                                : builder.Set(basePath + element.Name, element.Value);
                    }
                }
            }
            return builder;
        }

        /// <summary>
        /// Inserts a batch and then writes one outcome per input row, matched by list position, so
        /// itemList and inputDataList must stay the same length and order.
        /// </summary>
        private void UpsertCreate(List<BsonDocument> itemList, ArrayList inputDataList)
        {
            // Unordered insert: the server keeps going past failing documents and reports each
            // failure with its index in the batch.
            var ordered = new InsertManyOptions() { IsOrdered = false };

            // The item count lets error messages say how many rows the batch held.
            OperationResult result = new OperationResult(itemList.Count);
            try {
                this.currentCollection.InsertMany(itemList, ordered);
            }
            catch (Exception ex) {
                result.RegisterException(ex);
            }

            for (var i = 0; i < inputDataList.Count; i++) {
                var document = itemList[i];
                var rawData = (object[])inputDataList[i];

                // Example: batch of 3 where only index 1 fails with a bulk write error gives rows
                // 0 and 2 success and row 1 that item's own code and message.
                this.AddResultsToOutputBuffers(document, rawData, result.GetItemWriteOperationResult(i));
            }
        }


        /// <summary>
        /// Routes one row's outcome to the outputs; on a failed row with RD_FailComponent it
        /// throws, which ends processInput and reaches ProcessInput through processingException.
        /// </summary>
        private void AddResultsToOutputBuffers(BsonDocument _document, object[] inputData, OperationResult result)
        {
            if (this.errorRowDisposition == DTSRowDisposition.RD_FailComponent && !result.Ok) {
                throw new Exception(result.ErrorDescription);
            }

            if (buffer1 != null) {
                // A row goes to the error output when it failed, or, when the Id column is in that
                // output's buffer, on success too, where it carries the new _id and the success
                // status.
                if (!result.Ok || resultLoc != -1) {
                    buffer1.AddRow();
                    // Copies the input values into the new row's mapped columns.
                    CompositeUtils.InsertInputToOutput(inputData, inputBufferLoc, this.getMainOutput(), outputBufferLoc1, buffer1);
                }
            }

            if (result.Ok) {
                // Only successful rows count toward the rows-written total.
                this.IncrementRowsWritten(1);

                if (this.resultLoc != -1) {
                    buffer1[resultLoc] = _document["_id"].ToString();
                    CH.SetErrorColumn(buffer1, errorCodeLoc, Consts.StatusSuccess);
                }

                if (this.buffer2 != null) {
                    buffer2.AddRow();
                    // Each successful row also goes to the result output with its input values and
                    // _id.
                    CompositeUtils.InsertInputToOutput(inputData, inputBufferLoc, ComponentMetaData.OutputCollection[1], outputBufferLoc2, buffer2);

                    if (this.resultIdLoc != -1) {
                        buffer2[resultIdLoc] = _document["_id"].ToString();
                    }
                }
            }
            else {
                // The description is written only for redirected rows; the code is written for
                // every failed row, falling back to StatusError.
                if (this.errorRowDisposition == DTSRowDisposition.RD_RedirectRow) {
                    CH.SetErrorColumn(buffer1, errorDescLoc, result.ErrorDescription);
                }
                CH.SetErrorColumn(buffer1, errorCodeLoc, result.ErrorCode ?? Consts.StatusError);
            }
        }

        /// <summary>
        /// Finds the buffers and column positions of the two outputs; an output that is not
        /// attached keeps its buffer null and its positions at -1.
        /// </summary>
        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            base.PrimeOutput(outputs, outputIDs, buffers);

            var mainError = getMainOutput();
            if (mainError.IsAttached) {
                errorDescLoc = CH.GetColumnBufferIndex(mainError.Buffer, mainError, Res.MongoDbDestination.ResultErrorColumn);
                resultLoc = CH.GetColumnBufferIndex(mainError.Buffer, mainError, Consts.ErrorIdColumnName);
                errorCodeLoc = CH.GetColumnBufferIndex(mainError.Buffer, mainError, Consts.ErrorCodeColumnName);
                // The buffers array is ordered like outputIDs, so the output's ID gives the index
                // of its buffer.
                buffer1 = buffers[Array.IndexOf(outputIDs, mainError.ID)];
            }

            var mainResult = ComponentMetaData.OutputCollection[1];
            if (mainResult.IsAttached) {
                buffer2 = buffers[Array.IndexOf(outputIDs, mainResult.ID)];
                resultIdLoc = CH.GetColumnBufferIndex(mainResult.Buffer, mainResult, Consts.ErrorIdColumnName);
            }
        }

        /// <summary>
        /// Checks run in order and the first failure returns: output layout, Collection set,
        /// collection existing on the server, BatchSize, SampleSize, metadata present, input
        /// columns mapped, _id mapped for non-Create actions, and Update having more than the _id
        /// column.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            // Called before any other check.
            CH.VerifyLicensed();

            var result = base.Validate();
            // A corrupt result from the base class is returned as it is.
            if (result == DTSValidationStatus.VS_ISCORRUPT)
                return result;

            /* TEST METADATA */
            if (ComponentMetaData.OutputCollection.Count != 2) {
                bool cancel;
                this.ErrorSupport.FireErrorWithArgs(DTS_E_OUTPUTSCOUNTNOTEQUALTO, out cancel, 2);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (getMainOutput() == null) {
                bool cancel;
                this.ErrorSupport.FireErrorWithArgs(DTS_E_INPUTNAMEUNRECOGNIZED, out cancel, getMainInput().ID);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            /* TEST CONFIGURATION */
            if (string.IsNullOrEmpty(GetCollectionProperty())) {
                bool cancel;
                this.ErrorSupport.FireErrorWithArgs(DTS_E_USER, out cancel, Res.MongoDbDestination.CollectionNotSpecified);
                return DTSValidationStatus.VS_ISBROKEN;
            }
            // Server checks run only with a live connection and external metadata validation
            // switched on.
            if (this.mongoDbConnection != null && ComponentMetaData.ValidateExternalMetadata) {
                try {
                    // All is true when no name equals the configured collection, including when
                    // the database has no collections.
                    if (this.mongoDbConnection.GetCollectionNames().All(isOtherCollection)) {
                        bool cancel;
                        this.ErrorSupport.FireErrorWithArgs(DTS_E_USER, out cancel, Res.MongoDbDestination.CollectionMissingInDatabase);
                        return DTSValidationStatus.VS_ISBROKEN;
                    }
                }
                catch (Exception ex) {
                    // Could not get the collection names.
                    this.ErrorSupport.FireWarningWithArgs(DTS_W_USER, string.Format(Res.MongoDbDestination.CollectionExistenceCheckFail_1P, ex.Message));
                }
            }
            // BatchSize 0 is allowed and means one insert call for all rows.
            if (GetBatchSize() < Consts.MinBatchSize) {
                bool cancel;
                this.ErrorSupport.FireErrorWithArgs(DTS_E_USER, out cancel, Res.MongoDbDestination.BatchSizeTooSmall);
                return DTSValidationStatus.VS_ISBROKEN;
            }
            // SampleSize must lie between 1 and MaxSampleSize; for example 0 and 5001 are both
            // rejected.
            if (GetSampleSize() < 1) {
                bool cancel;
                this.ErrorSupport.FireErrorWithArgs(DTS_E_USER, out cancel, Res.MongoDbDestination.SampleSizeTooSmall);
                return DTSValidationStatus.VS_ISBROKEN;
            }
            if (GetSampleSize() > MaxSampleSize) {
                bool cancel;
                this.ErrorSupport.FireErrorWithArgs(DTS_E_USER, out cancel, string.Format(Res.MongoDbDestination.SampleSizeTooBig_1P, MaxSampleSize));
                return DTSValidationStatus.VS_ISBROKEN;
            }
            // Connected but no external columns yet, so the designer is asked to run
            // ReinitializeMetaData.
            if (this.mongoDbConnection != null && ComponentMetaData.ValidateExternalMetadata && getMainInput().ExternalMetadataColumnCollection.Count == 0) {
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            if (getMainInput().InputColumnCollection.Count == 0) {
                bool cancel;
                this.ErrorSupport.FireErrorWithArgs(DTS_E_MISSING_CONNECTIONCOLLECTION, out cancel, getMainInput().IdentificationString);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            // Replace, Update and Delete find their target by _id, so an input column must be
            // mapped to it.
            if (GetAction() != ActionTypes.Create && !IsIDMapped()) {
                bool cancel;
                this.ErrorSupport.FireErrorWithArgs(DTS_E_USER, out cancel, string.Format(Res.MongoDbDestination.IdNotMapped_1P, GetAction()));
                return DTSValidationStatus.VS_ISBROKEN;
            }

            // With only _id mapped there would be no field to set.
            if (GetAction() == ActionTypes.Update && getMainInput().InputColumnCollection.Count <= 1) {
                bool cancel;
                this.ErrorSupport.FireErrorWithArgs(DTS_E_USER, out cancel, Res.MongoDbDestination.UpdateNeedsMappedColumnsBesidesId);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            return result;
        }

        /// <summary>
        /// True when some main input column points at the external column named _id.
        /// </summary>
        private bool IsIDMapped()
        {
            int externalId = GetIdExternalMetadataColumn();
            if (externalId < 0)
                return false;

            foreach (var col in getMainInput().InputColumnCollection) {
                var inputColumn = (IDTSInputColumn100)col;
                if (inputColumn.ExternalMetadataColumnID == externalId)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the ID of the external column named _id, or -1 when there is none.
        /// </summary>
        private int GetIdExternalMetadataColumn()
        {
            foreach (var col in getMainInput().ExternalMetadataColumnCollection) {
                IDTSExternalMetadataColumn100 extCol = (IDTSExternalMetadataColumn100)col;
                if (extCol.Name == "_id")
                    return extCol.ID;
            }

            return -1;
        }

        /// <summary>
        /// Needs the connection from AcquireConnections, since it resolves the collection on
        /// database. Sets up the per-input Workers and the column maps, then starts the worker
        /// thread.
        /// </summary>
        public override void PreExecute()
        {
            base.PreExecute();

            // The component's locale is used by Worker when converting buffer values.
            var cultureInfo = CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID);

            var mainInput = getMainInput();
            // The main input's setting decides what happens to rows that fail to build or write.
            errorRowDisposition = mainInput.ErrorRowDisposition;
            this.currentCollection = database.GetCollection<BsonDocument>(GetCollectionProperty());

            inputBufferLoc = new Hashtable();
            foreach (Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputColumn100 inputColumn in mainInput.InputColumnCollection) {
                inputBufferLoc[inputColumn.LineageID] = this.BufferManager.FindColumnByLineageID(mainInput.Buffer, inputColumn.LineageID);
            }

            workers = new Hashtable();

            // The main input gets an empty path; every other input must have the Path property
            // written by CreateInputMetadata, or execution stops with an error.
            foreach (DictionaryEntry item in CH.GetInputColumnsIndex()) {
                var input = ComponentMetaData.InputCollection[item.Key];
                var inputColumns = (Hashtable)item.Value;
                List<WelreRio.MongoDb.DestinationColumnInfo> columnInfo = getMetadataList(input);

                CompositePath arrayPath;
                if (input.ID == mainInput.ID)
                    arrayPath = new CompositePath();
                else {
                    arrayPath = CompositePath.GetArrayElementPath(input.CustomPropertyCollection.FindByName("Path"), CompositePath.ElementSeparator);
                    if (arrayPath == null)
                        throw new Exception(string.Format(Res.MongoDbDestination.MissingArrayPathProperty_2P, input.Name, "Path"));
                }
                var worker = new Worker(arrayPath, columnInfo, GetKeepNullsProperty(), GetTimezoneProcessingModeProperty(), cultureInfo);
                // Tells the Worker which input columns it handles.
                worker.SetColumns(inputColumns);
                workers[input.ID] = worker;
            }

            // Links the child Workers to their parents.
            CompositeUtils.DestinationSetupChildren(ComponentMetaData, workers);

            outputBufferLoc1 = CH.GetOutputColumnsIndexes(0);
            outputBufferLoc2 = CH.GetOutputColumnsIndexes(1);

            // Started last, after every field it reads has been set.
            workerThread = new Thread(processInput);
            workerThread.Start();
        }

        public override void PostExecute()
        {
            // Lets CompleteProcessing finish the thread and the Workers; the null check covers
            // PreExecute not having created any.
            CompositeUtils.CompleteProcessing(workerThread, workers?.Values);

            base.PostExecute();
        }

        /// <summary>
        /// Runs on workerThread: reads root records from the main Worker, writes them with the
        /// chosen action, then ends the output rowsets. Any exception is kept in
        /// processingException and passed to worker.Finish instead of escaping the thread.
        /// </summary>
        private void processInput()
        {
            var errorOutput = getMainOutput();
            var worker = (Worker)workers[this.getMainInput().ID];
            // 1 for actions other than Create, which write one row per call.
            int commandBatchSize = getCommandBatchSize();

            var rawDataList = new ArrayList();
            var itemList = new List<BsonDocument>();

            try {
                while (worker.NextInput()) {
                    BsonDocument _document = null;
                    var rawData = worker.GetInputData();
                    try {
                        // Assembles the root document, presumably including rows from nested-array
                        // inputs; a failure here is handled per row below.
                        _document = (BsonDocument)worker.BuildRootRecord();
                    }
                    catch (Exception ex) {
                        // Discards what was queued from nested inputs for the failed record before
                        // deciding on disposition.
                        worker.FlushCompositeInputsAfterFailure();
                        switch (this.errorRowDisposition) {
                        case DTSRowDisposition.RD_FailComponent:
                            // Rethrows to the outer catch, which records the exception for
                            // ProcessInput.
                            throw;
                        case DTSRowDisposition.RD_IgnoreFailure:
                            continue;
                        case DTSRowDisposition.RD_RedirectRow:
                            // A redirected row is written only when the error output is attached,
                            // with the full exception text as description.
                            if (buffer1 != null) {
                                buffer1.AddRow();
                                CompositeUtils.InsertInputToOutput(rawData, inputBufferLoc, errorOutput, outputBufferLoc1, buffer1);
                                CH.SetErrorColumn(buffer1, errorDescLoc, ex.ToString());
                                CH.SetErrorColumn(buffer1, errorCodeLoc, Consts.StatusError);
                            }

                            continue;
                        }
                    }

                    switch (GetAction()) {
                    case ActionTypes.Create:
                        rawDataList.Add(rawData);
                        itemList.Add(_document);
                        // The batch is sent once its count exceeds commandBatchSize; with 500 that
                        // happens when it holds 501 documents, and both lists then start empty.
                        if (itemList.Count > commandBatchSize) {
                            UpsertCreate(itemList, rawDataList);
                            itemList = new List<BsonDocument>();
                            rawDataList = new ArrayList();
                        }
                        break;
                    case ActionTypes.Replace:
                        UpsertReplace(_document, rawData);
                        break;
                    case ActionTypes.Update:
                        UpsertUpdate(_document, rawData);
                        break;
                    case ActionTypes.Delete:
                        UpsertDelete(_document, rawData);
                        break;
                    }

                }

                // Sends the last partial Create batch after the input ends.
                if (GetAction() == ActionTypes.Create && itemList.Count > 0) {
                    UpsertCreate(itemList, rawDataList);
                }
            }
            catch (Exception ex2) {
                processingException = ex2;
                worker.Finish(ex2);
            }

            // Cleanup and release all remaining resources.
            if (buffer1 != null)
                buffer1.SetEndOfRowset();
            // Ending the rowsets lets downstream components finish; this runs after the loop
            // whether it ended normally or with a recorded exception.
            if (buffer2 != null)
                buffer2.SetEndOfRowset();
        }

        /// <summary>
        /// Batch size for Create comes from the property, where 0 becomes int.MaxValue so every row
        /// waits for the final insert; other actions return 1.
        /// </summary>
        private int getCommandBatchSize()
        {
            int batchSize = 1; /* For Create Actions, if the batch is 1, we need to group them outside of the call */
            if (GetAction() == ActionTypes.Create) {
                batchSize = GetBatchSize();
                if (batchSize == 0)
                    batchSize = int.MaxValue;
            }
            return batchSize;
        }
        /// <summary>
        /// Lists each input column mapped to an external column with its buffer index, external
        /// name, type and BSON type; unmapped columns (external ID 0) are skipped.
        /// </summary>
        private List<WelreRio.MongoDb.DestinationColumnInfo> getMetadataList(IDTSInput100 input)
        {
            var result = new List<WelreRio.MongoDb.DestinationColumnInfo>();
            foreach (IDTSInputColumn100 inputColumn in input.InputColumnCollection) {
                if (inputColumn.ExternalMetadataColumnID == 0)
                    continue;

                var externalColumn = input.ExternalMetadataColumnCollection.GetObjectByID(inputColumn.ExternalMetadataColumnID);
                var index = this.BufferManager.FindColumnByLineageID(input.Buffer, inputColumn.LineageID);
                result.Add(new WelreRio.MongoDb.DestinationColumnInfo() {
                    BufferColumnIndex = index,
                    ColumnName = externalColumn.Name,
                    DataType = externalColumn.DataType,
                    BsonType = getSourceColumnBsonType(externalColumn)
                });
            }

            return result;
        }

        private static string getSourceColumnBsonType(IDTSExternalMetadataColumn100 column)
        {
            // Null when the external column has no BsonType property or its value is not a string.
            return column.CustomPropertyCollection.FindByName("BsonType")?.Value as string;
        }

        /// <summary>
        /// Looks up the named runtime connection, asks its connection manager for a MongoDB
        /// connection and connects to get the database. Lookup failures raise an error and throw;
        /// connect failures go to CH.HandleAcquireConnectionError.
        /// </summary>
        public override void AcquireConnections(object transaction)
        {
            // Cleared first so a failed attempt leaves no connection from an earlier call.
            mongoDbConnection = null;

            IDTSRuntimeConnection100 connection;
            try {
                connection = ComponentMetaData.RuntimeConnectionCollection[Res.MongoDbDestination.ConnectionOutput];
            }
            catch (Exception) {
                bool cancel;
                this.ErrorSupport.FireErrorWithArgs(DTS_E_OBJECTDOESNOTEXIST, out cancel, Res.MongoDbDestination.ConnectionOutput);
                throw new PipelineComponentHResultException(DTS_E_OBJECTDOESNOTEXIST);
            }
            var connectionManager = connection.ConnectionManager;
            if (connectionManager == null) {
                bool cancel;
                this.ErrorSupport.FireErrorWithArgs(DTS_E_CANNOTACQUIRECONNECTIONFROMCM, out cancel, connection.ConnectionManagerID);
                throw new PipelineComponentHResultException(DTS_E_CANNOTACQUIRECONNECTIONFROMCM);
            }

            try {
                var mongoDbCon = (WelreRio.MongoDb.IConnection)connectionManager.AcquireConnection(null);
                database = (IMongoDatabase)mongoDbCon.Connect();
                // Stored only after Connect succeeded.
                mongoDbConnection = mongoDbCon;
            }
            catch (Exception e) {
                CH.HandleAcquireConnectionError(e);
            }
        }

        /// <summary>
        /// Closes only a connection that was acquired and clears it, so a second call does nothing.
        /// </summary>
        public override void ReleaseConnections()
        {
            if (mongoDbConnection != null) {
                database = null;

                mongoDbConnection.Close();
                mongoDbConnection = null;
            }
        }

        /// <summary>
        /// Builds the component from scratch: runtime connection, custom properties with defaults,
        /// error output 0 with an Id column, then result output 1. Other methods rely on this order
        /// of outputs.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            /* INITIAL CONFIGURATION */
            RemoveAllInputsOutputsAndCustomProperties();

            // External metadata validation is on by default, which enables the server checks in
            // Validate.
            this.ComponentMetaData.ValidateExternalMetadata = true;

            CH.SetDescriptionAndContactInfo(Res.MongoDbDestination.Description);
            CH.SetRuntimeConnection(Res.MongoDbDestination.ConnectionOutput, Res.Connections.MongoDbConnectionDescription);

            CH.SetComponentObjectReference();

            ComponentMetaData.CustomPropertyCollection
                .New(Consts.ActionProperty, Res.MongoDbDestination.ActionDescription, ActionTypes.Create, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT)
                .TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;

            ComponentMetaData.CustomPropertyCollection
                .New(Consts.CollectionProperty, Res.MongoDbDestination.CollectionDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT)
                .TypeConverter = Utils.GetTableEditor();

            ComponentMetaData.CustomPropertyCollection
                .New(Consts.BatchSizeProperty, Res.MongoDbDestination.BatchSizeDescription, Consts.DefaultBatchSize, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
            // SampleSize starts at the same default as BatchSize.
            ComponentMetaData.CustomPropertyCollection
                .New(Consts.SampleSizeProperty, Res.MongoDbDestination.SampleSizeDescription, Consts.DefaultBatchSize, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);

            ComponentMetaData.CustomPropertyCollection
                .New(Consts.TimezoneProperty, Res.MongoDbDestination.TimezoneHandlingDescription, TimezoneProcessingMode.UTC, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT)
                .TypeConverter = typeof(TimezoneProcessingMode).AssemblyQualifiedName;

            ComponentMetaData.CustomPropertyCollection
                    .New(Consts.KeepNulls, Res.MongoDbDestination.KeepNullsDescription, false, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);

            // Allows error row dispositions on the input, read in PreExecute.
            ComponentMetaData.UsesDispositions = true;

            AddErrorOutput(Res.MongoDbDestination.ErrorOutput, 0, 0);

            var errorOutput = getMainOutput();

            // Id column in the error output, a Unicode string of up to 1024 characters, receives
            // the _id of written documents.
            var column = errorOutput.OutputColumnCollection.New();
            column.Name = Consts.ErrorIdColumnName;
            column.SetDataTypeProperties(DataType.DT_WSTR, 1024, 0, 0, 0);

            CH.AddErrorDescriptionToErrorOutput(errorOutput);
            addResultOutput();
        }

        /// <summary>
        /// Rebuilds the external columns from the collection. Delete needs only _id; other actions
        /// sample up to SampleSize documents, derive columns from them and, for Create and Replace,
        /// add one input per nested array of objects. Both outputs are then synced with the main
        /// input.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            var collection = GetCollectionProperty();
            if (string.IsNullOrEmpty(collection)) {
                // Metadata cannot be built without a collection name.
                throw new PipelineComponentHResultException(Res.MongoDbDestination.CollectionNotSpecified, DTS_E_METADATAREFRESHFAILED);
            }

            var inputDefList = new List<InputDefinition>();
            List<BsonDocumentNode> analyzers = null;

            var input = new InputDefinition() {
                Name = Res.MongoDbDestination.InputName,
                HasSideEffects = true,
                ErrorOrTruncationOperation = Res.MongoDbDestination.Import,
                ErrorRowDisposition = DTSRowDisposition.RD_FailComponent
            };
            inputDefList.Add(input);

            // Delete only filters by _id, so that is the only column offered.
            if (GetAction() == ActionTypes.Delete) {
                input.Columns = new List<RefreshColumn>() {
                    new RefreshColumn() { Name = "_id", DataType=DataType.DT_WSTR, Length = 1024 }
                };
            }
            else {
                // Each sampled document is analyzed on its own; the results are combined when
                // columns are deduced.
                analyzers = OpenGetCollectionAnalyzer(collection).ToEnumerable().Select(BsonSchemaAnalyzer.AnalyzeDocument).ToList();

                // At least one row is needed for this purpose
                if (analyzers.Count == 0)
                    throw new PipelineComponentHResultException(string.Format(Res.MongoDbDestination.SampleSizeTooSmall_1P, collection), DTS_E_METADATAREFRESHFAILED);


                input.Columns = buildMongoSchemaFromAnalyzers(analyzers);
            }

            // Output 0 is cleaned both before and after the external columns are refreshed.
            CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 0);
            // Update and Delete get no array inputs, so only Create and Replace accept nested
            // arrays.
            if (GetAction() != ActionTypes.Delete && GetAction() != ActionTypes.Update) {
                BuildMongoInputMetadataFromAnalyzersRecursively(analyzers, inputDefList, string.Empty);
            }



            // Applies the input definitions, the main input first and then any array inputs.
            CH.RefreshExternalColumns(inputDefList, false);

            CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 0);
            CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 0);

            // Result Output
            CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 1);
            CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 1);
        }

        /*
         * Receives a list of Analyzer, so it has info for all the schema
         * Creates the list of columns used as input metadata: the complete JSON document column
         * and the leaf columns deduced from the analyzers
         */
        private static List<RefreshColumn> buildMongoSchemaFromAnalyzers(List<BsonDocumentNode> analyzers)
        {

            // The $JSON column comes first; when it is mapped, Worker parses the whole document
            // from it and ignores the other columns.
            var result = new List<RefreshColumn>() {
                new RefreshColumn(){
                    Name = Consts.CompleteJsonDocColumnName, Description=Res.MongoDbDestination.CompleteJsonDocColumnDescription, DataType=DataType.DT_NTEXT
                }
            };
            /*Get metadata for all variable within the current root document*/
            var rootMetadata = BsonSchemaAnalyzer.DeduceColumnsMetadata(analyzers, 250);

            result.AddRange(rootMetadata);
            return result;
        }


        /*
		 * Create an input (BSON Document) for all the elements that belong in each root document.
		 * Scans RECURSIVELY all the elements in the collection
		 * 
		 * @analyzer: the BsonAnalyzer - Contains all the Information about the Collection being scanned
		 * @inputNames: the list of inputs metadata
		 * basePath: this is being incremented in every iteration, in order to send complete paths for the arrays.. its inital value is sent as empty and is equal to propertyName variables in a single iteration
		 */

        private static void BuildMongoInputMetadataFromAnalyzersRecursively(List<BsonDocumentNode> analyzers, List<InputDefinition> inputList, string basePath)
        {
            // Paths of arrays of objects found in any analyzed document, without duplicates; none
            // means recursion stops.
            var analyzerChildrenPath = analyzers.SelectMany(k => k.ChildComplexObjectArraysPaths).Distinct().ToArray();
            /* Get Metadata for each Array that is in the current path*/
            if (analyzerChildrenPath.Length == 0) {
                return;
            }
            // For each path, the items found at that path are grouped so their columns can be
            // deduced together.
            var analyzerGroupOfRepresentativesMap = BsonSchemaAnalyzer.GroupArrayRepresentatives(analyzerChildrenPath, analyzers); //Groups the nested complex objects, returns each as a single object
            foreach (var path in analyzerChildrenPath) {
                List<BsonDocumentNode> analyzersChildrenToDeduceMetadata = analyzerGroupOfRepresentativesMap[path];
                List<RefreshColumn>
                    columns = buildMongoSchemaFromAnalyzers(analyzersChildrenToDeduceMetadata); //get the leaf columns from each child
                // Example: an "items" array whose elements hold a "parts" array gives Path values
                // "items" + separator, then "items" + separator + "parts" + separator.
                var propertyName = basePath + path + CompositePath.ElementSeparator;
                inputList.Add(
                    CreateInputMetadata(propertyName, columns)); //each input will be used as a future metadata for the intput columns within each child of the document.
                // Recursing with the child analyzers and the longer path adds inputs for arrays
                // nested deeper.
                BuildMongoInputMetadataFromAnalyzersRecursively(analyzersChildrenToDeduceMetadata, inputList, propertyName);//Keep up with each path, adding the analyzers from each child.
            }
        }


        /* Opens a cursor over the sampled documents of the collection */
        private IAsyncCursor<BsonDocument> OpenGetCollectionAnalyzer(string collection) {
            var collectionObj = database.GetCollection<BsonDocument>(collection);
            // Checked before querying the sample.
            MongoCollectionHelper.VerifyCollectionMetadataIsAvailable(collectionObj);

            var builderEmptyFilter = collectionObj.Find(new BsonDocument()).Limit(GetSampleSize());
            return builderEmptyFilter.ToCursor();
        }


        /* 
		 * returns a InputDefinition for a specific path
		 */
        private static InputDefinition CreateInputMetadata(String propertyName, List<RefreshColumn> columns)
        {
            InputDefinition input = new InputDefinition();

            // The path is made into a valid input name; the raw path is kept in the Path property
            // for PreExecute.
            input.Name = CompositePath.GetValidObjectName(propertyName, CompositePath.ElementSeparator, CompositePath.EscapePrefix);
            input.HasSideEffects = true;
            input.Columns = columns;
            input.Properties = new[] { new PropertyDefinition() { Name = "Path", Description = Res.MongoDbDestination.MappingPathDescription, Value = propertyName } };


            return input;
        }



        /// <summary>
        /// Adds the result output with an Id column of the same type as the error output's;
        /// Initialize adds it to stored components that lack it.
        /// </summary>
        private void addResultOutput()
        {
            var errorOutput = ComponentMetaData.OutputCollection.New();
            errorOutput.Name = Res.MongoDbDestination.ResultOutput;

            var column = errorOutput.OutputColumnCollection.New();
            column.Name = Consts.ErrorIdColumnName;
            column.SetDataTypeProperties(DataType.DT_WSTR, 1024, 0, 0, 0);

            CH.AddDescriptionToResultOutput(errorOutput);
        }

        /// <summary>
        /// Attaching the main input copies its columns into both outputs; any attached input gets
        /// its columns linked to external columns.
        /// </summary>
        public override void OnInputPathAttached(int inputID)
        {
            base.OnInputPathAttached(inputID);

            if (inputID == getMainInput().ID) {
                CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 0);
                CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 1);
            }

            ComponentHelper.AssignExternalMetadataColumnID(ComponentMetaData.InputCollection.GetObjectByID(inputID));
        }

        /// <summary>
        /// Detaching the main input removes the copied columns from both outputs; the detached
        /// input loses all its input columns.
        /// </summary>
        public override void OnInputPathDetached(int inputID)
        {
            base.OnInputPathDetached(inputID);

            if (inputID == getMainInput().ID) {
                CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 0);
                CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 1);
            }

            ComponentHelper.RemoveAllInputColumns(ComponentMetaData.InputCollection.GetObjectByID(inputID));
        }

        /// <summary>
        /// Returns sorted collection names for the editor, connecting through the given connection
        /// manager only when the configured connection manager ID changed since the last call.
        /// </summary>
        string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager _)
        {
            var currentConnectionManagerId = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
            if (currentConnectionManagerId == connectionManagerID) {
                return collectionNames.ToArray();
            }

            collectionNames = new List<string>();
            var dummy = (WelreRio.MongoDb.IConnection)_.AcquireConnection(null);
            dummy.Connect();
            try {
                collectionNames.AddRange(dummy.GetCollectionNames());
                collectionNames.Sort();
                // The cache key is updated only after the names were read, so a failed read is
                // tried again on the next call.
                connectionManagerID = currentConnectionManagerId; //Update
            }
            finally {
                // The temporary connection is closed whether or not reading the names succeeded.
                dummy.Close();
            }


            return collectionNames.ToArray();
        }

        #endregion Setup



        /* METADATA */
        public override void DeleteInput(int inputID)
        {
            bool cancel;
            this.ErrorSupport.FireError(DTS_E_CANTDELETEINPUT, out cancel);
            throw new PipelineComponentHResultException(DTS_E_CANTDELETEINPUT);
        }

        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            this.ErrorSupport.FireError(DTS_E_CANTADDOUTPUT, out cancel);
            throw new PipelineComponentHResultException(DTS_E_CANTADDOUTPUT);
        }

        public override void DeleteOutput(int outputID)
        {
            bool cancel;
            this.ErrorSupport.FireError(DTS_E_CANTDELETEOUTPUT, out cancel);
            throw new PipelineComponentHResultException(DTS_E_CANTDELETEOUTPUT);
        }

        /// <summary>
        /// Applies whatever type the designer sets on an output column.
        /// </summary>
        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
        {
            ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID).
                SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        #endregion Methods

        #region Properties

        [Browsable(false)]
        public static string ComponentDescription => Res.MongoDbDestination.Description;

        [Browsable(false)]
        public static string ComponentDisplayName => Res.MongoDbDestination.DisplayName;

        /* Gets and Setters */

        private ActionTypes GetAction()
        {
            // Direct casts: the stored values must be of the enum or int type, or the cast throws.
            return (ActionTypes)CH.GetProperty(Consts.ActionProperty).Value;
        }

        private string GetCollectionProperty()
        {
            // Empty string when the property is not set.
            return CH.GetPropertyAsString(Consts.CollectionProperty, string.Empty);
        }


        private int GetBatchSize()
        {
            return (int)CH.GetProperty(Consts.BatchSizeProperty).Value;
        }

        private int GetSampleSize()
        {
            return (int)CH.GetProperty(Consts.SampleSizeProperty).Value;
        }

        private TimezoneProcessingMode GetTimezoneProcessingModeProperty()
        {
            return (TimezoneProcessingMode)CH.GetProperty(Consts.TimezoneProperty).Value;
        }

        private bool GetKeepNullsProperty()
        {
            // False when the property is missing.
            return CH.GetPropertyValue(Consts.KeepNulls, false);
        }

        private IDTSInput100 getMainInput()
        {
            // The main input is always the first input; array inputs follow it.
            return ComponentMetaData.InputCollection[0];
        }

        private IDTSOutput100 getMainOutput()
        {
            return CH.GetOutput(true);
        }

        /// <summary>
        /// Used with All in Validate to find whether the configured collection exists.
        /// </summary>
        private bool isOtherCollection(string name)
        {
            return name != GetCollectionProperty();
        }
        #endregion Properties

        /// <summary>
        /// Outcome of one write call. Ok means no error description was recorded; bulk write errors
        /// are also kept per item so a batch can give each row its own result.
        /// </summary>
        private sealed class OperationResult
        {
            private Exception exception;
            private readonly int itemCount;
            private string errorDescription;
            private int? errorCode;
            private Dictionary<int, BulkWriteError> itemErrors = new Dictionary<int, BulkWriteError>();

            /// <summary>
            /// The count defaults to 1, a single-row operation, whose message is not wrapped with
            /// batch details.
            /// </summary>
            public OperationResult(int itemCount = 1)
            {
                this.itemCount = itemCount;
            }

            public int? ErrorCode => errorCode;

            public string ErrorDescription => errorDescription;

            /// <summary>
            /// Whether the call succeeded rests on the description, not on the exception field.
            /// </summary>
            public bool Ok => string.IsNullOrEmpty(errorDescription);

            public void RegisterException(Exception ex)
            {
                exception = ex;
                errorDescription = ex.Message;
                // Bulk write failures keep the exception message as description and index each
                // item's error by its position in the batch.
                if (exception is MongoBulkWriteException<BsonDocument> bulkException) {
                    foreach (var error in bulkException.WriteErrors) {
                        itemErrors[error.Index] = error;
                    }
                }
                else if (ex is MongoWriteConcernException concernException) {
                    errorCode = concernException.Code;
                    errorDescription = concernException.WriteConcernResult.HasLastErrorMessage
                        ? concernException.WriteConcernResult.LastErrorMessage
                        : "Write concern error.";
                }
                addBatchInformation();
            }

            /// <summary>
            /// For batches of more than one item, the message is wrapped with the item count.
            /// </summary>
            private void addBatchInformation()
            {
                if (errorDescription != null && itemCount > 1) {
                    errorDescription = string.Format(Res.MongoDbDestination.FailedProcessingBatch_2P, itemCount, errorDescription);
                }
            }

            /// <summary>
            /// Outcome for one item: its own bulk error when it has one; else the whole result when
            /// the call failed in a way not tied to items; else success.
            /// </summary>
            public OperationResult GetItemWriteOperationResult(int index)
            {
                BulkWriteError error;
                if (!itemErrors.TryGetValue(index, out error)) {
                    // Failures other than bulk write errors apply to every row of the batch.
                    if (!Ok && !(exception is MongoBulkWriteException<BsonDocument>))
                        return this;
                    return new OperationResult();
                }
                return new OperationResult() { errorCode = error.Code, errorDescription = error.Message };
            }
        }

        /// <summary>
        /// Turns rows of one input into BsonDocuments, either parsed from the $JSON column or
        /// assembled from the mapped columns, with null handling, date kind and _id conversion as
        /// configured.
        /// </summary>
        internal sealed class Worker : BsonInputProcessor
        {
            private readonly BsonDocumentBuilder documentTemplate;
            private readonly List<WelreRio.MongoDb.DestinationColumnInfo> columns;
            private readonly bool keepNulls;
            private readonly DateTimeKind dateTimeKind;
            private readonly IFormatProvider formatProvider;
            private readonly int jsonColumnIndex = -1;

            public Worker(CompositePath path, List<WelreRio.MongoDb.DestinationColumnInfo> columns, bool keepNulls, TimezoneProcessingMode timezoneMode, IFormatProvider formatProvider)
                : base(path)
            {
                this.columns = columns;
                this.keepNulls = keepNulls;
                // UTC mode marks dates as Utc; LocalTime marks them as Local.
                dateTimeKind = timezoneMode == TimezoneProcessingMode.UTC ? DateTimeKind.Utc : DateTimeKind.Local;
                this.formatProvider = formatProvider;

                // A mapped $JSON column switches the Worker to parsing, and no template is built.
                var jsonColumn = columns.FirstOrDefault(c => c.ColumnName == Consts.CompleteJsonDocColumnName);
                if (jsonColumn != null) {
                    jsonColumnIndex = jsonColumn.BufferColumnIndex;
                    return;
                }
                documentTemplate = new BsonDocumentBuilder(columns);
            }

            /// <summary>
            /// Builds the document for the current row; both branches end with _id conversion.
            /// </summary>
            protected override BsonDocument CreateBsonDocumentFromBuffer(PipelineBuffer buffer)
            {
                BsonDocument document;
                if (jsonColumnIndex >= 0) {
                    // The column's text is parsed as JSON; the other columns and KeepNulls are not
                    // used here.
                    document = BsonDocument.Parse(GetStringFromBufferAsBson(buffer, jsonColumnIndex, formatProvider));
                }
                else {
                    document = documentTemplate.CreateDocument();
                    foreach (var column in columns) {
                        var value = GetBsonValueFromBuffer(buffer, column.BufferColumnIndex, column.DataType, formatProvider, dateTimeKind);
                        // Each value is converted for objectId columns before being placed at its
                        // dotted path in the document.
                        value = convertObjectId(column, value);
                        SetValueDotNotated(document, column, value);
                    }
                    if (!keepNulls) {
                        // Without KeepNulls, empty elements are removed after all columns are set.
                        WelreRio.MongoDb.BsonHelper.RemoveEmptyElementsInDocument(document);
                    }
                }
                normalizeId(document);
                return document;
            }

            /// <summary>
            /// Only columns whose sampled BSON type is objectId are changed: ObjectId and null stay
            /// as they are, a parsable string becomes an ObjectId, and anything else throws a
            /// FormatException naming the column and value.
            /// </summary>
            private static BsonValue convertObjectId(WelreRio.MongoDb.DestinationColumnInfo column, BsonValue value)
            {
                if (column.BsonType == "objectId") {
                    if (value.IsObjectId || value.IsBsonNull) {
                        return value;
                    }
                    ObjectId objectId;
                    if (value.IsString && ObjectId.TryParse(value.AsString, out objectId)) {
                        return objectId;
                    }
                    throw new FormatException(string.Format("Column '{0}' value '{1}' is not a valid ObjectId.", column.ColumnName, value));
                }
                return value;
            }

            /// <summary>
            /// Turns a string _id into an ObjectId when it parses as one; a non-string _id, or a
            /// string that is not 24 hex digits, stays unchanged. A document without _id is left
            /// alone.
            /// </summary>
            private static void normalizeId(BsonDocument document)
            {
                BsonElement idElement;
                if (!document.TryGetElement("_id", out idElement)) {
                    return;
                }
                if (!idElement.Value.IsObjectId) {
                    try {
                        // AsString throws for non-string values and the constructor throws for
                        // strings that are not valid ObjectIds; both are caught.
                        document["_id"] = new ObjectId(idElement.Value.AsString);
                    }
                    catch {
                        // The original value is kept when it is not an ObjectId.
                    }
                }
            }
        }
    }
}
