/*
 * Generates Visual Basic source text for a script component from its pipeline metadata: inputs,
 * outputs, columns, runtime connections and variables. Every generator method appends text to a
 * buffer shared through the base class's AddSnippet, and callers read it with GetCode and then
 * clear it with Reset. GenerateCodeModules builds the buffer wrapper and then the component
 * wrapper in that order, and GenerateMainModule builds the main class the same way. Type names and
 * column accessor suffixes come from two static hashtables that InitTypeTables fills once; it must
 * run before any type lookup, because indexing a null Hashtable throws.
 */
namespace WelreRio.SqlServer.SSIS
{
    using global::Microsoft.SqlServer.Dts.Design;
    using global::Microsoft.SqlServer.Dts.Pipeline.Wrapper;
    using global::Microsoft.SqlServer.Dts.Runtime.Wrapper;
    using global::Microsoft.SqlServer.VSTAHosting;
    using global::Res;
    using System;
    using System.Collections;
    using System.Globalization;
    /// <summary>
    /// Supplies the Visual Basic answers to the language hooks of BaseCodeGenerator (type names,
    /// buffer read expressions, file extensions, language IDs) and its own layout of generated
    /// modules.
    /// </summary>
    internal sealed class VBCodeGenerator : BaseCodeGenerator
    {
        /// <summary>
        /// Maps a pipeline DataType to the member suffix placed after "Row.Column{n}", for example
        /// DT_I4 to ".Int32". It is static, so all instances share it, and it stays null until
        /// InitTypeTables runs.
        /// </summary>
        private static Hashtable vbConvertMap;
        /// <summary>
        /// Maps a pipeline DataType to the VB type name used in generated property declarations.
        /// Several types share one name; for example DT_STR, DT_WSTR, DT_NTEXT, DT_TEXT and
        /// DT_IMAGE all map to "String".
        /// </summary>
        private static Hashtable vbScriptTypeMap;

        /// <summary>
        /// Does no setup; the shared type tables are filled by InitTypeTables, not by the
        /// constructor.
        /// </summary>
        public VBCodeGenerator()
        {
        }

        /// <summary>
        /// Builds the VB expression that reads column iColumnNumber of the current row. If the type
        /// has a suffix in vbConvertMap, the result is the column member plus that suffix; for
        /// example DT_I4 with column 3 gives "Row.Column3.Int32". Otherwise it falls back to a
        /// DirectCast to the script type name; for example DT_NTEXT with column 3 gives
        /// "DirectCast(Row.Column3, String)".
        /// </summary>
        public override string ConvertPipelineBufferValueToScriptType(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType pdt, int iColumnNumber)
        {
            object item = vbConvertMap[pdt];
            if (item != null)
            {
                // The placeholders are swapped relative to the argument array: {1} takes the
                // column number and {0} takes the suffix, so the number comes before the suffix.
                return string.Format(CultureInfo.InvariantCulture, "Row.Column{1}{0}", new object[] { item as string, iColumnNumber });
            }
            // For a type missing from both maps, the cast target is the UnsupportedType resource
            // text, because that is what GetScriptDataTypeName returns.
            return string.Format(CultureInfo.InvariantCulture, "DirectCast(Row.Column{0}, {1})", iColumnNumber, this.GetScriptDataTypeName(pdt));
        }

