/*
 * An SSIS data-flow transform that fills one output column per configured lookup by matching an
 * input column's value against an in-memory key/value table. The lookup definitions are stored as
 * XML in a hidden custom property. Validate and PreExecute both deserialize that XML into
 * LookupDef objects. PreExecute then resolves each definition to buffer column indexes in
 * runtimeLookups and loads the reference data on thread-pool workers. ProcessInput reads only
 * those prepared tables, and PostExecute drops them, so PreExecute must run before any
 * ProcessInput call. The expressionEvaluator field is shared: PreExecute sets it for a whole run,
 * while ValidateLookups sets it and then clears it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Text.RegularExpressions;
using System.Xml;
using ADODB;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Advance lookup transform
	/// </summary>
	[DtsPipelineComponent(ComponentType = ComponentType.Transform
        , IconResource = "LookupPlus.Icon.ico"
		, UITypeName = "WelreRio.SqlServer.SSIS.LookupPlusUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
        , LocalizationType = typeof(LookupPlus)
    )]
	[System.Runtime.InteropServices.ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class LookupPlus : PipelineComponentEx
	{
		#region Public static properties

		/// <summary>
		/// Component description
		/// </summary>
		[Browsable(false)]
		public static string ComponentDescription
		{
			get
			{
				return Res.LookupPlus.Description;
			}
		}

		/// <summary>
		/// Component display name
		/// </summary>
		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get
			{
				return Res.LookupPlus.DisplayName;
			}
		}

		#endregion

		#region Private members

		#region Types and constants

		/// <summary>
		/// Holds the hidden property name, the SELECT format used for Table sources (key column,
		/// value column, source), and the pattern that marks an OnNull or NoMatch value as a column
		/// reference.
		/// </summary>
		internal static class Consts
		{
			public const string LookupMetadata = "LookupMetadataXml";
			public const string SqlSelectLookup_3P = "SELECT {0}, {1} FROM {2}";
			/// <summary>
			/// The greedy capture takes everything between the first "[" and the last "]". For
			/// example "[Country]" yields "Country", while "[a] or [b]" yields "a] or [b".
			/// </summary>
			public const string ColumnRE = @"\[(.+)\]";
		}

		/// <summary>
		/// One lookup: the input column that supplies the key, the fallbacks for a null input and
		/// for a missing key, the reference source, and the output column. OnNull and NoMatch hold
		/// either literal text or a bracketed input column name.
		/// </summary>
		internal sealed class LookupDef : ICloneable
		{
			public string InputColumnName;
			public Type InputColumnType;
			public string OnNull;
			public string NoMatch;
			public ReferenceDef Reference = new ReferenceDef();
			public ResultDef Result = new ResultDef();

			/// <summary>
			/// Reference and Result are cloned too, so editing the copy's nested settings leaves
			/// the original untouched. The remaining fields are strings or a Type and are shared by
			/// both objects.
			/// </summary>
			public object Clone()
			{
				LookupDef item = (LookupDef)MemberwiseClone();
				item.Reference = (ReferenceDef)Reference.Clone();
				item.Result = (ResultDef)Result.Clone();
				return item;
			}

			/// <summary>
			/// Checks only that a name is set, not that such a column exists.
			/// </summary>
			public bool IsInputColumnValid()
			{
				return !string.IsNullOrEmpty(InputColumnName);
			}
		}

		internal sealed class ReferenceDef : ICloneable
		{
			public enum SourceTypes
			{
				Table,
                Query,
				FromVariable
			}

			public string ConnectionType;
			public string RuntimeConnectionName;
			public SourceTypes SourceType;
			public string Source;
			public string KeyColumn;
			public string ValueColumn;

			public ReferenceDef()
			{
				Reset();
			}

			public object Clone()
			{
				return MemberwiseClone();
			}

			public void Reset()
			{
				ConnectionType = "OLEDB";
				RuntimeConnectionName = string.Empty;
 				SourceType = SourceTypes.Table;
				Source = String.Empty;
				KeyColumn = String.Empty;
				ValueColumn = String.Empty;
			}
			/// <summary>
			/// Source is always required. A FromVariable lookup needs nothing else, because the
			/// variable supplies its own data. The other source types also need a connection, a key
			/// column and a value column, so a Query with an empty KeyColumn is invalid.
			/// </summary>
			public bool IsValid()
			{
				return !string.IsNullOrEmpty(Source)
					&& (SourceType == SourceTypes.FromVariable
					|| (!string.IsNullOrEmpty(RuntimeConnectionName) && !string.IsNullOrEmpty(KeyColumn) && !string.IsNullOrEmpty(ValueColumn)));
			}
		}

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
				return MemberwiseClone();
			}

			/// <summary>
			/// Name is not reset, so Reset keeps the result column name and restores only the type
			/// defaults (Unicode string, length 250).
			/// </summary>
			public void Reset()
			{
				DataType = DataType.DT_WSTR;
				Length = 250;
				Precision = 0;
				Scale = 0;
				CodePage = 0;
			}
		}

		internal sealed class LookupsList : System.Collections.Generic.List<LookupDef>
		{
		}

		/// <summary>
		/// A definition paired with the buffer positions it needs while rows flow. An index of -1
		/// means no column is involved, so the literal fallback text is used. Data maps converted
		/// key values to result values.
		/// </summary>
		internal sealed class LookupRuntime
		{
			public LookupDef Defintion;
			public IDictionary Data;
			public int InputColumnIndex = -1;
			public int OutputColumnIndex = -1;
			public int OnNullColumnIndex = -1;
			public int NoMatchColumnIndex = -1;
		}

		internal struct ColumnIndex
		{
			public int Input;
			public int Output;
		}
		#endregion

		#region Private fields

		// Component helper
		private ComponentHelper SsisComponent;
		// Runtime lookups data
		private LookupRuntime[] runtimeLookups;
		// Expression evaluator
		private ExpressionEvaluator expressionEvaluator;
		#endregion

		#endregion

		#region Constructor

		public LookupPlus()
		{
			// The helper wraps this component for property access, error reporting, variables and
			// the licence check.
			SsisComponent = new ComponentHelper(this);
		}

		#endregion

		#region System overrides

		/// <summary>
		/// Process input
		/// </summary>
		/// <param name="inputID"></param>
		/// <param name="buffer"></param>
		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			base.ProcessInput(inputID, buffer);

			if (buffer == null)
			{
				throw new ArgumentNullException("buffer");
			}

			// Lookups are applied to every row in metadata order. runtimeLookups comes from
			// PreExecute and is null before it runs.
			int count = runtimeLookups.Length;

			while (buffer.NextRow())
			{
				for (int index = 0; index < count; ++index)
				{
					LookupRuntime lr = runtimeLookups[index];

					object outputValue = null;
					object inputValue = buffer[lr.InputColumnIndex];

					// Byte sequences are matched by their Base64 form.
					var bytInputValue = inputValue as byte[];
					if (bytInputValue != null)
						inputValue = Convert.ToBase64String(bytInputValue);

					// A null input takes the OnNull fallback: the value of the referenced column
					// in the same row if one was resolved, otherwise the literal text. A null
					// literal ends as a null output.
					if (Utils.IsDbNull(inputValue))
					{
						outputValue = lr.OnNullColumnIndex == -1
							? lr.Defintion.OnNull
							: buffer[lr.OnNullColumnIndex];
					}
					else
					{
						// Hashtable matching uses the boxed key's Equals, so a boxed Int32 5 never
						// matches a boxed Int64 5. That is why ReadLookupData converts reference
						// keys to the input column's type.
						outputValue = lr.Data.Contains(inputValue)
							? lr.Data[inputValue]
							: lr.NoMatchColumnIndex == -1
							? lr.Defintion.NoMatch
							: buffer[lr.NoMatchColumnIndex];
					}

					if (!Utils.IsDbNull(outputValue))
					{
						// Reference values arrive in whatever type the source returned, so they
						// are converted to what the output column expects. GUIDs are parsed from
						// their text form, date types go through Convert.ToDateTime, and for
						// DT_IMAGE and DT_BYTES a string is taken as Base64 and decoded to bytes.
						switch (lr.Defintion.Result.DataType)
						{
							case DataType.DT_GUID:
								outputValue = new Guid(outputValue.ToString());
								break;
							case DataType.DT_DATE:
							case DataType.DT_DBDATE:
							case DataType.DT_DBTIMESTAMP:
							case DataType.DT_DBTIMESTAMP2:
							case DataType.DT_FILETIME:
								outputValue = Convert.ToDateTime(outputValue);
								break;
							case DataType.DT_IMAGE:
							case DataType.DT_BYTES:
								if (outputValue is string)
									outputValue = Convert.FromBase64String((string)outputValue);
								break;
						}

						// The output column is in the same buffer as the input columns, so writing
						// here fills the current row.
						buffer[lr.OutputColumnIndex] = outputValue;
					}
					else
					{
						buffer.SetNull(lr.OutputColumnIndex);
					}
				}
			}
		}

		/// <summary>
		/// Initialize
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
		}


		public override void PreExecute()
		{
			base.PreExecute();

			// Unlike Validate, which returns a status for this case, execution cannot continue
			// without metadata, so the error is fired and an exception is thrown.
			if (String.IsNullOrEmpty(SsisComponent.GetPropertyAsString(Consts.LookupMetadata, String.Empty)))
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071615999, out cancel
                    , ComponentMetaData.Name
                    , Consts.LookupMetadata);
                throw new PipelineComponentHResultException(-1071615999);
            }

            // Create expression evaluator
            expressionEvaluator = new ExpressionEvaluator(ComponentMetaData.LocaleID, VariableDispenser);
            // Build list of runtime lookups
            LookupsList list = DeserializeLookupMetadata(ComponentMetaData);
			// Create runtime lookups
			runtimeLookups = GetRuntimeLookups(list);
			// Load lookups data
			LoadLookupsData();
		}

		/// <summary>
		/// Post execute
		/// </summary>
		public override void PostExecute()
		{
			// Releases the loaded tables so that their memory is not held after the run.
			base.PostExecute();
			expressionEvaluator = null;
			runtimeLookups = null;
		}

		/// <summary>
		/// Validate
		/// </summary>
		/// <returns></returns>
		public override DTSValidationStatus Validate()
        {
            // This call sits outside the try block, so anything it throws is not turned into a
            // validation status by the catch below.
            SsisComponent.VerifyLicensed();

			try
			{
				if(ComponentMetaData.InputCollection.Count > 1)
				{
                    SsisComponent.FireError(Res.LookupPlus.ErrMultipleInputs);
                    return DTSValidationStatus.VS_ISCORRUPT;
				}

				if(ComponentMetaData.OutputCollection.Count > 1)
				{
                    SsisComponent.FireError(Res.LookupPlus.ErrMultipleOutputs);
                    return DTSValidationStatus.VS_ISCORRUPT;
				}

				if(ComponentMetaData.InputCollection[0].InputColumnCollection.Count == 0)
				{
                    SsisComponent.FireError(Res.LookupPlus.ErrInputColumnNotSpecified);
					return DTSValidationStatus.VS_NEEDSNEWMETADATA;
				}

				if(!ComponentMetaData.AreInputColumnsValid)
					return DTSValidationStatus.VS_ISBROKEN;

				IDTSOutput100 output = _GetSingleOutput();

				if (String.IsNullOrEmpty(SsisComponent.GetPropertyAsString(Consts.LookupMetadata, String.Empty)))
				{
					bool cancel;
					ErrorSupport.FireErrorWithArgs(-1071615999, out cancel
						, ComponentMetaData.Name
						, Consts.LookupMetadata);
					return DTSValidationStatus.VS_NEEDSNEWMETADATA;
				}

				// Deserialize lookup metadata
				LookupsList list = DeserializeLookupMetadata(ComponentMetaData);

				// Check out put columns count
				if(output.OutputColumnCollection.Count != list.Count)
				{
                    SsisComponent.FireError(Res.LookupPlus.ErrOutputColumnsMismatch);
					return DTSValidationStatus.VS_NEEDSNEWMETADATA;
				}

                // This step actually queries each reference source in validation mode, so
                // design-time validation needs the connections to be reachable.
                if (!ValidateLookups(list))
                    return DTSValidationStatus.VS_NEEDSNEWMETADATA;

				return base.Validate();
			}
			catch(Exception ex)
			{
                SsisComponent.FireError(ex.Message);
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}
		}

		/// <summary>
		/// Provide component properties
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

            SsisComponent.SetDescriptionAndContactInfo(Res.LookupPlus.Description);

			// Add hidden properties
			ComponentMetaData.CustomPropertyCollection.NewHidden(Consts.LookupMetadata, String.Empty);
		}

		/// <summary>
		/// The component's inputs and outputs cannot be changed through the designer. Each of these
		/// four overrides fires its error and then throws the same HRESULT.
		/// </summary>
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			// Cannot insert inputs
            bool cancel;
            base.ErrorSupport.FireError(-1071611890, out cancel);
            throw new PipelineComponentHResultException(-1071611890);
        }

        public override void DeleteInput(int inputID)
		{
			// Cannot delete inputs
			bool cancel;
            base.ErrorSupport.FireError(-1071611888, out cancel);
            throw new PipelineComponentHResultException(-1071611888);
        }

		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			//Cannot insert output
			bool cancel;
            base.ErrorSupport.FireError(-1071611889, out cancel);
            throw new PipelineComponentHResultException(-1071611889);
        }

        public override void DeleteOutput(int outputID)
		{
			bool cancel;
            base.ErrorSupport.FireError(-1071611887, out cancel);
            throw new PipelineComponentHResultException(-1071611887);
        }

        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
		{
			// The type properties are applied verbatim. DeserializeLookupMetadata later copies
			// them into ResultDef, where they drive the conversion in ProcessInput.
			ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID).SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}


		public override void ReinitializeMetaData()
		{
            // Input columns whose upstream lineage has disappeared are removed before the base
            // rebuild.
            ComponentMetaData.RemoveInvalidInputColumns();
			base.ReinitializeMetaData();
		}
		
		#endregion

        #region Private helper methods

        #region Metadata serialize/deserialize

        /// <summary>
        /// Writes &lt;lookups&gt;&lt;lookup inputColumnName onNull noMatch&gt;&lt;result
        /// columnName/&gt;&lt;reference .../&gt;&lt;/lookup&gt;&lt;/lookups&gt;. The result element
        /// stores only the column name, because its type is read back from the output column
        /// itself.
        /// </summary>
        internal static string SerializeLookupMetadata(LookupsList list)
        {
            // Create document
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("lookups");

            foreach (LookupDef def in list)
            {
                XmlElement lookup = doc.CreateElement("lookup");

                lookup.SetAttribute("inputColumnName", def.InputColumnName);
                lookup.SetAttribute("onNull", def.OnNull);
                lookup.SetAttribute("noMatch", def.NoMatch);

                // Write result
                ResultDef resultDef = def.Result;
                XmlElement result = doc.CreateElement("result");

                result.SetAttribute("columnName", resultDef.Name);
                lookup.AppendChild(result);

                // Write reference
                ReferenceDef refDef = def.Reference;
                XmlElement reference = doc.CreateElement("reference");

                reference.SetAttribute("connectionType", refDef.ConnectionType);
                reference.SetAttribute("runtimeConnectionName", refDef.RuntimeConnectionName);
                reference.SetAttribute("sourceType", refDef.SourceType.ToString());
                reference.SetAttribute("source", refDef.Source);
                reference.SetAttribute("keyColumn", refDef.KeyColumn);
                reference.SetAttribute("valueColumn", refDef.ValueColumn);

                lookup.AppendChild(reference);

                root.AppendChild(lookup);
            }

            doc.AppendChild(root);

            return doc.InnerXml;
        }

        internal static LookupsList DeserializeLookupMetadata(IDTSComponentMetaData100 metaData100, IDTSVirtualInput100 vInput = null)
        {
            return DeserializeLookupMetadata(metaData100, vInput,
                Convert.ToString(metaData100.CustomPropertyCollection[Consts.LookupMetadata].Value));
        }


        internal static LookupsList DeserializeLookupMetadata(IDTSComponentMetaData100 metaData100, IDTSVirtualInput100 vInput, string metadata)
        {
            LookupsList list = new LookupsList();
            // With no metadata there are no lookups, and Validate then fails the column-count
            // check unless the output is empty.
            if (string.IsNullOrEmpty(metadata))
                return list;

            // Read config
            XmlDocument doc = Utils.LoadXmlDocSafe(metadata);
            XmlElement root = (XmlElement)doc.SelectSingleNode("lookups");

            foreach (XmlElement element in root.SelectNodes("lookup"))
            {
                LookupDef def = new LookupDef();

                {
                    // Input column
                    string tmp = element.GetAttribute("inputColumnName");

                    IDTSInputColumn100 inputColumn = null;
                    if (metaData100 != null)
                    {
                        IDTSInput100 input = metaData100.InputCollection[0];
                        int l;
                        // The attribute may hold a lineage ID or a column name. "1234" is used
                        // directly as lineage 1234, while "Country" is resolved through the
                        // virtual input. That virtual input is fetched only when needed and is
                        // reused for later elements.
                        if(!int.TryParse(tmp, out l))
                        {
                            vInput = vInput ?? input.GetVirtualInput();
                            l = vInput.VirtualInputColumnCollection[tmp].LineageID;
                        }
                        inputColumn = input.InputColumnCollection.GetInputColumnByLineageID(l);
                    }

                    // When no column is resolved, for example when metaData100 is null, the raw
                    // attribute text is kept as the name and InputColumnType stays null.
                    if (inputColumn != null)
                    {
                        def.InputColumnName = inputColumn.Name;
                        bool zeroLength = false;
                        // The managed Type found here becomes the target of Convert.ChangeType for
                        // reference keys, so those keys compare equal to the values read from the
                        // buffer.
                        DataType dt = ConvertBufferDataTypeToFitManaged(inputColumn.DataType, ref zeroLength);
                        def.InputColumnType = BufferTypeToDataRecordType(dt);
                    }
                    else
                        def.InputColumnName = tmp;

                    // OnNull
                    def.OnNull = Regex.Unescape(element.GetAttribute("onNull").Trim());
                    if (string.IsNullOrEmpty(def.OnNull))
                        def.OnNull = null;

                    // NoMatch
                    def.NoMatch = Regex.Unescape(element.GetAttribute("noMatch").Trim());
                    if (string.IsNullOrEmpty(def.NoMatch))
                        def.NoMatch = null;
                }

                // Result
                ResultDef resultDef = def.Result;
                {
                    XmlElement result = (XmlElement)element.SelectSingleNode("result");
                    // The result column is named either directly or through an
                    // outputColumnLineageID attribute. The second form needs metaData100 to
                    // resolve the ID to a column.
                    if (result.HasAttribute("columnName"))
                    {

                        string columnName = result.GetAttribute("columnName");
                        resultDef.Name = columnName;
                    }
                    else
                    {
                        IDTSOutputColumn100 column = (IDTSOutputColumn100)Utils.GetObjectByID(
                            metaData100.OutputCollection[0].OutputColumnCollection,
                            Convert.ToInt32(result.GetAttribute("outputColumnLineageID")));
                        resultDef.Name = column.Name;
                    }

                    {
                        IDTSOutputColumn100 outputColumn = null;
                        if (metaData100 != null)
                            outputColumn = metaData100
                                .OutputCollection[0]
                                .OutputColumnCollection
                                .FindByName(resultDef.Name);

                        // When the named output column exists, its real type settings replace the
                        // Reset defaults. Otherwise the DT_WSTR length 250 defaults remain.
                        if(outputColumn != null)
                        {
                            resultDef.DataType = outputColumn.DataType;
                            resultDef.Length = outputColumn.Length;
                            resultDef.Precision = outputColumn.Precision;
                            resultDef.Scale = outputColumn.Scale;
                            resultDef.CodePage = outputColumn.CodePage;
                        }
                    }
                }

                // Reference
                {
                    ReferenceDef refDef = def.Reference;
                    XmlElement reference = (XmlElement)element.SelectSingleNode("reference");

                    refDef.ConnectionType = reference.GetAttribute("connectionType");

                    // The connection is named either directly or through a runtimeConnectionID. A
                    // failed ID lookup is swallowed, leaving the name empty, and IsValid then
                    // rejects the reference.
                    if (reference.HasAttribute("runtimeConnectionName"))
                    {

                        refDef.RuntimeConnectionName = reference.GetAttribute("runtimeConnectionName");
                    }
                    else
                    {
                        IDTSRuntimeConnection100 connection = null;

                        try
                        {
                            connection = (IDTSRuntimeConnection100)Utils.GetObjectByID(
                                metaData100.RuntimeConnectionCollection,
                                Convert.ToInt32(reference.GetAttribute("runtimeConnectionID")));
                        }
                        catch
                        {
                        }

                        if (connection != null)
                            refDef.RuntimeConnectionName = connection.Name;
                    }

                    // Enum.Parse is case-sensitive here and throws on a missing or unknown value,
                    // so the text must be exactly Table, Query or FromVariable, as
                    // SerializeLookupMetadata writes it.
                    refDef.SourceType = (ReferenceDef.SourceTypes)Enum.Parse(typeof(ReferenceDef.SourceTypes), reference.GetAttribute("sourceType"));
                    refDef.Source = reference.GetAttribute("source");
                    refDef.KeyColumn = reference.GetAttribute("keyColumn");
                    refDef.ValueColumn = reference.GetAttribute("valueColumn");
                }

                list.Add(def);
            }

            return list;
        }
        #endregion

        /// <summary>
        /// Loads all lookups to memory
        /// </summary>
        private LookupRuntime[] GetRuntimeLookups(LookupsList list)
		{
			// Turns each definition's column names into buffer indexes once, so that ProcessInput
			// does no name lookups per row.
			ArrayList runtimeLookups = new ArrayList();
			IDTSInput100 input = ComponentMetaData.InputCollection[0];
            IDTSOutput100 output = _GetSingleOutput();

            foreach (LookupDef def in list)
			{
				LookupRuntime runtimeLookup = new LookupRuntime();
				runtimeLookup.Defintion = def;

				IDTSInputColumn100 inColumn = input.InputColumnCollection[def.InputColumnName];
 				runtimeLookup.InputColumnIndex = BufferManager.FindColumnByLineageID(input.Buffer, inColumn.LineageID);

				IDTSOutputColumn100 outColumn = output
					.OutputColumnCollection[def.Result.Name];
				runtimeLookup.OutputColumnIndex = BufferManager.FindColumnByLineageID(input.Buffer, outColumn.ID);

				// On null
				if (!string.IsNullOrEmpty(def.OnNull))
				{
					// Is column?
					Match m = Regex.Match(def.OnNull, Consts.ColumnRE);
					if (m.Success)
					{
						// Get column index
						inColumn = input.InputColumnCollection.FindByName(m.Groups[1].Value);
						if (inColumn == null)
							throw new Exception(string.Format(Res.Common.ColumnNotFound_1P, m.Groups[1].Value));
						runtimeLookup.OnNullColumnIndex = BufferManager.FindColumnByLineageID(input.Buffer, inColumn.LineageID);
					}
				}

				// No match
				if (!string.IsNullOrEmpty(def.NoMatch))
				{
					// Is column?
					Match m = Regex.Match(def.NoMatch, Consts.ColumnRE);
					if (m.Success)
					{
						// Get column index
						inColumn = input.InputColumnCollection.FindByName(m.Groups[1].Value);
						if (inColumn == null)
							throw new Exception(string.Format(Res.Common.ColumnNotFound_1P, m.Groups[1].Value));
						runtimeLookup.NoMatchColumnIndex = BufferManager.FindColumnByLineageID(input.Buffer, inColumn.LineageID);
					}
				}

				runtimeLookups.Add(runtimeLookup);
			}

			// The array keeps the metadata order, which ProcessInput then follows for each row.
			return (LookupRuntime[])runtimeLookups.ToArray(typeof(LookupRuntime));
		}

		/// <summary>
		/// Load lookups data
		/// </summary>
		private void LoadLookupsData()
		{
			// Each lookup is loaded by its own work item, with the boxed index passed as state,
			// before the method waits on wait. Every worker writes only its own runtimeLookups
			// slot.
			int length = runtimeLookups.Length;
			using (ThreadPoolWait wait = new ThreadPoolWait())
			{
				for(int index=0; index<length; ++index)
				{
					wait.QueueUserWorkItem(new System.Threading.WaitCallback(LoadLookupData), index);
				}
				wait.WaitOne();
			}
		}

		/// <summary>
		/// Load lookup
		/// </summary>
		/// <param name="index"></param>
		private void LoadLookupData(object index)
		{
			// Load failures are reported but not rethrown. The slot still receives an empty table,
			// so Data is never left null and every non-null input in that lookup takes the NoMatch
			// path.
			int i = (int)index;
			IDictionary data = new Hashtable();
			try
			{
				data = ReadLookupData(runtimeLookups[i].Defintion, true);
			}
			catch(Exception ex)
			{
                SsisComponent.FireError(ex.ToString());
			}
			runtimeLookups[i].Data = data;
		}

		/// <summary>
		/// Read lookup data
		/// </summary>
		/// <returns></returns>
		private IDictionary ReadLookupData(LookupDef lookup, bool returnData)
		{
			Hashtable dataHash = new Hashtable();
			// These defaults apply when KeyColumn or ValueColumn is empty, so the result's first
			// column becomes the key and its second the value.
			int keyColumnIndex = 0;
			int valueColumnIndex = 1;

			ADODB.Recordset adoData = null;

			DataSet ds = null;
			string commandText = String.Empty;

			switch (lookup.Reference.SourceType)
			{
				case ReferenceDef.SourceTypes.Table:
				{
					// The quote characters are taken from Source's first and last characters. For
					// example, Source "[dbo].[Cust]" with key Id and value Name gives "SELECT
					// [Id], [Name] FROM [dbo].[Cust]". An empty Source makes Substring throw.
					string source = lookup.Reference.Source;
					string openQuote = source.Substring(0, 1);
					string closeQuote = source.Substring(source.Length - 1, 1);
					commandText = string.Format(Consts.SqlSelectLookup_3P
						, string.Format("{0}{1}{2}", openQuote, lookup.Reference.KeyColumn, closeQuote)
						, string.Format("{0}{1}{2}", openQuote, lookup.Reference.ValueColumn, closeQuote)
						, lookup.Reference.Source);
                    break;
				}

                case ReferenceDef.SourceTypes.Query:
                    // For Query sources, Source is an SSIS expression whose evaluated result is
                    // the SQL text.
                    commandText = expressionEvaluator.Evaluate(lookup.Reference.Source);
					break;

                // The variable's runtime type decides the path. A string is run as SQL on the
                // connection. An IDictionary is returned as the table with its keys unconverted. A
                // Recordset or DataSet supplies key and value from its first two columns.
                case ReferenceDef.SourceTypes.FromVariable:
					object value = SsisComponent.GetVariable(lookup.Reference.Source);
					if(value is string)
					{
						commandText = (string)value;
					}
					else if(value is IDictionary)
					{
						return (IDictionary)value;
					}
					else if(value is Recordset)
					{
						adoData = (Recordset)value;
						if(adoData.Fields.Count < 2)
						{
							throw new Exception(Res.LookupPlus.InvalidLookupRecordset);
						}

						if(returnData)
						{
							// Reading starts at the recordset's current position and leaves it at
							// EOF. Null keys are skipped, and on duplicate keys the last value
							// wins.
							while (!adoData.EOF)
							{
								object key = adoData.Fields[0].Value;
								if(!Utils.IsDbNull(key))
								{
									key = Convert.ChangeType(key, lookup.InputColumnType);

									dataHash[key] = adoData.Fields[1].Value;
								}
								adoData.MoveNext();
							}
						}

						return dataHash;
					}
					else if (value is DataSet)
					{
						ds = (DataSet)value;
						DataTable dt = ds.Tables[0];
						if (dt.Columns.Count < 2)
						{
							throw new Exception(Res.LookupPlus.InvalidLookupRecordset);
						}

						int c = dt.Rows.Count;

						if(returnData)
						{
							for(int i=0; i<c; ++i)
							{
								DataRow dr = dt.Rows[i];
								object key = dr[0];
								if (!Utils.IsDbNull(key))
								{
									key = Convert.ChangeType(key, lookup.InputColumnType);

									dataHash[key] = dr[1];
								}
							}
						}

						return dataHash;
					}
					else
					{
						// Any other value is rejected only when data is actually needed.
						// Validation therefore accepts a variable that has not yet been filled.
						if (returnData)
						{
							throw new Exception(Res.LookupPlus.InvalidLookupObject);
						}
						return dataHash;
					}
					
					break;

				default:
					throw new Exception(Res.LookupPlus.InvalidLookupType);
			}

			if (!returnData)
				commandText = string.Format(SortExpressionManager.DistinctPrefixSorted, commandText);

			// The query runs on the runtime connection named by the reference. Init failing
			// surfaces as an HRESULT exception.
			using (SsisConnection ssisConnection = new SsisConnection())
			{
				ConnectionManager connectionManager = GetConnectionManager(lookup.Reference.RuntimeConnectionName);
				ssisConnection.ConnectionManager = connectionManager;
				if (!ssisConnection.Init(false))
					throw new PipelineComponentHResultException(-1073573396);

				DataTable dataTable = ssisConnection.ExecuteQueryMultiT(commandText, new object[0], true, 0u);
				// Configured names are mapped to ordinals in the result set. A configured name
				// that the query does not return is an error rather than a fallback to the
				// defaults.
				if (!string.IsNullOrEmpty(lookup.Reference.KeyColumn))
				{
					DataColumn column = dataTable.Columns[lookup.Reference.KeyColumn];
					if (column == null)
						throw new Exception(string.Format(Res.Common.ColumnNotFound_1P, lookup.Reference.KeyColumn));
					keyColumnIndex = column.Ordinal;
				}

				if (!string.IsNullOrEmpty(lookup.Reference.ValueColumn))
				{
					DataColumn column = dataTable.Columns[lookup.Reference.ValueColumn];
					if (column == null)
						throw new Exception(string.Format(Res.Common.ColumnNotFound_1P, lookup.Reference.ValueColumn));
					valueColumnIndex = column.Ordinal;
				}

				if (returnData)
				{
					foreach (DataRow dataRow in dataTable.Rows)
					{
						object key = dataRow[keyColumnIndex];
						if (!Utils.IsDbNull(key))
						{
							// byte[] keys are stored as Base64 text, matching how ProcessInput
							// transforms byte[] input values. Null keys are skipped, and a
							// duplicate key is overwritten by the later row.
							key = Convert.ChangeType(key, lookup.InputColumnType);
							var bytesKey = key as byte[];
							if (bytesKey != null)
								key = Convert.ToBase64String(bytesKey);

							dataHash[key] = dataRow[valueColumnIndex];
						}
					}
				}
			}

			return dataHash;
		}

        /// <summary>
        /// Returns the first output, but the second when the first is an error output and there are
        /// exactly two. For example, [error, main] gives main, and an empty collection gives null.
        /// </summary>
        public IDTSOutput100 _GetSingleOutput()
        {
            IDTSOutput100 single = null;
            IDTSOutputCollection100 collection = ComponentMetaData.OutputCollection;
            int count = collection.Count;

            if (count > 0)
            {
                single = collection[0];
                if (single.IsErrorOut && count == 2)
                    single = collection[1];
            }

            return single;
        }

		/// <summary>
		/// Every lookup is checked even after a failure, so all problems are reported in one pass.
		/// The evaluator exists only for the duration of this check.
		/// </summary>
		private bool ValidateLookups(LookupsList list)
		{
			// Test lookups
			bool success = true;
			IDTSOutput100 output = _GetSingleOutput();

			expressionEvaluator = new ExpressionEvaluator(ComponentMetaData.LocaleID
				, VariableDispenser);

			foreach (LookupDef def in list)
			{
				// Column and variable
				if (output.OutputColumnCollection.FindByName(def.Result.Name) == null)
				{
                    SsisComponent.FireError(Res.Common.ColumnNotFound_1P, def.Result.Name);
					success = false;
				}

				try
				{
					ReadLookupData(def, false);
				}
				catch (Exception ex)
				{
                    SsisComponent.FireError(ex.ToString());
					success = false;
				}
			}

			expressionEvaluator = null;

			return success;
		}

        private ConnectionManager GetConnectionManager(string connectionName)
        {
            IDTSRuntimeConnection100 runtimeConnection = null;
            // LoadLookupData calls this from several pool threads at once, so access to the shared
            // metadata object is serialized.
            lock (ComponentMetaData)
            {
                runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[connectionName];
            }
            return Utils.GetConnectionManager(runtimeConnection.ConnectionManager);
        }

        #endregion

    }
}
