/*
 * Turns an EDI file into SSIS pipeline rows. At design time it derives outputs from an edimap
 * mapping model, taken from the MappingXml property or from the connection. Segments folded into
 * their parent get no output, and neither do IGNORE-prefixed ones. At run time PreExecute opens
 * the input stream and wires EdiParser's events. PrimeOutput builds one OutputProcessor per
 * segment, binds them to buffers and runs the parse, and PostExecute disposes the stream. The
 * event handlers share parser_CurrentProc and parser_ParentProc, so each nested segment row is
 * seeded with its parent's current values. An optional SequenceTerminator appends empty rows to
 * nested outputs when a repeated segment run ends.
 */
#pragma warning disable 162

using ap = global::EdiParser;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.EDI;
using System.Linq;
using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// EDI Source.
	/// </summary>
	[ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DtsPipelineComponent(
		ComponentType = ComponentType.SourceAdapter
		, IconResource = "EDI.Source.Icon.ico"
		, LocalizationType = typeof(EDISource)
		, CurrentVersion = 1
        , UITypeName = "WelreRio.SqlServer.SSIS.EDISourceUI, " +
            "WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, " +
            "PublicKeyToken=16cf490bb80c34ea")]
	public class EDISource : PipelineComponentEx
	{
		/// <summary>
		/// Custom property names. Segment and column names starting with IgnorePrefix are left out
		/// of the generated outputs, but such segments still get an OutputProcessor at run time.
		/// </summary>
		public static class Consts
		{
			public const string MappingXml = "MappingXml";
			public const string IsInputVar = "IsInputFileVariable";
			public const string InputFile = "InputFile";
			public const string InputFileVar = "InputFileVariable";
			public const string SegmentDelimiter = "SegmentDelimiter";
			public const string FieldDelimiter = "FieldDelimiter";
			public const string ComponentDelimiter = "ComponentDelimiter";
			public const string SubComponentDelimiter = "SubcomponentDelimiter";
			public const string InsertSequenceTerminator = "InsertSequenceTerminator";
			public const string NotBrowsable = "NOTBROWSABLE";
			public const string IgnorePrefix = "IGNORE";
			// hidden properties: the connection's mapping hash the outputs were built from, the width of the string columns
			public const string ConfigurationHash = "ConfigurationHash";
			public const string FixedOutputColumnsLength = "FixedOutputColumnsLength";
		}

		/// <summary>
		/// Set by AcquireConnections. While it is null, ColumnLength, InputFile and CodePage fall
		/// back to component properties or fixed defaults, and GetMappingModel can only use
		/// MappingXml.
		/// </summary>
		private WelreRio.EDI.IConnection connection;
		private ComponentHelper compHelper;
		/// <summary>
		/// Created in PreExecute, so PrimeOutput depends on PreExecute having run first.
		/// </summary>
		private ap parser;
		/// <summary>
		/// Opened in PreExecute from a file path or variable and disposed in PostExecute.
		/// </summary>
		private Stream inputStream;
		/// <summary>
		/// Maps a segment xmltag to its OutputProcessor. It is built lazily in PrimeOutput and
		/// reset to null by ReinitializeMetaData, so a changed mapping is picked up on the next
		/// run.
		/// </summary>
		private Hashtable segmentsMappings;

		#region OutputProcessor

		/// <summary>
		/// Holds one segment's column-name-to-index map and writes parsed values into the SSIS
		/// output buffer. A segment without an output has no buffer, so its values go into the
		/// in-memory row bufferString, where nested segments can still copy them from.
		/// </summary>
		private sealed class OutputProcessor
		{
			private string parent,
				name;
			private PipelineBuffer buffer;
			private Hashtable columnMappings;
			/// <summary>
			/// Index chosen by SetColumn; -1 means no column is selected, and SetValue then does
			/// nothing.
			/// </summary>
			private int currentColumnIndex = -1;
			private string currentColumnName;
			private string[] bufferString;

			public OutputProcessor(string name, string parent)
			{
				this.name = name;
				this.parent = parent;
			}

			/// <summary>
			/// Position i in the list becomes the column index. Null or empty names keep their slot
			/// but can never be selected, so indexes stay aligned with the output columns. A later
			/// call replaces the whole map, which PrimeOutput relies on.
			/// </summary>
			public void SetColumns(ArrayList columns)
			{
				int n = columns.Count;
				columnMappings = new Hashtable();
				for (int i = 0; i < n; i++)
				{
					string col = (string)columns[i];
					if (!string.IsNullOrEmpty(col))
						columnMappings[col] = i;
				}
				bufferString = new string[n];
			}

			public void SetBuffer(PipelineBuffer buffer)
			{
				this.buffer = buffer;
			}

			/// <summary>
			/// Starts a new row: a pipeline buffer appends a row, while the in-memory row is
			/// cleared from the last slot down to slot 0. Either way the column selection is
			/// dropped, so a value arriving before the next SetColumn is ignored.
			/// </summary>
			public void AddRow()
			{
				if (buffer != null)
                    buffer.AddRow();
				else
				{
					for (int i = bufferString.Length; i
                        --> 0;)
						bufferString[i] = null;
				}
				currentColumnIndex = -1;
				currentColumnName = string.Empty;
			}

			/// <summary>
			/// Only processors bound to a buffer mark the end of their rowset; in-memory processors
			/// have nothing to finish.
			/// </summary>
			public void Flush()
			{
				if (buffer != null)
                    buffer.SetEndOfRowset();
			}

			/// <summary>
			/// An unknown name leaves the selection unchanged. AddRow and SetValue both reset it to
			/// -1, so an unknown tag normally means the value that follows is discarded.
			/// </summary>
			public void SetColumn(string name)
			{
				object idx = columnMappings[name];
				if (idx != null)
				{
					currentColumnName = name;
					currentColumnIndex = (int)idx;
				}
			}
			/// <summary>
			/// Writes to the selected column and then clears the selection, so only the first value
			/// after a SetColumn is stored. For example, text delivered in two Characters events
			/// keeps only the first part. A failed buffer write is rethrown with the value and
			/// column name in the message.
			/// </summary>
			public void SetValue(string value)
			{
				if (currentColumnIndex != -1)
				{
					if (buffer != null)
					{
						try
						{
							buffer[currentColumnIndex] = value;
						}
						catch (Exception ex)
						{
							throw new Exception(string.Format(
                                    Res.Common.FailedToProcess_2P, value, currentColumnName), ex);
						}
					}
					else
					{
						bufferString[currentColumnIndex] = value;
					}
					currentColumnIndex = -1;
					currentColumnName = string.Empty;
				}
			}
			
			/// <summary>
			/// Returns empty for an unknown column. For a known column it reads the buffer's
			/// current row or the in-memory slot, which may be null.
			/// </summary>
			public string GetValue(string col)
			{
				string ret = string.Empty;
				object idx = columnMappings[col];
				if (idx != null)
				{
					if (buffer != null)
						ret = buffer.GetString((int)idx);
					else
						ret = bufferString[(int)idx];
				}
				return ret;
			}

			/// <summary>
			/// Returns only names that have a mapping; empty names were never added.
			/// </summary>
			public System.Collections.ICollection GetColumns()
			{
				return columnMappings.Keys;
			}

			public string Parent
			{
				get { return parent; }
			}

			public string Name
			{
				get { return name; }
			}
		}
		#endregion

		/// <summary>
		/// compHelper is created here because both the design-time and run-time methods use it.
		/// </summary>
		public EDISource()
            : base()
        {
            compHelper = new ComponentHelper(this);
        }

        #region Design Time

        /// <summary>
        /// Brings older saved components up to date by adding the InsertSequenceTerminator and
        /// ConfigurationHash properties when they are missing. A component with no custom
        /// properties at all is left alone; ProvideComponentProperties creates the full set.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                compHelper.SetComponentObjectReference();

                if (compHelper.GetProperty(Consts.InsertSequenceTerminator) == null)
                    ComponentMetaData.CustomPropertyCollection.New(
                        Consts.InsertSequenceTerminator
                        , Res.EDISource.InsertSequenceTerminatorDescription
                        , false);
                if (compHelper.GetProperty(Consts.ConfigurationHash) == null)
                    ComponentMetaData.CustomPropertyCollection.NewHidden(
                        Consts.ConfigurationHash, string.Empty);
            }
            catch (ApplicationException ex)
            {
                // An ApplicationException is reported as an error event and surfaced as an HRESULT
                // exception. Any other exception is ignored and initialization goes on.
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, ex.Message);
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
            }
        }
        #endregion

		#region Run Time

		/// <summary>
		/// Runs the whole parse in one call. It builds the processors once per metadata generation
		/// and binds each attached output's processor to its buffer. It then lets the parser drive
		/// the event handlers, and finally marks every buffered output as finished.
		/// </summary>
		public override void PrimeOutput(int outputs, int[] outputIDs,
			PipelineBuffer[] buffers)
		{
			base.PrimeOutput(outputs, outputIDs, buffers);

			// get rows
			if (segmentsMappings == null)
			{
				// Segments come from the mapping model the parser received in PreExecute.
				segment[] segments = parser.getMappingModel().segments.segment;
				
				Hashtable hash = new Hashtable();
				parseXMLTagLevel(null, segments, hash);

				OrderedDictionary segmentColumns = GetSegmentColumns(segments);

				segmentsMappings = new Hashtable();
				// Each processor's Parent is the nearest ancestor tag that has its own processor.
				// GetSegmentColumns lists parents before their children, so a keyed ancestor is
				// already in segmentsMappings, while folded ancestors are absent and get skipped.
				// Example: A contains folded B, which contains C; the hash gives C to B, B is
				// absent, B gives A, which is present, so C's parent is A.
				foreach (DictionaryEntry d in segmentColumns)
				{
					string key = (string)d.Key;
					string val = (string)hash[key];

					while (val != null && !segmentsMappings.Contains(val))
						val = (string)hash[val];
					
					OutputProcessor proc = new OutputProcessor(key, val);
					// These are the mapping's full column lists. The output loop below replaces
					// them, so only processors without an output keep them.
					proc.SetColumns((ArrayList)d.Value);

					segmentsMappings[key] = proc;
				}
			}

			// set buffers for corresponding columns
			for (int i = 0; i < outputs; i++)
			{
				IDTSOutput100 output = ComponentMetaData.OutputCollection.GetObjectByID(
					outputIDs[i]);
				// Outputs are looked up by name in segmentsMappings, whose keys are segment
				// xmltags.
				OutputProcessor proc = (OutputProcessor)segmentsMappings[output.Name];

				ArrayList columnList = new ArrayList();
				// j holds the column count and jMax walks the indices, so position jMax in the
				// output column collection becomes the buffer index used by SetValue. A column
				// without external metadata gets an empty name and never receives values.
				for (int j = output.OutputColumnCollection.Count, jMax = 0;
                    jMax < j; jMax++)
				{
					IDTSOutputColumn100 column = output.OutputColumnCollection[jMax];

					string sourceName = string.Empty;
					if (column.ExternalMetadataColumnID != 0)
						sourceName = output.ExternalMetadataColumnCollection.GetObjectByID(
							column.ExternalMetadataColumnID).Name;
					
					columnList.Add(sourceName);
				}
				proc.SetColumns(columnList);
				proc.SetBuffer(buffers[i]);
			}

			// parse the file
			parser.parse(inputStream, CodePage);

			// Runs after parser.parse has raised every event; outputs get their end-of-rowset mark
			// only here.
			foreach (DictionaryEntry d1 in segmentsMappings)
				((OutputProcessor)d1.Value).Flush();
		}

        /// <summary>
        /// Resolves the EDI connection through the runtime connection and its manager. Exceptions
        /// that already carry an HRESULT are rethrown as they are; other errors go to compHelper.
        /// </summary>
        public override void AcquireConnections(object transaction)
        {
            if (ComponentMetaData.RuntimeConnectionCollection.Count == 0)
                return;

            base.AcquireConnections(transaction);

            try
            {
                // Cleared first so that a failed lookup leaves no connection from an earlier call.
                connection = null;

                IDTSConnectionManager100 connectionManager = GetConnectionManager(GetRuntimeConnection());
                connection = GetConnection(connectionManager);
            }
            catch (PipelineComponentHResultException)
            {
                throw;
            }
            catch (Exception ex)
            {
                compHelper.HandleAcquireConnectionError(ex);
            }
        }

        #region - Run Time Helper -

        /// <summary>
        /// A missing runtime connection entry becomes an error event plus an HRESULT exception with
        /// the same code.
        /// </summary>
        private IDTSRuntimeConnection100 GetRuntimeConnection()
		{
			try {
                return ComponentMetaData.RuntimeConnectionCollection[Res.Connections.EDIConnectionManager];
			} catch (Exception) {
				bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, Res.Connections.EDIConnectionManager);
				throw new PipelineComponentHResultException(-1071611878);
			}
		}

		private IDTSConnectionManager100 GetConnectionManager(IDTSRuntimeConnection100 rconn)
		{
			IDTSConnectionManager100 cMgr = rconn.ConnectionManager;
			if (cMgr == null)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, rconn.ConnectionManagerID);
				throw new PipelineComponentHResultException(-1071611877);
			}

			return cMgr;
		}

		/// <summary>
		/// The manager must return a WelreRio.EDI.IConnection. Any other object, or null, is
		/// reported as an unset connection manager.
		/// </summary>
		private WelreRio.EDI.IConnection GetConnection(IDTSConnectionManager100 cMgr)
		{
			WelreRio.EDI.IConnection conn = cMgr.AcquireConnection(null) as WelreRio.EDI.IConnection;

			if (conn == null)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.EDI.ErrorConnectionManagerNotSet);
				throw new PipelineComponentHResultException(-1071611876);
			}

			return conn;
		}

		#endregion

		/// <summary>
		/// Prepares the run before PrimeOutput. In variable mode the path passed to LoadStream is
		/// the variable name; otherwise it is the connection's or the property's file. The parser
		/// gets a fresh mapping model with the delimiter overrides applied.
		/// </summary>
		public override void PreExecute()
		{
			base.PreExecute();

			string inputFile = IsInputFileVariable ? InputFileVariable : InputFile;
			inputStream = compHelper.LoadStream(inputFile, IsInputFileVariable, CodePage);
			if (inputStream == null)
				throw new Exception(Res.EDISource.ErrorStreamNotFound);

			parser = new ap();
			parser.setMappingModel(GetMappingModel());
			parser.StartElement +=
                new ap.ElementHandler(
				parser_StartElement);
			parser.EndElement +=
                new ap.ElementHandler(
				parser_EndElement);
			parser.Characters +=
                new ap.CharsHandler(parser_Characters);

			// The handlers test this flag before touching sequenceTerminator, which is created
			// only when the flag is true.
			insertSequenceTerminator = compHelper.GetPropertyValue<bool>(Consts.InsertSequenceTerminator, false);
			if (insertSequenceTerminator)
				sequenceTerminator = new SequenceTerminator(
                    HandleSegmentSequenceTermination);
		}

		/// <summary>
		/// Releases the stream and drops the terminator; parser and segmentsMappings are kept.
		/// </summary>
		public override void PostExecute()
		{
			base.PostExecute();

			if (inputStream != null)
			{
				inputStream.Dispose();
				inputStream = null;
			}

			sequenceTerminator = null;
		}

        #endregion

        #region - Validate and fix -
        /// <summary>
        /// Checks run in order: licence, missing or stale outputs, the base result, no inputs, a
        /// mapping model, then an input source. Because &amp;&amp; binds tighter than ||, a hash
        /// mismatch only counts when a connection is present.
        /// </summary>
        public override DTSValidationStatus Validate()
		{
            compHelper.VerifyLicensed();

            if (ComponentMetaData.OutputCollection.Count == 0 ||
                connection != null && ConfigurationHash != connection.ConfigurationHash)
                // (RE)generate outputs' metadata
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            
            DTSValidationStatus status = base.Validate();
            if (status == DTSValidationStatus.VS_ISCORRUPT)
                return status;

			if (ComponentMetaData.InputCollection.Count != 0)
				// source components should not have inputs
				return DTSValidationStatus.VS_ISCORRUPT;

			if (GetMappingModel() == null)
				return DTSValidationStatus.VS_ISBROKEN;

			// Variable mode needs a variable name. File mode is broken only when both the file
			// (from the connection or the property) and the variable name are empty.
			if (IsInputFileVariable)
			{
				if(string.IsNullOrEmpty(InputFileVariable))
				{
					bool cancel;
					ErrorSupport.FireErrorWithArgs(-1071607640, out cancel,
						Consts.InputFileVar, ComponentMetaData.IdentificationString);
					return DTSValidationStatus.VS_ISBROKEN;
				}
			}
			else if (string.IsNullOrEmpty(InputFile) && string.IsNullOrEmpty(InputFileVariable))
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071607640, out cancel,
					Consts.InputFile, ComponentMetaData.IdentificationString);
				return DTSValidationStatus.VS_ISBROKEN;
			}

			return status;
		}

		public override void PerformUpgrade(int pipelineVersion)
		{
			int ver = ComponentMetaData.Version;
		}
		#endregion

		#region ProvideComponentProperties and its helper code

		/// <summary>
		/// Creates the component from scratch. Version is set from the attribute's CurrentVersion
		/// of 1, which enables two behaviours in the parsing helpers below: folding of nested
		/// single-occurrence segments that contain segments, and errors on duplicate columns.
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			RemoveAllInputsOutputsAndCustomProperties();

			ComponentMetaData.ValidateExternalMetadata = true;

		    compHelper.SetDescriptionAndContactInfo(
                Res.EDISource.Description);

            compHelper.SetRuntimeConnection(Res.Connections.EDIConnectionManager, Res.Connections.EDIConnectionManagerDescription);

			DtsPipelineComponentAttribute attr = (DtsPipelineComponentAttribute)Attribute.GetCustomAttribute(typeof(EDISource), typeof(
                DtsPipelineComponentAttribute), false);
			ComponentMetaData.Version = attr.CurrentVersion;

		    // set component object reference before defining any properties
		    compHelper.SetComponentObjectReference();

            // Fallback width of the generated string columns when no connection supplies one.
            ComponentMetaData.CustomPropertyCollection.NewHidden(
                Consts.FixedOutputColumnsLength, 250);
            
			ComponentMetaData.CustomPropertyCollection.New(Consts.IsInputVar
                , Res.EDISource.IsInputVarDescription, false);

			// Holds the mapping file's XML text, written by SetComponentProperty when InputFile is
			// set.
			ComponentMetaData.CustomPropertyCollection.NewHidden(Consts.MappingXml, string.Empty).Hide();

            ComponentMetaData.CustomPropertyCollection.New(Consts.InputFileVar
                , Res.EDISource.InputFileVarDescription
                , string.Empty);

            ComponentMetaData.CustomPropertyCollection.New(Consts.InputFile
                , Res.EDISource.InputFileDescription
                , string.Empty);

			// The delimiter overrides are hidden but can be set by expressions. GetMappingModel
			// unescapes them and applies them over the model's own delimiters.
			ComponentMetaData.CustomPropertyCollection.NewHidden(Consts.SegmentDelimiter
                , string.Empty)
                .ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;

			ComponentMetaData.CustomPropertyCollection.NewHidden(Consts.FieldDelimiter
                , string.Empty)
                .ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;

			ComponentMetaData.CustomPropertyCollection.NewHidden(Consts.ComponentDelimiter
                , string.Empty)
                .ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;

			ComponentMetaData.CustomPropertyCollection.NewHidden(Consts.SubComponentDelimiter
                , string.Empty)
				.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;

			ComponentMetaData.CustomPropertyCollection.New(Consts.InsertSequenceTerminator
                , Res.EDISource.InsertSequenceTerminatorDescription
                , false);

            ComponentMetaData.CustomPropertyCollection.NewHidden(Consts.ConfigurationHash, string.Empty);
        }
		#endregion

		/// <summary>
		/// Rebuilds the outputs from the mapping model. Each segment key from GetSegmentColumns
		/// becomes an output, and each column becomes DT_WSTR of width ColumnLength, with
		/// IGNORE-prefixed segments and columns left out. Storing the connection's hash afterwards
		/// lets Validate stop asking for new metadata.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			// extract segment names and fields
			segmentsMappings = null;

			OrderedDictionary xmlTags = new OrderedDictionary();
			edimap mapping = GetMappingModel();
			if (mapping != null)
			{
				OrderedDictionary os = GetSegmentColumns(mapping.segments.segment);
				foreach (DictionaryEntry d in os)
				{
					if (((string)d.Key).StartsWith(Consts.IgnorePrefix))
						continue;
					ArrayList cols = new ArrayList();
					foreach (string s in (ArrayList)d.Value)
					{
						if (s.StartsWith(Consts.IgnorePrefix))
							continue;
						RefreshColumn rc = new RefreshColumn();
						rc.Name = s;
                        rc.DataType = DataType.DT_WSTR;
                        rc.Length = ColumnLength;
						cols.Add(rc);
					}
					xmlTags[d.Key] = cols;
				}
			}
			compHelper.RefreshOutputColumns(xmlTags, false, false);

			ConfigurationHash = connection?.ConfigurationHash;
		}

		/// <summary>
		/// The side effects below run before the base call stores the value.
		/// </summary>
		public override IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue)
		{
			switch (propertyName)
			{
				// Variable mode gives InputFile an empty converter and InputFileVar the variable
				// editor. File mode does the reverse, with the default converter on InputFile.
				case Consts.IsInputVar:
					{
						// make input file and variable show input variable (editor) or not
						bool isInputVar = (bool)propertyValue;
						// modify input file property type converter
						compHelper.GetProperty(Consts.InputFile)
							?.Let(p => p.TypeConverter = isInputVar
								? Utils.EmptyTypeConverter : string.Empty);
						// modify input file variable type converter
						compHelper.GetProperty(Consts.InputFileVar)
							.TypeConverter = isInputVar
								? Utils.GetVariableEditor()
								: Utils.EmptyTypeConverter;
					}
					break;
				// A file that does not parse as a mapping model is rejected with error events and
				// an HRESULT exception. On success the file text goes into MappingXml and the
				// outputs are rebuilt.
				case Consts.InputFile:
					{
						// new input file specified
						string file = (string)propertyValue;
						// validate file and fail if invalid
						edimap newMappingModel = null;
						using (Stream stream = File.OpenRead(file))
						{
							try
							{
								newMappingModel = ap.parseMappingModel(new StreamReader(stream));
							}
							catch (Exception ex)
							{
								bool cancel;
								if (ex.InnerException != null)
									ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, ex.InnerException.Message);
								ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, ex.Message);
								ErrorSupport.FireErrorWithArgs(-1071607640, out cancel, Consts.InputFile, ComponentMetaData.IdentificationString);
								throw new PipelineComponentHResultException(-1071607640);
							}
						}
						compHelper.GetProperty(Consts.MappingXml).Value = File.ReadAllText(file);
						ReinitializeMetaData();
						// The stored value becomes a summary rather than the path; for example, a
						// model named Orders with version 2 is stored as RootNode=Orders Ver=2.
						propertyValue = string.Format("RootNode={0} Ver={1}", newMappingModel.description.name, newMappingModel.description.version);
					}
					break;
			}
			return base.SetComponentProperty(propertyName, propertyValue);
		}

		#region Unsupported Methods
		/// <summary>
		/// Inputs and outputs come from the mapping. Adding inputs or outputs, or deleting inputs,
		/// raises an error event and throws, while deleting an output is allowed.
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
			ComponentMetaData.OutputCollection.RemoveObjectByID(outputID);
		}
		#endregion

		/// <summary>
		/// The requested name passes through compHelper.GetOutputColumnName before the base insert.
		/// </summary>
		public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
		{
			return base.InsertOutputColumnAt(outputID, outputColumnIndex, compHelper.GetOutputColumnName(outputID, name), description);
		}

		/// <summary>
		/// Column deletion and data type changes are written straight to the metadata.
		/// </summary>
		public override void DeleteOutputColumn(int outputID, int outputColumnID)
		{
			ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.RemoveObjectByID(outputColumnID);
		}

		public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID,
			DataType dataType, int length, int precision, int scale, int codePage)
		{
			ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID).SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}

		#region Helpers

		[Browsable(false)]
		public static string ComponentDescription { get { return Res.EDISource.Description; } }

		[Browsable(false)]
		public static string ComponentDisplayName { get { return Res.EDISource.DisplayName; } }

		/// <summary>
		/// Uses the connection's value when connected; otherwise the hidden property, which
		/// defaults to 250.
		/// </summary>
		internal int ColumnLength { get { return connection?.ColumnLength ?? compHelper.GetPropertyValue<int>(Consts.FixedOutputColumnsLength, 250); } }

		internal bool IsInputFileVariable
		{
			get
			{
				return Convert.ToBoolean(compHelper.GetProperty(Consts.IsInputVar).Value);
			}
		}

		internal string InputFile
		{
			// The connection's file path takes precedence over the property.
			get { return connection?.FilePath ?? compHelper.GetPropertyAsString(Consts.InputFile, string.Empty); }
		}

		internal string InputFileVariable
		{
			get { return compHelper.GetPropertyAsString(Consts.InputFileVar, string.Empty); }
		}

		internal string ConfigurationHash
		{
			get { return compHelper.GetPropertyAsString(Consts.ConfigurationHash, string.Empty); }
			// Nothing is written when the property is absent.
			set { compHelper.GetProperty(Consts.ConfigurationHash)?.Let(i => i.Value = value); }
		}

		/// <summary>
		/// Without a connection, code page 28591 is used for both loading the stream and parsing.
		/// </summary>
		public int CodePage { get { return connection?.CodePage ?? 28591; } }

		/// <summary>
		/// Go over segments and return back a hash table with segment name as key and ArrayList of fields as value.
		/// </summary>
		/// <param name="segments"></param>
		/// <returns></returns>
		internal OrderedDictionary GetSegmentColumns(segment[] segments)
		{
			OrderedDictionary ret = new OrderedDictionary();
			parseSegmentLevel(segments, null, ret);
			return ret;
		}

		#region - Segment Level Parsing -
		
		/// <summary>
		/// Builds the segment-to-columns lists. A nested segment with maxOccurs 1 is folded into
		/// its parent: its fields go into the parent's list, and so do its nested segments' fields
		/// unless they repeat. Every other segment gets a key, starting with a copy of its parent's
		/// columns, then segname, segid, fields, components and subcomponents. Example: root A with
		/// fields a1 and a2, child B (maxOccurs 1) with b1, and repeating child C with c1 give
		/// A=[a1,a2,b1] and C=[a1,a2,b1,c1], ignoring segname and segid.
		/// </summary>
		private void parseSegmentLevel(segment[] segments, string parent, OrderedDictionary ret)
		{
			int n = segments.Length;
			for (int i = 0; i
                < n; i++)
			{
				segment seg = segments[i];
				if (parent != null && seg.maxOccurs == 1)
				{
					// At Version 0, a single-occurrence segment that has nested segments is not
					// folded and gets its own key.
					if (seg.segment1 == null || ComponentMetaData.Version > 0)
					{
						// go over fields if any
						parseFieldLevel((ArrayList)ret[parent], seg.field);

						// go over any nested segments
						if (seg.segment1 != null)
							parseSegmentLevel(seg.segment1, parent, ret);

						continue;
					}
				}

				// Duplicate xmltags among keyed segments are rejected.
				if (ret.Contains(seg.xmltag))
					throw new Exception(string.Format(Res.Common.DuplicateFound_1P, seg.xmltag));

				ArrayList cols = new ArrayList();
				ret[seg.xmltag] = cols;

				// include parent fields
				if (parent != null)
				{
					foreach (string s in (ArrayList)ret[parent])
						addColumn(cols, s);
				}

				// add all fields to the hash
				// add segname
				if (!string.IsNullOrEmpty(seg.segname))
					addColumn(cols, seg.segname);
				// add segid
				if (!string.IsNullOrEmpty(seg.segid))
					addColumn(cols, seg.segid);

				// go over fields if any
				parseFieldLevel(cols, seg.field);

				if (seg.segment1 != null)
					parseSegmentLevel(seg.segment1, seg.xmltag, ret);
			}
		}

		/// <summary>
		/// Adds each field tag followed by its component and subcomponent tags, depth first, so the
		/// column order follows the mapping.
		/// </summary>
		private void parseFieldLevel(ArrayList cols, field[] fields)
		{
			int n = fields.Length;
			for (int j = 0; j < n; j++)
			{
				field fld = fields[j];
				addColumn(cols, fld.xmltag);

				if (fld.component != null)
				{
					component[] comps = fld.component;
					parseComponentLevel(cols, comps);
				}
			}
		}

		private void parseComponentLevel(ArrayList cols, component[] components)
		{
			int n = components.Length;
			for (int j = 0; j < n; j++)
			{
				component co = components[j];
				addColumn(cols, co.xmltag);

				if (co.subcomponent != null)
				{
					subcomponent[] subcomps = co.subcomponent;
					parseSubComponentLevel(cols, subcomps);
				}
			}
		}

		private void parseSubComponentLevel(ArrayList cols, subcomponent[] subcomponents)
		{
			int n = subcomponents.Length;
			for (int j = 0; j < n; j++)
			{
				subcomponent sc = subcomponents[j];
				addColumn(cols, sc.xmltag);
			}
		}

		#endregion

		/// <summary>
		/// Prefers the MappingXml property and falls back to a clone of the connection's
		/// configuration, so a design-time mapping file overrides the connection. Each delimiter
		/// then takes the matching property, defaulting to the model's own value. Regex.Unescape
		/// turns escapes such as \n into real characters.
		/// </summary>
		private edimap GetMappingModel()
		{
			edimap model = GetMappingModelFromProperty();
			if (model == null)
				model = (edimap)Utils.CloneObject(connection?.Configuration);
			
			if (model != null)
			{
				model.delimiters.segment = Regex.Unescape(
                    compHelper.GetPropertyAsString(Consts.SegmentDelimiter, model.delimiters.segment));
				model.delimiters.field = Regex.Unescape(
                    compHelper.GetPropertyAsString(Consts.FieldDelimiter, model.delimiters.field));
				model.delimiters.component = Regex.Unescape(
                    compHelper.GetPropertyAsString(Consts.ComponentDelimiter, model.delimiters.component));
				model.delimiters.subcomponent = Regex.Unescape(
                    compHelper.GetPropertyAsString(Consts.SubComponentDelimiter, model.delimiters.subcomponent));
			}

			return model;
		}

		/// <summary>
		/// Returns null when the property is missing or empty, which lets GetMappingModel use the
		/// connection instead.
		/// </summary>
		private edimap GetMappingModelFromProperty()
		{
			String xml = compHelper.GetPropertyValue<String>(Consts.MappingXml, null);
			if(xml == null)
				return null;
			string nonemptyXml = xml.ValueIf(t => !string.IsNullOrEmpty(t));
			if (nonemptyXml == null)
				return null;
			return nonemptyXml.Let(d => ap.parseMappingModel(new StringReader(d)));
		}

        /// <summary>
        /// Maps every segment xmltag, at any depth and whether folded or not, to its parent's
        /// xmltag, which is null at the root. PrimeOutput walks this chain to find parent
        /// processors. A repeated xmltag throws.
        /// </summary>
        private void parseXMLTagLevel(string parent, segment[] segments, Hashtable ret)
		{
			foreach (segment seg in segments)
			{
				if (ret.Contains(seg.xmltag))
					throw new Exception(string.Format(Res.Common.DuplicateFound_1P, seg.xmltag));

				ret[seg.xmltag] = parent;

				// go over nested segments
				if (seg.segment1 != null)
					parseXMLTagLevel(seg.xmltag, seg.segment1, ret);
			}
		}

		/// <summary>
		/// Set in PreExecute from the InsertSequenceTerminator property.
		/// </summary>
		private bool insertSequenceTerminator;
		private SequenceTerminator sequenceTerminator;

		/// <summary>
		/// Tracks segment boundaries and reports when a run of same-named segments has ended.
		/// segmentEndingHandled is true only between a segment's end and the next segment start.
		/// Example: child segments B, B, C give start B, end B, start B (same name, nothing), end
		/// B, then start C, which reports B once.
		/// </summary>
		private sealed class SequenceTerminator
		{
			private readonly Action<string> sequenceTerminationCallback;
			private string lastSegmentName;
			private bool segmentEndingHandled;

			public SequenceTerminator(Action<string> sequenceTerminationCallback)
			{
				this.sequenceTerminationCallback = sequenceTerminationCallback;
			}

			public void HandleSegmentStarting(string name)
			{
				// only terminate sequence if:
				// - lastSegmentName refers to an actual segment and already handled it
				// - new segment is other than lastSegmentName
				if (segmentEndingHandled && lastSegmentName != name)
					sequenceTerminationCallback?.Invoke(lastSegmentName);
				segmentEndingHandled = false;
			}

			public void HandleSegmentEnding(mappingnode element)
			{
				// only terminate sequence if:
				// - lastSegmentName refers to an actual segment and already handled it
				// - name of ended segment isn't the same as lastSegmentName
				if (segmentEndingHandled && lastSegmentName != element.xmltag)
					sequenceTerminationCallback?.Invoke(lastSegmentName);
				// -OR-
				// terminate the sequence of the last nested segment if it's not required to be present aka minOccurs="0"
				else
				{
					var segment = LastSegment(element);
					if (segment?.minOccurs == 0)
						sequenceTerminationCallback?.Invoke(segment.xmltag);
				}

				// we have to set lastSegmentName here, because we need the mapping node passed into HandleSegmentEnding
				lastSegmentName = element.xmltag;
				segmentEndingHandled = true;
			}
		}

		/// <summary>
		/// Returns null unless the node is a segment with nested segments; otherwise it returns the
		/// last nested segment in mapping order.
		/// </summary>
		private static segment LastSegment(mappingnode node)
		{
			return (node as segment)?.segment1?.LastOrDefault();
		}

		/// <summary>
		/// Processors of the segment being filled and of its parent. A field tag is selected on
		/// both, so each one that has a column of that name takes the value.
		/// </summary>
		private OutputProcessor parser_CurrentProc;
		private OutputProcessor parser_ParentProc;

		/// <summary>
		/// A segment start with a processor opens a new row and seeds it with the parent's current
		/// values. A segment without one, such as a folded segment, leaves both processors
		/// unchanged, so its fields land in the enclosing output. Element types equal to the enum
		/// default are skipped.
		/// </summary>
		private void parser_StartElement(object sender, ap.ElementEventArgs eventArgs)
		{
			ap.ElementTypes type = eventArgs.ElementType;
			if (type == default(ap.ElementTypes))
				return;
			switch ( type )
			{
				case ap.ElementTypes.Segment:
					OutputProcessor proc = (OutputProcessor)segmentsMappings[eventArgs.Element.xmltag];
					// proc can be null if flat mapping is missing this segment
					if (proc != null)
					{
						if (insertSequenceTerminator) 
							sequenceTerminator.HandleSegmentStarting(eventArgs.Element.xmltag);
						this.parser_CurrentProc = proc;
						this.parser_CurrentProc.AddRow();
						this.parser_ParentProc = null;
						if (proc.Parent != null)
							this.parser_ParentProc = (OutputProcessor)segmentsMappings[proc.Parent];
						// copy parent values into the new row
						if (this.parser_ParentProc != null)
						{
							// Parent columns the child lacks are skipped, because SetColumn leaves
							// the selection at -1 after AddRow.
							foreach (string s in this.parser_ParentProc.GetColumns())
							{
								this.parser_CurrentProc.SetColumn(s);
								this.parser_CurrentProc.SetValue(this.parser_ParentProc.GetValue(s));
							}
						}
					}
					break;
				default:
					if (this.parser_CurrentProc != null)
						this.parser_CurrentProc.SetColumn(eventArgs.Element.xmltag);
					if (this.parser_ParentProc != null)
						this.parser_ParentProc.SetColumn(eventArgs.Element.xmltag);
					break;
			}
		}

		/// <summary>
		/// Only the end of the segment currently being filled moves the pair up one level: the
		/// parent becomes current and the grandparent is looked up. Ends of other segments change
		/// nothing.
		/// </summary>
		private void parser_EndElement(object sender, ap.ElementEventArgs eventArgs)
		{
			ap.ElementTypes type = eventArgs.ElementType;
			switch ( type )
			{
				case ap.ElementTypes.Segment:
					if (insertSequenceTerminator && (OutputProcessor)segmentsMappings[eventArgs.Element.xmltag] != null)
						sequenceTerminator.HandleSegmentEnding(eventArgs.Element);

					if (this.parser_CurrentProc.Name == eventArgs.Element.xmltag)
					{
						this.parser_CurrentProc = this.parser_ParentProc;
						this.parser_ParentProc = null;
						// find the parent proc
						if (this.parser_CurrentProc != null && this.parser_CurrentProc.Parent != null)
							this.parser_ParentProc = (OutputProcessor)segmentsMappings[this.parser_CurrentProc.Parent];
					}
					break;
			}
		}

		/// <summary>
		/// Text goes to the column chosen by the last start element on each processor; a processor
		/// with nothing selected ignores it.
		/// </summary>
		private void parser_Characters(object sender, ap.CharsEventArgs e)
		{
			if (this.parser_CurrentProc != null)
				this.parser_CurrentProc.SetValue(new String(e.Characters));
			if (this.parser_ParentProc != null)
				this.parser_ParentProc.SetValue(new String(e.Characters));
		}

		/// <summary>
		/// A repeated name throws at Version &gt; 0 and is dropped at Version 0, so the first
		/// occurrence keeps its position.
		/// </summary>
		private void addColumn(ArrayList cols, string col)
		{
			if (cols.Contains(col))
			{
				if (this.ComponentMetaData.Version > 0)
					throw new Exception(string.Format(Res.Common.DuplicateFound_1P, col));

				return;
			}
			cols.Add(col);
		}

		/// <summary>
		/// Called by SequenceTerminator with the name of the segment whose run ended. Names without
		/// a processor and top-level outputs get no row. The added row stays empty, including the
		/// parent columns that are normally copied in.
		/// </summary>
		private void HandleSegmentSequenceTermination(string name)
		{
			var proc = (OutputProcessor)segmentsMappings[name];
			if (proc == null)
				return;

			// only segments nested in a parent
			var nested = proc.ValueIf(p => p.Parent != null);
			if (nested == null)
				return;

			// terminate sequence by adding an empty row
			nested.Apply(p =>
			{
				p.AddRow();
			});
		}
		#endregion
	}
}
#pragma warning restore 162
