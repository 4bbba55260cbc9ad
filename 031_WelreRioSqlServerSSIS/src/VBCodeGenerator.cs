/*
 * Generates Visual Basic source text for a script component from its SSIS pipeline metadata:
 * buffer classes for each input and each asynchronous output, a component wrapper with connection
 * and variable properties, and a main script skeleton. The generator methods append text through
 * AddSnippet, and callers read that text back with GetCode and clear it with Reset. Each module
 * must therefore be generated, collected and reset in turn before the next one starts. Two static
 * Hashtables, built once by InitTypeTables and shared by all instances, map pipeline DataType
 * values to VB type names and to buffer getter names. ConvertPipelineBufferValueToScriptType and
 * GetScriptDataTypeName read these tables, so InitTypeTables has to run before them.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

using Microsoft.SqlServer.VSTAHosting;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Implementation of code generation for Visual Basic .Net scripting language.
	/// </summary>
	internal sealed class VBCodeGenerator : BaseCodeGenerator
	{
		#region Static Elements

		/// <summary>
		/// Data type to GetPipelineValue static method genration map
		/// </summary>
		private static Hashtable _typeConvertMap;

		/// <summary>
		/// Data type to VB .NET data type map
		/// </summary>
		private static Hashtable _vbTypeMap;

		#endregion Static Elements

		/// <summary>
		/// Code generator constructor
		/// </summary>
		public VBCodeGenerator()
		{}

		/// <summary>
		/// Converts a pipeline DataType to its equivalent conversion method in PipelineBufferWrapper.
		/// </summary>
		/// <param name="bufferType">PipelineBufferWrapper data type.</param>
		/// <param name="id">The buffer column ordinal.</param>
		/// <returns>Conversion method as a string.</returns>
		public override string ConvertPipelineBufferValueToScriptType(DataType bufferType, int id)
		{
            // The Hashtable indexer yields null for a DataType with no entry, so absent types fall
            // to the else branch; the static map must already be built by InitTypeTables, since
            // indexing a null field throws.
            object conv = VBCodeGenerator._typeConvertMap[bufferType];

			if (conv != null)
			{
				// Types with a getter become a typed call on the row, e.g. DT_I4 at ordinal 3
				// gives "Row.GetInt32(3)".
				return string.Format(CultureInfo.InvariantCulture, "Row.{0}({1})", conv as string, id);
			}
			else
			{
				// Types without a getter, such as DT_TEXT, DT_NTEXT and DT_IMAGE, read the item
				// and append the VB type name: DT_NTEXT at ordinal 5 gives "Row.Item(5).String". A
				// type missing from both maps gets the UnsupportedType resource text in place of
				// the type name.
				return string.Format(CultureInfo.InvariantCulture, "Row.Item({0}).{1}", id, GetScriptDataTypeName(bufferType));
			}
		}

		/// <summary>
		/// Generates the managed pipeline buffer wrapper. This includes strongly typed
		/// access properties for all output columns. It provides a strongly typed conversion
		/// from the basic binary storage of the buffer to the equivalent scripting language
		/// data types.
		/// </summary>
		public void GenerateBufferWrapper()
		{
			// Opens the outer class; one nested class per input and one per asynchronous output
			// follow.
			AddSnippet("Public Class BufferWrapper");
			IDTSInputCollection100 inputs = this.ComponentMetaData.InputCollection;
			IDTSOutputCollection100 outputs = this.ComponentMetaData.OutputCollection;

			// Generate all input buffer wrappers
			foreach (IDTSInput100 input in inputs)
			{
				string inputName		= MakeSymbolName(input.Name);
				string inputNameDot		= "";
				string inputNameUnderScore = "";

				// Both suffix arguments are empty here, so the header is the symbol form of the
				// input name followed by "_Buffer".
				AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public Class {0}{1}_Buffer{2}", inputName,inputNameDot,inputNameUnderScore));
				// Collects the quoted raw column names, comma separated, for the HasNulls property
				// emitted after the loop; e.g. columns A and B give "A","B".
				string setNull = string.Empty;

				IDTSInputColumnCollection100 inputColumns = input.InputColumnCollection;
				// The count includes ignored columns and j runs over all of them, so the number
				// written for each column is its position in the input column collection, counting
				// ignored ones.
				int inputColumnCount = inputColumns.Count;

				for (int j = 0; j < inputColumnCount; j++)
				{
					IDTSInputColumn100 inputColumn = inputColumns[j];
					DTSUsageType usageType = inputColumn.UsageType;
					// Ignored columns get no property and are left out of the HasNulls name list.
					if (usageType != DTSUsageType.UT_IGNORED)
					{
						string columnName = MakeSymbolName(inputColumn.Name);
						switch (usageType)
						{
							// Read-only columns get a getter only.
							case DTSUsageType.UT_READONLY:
								AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public {0} as {1}{2}:Get:Return {2}", columnName,GetScriptDataTypeName(inputColumn.DataType),j.ToString(CultureInfo.InvariantCulture),ConvertPipelineBufferValueToScriptType(inputColumn.DataType, j)));
								break;

							// Read-write columns get both a getter and a setter.
							case DTSUsageType.UT_READWRITE:
								AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public {0} as {1}{2}:Get:Return {2};:Set:{2} = Value{2}", columnName,GetScriptDataTypeName(inputColumn.DataType),j.ToString(CultureInfo.InvariantCulture),ConvertPipelineBufferValueToScriptType(inputColumn.DataType, j), Res.ScriptComponentPlus.Invalid_SetIsNull_False));
								break;
						}
						
						if (!string.IsNullOrEmpty(setNull))
						{
							setNull += ",";
						}
						// The raw column name is used here rather than the symbol form, so the
						// list keeps the pipeline's own spelling.
						setNull += string.Format("\"{0}\"", inputColumn.Name);
					}
				}

				// The doubled braces in the format emit literal braces around the name list, e.g.
				// {"A","B"}.
				AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public ReadOnly Property {1} As Boolean:Get:For EachM in (new List<string>{{{0}}}):if IsNull(m)return True;if m.IndexOf(FieldName) &gt;= 0 Then return True:next m:Return False:End get:END Property",setNull, "HasNulls"));

				// Generate other column wrapper properties
				setNull = string.Empty;

				// Output columns of synchronous outputs attached to this input are added to the
				// same class, because such outputs share the input's rows.
				foreach (IDTSOutput100 output in outputs)
				{
					// Only outputs whose SynchronousInputID names this input belong here;
					// asynchronous outputs, with ID 0, are handled in the second loop.
					if (output.SynchronousInputID == input.ID)
					{
						IDTSOutputColumnCollection100 outputColumns = output.OutputColumnCollection;
						int cnt3 = outputColumns.Count;
						for (int k = 0; k < cnt3; k++)
						{
							IDTSOutputColumn100 outputColumn = outputColumns[k];
							string columnName  = MakeSymbolName(outputColumn.Name);

							// IsBlobColumnType chooses between the two declaration forms. Both
							// forms number the column with the offset ordinal inputColumnCount +
							// k, which continues after the input columns: with 3 input columns, k
							// = 1 is numbered 4.
							if (IsBlobColumnType(outputColumn.DataType))
							{
								AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public {0} as {1}{2}:Get:Return {2};:Set:{2} = Value{2}",columnName,GetScriptDataTypeName(outputColumn.DataType),(inputColumnCount + k).ToString(CultureInfo.InvariantCulture),ConvertPipelineBufferValueToScriptType(outputColumn.DataType, inputColumnCount + k), Res.ScriptComponentPlus.Invalid_SetIsNull_False));
							}
							else
							{
								AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public {0} {1}{2}:Get:Return {2};:Set:{2} = Value{2}",columnName,GetScriptDataTypeName(outputColumn.DataType),(inputColumnCount + k).ToString(CultureInfo.InvariantCulture), Res.ScriptComponentPlus.Invalid_SetIsNull_False));
							}

							if (!string.IsNullOrEmpty(setNull))
							{
								setNull += ",";
							}
							setNull += string.Format("\"{0}\"", outputColumn.Name);
						}

						// Advancing the offset makes a second synchronous output continue the
						// numbering: 3 input columns followed by outputs of 2 and 1 columns give
						// ordinals 3–4 and then 5.
						inputColumnCount += cnt3;

						// Outputs in a non-zero exclusion group get a DirectRowTo method that
						// passes the escaped output name to DirectRow as a string literal, so a
						// row can be sent to that output.
						if (output.ExclusionGroup != 0)
						{
							string outputName = MakeSymbolName(output.Name);
							string outputNameDot = MakeEscapedName(output.Name);
							AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public Sub DirectRowTo{0}():wrappedObject.DirectRow(\"{1}\"):End Sub", outputName, outputNameDot));
						}
					}
				}

				// This second HasNulls lists only the synchronous output column names, because
				// setNull was cleared after the first one was emitted.
				AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public ReadOnly Property {1} As Boolean:Get:For EachM in (new List<string>{{{0}}}):If IsNull(m) Return True;if m.IndexOf(FieldName) >= 0 Then return True:next m:Return False:END get:End Property", setNull, "HasNulls"));

				// Generate SetEndOfRowset
				AddSnippet("Public Sub SetEndOfRowset():wrappedObject.SetEndOfRowset():End Sub");
				AddSnippet("End Class");
			}

			// Generate wrappers for outputs of sources
			foreach (IDTSOutput100 output in outputs)
			{
				// A SynchronousInputID of 0 marks an asynchronous output. Each one gets its own
				// class, which ends with AddRow rather than SetEndOfRowset.
				if (output.SynchronousInputID == 0)
				{
					string outputName = MakeSymbolName(output.Name);
					AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public Class {0}{1}_Buffer{2}", outputName, string.Empty, string.Empty));
					string setNull = string.Empty;
					// This HasNulls is formatted with an empty name list; the one after the loop
					// carries the collected names.
					AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public ReadOnly Property {1} As Boolean:Get:For EachM in (new List<string>{{{0}}}):if IsNull(m)return True;if m.IndexOf(FieldName) &gt;= 0 Then return True:next m:Return False:End get:END Property", string.Empty, "HasNulls"));

                    IDTSOutputColumnCollection100 outputColumns = output.OutputColumnCollection;
                    // Ordinals start at 0 here, with no input-column offset, unlike the
                    // synchronous case above.
                    int numInputColumns = outputColumns.Count;

                    for (int j = 0; j < numInputColumns; j++)
					{
						IDTSOutputColumn100 outputColumn = outputColumns[j];
						string columnName = MakeSymbolName(outputColumn.Name);

						// Blob columns get a getter only; other columns get a getter and a setter.
						if (IsBlobColumnType(outputColumn.DataType))
						{
							AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public {0} as {1}{2}:Get:Return {2}",
								columnName,GetScriptDataTypeName(outputColumn.DataType),j.ToString(CultureInfo.InvariantCulture),ConvertPipelineBufferValueToScriptType(outputColumn.DataType, j)));
						}
						else
						{
							AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public {0} {1}{2}:Get:Return {2};:Set:{2} = Value{2}",
								columnName,GetScriptDataTypeName(outputColumn.DataType),j.ToString(CultureInfo.InvariantCulture), Res.ScriptComponentPlus.Invalid_SetIsNull_False));
						}

						if (!string.IsNullOrEmpty(setNull))
						{
							setNull += ",";
						}
						setNull += string.Format("\"{0}\"", outputColumn.Name);
					}

					AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public ReadOnly Property {1} As Boolean:Get:For EachM in (new List<string>{{{0}}}):If IsNull(m) Return True;if m.IndexOf(FieldName) >= 0 Then return True:next m:Return False:END get:End Property", setNull, "HasNulls"));
					// The generated AddRow forwards to the wrapped object's AddRow.
					AddSnippet("Public Sub AddRow():wrappedObject.AddRow():End Sub");
					AddSnippet("End Class");
				}
			}
		}

		/// <summary>
		/// This will generate the code necessary to construct the script classes.
		/// There are two classes - ScriptMain and BufferWrapper. ScriptMain is the
		/// core base class for the component. It contains the outermost entry points
		/// the engine calls to run the script. The BufferWrapper is a customized
		/// wrapper around a PipelineBufferWrapper that provides strongly typed accessors
		/// to the buffer data.
		/// </summary>
		/// <param name="moduleName">Names of the generated modules.</param>
		/// <param name="moduleCode">Code of the generated modules.</param>
		public override void GenerateCodeModules(out string[] moduleName, out string[] moduleCode)
		{
			// Two modules are produced: index 0 holds the buffer wrapper and index 1 the component
			// wrapper.
			moduleName = new string[2];
			moduleCode = new string[2];

			// Generate and execute the code.
			this.GenerateBufferWrapper();
			moduleName[0] = "ScriptBufferWrapper";
			moduleCode[0] = this.GetCode();

			// Reset clears the accumulated text, so the component wrapper module does not also
			// contain the buffer wrapper code.
			this.Reset();
			this.GenerateComponentWrapper();
			moduleName[1] = "ScriptComponentWrapper";
			moduleCode[1] = this.GetCode();

			// The final Reset leaves the generator empty for whatever is generated next.
			this.Reset();
		}

		/// <summary>
		/// GenerateComponentWrapper()
		/// Generate a class to wrap the 
		/// variables and buffers.
		/// </summary>
		public void GenerateComponentWrapper()
		{
			AddSnippet("Friend Class ComponentWrapper");
			IDTSInputCollection100 inputs = this.ComponentMetaData.InputCollection;
			// hasInput and hasSourceOutput decide which regions are emitted below.
			bool hasInput = (inputs.Count > 0) ? true : false;
			IDTSOutputCollection100 outputs = this.ComponentMetaData.OutputCollection;
			bool hasSourceOutput = false;

			foreach (IDTSOutput100 output in outputs)
			{
				if (output.SynchronousInputID == 0)
				{
					hasSourceOutput = true;
					string outputName = MakeSymbolName(output.Name);
					AddSnippet(string.Format(CultureInfo.InvariantCulture,"Public _{0}Buffer as {0}Buffer",outputName));
				}
			}

			// _lookupInput is declared only when the component has both inputs and asynchronous
			// outputs.
			if (hasSourceOutput && hasInput)
			{
				AddSnippet("Private _lookupInput as boolean=False" );
			}

			// Input buffers wrapper
			if (hasInput)
			{
				AddSnippet("#Region 'Constructor'");
				// i counts only attached inputs, while a buffer field is declared for every input.
				int i = 0;
				foreach (IDTSInput100 input in inputs)
				{
					if(input.IsAttached)
                    {
						i++;
					}
					string inputName = MakeSymbolName(input.Name);
					string inputNameDot = MakeEscapedName(input.Name);
					AddSnippet(string.Format(CultureInfo.InvariantCulture,"Public _{1}_Buffer As {1}_Buffer",inputNameDot,inputName));
				}
				if (hasSourceOutput)
                {
					// The count of attached inputs is written as the initial value, e.g. two
					// attached inputs give "= 2".
					AddSnippet(string.Format(CultureInfo.InvariantCulture,"Public ReadOnly _LookupForInput as boolean ={0};",i));
				}
				AddSnippet("End Region");
			}

			// Output buffer wrappers
			if (hasSourceOutput)
			{
				AddSnippet("#Region 'Buffer'");
				foreach (IDTSOutput100 output in outputs)
				{
					if (output.SynchronousInputID == 0)
					{
						string outputName = MakeSymbolName(output.Name);
						AddSnippet(string.Format(CultureInfo.InvariantCulture,"Public _{0}Buffer as {0}Buffer", outputName));
					}
				}
				AddSnippet("End Region");

				AddSnippet("#Region 'Set Buffers'");
				foreach (IDTSOutput100 output in outputs)
                {
				    if (output.SynchronousInputID == 0)
					{
						string outputName		= MakeSymbolName(output.Name);
						string outputNameDot	= MakeEscapedName(output.Name);
						// Get_<name>_Buffer wraps a PipelineBuffer in the output's class, stores
						// it in the matching field and returns it. The symbol name forms the
						// function and field names, and the escaped name forms the class name.
						AddSnippet(string.Format(CultureInfo.InvariantCulture,"Public Function Get_{0}_Buffer(buffer As PipelineBuffer) As {1}Buffer:Dim instanceBuffer As {1}Buffer = New {1}Buffer(buffer):_{0}Buffer = instanceBuffer:Return instanceBuffer:End Function",outputName,outputNameDot));}
				    }
				AddSnippet("#End Region");
				AddSnippet("Public Overrides Sub PrimeOutput(Outputs As Integer, OutputIDs As Integer(), Buffers As PipelineBuffer()):End Sub");
				// CreateNewOutputRows is emitted only when the component has no inputs.
				if (!hasInput)
				{
					AddSnippet("Public Overridable Sub CreateNewOutputRows():End Sub");
				}
				AddSnippet("End Region");
				AddSnippet("Protected Overrides Sub SetBuffers(inputIDs As System.Collections.Generic.by Integer,buffers As System.Collections.Generic.Dictionary(of Integer,PipelineBuffer)):MyBase.SetBuffers(inputIDs,buffers):End Sub");
			}

			// Input set-up
			if (hasInput)
			{
				foreach (IDTSInput100 input in inputs)
				{
					string inputName		= MakeSymbolName(input.Name);
					// Each input gets a matching factory that wraps the buffer in its _Buffer
					// class and stores it in the field declared in the Constructor region.
					AddSnippet(string.Format(CultureInfo.InvariantCulture,"Public Function Get_{0}_Buffer(buffer As PipelineBuffer) As {0}_Buffer:Dim instanceBuffer As {0}_Buffer = New {0}_Buffer(buffer):_{0}_Buffer = instanceBuffer: Return instanceBuffer:End Function",inputName));
				}
			}
			AddSnippet("End Class");
			// The connection and variable properties are appended after the class closes, in this
			// order.
			GenerateRuntimeConnectionsGetter();
			GenerateVariableGetter();
		}

		/// <summary>
		/// Generate the code necessary to execute the user code.
		/// </summary>
		/// <param name="userCode">User of IDE created code</param>
		public override void GenerateMainModule(out string userCode)
		{
			// The skeleton is built, collected, then Reset, so its text does not carry into a
			// later module.
			this.GenerateScriptMain();
			userCode = this.GetCode();
			this.Reset();
		}

		/// <summary>
		/// Generate the code for the BufferWrapper class.
		/// </summary>
		/// <returns>BufferWrapper class code</returns>
		public string GetBufferWrapperCode()
		{
			// Follows the same generate, collect and reset sequence as GenerateCodeModules, for
			// the buffer wrapper alone.
			this.GenerateBufferWrapper();
			string scriptCode = this.GetCode();
			this.Reset();
			return scriptCode;
		}

		/// <summary>
		/// Generate the code for the ComponentWrapper class.
		/// </summary>
		/// <returns>ComponentWrapper class code</returns>
		public string GetComponentWrapperCode()
		{
			// Follows the same generate, collect and reset sequence for the component wrapper
			// alone.
			this.GenerateComponentWrapper();
			string scriptCode = GetCode();
			this.Reset();
			return scriptCode;
		}

		/// <summary>
		/// Get scripting language internal constant.
		/// </summary>
		/// <returns>Returns scripting language internal constant as a string.</returns>
		public override string GetInternalLanguageID()
		{
			// GetUserLanguageID passes this constant to VSTAScriptLanguages to get the display
			// name.
			return "VisualBasic";
		}

		/// <summary>
		/// Get projec files extension
		/// </summary>
		/// <returns>Returns project files extension as string.</returns>
		public override string GetProjectExtensionString()
		{
			return ".csx";
		}

		/// <summary>
		/// Get data type name in scripting language.
		/// </summary>
		/// <param name="type">Pipeline buffer data type.</param>
		/// <returns>Data type name in scripting language as string.</returns>
		public override string GetScriptDataTypeName(DataType type)
		{
			// Missing keys come back from the Hashtable as null, so an unmapped DataType returns
			// the UnsupportedType resource text rather than throwing; e.g. DT_I8 gives "Long".
			object vbType = VBCodeGenerator._vbTypeMap[type];
			if (vbType != null)
				return (string)vbType;
			return Res.ScriptComponentPlus.UnsupportedType;
		}

		/// <summary>
		/// Get source files extension
		/// </summary>
		/// <returns>Returns files extensions as string.</returns>
		public override string GetSourceFileExtensionString()
		{
			return ".cx";
		}

		/// <summary>
		/// Get scripting language user constant.
		/// </summary>
		/// <returns>Returns scripting language user constant.</returns>
		public override string GetUserLanguageID()
		{
			// GenerateScriptMain uses this display name as the namespace name.
			return VSTAScriptLanguages.GetDisplayName(this.GetInternalLanguageID());
		}

		/// <summary>
		/// Create the type lookup tables for conversions.
		/// </summary>
		public override void InitTypeTables()
		{
			// The base tables are set up first, then the two VB maps.
			base.InitTypeTables();

			// The outer null test skips the lock once the table exists. The inner test stops a
			// thread that waited on the lock from building a second table.
			if (VBCodeGenerator._vbTypeMap == null)
			{
				// Locking on the type object serializes creation of both tables across all
				// instances.
				lock(typeof(VBCodeGenerator))
				{
					if(VBCodeGenerator._vbTypeMap == null)
					{
						VBCodeGenerator._vbTypeMap = new Hashtable();
						VBCodeGenerator._vbTypeMap.Add(DataType.DT_BOOL,"Boolean");
						VBCodeGenerator._vbTypeMap.Add(DataType.DT_BYTES,"Byte(){}");
						VBCodeGenerator._vbTypeMap.Add(DataType.DT_CY,"Decimal");
						VBCodeGenerator._vbTypeMap.Add(DataType.DT_DATE,"Date");
						VBCodeGenerator._vbTypeMap.Add(DataType.DT_DBDATE,"Date");
						VBCodeGenerator._vbTypeMap.Add(DataType.DT_DBTIME,"Date");
						VBCodeGenerator._vbTypeMap.Add(DataType.DT_DBTIME2,"Date");
						VBCodeGenerator._vbTypeMap.Add(DataType.DT_DBTIMESTAMP,"Date");
						VBCodeGenerator._vbTypeMap.Add(DataType.DT_DBTIMESTAMP2,"Date");
						VBCodeGenerator._vbTypeMap.Add(DataType.DT_DBTIMESTAMPOFFSET,"Date");
						VBCodeGenerator._vbTypeMap.Add(DataType.DT_DECIMAL,"Decimal");
						VBCodeGenerator._vbTypeMap.Add(DataType.DT_FILETIME,"Date");
						VBCodeGenerator._vbTypeMap.Add(DataType.DT_GUID,"Guid");
						VBCodeGenerator._vbTypeMap.Add(DataType.DT_I1,"Sbyte");
						VBCodeGenerator._vbTypeMap.Add(DataType.DT_I2,"Short");
						VBCodeGenerator._vbTypeMap.Add(DataType.DT_I4,"Integer");
						VBCodeGenerator._vbTypeMap.Add(DataType.DT_I8,"Long");
						// DT_IMAGE, DT_NTEXT and DT_TEXT map to String here but have no entry in
						// the conversion map, so they use the Row.Item fallback in
						// ConvertPipelineBufferValueToScriptType.
						VBCodeGenerator._vbTypeMap.Add(DataType.DT_IMAGE,"String");
						VBCodeGenerator._vbTypeMap.Add(DataType.DT_NTEXT,"String");
						VBCodeGenerator._vbTypeMap.Add(DataType.DT_NUMERIC,"Decimal");
						VBCodeGenerator._vbTypeMap.Add(DataType.DT_R4,"Single");
						VBCodeGenerator._vbTypeMap.Add(DataType.DT_R8,"Double");
						VBCodeGenerator._vbTypeMap.Add(DataType.DT_STR,"String");
						VBCodeGenerator._vbTypeMap.Add(DataType.DT_TEXT,"String");
						VBCodeGenerator._vbTypeMap.Add(DataType.DT_UI1,"Byte");
						VBCodeGenerator._vbTypeMap.Add(DataType.DT_UI2,"UShort");
						VBCodeGenerator._vbTypeMap.Add(DataType.DT_UI4,"UInteger");
						VBCodeGenerator._vbTypeMap.Add(DataType.DT_UI8,"ULong");
						VBCodeGenerator._vbTypeMap.Add(DataType.DT_WSTR,"String");
					}
				}
			}

			// The conversion map is built in the same way, independently of the type map.
			if (VBCodeGenerator._typeConvertMap == null)
			{
				lock(typeof(VBCodeGenerator))
				{
					if (VBCodeGenerator._typeConvertMap == null)
					{
						VBCodeGenerator._typeConvertMap = new Hashtable();
                        // All date and time types share GetDateTime, and DT_CY, DT_DECIMAL and
                        // DT_NUMERIC share GetDecimal.
                        VBCodeGenerator._typeConvertMap.Add(DataType.DT_BOOL, "GetBoolean");
                        VBCodeGenerator._typeConvertMap.Add(DataType.DT_BYTES, "GetBytes");
                        VBCodeGenerator._typeConvertMap.Add(DataType.DT_CY, "GetDecimal");
                        VBCodeGenerator._typeConvertMap.Add(DataType.DT_DATE, "GetDateTime");
                        VBCodeGenerator._typeConvertMap.Add(DataType.DT_DBDATE, "GetDateTime");
                        VBCodeGenerator._typeConvertMap.Add(DataType.DT_DBTIME, "GetDateTime");
                        VBCodeGenerator._typeConvertMap.Add(DataType.DT_DBTIME2, "GetDateTime");
                        VBCodeGenerator._typeConvertMap.Add(DataType.DT_DBTIMESTAMP, "GetDateTime");
                        VBCodeGenerator._typeConvertMap.Add(DataType.DT_DBTIMESTAMP2, "GetDateTime");
                        VBCodeGenerator._typeConvertMap.Add(DataType.DT_DBTIMESTAMPOFFSET, "GetDateTime");
                        VBCodeGenerator._typeConvertMap.Add(DataType.DT_DECIMAL, "GetDecimal");
                        VBCodeGenerator._typeConvertMap.Add(DataType.DT_FILETIME, "GetDateTime");
                        VBCodeGenerator._typeConvertMap.Add(DataType.DT_GUID, "GetGuid");
                        VBCodeGenerator._typeConvertMap.Add(DataType.DT_I1, "GetSByte");
                        VBCodeGenerator._typeConvertMap.Add(DataType.DT_I2, "GetInt16");
                        VBCodeGenerator._typeConvertMap.Add(DataType.DT_I4, "GetInt32");
                        VBCodeGenerator._typeConvertMap.Add(DataType.DT_I8, "GetInt64");
                        VBCodeGenerator._typeConvertMap.Add(DataType.DT_NUMERIC, "GetDecimal");
                        VBCodeGenerator._typeConvertMap.Add(DataType.DT_R4, "GetSingle");
                        VBCodeGenerator._typeConvertMap.Add(DataType.DT_R8, "GetDouble");
                        VBCodeGenerator._typeConvertMap.Add(DataType.DT_STR, "GetString");
                        VBCodeGenerator._typeConvertMap.Add(DataType.DT_UI1, "GetByte");
                        VBCodeGenerator._typeConvertMap.Add(DataType.DT_UI2, "GetUInt16");
                        VBCodeGenerator._typeConvertMap.Add(DataType.DT_UI4, "GetUInt32");
                        VBCodeGenerator._typeConvertMap.Add(DataType.DT_UI8, "GetUInt64");
                        VBCodeGenerator._typeConvertMap.Add(DataType.DT_WSTR, "GetString");
                    }
                }
			}
		}

		/// <summary>
		/// Generate the properties for the runtime connections.
		/// </summary>
		private void GenerateRuntimeConnectionsGetter()
		{
			AddSnippet("#Region 'Connection Manager Access'");
			// Emits one read-only property per runtime connection. The symbol name names the
			// property, and the escaped name goes inside the bracketed Connections index.
			foreach (IDTSRuntimeConnection100 connection in this.ComponentMetaData.RuntimeConnectionCollection)
			{
				string name = MakeSymbolName(connection.Name);
				string escapedName = MakeEscapedName(connection.Name);
				AddSnippet(string.Format(CultureInfo.InvariantCulture,"Public ReadOnly Property {0} As IDTSConnectionManager100:Get:Return Me.Connections.[{1}]:End Get:END Property",name,escapedName));
			}
			AddSnippet("#End Region");
		}

		/// <summary>
		/// Generate the skeleton of the user component: primary output, inputs, and variables
		/// </summary>
		private void GenerateScriptMain()
		{
			AddSnippet(string.Format(CultureInfo.InvariantCulture, "Namespace {0}", GetUserLanguageID()));
			// Both helpers emit an empty snippet.
			GenerateUsingStatements();
			GenerateVendorFunctions();

			foreach (IDTSInput100 input in this.ComponentMetaData.InputCollection)
			{
				string inputName = MakeSymbolName(input.Name);
				// Each input gets an empty overridable <name>_ProcessInputRow sub that takes that
				// input's buffer class.
				AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public Overridable Sub {0}_ProcessInputRow(Row As {0}_Buffer):End Sub", inputName));
			}

			bool doExclusionGroup = false;
			
			// The loop stops at the first asynchronous output, since one is enough to emit the
			// exclusion group region.
			foreach (IDTSOutput100 output in this.ComponentMetaData.OutputCollection)
			{
				if (output.SynchronousInputID == 0)
				{
					doExclusionGroup = true;
					break;
				}				
			}			

			if (doExclusionGroup)
			{
				AddSnippet("#Region 'Exclusion Group Functions'");
			}
			
			AddSnippet("End Class");
		}

		/// <summary>
		/// Generate the CLR using statements.
		/// </summary>
		private void GenerateUsingStatements()
		{
			AddSnippet("");
		}

		/// <summary>
		/// Generate wrapper functions for the unsafe Dts object
		/// </summary>
		private void GenerateVendorFunctions()
		{
			AddSnippet("");
		}

		/// <summary>
		/// Generate the getter/property calls for the variables chosen for use in the ReadOnlyVariables and ReadWriteVariables.
		/// </summary>
		private void GenerateVariableGetter()
		{
			AddSnippet("#Region 'Variable Access'");
			// Both custom properties hold comma-separated variable names. The cast expects a
			// string value, and a null or empty value skips its block below.
			string readOnly = (string)this.ComponentMetaData.CustomPropertyCollection["ReadOnlyVariables"].Value;
			string readWrite = (string)this.ComponentMetaData.CustomPropertyCollection["ReadWriteVariables"].Value;

			if (!string.IsNullOrEmpty(readOnly))
			{
				// Names are trimmed before locking, so "User::A, User::B" locks "User::A" and
				// "User::B".
				string[] variables = readOnly.Split(',');
				// Reset clears any names queued on the dispenser earlier, so GetVariables returns
				// only this list.
				this.VariableDispenser.Reset();
				foreach (string variable in variables)
				{
					this.VariableDispenser.LockForRead(variable.Trim());
				}
				
				Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariables100 lockedVariables = null;
				// GetVariables returns the variables queued by the LockForRead calls as one locked
				// collection.
				this.VariableDispenser.GetVariables(out lockedVariables);
				foreach (Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariable100 variable in lockedVariables)
				{
					string varName = ((Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSName100)variable).Name;
					string safeName = MakeSymbolName(varName);
					// Each variable becomes a read-only property. Its type name comes from
					// GetVariableType, and the raw name goes in the bracketed Variables index.
					AddSnippet(string.Format(CultureInfo.InvariantCulture,
						"Public ReadOnly Property {0} As {2}:Get:Return Me.Variables.[{1}].Value:End Get:END Property",
						safeName, varName, GetVariableType(variable)));
				}
				// Unlock releases the locks taken above once all properties have been emitted.
				lockedVariables.Unlock();
				lockedVariables = null;
			}

			if (!string.IsNullOrEmpty(readWrite))
			{
				string[] variables = readWrite.Split(',');
				// The dispenser is reset again, so only the read-write names are queued for this
				// pass.
				this.VariableDispenser.Reset();
				foreach (string variable in variables)
				{
					this.VariableDispenser.LockForRead(variable.Trim());
				}
				Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariables100 lockedVariables = null;
				this.VariableDispenser.GetVariables(out lockedVariables);
				foreach (Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariable100 variable in lockedVariables)
				{
					string varName = ((Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSName100)variable).Name;
					string safeName = MakeSymbolName(varName);
					// Read-write variables get a property with a getter and a setter, both of
					// which go through Me.Variables.
					AddSnippet(string.Format(CultureInfo.InvariantCulture,
						"Public {0} As {2}:Get:Return Me.Variables.[{1}].Value:End Get:Set:Me.Variables.[{1}].Value = value:End Set:END Property",
						safeName, varName, GetVariableType(variable)));
				}

				lockedVariables.Unlock();
				lockedVariables = null;
			}

			AddSnippet("#End Region");
		}

		/// <summary>
		/// Build the exclusion group method names and row direction code for the outputs synchronous to an input.
		/// </summary>
		/// <param name="inputID">ID of the input.</param>
		/// <param name="outputs">Component outputs.</param>
		/// <param name="methodNames">Generated method names.</param>
		/// <param name="directRowCode">Generated row direction code.</param>
		private void GenerateExclusionGroupCode(int inputID, IDTSOutputCollection100 outputs, out string methodNames, out string directRowCode)
		{
			// Both outputs start empty and stay empty when no output matches.
			methodNames = string.Empty;
			directRowCode = string.Empty;
			foreach (IDTSOutput100 output in outputs)
			{
				// Only outputs that are synchronous to inputID and belong to a non-zero exclusion
				// group contribute.
				if (output.SynchronousInputID == inputID && output.ExclusionGroup != 0)
				{
					string outputName = MakeSymbolName(output.Name);
					methodNames = methodNames + string.Format("DirectRowTo{0}:", outputName);
					// For example, outputs Good and Bad give methodNames
					// "DirectRowToGood:DirectRowToBad:", plus matching If lines that return the
					// raw output name.
					directRowCode = directRowCode + string.Format("If Row.DirectRowTo{0} Then Return \"{1}\":", outputName, output.Name);
				}
			}
			if (!string.IsNullOrEmpty(methodNames))
			{
				// The closing End Sub is added only when at least one output matched.
				methodNames = methodNames + "End Sub";
				directRowCode = directRowCode + "End Sub";
			}
		}
	}
}
