/*
 * Adds configurable lookups to an SSIS data flow: for each configured lookup it reads an input
 * column, finds that value in a key-to-value map, and writes the match, or an on-null or no-match
 * fallback, to an output column in the same buffer. The design-time setup lives as an XML string
 * in a hidden custom property. SerializeLookupMetadata writes that XML, and
 * DeserializeLookupMetadata turns it back into LookupDef objects, resolving each input column by
 * lineage ID or by name and each result type from its output column. Validate checks that there is
 * one input and one output, then dry-runs each lookup's source through _VerifyMetadata without
 * loading rows. PreExecute resolves the definitions into LookupRuntime entries holding buffer
 * indexes, and ProcessLookups loads every map on pool threads before returning. ProcessInput
 * depends on the lookups array that PreExecute fills and PostExecute clears.
 */
using System.ComponentModel;
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Xml;
using System.Threading;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using ManagedConnectionManager = Microsoft.SqlServer.Dts.Runtime.ConnectionManager;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Registers the class with the pipeline as a transform; the designer takes its editor from the
	/// UI type named here, in another assembly, rather than from this class.
	/// </summary>
	[
	ComVisible(false),
	EditorBrowsable(EditorBrowsableState.Never),
	DtsPipelineComponent(
		ComponentType = ComponentType.Transform,
		UITypeName = "WelreRio.SqlServer.SSIS.LookupPlusUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
		IconResource = "LookupPlus.Icon.ico",
		LocalizationType = typeof(LookupPlus))
	]
	public class LookupPlus : PipelineComponentEx
	{
		/// <summary>
		/// Names and patterns shared by serialization, validation and runtime resolution.
		/// </summary>
		internal static class Consts
		{
			/// <summary>
			/// Name of the hidden custom property holding the serialized lookup XML;
			/// ProvideComponentProperties creates it and Validate and PreExecute read it.
			/// </summary>
			public const string LookupMetadata = "LookupMetadataXml";
			/// <summary>
			/// Used only for table sources, where {0} and {1} are the key and value column names
			/// already wrapped in quote characters taken from the table name.
			/// </summary>
			public const string SqlSelectLookup_3P = "SELECT {0}, {1} FROM {2}";		// Fields: KeyColumn, ValueColumn, Lookup Object
			/// <summary>
			/// Captures the text inside brackets, so "[City]" yields City; OnNull and NoMatch
			/// values that match it name an input column instead of a literal. The match is greedy,
			/// so "[a] or [b]" captures "a] or [b".
			/// </summary>
			public const string ColumnRE = @"\[(.+)\]";
		}

		#region Private and Internal Types

		/// <summary>
		/// Pairs an input buffer index with an output buffer index.
		/// </summary>
		internal struct ColumnIndex
		{
			public int Input;
			public int Output;
		}

		/// <summary>
		/// Design-time definition of one lookup: the input column to match, the fallbacks for null
		/// and missing keys, where reference rows come from and which output column receives the
		/// result.
		/// </summary>
		internal sealed class LookupDef : ICloneable
		{
			///////////////////////////////////////////////////////////////////////
			// Input column

			public string InputColumnName;
			/// <summary>
			/// Set only when the input column resolves during deserialization; _GenerateLookupMap
			/// converts reference keys to this type so that they hash equal to the values read from
			/// the buffer.
			/// </summary>
			public Type InputColumnType; // .NET type of the input column

			//////////////////////////////////////////////////////////////////////////
			// Input column null/no match behavior	

			public string OnNull;
			/// <summary>
			/// OnNull and NoMatch each hold either a literal or a bracketed input column name;
			/// deserialization turns empty text into null, and a null fallback leads to SetNull on
			/// the output.
			/// </summary>
			public string NoMatch;

			///////////////////////////////////////////////////////////////////////
			// Reference

			public ReferenceDef Reference = new ReferenceDef();

			///////////////////////////////////////////////////////////////////////
			// Result

			public ResultDef Result = new ResultDef();

			///////////////////////////////////////////////////////////////////////

			public LookupDef()
			{
			}

			public object Clone()
			{
				// deep copy
				LookupDef ret2 = (LookupDef)this.MemberwiseClone();
				// Reference and Result are mutable objects, so they are cloned on their own;
				// MemberwiseClone alone would leave the copy sharing them with the original.
				ret2.Reference = (ReferenceDef)this.Reference.Clone();
				ret2.Result = (ResultDef)this.Result.Clone();
				return ret2;
			}

			///////////////////////////////////////////////////////////////////////
			// Data verification
			///////////////////////////////////////////////////////////////////////

			public bool IsInputColumnValid()
			{
				return !string.IsNullOrEmpty(InputColumnName);
			}
		}

		/// <summary>
		/// Execution-time state for one lookup, built by _ResolveMetadata; every index is a buffer
		/// column index, and -1 means no column is assigned.
		/// </summary>
		internal sealed class LookupRuntime
		{
			public LookupDef Defintion;
			/// <summary>
			/// Filled by _ThreadedLookupGenerate. Keys from query, table, recordset and DataSet
			/// sources are converted to the input column's .NET type, while a dictionary variable
			/// is used as given.
			/// </summary>
			public IDictionary Data;
			public int InputColumnIndex = -1;
			public int OutputColumnIndex = -1;
			/// <summary>
			/// While OnNullColumnIndex or NoMatchColumnIndex is -1, ProcessInput writes the literal
			/// from the definition; otherwise it copies that column from the current row.
			/// </summary>
			public int OnNullColumnIndex = -1;
			public int NoMatchColumnIndex = -1;
		}

		internal sealed class LookupsList : System.Collections.Generic.List<LookupDef>
		{
		}

		/// <summary>
		/// Says where reference data comes from and which of its columns act as key and value.
		/// </summary>
		internal sealed class ReferenceDef : ICloneable
		{
			public string ConnectionType;
			public string RuntimeConnectionName;		// Runtime connection used by the component to connect to the source
			public SourceTypes SourceType;				// Source type
			public string Source;						// table, sql query or variable name, depending on selection
			public string KeyColumn;					// Input columns names should match those reference columns
			public string ValueColumn;					// Output columns names should match those value columns

			/// <summary>
			/// Saved to XML by member name and read back with Enum.Parse, so renaming a member
			/// breaks saved metadata but renumbering does not.
			/// </summary>
			public enum SourceTypes : int
			{
				Table = 0,
				Query = 1,
				FromVariable = 2
			}

			public ReferenceDef()
			{
				Reset();
			}

			public object Clone()
			{
				return this.MemberwiseClone();
			}

			public void Reset()
			{
				ConnectionType = Globals.ConnTypeOleDB;
				RuntimeConnectionName = string.Empty;
				SourceType = SourceTypes.Table;
				Source = String.Empty;
				KeyColumn = string.Empty;
				ValueColumn = string.Empty;
			}

			/// <summary>
			/// A variable source needs only the variable name, while any other source also needs a
			/// connection, a key column and a value column. Because &amp;&amp; binds tighter than
			/// ||, those three checks group together as the alternative to FromVariable.
			/// </summary>
			public bool IsValid()
			{
				return	!string.IsNullOrEmpty(Source) &&
						(SourceType == SourceTypes.FromVariable ||
						!string.IsNullOrEmpty(RuntimeConnectionName)&&
						!string.IsNullOrEmpty(KeyColumn)&&
						!string.IsNullOrEmpty(ValueColumn));
			}
		}

		/// <summary>
		/// Only Name is serialized. The type fields start as a 250-character Unicode string and are
		/// overwritten from the real output column when deserialization finds it.
		/// </summary>
		internal sealed class ResultDef : ICloneable
		{
			public string Name;
			public DataType DataType;
			public int Length;
			public int Precision;
			public int Scale;
			public int CodePage;

			public ResultDef()
			{
				Reset();
			}

			public object Clone()
			{
				return this.MemberwiseClone();
			}

			public void Reset()
			{
				DataType = DataType.DT_WSTR;
				Length = 250;
				Precision = 0;
				Scale = 0;
				CodePage = 0;
			}
		}
		#endregion

		// Implementation specific
		private ComponentHelper ch;
		/// <summary>
		/// Set in PreExecute and read by ProcessInput and the worker threads; each worker writes
		/// the Data of its own element only.
		/// </summary>
		private LookupRuntime[] lookups;
		/// <summary>
		/// Evaluates expressions in query sources; PreExecute and _VerifyMetadata each create it
		/// and clear it afterwards.
		/// </summary>
		private ExpressionEvaluator evaluator;

		public LookupPlus()
			: base()
		{
			ch = new ComponentHelper(this);
		}

		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			base.ProcessInput(inputID, buffer);

			if (buffer == null)
				throw new ArgumentNullException("buffer");

			// For each row, the lookups run in list order, each reading its input column and
			// writing its output column in the same buffer.
			int lookupsLength = lookups.Length;
			while (buffer.NextRow())
				for (int lookupIdx = 0; lookupIdx < lookupsLength; lookupIdx++)
				{
					LookupRuntime runtime = lookups[lookupIdx];
					object retValue = null;
					object inputColumnValue = buffer[runtime.InputColumnIndex];

					// special case for the binary types
					byte[] binary = inputColumnValue as byte[];
					// Binary values are matched as base64 text, the same form _GenerateLookupMap
					// uses for binary keys; raw byte arrays would be compared by reference in the
					// hashtable.
					if (binary != null)
						inputColumnValue = Convert.ToBase64String(binary);

					// A null input takes OnNull, a found key takes its mapped value, and a missing
					// key takes NoMatch. Example: with the map {5: "A"}, input 5 writes "A", while
					// input 7 writes the NoMatch literal, or the current row's value of the column
					// named as [Column].
					if (Utils.IsDbNull(inputColumnValue))
						retValue = runtime.OnNullColumnIndex == -1 ? runtime.Defintion.OnNull : buffer[runtime.OnNullColumnIndex];
					else
						if (runtime.Data.Contains(inputColumnValue))
							retValue = runtime.Data[inputColumnValue];
						else
							retValue = runtime.NoMatchColumnIndex == -1 ? runtime.Defintion.NoMatch : buffer[runtime.NoMatchColumnIndex];

					// assign the buffer
					if (!Utils.IsDbNull(retValue))
					{
						// Makes the value fit the output type: GUIDs are parsed from text, date
						// types go through Convert.ToDateTime, and binary types are decoded from
						// base64 when the value is a string. Other types are assigned unchanged.
						switch (runtime.Defintion.Result.DataType)
						{
							case DataType.DT_GUID:
								retValue = new Guid(retValue.ToString());
								break;
							case DataType.DT_DATE:
							case DataType.DT_FILETIME:
							case DataType.DT_DBDATE:
							case DataType.DT_DBTIMESTAMP:
							case DataType.DT_DBTIMESTAMP2:
								retValue = Convert.ToDateTime(retValue);
								break;
							case DataType.DT_BYTES:
							case DataType.DT_IMAGE:
								if (retValue is string)
									retValue = Convert.FromBase64String((string)retValue);
								break;
						}

						buffer[runtime.OutputColumnIndex] = retValue;
					}
					else
						buffer.SetNull(runtime.OutputColumnIndex);
				}
		}

		public override void Initialize()
		{
			base.Initialize();
		}

		public override void PreExecute()
		{
			base.PreExecute();

			// With no saved lookup XML, execution stops: an error event carrying the component and
			// property names is raised, then the HRESULT is thrown.
			string propValue = ch.GetPropertyAsString(Consts.LookupMetadata, string.Empty);
			if (string.IsNullOrEmpty(propValue))
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(unchecked((int)-1071615999), out cancel, new object[] { ComponentMetaData.Name, Consts.LookupMetadata });
				throw new PipelineComponentHResultException(unchecked((int)-1071615999));
			}

			// Must exist before ProcessLookups, because the worker threads evaluate query sources
			// through it.
			evaluator = new ExpressionEvaluator(ComponentMetaData.LocaleID, VariableDispenser);
			// Resolve metadata
			LookupsList lookups = DeserializeLookupMetadata(ComponentMetaData, null);
			// Resolution needs buffer column indexes, which are only available at execution time.
			this.lookups = _ResolveMetadata(lookups);

			// process the lookup queries
			ProcessLookups();
		}

		public override void PostExecute()
		{
			base.PostExecute();

			// Dropping the maps lets their memory be reclaimed once execution ends.
			evaluator = null;

			lookups = null;
		}

		public override DTSValidationStatus Validate()
		{
			// Make sure we're licensed
			ch.VerifyLicensed();

			// Any exception during the checks, such as malformed XML or a failed dry run, is
			// reported as an error event, and the result asks for new metadata.
			try
			{
				// Check number of inputs and outputs
				if (ComponentMetaData.InputCollection.Count > 1)
				{
					ch.FireError(Res.LookupPlus.ErrMultipleInputs);
					return DTSValidationStatus.VS_ISBROKEN;
				}

				if (ComponentMetaData.OutputCollection.Count > 1)
				{
					ch.FireError(Res.LookupPlus.ErrMultipleOutputs);
					return DTSValidationStatus.VS_ISBROKEN;
				}

				// check that input columns are selected
				if (ComponentMetaData.InputCollection[0].InputColumnCollection.Count == 0)
				{
					ch.FireError(Res.LookupPlus.ErrInputColumnNotSpecified);
					return DTSValidationStatus.VS_NEEDSNEWMETADATA;
				}

				if (!ComponentMetaData.AreInputColumnsValid)
					return DTSValidationStatus.VS_ISCORRUPT;

				// check configuration errors
				IDTSOutput100 output = _GetSingleOutput();

				string propValue = ch.GetPropertyAsString(Consts.LookupMetadata, string.Empty);
				// Same check as in PreExecute, but here a missing value is only reported and leads
				// to new metadata instead of a thrown exception.
				if (string.IsNullOrEmpty(propValue))
				{
					bool cancel;
					ErrorSupport.FireErrorWithArgs(unchecked((int)-1071615999), out cancel, new object[] { ComponentMetaData.Name, Consts.LookupMetadata });
					return DTSValidationStatus.VS_NEEDSNEWMETADATA;
				}

				LookupsList lookups = DeserializeLookupMetadata(ComponentMetaData, null);

				// Check output columns
				if (output.OutputColumnCollection.Count != lookups.Count)
				{
					// Each lookup owns exactly one output column, so the counts must match: three
					// LookupDef entries need three output columns.
					ch.FireError(Res.LookupPlus.ErrOutputColumnsMismatch);
					return DTSValidationStatus.VS_NEEDSNEWMETADATA;
				}

				// Dry-runs each lookup's source, so validation contacts the reference connections.
				if (!_VerifyMetadata(lookups))
					return DTSValidationStatus.VS_NEEDSNEWMETADATA;

				return base.Validate();
			}
			catch (Exception e)
			{
				ch.FireError(e.Message);
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}
		}

		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			ch.SetDescriptionAndContactInfo(Res.LookupPlus.Description);

			// create property for the metadata
			ComponentMetaData.CustomPropertyCollection.NewHidden(Consts.LookupMetadata, string.Empty);
		}

		/// <summary>
		/// Inputs and outputs are fixed at one each; this override and the three after it raise an
		/// error event and throw, so none can be added or removed.
		/// </summary>
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(unchecked((int)-1071611890), out cancel);
			throw new PipelineComponentHResultException(unchecked((int)-1071611890));
		}

		public override void DeleteInput(int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(unchecked((int)-1071611888), out cancel);
			throw new PipelineComponentHResultException(unchecked((int)-1071611888));
		}

		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(unchecked((int)-1071611889), out cancel);
			throw new PipelineComponentHResultException(unchecked((int)-1071611889));
		}

		public override void DeleteOutput(int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(unchecked((int)-1071611887), out cancel);
			throw new PipelineComponentHResultException(unchecked((int)-1071611887));
		}

		// Set created columns data type properties with metadata
		public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
		{
			// Accepts any type the caller sets, without checking it against the lookup source.
			IDTSOutput100 output = ComponentMetaData.OutputCollection.GetObjectByID(outputID);
			IDTSOutputColumn100 column = output.OutputColumnCollection.GetObjectByID(outputColumnID);
			column.SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}

		/// <summary>
		/// Drops input columns whose upstream lineage no longer exists before the base class
		/// rebuilds the metadata.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			// Force removal of invalid columns
			ComponentMetaData.RemoveInvalidInputColumns();

			// base class implementation
			base.ReinitializeMetaData();
		}

		/// <summary>
		/// Static, so the description and display name can be read without an instance.
		/// </summary>
		[Browsable(false)]
		public static string ComponentDescription
		{
			get
			{
				return Res.LookupPlus.Description;
			}
		}

		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get
			{
				return Res.LookupPlus.DisplayName;
			}
		}

		#region Metadata serization/deserialization

		// Serialize metadata to XML
		internal static string SerializeLookupMetadata(LookupsList lookups)
		{
			// Writes the input column exactly as held in InputColumnName;
			// DeserializeLookupMetadata accepts either a lineage ID or a column name there. The
			// result's type properties are left out and are read again from the output column on
			// load.
			XmlDocument doc = new XmlDocument();
			XmlElement elemLookups = doc.CreateElement("Lookups");
			foreach (LookupDef lookup in lookups)
			{
				XmlElement elemLookup = doc.CreateElement("LookupDef");
				elemLookup.SetAttribute("InputColumn", lookup.InputColumnName);
				elemLookup.SetAttribute("OnNull", lookup.OnNull);
				elemLookup.SetAttribute("NoMatch", lookup.NoMatch);

				ResultDef result = lookup.Result;
				XmlElement elemResult = doc.CreateElement("ResultDef");
				elemResult.SetAttribute("Name", result.Name);
				elemLookup.AppendChild(elemResult);

				ReferenceDef reference = lookup.Reference;
				XmlElement elemReference = doc.CreateElement("ReferenceDef");
				elemReference.SetAttribute("ConnectionType", reference.ConnectionType);
				elemReference.SetAttribute("ConnectionName", reference.RuntimeConnectionName);
				elemReference.SetAttribute("SourceType", reference.SourceType.ToString());
				elemReference.SetAttribute("Source", reference.Source);
				elemReference.SetAttribute("Reference", reference.KeyColumn);
				elemReference.SetAttribute("Value", reference.ValueColumn);
				elemLookup.AppendChild(elemReference);

				elemLookups.AppendChild(elemLookup);
			}

			doc.AppendChild(elemLookups);

			return doc.InnerXml;
		}

		// Deserialize metadata from XML
		internal static LookupsList DeserializeLookupMetadata(IDTSComponentMetaData100 componentMetaData, IDTSVirtualInput100 virtualInput = null)
		{ return DeserializeLookupMetadata(componentMetaData, virtualInput, Convert.ToString(componentMetaData.CustomPropertyCollection[Consts.LookupMetadata].Value)); }

		internal static LookupsList DeserializeLookupMetadata(IDTSComponentMetaData100 componentMetaData, IDTSVirtualInput100 virtualInput, string strDef)
		{
			LookupsList lookups = new LookupsList();

			// Empty text yields an empty list rather than an error.
			if (string.IsNullOrEmpty(strDef))
				return lookups;

			XmlDocument doc = Utils.LoadXmlDocSafe(strDef);
			// Expects a Lookups root with LookupDef children, each containing ResultDef and
			// ReferenceDef, in the layout SerializeLookupMetadata writes.
			XmlElement elemLookups = (XmlElement)doc.SelectSingleNode("Lookups");

			foreach (XmlElement elemLookup in elemLookups.SelectNodes("LookupDef"))
			{
				// input column
				LookupDef lookup = new LookupDef();
				string strInputColumn = elemLookup.GetAttribute("InputColumn");
				IDTSInputColumn100 inputColumn = null;
				if (componentMetaData != null)
				{
					IDTSInput100 input = componentMetaData.InputCollection[0];
					int lineageId = -1;
					// A numeric InputColumn attribute is taken as a lineage ID, and any other text
					// is looked up by name in the virtual input, which is fetched once and reused.
					// Example: "42" uses lineage 42, while "City" uses the lineage of the upstream
					// column City.
					if (!Int32.TryParse(strInputColumn, out lineageId))
					{
						virtualInput = virtualInput ?? input.GetVirtualInput();
						lineageId = virtualInput.VirtualInputColumnCollection[strInputColumn].LineageID;
					}

					inputColumn = input.InputColumnCollection.GetInputColumnByLineageID(lineageId);
				}

				// When the column isn't selected in the input, or no component metadata was given,
				// the raw attribute text is kept and InputColumnType stays null.
				if (inputColumn != null)
				{
					lookup.InputColumnName = inputColumn.Name;
					// input column .Net type
					bool canDoAutoCast = false;
					// Maps the buffer type to one that fits the managed API, then to the .NET type
					// used to convert reference keys.
					DataType inputColumnDataType = PipelineComponent.ConvertBufferDataTypeToFitManaged(inputColumn.DataType, ref canDoAutoCast);
					lookup.InputColumnType = PipelineComponent.BufferTypeToDataRecordType(inputColumnDataType);
				}
				else
					lookup.InputColumnName = strInputColumn;

				// Trimming happens before Regex.Unescape, so an escape such as \t becomes a real
				// tab, while surrounding spaces can never be kept.
				lookup.OnNull = Regex.Unescape(elemLookup.GetAttribute("OnNull").Trim());
				if(string.IsNullOrEmpty(lookup.OnNull))
					lookup.OnNull = null;
				lookup.NoMatch = Regex.Unescape(elemLookup.GetAttribute("NoMatch").Trim());
				if(string.IsNullOrEmpty(lookup.NoMatch))
					lookup.NoMatch = null;

				// Result column
				ResultDef result = lookup.Result;
				XmlElement elemResult = (XmlElement)elemLookup.SelectSingleNode("ResultDef");
				if (elemResult.HasAttribute("Name"))
				{
					// new format, we save component name in the column metadata
					result.Name = elemResult.GetAttribute("Name");
				}
				else
				{
					// old format, we save lineage in the result column metadata
					IDTSOutputColumn100 outputColumn_ = (IDTSOutputColumn100)Utils.GetObjectByID(componentMetaData.OutputCollection[0].OutputColumnCollection, Convert.ToInt32(elemResult.GetAttribute("OutputColumnLineageID")));	//obsolete
					result.Name = outputColumn_.Name;
				}

				IDTSOutputColumn100 outputColumn = null;
				if (componentMetaData != null)
					outputColumn = componentMetaData.OutputCollection[0].OutputColumnCollection.FindByName(result.Name);
				// If the named output column is missing, the type fields keep the ResultDef
				// defaults.
				if (outputColumn != null)
				{
					result.DataType = outputColumn.DataType;
					result.Length = outputColumn.Length;
					result.Precision = outputColumn.Precision;
					result.Scale = outputColumn.Scale;
					result.CodePage = outputColumn.CodePage;
				}

				// Reference
				ReferenceDef reference = lookup.Reference;
				XmlElement elemReference = (XmlElement)elemLookup.SelectSingleNode("ReferenceDef");

				reference.ConnectionType = elemReference.GetAttribute("ConnectionType");

				if (elemReference.HasAttribute("ConnectionName"))
				{
					// new format, we save Connection manager name in the metadata
					reference.RuntimeConnectionName = elemReference.GetAttribute("ConnectionName");
				}
				else
				{
					// old format, we save Connection manager ID in the metadata
					IDTSRuntimeConnection100 conn = null;
					// An old-style connection ID that is missing or won't parse leaves
					// RuntimeConnectionName at its empty default instead of failing the load.
					try
					{
						conn = (IDTSRuntimeConnection100)Utils.GetObjectByID(componentMetaData.RuntimeConnectionCollection, Convert.ToInt32(elemReference.GetAttribute("Connection")));
					}
					catch
					{ }

					if (conn != null)
						reference.RuntimeConnectionName = conn.Name;
				}

				// Enum.Parse throws on an unknown name, which aborts the whole deserialization.
				reference.SourceType = (ReferenceDef.SourceTypes)Enum.Parse(typeof(ReferenceDef.SourceTypes), elemReference.GetAttribute("SourceType"));
				reference.Source = elemReference.GetAttribute("Source");
				// The XML attributes Reference and Value map to KeyColumn and ValueColumn.
				reference.KeyColumn = elemReference.GetAttribute("Reference");
				reference.ValueColumn = elemReference.GetAttribute("Value");

				lookups.Add(lookup);
			}

			return lookups;
		}
		#endregion


		#region Metadata resolution

		// Creates runtime metadata from design-time metadata
		private LookupRuntime[] _ResolveMetadata(LookupsList lookups)
		{ 
			// Both lists keep the same order, so each LookupRuntime lines up with its LookupDef.
			ArrayList runtimeLookups = new ArrayList();

			IDTSInput100 input = ComponentMetaData.InputCollection[0];
			IDTSOutput100 output = _GetSingleOutput();
			
			foreach (LookupDef lookup in lookups)
			{
				LookupRuntime runtime = new LookupRuntime();

				runtime.Defintion = lookup;

				// Output columns are also looked up in the input's buffer, because this component
				// writes its results into the buffer it reads from.
				IDTSInputColumn100 inputColumn = input.InputColumnCollection[lookup.InputColumnName];
				runtime.InputColumnIndex = BufferManager.FindColumnByLineageID(input.Buffer, inputColumn.LineageID);
				IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[lookup.Result.Name];
				runtime.OutputColumnIndex = BufferManager.FindColumnByLineageID(input.Buffer, outputColumn.ID);

				// Per-case null or no match column
				if (!string.IsNullOrEmpty(lookup.OnNull))
				{
					// A bracketed value such as "[Region]" redirects to that input column; text
					// without brackets stays a literal, and the index remains -1.
					Match m = Regex.Match(lookup.OnNull, Consts.ColumnRE);
					if (m.Success)
					{
						inputColumn = input.InputColumnCollection.FindByName(m.Groups[1].Value);
						if (inputColumn == null)
							throw new Exception(string.Format(Res.Common.ColumnNotFound_1P, m.Groups[1].Value));
						runtime.OnNullColumnIndex = BufferManager.FindColumnByLineageID(input.Buffer, inputColumn.LineageID);
					}
				}
				if (!string.IsNullOrEmpty(lookup.NoMatch))
				{
					Match m = Regex.Match(lookup.NoMatch, Consts.ColumnRE);
					if (m.Success)
					{
						inputColumn = input.InputColumnCollection.FindByName(m.Groups[1].Value);
						if (inputColumn == null)
							throw new Exception(string.Format(Res.Common.ColumnNotFound_1P, m.Groups[1].Value));
						runtime.NoMatchColumnIndex = BufferManager.FindColumnByLineageID(input.Buffer, inputColumn.LineageID);
					}
				}

				runtimeLookups.Add(runtime);
			}

			return (LookupRuntime[])runtimeLookups.ToArray(typeof(LookupRuntime));
		}
		#endregion

		#region Threaded lookup generation
		/// <summary>
		/// Queues one work item per lookup and blocks until all of them finish, so every lookup has
		/// its Data set before PreExecute returns.
		/// </summary>
		private void ProcessLookups()
		{
			int lookupsCount = lookups.Length;

			using (ThreadPoolWait wait = new ThreadPoolWait())
			{
				for (int lookupIdx = 0; lookupIdx < lookupsCount; lookupIdx++)
					wait.QueueUserWorkItem(new WaitCallback(this._ThreadedLookupGenerate), lookupIdx);
				// Note: we do not need abort remaning work items, as they will quickly complete on errors
				wait.WaitOne();
			}
		}

		private void _ThreadedLookupGenerate(object lookupIdx_)
		{
			int lookupIdx = (int)lookupIdx_;

			// Starts as an empty map, so after a failed load and its error event every non-null
			// row takes the NoMatch path instead of failing on a null Data.
			IDictionary data = new Hashtable();

			try
			{
				data = _GenerateLookupMap(lookups[lookupIdx].Defintion, true);
			}
			catch (Exception x)
			{
				ch.FireError(x.ToString());
			}

			this.lookups[lookupIdx].Data = data;
		}

		/// <summary>
		/// With populateData false it only confirms that the source can be queried and that its key
		/// and value columns exist; with true it builds the map. By default the key is in the first
		/// result column and the value in the second.
		/// </summary>
		private IDictionary _GenerateLookupMap(LookupDef lookup, bool populateData)
		{
			Hashtable list = new Hashtable();
			int referenceColumnIndex = 0;
			int valueColumnIndex = 1;

			string sql = string.Empty;

			switch (lookup.Reference.SourceType)
			{
				case ReferenceDef.SourceTypes.Table:
					string objectName = lookup.Reference.Source;
					// The first and last characters of the table name are reused as quotes around
					// the column names. Example: Source "[dbo].[Cities]" with key Id and value
					// Name gives SELECT [Id], [Name] FROM [dbo].[Cities].
					string objectNameQualifierLeft = objectName.Substring(0, 1);
					string objectNameQualifierRight = objectName.Substring(objectName.Length-1, 1);
					sql = string.Format(Consts.SqlSelectLookup_3P, string.Format("{0}{1}{2}", objectNameQualifierLeft, lookup.Reference.KeyColumn, objectNameQualifierRight), string.Format("{0}{1}{2}", objectNameQualifierLeft, lookup.Reference.ValueColumn, objectNameQualifierRight), lookup.Reference.Source);
					break;
				case ReferenceDef.SourceTypes.Query:
					// The query text is evaluated as an expression against package variables
					// before it runs.
					sql = evaluator.Evaluate(lookup.Reference.Source);
					break;
				case ReferenceDef.SourceTypes.FromVariable:
					// A string variable is run as a query, a dictionary is returned as the map
					// itself, and a recordset or DataSet supplies key and value from its first two
					// columns without any connection.
					object variableValue = ch.GetVariable(lookup.Reference.Source);
					if (variableValue is string)
						sql = (string)variableValue;
					else
					{
						if (variableValue is IDictionary)
							return (IDictionary)variableValue;
						else if (variableValue is ADODB.Recordset)
						{
							ADODB.Recordset recordset = ((ADODB.Recordset)variableValue);
							if (recordset.Fields.Count < 2)
								throw new Exception(Res.LookupPlus.InvalidLookupRecordset);
							if (populateData)
								while (!recordset.EOF)
								{
									object key = recordset.Fields[0].Value;
									if (!Utils.IsDbNull(key))
									{
										// Rows with null keys are skipped, and a later duplicate
										// key overwrites an earlier one.
										key = Convert.ChangeType(key, lookup.InputColumnType);
										list[key] = recordset.Fields[1].Value;
									}
									recordset.MoveNext();
								}

							return list;
						}
						else if (variableValue is DataSet)
						{
							// Only the first table of the DataSet is read.
							DataTable table = ((DataSet)variableValue).Tables[0];
							if (table.Columns.Count < 2)
								throw new Exception(Res.LookupPlus.InvalidLookupRecordset);
							int rowsCount = table.Rows.Count;
							if (populateData)
								for (int rowIdx = 0; rowIdx < rowsCount; rowIdx++)
								{
									DataRow row = table.Rows[rowIdx];

									object key = row[0];
									if (!Utils.IsDbNull(key))
									{
										key = Convert.ChangeType(key, lookup.InputColumnType);
										list[key] = row[1];
									}
								}
							return list;
						}
						else if (populateData)
							throw new Exception("Lookup source variable can only contain dictionary, query string or recordset");
						else
							return list;
					}
					break;
				default:
					throw new Exception("Unsupported lookup source type");
			}

			// In the dry run the query becomes a derived table, so "SELECT a, b FROM x" becomes
			// "SELECT * FROM (SELECT a, b FROM x) T".
			if (!populateData)
				sql = string.Format("SELECT * FROM ({0}) T", sql);

			using (SsisConnection ssisConn = new SsisConnection())
			{
				// Worker threads reach this at the same time; the lock inside
				// _GetManagedConnectionManager serializes access to the shared metadata.
				ManagedConnectionManager connMgr = _GetManagedConnectionManager(lookup.Reference.RuntimeConnectionName);

				ssisConn.ConnectionManager = connMgr;
				// A connection that fails to initialize throws an HRESULT, which either the worker
				// or _VerifyMetadata catches and reports.
				if (!ssisConn.Init(false))
					throw new PipelineComponentHResultException(unchecked((int)-1073573396));

				DataTable dataTable = ssisConn.ExecuteQueryMultiT(sql, new object[0], true, 0);

				// A named key or value column replaces the default ordinal 0 or 1 with its actual
				// position, and a name missing from the result throws ColumnNotFound.
				if (!string.IsNullOrEmpty(lookup.Reference.KeyColumn))
				{
					// get reference column ordinal
					DataColumn referenceColumn = dataTable.Columns[lookup.Reference.KeyColumn];
					if (referenceColumn == null)
						throw new Exception(string.Format(Res.Common.ColumnNotFound_1P, lookup.Reference.KeyColumn));
					referenceColumnIndex = referenceColumn.Ordinal;
				}
				if (!string.IsNullOrEmpty(lookup.Reference.ValueColumn))
				{
					// get value column index and validate it
					DataColumn valueColumn = dataTable.Columns[lookup.Reference.ValueColumn];
					if (valueColumn == null)
						throw new Exception(string.Format(Res.Common.ColumnNotFound_1P, lookup.Reference.ValueColumn));
					valueColumnIndex = valueColumn.Ordinal;
				}

				if (populateData)
				{
					foreach (DataRow row in dataTable.Rows)
					{
						object key = row[referenceColumnIndex];
						if (!Utils.IsDbNull(key))
						{
							// Converting keys to the input column's .NET type makes them hash
							// equal to buffer values, and binary keys are then turned into base64
							// to match ProcessInput.
							key = Convert.ChangeType(key, lookup.InputColumnType);

							// special case for the binary types
							byte[] binary = key as byte[];
							if (binary != null)
								key = Convert.ToBase64String(binary);

							list[key] = row[valueColumnIndex];
						}
					}
				}
			}

			return list;
		}
		#endregion

		#region Utility methods

		/// <summary>
		/// Returns the first output, or the second when the first is an error output and there are
		/// exactly two; returns null when there are none.
		/// </summary>
		public IDTSOutput100 _GetSingleOutput()
		{
			IDTSOutput100 output = null;
			IDTSOutputCollection100 outputCollection = ComponentMetaData.OutputCollection;
			int outputCount = outputCollection.Count;
			if (outputCount > 0)
			{
				output = outputCollection[0];
				if (output.IsErrorOut && outputCount == 2)
					output = outputCollection[1];
			}

			return output;
		}

		// Verifies design time metadata
		private bool _VerifyMetadata(LookupsList lookups)
		{
			// Keeps checking after a failure so that every broken lookup raises its own error
			// event; the result is false if any check failed.
			bool fOK = true;
			IDTSOutput100 output = _GetSingleOutput();

			// Sets the shared evaluator for the dry runs and clears it again afterwards.
			evaluator = new ExpressionEvaluator(ComponentMetaData.LocaleID, VariableDispenser);
			foreach (LookupDef lookup in lookups)
			{
				// verify that output column exists
				if (output.OutputColumnCollection.FindByName(lookup.Result.Name) == null)
				{
					ch.FireError(Res.Common.ColumnNotFound_1P, lookup.Result.Name);
					fOK = false;
				}
				try
				{
					this._GenerateLookupMap(lookup, false);
				}
				catch (Exception Error)
				{
					ch.FireError(Error.ToString());
					fOK = false;
				}
			}
			evaluator = null;
			
			return fOK;
		}

		private ManagedConnectionManager _GetManagedConnectionManager(string connectionManagerName)
		{
			IDTSRuntimeConnection100 connectionManager = null;

			// Locked because the worker threads started by ProcessLookups call this at the same
			// time.
			lock (this.ComponentMetaData)
			{
				connectionManager = ComponentMetaData.RuntimeConnectionCollection[connectionManagerName];
			}

			return (ManagedConnectionManager)Utils.GetConnectionManager(connectionManager.ConnectionManager);
		}
		#endregion
	}
}
