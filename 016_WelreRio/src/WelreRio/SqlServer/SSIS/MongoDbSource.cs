/*
 * Reads documents from a MongoDB collection into an SSIS data flow as a source adapter with no
 * inputs, a main output, a complete-document JSON output, an error output and any outputs created
 * for arrays. At design time, ProvideComponentProperties creates the properties and outputs,
 * ReinitializeMetaData samples documents to deduce columns, and Validate checks the settings. At
 * run time, AcquireConnections stores the MongoDB connection and database that
 * GetMongoResultCursor uses to run an aggregation built from the PipelineJSON, Filter, limit and
 * projection. PrimeOutput walks the cursor and feeds each document to a tree of
 * BsonOutputProcessor objects rooted at the main output, converting values with toDtsType, and
 * ReleaseConnections then closes the connection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;
using MongoDB.Driver;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.MongoDb;
using WelreRio.SqlServer.SSIS.Attributes;
using IDTSConnectionManager100 = Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManager100;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// MongoDB Source
    /// </summary>
    [DtsPipelineComponent(
        IconResource = "MongoDb.Source.Icon.ico",
        ComponentType=ComponentType.SourceAdapter,
        LocalizationType = typeof(MongoDbSource),
        UITypeName = "WelreRio.SqlServer.SSIS.MongoDbSourceUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DataFlowDynamic]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class MongoDbSource : PipelineComponentEx, ITableNamesProvider
    {
        /// <summary>
        /// Names of the custom properties kept in the component metadata, shared by
        /// ProvideComponentProperties, Initialize and the property getters so a property is created
        /// and read under the same key.
        /// </summary>
        internal static class Consts
        {
            /// <summary>
            /// The "Collection" custom property name.
            /// </summary>
            public const string CollectionProperty = "Collection";

            /// <summary>
            /// The "Filter" custom property name.
            /// </summary>
            public const string FilterProperty = "Filter";

            /// <summary>
            /// The "PipelineJSON" custom property name.
            /// </summary>
            public const string PipelineJsonProperty = "PipelineJSON";

            /// <summary>
            /// The "BatchSize" custom property name.
            /// </summary>
            public const string BatchSizeProperty = "BatchSize";

            /// <summary>
            /// The "SampleSize" custom property name.
            /// </summary>
            public const string SampleSizeProperty = "SampleSize";

            /// <summary>
            /// The "Timezone" custom property name.
            /// </summary>
            public const string TimezoneProperty = "Timezone";

            /// <summary>
            /// Default value for BatchSize property.
            /// </summary>
            public const int DefaultBatchSize = 0;

            /// <summary>
            /// Minimum value for BatchSize property.
            /// </summary>
            /// <remarks>Zero indicates that the default server value should be used.</remarks>
            public const int MinBatchSize = 0;

            /// <summary>
            /// Complete document name of the additional output.
            /// </summary>
            public const string CompleteJsonDocColumnName = "$JSON";
        }

        /// <summary>
        /// Defines valid modes for handling DateTime values.
        /// </summary>
        /// <remarks>
        /// MongoDB Driver is very aggressive on converting DateTime to UTC and does not provide appropriate flags to disable
        /// this conversion. MongoDB stores all DateTimes in UTC format.
        /// </remarks>
        public enum TimezoneProcessingMode
        {
            /// <summary>
            /// Chosen by the Timezone property; in this mode toDtsType calls ToUniversalTime on
            /// each BSON date before it goes into a date column.
            /// </summary>
            UTC,
            /// <summary>
            /// ToLocalTime is applied instead, so date values follow the time zone of the machine
            /// running the package.
            /// </summary>
            LocalTime,
        }

        /// <summary>
        /// Wraps this component for property and output lookup, event firing and error handling;
        /// created once in the constructor and used by most methods below.
        /// </summary>
        private readonly ComponentHelper helper;
        /// <summary>
        /// Deduces columns from sampled document models and groups used columns by array prefix;
        /// configured in the constructor with key names from AK and the complete-document column
        /// description.
        /// </summary>
        private OutputColumnsGenerator outputColumnsGenerator;
        /// <summary>
        /// Set by AcquireConnections only after Connect succeeds, and closed and cleared by
        /// ReleaseConnections; Validate checks whether the collection exists only while this is
        /// non-null.
        /// </summary>
        private IConnection OurMongoDbConnection;
        /// <summary>
        /// Database returned by Connect; GetMongoResultCursor and GetSourceCollection take
        /// collections from it, so AcquireConnections must have succeeded before they run.
        /// </summary>
        private IMongoDatabase OurMongoDbDatabase;
        /// <summary>
        /// Sorted collection names returned by GetTables, reused while the first runtime connection
        /// keeps the same connection manager ID.
        /// </summary>
        private List<string> m_CachedTables;
        /// <summary>
        /// ID of the connection manager the cached names came from; assigned only after the names
        /// have been read and sorted.
        /// </summary>
        private string m_CachedTablesConnectionId = string.Empty;

        /// <summary>
        /// Runs once before the first instance is created or a static member is used, so the
        /// resolver set up by InitLoadingFromInstallFolder is in place before any constructor code
        /// runs.
        /// </summary>
        static MongoDbSource()
        {
            AssemblyResolver.InitLoadingFromInstallFolder();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public MongoDbSource()
        {
            // The helper is created before the generator and before any SSIS callback, since
            // Initialize and ProvideComponentProperties use it straight away.
            this.helper = new ComponentHelper(this);
            this.outputColumnsGenerator = new OutputColumnsGenerator(
                AK.Main,
                AK.BufferCacheKeyName,
                AK.Aux,
                Res.MongoDbSource.CompleteJsonDocColumnDescription,
                AK.Prime,
                AK.EndOfRowset,
                250);
        }

        /// <summary>
        /// Component initialization
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // This code also gets executed when adding/showing the custom UI for DTS objects.
            // Errors are suppressed so the UI can work.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            // Type converters and UI editors are assigned again for properties loaded from saved
            // metadata; PipelineJSON is created first when the loaded metadata has no such
            // property, so metadata saved without it still gets the property and its editor.
            try
            {
                helper.SetComponentObjectReference();

                helper.GetProperty(Consts.CollectionProperty).TypeConverter = Utils.GetTableEditor();
                helper.GetProperty(Consts.FilterProperty).UITypeEditor = Utils.GetTextEditor();
                helper.GetProperty(Consts.TimezoneProperty).TypeConverter = typeof(TimezoneProcessingMode).AssemblyQualifiedName;

                if (helper.GetProperty(Consts.PipelineJsonProperty) == null)
                {
                    ComponentMetaData.CustomPropertyCollection.New(Consts.PipelineJsonProperty, Res.MongoDbSource.PipelineJsonDescription, string.Empty);
                }
                helper.GetProperty(Consts.PipelineJsonProperty).UITypeEditor = Utils.GetTextEditor();
            }
            catch (ApplicationException ex)
            {
                // An ApplicationException is reported as an error event and turned into a
                // PipelineComponentHResultException; any other exception falls into the empty
                // catch below.
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ex.Message });
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// Sets up every output, builds the processor tree, opens one cursor and streams its
        /// documents into the buffers, then ends the rowset of every buffer. Write errors for a
        /// single document are handled inside the loop so later documents continue; any other
        /// exception goes to HandleFatalPrimeOutputError.
        /// </summary>
        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            base.PrimeOutput(outputs, outputIDs, buffers);

            // Initialize

            try
            {
                Hashtable columnIndex = helper.GetOutputColumnsIndex();

                // The error output is looked up by ID among the outputs SSIS passed; errbuf and
                // errorOutputHelper stay null when it is not attached, which later turns write
                // errors into warnings.
                IDTSOutput100 erroutput = GetErrorOutput();
                int erroutputID = Array.IndexOf<int>(outputIDs, erroutput.ID);
                PipelineBuffer errbuf = erroutput.IsAttached ? buffers[erroutputID] : null;
                ErrorOutputHelper errorOutputHelper = errbuf != null ? new ErrorOutputHelper(erroutput, errbuf, this, helper) : null;

                // -- complete document output

                IDTSOutput100 docOutput = GetCompleteDocOutput();
                // Same pattern for the complete-document output: docBuffer is null when it is not
                // attached, which both skips the JSON write for each document and enables the
                // field projection below.
                int docOutputID = Array.IndexOf<int>(outputIDs, docOutput.ID);
                var docBuffer = docOutput.IsAttached ? buffers[docOutputID] : null;
                int colDocBuffer = helper.GetColumnBufferIndex(docOutput.Buffer, docOutput, AK.Aux);
                
                // -- main output

                IDTSOutput100 output = GetMainOutput();
                int outputID = Array.IndexOf<int>(outputIDs, output.ID);
                var buffer = output.IsAttached ? buffers[outputID] : null;

                // Root processor for the main output; it receives this output's column index table
                // and toDtsType to convert each BSON value to the column's SSIS type.
                BsonOutputProcessor processor = new BsonOutputProcessor(
                    output,
                    buffer,
                    (Hashtable)columnIndex[output.Name], 
                    toDtsType);

                // -- build array output processors

                List<int> extraOutputIDs = new List<int>() { output.ID, docOutput.ID, erroutput.ID }; // to be excluded from arrays processing
                // The main, complete-document and error outputs are excluded, so only the
                // remaining outputs are treated as array outputs.
                List<ArrayOutput> arrayOutputs = ArrayOutput.GetOutputsForArrays(
                    outputIDs,
                    buffers,
                    extraOutputIDs,
                    ComponentMetaData.OutputCollection,
                    AK.Main,
                    AK.Prime);

                // One processor per array output, prepared from the same column index and
                // converter as the main processor.
                List<BsonOutputProcessor> arrayProcessors = BsonOutputProcessor.PrepareArrayOutputProcessors(
                    outputIDs, buffers, extraOutputIDs, columnIndex, toDtsType, arrayOutputs, AK.Main);

                // ----

                List<BsonOutputProcessor> arryOutputProcessors = new List<BsonOutputProcessor>() { processor }; // first entry is main output
                // This flat list is used for column linking and cache sharing; the parent and
                // child links are built separately below.
                arryOutputProcessors.AddRange(arrayProcessors);                

                // The builder arranges array processors by nesting; first-level nodes are attached
                // to the main processor and AddChildrenReferencesRecursive links the deeper
                // levels, so OutputRecordWithChildren on the root can descend into the array
                // outputs.
                BsonOutputProcessorBuilder bopb = new BsonOutputProcessorBuilder(arrayProcessors);
                foreach (BsonOutputProcessorNode node in bopb.FirstLevelNodes)
                {
                    processor.AddChildReference(node.Processor);
                    BsonOutputProcessorNode.AddChildrenReferencesRecursive(node);
                }


                // link output processors with used columns

                Dictionary<string, List<string>> groupedColumnsUsed = this.outputColumnsGenerator.GroupColumnsByArrayPrefix(columnIndex);
                // Each processor gets the used column names whose array prefix equals its
                // OwnColumnNamesPrefix; a processor with no matching group keeps the
                // UsedColumnsOwnLevel it already had.
                foreach (BsonOutputProcessor outputProcessor in arryOutputProcessors)
                {
                    List<string> cols;
                    if (groupedColumnsUsed.TryGetValue(outputProcessor.OwnColumnNamesPrefix, out cols))
                    {
                        outputProcessor.UsedColumnsOwnLevel = cols;
                    }
                }

                // One dictionary is shared by every processor, so values cached while one level
                // writes a document are visible to the other levels and to the error output
                // registration.
                Dictionary<string, object> docCache = new Dictionary<string, object>();
                foreach (BsonOutputProcessor outputProcessor in arryOutputProcessors)
                {
                    outputProcessor.DataCache = docCache;
                }                
                
                // -- fields filtering

                ProjectionDefinition<BsonDocument> projections = null;
                // A projection is built only when the complete-document output is detached,
                // because that output needs every field. Example: main columns age and name plus
                // an attached array output whose first sub-path is items give the sorted list age,
                // items, name, sent as one $project stage.
                if (docBuffer == null)
                {
                    // all used sub-paths to retrieve when the complete document output is not attached
                    List<string> fieldsToRetrieve = new List<string>(processor.UsedColumnsOwnLevel);
                    fieldsToRetrieve.AddRange(arrayProcessors.Where(a => a.IsAttached).Select(a => a.Path.FirstSubPath));
                    List<string> distinctFieldsToRetrieve = new List<string>(fieldsToRetrieve.Distinct());
                    distinctFieldsToRetrieve.Sort();

                    helper.FireInformation(Res.MongoDbSource.FieldsToRetrieve_1P, string.Join(", ", distinctFieldsToRetrieve));

                    // Include calls are chained from the first name so the projection lists every
                    // distinct field once.
                    projections = Builders<BsonDocument>.Projection.Include(distinctFieldsToRetrieve[0]);
                    foreach(string f in distinctFieldsToRetrieve.Skip(1))
                    {
                        projections = projections.Include(f);
                    }
                }


                // -- open cursor

                var cursor = GetMongoResultCursor(GetCollection(), GetFilter(), GetPipelineJson(), projections, 0);

                // When no processor is attached, documents are still read, counted and written to
                // the complete-document output if it is attached, but main and array processing is
                // skipped. The limit of 0 passed to the cursor above adds no $limit stage, so the
                // whole result is read.
                bool needProceed = arryOutputProcessors.Any(a => a.IsAttached);


                // process records

                foreach (var document in cursor.ToEnumerable())
                {
                    // Counted for every document read, whether or not any output uses it.
                    IncrementRowsRead();

                    // -- complete JSON doc
                    if (docBuffer != null && colDocBuffer >= 0)
                        OutputCompleteDocToBuffer(docBuffer, colDocBuffer, document);

                    // -- main and arrays documents
                    if (needProceed)
                    {
                        // Only OutputWriteException is caught here; it carries the failing output
                        // column, which selects the configured disposition and, when the error
                        // output is attached, is registered there together with the cached
                        // document values.
                        try
                        {
                            // -- main
                            processor.OutputRecordWithChildren(document);
                        }
                        catch (OutputWriteException owe)
                        {
                            IDTSOutputColumn100 oc = owe.OutputColumn;
                            int action = helper.HandleOutputColumnError(oc, owe);
                            if (errorOutputHelper != null)
                            {
                                errorOutputHelper.RegisterError(owe, action, oc.ID, processor.DataCache, toDtsType);
                            }
                            else
                            {
                                // With no error output attached, the write error becomes a warning
                                // and processing moves on to the next document.
                                ErrorSupport.FireWarningWithArgs(-2147290364, new object[] { owe.Message });
                            }
                        }
                        finally
                        {
                            // Cleared in finally so a failed document leaves no cached values
                            // behind for the next one.
                            processor.DataCache.Clear();
                        }
                    }
                }

                // -- end of rowset

                foreach (var x in buffers)
                    x.SetEndOfRowset();
            }
            catch (Exception ex)
            {
                helper.HandleFatalPrimeOutputError(ex);
            }
        }

        /// <summary>
        /// Adds one row per document to the complete-document buffer and writes the document as
        /// Relaxed Extended JSON, in which, for example, an int32 field prints as a plain number
        /// and a date as an ISO string inside $date. A failed conversion or write fires an error
        /// event naming the column, and reading continues.
        /// </summary>
        private void OutputCompleteDocToBuffer(PipelineBuffer buffer, int bufferColumnIndex, BsonDocument document)
        {
            buffer.AddRow();

            try
            {
                buffer.SetString(bufferColumnIndex, document.ToJson(new JsonWriterSettings()
                {
                    OutputMode = JsonOutputMode.RelaxedExtendedJson // best serialization format for both consumption types - SQL DB and Azure Search
                }));
            }
            catch
            {
                bool cancel = false;
                ErrorSupport.FireErrorWithArgs(-2147290364, out cancel, new object[] { string.Format(Res.Common.FailedSetField_1P, AK.Aux) });
            }
        }

        /// <summary>
        /// Convert from BsonValue to DtsType
        /// </summary>
        private object toDtsType(object value, DataType dtsType)
        {
            // Maps by the target column type: numeric, boolean, date, binary and GUID types use
            // the matching BsonValue conversion, and every other type falls through to a string.
            // Example: a BSON int32 42 into a DT_I8 column returns the long 42; into DT_STR it
            // returns its string form after a warning, because int32 is not string-like.
            var bsonValue = (BsonValue)value;

            // Source: https://msdn.microsoft.com/en-us/library/ms141036.aspx 
            switch (dtsType)
            {
                case DataType.DT_I8:
                    return bsonValue.ToInt64();

                case DataType.DT_I4:
                    return bsonValue.ToInt32();

                case DataType.DT_BOOL:
                    return bsonValue.ToBoolean();

                case DataType.DT_R4:
                case DataType.DT_R8:
                    return bsonValue.ToDouble();

                case DataType.DT_NUMERIC:
                    return bsonValue.ToDecimal();

                case DataType.DT_DATE:
                case DataType.DT_DBDATE:
                case DataType.DT_DBTIMESTAMP:
                    // The Timezone property is read again for every date value; a BSON value that
                    // is not a date makes AsBsonDateTime throw.
                    return GetTimezoneMode() == TimezoneProcessingMode.UTC ? bsonValue.AsBsonDateTime.ToUniversalTime() : bsonValue.AsBsonDateTime.ToLocalTime();

                case DataType.DT_IMAGE:
                case DataType.DT_BYTES:
                    return bsonValue.AsByteArray;

                case DataType.DT_GUID:
                    return bsonValue.AsGuid;
            }

            // Values reaching here are written as strings; only Unicode string columns skip the
            // check, so a string value going into DT_STR passes silently while a double going into
            // DT_STR raises the warning.
            if (dtsType != DataType.DT_WSTR &&
                dtsType != DataType.DT_NTEXT)
            {
                    // Add warning if:
                    // the value data type is not string-like (like objectID, embedded document, array)
                    // and the column type is not a Unicode string
                    if (!bsonValue.IsObjectId &&
                        !bsonValue.IsString &&
                        !bsonValue.IsBsonSymbol &&
                        !bsonValue.IsBsonArray &&
                        !bsonValue.IsBsonDocument)
                    {
                        helper.FireWarning(Res.MongoDbSource.UnexpectedDataTypeWarning_2P,
                            bsonValue.BsonType,
                            dtsType);
                    }
            }

            // Shared string conversion for every column type the switch does not handle.
            return BsonHelper.GetValueAsString(bsonValue);
        }

        /// <summary>
        /// Always runs an aggregation, even with no stages, so sampling and full reads share one
        /// path. PipelineJSON takes priority: when it is set, Filter is ignored; otherwise a
        /// non-empty filter becomes a $match stage. $limit and then $project are appended after
        /// that. Example: filter { a : 1 }, limit 500 and no projection give [{ $match : { a : 1 }
        /// }, { $limit : 500 }].
        /// </summary>
        private IAsyncCursor<BsonDocument> GetMongoResultCursor(
            string collectionName,
            string filter,
            string pipelineJson,
            ProjectionDefinition<BsonDocument> projections,
            int limit)
        {
            IMongoCollection<BsonDocument> collection = OurMongoDbDatabase.GetCollection<BsonDocument>(collectionName);

            List<BsonDocument> aggregatePipeline = new List<BsonDocument>();
            // The pipeline text must be a JSON array whose elements are documents; each element is
            // cast to BsonDocument, so any other element makes the cast throw.
            if (!string.IsNullOrEmpty(pipelineJson))
            {
                var stages = BsonSerializer.Deserialize<BsonArray>(pipelineJson).Select(m => (BsonDocument)m);
                aggregatePipeline = stages.ToList();
            }
            else if (!string.IsNullOrEmpty(filter))
            {
                helper.FireInformation(Res.MongoDbSource.RetrieveFilteredData_2P, collectionName, filter);

                // The filter text is placed inside the $match wrapper as it is, so it must be a
                // single JSON object; ValidateFilterSyntax checks this at validation time.
                BsonDocument match = BsonDocument.Parse($"{{ $match : {filter} }}");
                aggregatePipeline.Add(match);
            }
            else if (limit > 0)
            {
                // -- limited data
                helper.FireInformation(Res.MongoDbSource.RetrieveDataWithLimit_2P, collectionName, limit);
            }
            else
            {
                // -- all data
                helper.FireInformation(Res.MongoDbSource.RetrieveData_1P, collectionName);
            }

            // The limit follows the user's stages, so it caps the pipeline's output rather than
            // its input; zero or a negative value adds nothing.
            if (limit > 0)
            {
                aggregatePipeline.Add(BsonDocument.Parse($"{{ $limit : {limit} }}"));
            }

            // The projection is rendered to a BsonDocument with the registry's BsonDocument
            // serializer and appended last, after any limit.
            if (projections != null)
            {
                var serializerRegistry = BsonSerializer.SerializerRegistry;
                var documentSerializer = serializerRegistry.GetSerializer<BsonDocument>();
                aggregatePipeline.Add(new BsonDocument("$project", projections.Render(documentSerializer, serializerRegistry)));
            }

            // The stages are logged only when some exist; an empty pipeline returns every document
            // of the collection.
            if (aggregatePipeline.Count > 0)
            {
                string aggregatePipelineJson = new BsonArray(aggregatePipeline).ToJson();
                helper.FireInformation(Res.MongoDbSource.RetrievePipelineData_2P, collectionName, aggregatePipelineJson);
            }

            // BatchSize is passed straight from the property, and Validate keeps that property at
            // or above Consts.MinBatchSize.
            var pipeline = PipelineDefinition<BsonDocument, BsonDocument>.Create(aggregatePipeline);
            return collection.Aggregate(
                pipeline,
                new AggregateOptions()
                {
                    BatchSize = GetBatchSize()
                });
        }

        /// <summary>
        /// Clears the stored connection first, so a failed attempt leaves none behind for Validate
        /// or ReleaseConnections. A missing runtime connection entry or a null connection manager
        /// fires an error and throws; failures while acquiring or connecting go to
        /// HandleAcquireConnectionError.
        /// </summary>
        public override void AcquireConnections(object transaction)
        {
            OurMongoDbConnection = null;

            IDTSRuntimeConnection100 connection;
            try
            {
                connection = ComponentMetaData.RuntimeConnectionCollection[NAME_ConnectionManager];
            }
            catch (Exception)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611878,
                    out cancel,
                    new object[] { NAME_ConnectionManager });
                throw new PipelineComponentHResultException(-1071611878);
            }

            IDTSConnectionManager100 cm = connection.ConnectionManager;
            if (cm == null)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611877,
                    out cancel,
                    new object[] { connection.ConnectionManagerID });
                throw new PipelineComponentHResultException(-1071611877);
            }

            try
            {
                // acquire the connection from the connection manager
                var managedConnection = (IConnection)cm.AcquireConnection(null);

                // connect to the database
                IMongoDatabase dataService = (IMongoDatabase)managedConnection.Connect();

                // store out of band for now we don't want this in the ComponentMetaData
                OurMongoDbConnection = managedConnection;
                // Both fields are assigned together, only after Connect has returned.
                OurMongoDbDatabase = dataService;
            }
            catch (Exception exc)
            {
                helper.HandleAcquireConnectionError(exc);
            }
        }

        /// <summary>
        /// Does nothing if no connection was acquired; otherwise both references are cleared, so a
        /// later AcquireConnections starts from null.
        /// </summary>
        public override void ReleaseConnections()
        {
            if (OurMongoDbConnection != null)
            {
                // close connection
                this.OurMongoDbDatabase = null;
                OurMongoDbConnection.Close();
                // release connection
                OurMongoDbConnection = null;
            }
        }

        /// <summary>
        /// Checks run in order and the first failure returns: licence, base validation, no inputs,
        /// at least two outputs, dispositions, collection name, collection existence and external
        /// metadata when connected, filter and pipeline syntax, sample size from 1 to 5000, and
        /// batch size not below Consts.MinBatchSize. Structural problems return VS_ISCORRUPT and
        /// property problems VS_ISBROKEN.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            helper.VerifyLicensed();

            DTSValidationStatus result = base.Validate();

            if (result == DTSValidationStatus.VS_ISCORRUPT)
            {
                return result;
            }

            // check for inputs
            if (ComponentMetaData.InputCollection.Count != 0)
            {
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            // check for outputs
            if (ComponentMetaData.OutputCollection.Count < 2)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071636457,
                    out cancel,
                    new object[] { 2 });
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            // check for dispositions
            if (!ComponentMetaData.UsesDispositions)
            {
                bool cancel;
                ErrorSupport.FireError(-1073450961,
                    out cancel);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            // -- source collection

            if (string.IsNullOrEmpty(GetCollection()))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540,
                                            out cancel,
                                            new object[] { Res.MongoDbSource.CollectionNotSpecified });
                return DTSValidationStatus.VS_ISBROKEN;
            }


            // based on connection

            if (OurMongoDbConnection != null)
            {
                // check if source collection wasn't deleted
                if (ComponentMetaData.ValidateExternalMetadata)
                {
                    // All with IsntSourceCollection is true only when no returned name equals the
                    // Collection property, which includes a database with no collections. A failed
                    // lookup only fires a warning, and validation continues.
                    try
                    {
                        if (OurMongoDbConnection.GetCollectionNames().All(IsntSourceCollection))
                        {
                            bool cancel;
                            ErrorSupport.FireErrorWithArgs(-1073548540,
                                                        out cancel,
                                                        new object[] { Res.MongoDbSource.CollectionMissingInDatabase });
                            return DTSValidationStatus.VS_ISBROKEN;
                        }
                    }
                    catch (Exception exc)
                    {
                        ErrorSupport.FireWarningWithArgs(-2147290364,
                            new object[] { string.Format(Res.MongoDbSource.CollectionExistenceCheckFail_1P, exc.Message) });
                    }

                    // check for external metadata
                    if (GetMainOutput().ExternalMetadataColumnCollection.Count == 0)
                    {
                        // Returning here while the main output has no external metadata columns
                        // skips the filter, pipeline, sample and batch checks below until the
                        // metadata is refreshed.
                        return DTSValidationStatus.VS_NEEDSNEWMETADATA;
                    }
                }
            }

            // -- filter

            try
            {
                // An invalid filter fails validation with the message from ValidateFilterSyntax,
                // which already includes the parser's error text.
                ValidateFilterSyntax(GetFilter());
            }
            catch (Exception exc)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { exc.Message });
                return DTSValidationStatus.VS_ISBROKEN;
            }

            // -- pipeline json

            try
            {
                ValidatePipelineJsonSyntax(GetPipelineJson());
            }
            catch (Exception exc)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { exc.Message });
                return DTSValidationStatus.VS_ISBROKEN;
            }

            // -- sample size

            if (GetSampleSize() < 1)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540,
                                            out cancel,
                                            new object[] { Res.MongoDbSource.SampleSizeTooSmall });
                return DTSValidationStatus.VS_ISBROKEN;
            }

            // Example: SampleSize 500 passes, 0 fails the check above and 6000 fails this one.
            if (GetSampleSize() > 5000)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540,
                                            out cancel,
                                            new object[] { string.Format(Res.MongoDbSource.SampleSizeTooBig_1P, 5000) });
                return DTSValidationStatus.VS_ISBROKEN;
            }


            // -- batch size

            if (GetBatchSize() < Consts.MinBatchSize)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540,
                                            out cancel,
                                            new object[] { Res.MongoDbSource.BatchSizeTooSmall });
                return DTSValidationStatus.VS_ISBROKEN;
            }

            return result;
        }

        /// <summary>
        /// A null or empty filter is accepted; otherwise it must parse as one BSON document, and
        /// any parser exception is rethrown as a plain Exception whose message wraps the original.
        /// </summary>
        public static void ValidateFilterSyntax(string filter)
        {
            try
            {
                if (!string.IsNullOrEmpty(filter))
                {
                    BsonDocument.Parse(filter);
                }
            }
            catch(Exception exc)
            {
                throw new Exception(string.Format(Res.MongoDbSource.InvalidFilter_1P, exc.Message));
            }
        }

        /// <summary>
        /// Same rule for PipelineJSON: empty is accepted, otherwise the text must deserialize as a
        /// BSON array; the elements themselves are not checked here.
        /// </summary>
        public static void ValidatePipelineJsonSyntax(string pipelineJson)
        {
            try
            {
                if (!string.IsNullOrEmpty(pipelineJson))
                {
                    BsonSerializer.Deserialize<BsonArray>(pipelineJson);
                }
            }
            catch (Exception exc)
            {
                throw new Exception(string.Format(Res.MongoDbSource.InvalidPipelineJson_1P, exc.Message));
            }
        }

        /// <summary>
        /// Returns the value of the first stage that has a $match key, as unindented JSON, and
        /// reports the stage count. Example: [{ $match : { a : 1 } }, { $limit : 5 }] gives { "a" :
        /// 1 } with numberOfStages 2. Blank text returns an empty string with a count of 0, and
        /// text that fails to deserialize does the same because the count is set only after
        /// deserializing.
        /// </summary>
        public static string ExtractFilterFromPipeline(string pipelineJson, out int numberOfStages)
        {
            numberOfStages = 0;

            if (string.IsNullOrWhiteSpace(pipelineJson)) return string.Empty;

            try
            {
                var pipeline = BsonSerializer.Deserialize<BsonArray>(pipelineJson);
                numberOfStages = pipeline.Count;

                foreach (var bm in pipeline)
                {
                    // find the $match stage
                    if (bm is BsonDocument bd && bd.ElementCount > 0 && bd.TryGetValue("$match", out BsonValue bv))
                    {
                        JsonWriterSettings settings = new JsonWriterSettings() { Indent = false };
                        return bv.ToJson(settings);
                    }
                }
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }


        /// <summary>
        /// Builds the component from scratch: everything existing is removed first, then the
        /// connection, six custom properties with defaults (empty Collection, Filter and
        /// PipelineJSON, BatchSize 0, SampleSize 500, Timezone UTC) and the main, complete-JSON and
        /// error outputs are added, three outputs against Validate's minimum of two.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            // -- reset

            base.RemoveAllInputsOutputsAndCustomProperties();
            // Enable validate from the external data in the object (otherwise refresh is needed on every open)
            ComponentMetaData.ValidateExternalMetadata = true;


            // -- describe component

            helper.SetDescriptionAndContactInfo(Res.MongoDbSource.Description);
            // The runtime connection is registered under NAME_ConnectionManager, the same name
            // AcquireConnections looks up.
            helper.SetRuntimeConnection(NAME_ConnectionManager, Res.Connections.MongoDbConnectionDescription);


            // -- custom properties

            helper.SetComponentObjectReference();

            var collectionProperty = ComponentMetaData.CustomPropertyCollection.New(
                Consts.CollectionProperty,
                Res.MongoDbSource.CollectionDescription,
                string.Empty);
            collectionProperty.TypeConverter = Utils.GetTableEditor();

            var filterProperty = ComponentMetaData.CustomPropertyCollection.New(
                Consts.FilterProperty,
                Res.MongoDbSource.FilterDescription,
                string.Empty);
            filterProperty.UITypeEditor = Utils.GetTextEditor();

            // BatchSize and Timezone are created with CPET_NONE, so they take no property
            // expressions.
            ComponentMetaData.CustomPropertyCollection.New(
                Consts.BatchSizeProperty,
                Res.MongoDbSource.BatchSizeDescription,
                0,
                DTSCustomPropertyExpressionType.CPET_NONE);

            ComponentMetaData.CustomPropertyCollection.New(
                Consts.SampleSizeProperty,
                Res.MongoDbSource.SampleSizeDescription,
                500);

            var tzProperty = ComponentMetaData.CustomPropertyCollection.New(
                Consts.TimezoneProperty,
                Res.MongoDbSource.TimezoneHandlingDescription,
                TimezoneProcessingMode.UTC,
                DTSCustomPropertyExpressionType.CPET_NONE);
            // Initialize assigns this same converter again when the component is loaded.
            tzProperty.TypeConverter = typeof(TimezoneProcessingMode).AssemblyQualifiedName;

            ComponentMetaData.CustomPropertyCollection.New(
                Consts.PipelineJsonProperty,
                Res.MongoDbSource.PipelineJsonDescription,
                string.Empty).UITypeEditor = Utils.GetTextEditor();


            // -- outputs


            // Add Main Output Collection
            IDTSOutput100 output = ComponentMetaData.OutputCollection.New();
            output.Name = Res.MongoDbSource.OutputName;
            // External metadata columns are used on both data outputs, and Validate asks for new
            // metadata while the main output has none.
            output.ExternalMetadataColumnCollection.IsUsed = true;

            // complete json output
            IDTSOutput100 docOutput = ComponentMetaData.OutputCollection.New();
            docOutput.Name = Res.MongoDbSource.CompleteJsonOutputName;
            docOutput.ExternalMetadataColumnCollection.IsUsed = true;


            // -- General Component Settings

            ComponentMetaData.UsesDispositions = true;


            // -- error output

            AddErrorOutput(Res.MongoDbSource.ErrorOutput, 0, 0);
            helper.AddErrorDescriptionToErrorOutput(GetErrorOutput());
        }

        /// <summary>
        /// Rebuilds columns from a sample of documents; it throws unless a Collection name is set
        /// and at least one document is sampled. The main and error outputs get the same deduced
        /// columns and the complete-JSON output its single column, and array outputs are added
        /// recursively from the document models before outputs are renamed or created and the
        /// columns refreshed.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            string source = GetCollection();

            //-- verify properties
            if (string.IsNullOrEmpty(source))
                throw new PipelineComponentHResultException(Res.MongoDbSource.CollectionNotSpecified, -1071628250);


            // -- schema and columns detection

            System.Collections.Specialized.OrderedDictionary colDef = new System.Collections.Specialized.OrderedDictionary();
            // Filled by PrepareNextArrayOutputsRecursive with the array path of each array output,
            // then stored as a custom property on those outputs.
            Dictionary<string, string> arrayPaths = new Dictionary<string, string>();

            // get docs from source
            List<BsonDocument> docs = GetSourceCollection(source);

            if(docs.Count == 0)
                throw new PipelineComponentHResultException(string.Format(Res.MongoDbSource.AddAtLeastOneObject_1P, source), -1071628250);

            // Each sampled document becomes one model; this list of models feeds both column
            // deduction steps below.
            var docModels = docs.Select(BsonDocumentAnalyzer.AnalyzeDocument).ToList();

            // add external columns

            ArrayList externalColumns = outputColumnsGenerator.DeduceExternalColumns(docModels);

            // colDef is ordered, so its keys follow the order main, complete JSON, error and then
            // arrays; those keys drive the renaming step.
            colDef[GetMainOutput().Name] = externalColumns;
            colDef[Res.MongoDbSource.CompleteJsonOutputName] = outputColumnsGenerator.GetJsonOutputColumns(); // $Data single column
            colDef[GetErrorOutput().Name] = externalColumns;


            // add outputs for arrays

            outputColumnsGenerator.PrepareNextArrayOutputsRecursive(docModels, colDef, arrayPaths, GetMainOutput().Name, string.Empty);
            

            // -- output renaming & adding

            Dictionary<string, string> renamed = outputColumnsGenerator.RenameOrCreateMissingArrayOutputs(colDef.Keys.Cast<string>().ToList(), ComponentMetaData.OutputCollection);
            outputColumnsGenerator.StoreOriginalArrayPathsAsCustomOutputProperty(arrayPaths, ComponentMetaData.OutputCollection);

            // Renamed output names are handed to the helper before RefreshOutputColumns, which
            // receives the column definitions keyed by output name.
            helper.RenamedOutputs = renamed;
            helper.RefreshOutputColumns(colDef, false, false);
        }

        /// <summary>
        /// Samples up to SampleSize documents through the same aggregation builder used at run
        /// time, with no projection. When a filter is set and matches too few, the rest is taken
        /// unfiltered from the head of the collection, so the sample may include documents outside
        /// the filter. Example: SampleSize 500 with 120 matches appends up to 380 more.
        /// </summary>
        private List<BsonDocument> GetSourceCollection(string collectionName)
        {
            var collection = OurMongoDbDatabase.GetCollection<BsonDocument>(collectionName);

            // Checked before any sampling query runs.
            MongoDbHelper.VerifyCollectionMetadataIsAvailable(collection);
            
            var docs = GetMongoResultCursor(collectionName, GetFilter(), GetPipelineJson(), null, GetSampleSize())
                .ToList();

            if (!string.IsNullOrEmpty(GetFilter()) && docs.Count < GetSampleSize())
            {
                // Append docs from head of collection
                docs.AddRange(collection.Find(new BsonDocument()).Limit(GetSampleSize() - docs.Count).ToList());
            }

            return docs;
        }

        string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connMgr)
        {
            // The cache key is the connection manager ID of the first runtime connection, while
            // the names themselves are read through the connMgr argument.
            string connMgrId = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
            if (connMgrId == m_CachedTablesConnectionId)
            {
                return m_CachedTables.ToArray();
            }

            m_CachedTables = new List<string>();

            // A separate connection is acquired and connected just for listing, and closed in
            // finally even if the listing throws.
            var c = (IConnection)connMgr.AcquireConnection(null);
            c.Connect();
            try
            {
                m_CachedTables.AddRange(c.GetCollectionNames());
                m_CachedTables.Sort();
                // Store the ConnectionID
                m_CachedTablesConnectionId = connMgrId;
            }
            finally
            {
                c.Close();
            }

            return m_CachedTables.ToArray();
        }
        /// <summary>
        /// Inputs and outputs are fixed: this and the three methods below fire an error and throw
        /// on every call, so the set created by ProvideComponentProperties cannot be changed.
        /// </summary>
        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611890, out cancel);
            throw new PipelineComponentHResultException(-1071611890);
        }

        public override void DeleteInput(int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611888, out cancel);
            throw new PipelineComponentHResultException(-1071611888);
        }

        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611889, out cancel);
            throw new PipelineComponentHResultException(-1071611889);
        }

        public override void DeleteOutput(int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611887, out cancel);
            throw new PipelineComponentHResultException(-1071611887);
        }

        /// <summary>
        /// The description of the redirected error output
        /// </summary>
        /// <returns></returns>
        public override string DescribeRedirectedErrorCode(int iErrorCode)
        {
            string sDescription = null;
            // Only this error code gets a description from the metadata; any other code returns
            // null.
            if (iErrorCode == -1071628257)
            {
                sDescription = ComponentMetaData.GetErrorDescription(iErrorCode);
            }
            return sDescription;
        }

        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
        {
            // The requested type settings are applied directly to the column found by the two IDs.
            ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID).SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        /// <summary>
        /// Hidden from property grids; these expose the resource strings for the component
        /// description and display name.
        /// </summary>
        [Browsable(false)]
        public static string ComponentDescription => Res.MongoDbSource.Description;
        [Browsable(false)]
        public static string ComponentDisplayName => Res.MongoDbSource.DisplayName;

        #region Properties

        /// <summary>
        /// Property getters read the metadata on each call, so a value changed in the designer is
        /// seen on the next call; Collection, Filter and PipelineJSON fall back to an empty string.
        /// </summary>
        private string GetCollection()
        {
            return helper.GetPropertyAsString(Consts.CollectionProperty, string.Empty);
        }

        private int GetBatchSize()
        {
            // Cast straight to int; the property is created with an int default.
            return (int)helper.GetProperty(Consts.BatchSizeProperty).Value;
        }
        private int GetSampleSize()
        {
            return (int)helper.GetProperty(Consts.SampleSizeProperty).Value;
        }
        private string GetFilter()
        {
            return helper.GetPropertyAsString(Consts.FilterProperty, string.Empty);
        }

        private string GetPipelineJson()
        {
            return helper.GetPropertyAsString(Consts.PipelineJsonProperty, string.Empty);
        }

        private TimezoneProcessingMode GetTimezoneMode()
        {
            // The stored value is cast to the enum; UTC is the default set by
            // ProvideComponentProperties.
            return (TimezoneProcessingMode)helper.GetProperty(Consts.TimezoneProperty).Value;
        }

        private IDTSOutput100 GetMainOutput()
        {
            return helper.GetOutput(false);
        }
        /// <summary>
        /// Found by its resource name rather than by ID; returns null when no output has that name.
        /// </summary>
        private IDTSOutput100 GetCompleteDocOutput()
        {
            foreach(IDTSOutput100 item in ComponentMetaData.OutputCollection)
            {
                if(item.Name == Res.MongoDbSource.CompleteJsonOutputName)
                {
                    return item;
                }
            }

            return null;
        }        
        private IDTSOutput100 GetErrorOutput()
        {
            return helper.GetOutput(true);
        }

        #endregion

        /// <summary>
        /// Predicate for the All check in Validate: true when the name differs from the Collection
        /// property, which is read again on every call.
        /// </summary>
        private bool IsntSourceCollection(string s)
        {
            return s != GetCollection();
        }


    }
}