        /// <summary>
        /// For each input, emits properties for its used columns and then for the columns of
        /// outputs that are synchronous to that input, with IsNull properties listing their names.
        /// After that, each asynchronous output gets a Reset sub holding its own column properties.
        /// Only text is appended; callers collect it with GetCode and Reset.
        /// </summary>
        public void GenerateBufferWrapper()
        {
            // Declared once, before any per-input text, so every generated block below can refer
            // to outputBuffers.
            base.AddSnippet("Private outputBuffers As OutputBuffers");
            IDTSInputCollection100 inputCollection = base.ComponentMetaData.InputCollection;
            IDTSOutputCollection100 outputCollection = base.ComponentMetaData.OutputCollection;
            foreach (IDTSInput100 input in inputCollection)
            {
                string symbolName = base.MakeSymbolName(input.Name);
                string prefix = string.Empty;
                string suffix = string.Empty;
                base.AddSnippet(string.Format(CultureInfo.InvariantCulture, "If outputBuffers.TryGetValue({0}, bufferOut) Then", symbolName, prefix, suffix));
                string columnNames = string.Empty;
                IDTSInputColumnCollection100 inputColumnCollection = input.InputColumnCollection;
                // Starts as the number of input columns and later grows by each synchronous
                // output's column count, so it serves as the base index for output columns that
                // follow the input columns.
                int count = inputColumnCollection.Count;
                // i is the position in the whole input column collection, ignored columns
                // included, so the generated indexes keep gaps. For example, columns A
                // (read-only), B (ignored) and C (read-write) produce Row.Column0 and Row.Column2.
                for (int i = 0; i < count; i++)
                {
                    IDTSInputColumn100 inputColumn = inputColumnCollection[i];
                    DTSUsageType usageType = inputColumn.UsageType;
                    // Ignored columns produce no property and are also left out of the IsNull name
                    // list.
                    if (usageType != DTSUsageType.UT_IGNORED)
                    {
                        string columnSymbol = base.MakeSymbolName(inputColumn.Name);
                        switch (usageType)
                        {
                            case DTSUsageType.UT_READONLY:
                                // Read-only columns get a getter only, which returns the typed
                                // read expression built by ConvertPipelineBufferValueToScriptType.
                                base.AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public ReadOnly Property {0}() As {1}\n    Get\n        Return {3}\n    End Get\nEnd Property", new object[] { columnSymbol, this.GetScriptDataTypeName(inputColumn.DataType), i, this.ConvertPipelineBufferValueToScriptType(inputColumn.DataType, i) }));
                                break;

                            case DTSUsageType.UT_READWRITE:
                                // Read-write columns also get a setter that assigns to
                                // Row.Column{i} directly. When the value Is Nothing, the
                                // Invalid_SetIsNull_False resource text is placed verbatim as the
                                // statement.
                                base.AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public Property {0}() As {1}\n    Get\n        Return {3}\n    End Get\n    Set(ByVal value As {1})\n        If value Is Nothing Then\n            {4}\n        Else\n            Row.Column{2} = value\n        End If\n    End Set\nEnd Property", new object[] { columnSymbol, this.GetScriptDataTypeName(inputColumn.DataType), i, this.ConvertPipelineBufferValueToScriptType(inputColumn.DataType, i), Res.ScriptComponentPlus.Invalid_SetIsNull_False }));
                                break;
                        }
                        // Joins raw column names, not symbol names, with commas and no spaces; for
                        // example A and C give "A,C".
                        if (!string.IsNullOrEmpty(columnNames))
                        {
                            columnNames = columnNames + ",";
                        }
                        columnNames = columnNames + string.Format("{0}", new object[] { inputColumn.Name });
                    }
                }
                // Emits the IsNull property for the input columns with the joined names inserted
                // into the Select Case body. The list is then cleared so that output column names
                // start a fresh list.
                base.AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public ReadOnly Property IsNull({0} As String) As Boolean\n    Get\n        Select Case {0}\n{1}\n        Case Else\n            Return True\n        End Select\n    End Get\nEnd Property", "columnName", columnNames));
                columnNames = string.Empty;
                foreach (IDTSOutput100 output in outputCollection)
                {
                    // Only outputs tied to this input by SynchronousInputID are handled here.
                    // Asynchronous outputs, whose ID is 0, are handled in the loop after all
                    // inputs.
                    if (output.SynchronousInputID == input.ID)
                    {
                        IDTSOutputColumnCollection100 outputColumnCollection = output.OutputColumnCollection;
                        int outputColumnCount = outputColumnCollection.Count;
                        for (int j = 0; j < outputColumnCount; j++)
                        {
                            IDTSOutputColumn100 outputColumn = outputColumnCollection[j];
                            string outputColumnSymbol = base.MakeSymbolName(outputColumn.Name);
                            // Blob-typed output columns are read through
                            // ConvertPipelineBufferValueToScriptType, while other types return
                            // Row.Column directly in the getter.
                            if (base.IsBlobColumnType(outputColumn.DataType))
                            {
                                // The column index continues after the input columns: with 3 input
                                // columns, output column j = 1 becomes Row.Column4.
                                base.AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public Property {0}() As {1}\n    Get\n        Return {3}\n    End Get\n    Set(ByVal value As {1})\n        If value Is Nothing Then\n            {4}\n        Else\n            Row.Column{2} = value\n        End If\n    End Set\nEnd Property", new object[] { outputColumnSymbol, this.GetScriptDataTypeName(outputColumn.DataType), count + j, this.ConvertPipelineBufferValueToScriptType(outputColumn.DataType, count + j), Res.ScriptComponentPlus.Invalid_SetIsNull_False }));
                            }
                            else
                            {
                                base.AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public Property {0}() As {1}\n    Get\n        Return Row.Column{2}\n    End Get\n    Set(ByVal value As {1})\n        If value Is Nothing Then\n            {3}\n        Else\n            Row.Column{2} = value\n        End If\n    End Set\nEnd Property", new object[] { outputColumnSymbol, this.GetScriptDataTypeName(outputColumn.DataType), count + j, Res.ScriptComponentPlus.Invalid_SetIsNull_False }));
                            }
                            if (!string.IsNullOrEmpty(columnNames))
                            {
                                columnNames = columnNames + ",";
                            }
                            columnNames = columnNames + string.Format("{0}", new object[] { outputColumn.Name });
                        }
                        // Advancing count lets a second synchronous output continue the numbering.
                        // For example, with 3 input columns and a first output of 2 columns, the
                        // next output starts at index 5.
                        count += outputColumnCount;
                        // Only outputs in a nonzero exclusion group get a Direct property, whose
                        // setter assigns the output's escaped name to ExclusiveGroup.
                        if (output.ExclusionGroup != 0)
                        {
                            string outputSymbol = base.MakeSymbolName(output.Name);
                            string escapedName = base.MakeEscapedName(output.Name);
                            base.AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public Property Direct{0}() As Boolean\n    Get\n        Return (Output0Buffer.Direct{0} <> 0)\n    End Get\n    Set(ByVal Value As Boolean)\n        If Value Then ExclusiveGroup = {1}\n    End Set\nEnd Property", new object[] { outputSymbol, escapedName }));
                        }
                    }
                }
                // This IsNull lists only output column names, because columnNames was cleared
                // after the input list was emitted.
                base.AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public ReadOnly Property IsNull({0} As String) As Boolean\n    Get\n        Select Case {0}\n{1}\n            Case Else\n                Return True\n            End Select\n    End Get\nEnd Property", new object[] { "columnName", columnNames }));
                // Closes the per-input If block and Sub. This happens once per input, whether or
                // not the input has synchronous outputs.
                base.AddSnippet("End If");
                base.AddSnippet("End Sub");
            }
            // Outputs with SynchronousInputID 0 are asynchronous. Each gets its own Reset block,
            // whose column indexes start again at 0.
            foreach (IDTSOutput100 asyncOutput in outputCollection)
            {
                if (asyncOutput.SynchronousInputID == 0)
                {
                    string asyncSymbol = base.MakeSymbolName(asyncOutput.Name);
                    // The format uses only {0}, the output's symbol name, in both the Sub name and
                    // the TryGetValue key.
                    base.AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public Sub Reset{0}()\nIf outputBuffers.TryGetValue({0}, bufferOut) Then", new object[] { asyncSymbol, string.Empty, string.Empty }));
                    string asyncColumnNames = string.Empty;
                    // asyncColumnNames is still empty at this point, so this IsNull has no names
                    // in its Select Case. The filled list is emitted after the column loop.
                    base.AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public ReadOnly Property IsNull({0} As String) As Boolean\n    Get\n        Select Case {0}\n{1}\n        Case Else\n            Return True\n        End Select\n    End Get\nEnd Property", "columnName", asyncColumnNames));
                    IDTSOutputColumnCollection100 asyncColumnCollection = asyncOutput.OutputColumnCollection;
                    // k counts from 0 within this output alone, so asynchronous column indexes are
                    // not offset by any input columns.
                    for (int k = 0; k < asyncColumnCollection.Count; k++)
                    {
                        IDTSOutputColumn100 asyncColumn = asyncColumnCollection[k];
                        string asyncColumnSymbol = base.MakeSymbolName(asyncColumn.Name);
                        if (base.IsBlobColumnType(asyncColumn.DataType))
                        {
                            // Blob-typed columns on asynchronous outputs get a read-only property,
                            // while other types get a read-write property.
                            base.AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public ReadOnly Property {0}() As {1}\n    Get\n        Return {3}\n    End Get\nEnd Property", new object[] { asyncColumnSymbol, this.GetScriptDataTypeName(asyncColumn.DataType), k, this.ConvertPipelineBufferValueToScriptType(asyncColumn.DataType, k) }));
                        }
                        else
                        {
                            base.AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public Property {0}() As {1}\n    Get\n        Return Row.Column{2}\n    End Get\n    Set(ByVal value As {1})\n        If value Is Nothing Then\n            {3}\n        Else\n            Row.Column{2} = value\n        End If\n    End Set\nEnd Property", new object[] { asyncColumnSymbol, this.GetScriptDataTypeName(asyncColumn.DataType), k, Res.ScriptComponentPlus.Invalid_SetIsNull_False }));
                        }
                        if (!string.IsNullOrEmpty(asyncColumnNames))
                        {
                            asyncColumnNames = asyncColumnNames + ",";
                        }
                        asyncColumnNames = asyncColumnNames + string.Format("{0}", new object[] { asyncColumn.Name });
                    }
                    base.AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public ReadOnly Property IsNull({0} As String) As Boolean\n    Get\n        Select Case {0}\n{1}\n            Case Else\n                Return True\n            End Select\n    End Get\nEnd Property", new object[] { "columnName", asyncColumnNames }));
                    base.AddSnippet("End If");
                    base.AddSnippet("End Sub");
                }
            }
        }

