/*
 * Writes the rows arriving at this SSIS destination as JSON, either one bracketed array of objects
 * or one object per line. The output goes to a file named by a file connection, to a file path
 * held in a string variable, into a string variable, or to a pipe stream stored in an object
 * variable. Design-time methods keep the custom properties and derive the input columns from the
 * JSON sample's schema. At run time PreExecute opens the target, builds one InputProcessor per
 * input in the shared childProcessors table and starts a worker thread. ProcessInput feeds buffers
 * to those processors while the worker builds root records and writes them. PostExecute closes the
 * array and stores or flushes the result.
 */
using MongoDB.Bson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using WelreRio.MongoDb;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	[DtsPipelineComponent(
		UITypeName = "WelreRio.SqlServer.SSIS.JsonDestinationUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
		IconResource = "JSON.Destination.Icon.ico",
		ComponentType = ComponentType.DestinationAdapter,
		LocalizationType = typeof(JsonDestination))]
	[ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class JsonDestination : PipelineComponentEx
	{
		#region Constants
		/// <summary>
		/// Property names, the runtime connection name and the brackets that frame the Json output
		/// format.
		/// </summary>
		internal static class Consts
		{
			public const string JsonDestinationTypeProperty = "DestinationType";
			public const string DestinationVariableProperty = "DestinationVariable";
			public const string JsonOutputFormat = "JsonOutputFormat";
			public const string SkipNulls = "SkipNulls";
			public const string FileConnection = "FILE";
			public const string JsonSampleProperty = "JsonSample";
			public const string JsonObjectSeparator = ",";
			public const string OpenJsonArrayBracket = "[";
			public const string CloseJsonArrayBracket = "]";
		}

		/// <summary>
		/// File reads its path from the FILE runtime connection; Variable writes through
		/// DestinationVariable, and choosing it removes every runtime connection.
		/// </summary>
		public enum JsonDestinationType
		{
			File,
			Variable
		}

		/// <summary>
		/// Json frames comma-separated objects in one array; LineDelimitedJson writes one object
		/// per line with no brackets and opens files for appending.
		/// </summary>
		public enum JsonOutputFormat
		{
			[Description("JSON")]
			Json,
			[Description("JSON Lines")]
			LineDelimitedJson
		}
		#endregion

		#region Fields
		private readonly ComponentHelper componentHelper;
		private readonly JsonFileHelper jsonFileHelper;
		private string connectionString;
		/// <summary>
		/// Exactly one of sw and sb is set by PrepareStream; WriteToStream and SaveTotalsToVariable
		/// test sw for null to pick the target.
		/// </summary>
		private StreamWriter sw;
		private StringBuilder sb;
		/// <summary>
		/// Separator written between records: "," for Json, Environment.NewLine for JSON Lines; set
		/// in PreExecute.
		/// </summary>
		private string crlf;
		/// <summary>
		/// Set by the worker thread when record building fails, and checked on the pipeline thread
		/// in ProcessInput.
		/// </summary>
		private Exception ex;
		/// <summary>
		/// Maps input ID to its InputProcessor; DoWork reads it from the worker thread, so it is
		/// fully filled before the thread starts.
		/// </summary>
		private Hashtable childProcessors;
		private Thread worker;
		#endregion

		#region Constructor/Destructor
		public JsonDestination()
		{
			componentHelper = new ComponentHelper(this);
			jsonFileHelper = new JsonFileHelper(null);
		}
		#endregion

		#region Properties
		[Browsable(false)]
		public static string ComponentDescription
		{
			get { return Res.JsonDestination.Description; }
		}

		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get { return Res.JsonDestination.DisplayName; }
		}
		#endregion

		#region Design Time
		/// <summary>
		/// Returns early when no custom properties exist yet, because ProvideComponentProperties
		/// has not run. Otherwise it reattaches editors and type converters, and adds
		/// JsonOutputFormat (default Json) and SkipNulls (default false) when the metadata lacks
		/// them. An ApplicationException fires an error and throws.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			if (ComponentMetaData.CustomPropertyCollection.Count == 0)
				return;

			try
			{
				componentHelper.SetComponentObjectReference();

				componentHelper.GetProperty(Consts.JsonSampleProperty).UITypeEditor =
					Utils.GetTextEditor();
				componentHelper.GetProperty(Consts.JsonDestinationTypeProperty).TypeConverter =
					typeof(JsonDestinationType).AssemblyQualifiedName;
				componentHelper.GetProperty(Consts.DestinationVariableProperty).TypeConverter =
					Utils.GetVariableEditor();

				var p = componentHelper.GetProperty(Consts.JsonOutputFormat);
				if (p == null)
					p = ComponentMetaData.CustomPropertyCollection.New(
						Consts.JsonOutputFormat,
						Res.JsonDestination.OutputFormatDescription,
						JsonOutputFormat.Json);
				p.TypeConverter = typeof(JsonOutputFormat).AssemblyQualifiedName;

				if(componentHelper.GetProperty(Consts.SkipNulls) == null)
					ComponentMetaData.CustomPropertyCollection.New(
						Consts.SkipNulls,
						Res.JsonDestination.SkipNullsDescription,
						false);
			}
			catch (ApplicationException ex)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(
					unchecked((int)0xC002F304), out cancel, new object[] { ex.Message });
				throw new PipelineComponentHResultException(unchecked((int)0xC0000032));
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Variable mode needs no connection. File mode requires the FILE runtime connection and
		/// its manager, firing an error and throwing when either is missing. The value returned by
		/// AcquireConnection is cast to string and later opened as the output file path.
		/// </summary>
		public override void AcquireConnections(object transaction)
		{
			if (GetDestinationType() == JsonDestinationType.Variable)
			{
				base.AcquireConnections(transaction);
				return;
			}

			IDTSRuntimeConnection100 runtimeConnection;

			try
			{
				runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.FileConnection];
			}
			catch (Exception)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(
					unchecked((int)0xC020801A), out cancel, new object[] { Consts.FileConnection });
				throw new PipelineComponentHResultException(unchecked((int)0xC020801A));
			}

			IDTSConnectionManager100 connectionManager = runtimeConnection.ConnectionManager;

			if (connectionManager == null)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(
					unchecked((int)0xC020801B), out cancel, new object[] { runtimeConnection.ConnectionManagerID });
				throw new PipelineComponentHResultException(unchecked((int)0xC020801B));
			}

			try
			{
				connectionString = (string)connectionManager.AcquireConnection(null);
			}
			catch (Exception ex)
			{
				componentHelper.HandleAcquireConnectionError(ex);
			}
		}

		public override void ReleaseConnections()
		{
			connectionString = string.Empty;
		}

		/// <summary>
		/// Clears existing metadata and creates the five custom properties with defaults File,
		/// empty variable, Json, empty sample and false. It then adds the single input and the FILE
		/// connection. HasSideEffects keeps the engine from treating the destination as unused.
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();
			RemoveAllInputsOutputsAndCustomProperties();
			ComponentMetaData.ValidateExternalMetadata = true;

			componentHelper.SetDescriptionAndContactInfo(Res.JsonDestination.Description);
			componentHelper.SetComponentObjectReference();

			ComponentMetaData.CustomPropertyCollection.New(
				Consts.JsonDestinationTypeProperty,
				Res.JsonDestination.DestinationTypeDescription,
				JsonDestinationType.File).TypeConverter = typeof(JsonDestinationType).AssemblyQualifiedName;

			ComponentMetaData.CustomPropertyCollection.New(
				Consts.DestinationVariableProperty,
				Res.JsonDestination.DestinationVariableDescription,
				string.Empty).TypeConverter = Utils.GetVariableEditor();

			ComponentMetaData.CustomPropertyCollection.New(
				Consts.JsonOutputFormat,
				Res.JsonDestination.OutputFormatDescription,
				JsonOutputFormat.Json).TypeConverter = typeof(JsonOutputFormat).AssemblyQualifiedName;

			ComponentMetaData.CustomPropertyCollection.New(
					Consts.JsonSampleProperty,
					Res.JsonDestination.SampleDescription,
					String.Empty,
					DTSCustomPropertyExpressionType.CPET_NOTIFY)
				.UITypeEditor = Utils.GetTextEditor();

			ComponentMetaData.CustomPropertyCollection.New(
				Consts.SkipNulls,
				Res.JsonDestination.SkipNullsDescription,
				false);

			IDTSInput100 input = ComponentMetaData.InputCollection.New();
			input.Name = Res.JsonDestination.InputName;
			input.HasSideEffects = true;
			input.ErrorRowDisposition = DTSRowDisposition.RD_NotUsed;

			componentHelper.SetRuntimeConnection(Consts.FileConnection, Res.Connections.FileConnectionDescription);
		}

		/// <summary>
		/// Switching to File recreates the FILE connection when none exists and clears the
		/// variable; switching to Variable drops all connections. The new value is stored in every
		/// case.
		/// </summary>
		public override IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue)
		{
			if (propertyName == Consts.JsonDestinationTypeProperty)
			{
				var newDestinationType = (JsonDestinationType) propertyValue;
				switch (newDestinationType)
				{
					case JsonDestinationType.File:
						if (ComponentMetaData.RuntimeConnectionCollection.Count < 1)
							componentHelper.SetRuntimeConnection(Consts.FileConnection, Res.Connections.FileConnectionDescription);

						// this will clear DestinationVariable value
						base.SetComponentProperty(Consts.DestinationVariableProperty, string.Empty);

						break;
					case JsonDestinationType.Variable:
						ComponentMetaData.RuntimeConnectionCollection.RemoveAll();
						break;
				}
			}

			return base.SetComponentProperty(propertyName, propertyValue);
		}

		/// <summary>
		/// Only a corrupt base status returns early; otherwise each check fires its own error and
		/// marks the status broken, so every problem is reported in one pass.
		/// </summary>
		public override DTSValidationStatus Validate()
		{
			componentHelper.VerifyLicensed();

			DTSValidationStatus status = base.Validate();
			if (status == DTSValidationStatus.VS_ISCORRUPT)
				return status;

			bool cancel;
			if (GetDestinationType() == JsonDestinationType.Variable && string.IsNullOrEmpty(GetDestinationVariable()))
			{
				ErrorSupport.FireErrorWithArgs(
					unchecked((int)0xC002F304), out cancel, new object[] { Res.JsonDestination.DestinationVariableNotSelected });
				status = DTSValidationStatus.VS_ISBROKEN;
			}

			string message;
			bool isSchemaValid = jsonFileHelper.IsSchemaValid(GetJsonSample(), out message);
			if (!isSchemaValid)
			{
				ErrorSupport.FireErrorWithArgs(
					unchecked((int)0xC002F304), out cancel, new object[] { message });
				status = DTSValidationStatus.VS_ISBROKEN;
			}

			var inputCollection = ComponentMetaData.InputCollection;
			for (int i = 0; i < inputCollection.Count; i++)
			{
				var input = inputCollection[i];
				// An attached input with no selected columns would produce no values, so it is
				// rejected.
				if (input.IsAttached && input.InputColumnCollection.Count == 0)
				{
					ErrorSupport.FireErrorWithArgs(
						unchecked((int)0xC020201B), out cancel, new object[] { input.IdentificationString });
					status = DTSValidationStatus.VS_ISBROKEN;
				}
			}

			return status;
		}

		/// <summary>
		/// Throws on an invalid sample. The main input gets the sample's top-level columns, and
		/// PrepareChildInputsColumns adds definitions for nested arrays before the external columns
		/// are refreshed.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			string json = GetJsonSample();

			string message;
			if (!jsonFileHelper.IsSchemaValid(json, out message))
				throw new PipelineComponentHResultException(message, unchecked((int)0xC0204026));

			var schemaNodes = jsonFileHelper.ExtractSchemaNodes(json);
			var inputDefinitions = new List<InputDefinition>();

			var inputDefinition = new InputDefinition
			{
				Name = Res.JsonDestination.InputName,
				HasSideEffects = true,
				ErrorRowDisposition = DTSRowDisposition.RD_NotUsed
			};
			inputDefinitions.Add(inputDefinition);
			inputDefinition.Columns = BaseFileHelper.GetMetadataFromSchemaNodes(schemaNodes, false);
			BaseFileHelper.PrepareChildInputsColumns(schemaNodes, inputDefinitions, string.Empty, inputDefinition, true);

			componentHelper.RefreshExternalColumns(inputDefinitions, false);
		}
		#endregion

		#region Run Time
		/// <summary>
		/// The target is opened before any processor exists. Each input in the column index gets a
		/// processor: the main input uses an empty path, the others use the array path in their
		/// InputPath property and throw when it is missing.
		/// </summary>
		public override void PreExecute()
		{
			base.PreExecute();

			// Used as the format provider when buffer values are converted.
			var locale = CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID);
			crlf = GetOutputFormat() == JsonOutputFormat.Json ? "," : Environment.NewLine;

			PrepareStream();

			var mainInput = GetMainInput();

			childProcessors = new Hashtable();
			var inputColumnsIndex = componentHelper.GetInputColumnsIndex();

			var schemaNodes = jsonFileHelper.ExtractSchemaNodes(GetJsonSample());

			foreach (DictionaryEntry entry in inputColumnsIndex)
			{
				IDTSInput100 input = ComponentMetaData.InputCollection[entry.Key];
				var columnIndex = (Hashtable) entry.Value;

				List<DestinationColumnInfo> columns = GetDestinationColumns(input);

				CompositePath arrayPath;
				if (input.ID == mainInput.ID)
					arrayPath = new CompositePath();
				else
				{
					arrayPath = CompositePath.GetArrayElementPath(
						input.CustomPropertyCollection.FindByName(ComponentHelper.Consts.InputPath),
						Consts.CloseJsonArrayBracket);

					if (arrayPath == null)
						throw new Exception(string.Format(Res.JsonDestination.MissingArrayPathProperty_2P, input.Name, ComponentHelper.Consts.InputPath));
				}

				bool isInSchemaMainArray = IsInSchemaMainArray(schemaNodes, arrayPath);

				var inputProcessor = new InputProcessor(arrayPath, columns, locale, isInSchemaMainArray, true);
				inputProcessor.SetColumns(columnIndex);

				childProcessors[input.ID] = inputProcessor;
			}

			CompositeUtils.DestinationSetupChildren(ComponentMetaData, childProcessors);

			// When the main input had no entry in the column index, a detached placeholder with no
			// columns takes its place and owns all processors as children. DoWork then writes a
			// single record built from the child inputs.
			if (childProcessors[GetMainInput().ID] == null)
			{
				var inputProcessor = new InputProcessor(new CompositePath(), new List<DestinationColumnInfo>(), locale, false, false);
				inputProcessor.SetColumns(new Hashtable());
				inputProcessor.SetChildren(childProcessors);

				childProcessors[GetMainInput().ID] = inputProcessor;
			}

			// Started only after childProcessors is complete, because DoWork reads it.
			worker = new Thread(DoWork);

			worker.Start();
		}

		/// <summary>
		/// The finally block runs base.PostExecute even when completing the worker or saving the
		/// output throws.
		/// </summary>
		public override void PostExecute()
		{
			try
			{
				CompositeUtils.CompleteProcessing(worker, childProcessors?.Values);

				SaveTotalsToVariable();
			}
			finally
			{
				base.PostExecute();
			}
		}

		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			// Checking the worker's error before enqueuing lets a failure stop the pipeline at the
			// next buffer.
			CompositeUtils.RethrowProcessingExceptionIfAny(ex);

			base.ProcessInput(inputID, buffer);

			((InputProcessor) childProcessors[inputID]).EnqueueBuffer(ComponentMetaData, buffer);

			var mainProcessor = (InputProcessor) childProcessors[GetMainInput().ID];

			// An attached main input decides alone. Otherwise every child except the placeholder
			// main must have received all its buffers.
			bool everyoneGotAllBuffers = mainProcessor.IsAttached
				? mainProcessor.WereAllBuffersEnqueued()
				: childProcessors.Values.Cast<CompositeInputProcessor>().All(
					a => a == mainProcessor || a.WereAllBuffersEnqueued());
			if (everyoneGotAllBuffers)
			{
				// Joining makes the worker finish writing before the last ProcessInput returns;
				// the error check repeats after the join.
				worker.Join();

				CompositeUtils.RethrowProcessingExceptionIfAny(ex);
			}
		}

		/// <summary>
		/// With an empty sample, builds a flat schema from the upstream columns' name, type,
		/// length, precision and scale, stores it as the sample and reinitializes the metadata. An
		/// existing sample is left unchanged.
		/// </summary>
		public override void OnInputPathAttached(int inputID)
		{
			base.OnInputPathAttached(inputID);
			if (string.IsNullOrEmpty(GetJsonSample()))
			{
				// When auto-mapping, Json sample is empty, we need to prepare it to match input columns' structure
				var input = ComponentMetaData.InputCollection.GetObjectByID(inputID);
				var vInput = input.GetVirtualInput();
				var nodes = new List<SchemaNode>();
				foreach (IDTSVirtualInputColumn100 c in vInput.VirtualInputColumnCollection)
				{
					var node = new SchemaNode();
					node.name = c.Name;
					node.type = c.DataType.ToString();
					node.length = c.Length;
					node.precision = c.Precision;
					node.scale = c.Scale;
					nodes.Add(node);
				}

				base.SetComponentProperty(Consts.JsonSampleProperty, BaseFileHelper.GetSchemaJsonFromNodes(nodes));
				ReinitializeMetaData();
			}
		}

		public override void OnInputPathDetached(int inputID)
		{
			base.OnInputPathDetached(inputID);
			ComponentHelper.RemoveAllInputColumns(
				ComponentMetaData.InputCollection.GetObjectByID(inputID));
		}

		/// <summary>
		/// The input and output layout is fixed, so this method and the three below always fire an
		/// error and throw.
		/// </summary>
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(unchecked((int)0xC020800E), out cancel);
			throw new PipelineComponentHResultException(unchecked((int)0xC020800E));
		}

		public override void DeleteInput(int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(unchecked((int)0xC0208010), out cancel);
			throw new PipelineComponentHResultException(unchecked((int)0xC0208010));
		}

		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(unchecked((int)0xC020800F), out cancel);
			throw new PipelineComponentHResultException(unchecked((int)0xC020800F));
		}

		public override void DeleteOutput(int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(unchecked((int)0xC0208011), out cancel);
			throw new PipelineComponentHResultException(unchecked((int)0xC0208011));
		}
		#endregion

		#region Helpers
		/// <summary>
		/// Only columns mapped to an external column are written, under the external column's name.
		/// Their buffer position is found by lineage ID.
		/// </summary>
		private List<DestinationColumnInfo> GetDestinationColumns(IDTSInput100 input)
		{
			var columnsInfo = new List<DestinationColumnInfo>();
			foreach (IDTSInputColumn100 c in input.InputColumnCollection)
			{
				if (c.ExternalMetadataColumnID != 0)
				{
					IDTSExternalMetadataColumn100 emc = input.ExternalMetadataColumnCollection.GetObjectByID(c.ExternalMetadataColumnID);

					int bci = BufferManager.FindColumnByLineageID(input.Buffer, c.LineageID);
					columnsInfo.Add(new DestinationColumnInfo
					{
						BufferColumnIndex = bci,
						ColumnName = emc.Name,
						DataType = CorrectDataType(emc.DataType),
					});
				}
			}

			return columnsInfo;
		}

		/// <summary>
		/// Returns true when the path ends at an array of plain values, not objects. Each path item
		/// may hold several names joined by "[]"; for "orders[]items" the walk finds "orders" and
		/// then "items", moving into each node's list, or its fields when the list is null. The
		/// empty main-input path returns false.
		/// </summary>
		private static bool IsInSchemaMainArray(List<SchemaNode> nodes, CompositePath arrayPath)
		{
			int nodeCount = arrayPath.Items.Count;
			if (nodeCount == 0)
				return false;

			var currentNodes = nodes;
			SchemaNode currentNode = null;
			for (int i = 0; i < nodeCount; i++)
			{
				var names = arrayPath.Items[i].Split(new[] {"[]"}, StringSplitOptions.None);
				for (int j = 0; j < names.Length; j++)
				{
					string nodeName = names[j];
					currentNode = currentNodes.First(nn => nn.name == nodeName);
					currentNodes = currentNode.list ?? currentNode.fields;
				}

				// Between path items, a single wrapper node named like its parent list is skipped
				// so the next item's names are looked up among its fields.
				if (i < nodeCount - 1 &&
					currentNodes.Count == 1 &&
					currentNodes[0].fields != null &&
					currentNodes[0].Parent != null &&
					currentNodes[0].Parent.list != null &&
					currentNodes[0].name == currentNodes[0].Parent.name)
					currentNodes = currentNodes[0].fields;
			}

			// For a "tags" node whose list holds one node with neither fields nor list, this
			// returns true, and BuildRecord yields bare values.
			return currentNode.list.Count == 1 && currentNode.list[0].fields == null && currentNode.list[0].list == null;
		}

		/// <summary>
		/// Runs on the worker thread. Each root record increments the row count, and only the first
		/// is written without a leading separator. A detached main input writes one record built
		/// without a buffer. A failure is stored for the pipeline thread and passed to
		/// mainProc.Finish.
		/// </summary>
		private void DoWork()
		{
			var mainProc = (InputProcessor) childProcessors[GetMainInput().ID];
			try
			{
				if (mainProc.IsAttached)
				{
					var firstElement = true;
					while (mainProc.NextInput())
					{
						var bson = (BsonDocument) mainProc.BuildRootRecord();
						WriteToStream(bson, firstElement);
						IncrementRowsWritten(1);
						if (firstElement)
							firstElement = false;
					}
				}
				else
				{
					var bson = (BsonDocument) mainProc.BuildEmptyRootRecord();
					WriteToStream(bson, true);
					IncrementRowsWritten(1);
				}
			}
			catch (Exception ex)
			{
				this.ex = ex;
				mainProc.Finish(ex);
			}
		}

		/// <summary>
		/// A separator goes before every record except the first. Three Json records a, b and c
		/// therefore end up as "[a,b,c]" once the brackets are added.
		/// </summary>
		private void WriteToStream(BsonDocument bson, bool firstElement)
		{
			if (sw != null)
			{
				if (!firstElement)
					sw.Write(crlf);

				sw.Write(BsonToStr(bson));
			}
			else
			{
				if (!firstElement)
					sb.Append(crlf);

				sb.Append(BsonToStr(bson));
			}
		}

		/// <summary>
		/// With SkipNulls set, the document is changed in place before serialization.
		/// </summary>
		private string BsonToStr(BsonDocument bson)
		{
			if (RemoveNullElements())
				bson.RemoveEmptyElementsInDocument();
			return BsonDocToJson.ToJson(bson);
		}

		private void PrepareStream()
		{

			JsonDestinationType destinationType = GetDestinationType();

			switch (destinationType)
			{
				case JsonDestinationType.File:
					// The append flag is true only for JSON Lines: Json overwrites the file, while
					// JSON Lines adds to it. A non-empty existing file first gets a newline so new
					// records start on their own line.
					sw = new StreamWriter(connectionString, GetOutputFormat() == JsonOutputFormat.LineDelimitedJson);
					if (GetOutputFormat() != JsonOutputFormat.LineDelimitedJson)
						sw.Write(Consts.OpenJsonArrayBracket);
					else if (sw.BaseStream.Length > 0)
						sw.Write(Environment.NewLine);
					break;
				case JsonDestinationType.Variable:
					IDTSVariables100 vars = null;
					// The variable is held under a write lock while its type decides the target,
					// and unlocked in finally.
					VariableDispenser.LockOneForWrite(GetDestinationVariable(), ref vars);
					try
					{
						var destinationVar = vars[GetDestinationVariable()];
						TypeCode tr = DtsConvert.TypeCodeFromVarType((ushort) destinationVar.DataType);
						if (tr == TypeCode.String)
						{
							// A string that is a file path with an extension is treated like File
							// mode. Any other string value means the output is collected in sb and
							// later stored in the variable.
							if (Utils.IsValidFilePathWithExtension(destinationVar.Value.ToString()))
							{
								sw = new StreamWriter(destinationVar.Value.ToString(), GetOutputFormat() == JsonOutputFormat.LineDelimitedJson);
								if (GetOutputFormat() != JsonOutputFormat.LineDelimitedJson)
									sw.Write(Consts.OpenJsonArrayBracket);
								else if (sw.BaseStream.Length > 0)
									sw.Write(Environment.NewLine);
							}
							else
							{
								sb = new StringBuilder();
								if (GetOutputFormat() != JsonOutputFormat.LineDelimitedJson)
									sb.Append(Consts.OpenJsonArrayBracket);
							}
						}
						else if (tr == TypeCode.Object)
						{
							// An object variable receives a new PipeStreamEx as its value, and the
							// writer writes into it.
							var stream = new PipeStreamEx {CanFlush = false};
							stream.Name = ((IDTSName100) destinationVar).Description;
							destinationVar.Value = stream;

							sw = new StreamWriter(stream);
							if (GetOutputFormat() != JsonOutputFormat.LineDelimitedJson)
								sw.Write(Consts.OpenJsonArrayBracket);
						}
						else
						{
							// Any other variable type only fires an error, leaving both sw and sb
							// null.
							bool cancel;
							ErrorSupport.FireErrorWithArgs(
								unchecked((int)0xC002F304), out cancel, new object[] { string.Format(Res.Common.InvalidVariable_2P, destinationVar, TypeCode.Object.ToString()) });
						}
					}
					finally
					{
						vars.Unlock();
					}

					break;
			}
		}

		/// <summary>
		/// Writes the closing bracket for Json, flushes and disposes the writer, and clears sw even
		/// when Dispose throws. The builder path instead assigns the finished string to the
		/// variable.
		/// </summary>
		private void SaveTotalsToVariable()
		{
			if (sw != null)
			{
				StreamWriter s = sw;
				try
				{
					if (GetOutputFormat() != JsonOutputFormat.LineDelimitedJson)
						s.Write(Consts.CloseJsonArrayBracket);
					Utils.FlushStream(s.BaseStream);
				}
				finally
				{
					try
					{
						s.Dispose();
					}
					finally
					{
						sw = null;
					}
				}
			}
			else
			{
				if (GetOutputFormat() != JsonOutputFormat.LineDelimitedJson)
					sb.Append(Consts.CloseJsonArrayBracket);
				
				SaveStringToVariable(sb.ToString());
				sb = null;
			}
		}

		private void SaveStringToVariable(string str)
		{
			IDTSVariables100 vars = null;
			VariableDispenser.LockOneForWrite(GetDestinationVariable(), ref vars);
			try
			{
				vars[GetDestinationVariable()].Value = str;
			}
			finally
			{
				vars.Unlock();
			}
		}

		/// <summary>
		/// Date and time types are turned into DT_WSTR; every other type passes through unchanged.
		/// </summary>
		private DataType CorrectDataType(DataType dataType)
		{
			switch (dataType)
			{
				case DataType.DT_DATE:
				case DataType.DT_DBTIMESTAMP:
				case DataType.DT_DBTIMESTAMPOFFSET:
				case DataType.DT_DBTIMESTAMP2:
					return DataType.DT_WSTR;
				default:
					return dataType;
			}
		}

		#region PropertyGetters
		private JsonDestinationType GetDestinationType()
		{
			var p = componentHelper.GetProperty(Consts.JsonDestinationTypeProperty);
			return (JsonDestinationType) p.Value;
		}

		private string GetDestinationVariable()
		{
			return componentHelper.GetPropertyAsString(Consts.DestinationVariableProperty);
		}

		private JsonOutputFormat GetOutputFormat()
		{
			var p = componentHelper.GetProperty(Consts.JsonOutputFormat);
			return (JsonOutputFormat)p.Value;
		}

		private bool RemoveNullElements()
		{
			return componentHelper.GetPropertyValue<bool>(Consts.SkipNulls, false);
		}

		/// <summary>
		/// The main input is always the first input, the one created in ProvideComponentProperties.
		/// </summary>
		private IDTSInput100 GetMainInput()
		{
			return ComponentMetaData.InputCollection[0];
		}

		private string GetJsonSample()
		{
			return componentHelper.GetPropertyAsString(Consts.JsonSampleProperty);
		}
		#endregion
		#endregion
		/// <summary>
		/// Turns the buffers of one input into records at its array path. _isAttached is false only
		/// for the placeholder main processor built in PreExecute.
		/// </summary>
		internal sealed class InputProcessor : BsonInputProcessor
		{
			private readonly BsonDocumentCreator _bdc;
			private readonly List<DestinationColumnInfo> _columns;
			private readonly IFormatProvider _fmt;
			private readonly bool _isSchemaMainArray;
			private readonly bool _isAttached;

			public InputProcessor(CompositePath nodePath, List<DestinationColumnInfo> columns, IFormatProvider fmt, bool isSchemaMainArray, bool isAttached)
				: base(nodePath)
			{
				_columns = columns;
				_bdc = new BsonDocumentCreator(columns);
				_fmt = fmt;
				_isSchemaMainArray = isSchemaMainArray;
				_isAttached = isAttached;
			}

			public object BuildEmptyRootRecord()
			{
				return BuildRecord(null);
			}

			public bool IsAttached => _isAttached;

			/// <summary>
			/// For an array of plain values the record is the first column's value alone, so such
			/// an input needs at least one column; otherwise the base builds a document.
			/// </summary>
			protected override object BuildRecord(PipelineBuffer pb)
			{
				if (_isSchemaMainArray)
				{
					var c = _columns[0];
					return GetBsonValueFromBuffer(pb, c.BufferColumnIndex, c.DataType, _fmt, DateTimeKind.Unspecified);
				}

				return base.BuildRecord(pb);
			}

			/// <summary>
			/// Starts from the creator's document and places each column's value by its dot-notated
			/// name.
			/// </summary>
			protected override BsonDocument CreateBsonDocumentFromBuffer(PipelineBuffer pb)
			{
				var doc = _bdc.CreateDocument();
				foreach (var c in _columns)
				{
					var val = GetBsonValueFromBuffer(pb, c.BufferColumnIndex, c.DataType, _fmt, DateTimeKind.Unspecified);
					SetValueDotNotated(doc, c, val);
				}

				return doc;
			}
		}

		/// <summary>
		/// Serializes BSON documents to JSON text with LitJson by walking the tree recursively,
		/// choosing JSON forms per BSON type.
		/// </summary>
		internal static class BsonDocToJson
		{
			public static string ToJson(BsonDocument bdoc)
			{
				var sb = new StringBuilder();
				var jw = new LitJson.JsonWriter(sb);

				WriteBsonDoc(jw, bdoc);

				return sb.ToString();
			}

			static void WriteBsonValue(LitJson.JsonWriter jw, BsonValue val)
			{
				// A missing value and BSON null both become JSON null.
				if (val == null || val.IsBsonNull)
				{
					jw.Write((string)null);
					return;
				}

				if (val.IsBsonDocument)
				{
					WriteBsonDoc(jw, val.AsBsonDocument);
					return;
				}

				if (val.IsBsonArray)
				{
					WriteBsonArray(jw, val.AsBsonArray);
					return;
				}

				switch (val.BsonType)
				{
					case BsonType.Boolean:
						jw.Write(val.AsBoolean);
						break;
					case BsonType.Int32:
						jw.Write(val.AsInt32);
						break;
					case BsonType.Int64:
						jw.Write(val.AsInt64);
						break;
					case BsonType.Double:
						jw.Write(val.AsDouble);
						break;
					case BsonType.Decimal128:
						WriteDecimal128(jw, val.AsDecimal128);
						break;
					case BsonType.String:
					case BsonType.Symbol:
						jw.Write(val.AsString);
						break;
					case BsonType.DateTime:
						// Converted to UTC and written in ISO 8601 with up to three fraction
						// digits; FFF drops trailing zeros, so 500 ms gives ".5" and 0 ms gives no
						// fraction or dot.
						jw.Write(val.AsBsonDateTime.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.FFFZ", CultureInfo.InvariantCulture));
						break;
					case BsonType.ObjectId:
						jw.Write(val.AsObjectId.ToString());
						break;
					case BsonType.Binary:
						// Binary data is written as a Base64 string.
						jw.Write(Convert.ToBase64String(val.AsBsonBinaryData.Bytes));
						break;
					default:
						// Remaining BSON types fall back to the value's ToString text.
						jw.Write(val.ToString());
						break;
				}
			}

			static void WriteBsonDoc(LitJson.JsonWriter jw, BsonDocument bdoc)
			{
				jw.WriteObjectStart();
				foreach (var e in bdoc.Elements)
				{
					jw.WritePropertyName(e.Name);
					WriteBsonValue(jw, e.Value);
				}
				jw.WriteObjectEnd();
			}

			static void WriteBsonArray(LitJson.JsonWriter jw, BsonArray ba)
			{
				jw.WriteArrayStart();
				foreach (var val in ba.Values)
				{
					WriteBsonValue(jw, val);
				}
				jw.WriteArrayEnd();
			}

			/// <summary>
			/// Values beyond the range of decimal throw OverflowException on the cast and are then
			/// written as their string form, so they appear as JSON strings, not numbers.
			/// </summary>
			static void WriteDecimal128(LitJson.JsonWriter jw, Decimal128 bsonDecimal128)
			{
				try
				{
					jw.Write((decimal)bsonDecimal128);
				}
				catch (OverflowException)
				{
					jw.Write(bsonDecimal128.ToString());
				}
			}
		}
	}
}
