using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// This class provides C# code generation
	/// </summary>
	internal sealed class CSCodeGenerator : BaseCodeGenerator
	{
		/// <summary>
		/// This initializes the CSCodeGenerator instance
		/// </summary>
		public CSCodeGenerator()
		{}

		// used for tracking code types based on the enumerated IS type
		static Hashtable _nativeTypeCodeMapping;
		static Hashtable _scriptTypeCodeMapping;

		/// <summary>
		/// This method is called to convert a pipeline buffer value to the required type (wrapper type)
		/// for the scripting code to use
		/// </summary>
		/// <param name="dt">Source pipeline buffer type</param>
		/// <param name="columnIndex">Index of buffer column</param>
		/// <returns></returns>
		public override string ConvertPipelineBufferValueToScriptType(DataType dt, int columnIndex)
		{
			// Both tables are static and filled by InitTypeTables; this lookup returns null until
			// that has run.
			object o = _nativeTypeCodeMapping[dt];

			// A hit yields the name of the typed buffer getter, so the generated read calls that
			// getter directly.
			if (o != null)
				return string.Format(CultureInfo.InvariantCulture, CSharpCode.Buffer_TypedRead, (o as string), columnIndex);

			// Types absent from the native table, which includes the blob types DT_IMAGE, DT_TEXT
			// and DT_NTEXT, fall back to an untyped read that is cast to the script type name.
			return string.Format(CultureInfo.InvariantCulture, CSharpCode.Buffer_TypelessRead, columnIndex, GetScriptDataTypeName(dt));
		}

		/// <summary>
		/// This method is used to generate the specialized wrapper for accessing the component's underlying 
		/// pipeline buffer
		/// </summary>
		public void GenerateBufferWrapper()
		{
			// genreate prologue
			AddSnippet(CSharpCode.BufferWrapperStart);

			IDTSInputCollection100 inputs = ComponentMetaData.InputCollection;
			IDTSOutputCollection100 outputs = ComponentMetaData.OutputCollection;

			// for every input, build a wrapper and an output buffer wrapper (if sync)
			foreach (IDTSInput100 input in inputs)
			{
				string inputName = MakeSymbolName(input.Name);
				string baseClass = String.Empty;
				string modifiers = String.Empty;
		
				// generate this input column's buffer wrapper
				AddSnippet(string.Format(CultureInfo.InvariantCulture, CSharpCode.BufferWrapperInputAccessorStart, inputName, modifiers, baseClass));

				// add support for directly touching each column in the buffer row
				string columns = string.Empty;
				IDTSInputColumnCollection100 inputColumns = input.InputColumnCollection;
				
				int inputColumnCount = inputColumns.Count;
				// The loop index i is used as the buffer column index, so ignored columns still
				// use up an index even though they get no accessor.
				for(int i = 0; i < inputColumnCount; i++)
				{
					IDTSInputColumn100 inputColumn = inputColumns[i];

					// ignored columns get no accessor
					DTSUsageType usageType = inputColumn.UsageType;
					// Skipping here also keeps ignored columns out of the accessed-columns list.
					if(usageType == DTSUsageType.UT_IGNORED)
					{
						continue;
					}

					// columnSymbol is the symbol (Identifier)
					string columnSymbol = MakeSymbolName(inputColumn.Name);

					if(usageType == DTSUsageType.UT_READONLY)
					{
						// read-only columns get a "Get" accessor only
						AddSnippet(string.Format(CultureInfo.InvariantCulture,
													CSharpCode.BufferWrapper_Get,
													columnSymbol,
													GetScriptDataTypeName(inputColumn.DataType),
													i,
													ConvertPipelineBufferValueToScriptType(inputColumn.DataType, i)));
					}
					else if(usageType == DTSUsageType.UT_READWRITE)
					{
						// read-write columns get "Get" and "Set" accessors
						AddSnippet(string.Format(CultureInfo.InvariantCulture,
													CSharpCode.BufferWrapper_Blob_Set,
													columnSymbol,
													GetScriptDataTypeName(inputColumn.DataType),
													i,
													ConvertPipelineBufferValueToScriptType(inputColumn.DataType, i),
													Res.ScriptComponentPlus.Invalid_SetIsNull_False));
					}

					// add this as a part of the "AccessedColumnInfo" list to report out in the virtual GetReadColumn() method
					if(columns.Length != 0)
						columns += ", ";

					// must match the fully-qualified PropertyInfo object name 
					columns += string.Format(CodeControlHelpers.AccessedColumnNameFormatMask, inputColumn.Name);
				}
				// The list is comma-separated with no trailing separator; it is empty when every
				// column is ignored.
				AddSnippet(string.Format(CultureInfo.InvariantCulture, CSharpCode.BufferWrapper_GetSetNames, columns));

				// find all output buffers that are synchronously tied to this input
				columns = string.Empty;
				foreach(IDTSOutput100 output in outputs)
				{
					// Only outputs whose rows flow through this input's buffer belong in its
					// wrapper; asynchronous outputs are handled in the loop below.
					if(output.SynchronousInputID != input.ID)
						continue;

					// add the output's columns
					IDTSOutputColumnCollection100 outputColumns = output.OutputColumnCollection;
					int columnCount = outputColumns.Count;
					for(int i = 0;i < columnCount; i++)
					{
						IDTSOutputColumn100 outputColumn = outputColumns[i];

						// columnSymbol is the symbol (Identifier)
						string columnSymbol = MakeSymbolName(outputColumn.Name);
						if (IsBlobColumnType(outputColumn.DataType))
						{
							// The buffer index is offset by the columns already placed ahead of
							// this one in the shared buffer, not just by i.
							AddSnippet(string.Format(CultureInfo.InvariantCulture, CSharpCode.BufferWrapper_Blob_Set, columnSymbol, GetScriptDataTypeName(outputColumn.DataType), inputColumnCount + i, ConvertPipelineBufferValueToScriptType(outputColumn.DataType, inputColumnCount + i), Res.ScriptComponentPlus.Invalid_SetIsNull_False));
						}
						else
						{
							AddSnippet(string.Format(CultureInfo.InvariantCulture, CSharpCode.BufferWrapper_Nullable_Set, columnSymbol, GetScriptDataTypeName(outputColumn.DataType), inputColumnCount + i, Res.ScriptComponentPlus.Invalid_SetIsNull_False));
						}
						// add this as a part of the "AccessedColumnInfo" list to report out in the virtual GetReadColumn() method
						if(columns.Length != 0)
							columns += ", ";

						// must match the fully-qualified PropertyInfo object name 
						columns += string.Format(CodeControlHelpers.AccessedColumnNameFormatMask, outputColumn.Name);
					}
					// Output columns of a synchronous output follow the input's columns in the
					// same buffer, so the running offset advances past each output. With 3 input
					// columns, the first synchronous output's columns sit at 3, 4, ... and a
					// second output starts after those.
					inputColumnCount += columnCount;

					// if this output is part of an exclusion group, add its support methods
					if(output.ExclusionGroup != 0)
					{
						string outputSymbol = MakeSymbolName(output.Name);
						string escapedOutputName = MakeEscapedName(output.Name);
						AddSnippet(string.Format(CultureInfo.InvariantCulture, CSharpCode.BufferWrapper_OutputExclGroupAccessor, outputSymbol, escapedOutputName));
					}
				}

				// This list holds only the synchronous output columns, because columns was cleared
				// after the input list was written.
				AddSnippet(string.Format(CultureInfo.InvariantCulture, CSharpCode.BufferWrapper_AccessedColumns, columns));

				// generate the bulk of the Add/DeleteRow wrapper code
				AddSnippet(CSharpCode.RowAccessor);

				AddSnippet(CSharpCode.BufferWrapper_InputAccessorEnd);
			}

			// now, we have to take care of synch outputs w/o synch inputs (rowsets!)
			foreach(IDTSOutput100 output in outputs)
			{
				// A nonzero ID means the output was already emitted inside its input's wrapper.
				// Only outputs with no synchronous input get a standalone wrapper here.
				if(output.SynchronousInputID != 0)
					continue;   // we did this above

				string baseClass = String.Empty;
				string modifiers = String.Empty;

				// generate the BufferWrapper for the output that has no synchronous input
				string outputSymbol = MakeSymbolName(output.Name);

				AddSnippet(string.Format(CultureInfo.InvariantCulture, CSharpCode.BufferWrapperInputAccessorStart, outputSymbol, modifiers, baseClass));

				string columns = string.Empty;

				// no input columns to report
				AddSnippet(string.Format(CultureInfo.InvariantCulture, CSharpCode.BufferWrapper_GetSetNames, string.Empty));

				// add the output's columns
				IDTSOutputColumnCollection100 outputColumns = output.OutputColumnCollection;
				int count = outputColumns.Count;
				// An asynchronous output owns its own buffer, so column indexes start at 0 rather
				// than after any input columns.
				for(int i = 0;i < count; i++)
				{
					IDTSOutputColumn100 outputColumn = outputColumns[i];

					// columnSymbol is the symbol (Identifier)
					string columnSymbol = MakeSymbolName(outputColumn.Name);
					if (IsBlobColumnType(outputColumn.DataType))
					{
						// Blob columns here get only a getter, while every other type gets a
						// nullable setter.
						AddSnippet(string.Format(CultureInfo.InvariantCulture,
													CSharpCode.BufferWrapper_Get, 
													columnSymbol, 
													GetScriptDataTypeName(outputColumn.DataType), 
													i,
													ConvertPipelineBufferValueToScriptType(outputColumn.DataType, i)));
					}
					else
					{
						AddSnippet(string.Format(CultureInfo.InvariantCulture,
													CSharpCode.BufferWrapper_Nullable_Set, 
													columnSymbol, 
													GetScriptDataTypeName(outputColumn.DataType), 
													i,
													Res.ScriptComponentPlus.Invalid_SetIsNull_False));
					}

					// add this as a part of the "AccessedColumnInfo" list to report out in the virtual GetReadColumn() method
					if(columns.Length != 0)
						columns += ", ";

					// must match the fully-qualified PropertyInfo object name 
					columns += string.Format(CodeControlHelpers.AccessedColumnNameFormatMask, outputColumn.Name);
				}
				AddSnippet(string.Format(CultureInfo.InvariantCulture, CSharpCode.BufferWrapper_AccessedColumns, columns));

				AddSnippet(CSharpCode.RowsetRowAccessor);

				AddSnippet(CSharpCode.BufferWrapper_InputAccessorEnd);
			}
		}

		/// <summary>
		/// This method is used to produce the buffer wrapper and component wrapper code modules.
		/// </summary>
		/// <param name="moduleNames">Out - Array of generated module (class) names</param>
		/// <param name="moduleContent">Out - Array of generated module code</param>
		public override void GenerateCodeModules(out string[] moduleNames, out string[] moduleContent)
		{
			// The two slots line up by position: index 0 is the buffer wrapper and index 1 is the
			// component wrapper.
			moduleNames = new string[2];
			moduleContent = new string[2];

            // GetCode returns whatever has been added since the last Reset, so the generate, read
            // and reset steps must stay in this order.
            GenerateBufferWrapper();

			moduleNames[0] = CSharpCode.BufferWrapperClassName;
			moduleContent[0] = GetCode();
            // Reset between modules so the second module does not carry the snippets of the first.
            Reset();

			GenerateComponentWrapper();

			moduleNames[1] = CSharpCode.ComponentWrapperClassName;
			moduleContent[1] = GetCode();
            Reset();
		}

		/// <summary>
		/// This method is used to produce the Component metadata wrapper that provides typed properties to the buffer wrappers,
		/// connections and variables.
		/// </summary>
		public void GenerateComponentWrapper()
		{
			// first, we need to see if we have to create an internal buffer wrapper for rowsets (synch outputs w/o synch inputs) (enables ComponentMetadata.OutputName.AddRow())
			AddSnippet(CSharpCode.ComponentWrapperClassStart);

			IDTSInputCollection100 inputCollection = ComponentMetaData.InputCollection;
			bool anyInputs = inputCollection.Count != 0;

			IDTSOutputCollection100 outputCollection = ComponentMetaData.OutputCollection;
			bool anyRowsets = false;
			foreach(IDTSOutput100 output in outputCollection)
			{
				// if the output is a SynchronousOutput and there are no inputs...
				if(output.SynchronousInputID == 0)
				{
					anyRowsets = true;
					string outputSymbol = MakeSymbolName(output.Name);
					AddSnippet(string.Format(CultureInfo.InvariantCulture, CSharpCode.ComponentWrapper_RowsetInnerClassStart, outputSymbol));
				}
			}

			// The rowset inner class is closed here only when inputs exist; otherwise it stays
			// open until the constructor snippets below.
			if(anyRowsets && anyInputs)
			{
				AddSnippet(CSharpCode.ComponentWrapper_RowsetInnerClassEnd);
			}

			if(anyInputs)
			{
				AddSnippet(CSharpCode.ComponentWrapper_InputAccessorStart);
				
				// these are the input buffer properties
				int index = 0;
				foreach(IDTSInput100 input in inputCollection)
				{
					// index counts only attached inputs, but every input still gets a property.
					if(input.IsAttached)
						index++;

					string inputSymbol = MakeSymbolName(input.Name);
					string inputName = MakeEscapedName(input.Name);
					AddSnippet(string.Format(CultureInfo.InvariantCulture, CSharpCode.ComponentWrapper_InputAccessorProperty, inputName, inputSymbol));

				}
				if(anyRowsets)
				{
					// The attached-input count is written into the end snippet only when rowsets
					// exist.
					AddSnippet(string.Format(CultureInfo.InvariantCulture, CSharpCode.ComponentWrapper_InputAccessorEnd, index));
				}
				AddSnippet(CSharpCode.ComponentWrapper_RegionEnd);
			}

			if(anyRowsets)
			{
				AddSnippet(CSharpCode.ComponentWrapper_OutputCollStart);
				// these are the output buffer properties
				foreach(IDTSOutput100 output in outputCollection)
				{
					if(output.SynchronousInputID == 0)
					{
						string outputSymbol = MakeSymbolName(output.Name);
						AddSnippet(string.Format(CultureInfo.InvariantCulture, CSharpCode.ComponentWrapper_OutputColl_RowsetObjectProperty, outputSymbol));
					}
				}

				AddSnippet(CSharpCode.ComponentWrapper_RegionEnd);
				AddSnippet(CSharpCode.ComponentWrapper_OutputAccessorStart);

				// these are the output buffer properties
				foreach(IDTSOutput100 output in outputCollection)
				{
					if(output.SynchronousInputID == 0)
					{
						string outputSymbol = MakeSymbolName(output.Name);
						string outputName = MakeEscapedName(output.Name);
						AddSnippet(string.Format(CultureInfo.InvariantCulture, CSharpCode.ComponentWrapper_OutputAccessorProperty, outputSymbol, outputName));
					}
				}
				
				AddSnippet(CSharpCode.ComponentWrapper_OutputAccessorEnd);

				AddSnippet(CSharpCode.ComponentWrapper_InitOutputCollStart);
				// With no inputs there is no input accessor block, so the constructor opening is
				// emitted here instead.
				if(anyInputs == false)
				{
					AddSnippet(CSharpCode.ComponentWrapper_ConstructorStart);
				}

				AddSnippet(CSharpCode.ComponentWrapper_RegionEnd);
				AddSnippet(CSharpCode.ComponentWrapper_ConstructorEnd);
			}
			if(anyInputs)
			{
				// these are the buffer property delcarations
				foreach(IDTSInput100 input in inputCollection)
				{
					string inputSymbol = MakeSymbolName(input.Name);
					AddSnippet(string.Format(CultureInfo.InvariantCulture, CSharpCode.ComponentWrapper_InputAccessorInit, inputSymbol));
				}
			}

			AddSnippet(CSharpCode.ComponentWrapperClassEnd);

			// The connection and variable wrappers go into the same buffer, so they end up in the
			// component-wrapper module's text.
			GenerateConnectionsWrapper();
			GenerateVariablesWrapper();
		}

		/// <summary>
		/// This method is used to generate the wrapper class above as a string
		/// </summary>
		/// <returns></returns>
		public string GetBufferWrapperCode()
		{
			GenerateBufferWrapper();

			string code = GetCode();
            Reset();

			return code;
		}

		/// <summary>
		/// This method is used to generate the wrapper class above as a string
		/// </summary>
		/// <returns></returns>
		public string GetComponentWrapperCode()
		{
			GenerateComponentWrapper();

			string code = GetCode();
            Reset();

			return code;
		}

        public override string GetInternalLanguageID()
		{
			return CSharpCode.InternalLanguageEnumerationValue;
		}

		/// <summary>
		/// This method is used to retrieve the language extension string. (Where they can be found)
		/// </summary>
		/// <returns></returns>
		public override string GetProjectExtensionString()
		{
			return CSharpCode.ProjectFileExtension;
		}

        /// <summary>
        /// Types missing from the script table give a placeholder name instead of throwing.
        /// </summary>
        public override string GetScriptDataTypeName(DataType dt)
		{
			object o = _scriptTypeCodeMapping[dt];

			if (o != null)
				return (string) o;

			return Res.ScriptComponentPlus.UnsupportedType;
		}

		/// <summary>
		/// This method is used to retrieve the source file extension string. (The type of code produced)
		/// </summary>
		/// <returns></returns>
		public override string GetSourceFileExtensionString()
		{
			return CSharpCode.SourceFileExtension;
		}

		public override string GetUserLanguageID()
		{
			return Microsoft.SqlServer.VSTAHosting.VSTAScriptLanguages.GetDisplayName(GetInternalLanguageID());
		}

		/// <summary>
		/// This method initializes any code modules with required supporting code. 
		/// </summary>
		public override void InitTypeTables()
		{
			base.InitTypeTables();

			// two tables to store language-specific code
			if(_scriptTypeCodeMapping == null)
			{
				// Double-checked initialization: the inner null test stops two threads from both
				// filling a table that is static and shared.
				lock(typeof(CSCodeGenerator))
				{
					if(_scriptTypeCodeMapping == null)
					{
						// _scriptTypeCodeMapping - returns strings, which are then parsed or used as required

						_scriptTypeCodeMapping = new Hashtable();
						// Hashtable.Add throws on a duplicate key, so each DataType may appear
						// only once in each table.
						_scriptTypeCodeMapping.Add(DataType.DT_I2, CSharpCode.TypeNameInt16);
						_scriptTypeCodeMapping.Add(DataType.DT_I4, CSharpCode.TypeNameInt32);
						_scriptTypeCodeMapping.Add(DataType.DT_R4, CSharpCode.TypeNameFloat);
						_scriptTypeCodeMapping.Add(DataType.DT_R8, CSharpCode.TypeNameDouble);
						_scriptTypeCodeMapping.Add(DataType.DT_CY, CSharpCode.TypeNameDecimal);
						_scriptTypeCodeMapping.Add(DataType.DT_FILETIME, CSharpCode.TypeNameDateTime);
						_scriptTypeCodeMapping.Add(DataType.DT_DATE, CSharpCode.TypeNameDateTime);
						_scriptTypeCodeMapping.Add(DataType.DT_BOOL, CSharpCode.TypeNameBool);
						_scriptTypeCodeMapping.Add(DataType.DT_DECIMAL, CSharpCode.TypeNameDecimal);
						_scriptTypeCodeMapping.Add(DataType.DT_I1, CSharpCode.TypeNameSByte);
						_scriptTypeCodeMapping.Add(DataType.DT_UI1, CSharpCode.TypeNameByte);
						_scriptTypeCodeMapping.Add(DataType.DT_UI2, CSharpCode.TypeNameUint16);
						_scriptTypeCodeMapping.Add(DataType.DT_UI4, CSharpCode.TypeNameUint32);
						_scriptTypeCodeMapping.Add(DataType.DT_I8, CSharpCode.TypeNameInt64);
						_scriptTypeCodeMapping.Add(DataType.DT_UI8, CSharpCode.TypeNameUint64);
						_scriptTypeCodeMapping.Add(DataType.DT_GUID, CSharpCode.TypeNameGuid);
						_scriptTypeCodeMapping.Add(DataType.DT_STR, CSharpCode.TypeNameString);
						_scriptTypeCodeMapping.Add(DataType.DT_WSTR, CSharpCode.TypeNameString);
						_scriptTypeCodeMapping.Add(DataType.DT_NUMERIC, CSharpCode.TypeNameDecimal);
						_scriptTypeCodeMapping.Add(DataType.DT_DBDATE, CSharpCode.TypeNameDateTime);
						_scriptTypeCodeMapping.Add(DataType.DT_DBTIME, CSharpCode.TypeNameTimespan);
						_scriptTypeCodeMapping.Add(DataType.DT_DBTIME2, CSharpCode.TypeNameTimespan);
						_scriptTypeCodeMapping.Add(DataType.DT_DBTIMESTAMP, CSharpCode.TypeNameDateTime);
						_scriptTypeCodeMapping.Add(DataType.DT_DBTIMESTAMP2, CSharpCode.TypeNameDateTime);
						_scriptTypeCodeMapping.Add(DataType.DT_DBTIMESTAMPOFFSET, CSharpCode.TypeNameDateTimeOffset);
						// The three blob types map to a reader type here but have no entry in the
						// native table, which sends their reads down the untyped path.
						_scriptTypeCodeMapping.Add(DataType.DT_IMAGE, CSharpCode.TypeNameBlobReader);
						_scriptTypeCodeMapping.Add(DataType.DT_TEXT, CSharpCode.TypeNameBlobReader);
						_scriptTypeCodeMapping.Add(DataType.DT_NTEXT, CSharpCode.TypeNameBlobReader);
						_scriptTypeCodeMapping.Add(DataType.DT_BYTES, CSharpCode.TypeNameByteArray);
					}
				}
			}
			// This table is guarded separately, so one can be filled while the other is still
			// null.
			if(_nativeTypeCodeMapping == null)
			{
				lock(typeof(CSCodeGenerator))
				{
					if(_nativeTypeCodeMapping == null)
					{
						// The native table is assigned before it is filled, so another thread that
						// passes the outer null check can see it partly filled.
						_nativeTypeCodeMapping = new Hashtable();

						// _nativeTypeCodeMapping - returns strings that are parsed to specify the Method to be used when extracting the data
						// used by the wrapper classes ONLY to ensure types are correctly processed
						_nativeTypeCodeMapping.Add(DataType.DT_I2, CSharpCode.TypeAccessor_GetInt16);
						_nativeTypeCodeMapping.Add(DataType.DT_I4, CSharpCode.TypeAccessor_GetInt32);
						_nativeTypeCodeMapping.Add(DataType.DT_R4, CSharpCode.TypeAccessor_GetFloat);
						_nativeTypeCodeMapping.Add(DataType.DT_R8, CSharpCode.TypeAccessor_GetDouble);
						_nativeTypeCodeMapping.Add(DataType.DT_CY, CSharpCode.TypeAccessor_GetDecimal);
						_nativeTypeCodeMapping.Add(DataType.DT_FILETIME, CSharpCode.TypeAccessor_GetDateTime);
						_nativeTypeCodeMapping.Add(DataType.DT_DATE, CSharpCode.TypeAccessor_GetDateTime);
						_nativeTypeCodeMapping.Add(DataType.DT_BOOL, CSharpCode.TypeAccessor_GetBool);
						_nativeTypeCodeMapping.Add(DataType.DT_DECIMAL, CSharpCode.TypeAccessor_GetDecimal);
						_nativeTypeCodeMapping.Add(DataType.DT_I1, CSharpCode.TypeAccessor_GetSByte);
						_nativeTypeCodeMapping.Add(DataType.DT_UI1, CSharpCode.TypeAccessor_GetByte);
						_nativeTypeCodeMapping.Add(DataType.DT_UI2, CSharpCode.TypeAccessor_GetUint16);
						_nativeTypeCodeMapping.Add(DataType.DT_UI4, CSharpCode.TypeAccessor_GetUint32);
						_nativeTypeCodeMapping.Add(DataType.DT_I8, CSharpCode.TypeAccessor_GetInt64);
						_nativeTypeCodeMapping.Add(DataType.DT_UI8, CSharpCode.TypeAccessor_GetUint64);
						_nativeTypeCodeMapping.Add(DataType.DT_GUID, CSharpCode.TypeAccessor_GetGuid);
						_nativeTypeCodeMapping.Add(DataType.DT_STR, CSharpCode.TypeAccessor_GetString);
						_nativeTypeCodeMapping.Add(DataType.DT_WSTR, CSharpCode.TypeAccessor_GetString);
						_nativeTypeCodeMapping.Add(DataType.DT_NUMERIC, CSharpCode.TypeAccessor_GetDecimal);
						_nativeTypeCodeMapping.Add(DataType.DT_DBDATE, CSharpCode.TypeAccessor_GetDate);
						_nativeTypeCodeMapping.Add(DataType.DT_DBTIME, CSharpCode.TypeAccessor_GetTime);
						_nativeTypeCodeMapping.Add(DataType.DT_DBTIME2, CSharpCode.TypeAccessor_GetTime);
						_nativeTypeCodeMapping.Add(DataType.DT_DBTIMESTAMP, CSharpCode.TypeAccessor_GetDateTime);
						_nativeTypeCodeMapping.Add(DataType.DT_DBTIMESTAMP2, CSharpCode.TypeAccessor_GetDateTime);
						_nativeTypeCodeMapping.Add(DataType.DT_DBTIMESTAMPOFFSET, CSharpCode.TypeAccessor_GetDateTimeOffset);
						_nativeTypeCodeMapping.Add(DataType.DT_BYTES, CSharpCode.TypeAccessor_GetByteArray);
					}
				}
			}
		}

		/// <summary>
		/// This method is used to generate the connections accessor code.
		/// </summary>
		private void GenerateConnectionsWrapper()
		{
			AddSnippet(CSharpCode.ConnectionsWrapperStart);

			foreach(IDTSRuntimeConnection100 connection in ComponentMetaData.RuntimeConnectionCollection)
			{
				string connectionSymbol = MakeSymbolName(connection.Name);
				string connectionName = MakeEscapedName(connection.Name);
				AddSnippet(string.Format(CultureInfo.InvariantCulture, CSharpCode.ConnectionsWrapper_ConnectionProperty, connectionSymbol, connectionName));
			}

			AddSnippet(CSharpCode.RegionEnd);
		}

		/// <summary>
		/// This method is used to generate the "main" module.
		/// </summary>
		private void GenerateMainModuleCode()
		{
			// The format argument is the display language name, which comes through
			// GetInternalLanguageID.
			AddSnippet(string.Format(CultureInfo.InvariantCulture, CSharpCode.CirbMainModuleStart, GetUserLanguageID()));
			AddMainModulePrologue();
			AddMainModuleDeclarations();

			// add references to our wrapped PipelineBuffer classes
			foreach(IDTSInput100 input in ComponentMetaData.InputCollection)
			{
				string inputSymbol = MakeSymbolName(input.Name);
				
				AddSnippet(string.Format(CultureInfo.InvariantCulture, CSharpCode.CirbMainModuleStart_InputRefs, inputSymbol));
			}
			bool anyRowsets = false;
			foreach(IDTSOutput100 output in ComponentMetaData.OutputCollection)
			{
				// One output without a synchronous input is enough to add the rowset references,
				// so the scan stops at the first one.
				if(output.SynchronousInputID == 0)
				{
					anyRowsets = true;
					break;
				}
			}

			if(anyRowsets)
			{
				AddSnippet(CSharpCode.CirbMainModuleStart_NoInputsRefs);
			}

			AddSnippet(CSharpCode.RegionEnd);
		}

		/// <summary>
		/// This method is used to produce the code of the "main" module.
		/// </summary>
		/// <param name="mainModuleCode">Out - generated module code</param>
		public override void GenerateMainModule(out string mainModuleCode)
		{
			GenerateMainModuleCode();
			mainModuleCode = GetCode();
			Reset();
		}

		private void AddMainModuleDeclarations()
		{
			AddSnippet(CSharpCode.MainModuleDeclarations);
		}

		private void AddMainModulePrologue()
		{
			AddSnippet(CSharpCode.MainModulePrologue);
		}

		/// <summary>
		/// This method is used to generate the variables accessor code.
		/// </summary>
		private void GenerateVariablesWrapper()
		{
			AddSnippet(CSharpCode.CirbtCompMainStart);

			// get holders
			string readWriteVariableNames = (string) ComponentMetaData.CustomPropertyCollection[CodeControlHelpers.ReadWriteVariablesCustomPropName].Value;
			string readOnlyVariableNames = (string) ComponentMetaData.CustomPropertyCollection[CodeControlHelpers.ReadOnlyVariablesCustomPropName].Value;

			// generate variables object declarations
			IDTSVariables100 variables = null;
			// Null or empty lists emit no variables at all.
			if(!string.IsNullOrEmpty(readWriteVariableNames))
			{
				// Names are comma-separated and trimmed. An empty entry, as from "a,,b" or a
				// trailing comma, is still passed to LockForRead.
				string[] splitNames = readWriteVariableNames.Split(new char[] {','});
				// Reset clears earlier lock requests so that only this list's names are fetched.
				VariableDispenser.Reset();
				foreach(string name in splitNames)
				{
					// Read-write variables are locked only for reading too, because generating
					// code needs only each name and type.
					VariableDispenser.LockForRead(name.Trim());
				}
				VariableDispenser.GetVariables(out variables);

				foreach(IDTSVariable100 variable in variables)
				{
					string variableName = variable.Name;
					string variableSymbol = MakeSymbolName(variableName);

					AddSnippet(string.Format(CultureInfo.InvariantCulture, CSharpCode.CirbtCompMain_Variables, variableSymbol, variableName, GetVariableType(variable)));
				}
				// Unlock must follow the loop so the locks taken by GetVariables are released
				// before the read-only pass starts its own.
				variables.Unlock();
				variables = null;
			}
			if(!string.IsNullOrEmpty(readOnlyVariableNames))
			{
				// fill RO slot
				string[] splitNames = readOnlyVariableNames.Split(new char[] {','});
				VariableDispenser.Reset();
				foreach(string name in splitNames)
				{
					VariableDispenser.LockForRead(name.Trim());
				}
				VariableDispenser.GetVariables(out variables);

				foreach(IDTSVariable100 variable in variables)
				{
					string variableName = variable.Name;
					string variableSymbol = MakeSymbolName(variableName);

					AddSnippet(string.Format(CultureInfo.InvariantCulture, CSharpCode.CirbtCompMain_VariablesRO, variableSymbol, variableName, GetVariableType(variable)));
				}
				variables.Unlock();
				variables = null;
			}

			AddSnippet(CSharpCode.RegionEnd);
		}

		/// <summary>
		/// This method is used to produce code that links a symbol to its output's excl group mask and mask support fields
		/// </summary>
		/// <param name="synchInputID"></param>
		/// <param name="outputs"></param>
		/// <param name="snippet"></param>
		/// <param name="varsnippet"></param>
		private void GetExclGroupInfo(int synchInputID, IDTSOutputCollection100 outputs, out string snippet, out string varsnippet)
		{
			snippet = string.Empty;
			varsnippet = string.Empty;
			foreach(IDTSOutput100 output in outputs)
			{
				// Only outputs tied to this input that belong to an exclusion group add mask code.
				if(output.SynchronousInputID != synchInputID || output.ExclusionGroup == 0)
					continue;

				string outputName = MakeSymbolName(output.Name);
				snippet += string.Format(CodeControlHelpers.CSharpExclusionGroup_DeclareMask, outputName);
				varsnippet += string.Format(CodeControlHelpers.CSharpExclusionGroup_OutputSupport, outputName, output.Name);
			}
			// sneak in before the row is made
			if(!string.IsNullOrEmpty(snippet))
			{
				// The closing snippet is appended only when at least one mask was declared, so an
				// empty result stays empty.
				snippet += CSharpCode.LocalBufferExclusionGroupFieldsBeforeAddNew;

				varsnippet += CSharpCode.LocalBufferExclusionGroupFieldsBeforeAddNew;
			}
		}
	}
	//--------------------------------
	// Calendar control
	//--------------------------------

	/// <summary>
	/// This class provides editing controls for calendars
	/// </summary>
	internal sealed class CalendarEditingControl : DateTimePicker, IDataGridViewEditingControl
	{
		private DataGridView dataGridView;
		private bool valueChanged;
		private int rowIndex;
		private string _format;
		private CultureInfo _cultureInfo;

		public CalendarEditingControl()
		{
			this.Format = DateTimePickerFormat.Short;
		}

		/// <summary>
		/// This property gets and sets a string format for the control
		/// </summary>
		public string StringFormat
		{
			get {return _format;}
			set {_format = value;}
		}

		/// <summary>
		/// This property gets and sets the user's current culture info
		/// </summary>
		public CultureInfo CultureInfo
		{
			get {return _cultureInfo;}
			set {_cultureInfo = value;}
		}

		#region IDataGridViewEditingControl Members

		/// <summary>
		/// This property gets the edited control's formatted value
		/// </summary>
		public object EditingControlFormattedValue
		{
			get
			{
				// With no custom format, the short date pattern of the current thread culture is
				// used and _cultureInfo is ignored.
				if(_format == null)
					return this.Value.ToShortDateString();
				else
					return this.Value.ToString(_format, _cultureInfo);
			}

			set
			{
				// Values that are not strings are ignored and leave the current date unchanged.
				if(value is string)
				{
					try
					{
						if(_format == null)
							this.Value = System.DateTime.Parse((String) value, _cultureInfo);
						else
							this.Value = System.DateTime.ParseExact((String) value, _format, _cultureInfo);
					}
					catch
					{
						// Any parse failure quietly becomes the current time instead of an error,
						// and assigning it raises OnValueChanged.
						this.Value = System.DateTime.Now;
					}
				}
			}
		}

		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
		{
			return EditingControlFormattedValue;
		}

		/// <summary>
		/// This method is used to apply a cell style to the edited control
		/// </summary>
		/// <param name="dataGridViewCellStyle"></param>
		public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
		{
			this.Font = dataGridViewCellStyle.Font;
			// Only the drop-down calendar colours follow the cell style; the picker's own text box
			// keeps its default colours.
			CalendarForeColor = dataGridViewCellStyle.ForeColor;
			CalendarMonthBackground = dataGridViewCellStyle.BackColor;
		}

		/// <summary>
		/// This property gets the control's current row index
		/// </summary>
		public int EditingControlRowIndex
		{
			get
			{
				return rowIndex;
			}

			set
			{
				rowIndex = value;
			}
		}

		/// <summary>
		/// This method is used to determine whether the user wishes to accept the input key
		/// </summary>
		/// <param name="key"></param>
		/// <param name="dataGridViewWantsInputKey"></param>
		/// <returns></returns>
		public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
		{
			// Modifier bits are masked off, so Shift+Left is treated like Left.
			Keys keyEntered = (key & Keys.KeyCode);
			  
			// Arrow, Home/End and paging keys stay with the picker so that date parts can be
			// navigated. All other keys go to the picker only when the grid does not want them.
			if(keyEntered == Keys.Right || keyEntered == Keys.Left ||
				keyEntered == Keys.Down || keyEntered == Keys.Up ||
				keyEntered == Keys.Home || keyEntered == Keys.End ||
				keyEntered == Keys.PageDown || keyEntered == Keys.PageUp)
			{
				return true;
			}
			else
			{
				return !dataGridViewWantsInputKey;
			}  
		}

		/// <summary>
		/// No preparation needed before editing starts
		/// </summary>
		/// <param name="selectAll"></param>
		public void PrepareEditingControlForEdit(bool selectAll)
		{
			// No preparation needed
		}

		/// <summary>
		/// The grid does not need to reposition the control
		/// </summary>
		public bool RepositionEditingControlOnValueChange
		{
			get
			{
				return false;
			}
		}

		public DataGridView EditingControlDataGridView
		{
			get
			{
				return dataGridView;
			}
			set
			{
				dataGridView = value;
			}
		}

		public bool EditingControlValueChanged
		{
			get
			{
				return valueChanged;
			}
			set
			{
				valueChanged = value;
			}
		}

		public Cursor EditingPanelCursor
		{
			get
			{
				return base.Cursor;
			}
		}                

		#endregion

		/// <summary>
		/// This method is called to handle the valuechanged event for the calendar control
		/// </summary>
		/// <param name="eventargs"></param>
		protected override void OnValueChanged(EventArgs eventargs)
		{
			// Notify the DataGridView that the contents of the cell
			// have changed.
			valueChanged = true;
			// This throws if the control raises a value change before the grid has attached
			// itself, because the grid is null until then.
			this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
			base.OnValueChanged(eventargs);
		}
	} 
}