        /// <summary>
        /// Builds two strings for the outputs that are synchronous to inputID and belong to a
        /// nonzero exclusion group: one Select Case block per output, and one TransferNullStates
        /// line per output. When no output matches, both out values stay empty.
        /// </summary>
        private void GenerateExclusionGroups(int inputID, IDTSOutputCollection100 outputs, out string exclGroupProperties, out string isNullProperties)
        {
            exclGroupProperties = string.Empty;
            isNullProperties = string.Empty;
            foreach (IDTSOutput100 output in outputs)
            {
                if ((output.SynchronousInputID == inputID) && (output.ExclusionGroup != 0))
                {
                    string symbolName = base.MakeSymbolName(output.Name);
                    // For an output with symbol X, the generated block tests _X: case 0 returns
                    // False, case 1 returns True, and any other value is stored in outputNo before
                    // returning False.
                    exclGroupProperties = exclGroupProperties + string.Format("Select Case _{0}\r\n    Case 0: Return False\r\n\r\n    Case 1: Return True\r\n\r\n    Case Else:\r\n        outputNo = _{0}\r\n        Return False\r\n\r\n     End Select\r\n   \r\n", new object[] { symbolName });
                    isNullProperties = isNullProperties + string.Format("Output0Buffer.TransferNullStates(_{0})\r\n", new object[] { symbolName, output.Name });
                }
            }
            // The closing "End If" is added only when at least one output matched, so an empty
            // result stays empty.
            if (!string.IsNullOrEmpty(exclGroupProperties))
            {
                exclGroupProperties = exclGroupProperties + "End If";
                isNullProperties = isNullProperties + "End If";
            }
        }

