/*
 * Generates C# source text for a Script component from the component's metadata: its inputs,
 * outputs, runtime connections and read-only and read-write variables. Each generator method
 * appends text through the base class's AddSnippet. Callers then read the text with GetCode and
 * call Reset before building the next module, as GenerateCodeModules, GenerateMainModule and the
 * Get...Code methods do. GenerateCodeModules builds two modules, a buffer wrapper and a component
 * wrapper, and GenerateMainModule builds the main module. Type names come from two static tables
 * that InitTypeTables fills once, so it must run before any type-name lookup or buffer-read
 * conversion.
 */
using System;
using System.Collections;
using System.Globalization;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.VSTAHosting;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Defines methods for generating C# source code for the Script component.
    /// </summary>
    internal sealed class CSCodeGenerator : BaseCodeGenerator
    {
        #region Fields

        /// <summary>
        /// Maps a pipeline DataType to the .NET type name used in the cast form of a buffer read.
        /// It is shared by all instances and filled lazily under a lock in InitTypeTables. It has
        /// no entry for DT_IMAGE, DT_NTEXT or DT_TEXT, so those types take the "as" form in
        /// ConvertPipelineBufferValueToScriptType.
        /// </summary>
        private static Hashtable InputColumnDataTypeMapper;
        /// <summary>
        /// Maps a pipeline DataType to the C# type name written into generated declarations; it is
        /// static and filled once. A type with no entry makes GetScriptDataTypeName return
        /// Res.ScriptComponentPlus.UnsupportedType.
        /// </summary>
        private static Hashtable TypeMap;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of CSCodeGenerator.
        /// </summary>
        public CSCodeGenerator() { }

        #endregion

        #region Public methods

        /// <summary>
        /// Builds the C# expression that reads a value from the pipeline buffer.
        /// </summary>
        /// <param name="dataType">The data type of the column.</param>
        /// <param name="pipelineBufferColumnIndex">Index of the column in the buffer.</param>
        /// <returns>String containing the expression.</returns>
        public override string ConvertPipelineBufferValueToScriptType(DataType dataType, int pipelineBufferColumnIndex)
        {
            // The Hashtable indexer returns null for a missing key instead of throwing, which is
            // what routes unmapped types to the fallback below.
            object type = InputColumnDataTypeMapper[dataType];
            if (type != null)
            {
                // Cast form: a DT_I4 column at buffer index 3 yields "(Int32)row[3]".
                return string.Format(CultureInfo.InvariantCulture, "({0})row[{1}]", type as string, pipelineBufferColumnIndex);
            }

            // for data types that are not supported on the input, use the buffer indexer
            return string.Format(CultureInfo.InvariantCulture, "row[{0}] as {1}", pipelineBufferColumnIndex, GetScriptDataTypeName(dataType));
        }

        /// <summary>
        /// Generates code for the buffer wrappers.
        /// </summary>
        public void GenerateBufferWrapper()
        {
            // Emitted once, before any class, so the attribute applies to the first generated
            // buffer class only.
            AddSnippet(@"[System.CLSCompliant(false)]");

            // Inputs
            IDTSInputCollection100 inputs = ComponentMetaData.InputCollection;
            // Outputs are read once and then scanned again for every input to find the outputs
            // that share that input's buffer.
            IDTSOutputCollection100 outputs = ComponentMetaData.OutputCollection;
            // One Buffer class is emitted per input, named from the input's symbol.
            foreach(IDTSInput100 input in inputs)
            {
                //symbol name should be the same
                string inputSymbol = MakeSymbolName(input.Name);
                string inputStringFormat = string.Empty;
                string inputFieldSeparator = string.Empty;
                // Opens the class, its ProcessInput method and the per-row loop; a new row object
                // is appended to _inputObjects only when buffer.EndOfRow is true. Doubled braces
                // are literal braces under string.Format.
                AddSnippet(string.Format(CultureInfo.InvariantCulture, 
@"    public class {0}Buffer : ScriptBuffer<{1}>
    {{
        public void {0}_ProcessInput(PipelineBuffer buffer)
        {{
            // ASSUMPTIONS
            // Buffer.ColumnCount = {1}.Count
            // Buffer[i] maps to {1}.Columns[i]
            for (int row = 0; row < buffer.RecordCount; row++)
            {{
                if (buffer.EndOfRow)
                {{
                    _inputObjects.Add(new {1}());
                }}
                ", inputSymbol, inputStringFormat, inputFieldSeparator));

                //var to store formattedstring containing column names
                string inputColumns = string.Empty;
                
                //loop through the columns and create the buffer
                IDTSInputColumnCollection100 inputColumnCollection = input.InputColumnCollection;
                // This count is the buffer offset where synchronous output columns begin, and it
                // grows by each such output's column count further down.
                int inputColumnCount = inputColumnCollection.Count;
                // The loop index is the buffer column position, so an ignored column still uses up
                // its index even though it gets no code.
                for(int i = 0; i < inputColumnCount; i++)
                {
                    IDTSInputColumn100 col = inputColumnCollection[i];
                    DTSUsageType colUsageType = col.UsageType;
                    // UT_IGNORED columns get no assignment and are left out of the NotifyAddedRow
                    // name list.
                    if (colUsageType == DTSUsageType.UT_IGNORED)
                        continue;
                    string columnSymbol = MakeSymbolName(col.Name);
                    // Read-write columns get a null check that assigns default(T); read-only
                    // columns are assigned directly with no null check.
                    if (colUsageType == DTSUsageType.UT_READWRITE)
                    {
                        // The resource string Invalid_SetIsNull_False goes into slot {4}, right
                        // after the if condition. For a DT_I4 column at index 2 the default is
                        // default(int) and the value expression is "(Int32)row[2]".
                        AddSnippet(string.Format(CultureInfo.InvariantCulture, 
@"                  if (buffer.IsNull({2})){4}
                    {{
                        _inputObjects[row].{0} = default({1});
                    }}
                    else
                    {{
                        _inputObjects[row].{0} = {3};
                    }}"
                            , columnSymbol
                            , GetScriptDataTypeName(col.DataType)
                            , i
                            , ConvertPipelineBufferValueToScriptType(col.DataType, i)
                            , Res.ScriptComponentPlus.Invalid_SetIsNull_False));
                    }
                    else
                    {
                        // Only slots {0} and {3} appear in this template, so the type name and the
                        // index are formatted but not written out.
                        AddSnippet(string.Format(CultureInfo.InvariantCulture
                            , @"                 _inputObjects[row].{0} = {3};"
                            , columnSymbol
                            , GetScriptDataTypeName(col.DataType)
                            , i
                            , ConvertPipelineBufferValueToScriptType(col.DataType, i)));
                    }
                    // Builds a comma-separated list of quoted raw column names; columns A and B
                    // give "A", "B" with the quotes kept.
                    if (!string.IsNullOrEmpty(inputColumns))
                        inputColumns += ", ";
                    inputColumns += string.Format("\"{0}\"", col.Name);
                }
                // NotifyAddedRow is emitted after every input column assignment and receives the
                // list of input column names.
                AddSnippet(string.Format(CultureInfo.InvariantCulture
                    , @"
                    NotifyAddedRow({0});", inputColumns));

                //reset column list.
                inputColumns = string.Empty;

                //Loop through outputs and create buffer if the input is asynchronous
                foreach (IDTSOutput100 output in outputs)
                {
                    // An output whose SynchronousInputID equals this input's ID shares this
                    // input's buffer, so its columns sit after the input columns.
                    if (output.SynchronousInputID == input.ID)
                    {
                        IDTSOutputColumnCollection100 outputColumnCollection = output.OutputColumnCollection;
                        int outputColumnCount = outputColumnCollection.Count;
                        for (int i = 0; i < outputColumnCount; i++)
                        {
                            IDTSOutputColumn100 col = outputColumnCollection[i];
                            string columnSymbol = MakeSymbolName(col.Name);
                            // Blob types take the null-checked template with a converted value
                            // expression. Other types take a template whose right-hand side is the
                            // buffer index itself, with the Get call left in a trailing comment.
                            if(IsBlobColumnType(col.DataType))
                            {
                                // The buffer index is inputColumnCount + i: with 3 input columns,
                                // output column 0 reads buffer position 3.
                                AddSnippet(string.Format(CultureInfo.InvariantCulture,
@"                  if (buffer.IsNull({2})){4}
                    {{
                        _inputObjects[row].{0} = default({1});
                    }}
                    else
                    {{
                        _inputObjects[row].{0} = {3};
                    }}"
                                    , columnSymbol
                                    , GetScriptDataTypeName(col.DataType)
                                    , inputColumnCount + i
                                    , ConvertPipelineBufferValueToScriptType(col.DataType, inputColumnCount + i)
                                    , Res.ScriptComponentPlus.Invalid_SetIsNull_False));
                            }
                            else
                            {
                                //pipeline adapter columns don't support null.  So don't even bother checking for it.
                                AddSnippet(string.Format(CultureInfo.InvariantCulture,
@"                  _inputObjects[row].{0} = {2}; //buffer.Get{1}({3});"
                                    , columnSymbol
                                    , GetScriptDataTypeName(col.DataType)
                                    , inputColumnCount + i
                                    , Res.ScriptComponentPlus.Invalid_SetIsNull_False));
                            }
                            // The name list was cleared after NotifyAddedRow, so NotifyEndOfRow
                            // receives only the synchronous output columns.
                            if (!string.IsNullOrEmpty(inputColumns))
                                inputColumns += ", ";
                            inputColumns += string.Format("\"{0}\"", col.Name);
                        }
                        // Moves the offset forward so a second synchronous output starts after the
                        // first: 3 input columns plus 2 output columns put the next output's first
                        // column at position 5.
                        inputColumnCount += outputColumnCount;
                        // Only outputs in a nonzero exclusion group get a NotifyCompleted call,
                        // which takes the symbol in the method name and the escaped output name as
                        // its argument.
                        if (output.ExclusionGroup != 0)
                        {
                            string outputSymbol = MakeSymbolName(output.Name);
                            string outputName = MakeEscapedName(output.Name);
                            AddSnippet(string.Format(CultureInfo.InvariantCulture,
@"          NotifyCompleted{0}(""{1}"");"
                                , outputSymbol
                                , outputName));
                        }
                    }
                }
                // NotifyEndOfRow comes after the code for every synchronous output of this input.
                AddSnippet(string.Format(CultureInfo.InvariantCulture
                    , @"
                    NotifyEndOfRow({0});", inputColumns));
                // Closes the generated row loop, method and class.
                AddSnippet(
@"
    }
    }
    }
    }");
                // Each input's class is followed by an #endregion marker.
                AddSnippet(@"
        #endregion
");
            }

            //Now that we are beyond inputs we need to make input buffers for outputs that are sources
            foreach (IDTSOutput100 output in outputs)
            {
                // A SynchronousInputID of 0 marks an output that is not tied to any input. Each
                // such output gets its own Buffer class with column indexes starting at 0, because
                // its buffer holds only its own columns.
                if (output.SynchronousInputID == 0)
                {
                    string outputSymbol = MakeSymbolName(output.Name);
                    // Same class header as in the input path, but both extra template slots are
                    // empty strings.
                    AddSnippet(string.Format(CultureInfo.InvariantCulture, 
@"    public class {0}Buffer : ScriptBuffer<{1}>
    {{
        public void {0}_ProcessInput(PipelineBuffer buffer)
        {{
            // ASSUMPTIONS
            // Buffer.ColumnCount = {1}.Count
            // Buffer[i] maps to {1}.Columns[i]
            for (int row = 0; row < buffer.RecordCount; row++)
            {{
                if (buffer.EndOfRow)
                {{
                    _inputObjects.Add(new {1}());
                }}
                ", outputSymbol, string.Empty, string.Empty));

                    //var to store formattedstring containing column names
                    string inputColumns = string.Empty;
                    // Unlike the input path, NotifyAddedRow here gets an empty argument list and
                    // comes before the column assignments.
                    AddSnippet(string.Format(CultureInfo.InvariantCulture
                        , @"
                    NotifyAddedRow({0});", string.Empty));
                    
                    IDTSOutputColumnCollection100 outputColumnCollection = output.OutputColumnCollection;
                    int outputColumnCollectionCount = outputColumnCollection.Count;
                    for (int i = 0; i < outputColumnCollectionCount; i++)
                    {
                        IDTSOutputColumn100 col = outputColumnCollection[i];
                        string columnSymbol = MakeSymbolName(col.Name);
                        string columnCode;
                        // Blob columns take the converted value expression with no null check;
                        // other columns take the index template.
                        if (IsBlobColumnType(col.DataType))
                        {
                            columnCode = string.Format(CultureInfo.InvariantCulture
                                , @"                 _inputObjects[row].{0} = {3};"
                                , columnSymbol
                                , GetScriptDataTypeName(col.DataType)
                                , i
                                , ConvertPipelineBufferValueToScriptType(col.DataType, i));
                        }
                        else
                        {
                            columnCode = string.Format(CultureInfo.InvariantCulture
                                , @"                  _inputObjects[row].{0} = {2}; //buffer.Get{1}({3});"
                                , columnSymbol
                                , GetScriptDataTypeName(col.DataType)
                                , i
                                , Res.ScriptComponentPlus.Invalid_SetIsNull_False);
                        }
                        AddSnippet(columnCode);
                        if (!string.IsNullOrEmpty(inputColumns))
                            inputColumns += ", ";
                        inputColumns += string.Format("\"{0}\"", col.Name);
                    }
                    // NotifyEndOfRow lists every column name of this output.
                    AddSnippet(string.Format(CultureInfo.InvariantCulture
                        , @"
                    NotifyEndOfRow({0});", inputColumns));
                    AddSnippet(
@"             }
            }
            }
            }");
                    AddSnippet(@"
        #endregion
");
                }
            }
        }

        /// <summary>
        /// Generates script code.
        /// </summary>
        /// <param name="codeFiles">Properties (file names) of source file(s) being generated.</param>
        /// <param name="codeBodies">Source code for the file.</param>
        public override void GenerateCodeModules(out string[] codeFiles, out string[] codeBodies)
        {
            // There are exactly two modules, buffer wrapper at index 0 and component wrapper at
            // index 1, and the file names carry no extension.
            codeFiles = new string[2];
            codeBodies = new string[2];
            // Each module is generated, read with GetCode and then Reset before the next one
            // starts, so the two bodies are read separately.
            GenerateBufferWrapper();
            codeFiles[0] = @"BufferWrapper";
            codeBodies[0] = GetCode();
            Reset();

            GenerateComponentWrapper();
            codeFiles[1] = @"ComponentWrapper";
            codeBodies[1] = GetCode();
            Reset();
        }

        /// <summary>
        /// Generates script code.
        /// </summary>
        public void GenerateComponentWrapper()
        {
            // Opens the partial entry-point class that derives from UserComponent, along with its
            // by-design region.
            AddSnippet(
@"    [Microsoft.SqlServer.Dts.Pipeline.SSISScriptComponentEntryPointAttribute]    
    public partial class ScriptComponentPlus : UserComponent
    {
        #region By design methods and variables.
");

            IDTSInputCollection100 inputs = ComponentMetaData.InputCollection;
            // hasInputs decides whether the input wrapper fields, the downstream count and the
            // ProcessInput overrides are emitted.
            bool hasInputs = inputs.Count != 0;
            IDTSOutputCollection100 outputs = ComponentMetaData.OutputCollection;
            bool hasAsyncOutput = false;
            // Every output with no synchronous input gets a buffer-adder field, and hasAsyncOutput
            // records whether any such output exists.
            foreach(IDTSOutput100 output in outputs)
            {
                if(output.SynchronousInputID == 0)
                {
                    hasAsyncOutput = true;
                    string outputSymbol = MakeSymbolName(output.Name);
                    AddSnippet(string.Format(CultureInfo.InvariantCulture
                        , @"
        private IScriptBufferAdder<{0}Buffer> _{0}BufferAdder;"
                        , outputSymbol));
                }
            }
            // A blank separator is emitted only when both groups of fields are present.
            if (hasAsyncOutput && hasInputs)
            {
                AddSnippet(@"
");
            }
            if(hasInputs)
            {
                AddSnippet(
@"
        private IScriptBufferConsumer _InputBufferWrapper;");
                // Counts the inputs whose IsAttached is true; the total is emitted as
                // _DownstreamPathCount.
                int nWriteable = 0;
                foreach (IDTSInput100 input in inputs)
                {
                    if(input.IsAttached)
                        ++nWriteable;
                    string inputSymbol = MakeSymbolName(input.Name);
                    AddSnippet(string.Format(CultureInfo.InvariantCulture
                        , @"
        private IScriptBufferSource<{0}Buffer> _{0}BufferWrapper;"
                        , inputSymbol));
                }
                // The constant is written only when asynchronous outputs also exist.
                if (hasAsyncOutput)
                {
                    AddSnippet(string.Format(CultureInfo.InvariantCulture
                        , @"
        public const int _DownstreamPathCount = {0};"
                        , nWriteable));
                }
                AddSnippet(@"");
            }
            // AcquireConnections and ReleaseConnections are overridden only when at least one
            // asynchronous output exists.
            if(hasAsyncOutput)
            {
                AddSnippet(@"
        public override void AcquireConnections(object Transaction)
        {");
                // The first pass declares a DetachKeys local for each asynchronous output, and the
                // second pass assigns it, so every declaration comes before any assignment.
                foreach (IDTSOutput100 output in outputs)
                {
                    if (output.SynchronousInputID == 0)
                    {
                        string outputSymbol = MakeSymbolName(output.Name);
                        AddSnippet(string.Format(CultureInfo.InvariantCulture,
@"            ScriptBufferWrapperTaskBase<{0}Buffer>.DetachKeys {0}Keys;", outputSymbol));
                    }
                }
                AddSnippet(@"");
                AddSnippet(@"");
                foreach (IDTSOutput100 output in outputs)
                {
                    if (output.SynchronousInputID == 0)
                    {
                        string outputSymbol = MakeSymbolName(output.Name);
                        string outputEscaped = MakeEscapedName(output.Name);
                        // The generated code looks the output up by its escaped name in
                        // OutputCollection and activates its buffer with BufferManager and 0.
                        AddSnippet(string.Format(CultureInfo.InvariantCulture,
@"            _{0}BufferAdder = BufferActivator.ActivateScriptBuffer<{0}Buffer>(this.ComponentMetaData.OutputCollection[""{1}""], BufferManager, 0);
            {0}Keys = _{0}BufferAdder.Keys;", outputSymbol, outputEscaped));
                    }
                }
                AddSnippet(@"
        }");
                AddSnippet(@"
        public override void ReleaseConnections()
        {");
                if (!hasInputs)
                {
                    AddSnippet(@"");
                }
                AddSnippet(@"");
                AddSnippet(@"
        }");
            }
            if(hasInputs)
            {
                // Each input gets a ProcessInput override that walks Buffer.NextRow and passes
                // every row to that input's ProcessInputRow.
                foreach (IDTSInput100 input in inputs)
                {
                    string inputSymbol = MakeSymbolName(input.Name);
                    AddSnippet(string.Format(CultureInfo.InvariantCulture
                        , @"
        public override void {0}_ProcessInput(Microsoft.SqlServer.Dts.Pipeline.InputBuffer Buffer)
        {{
            while (Buffer.NextRow())
            {{
                {0}_ProcessInputRow(Buffer);
            }}
        }}", inputSymbol));
                }
            }
            AddSnippet(@"
        #endregion
");
            // Connection helpers and then variable helpers are appended inside the same class,
            // after the by-design region.
            GenerateConnectionHelpers();
            GenerateVariableHelpers();
        }


        /// <summary>
        /// Get the generated buffer wrapper code.
        /// </summary>
        /// <returns>String version of the wrapper code.</returns>
        public string GetBufferWrapperCode()
        {
            // Follows the same generate, GetCode, Reset sequence as GenerateCodeModules, so the
            // next generation starts from an empty buffer.
            GenerateBufferWrapper();
            string code = GetCode();
            Reset();
            return code;
        }

        /// <summary>
        /// Get the generated component wrapper code.
        /// </summary>
        /// <returns>String version of the component wrapper code.</returns>
        public string GetComponentWrapperCode()
        {
            GenerateComponentWrapper();
            string code = GetCode();
            Reset();
            return code;
        }

        /// <summary>
        /// Returns an internal programming name of the language (CSHARP, VB, etc.).
        /// </summary>
        /// <returns>Internal name of the language.</returns>
        public override string GetInternalLanguageID()
        {
            // This ID is also the key GetUserLanguageID uses to look up the display name.
            return @"CSHARP";
        }

        /// <summary>
        /// Returns the project file extension string.
        /// </summary>
        public override string GetProjectExtensionString()
        {
            return @"csproj";
        }

        /// <summary>
        /// Returns the C# type name for a data type.
        /// </summary>
        /// <param name="dataType">The data type.</param>
        /// <returns>Script data type name.</returns>
        public override string GetScriptDataTypeName(DataType dataType)
        {
            //map from dts data types to cs data types
            object type = TypeMap[dataType];
            // The fallback resource string is returned as if it were a type name and written into
            // generated declarations as it stands.
            if (type != null)
            {
                return (string)type;
            }

            return Res.ScriptComponentPlus.UnsupportedType;
        }

        /// <summary>
        /// Returns the script main source file extension string.
        /// </summary>
        public override string GetSourceFileExtensionString()
        {
            return @"cs";
        }

        /// <summary>
        /// Get the user language ID.
        /// </summary>
        public override string GetUserLanguageID()
        {
            // Display name looked up through VSTAScriptLanguages from the internal "CSHARP" ID.
            return VSTAScriptLanguages.GetDisplayName(GetInternalLanguageID());
        }

        /// <summary>
        /// Initialize the various type conversion tables.
        /// </summary>
        public override void InitTypeTables()
        {
            // The base tables are initialized first. Each static table is then filled under a lock
            // on the type object, and only while it is still null, so repeated or concurrent calls
            // fill it once.
            base.InitTypeTables();
            lock (typeof(CSCodeGenerator))
            {
                if (TypeMap == null)
                {
                    //map from dts data types to cs data types
                    TypeMap = new Hashtable();
                    // These are C# keyword or type names for declarations; several date and time
                    // types collapse to DateTime.
                    TypeMap.Add(DataType.DT_BOOL, @"bool");
                    TypeMap.Add(DataType.DT_BYTES, @"byte[]");
                    TypeMap.Add(DataType.DT_CY, @"decimal");
                    TypeMap.Add(DataType.DT_DATE, @"DateTime");
                    TypeMap.Add(DataType.DT_DBDATE, @"DateTime");
                    TypeMap.Add(DataType.DT_DBTIME, @"DateTime");
                    TypeMap.Add(DataType.DT_DBTIME2, @"DateTime");
                    TypeMap.Add(DataType.DT_DBTIMESTAMP, @"DateTime");
                    TypeMap.Add(DataType.DT_DBTIMESTAMP2, @"DateTime");
                    TypeMap.Add(DataType.DT_DBTIMESTAMPOFFSET, @"DateTimeOffset");
                    TypeMap.Add(DataType.DT_DECIMAL, @"decimal");
                    TypeMap.Add(DataType.DT_FILETIME, @"DateTime");
                    TypeMap.Add(DataType.DT_GUID, @"Guid");
                    TypeMap.Add(DataType.DT_I1, @"sbyte");
                    TypeMap.Add(DataType.DT_I2, @"short");
                    TypeMap.Add(DataType.DT_I4, @"int");
                    TypeMap.Add(DataType.DT_I8, @"long");
                    TypeMap.Add(DataType.DT_IMAGE, @"byte[]");
                    TypeMap.Add(DataType.DT_NTEXT, @"string");
                    TypeMap.Add(DataType.DT_NUMERIC, @"decimal");
                    TypeMap.Add(DataType.DT_R4, @"float");
                    TypeMap.Add(DataType.DT_R8, @"double");
                    TypeMap.Add(DataType.DT_STR, @"string");
                    TypeMap.Add(DataType.DT_TEXT, @"string");
                    TypeMap.Add(DataType.DT_UI1, @"byte");
                    TypeMap.Add(DataType.DT_UI2, @"ushort");
                    TypeMap.Add(DataType.DT_UI4, @"uint");
                    TypeMap.Add(DataType.DT_UI8, @"ulong");
                    TypeMap.Add(DataType.DT_WSTR, @"string");
                }
            }

            lock (typeof(CSCodeGenerator))
            {
                if (InputColumnDataTypeMapper == null)
                {
                    //map from dts data types to cs data types
                    InputColumnDataTypeMapper = new Hashtable();
                    // These are System type names used in cast expressions; DT_IMAGE, DT_NTEXT and
                    // DT_TEXT are absent on purpose in effect, sending those types to the "as"
                    // form.
                    InputColumnDataTypeMapper.Add(DataType.DT_BOOL, "Boolean");
                    InputColumnDataTypeMapper.Add(DataType.DT_BYTES, "Bytes");
                    InputColumnDataTypeMapper.Add(DataType.DT_CY, "Decimal");
                    InputColumnDataTypeMapper.Add(DataType.DT_DATE, "DateTime");
                    InputColumnDataTypeMapper.Add(DataType.DT_DBDATE, "DateTime");
                    InputColumnDataTypeMapper.Add(DataType.DT_DBTIME, "DateTime");
                    InputColumnDataTypeMapper.Add(DataType.DT_DBTIME2, "DateTime");
                    InputColumnDataTypeMapper.Add(DataType.DT_DBTIMESTAMP, "DateTime");
                    InputColumnDataTypeMapper.Add(DataType.DT_DBTIMESTAMP2, "DateTime");
                    InputColumnDataTypeMapper.Add(DataType.DT_DBTIMESTAMPOFFSET, "DateTimeOffset");
                    InputColumnDataTypeMapper.Add(DataType.DT_DECIMAL, "Decimal");
                    InputColumnDataTypeMapper.Add(DataType.DT_FILETIME, "DateTime");
                    InputColumnDataTypeMapper.Add(DataType.DT_GUID, "Guid");
                    InputColumnDataTypeMapper.Add(DataType.DT_I1, "SByte");
                    InputColumnDataTypeMapper.Add(DataType.DT_I2, "Int16");
                    InputColumnDataTypeMapper.Add(DataType.DT_I4, "Int32");
                    InputColumnDataTypeMapper.Add(DataType.DT_I8, "Int64");
                    InputColumnDataTypeMapper.Add(DataType.DT_NUMERIC, "Decimal");
                    InputColumnDataTypeMapper.Add(DataType.DT_R4, "Single");
                    InputColumnDataTypeMapper.Add(DataType.DT_R8, "Double");
                    InputColumnDataTypeMapper.Add(DataType.DT_STR, "String");
                    InputColumnDataTypeMapper.Add(DataType.DT_UI1, "Byte");
                    InputColumnDataTypeMapper.Add(DataType.DT_UI2, "UInt16");
                    InputColumnDataTypeMapper.Add(DataType.DT_UI4, "UInt32");
                    InputColumnDataTypeMapper.Add(DataType.DT_UI8, "UInt64");
                    InputColumnDataTypeMapper.Add(DataType.DT_WSTR, "String");
                }
            }

        }
        #endregion

        #region Component Wrapper - Helper code

        /// <summary>
        /// Emits a region with a pair of property members for each runtime connection, using
        /// MakeSymbolName and MakeEscapedName of the connection name. With no connections the
        /// region is empty.
        /// </summary>
        private void GenerateConnectionHelpers()
        {
            AddSnippet(
@"        #region Connection helpers
");
            foreach (IDTSRuntimeConnection100 connection in ComponentMetaData.RuntimeConnectionCollection)
            {
                string connectionSymbol = MakeSymbolName(connection.Name);
                string connectionEscaped = MakeEscapedName(connection.Name);
                AddSnippet(string.Format(CultureInfo.InvariantCulture, 
@"        public {0}
        {{
            get
            {{
                return this.Connections.{1}; 
            }}
        }}

        public {0}  {1}
        {{
            set
            {{	
                this.Connections.{1}= value; 
            }}
        }}
", connectionSymbol, connectionEscaped));
            }
            AddSnippet(@"
        #endregion
");
        }

        #endregion

        #region Main module helpers

        /// <summary>
        /// Builds the main module from these parts: a PerformUpgrade stub, two empty helper
        /// regions, an empty ProcessInputRow override for each input, and CreateNewOutputRows when
        /// any output is asynchronous. GetUserLanguageID is passed as {0}, but the template never
        /// references it.
        /// </summary>
        private void GenerateCommonHelpers()
        {
            AddSnippet(string.Format(CultureInfo.InvariantCulture,
@"        #region Common functions
    

        /// <summary>              
        /// This method is called when this script component is executed.   
        /// </summary>
        public override void PerformUpgrade(int pipelineVersion) 
		{{
        }}       
        
        #endregion
"
            , GetUserLanguageID()));
            GenerateWrapBuffers();
            GenerateHybridOutputHelpers();
            foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
            {
                string inputSymbol = MakeSymbolName(input.Name);
                AddSnippet(string.Format(CultureInfo.InvariantCulture,
@"
        public override void {0}_ProcessInputRow({0}Buffer Row)
        {{
        }}
"
                    , inputSymbol));
            }
            bool hasAsyncOutput = false;
            // The scan stops at the first asynchronous output, since one is enough to require
            // CreateNewOutputRows.
            foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
            {
                if (output.SynchronousInputID == 0)
                {
                    hasAsyncOutput = true;
                    break;
                }
            }
            if (hasAsyncOutput)
            {
                AddSnippet(@"
        public override void CreateNewOutputRows()
        {
        }
");
            }
            AddSnippet(@"
        #endregion
");
        }

        /// <summary>
        /// Generates script code.
        /// </summary>
        /// <param name="code">Script source code.</param>
        public override void GenerateMainModule(out string code)
        {
            // Same generate, GetCode, Reset sequence as the wrapper modules.
            GenerateCommonHelpers();
            code = GetCode();
            Reset();
        }
        #endregion

        #region Variable management helpers

        /// <summary>
        /// Reads the ReadOnlyVariables and ReadWriteVariables custom properties as comma-separated
        /// name lists. For each list that is not empty it resets the dispenser, locks every name,
        /// fetches the variables, emits one property per variable and unlocks them.
        /// </summary>
        private void GenerateVariableHelpers()
        {
            AddSnippet(
@"        #region Variable Helpers");
            // Both property values are cast to string; a null or empty list skips its block
            // entirely.
            string vars = (string)ComponentMetaData.CustomPropertyCollection["ReadOnlyVariables"].Value;
            string varsRW = (string)ComponentMetaData.CustomPropertyCollection["ReadWriteVariables"].Value;
            IDTSVariables100 vItem = null;
            if (!string.IsNullOrEmpty(vars))
            {
                // Names are split on commas and trimmed, so "User::A, User::B" locks "User::A" and
                // "User::B".
                string[] itemArray = vars.Split(',');
                // Reset clears earlier lock requests so that only this list's names are fetched.
                VariableDispenser.Reset();
                foreach (string item in itemArray)
                {
                    VariableDispenser.LockForRead(item.Trim());
                }
                VariableDispenser.GetVariables(out vItem);
                foreach (IDTSVariable100 v in vItem)
                {
                    string nm = ((IDTSName100)v).Name;
                    string sym = MakeSymbolName(nm);
                    // Read-only variables get getter-only properties whose type comes from
                    // GetVariableType and whose getter uses the raw variable name.
                    AddSnippet(string.Format(CultureInfo.InvariantCulture,
@"
        public {2} {0}
        {{
            get{{ return this.Variables.{1}; }}
        }}

"
, sym, nm, GetVariableType(v)));
                }
                // Unlock releases the variables fetched above before the next list is locked.
                vItem.Unlock();
                vItem = null;
            }

            if (!string.IsNullOrEmpty(varsRW))
            {
                string[] itemArray = varsRW.Split(',');
                VariableDispenser.Reset();
                foreach (string item in itemArray)
                {
                    // The read-write list is also locked through LockForRead, while the generated
                    // property gets both a getter and a setter.
                    VariableDispenser.LockForRead(item.Trim());
                }
                VariableDispenser.GetVariables(out vItem);
                foreach (IDTSVariable100 v in vItem)
                {
                    string nm = ((IDTSName100)v).Name;
                    string sym = MakeSymbolName(nm);
                    AddSnippet(string.Format(CultureInfo.InvariantCulture,
@"
        public {2} {0}
        {{
            get{{ return this.Variables.{1}; }}
            set{{ this.Variables.{1} = value; }}
        }}

"
                        , sym, nm, GetVariableType(v)));
                }
                vItem.Unlock();
                vItem = null;
            }

            AddSnippet(@"
        #endregion
");
        }
        #endregion

        #region Hybrid Output / Exclustion Output Helpers

        /// <summary>
        /// For every output that is synchronous with inputId and sits in a nonzero exclusion group,
        /// appends a NotifyCompleted method text and a one-line info entry. Both stay empty when
        /// nothing matches; when at least one output matches, each gets a trailing newline.
        /// </summary>
        private void GenerateBreakOutHelpers(int inputId, IDTSOutputCollection100 outputs
            , out string inlineCode, out string infoCode)
        {
            inlineCode = string.Empty;
            infoCode = string.Empty;
            foreach (IDTSOutput100 output in outputs)
            {
                if (output.SynchronousInputID == inputId && output.ExclusionGroup != 0)
                {
                    string outputSymbol = MakeSymbolName(output.Name);
                    inlineCode +=
                        String.Format(
@"    internal void NotifyCompleted{0}(string inOut)
    {{
        _{0}BufferAdder.Add();
        _outputBufferWrapper0.DirectRow(""{0}"");
    }}
"
                            , outputSymbol);
                    infoCode +=
                        String.Format(
@"notify NotifyCompleted{0}(""{1}"");
"
                            , outputSymbol, output.Name);
                }
            }
            if (!string.IsNullOrEmpty(inlineCode))
            {
                inlineCode += @"
";
                infoCode += @"
";
            }
        }

        /// <summary>
        /// Emits an empty Hybrid Output Helpers region.
        /// </summary>
        private void GenerateHybridOutputHelpers()
        {
            AddSnippet(
@"        #region Hybrid Output Helpers
        #endregion
");
        }

        /// <summary>
        /// Emits an empty Buffer Wrappers region.
        /// </summary>
        private void GenerateWrapBuffers()
        {
            AddSnippet(
@"        #region Buffer Wrappers
        #endregion
");
        }
        #endregion
    }
}
