/*
 * Reads documents from a MongoDB collection and feeds them to an SSIS data flow through a main
 * output, a raw JSON output, an error output and further outputs for arrays.
 * ProvideComponentProperties creates the custom properties and outputs, and ReinitializeMetaData
 * samples documents to work out the columns. At run time AcquireConnections opens the database
 * handle held in mongoDb. PrimeOutput then builds a tree of BsonOutputProcessor objects, queries
 * through GetData as an aggregation pipeline and streams every document to them. GetData and
 * GetDataForSample need AcquireConnections to have succeeded first, and ReleaseConnections drops
 * the handle.
 */
namespace WelreRio.SqlServer.SSIS
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.ComponentModel;
	using System.Linq;
	using Microsoft.SqlServer.Dts.Pipeline;
	using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
	using Microsoft.SqlServer.Dts.Runtime.Wrapper;
	using MongoDB.Bson;
	using MongoDB.Bson.IO;
	using MongoDB.Bson.Serialization;
	using MongoDB.Driver;
	using WelreRio.MongoDb;
	using WelreRio.SqlServer.SSIS.Attributes;

	[DataFlowDynamic]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[System.Runtime.InteropServices.ComVisible(false)]
	[DtsPipelineComponent(
		 ComponentType = Microsoft.SqlServer.Dts.Pipeline.ComponentType.SourceAdapter,
		 IconResource = "MongoDb.Source.Icon.ico",
		 LocalizationType = typeof(WelreRio.SqlServer.SSIS.MongoDbSource),
		 UITypeName = "WelreRio.SqlServer.SSIS.MongoDbSourceUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	public class MongoDbSource
		: PipelineComponentEx, ITableNamesProvider
	{
		/// <summary>
		/// Created once in the constructor with a reference to this component; every property,
		/// output and column lookup in the class goes through it.
		/// </summary>
		private readonly ComponentHelper componentHelper;
		/// <summary>
		/// Used both when deriving array outputs in ReinitializeMetaData and when grouping used
		/// columns by array prefix in PrimeOutput.
		/// </summary>
		private readonly ArrayOutputManager arrayOutputsHelper;
		/// <summary>
		/// Set only after Connect succeeds, so it is null after a failed acquire;
		/// ReleaseConnections and Validate test it for null.
		/// </summary>
		private WelreRio.MongoDb.IConnection connection;
		/// <summary>
		/// GetData and GetDataForSample dereference this without a null check, so it must be set by
		/// AcquireConnections before either runs.
		/// </summary>
		private IMongoDatabase mongoDb;
		/// <summary>
		/// Sorted collection names cached by GetTables; valid only for the connection manager ID
		/// stored in collectionListForConnection.
		/// </summary>
		private List<string> collections;
		/// <summary>
		/// Runs once, before the first instance is created or any static member is used, so the
		/// resolver is set up before the instance code runs.
		/// </summary>
		static MongoDbSource()
		{
			AssemblyResolver.InitLoadingFromInstallFolder();
		}
		/// <summary>
		/// Empty means nothing is cached yet; GetTables compares it with the current runtime
		/// connection manager ID.
		/// </summary>
		private string collectionListForConnection = string.Empty;

		public MongoDbSource()
		{
			componentHelper = new ComponentHelper(this);
			arrayOutputsHelper = new ArrayOutputManager(af.S.A.bme(-516220282), af.S.A.bme(-516191508), af.S.A.bme(-516251645), Res.MongoDbSource.CompleteJsonDocColumnDescription, af.S.A.bme(-516224666), af.S.A.bme(-516271857), 250);
		}

		/// <summary>
		/// Reattaches type converters and UI editors, which are not kept with the saved properties,
		/// each time a saved component is loaded.
		/// </summary>
		public override  void Initialize()
		{
			base.Initialize();
			// Avoid ProvideComponentProperties in design time (can be costly), also it's transient state right after PipelineCtrl.New():
			if (ComponentMetaData.CustomPropertyCollection.Count == 0)
				return;
			try
			{
				componentHelper.SetComponentObjectReference();
				componentHelper.GetProperty(af.S.A.bme(-516271879)).TypeConverter = Utils.GetTableEditor();
				componentHelper.GetProperty(af.S.A.bme(-516202157)).UITypeEditor = Utils.GetTextEditor();
				componentHelper.GetProperty(af.S.A.bme(-516271896)).TypeConverter = typeof(TimezoneProcessingMode).AssemblyQualifiedName;
				// A component saved without this property gets it here, so the editor assignment
				// on the next line never meets a null property.
				if (componentHelper.GetProperty(af.S.A.bme(-516271665)) == null)
					 ComponentMetaData.CustomPropertyCollection.New(af.S.A.bme(-516271665), Res.MongoDbSource.PipelineJsonDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
				componentHelper.GetProperty(af.S.A.bme(-516271665)).UITypeEditor = Utils.GetTextEditor();
			}
			catch (ApplicationException ex)
			{
				// An ApplicationException is reported and then turned into an HRESULT exception,
				// while any other exception is swallowed by the next catch.
				bool bCancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out bCancel, ex.Message);
				throw new PipelineComponentHResultException(-1073741774);
			}
			catch (Exception)
			{
				//ignore
				//Method "Initialize" is expected to work even just after PipelineCtrl.New() where Properties are not initailized yet
			}
		}

		/// <summary>
		/// MinBatchSize is the lower bound Validate enforces, and DefaultBatchSize is the initial
		/// value ProvideComponentProperties gives BatchSize.
		/// </summary>
		internal static class Consts
		{
			public const string CollectionProperty = "Collection";
			public const string FilterProperty = "Filter";
			public const string PipelineJsonProperty = "PipelineJSON";
			public const string BatchSizeProperty = "BatchSize";
			public const string SampleSizeProperty = "SampleSize";
			public const string TimezoneProperty = "Timezone";
			public const int DefaultBatchSize = 0;
			public const int MinBatchSize = 0;
			public const string CompleteJsonDocColumnName = "$JSON";
		}

		/// <summary>
		/// Chooses how GetBsonImporter converts BSON dates; ProvideComponentProperties stores UTC
		/// as the default.
		/// </summary>
		public enum TimezoneProcessingMode
		{
			UTC = 0,
			LocalTime = 1
		}
		/// <summary>
		/// Returns an empty string when unset; Validate and ReinitializeMetaData both reject that
		/// case.
		/// </summary>
		string CollectionName
		{
			get { return componentHelper.GetPropertyAsString(af.S.A.bme(-516271879), String.Empty); }
		}
		int BatchSize
		{
			// Cast straight from the property value; the result goes to AggregateOptions.BatchSize
			// in GetData, and Validate requires at least zero.
			get { return (int)componentHelper.GetProperty(af.S.A.bme(-516183706)).Value; }
		}
		int SampleSize
		{
			// Caps the number of documents GetDataForSample fetches; Validate keeps it between 1
			// and 5000.
			get { return (int)componentHelper.GetProperty(af.S.A.bme(-516271993)).Value; }
		}
		string Filter
		{
			get { return componentHelper.GetPropertyAsString(af.S.A.bme(-516202157), String.Empty); }
		}
		string PipelineJson
		{
			get { return componentHelper.GetPropertyAsString(af.S.A.bme(-516271665), String.Empty); }
		}
		TimezoneProcessingMode Timezone { get { return (TimezoneProcessingMode)componentHelper.GetProperty(af.S.A.bme(-516271896)).Value; } }
		IDTSOutput100 Output { get { return componentHelper.GetOutput(false); } }
		/// <summary>
		/// Found by comparing output names rather than IDs; returns null when no output carries the
		/// raw JSON output name.
		/// </summary>
		IDTSOutput100 RawJsonOutput
		{
			get
			{
				foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
					if (output.Name == Res.MongoDbSource.CompleteJsonOutputName)
						return output;
				return null;
			}
		}
		IDTSOutput100 ErrorOutput { get { return componentHelper.GetOutput(true); } }

		/// <summary>
		/// Builds the writers for every output, runs one query and pushes each document to them,
		/// then ends every buffer's rowset. Any exception reaching the outer catch goes to
		/// HandleFatalPrimeOutputError, and end of rowset is then never signalled.
		/// </summary>
		public override void PrimeOutput(
			int outputs,
			int[] outputIDs,
			PipelineBuffer[] buffers)
		{
			base.PrimeOutput(outputs, outputIDs, buffers);
			try
			{
				Hashtable columnsIndex = componentHelper.GetOutputColumnsIndex();
				var jsonErrorOutput = ErrorOutput;
				// Array.IndexOf gives -1 when the ID is not among outputIDs, but that index is
				// only used when the output is attached.
				int jsonErrorOutputIndex = Array.IndexOf(outputIDs, jsonErrorOutput.ID);
				var jsonErrorBuffer = jsonErrorOutput.IsAttached ? buffers[jsonErrorOutputIndex] : null;
				var jsonErrorOutputHelper = jsonErrorBuffer != null ? new ErrorOutputHelper(jsonErrorOutput, jsonErrorBuffer, this, componentHelper) : null;

				var rawJsonOutput = RawJsonOutput;
				int rawJsonOutputIndex = Array.IndexOf(outputIDs, rawJsonOutput.ID);
				var rawJsonBuffer = rawJsonOutput.IsAttached ? buffers[rawJsonOutputIndex] : null;
				// A negative index means the column was not found; the write loop checks for this
				// before writing raw JSON.
				int rawJsonColumnBufferIndex = componentHelper.GetColumnBufferIndex(rawJsonOutput.Buffer, rawJsonOutput, af.S.A.bme(-516251645));

				var myOutput = Output;
				int myOutputIndex = Array.IndexOf(outputIDs, myOutput.ID);
				var myBuffer = myOutput.IsAttached ? buffers[myOutputIndex] : null;
				
				// Root processor for the main output; GetBsonImporter is passed as the delegate
				// that turns BSON values into column values.
				var outputProcessor = new BsonOutputProcessor(myOutput, myBuffer, (Hashtable)columnsIndex[myOutput.Name], GetBsonImporter);
				var prioritizedOutputs = new List<int> { myOutput.ID, rawJsonOutput.ID, jsonErrorOutput.ID };
				List<ArrayOutput> arrayOutputsOwnLevel = ArrayOutput.GetOutputsForArrays(outputIDs, buffers, prioritizedOutputs, ComponentMetaData.OutputCollection, af.S.A.bme(-516220282), af.S.A.bme(-516224666));
				var arrayProcessors = BsonOutputProcessor.PrepareArrayOutputProcessors(outputIDs, buffers, prioritizedOutputs, columnsIndex, GetBsonImporter, arrayOutputsOwnLevel, af.S.A.bme(-516220282));
				var allProcessors = new List<BsonOutputProcessor> { outputProcessor };
				allProcessors.AddRange(arrayProcessors);
				// Attaches the first-level array processors as children of the root and links
				// deeper levels recursively, so one OutputRecordWithChildren call on the root
				// reaches every array output.
				var builder = new BsonOutputProcessorBuilder(arrayProcessors);
				foreach (var ftl in builder.FirstLevelNodes)
				{
					outputProcessor.AddChildReference(ftl.Processor);
					BsonOutputProcessorNode.AddChildrenReferencesRecursive(ftl);
				}
				// A processor whose column prefix has no group keeps its existing
				// UsedColumnsOwnLevel.
				var usedColumnsPerOutput = arrayOutputsHelper.GroupColumnsByArrayPrefix(columnsIndex);
				foreach (var bop in allProcessors)
				{
					List<string> usedColumnsOwnLevel;
					if (usedColumnsPerOutput.TryGetValue(bop.OwnColumnNamesPrefix, out usedColumnsOwnLevel))
						bop.UsedColumnsOwnLevel = usedColumnsOwnLevel;
				}

				// All processors share one cache dictionary, and it is cleared after each document
				// in the finally block, so values from one document never carry into the next,
				// even after a write error.
				var dataCache = new Dictionary<string, object>();
				foreach (var bop in allProcessors)
					bop.DataCache = dataCache;

				ProjectionDefinition<BsonDocument> fields = null;

				// A projection is built only when the raw JSON output is not attached, because
				// that output writes the whole document. For example, used columns name and age
				// plus an attached array at tags give the sorted list age, name, tags, and so the
				// projection Include(age).Include(name).Include(tags).
				if (rawJsonBuffer == null)
				{
					var allUsedFields = new List<string>(outputProcessor.UsedColumnsOwnLevel);
					allUsedFields.AddRange(arrayProcessors.Where(a => a.IsAttached).Select(a => a.Path.FirstSubPath));
					var uniqueUsedFields = new List<string>(allUsedFields.Distinct());
					uniqueUsedFields.Sort();
					componentHelper.FireInformation(Res.MongoDbSource.FieldsToRetrieve_1P, String.Join(af.S.A.bme(-516170088), uniqueUsedFields));
					fields = Builders<BsonDocument>.Projection.Include(uniqueUsedFields[0]);
					foreach (var excl in uniqueUsedFields.Skip(1))
						fields = fields.Include(excl);
				}

				// A limit of 0 means GetData adds no limit stage, so every matching document is
				// read.
				IAsyncCursor<BsonDocument> cursor = GetData(CollectionName, Filter, PipelineJson, fields, 0);
				// When no processor is attached, documents are only counted and, if attached,
				// written to the raw JSON output.
				bool backendDislocated = allProcessors.Any(a => a.IsAttached);
				foreach (var doc in cursor.ToEnumerable())
				{
					IncrementRowsRead(1);

					if (rawJsonBuffer != null && rawJsonColumnBufferIndex >= 0)
						SetRawJsonToBuffer(rawJsonBuffer, rawJsonColumnBufferIndex, doc);

					// A write error on one document is handled per column and the loop moves on to
					// the next document. The row goes to the error output when it is attached;
					// otherwise only a warning is fired.
					if (backendDislocated)
					{
						try
						{
							outputProcessor.OutputRecordWithChildren(doc);
						}
						catch (OutputWriteException bsonOutputExc)
						{
							var problematicOutputColumn = bsonOutputExc.OutputColumn;
							int errorOutputColumnIndex = componentHelper.HandleOutputColumnError(problematicOutputColumn, bsonOutputExc);
							if (jsonErrorOutputHelper != null)
								jsonErrorOutputHelper.RegisterError(bsonOutputExc, errorOutputColumnIndex, problematicOutputColumn.ID, outputProcessor.DataCache, GetBsonImporter);
							else
								base.ErrorSupport.FireWarningWithArgs(-2147290364, bsonOutputExc.Message);
						}
						finally
						{
							outputProcessor.DataCache.Clear();
						}
					}
				}

				// Placed after the loop so downstream components receive every row before the
				// end-of-rowset signal.
				foreach (var buffer in buffers)
					buffer.SetEndOfRowset();
			}
			catch (Exception ex)
			{
				componentHelper.HandleFatalPrimeOutputError(ex);
				return;
			}
		}

		/// <summary>
		/// The row is added before the value is converted, so when conversion or SetString fails
		/// the row stays in the buffer with that column unset. The error is fired without
		/// cancelling.
		/// </summary>
		void SetRawJsonToBuffer(PipelineBuffer buffer, int bufferColumnIndex, BsonDocument value)
		{
			buffer.AddRow();
			try
			{
				// Canonical extended JSON keeps BSON type information, for example telling Int32
				// from Int64, that plain JSON would lose.
				buffer.SetString(bufferColumnIndex, value.ToJson(new JsonWriterSettings() { OutputMode = JsonOutputMode.CanonicalExtendedJson }));
			}
			catch
			{
				bool cancel = false; //Not really interested in cancelling on one invalid row
				this.ErrorSupport.FireErrorWithArgs(-2147290364, out cancel, string.Format(Res.Common.FailedSetField_1P, af.S.A.bme(-516251645)));
			}
		}

		/// <summary>
		/// Converts one BsonValue to the CLR value the SSIS column type expects; PrimeOutput passes
		/// it as a delegate to the processors and the error helper. Numeric cases use the BsonValue
		/// To* conversions. Date cases read the Timezone property on each call, and AsBsonDateTime
		/// throws when the value is not a BSON date.
		/// </summary>
		private object GetBsonImporter(object bsonValue, DataType outputColumnType)
		{
			BsonValue value = (BsonValue)bsonValue;
			switch (outputColumnType)
			{
				case DataType.DT_I8: return value.ToInt64();
				case DataType.DT_I4: return value.ToInt32();
				case DataType.DT_BOOL: return value.ToBoolean();
				case DataType.DT_R4:
				case DataType.DT_R8: return value.ToDouble();
				case DataType.DT_NUMERIC: return value.ToDecimal();

				case DataType.DT_DATE:
				case DataType.DT_DBDATE:
				case DataType.DT_DBTIMESTAMP: return Timezone == TimezoneProcessingMode.UTC ? value.AsBsonDateTime.ToUniversalTime() : value.AsBsonDateTime.ToLocalTime();

				case DataType.DT_IMAGE:
				case DataType.DT_BYTES: return value.AsByteArray;

				case DataType.DT_GUID: return value.AsGuid;

				// Any type not listed ends here and gets the value's string form. For example, a
				// BSON Int32 in a DT_WSTR column gives its text with no warning, while a BSON
				// double in a DT_UI4 column fires a warning but still returns a string.
				default:
					if (outputColumnType != DataType.DT_TEXT && outputColumnType != DataType.DT_WSTR
						&& !value.IsObjectId && !value.IsString && !value.IsBsonSymbol && !value.IsBsonArray && !value.IsBsonDocument)
						componentHelper.FireWarning(Res.MongoDbSource.UnexpectedDataTypeWarning_2P, value.BsonType, outputColumnType);
					return BsonHelper.GetValueAsString(value);
			}
		}
		/// <summary>
		/// Builds the aggregation stages in a fixed order: user pipeline or filter first, then
		/// limit, then projection. PipelineJson takes precedence, and Filter is ignored whenever it
		/// is set. For example, a two-stage PipelineJson with limit 500 and no projection gives
		/// three stages. An empty stage list runs an aggregation with no stages, which returns the
		/// whole collection.
		/// </summary>
		private IAsyncCursor<BsonDocument> GetData(string collectionName, string bson, string pipelineJson, ProjectionDefinition<BsonDocument> selection, int limit)
		{
			var collection = mongoDb.GetCollection<BsonDocument>(collectionName);

			List<BsonDocument> stages = new List<BsonDocument>();

			if (!String.IsNullOrEmpty(pipelineJson))
			{
				var bsonStages = BsonSerializer.Deserialize<BsonArray>(pipelineJson);
				// Each array element is cast to BsonDocument, so an element that is not a document
				// throws InvalidCastException.
				stages = bsonStages.Select(m => (BsonDocument)m).ToList();
			}
			else if (!string.IsNullOrEmpty(bson))
			{
				componentHelper.FireInformation(Res.MongoDbSource.RetrieveFilteredData_2P, collectionName, bson);
				// The filter text is inserted into a format string and parsed as one stage
				// document, so a filter that is not valid JSON fails here.
				var filterStage = BsonDocument.Parse(String.Format(af.S.A.bme(-516271632), bson));
				stages.Add(filterStage);
			}
			else if (limit > 0)
				componentHelper.FireInformation(Res.MongoDbSource.RetrieveDataWithLimit_2P, collectionName, limit);
			else
				componentHelper.FireInformation(Res.MongoDbSource.RetrieveData_1P, collectionName);

			if (limit > 0)
				stages.Add(BsonDocument.Parse(String.Format(af.S.A.bme(-516271720), limit)));

			if (selection != null)
			{
				var registry = BsonSerializer.SerializerRegistry;
				var serializer = registry.GetSerializer<BsonDocument>();
				// The projection is rendered with the default serializer registry into a plain
				// stage document, so it can sit in the same list as the parsed stages.
				stages.Add(new BsonDocument(af.S.A.bme(-516271744), selection.Render(serializer, registry)));
			}

			// The full stage list is logged as JSON whenever there is at least one stage.
			if (stages.Count > 0)
			{
				string pipelineVerbatim = new BsonArray(stages).ToJson();
				componentHelper.FireInformation(Res.MongoDbSource.RetrievePipelineData_2P, collectionName, pipelineVerbatim);
			}

			var pipeline = PipelineDefinition<BsonDocument, BsonDocument>.Create(stages);
			return collection.Aggregate(pipeline, new AggregateOptions() { BatchSize = BatchSize });
		}

		/// <summary>
		/// Resets the connection, looks up the runtime connection and its manager, and connects. A
		/// missing runtime connection or manager fires an error and throws. A connect failure goes
		/// to HandleAcquireConnectionError and leaves connection null.
		/// </summary>
		public override void AcquireConnections(object transaction)
		{
			this.connection = null;
			IDTSRuntimeConnection100 ddtsRuntimeConnection;
			try { ddtsRuntimeConnection = ComponentMetaData.RuntimeConnectionCollection[af.S.A.bme(-516271991)]; }
			catch (Exception)
			{
				bool cancel;
				this.ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, af.S.A.bme(-516271991));
				throw new PipelineComponentHResultException(-1071611878);
			}
			IDTSConnectionManager100 iconnectionmanager100 = ddtsRuntimeConnection.ConnectionManager;
			if (iconnectionmanager100 == null)
			{
				bool cancel;
				this.ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, ddtsRuntimeConnection.ConnectionManagerID);
				throw new PipelineComponentHResultException(-1071611877);
			}
			try
			{
				WelreRio.MongoDb.IConnection connection = (WelreRio.MongoDb.IConnection)iconnectionmanager100.AcquireConnection(null);
				mongoDb = (IMongoDatabase)connection.Connect();
				// Stored only after Connect returns, so ReleaseConnections never closes a
				// connection that failed to connect.
				this.connection = connection;
			}
			catch (Exception ex)
			{
				componentHelper.HandleAcquireConnectionError(ex);
			}
		}

		/// <summary>
		/// Does nothing when no connection is held; it clears the database handle before closing
		/// the connection.
		/// </summary>
		public override void ReleaseConnections()
		{
			if (connection != null)
			{
				mongoDb = null;
				connection.Close();
				connection = null;
			}
		}

		/// <summary>
		/// Checks in a fixed order and returns at the first failure. Structural problems return
		/// VS_ISCORRUPT, a broken output returns VS_ISBROKEN, and bad property values return
		/// VS_NEEDSNEWMETADATA.
		/// </summary>
		public override DTSValidationStatus Validate()
		{
			componentHelper.VerifyLicensed();
			var status = base.Validate();
			if (status == DTSValidationStatus.VS_ISCORRUPT)
				return status;

			if (ComponentMetaData.InputCollection.Count > 0)
				return DTSValidationStatus.VS_ISCORRUPT;

			// ProvideComponentProperties creates the main and raw JSON outputs plus an error
			// output; fewer than two outputs is treated as corrupt.
			if (ComponentMetaData.OutputCollection.Count < 2)
			{
				bool b;
				ErrorSupport.FireErrorWithArgs(-1071636457, out b, 2);
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			if (!ComponentMetaData.UsesDispositions)
			{
				bool cancel;
				ErrorSupport.FireError(-1073450961, out cancel);
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			if (String.IsNullOrEmpty(this.CollectionName))
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.MongoDbSource.CollectionNotSpecified);
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			// External checks run only with an open connection and external validation enabled. A
			// failure to list collection names becomes a warning, but an output with no external
			// metadata columns still makes the component VS_ISBROKEN.
			if (connection != null && ComponentMetaData.ValidateExternalMetadata)
			{
				try
				{
					// All over an empty list returns true, so a database with no collections also
					// reports the collection as missing.
					if (connection.GetCollectionNames().All(a => a != this.CollectionName))
					{
						bool cancel;
						ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.MongoDbSource.CollectionMissingInDatabase);
						return DTSValidationStatus.VS_NEEDSNEWMETADATA;
					}
				}
				catch (Exception ex)
				{
					ErrorSupport.FireWarningWithArgs(-2147290364, string.Format(Res.MongoDbSource.CollectionExistenceCheckFail_1P, ex.Message));
				}

				IDTSOutput100 output = Output;
				if (output.ExternalMetadataColumnCollection.Count == 0)
				{
					return DTSValidationStatus.VS_ISBROKEN;
				}
			}

			try
			{
				ValidateFilterSyntax(Filter);
			}
			catch (Exception ex)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, ex.Message);
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			try
			{
				ValidatePipelineJsonSyntax(PipelineJson);
			}
			catch (Exception ex)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, ex.Message);
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			// SampleSize must lie between 1 and 5000; the default of 500 set in
			// ProvideComponentProperties passes both checks.
			if (SampleSize < 1)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.MongoDbSource.SampleSizeTooSmall);
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			if (SampleSize > 5000)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, String.Format(Res.MongoDbSource.SampleSizeTooBig_1P, 5000));
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			if (BatchSize < Consts.MinBatchSize)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.MongoDbSource.BatchSizeTooSmall);
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			return status;
		}

		/// <summary>
		/// A null or empty filter passes. A parse failure is rethrown with the parser's message
		/// wrapped in the resource text.
		/// </summary>
		public static void ValidateFilterSyntax(string filter)
		{
			try { if (!String.IsNullOrEmpty(filter)) BsonDocument.Parse(filter); }
			catch (Exception ex) { throw new Exception(String.Format(Res.MongoDbSource.InvalidFilter_1P, ex.Message)); }
		}

		/// <summary>
		/// A null or empty pipeline passes; otherwise the text must deserialize as a BSON array.
		/// </summary>
		public static void ValidatePipelineJsonSyntax(string pipelineJson)
		{
			try { if (!String.IsNullOrEmpty(pipelineJson)) BsonSerializer.Deserialize<BsonArray>(pipelineJson); }
			catch (Exception ex) { throw new Exception(String.Format(Res.MongoDbSource.InvalidPipelineJson_1P, ex.Message)); }
		}

		/// <summary>
		/// Returns the value of the first stage holding a $match key, as unindented JSON, and sets
		/// numberOfStages to the array length. For example, a $match on field a followed by a
		/// $limit returns the JSON of the match document with numberOfStages 2. Blank text, a parse
		/// failure or no $match stage return an empty string.
		/// </summary>
		public static string ExtractFilterFromPipeline(string pipelineJson, out int numberOfStages)
		{
			numberOfStages = 0;
			if (string.IsNullOrWhiteSpace(pipelineJson))
				return string.Empty;

			try
			{
				var bsonStages = BsonSerializer.Deserialize<BsonArray>(pipelineJson);
				numberOfStages = bsonStages.Count;
				foreach (var st in bsonStages)
				{
					var doc = st as BsonDocument;
					if (doc != null && doc.ElementCount > 0 && doc.TryGetValue("$match", out BsonValue val))
					{
						var settings = new JsonWriterSettings { Indent = false };
						return val.ToJson(settings);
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
		/// Clears everything, then creates the six custom properties, the main and raw JSON outputs
		/// and an error output. UsesDispositions is set before AddErrorOutput, and Validate later
		/// requires it.
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			base.RemoveAllInputsOutputsAndCustomProperties();

			ComponentMetaData.ValidateExternalMetadata = true;

			componentHelper.SetDescriptionAndContactInfo(Res.MongoDbSource.Description);
			componentHelper.SetRuntimeConnection(af.S.A.bme(-516271991), Res.Connections.MongoDbConnectionDescription);
			componentHelper.SetComponentObjectReference();


			var customPropCollection = ComponentMetaData.CustomPropertyCollection;
			customPropCollection.New(af.S.A.bme(-516271879), Res.MongoDbSource.CollectionDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT).TypeConverter = Utils.GetTableEditor();
			customPropCollection.New(af.S.A.bme(-516202157), Res.MongoDbSource.FilterDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT).UITypeEditor = Utils.GetTextEditor();
			customPropCollection.New(af.S.A.bme(-516183706), Res.MongoDbSource.BatchSizeDescription, Consts.DefaultBatchSize, DTSCustomPropertyExpressionType.CPET_OTHER, DTSPersistState.PS_DEFAULT);
			customPropCollection.New(af.S.A.bme(-516271993), Res.MongoDbSource.SampleSizeDescription, 500, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
			customPropCollection.New(af.S.A.bme(-516271896), Res.MongoDbSource.TimezoneHandlingDescription, TimezoneProcessingMode.UTC, DTSCustomPropertyExpressionType.CPET_OTHER, DTSPersistState.PS_DEFAULT).TypeConverter = typeof(TimezoneProcessingMode).AssemblyQualifiedName;
			customPropCollection.New(af.S.A.bme(-516271665), Res.MongoDbSource.PipelineJsonDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT).UITypeEditor = Utils.GetTextEditor();

			// The main output is created first and the raw JSON output second; RawJsonOutput later
			// finds the second one by its name.
			IDTSOutput100 output = ComponentMetaData.OutputCollection.New();
			output.Name = Res.MongoDbSource.OutputName;
			output.ExternalMetadataColumnCollection.IsUsed = true;

			IDTSOutput100 rawJsonOutput = ComponentMetaData.OutputCollection.New();
			rawJsonOutput.Name = Res.MongoDbSource.CompleteJsonOutputName;
			rawJsonOutput.ExternalMetadataColumnCollection.IsUsed = true;

			ComponentMetaData.UsesDispositions = true;
			base.AddErrorOutput(Res.MongoDbSource.ErrorOutput, 0, 0);
			componentHelper.AddErrorDescriptionToErrorOutput(ErrorOutput);
		}

		/// <summary>
		/// Samples documents, analyzes each one's schema, and derives columns for the main output.
		/// The error output gets the same columns, and the raw JSON output gets fixed columns.
		/// Array outputs are added recursively under their own names; missing ones are created or
		/// renamed before all columns are refreshed.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			var collectionName = CollectionName;
			if (String.IsNullOrEmpty(collectionName))
				throw new PipelineComponentHResultException(Res.MongoDbSource.CollectionNotSpecified, -1071628250);

			OrderedDictionary newOutputColumns = new OrderedDictionary();
			Dictionary<string, string> originalPaths = new Dictionary<string, string>();

			var rawOutputsDocs = GetDataForSample(collectionName);
			// An empty sample cannot yield columns, so the refresh stops with an exception naming
			// the collection.
			if (rawOutputsDocs.Count == 0)
				throw new PipelineComponentHResultException(String.Format(af.S.A.bme(-516271700), collectionName), -1071628250);

			var outputDocsProperties = rawOutputsDocs.Select(BsonSchemaAnalyzer.AnalyzeDocument).ToList();

			var deducedExternalColumns = arrayOutputsHelper.DeduceExternalColumns(outputDocsProperties);
			newOutputColumns[Output.Name] = deducedExternalColumns;
			newOutputColumns[Res.MongoDbSource.CompleteJsonOutputName] = arrayOutputsHelper.GetJsonOutputColumns();
			newOutputColumns[ErrorOutput.Name] = deducedExternalColumns;

			arrayOutputsHelper.PrepareNextArrayOutputsRecursive(outputDocsProperties, newOutputColumns, originalPaths, Output.Name, string.Empty);

			var newOutputsNames = newOutputColumns.Keys.Cast<string>().ToList();
			var renamedOutputs = arrayOutputsHelper.RenameOrCreateMissingArrayOutputs(newOutputsNames, ComponentMetaData.OutputCollection);

			arrayOutputsHelper.StoreOriginalArrayPathsAsCustomOutputProperty(originalPaths, ComponentMetaData.OutputCollection);

			componentHelper.RenamedOutputs = renamedOutputs;

			componentHelper.RefreshOutputColumns(newOutputColumns, false, false);
		}
		/// <summary>
		/// Fetches up to SampleSize documents through GetData. When a Filter is set and matches
		/// fewer, the rest is filled from an unfiltered Find. For example, with SampleSize 500 and
		/// 120 filtered matches, up to 380 more documents are read, and these may repeat documents
		/// already returned. A PipelineJson with no Filter never triggers the top-up.
		/// </summary>
		private List<BsonDocument> GetDataForSample(string collectionName)
		{
			var collection = mongoDb.GetCollection<BsonDocument>(collectionName);
			MongoCollectionHelper.VerifyCollectionMetadataIsAvailable(collection);
			var outputDocs = GetData(collectionName, Filter, PipelineJson, null, SampleSize);
			var result = outputDocs.ToList();
			if (!String.IsNullOrEmpty(Filter) && result.Count < SampleSize)
				result.AddRange(collection.Find(new BsonDocument()).Limit(SampleSize - result.Count).ToList());
			return result;
		}

		#region ITableNamesProvider Members

		/// <summary>
		/// Caches names by the first runtime connection's manager ID, and the key is set only after
		/// listing succeeds. The list comes from the manager passed in, and its connection is
		/// closed in the finally block even when listing fails.
		/// </summary>
		string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager cm)
		{
			string connectionId = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
			if (connectionId == collectionListForConnection)
				return collections.ToArray();

			collections = new List<string>();

			WelreRio.MongoDb.IConnection conn = (WelreRio.MongoDb.IConnection)cm.AcquireConnection(null);
			conn.Connect();
			try
			{
				collections.AddRange(conn.GetCollectionNames());
				collections.Sort();
				collectionListForConnection = connectionId;
			}
			finally
			{
				conn.Close();
			}

			return collections.ToArray();
		}

		#endregion

		/// <summary>
		/// The input and output layout is fixed by ProvideComponentProperties and
		/// ReinitializeMetaData, so each of these four overrides fires an error and throws.
		/// </summary>
		public override IDTSInput100 InsertInput(
			DTSInsertPlacement insertPlacement,
			int inputID)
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

		public override IDTSOutput100 InsertOutput(
			DTSInsertPlacement insertPlacement,
			int outputID)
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
		/// Only this one redirected error code gets a description; every other code returns null.
		/// </summary>
		public override string DescribeRedirectedErrorCode(int iErrorCode)
		{
			string errorDescription = null;
			if (iErrorCode == -1071628257)
				errorDescription = ComponentMetaData.GetErrorDescription(iErrorCode);
			return errorDescription;
		}

		/// <summary>
		/// Applies the requested type to the column without any check; GetBsonImporter later
		/// converts BSON values to whatever type is set here.
		/// </summary>
		public override void SetOutputColumnDataTypeProperties(
			int outputID,
			int outputColumnID,
			DataType dataType,
			int length,
			int precision,
			int scale,
			int codePage)
		{
			IDTSOutput100 output = ComponentMetaData.OutputCollection.GetObjectByID(outputID);
			IDTSOutputColumn100 outputColumn = output.OutputColumnCollection.GetObjectByID(outputColumnID);
			outputColumn.SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}

		/// <summary>
		/// Component description will be visible in the SSIS designer if
		/// this pariticular variable is not hidden using EditorBrowsable attribute
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public static string ComponentDescription { get { return Res.MongoDbSource.Description; } }

		/// <summary>
		/// Component display name will be visible in the SSIS designer if
		/// this pariticular variable is not hidden using Browsable attribute
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public static string ComponentDisplayName { get { return Res.MongoDbSource.DisplayName; } }
	}
}