        /// <summary>
        /// The order matters because both wrappers write into the same snippet buffer. Without the
        /// Reset after the first GetCode, the component wrapper text would also contain the buffer
        /// wrapper. The final Reset leaves the buffer empty for the next caller. Names and code
        /// line up by index: 0 is "BufferWrapper" and 1 is "ComponentWrapper".
        /// </summary>
        public override void GenerateCodeModules(out string[] orderedNames, out string[] orderedCode)
        {
            orderedNames = new string[2];
            orderedCode = new string[2];
            this.GenerateBufferWrapper();
            orderedNames[0] = "BufferWrapper";
            orderedCode[0] = base.GetCode();
            base.Reset();
            this.GenerateComponentWrapper();
            orderedNames[1] = "ComponentWrapper";
            orderedCode[1] = base.GetCode();
            base.Reset();
        }

        /// <summary>
        /// Emits the Outputs setter, then a field for each asynchronous output, then the
        /// error-disposition members for each input. When asynchronous outputs exist, it also emits
        /// PrepareForExecute and InitializeOutputBuffers. It then adds a ProcessInput override per
        /// input and finishes with the connection and variable sections.
        /// </summary>
        public void GenerateComponentWrapper()
        {
            base.AddSnippet("Public WriteOnly Property Outputs() As Object\n    Set(ByVal value As Object)\n        outputBuffers = CType(value,OutputBuffers)\n    End Set\nEnd Property");
            IDTSInputCollection100 inputCollection = base.ComponentMetaData.InputCollection;
            bool hasInputs = inputCollection.Count != 0;
            IDTSOutputCollection100 outputCollection = base.ComponentMetaData.OutputCollection;
            bool hasAsyncOutputs = false;
            // The same pass both detects whether any asynchronous output exists and declares its
            // typed buffer field; an output with symbol S gets "Public outputBuffer{S} As
            // {S}OutputBuffer".
            foreach (IDTSOutput100 output in outputCollection)
            {
                if (output.SynchronousInputID == 0)
                {
                    hasAsyncOutputs = true;
                    string symbolName = base.MakeSymbolName(output.Name);
                    base.AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public outputBuffer{0} As {0}OutputBuffer", new object[] { symbolName }));
                }
            }
            // The outputBuffers field is declared here only when the component has both inputs and
            // asynchronous outputs.
            if (hasAsyncOutputs & hasInputs)
            {
                base.AddSnippet("Private outputBuffers As OutputBuffers");
            }
            if (hasInputs)
            {
                base.AddSnippet("Public Sub SetErrorFailComponent(aBoolParam As Boolean)\n    failComponentOnErrorDisposition = aBoolParam\nEnd Sub");
                // Counts the inputs whose IsAttached is true; the loop still emits a
                // SetErrorRowDisposition sub for every input, attached or not.
                int attachedCount = 0;
                foreach (IDTSInput100 input in inputCollection)
                {
                    if (input.IsAttached)
                    {
                        attachedCount++;
                    }
                    string inputSymbol = base.MakeSymbolName(input.Name);
                    string inputEscapedName = base.MakeEscapedName(input.Name);
                    // The escaped input name becomes the parameter name of the generated sub.
                    base.AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public Sub SetErrorRowDisposition({0} As ErrorRowDisposition)\n    errorDisposition = {0}\nEnd Sub", new object[] { inputEscapedName, inputSymbol }));
                }
                if (hasAsyncOutputs)
                {
                    // The generated property is True when errorDisposition is FailComponent,
                    // IgnoreFailure or RedirectRow, and False for any other value.
                    base.AddSnippet(string.Format(CultureInfo.InvariantCulture, "Dim outputNo As Int32 = 0\r\nPublic ReadOnly Property fireResumeRowDisposition1() As Boolean\r\nGet\r\n    Return (errorDisposition = ErrorRowDisposition.FailComponent) Or (errorDisposition = ErrorRowDisposition.IgnoreFailure) Or (errorDisposition = ErrorRowDisposition.RedirectRow)\r\nEnd Get\r\nEnd Property", new object[] { attachedCount }));
                }
                base.AddSnippet("End Sub");
            }
            if (hasAsyncOutputs)
            {
                // PrepareForExecute assigns each asynchronous output's buffer field by looking up
                // OutputBuffer with the output's raw name, not its symbol name.
                base.AddSnippet("Public Overrides Sub PrepareForExecute()");
                foreach (IDTSOutput100 asyncOutput in outputCollection)
                {
                    if (asyncOutput.SynchronousInputID == 0)
                    {
                        string asyncSymbol = base.MakeSymbolName(asyncOutput.Name);
                        base.AddSnippet(string.Format(CultureInfo.InvariantCulture, "outputBuffer{0} = OutputBuffer(\"{1}\")", new object[] { asyncSymbol, asyncOutput.Name }));
                    }
                }
                base.AddSnippet("End Sub");
                // The generated body stores the passed buffers and then calls CreateNewOutputRows,
                // so that call runs after outputBuffers has been set.
                base.AddSnippet("Public Overrides Sub InitializeOutputBuffers(outputBuffers As Object)\n    Me.outputBuffers = CType(outputBuffers,OutputBuffers)\n    CreateNewOutputRows()");
                foreach (IDTSOutput100 directOutput in outputCollection)
                {
                    if (directOutput.SynchronousInputID == 0)
                    {
                        string directSymbol = base.MakeSymbolName(directOutput.Name);
                        string directEscapedName = base.MakeEscapedName(directOutput.Name);
                        // Each asynchronous output gets a Direct property, whose setter assigns
                        // the output's escaped name to ExclusiveGroup.
                        base.AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public Property Direct{0}() As Boolean\n    Get\n        Return (outputBuffer.Direct{0} <> 0)\n    End Get\n    Set(ByVal value As Boolean)\n        If value Then ExclusiveGroup = {1}\n    End Set\nEnd Property", new object[] { directSymbol, directEscapedName }));
                    }
                }
                base.AddSnippet("Public Overrides Sub ConnectionName(connectionName As String)");
                base.AddSnippet("  Return Nothing\nEnd Function\n");
                // The number of closing snippets depends on whether there are inputs: three "End
                // Sub" lines without inputs, and two with them.
                if (!hasInputs)
                {
                    base.AddSnippet("End Sub");
                }
                base.AddSnippet("End Sub");
                base.AddSnippet("End Sub");
            }
            if (hasInputs)
            {
                // Each input gets an override named {symbol}ProcessInput that takes a
                // {symbol}Buffer, for example InputProcessInput(buffer As InputBuffer) for the
                // symbol Input.
                foreach (IDTSInput100 processedInput in inputCollection)
                {
                    string processedSymbol = base.MakeSymbolName(processedInput.Name);
                    base.AddSnippet(string.Format(CultureInfo.InvariantCulture, "Public Overrides Sub {0}ProcessInput(buffer As {0}Buffer)", new object[] { processedSymbol }));
                }
            }
            base.AddSnippet("End Sub");
            // Connections and then variables are appended to the same buffer, so they end up in
            // the component wrapper module.
            this.GenerateConnections();
            this.GenerateVariables();
        }

        /// <summary>
        /// Returns the main class text through additionalCode and clears the buffer, so later
        /// generation starts empty.
        /// </summary>
        public override void GenerateMainModule(out string additionalCode)
        {
            this.GenerateMainClass();
            additionalCode = base.GetCode();
            base.Reset();
        }

        /// <summary>
        /// Produces the same text as the first module of GenerateCodeModules. It resets after
        /// reading so that repeated calls do not accumulate.
        /// </summary>
        public string GetBufferWrapperCode()
        {
            this.GenerateBufferWrapper();
            string code = base.GetCode();
            base.Reset();
            return code;
        }

        /// <summary>
        /// Produces the same text as the second module of GenerateCodeModules, and resets the
        /// shared buffer after reading it.
        /// </summary>
        public string GetComponentWrapperCode()
        {
            this.GenerateComponentWrapper();
            string code = base.GetCode();
            base.Reset();
            return code;
        }

        /// <summary>
        /// This internal ID is also the key that GetUserLanguageID passes to VSTAScriptLanguages to
        /// get a display name.
        /// </summary>
        public override string GetInternalLanguageID()
        {
            return "Microsoft Visual Basic 2012";
        }

        public override string GetProjectExtensionString()
        {
            return "vbproj";
        }

        /// <summary>
        /// Looks the type up in vbScriptTypeMap; for example DT_BYTES gives "Byte()". A type with
        /// no entry yields the UnsupportedType resource text, which then appears in generated
        /// declarations where a type name would go.
        /// </summary>
        public override string GetScriptDataTypeName(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType pdt)
        {
            object item = vbScriptTypeMap[pdt];
            if (item != null)
            {
                return (string) item;
            }
            return Res.ScriptComponentPlus.UnsupportedType;
        }

        public override string GetSourceFileExtensionString()
        {
            return ".vb";
        }

        public override string GetUserLanguageID()
        {
            return VSTAScriptLanguages.GetDisplayName(this.GetInternalLanguageID());
        }

        /// <summary>
        /// Calls the base first and then fills each static map with a null check, a lock, and a
        /// second null check. The second check stops a thread that waited on the lock from
        /// rebuilding a map that another thread has just created. The maps are static, so they are
        /// built once for all instances. The lock is taken on the runtime type object, which is
        /// VBCodeGenerator because the class is sealed.
        /// </summary>
        public override void InitTypeTables()
        {
            Type lockType;
            base.InitTypeTables();
            if (vbScriptTypeMap == null)
            {
                lockType = base.GetType();
                lock (lockType)
                {
                    if (vbScriptTypeMap == null)
                    {
                        // Hashtable.Add throws on a duplicate key, so each DataType must appear
                        // only once in this list.
                        vbScriptTypeMap = new Hashtable();
                        vbScriptTypeMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I2, "Int16");
                        vbScriptTypeMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I4, "Int32");
                        vbScriptTypeMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R4, "Single");
                        vbScriptTypeMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R8, "Double");
                        vbScriptTypeMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_CY, "Decimal");
                        vbScriptTypeMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_FILETIME, "DateTime");
                        vbScriptTypeMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DATE, "DateTime");
                        vbScriptTypeMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BOOL, "Boolean");
                        vbScriptTypeMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DECIMAL, "Decimal");
                        vbScriptTypeMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I1, "SByte");
                        vbScriptTypeMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI1, "Byte");
                        vbScriptTypeMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI2, "UInt16");
                        vbScriptTypeMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI4, "UInt32");
                        vbScriptTypeMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I8, "Int64");
                        vbScriptTypeMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI8, "UInt64");
                        vbScriptTypeMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_GUID, "Guid");
                        vbScriptTypeMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_STR, "String");
                        vbScriptTypeMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR, "String");
                        vbScriptTypeMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NUMERIC, "Decimal");
                        vbScriptTypeMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBDATE, "DateTime");
                        vbScriptTypeMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME, "DbTime");
                        vbScriptTypeMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME2, "DbTime");
                        vbScriptTypeMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP, "DateTime");
                        vbScriptTypeMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP2, "DateTime");
                        vbScriptTypeMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMPOFFSET, "DateTimeOffset");
                        vbScriptTypeMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT, "String");
                        vbScriptTypeMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT, "String");
                        // DT_NTEXT, DT_TEXT and DT_IMAGE have a type name here but no entry in
                        // vbConvertMap, so their getters use the DirectCast form.
                        vbScriptTypeMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_IMAGE, "String");
                        vbScriptTypeMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BYTES, "Byte()");
                    }
                }
            }
            // Built with the same double-checked pattern as vbScriptTypeMap; each suffix becomes a
            // member access on Row.Column{n}.
            if (vbConvertMap == null)
            {
                lockType = base.GetType();
                lock (lockType)
                {
                    if (vbConvertMap == null)
                    {
                        vbConvertMap = new Hashtable();
                        vbConvertMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I2, ".Int16");
                        vbConvertMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I4, ".Int32");
                        vbConvertMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R4, ".Single");
                        vbConvertMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R8, ".Double");
                        vbConvertMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_CY, ".Decimal");
                        // DT_FILETIME, DT_DATE and both timestamp types read through
                        // ".DbTimeStamp", while DT_DBDATE uses ".Date", even though all of them
                        // map to DateTime in vbScriptTypeMap.
                        vbConvertMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_FILETIME, ".DbTimeStamp");
                        vbConvertMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DATE, ".DbTimeStamp");
                        vbConvertMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BOOL, ".Boolean");
                        vbConvertMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DECIMAL, ".Decimal");
                        vbConvertMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I1, ".SByte");
                        vbConvertMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI1, ".Byte");
                        vbConvertMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI2, ".UInt16");
                        vbConvertMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI4, ".UInt32");
                        vbConvertMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I8, ".Int64");
                        vbConvertMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI8, ".UInt64");
                        vbConvertMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_GUID, ".Guid");
                        vbConvertMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_STR, ".String");
                        vbConvertMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR, ".String");
                        vbConvertMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NUMERIC, ".Decimal");
                        vbConvertMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBDATE, ".Date");
                        vbConvertMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME, ".DbTime");
                        vbConvertMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME2, ".DbTime");
                        vbConvertMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP, ".DbTimeStamp");
                        vbConvertMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP2, ".DbTimeStamp");
                        vbConvertMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMPOFFSET, ".DateTimeOffset");
                        vbConvertMap.Add(global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BYTES, ".Byte[]");
                    }
                }
            }
        }

        /// <summary>
        /// Emits one snippet per runtime connection, in collection order, between an opening
        /// snippet and "End Sub". A component with no connections yields only those two snippets.
        /// </summary>
        private void GenerateConnections()
        {
            base.AddSnippet("");
            foreach (IDTSRuntimeConnection100 connection in base.ComponentMetaData.RuntimeConnectionCollection)
            {
                string symbolName = base.MakeSymbolName(connection.Name);
                string escapedName = base.MakeEscapedName(connection.Name);
                base.AddSnippet(string.Format(CultureInfo.InvariantCulture, "", new object[] { symbolName, escapedName }));
            }
            base.AddSnippet("End Sub");
        }

        /// <summary>
        /// Appends, in order, a header carrying the user-facing language name, the import section,
        /// the class definition, one snippet per input, one extra snippet when any asynchronous
        /// output exists, and a closing "End Sub".
        /// </summary>
        private void GenerateMainClass()
        {
            base.AddSnippet(string.Format(CultureInfo.InvariantCulture, "", new object[] { this.GetUserLanguageID() }));
            this.GenerateImportSection();
            this.GenerateClassDefinition();
            bool hasAsyncOutputs;
            foreach (IDTSInput100 input in base.ComponentMetaData.InputCollection)
            {
                string symbolName = base.MakeSymbolName(input.Name);
                base.AddSnippet(string.Format(CultureInfo.InvariantCulture, "", new object[] { symbolName }));
            }
            hasAsyncOutputs = false;
            foreach (IDTSOutput100 output in base.ComponentMetaData.OutputCollection)
            {
                if (output.SynchronousInputID == 0)
                {
                    hasAsyncOutputs = true;
                    // Only whether an asynchronous output exists matters here, so the scan stops
                    // at the first one.
                    break;
                }
            }
            if (hasAsyncOutputs)
            {
                base.AddSnippet("");
            }
            base.AddSnippet("End Sub");
        }

        private void GenerateClassDefinition()
        {
            base.AddSnippet("");
        }

        private void GenerateImportSection()
        {
            base.AddSnippet("");
        }

        /// <summary>
        /// Reads two custom properties as comma-separated variable name lists. For each non-empty
        /// list it resets the dispenser, locks every name, fetches the variables, emits one snippet
        /// per variable with its symbol name, raw name and type, and then unlocks them. For
        /// example, "A, B" splits into "A" and " B", and Trim turns the second into "B".
        /// </summary>
        private void GenerateVariables()
        {
            base.AddSnippet("");
            // The cast requires the property value to be a string; a null value becomes null,
            // which the IsNullOrEmpty checks below treat as an empty list.
            string readVariables = (string) base.ComponentMetaData.CustomPropertyCollection[""].Value;
            string writeVariables = (string) base.ComponentMetaData.CustomPropertyCollection[""].Value;
            global::Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariables100 variables = null;
            if (!string.IsNullOrEmpty(readVariables))
            {
                string[] readNames = readVariables.Split(new char[] { ',' });
                // Reset clears the dispenser's pending lock list, so only names from this list are
                // fetched by GetVariables.
                base.VariableDispenser.Reset();
                foreach (string readName in readNames)
                {
                    base.VariableDispenser.LockForRead(readName.Trim());
                }
                base.VariableDispenser.GetVariables(out variables);
                foreach (global::Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariable100 variable in variables)
                {
                    string variableName = ((global::Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSName100) variable).Name;
                    string symbolName = base.MakeSymbolName(variableName);
                    base.AddSnippet(string.Format(CultureInfo.InvariantCulture, "", new object[] { symbolName, variableName, base.GetVariableType(variable) }));
                }
                // Unlocking here releases the locks taken by GetVariables before the second list
                // asks for its own. Setting the variable to null means the second block works with
                // a fresh collection.
                variables.Unlock();
                variables = null;
            }
            if (!string.IsNullOrEmpty(writeVariables))
            {
                string[] writeNames = writeVariables.Split(new char[] { ',' });
                // The second list goes through the same reset, lock, fetch and unlock sequence as
                // the first one.
                base.VariableDispenser.Reset();
                foreach (string writeName in writeNames)
                {
                    base.VariableDispenser.LockForRead(writeName.Trim());
                }
                base.VariableDispenser.GetVariables(out variables);
                foreach (global::Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariable100 variable in variables)
                {
                    string variableName = ((global::Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSName100) variable).Name;
                    string symbolName = base.MakeSymbolName(variableName);
                    base.AddSnippet(string.Format(CultureInfo.InvariantCulture, "", new object[] { symbolName, variableName, base.GetVariableType(variable) }));
                }
                variables.Unlock();
                variables = null;
            }
            base.AddSnippet("End Sub");
        }
    }
}
