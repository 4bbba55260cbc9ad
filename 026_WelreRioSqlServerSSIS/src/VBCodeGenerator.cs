using System;
using System.Collections;
using System.Globalization;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.VSTAHosting;
using System.Diagnostics.CodeAnalysis;

namespace WelreRio.SqlServer.SSIS
{
    [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "Class identifiers are ok.")]
    [SuppressMessage("Microsoft.Naming", "CA1701:ResourceWordsShouldBeSpelledCorrectly", Justification="It's ok.")]
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId="GL", Justification="It's ok.")]
    [SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId="count", Justification="Its ok.")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Its ok.")]
    internal class VBCodeGenerator : BaseCodeGenerator
    {
        #region Identifier Template Declarations



        private const string BufferWrapperClassHeader_3P =
            @"
<CLSCompliant(False)> _
Public Class {0}Buffer
    Inherits ScriptBufferPlus
{1}
    Public Sub New(ByVal Component As ScriptComponent, ByVal ObjectID As Integer, ByVal IsInput As Boolean, ByVal Buffer As PipelineBuffer)
        MyBase.New(Component, ObjectID, IsInput, Buffer)
{2}    End Sub
";

        private const string BufferWrapperDirectRow_1P =
            @"
    Public Sub DirectRowTo{0}()
        MyBase.DirectRow({0}OutputID)
    End Sub
";

        private const string BufferWrapperHeader =
            @"' THIS IS AUTO-GENERATED CODE THAT WILL BE OVERWRITTEN! DO NOT EDIT!
' This is WelreRio Script Component Plus Extended Script
' Microsoft SQL Server Integration Services buffer wrappers
' This module defines classes for accessing data flow buffers
' THIS IS AUTO-GENERATED CODE THAT WILL BE OVERWRITTEN! DO NOT EDIT!


Option Strict Off   ' This allows usage of PipelineBuffer typed accessors.

Imports System
Imports System.Data
Imports Microsoft.SqlServer.Dts.Pipeline
Imports Microsoft.SqlServer.Dts.Pipeline.Wrapper
Imports WelreRio.SqlServer.SSIS
";

        private const string BufferWrapperInputMethods =
            @"
    Public Overloads Function NextRow() As Boolean
        NextRow = MyBase.NextRow()
    End Function

    Public Overloads Function EndOfRowset() As Boolean
        EndOfRowset = MyBase.EndOfRowset
    End Function
";

        private const string BufferWrapperOutputMethods =
            @"
    Public Overloads Sub AddRow()
        MyBase.AddRow()
    End Sub

    Public Overloads Sub SetEndOfRowset()
        MyBase.SetEndOfRowset()
    End Sub

    Public Overloads Function EndOfRowset() As Boolean
        EndOfRowset = MyBase.EndOfRowset
    End Function
";

        private const string BufferWrapperROColumnAccessor_4P =
            @"
    Public ReadOnly Property [{0}]() As {1}
        Get
            Return {3}
        End Get
    End Property
    Public ReadOnly Property [{0}_IsNull] As Boolean
        Get
            Return IsNull({2})
        End Get
    End Property
";

        private const string BufferWrapperRWColumnAccessor_5P =
            @"
    Public Property [{0}]() As {1}
        Get
            Return {3}
        End Get
        Set
            Me({2}) = Value
        End Set
    End Property
    Public Property [{0}_IsNull] As Boolean
        Get
            Return IsNull({2})
        End Get
        Set
            If (value)
                SetNull({2})
            Else
                Throw new InvalidOperationException(""{4}"")
            End If
        End Set
    End Property
";

        private const string BufferWrapperWOColumnAccessor_4P =
            @"
    Public WriteOnly Property [{0}]() As {1}
        Set
            Me({2}) = Value
        End Set
    End Property
    Public WriteOnly Property [{0}_IsNull] As Boolean
        Set
            If (value)
                SetNull({2})
            Else
                Throw new InvalidOperationException(""{3}"")
            End If
        End Set
    End Property
";

        private const string ComponentWrapperCreateNewOutputRowsCall =
            @"
        CreateNewOutputRows()
";

        private const string ComponentWrapperCreateNewOutputRowsDecl =
            @"
    Public Overridable Sub CreateNewOutputRows()
    End Sub
";

        private const string ComponentWrapperFinishOutputsCall =
            @"
        FinishOutputs()
        MarkOutputsFinished()
";

        private const string ComponentWrapperFinishOutputsHeader =
            @"
    Public Overridable Sub FinishOutputs()
    End Sub

    Private Sub MarkOutputsFinished()
";

        private const string ComponentWrapperHeader =
             @"' THIS IS AUTO-GENERATED CODE THAT WILL BE OVERWRITTEN! DO NOT EDIT!
' This is WelreRio Script Component Plus Extended Script
' Microsoft SQL Server Integration Services component wrapper
' This module defines the base class for your component
' THIS IS AUTO-GENERATED CODE THAT WILL BE OVERWRITTEN! DO NOT EDIT!

Imports System
Imports System.Data
Imports Microsoft.SqlServer.Dts.Pipeline
Imports Microsoft.SqlServer.Dts.Pipeline.Wrapper
Imports Microsoft.SqlServer.Dts.Runtime.Wrapper
Imports WelreRio.SqlServer.SSIS

<CLSCompliant(False)> _
Public Class UserComponent
    Inherits ScriptComponentPlus

    Public Connections As New Connections(Me)
    Public Variables As New Variables(Me)
";

        private const string ComponentWrapperInputsFinishedDecl =
            @"
    Dim InputsFinished As Integer = 0
";

        private const string ComponentWrapperOutputBufferDecl_1P =
            @"
    Public {0}Buffer As {0}Buffer
";

        // <see cref="ComponentWrapperPrimeOutputHeader"/>
        private const string ComponentWrapperPrimeOutputForLoopEnd =
            @"        Next
";
        // <see cref="ComponentWrapperPrimeOutputForLoop"/>
        private const string ComponentWrapperPrimeOutputHeader =
            @"
    Public Overrides Sub PrimeOutput(ByVal Outputs As Integer, ByVal OutputIDs() As Integer, ByVal Buffers() As PipelineBuffer)

        For I As Integer = 0 To Outputs - 1
";

        private const string ComponentWrapperProcessInputFinish_1P =
            @"
        If Buffer.EndOfRowset Then
            InputsFinished = InputsFinished + 1
            If InputsFinished = {0} Then
                FinishOutputs()
                MarkOutputsFinished()
            End If
        End If
";

        private const string ComponentWrapperProcessInputHeader =
            @"
    Public Overrides Sub ProcessInput(ByVal InputID As Integer, ByVal Buffer As PipelineBuffer)
";

        private const string ComponentWrapperProcessInputRow_1P =
            @"
    Public Overridable Sub {0}_ProcessInput(ByVal Buffer As {0}Buffer)

        While Buffer.NextRow()
            {0}_ProcessInputRow(Buffer)
        End While

    End Sub

    Public Overridable Sub {0}_ProcessInputRow(ByVal Row As {0}Buffer)

    End Sub
";

        private const string ConnectionsWrapperHeader =
            @"
Public Class Connections

    Dim ParentComponent As ScriptComponent

    <CLSCompliant(False)> _
    Public Sub New(ByVal Component As ScriptComponent)
        ParentComponent = Component
    End Sub
";

        private const string ConnectionsWrapperProperty_2P =
            @"
    Public ReadOnly Property {0}() As IDTSConnectionManager100
        Get
            Return ParentComponent.ComponentMetaData.RuntimeConnectionCollection(""{1}"").ConnectionManager
        End Get
    End Property
";

        private const string EndClassTrailer =
            @"
End Class
";

        private const string EndSubTrailer =
            @"
    End Sub
";

        private const string FinishOutputCall_1P =
            @"
        If {0}Buffer IsNot Nothing Then
            {0}Buffer.SetEndOfRowset
            {0}Buffer = Nothing
        End If
";

        private const string PostExecuteOverride =
            @"
    Public Overrides Sub PostExecute()
        MyBase.PostExecute()
        '
        ' Add your code here for postprocessing or remove if not needed
        ' You can set read/write variables here, for example:
        ' Me.Variables.MyIntVar = 100
        '
    End Sub
";

        private const string PreExecuteOverride =
            @"
    Public Overrides Sub PreExecute()
        MyBase.PreExecute()
        '
        ' Add your code here for preprocessing or remove if not needed
        '
    End Sub
";

        private const string PrimeOutputStore_2P =
            @"            If OutputIDs(I) = MyBase.ComponentMetaData.OutputCollection(""{0}"").ID Then
                {1}Buffer = New {1}Buffer(Me, OutputIDs(I), False, Buffers(I))
            End If
";

        private const string ProcessInputCall_2P =
            @"
        If InputID = MyBase.ComponentMetaData.InputCollection(""{0}"").ID Then
            {1}_ProcessInput(New {1}Buffer(Me, InputID, True, Buffer))
        End If
";

        private const string ScriptMainHeader =
            @"' Microsoft SQL Server Integration Services Script Component
' This is WelreRio Script Component Plus Extended Script
' Write scripts using {0}.
' ScriptMain is the entry point class of the script.

Imports System
Imports System.Data
Imports System.Math
Imports Microsoft.SqlServer.Dts.Pipeline.Wrapper
Imports Microsoft.SqlServer.Dts.Runtime.Wrapper

<Microsoft.SqlServer.Dts.Pipeline.SSISScriptComponentEntryPointAttribute> _
<CLSCompliant(False)> _
Public Class ScriptMain
    Inherits UserComponent
";

        private const string GetBufferValueDefaultConverter_2P =
            @"CType(Me({0}), {1})";

        private const string GetBufferValueTypedConverter_2P =
            @"Buffer.{0}(Me.BufferColumnIndexes({1}))";

        private const string UserCreateNewOutputRows =
            @"
    Public Overrides Sub CreateNewOutputRows()
        '
        ' Add rows by calling the AddRow method on the member variable named ""<Output Name>Buffer"".
        ' For example, call MyOutputBuffer.AddRow() if your output was named ""MyOutput"".
        '
    End Sub
";

        private const string UserProcessInputRow_1P =
            @"
    Public Overrides Sub {0}_ProcessInputRow(ByVal Row As {0}Buffer)
        '
        ' Add your code here
        '
    End Sub
";

        private const string VariablesWrapperHeader =
            @"
Public Class Variables

    Dim ParentComponent As ScriptComponent

    <CLSCompliant(False)> _
    Public Sub New(ByVal Component As ScriptComponent)
        ParentComponent = Component
    End Sub
";

        private const string VariablesWrapperROProperty_3P =
            @"
    Public ReadOnly Property [{0}]() As {2}
        Get
            Return CType(ParentComponent.ReadOnlyVariables(""{1}"").Value, {2})
        End Get
    End Property
";

        private const string VariablesWrapperRWProperty_3P =
            @"
    Public Property [{0}]() As {2}
        Get
            Return CType(ParentComponent.ReadWriteVariables(""{1}"").Value, {2})
        End Get
        Set
            ParentComponent.ReadWriteVariables(""{1}"").Value = Value
        End Set
    End Property
";

        private const string StaticInputColumns_1P =
@"
    Public Overrides ReadOnly Property StaticInputColumns() As String()
        Get
            Return New String() {{{0}}}
        End Get
    End Property
";

        private const string StaticOutputColumns_1P =
@"
    Public Overrides ReadOnly Property StaticOutputColumns() As String()
        Get
            Return New String() {{{0}}}
        End Get
    End Property
";

        private const string ExclusionOutputDecl_1P =
@"
    Dim {0}OutputID As Integer";

        private const string ExclusionOutputAssign_2P =
@"
        {0}OutputID = Component.ComponentMetaData.OutputCollection(""{1}"").ID";

#endregion

#region Type Conversion Tables



        private static Hashtable VbTypeConverterAccessorTable;
        private static Hashtable VbTypeTable;

#endregion

#region Code Generation Methods

        public override string ConvertPipelineBufferValueToScriptType(DataType dataType, int nRowIndex)
        {
            Object accessor = VbTypeConverterAccessorTable[dataType];
            if (accessor != null)
            {
                return String.Format(CultureInfo.InvariantCulture, GetBufferValueTypedConverter_2P,
                                        accessor as String, nRowIndex);
            }
            else
            {
                return String.Format(CultureInfo.InvariantCulture, GetBufferValueDefaultConverter_2P, nRowIndex, GetScriptDataTypeName(dataType));
            }
        }

        public void GenerateBufferWrapper()
        {
            // Module Header
            AddSnippet(BufferWrapperHeader);

            // Enum all inputs
            IDTSInputCollection100 inputs = ComponentMetaData.InputCollection;
            // Enum all outputs
            IDTSOutputCollection100 outputs = ComponentMetaData.OutputCollection;

            foreach (IDTSInput100 input in inputs)
            {
                // Preprocess names
                String inputName = MakeSymbolName(input.Name);
                String exclusionOutputDefine, exclusionOutputAssign;
                _GetExclusionOutputDefinition(input.ID, outputs, out exclusionOutputDefine, out exclusionOutputAssign);

                // Input buffer class header
                AddSnippet(String.Format(CultureInfo.InvariantCulture, 
                            BufferWrapperClassHeader_3P, inputName, exclusionOutputDefine, exclusionOutputAssign));

                // Input properties
                string staticInputColumns = string.Empty;
                IDTSInputColumnCollection100 inputCollection = input.InputColumnCollection;
                int indexedColumn = inputCollection.Count;
                for (int i = 0; i < indexedColumn; ++i)
                {
                    IDTSInputColumn100 column = inputCollection[i];
                    DTSUsageType usage = column.UsageType;
                    if (usage == DTSUsageType.UT_IGNORED)
                        continue;

                    switch (usage)
                    {
                    case DTSUsageType.UT_READWRITE:
                        AddSnippet(String.Format(CultureInfo.InvariantCulture, BufferWrapperRWColumnAccessor_5P,
                            MakeSymbolName(column.Name), // 0 - Generated accessor name
                            GetScriptDataTypeName(column.DataType), // 1 - Generated accessor type
                            i, // 2 - Index of the column in buffer
                            ConvertPipelineBufferValueToScriptType(column.DataType, i), // 3 - Getter Value
                            Res.ScriptComponentPlus.Invalid_SetIsNull_False)); // 4 - Invalid SetIsNull exception
                        break;
                    case DTSUsageType.UT_READONLY:
                        AddSnippet(String.Format(CultureInfo.InvariantCulture, BufferWrapperROColumnAccessor_4P,
                            MakeSymbolName(column.Name), // 0 - Generated accessor name
                            GetScriptDataTypeName(column.DataType), // 1 - Generated accessor type
                            i, // 2 - Index of the column in buffer
                            ConvertPipelineBufferValueToScriptType(column.DataType, i))); // 3 - Getter Value
                        break;
                    }

                    if (!string.IsNullOrEmpty(staticInputColumns))
                        staticInputColumns += ", ";
                    staticInputColumns += string.Format("\"{0}\"", column.Name);
                }

                AddSnippet(string.Format(CultureInfo.InvariantCulture, StaticInputColumns_1P, staticInputColumns));

                // Output properties
                string staticOutputColumns = string.Empty;
                foreach (IDTSOutput100 output in outputs)
                {
                    if (output.SynchronousInputID != input.ID)
                        continue;

                    IDTSOutputColumnCollection100 outputCollection = output.OutputColumnCollection;
                    int columnOffset = outputCollection.Count;
                    for (int i = 0; i < columnOffset; ++i)
                    {
                        IDTSOutputColumn100 column = outputCollection[i];
                        String columnName = MakeSymbolName(column.Name); // 0 - Generated accessor name
                        if (IsBlobColumnType(column.DataType))
                        {
                            AddSnippet(String.Format(CultureInfo.InvariantCulture, 
                                BufferWrapperRWColumnAccessor_5P, columnName,
                                GetScriptDataTypeName(column.DataType), // 1 - Generated accessor type
                                indexedColumn + i, // 2 - Index of the column in buffer
                                ConvertPipelineBufferValueToScriptType(column.DataType, indexedColumn + i), // 3 - Getter Value
                                Res.ScriptComponentPlus.Invalid_SetIsNull_False)); // 4 - Invalid SetIsNull exception
                        }
                        else
                        {
                            AddSnippet(String.Format(CultureInfo.InvariantCulture, BufferWrapperWOColumnAccessor_4P,
                                columnName, // 0 - Generated accessor name
                                GetScriptDataTypeName(column.DataType), // 1 - Generated accessor type
                                indexedColumn + i, // 2 - Index of the column in buffer
                                Res.ScriptComponentPlus.Invalid_SetIsNull_False)); // 3 - Invalid SetIsNull exception
                        }

                        if (!string.IsNullOrEmpty(staticOutputColumns))
                            staticOutputColumns += ", ";
                        staticOutputColumns += string.Format("\"{0}\"", column.Name);
                    }
                    indexedColumn += columnOffset;

                    // Direct row calls
                    if (output.ExclusionGroup != 0)
                    {
                        AddSnippet(
                            String.Format(CultureInfo.InvariantCulture, BufferWrapperDirectRow_1P, MakeSymbolName(output.Name)));
                    }
                }

                AddSnippet(string.Format(CultureInfo.InvariantCulture, StaticOutputColumns_1P, staticOutputColumns));

                // Input class methods
                AddSnippet(BufferWrapperInputMethods);

                // Buffer class trailer
                AddSnippet(EndClassTrailer);
            }

            // Enum all sources
            foreach (IDTSOutput100 output in outputs)
            {
                if (output.SynchronousInputID != 0)
                    continue;

                // Preprocess names
                String outputName = MakeSymbolName(output.Name);

                // Input buffer class header
                AddSnippet(String.Format(CultureInfo.InvariantCulture, BufferWrapperClassHeader_3P, outputName, String.Empty, String.Empty));

                string staticOutputColumns = string.Empty;
                AddSnippet(string.Format(CultureInfo.InvariantCulture, StaticInputColumns_1P, string.Empty));

                // Ouptut propertites
                IDTSOutputColumnCollection100 outputCollection = output.OutputColumnCollection;
                int numOfOutputs = outputCollection.Count;
                for (int i = 0; i < numOfOutputs; ++i)
                {
                    string accessor;
                    IDTSOutputColumn100 column = outputCollection[i];
                    String columnName = MakeSymbolName(column.Name); // 0 - Generated accessor name
                    if (IsBlobColumnType(column.DataType))
                    {
                        accessor = String.Format(CultureInfo.InvariantCulture, BufferWrapperROColumnAccessor_4P,
                            columnName, // 0 - Generated accessor name
                            GetScriptDataTypeName(column.DataType), // 1 - Generated accessor type
                            i, // 2 - Index of the column in buffer
                            ConvertPipelineBufferValueToScriptType(column.DataType, i)); // 3 - Getter Value
                    }
                    else
                    {
                        accessor = String.Format(CultureInfo.InvariantCulture, BufferWrapperWOColumnAccessor_4P,
                            columnName, // 0 - Generated accessor name
                            GetScriptDataTypeName(column.DataType), // 1 - Generated accessor type
                            i, // 2 - Index ot the column in buffer
                            Res.ScriptComponentPlus.Invalid_SetIsNull_False); // 3 - Invalid SetIsNull exception
                    }

                    AddSnippet(accessor);
                    if (!string.IsNullOrEmpty(staticOutputColumns))
                        staticOutputColumns += ", ";
                    staticOutputColumns += string.Format("\"{0}\"", column.Name);
                }

                AddSnippet(string.Format(CultureInfo.InvariantCulture, StaticOutputColumns_1P, staticOutputColumns));

                // Output buffer class methods
                AddSnippet(BufferWrapperOutputMethods);

                // Buffer class trailer
                AddSnippet(EndClassTrailer);
            }
        }

        public override void GenerateCodeModules(out string[] moduleNames, out string[] moduleValues)
        {
            moduleNames = new String[2];
            moduleValues = new String[2];

            // Buffer Wrapper Module
            GenerateBufferWrapper();
            moduleNames[0] = "BufferWrapper";
            moduleValues[0] = GetCode();
            Reset();

            // Component Wrapper Module
            GenerateComponentWrapper();
            moduleNames[1] = "ComponentWrapper";
            moduleValues[1] = GetCode();
            Reset();
        }

        public void GenerateComponentWrapper()
        {
            // Module Header
            AddSnippet(ComponentWrapperHeader);

            IDTSInputCollection100 inputs = ComponentMetaData.InputCollection;
            Boolean haveInputs = (inputs.Count != 0);

            IDTSOutputCollection100 outputs = ComponentMetaData.OutputCollection;
            Boolean haveSyncOutputs = false;
            foreach (IDTSOutput100 iter in outputs)
            {
                if (iter.SynchronousInputID == 0)
                {
                    haveSyncOutputs = true;

                    String outputName = MakeSymbolName(iter.Name);
                    AddSnippet(String.Format(CultureInfo.InvariantCulture, ComponentWrapperOutputBufferDecl_1P, outputName));
                }

            }

            // Add input status tracking
            if (haveSyncOutputs)
            {
                if (haveInputs)
                {
                    AddSnippet(ComponentWrapperInputsFinishedDecl);
                }
            }

            // If inputs exist...
            if (haveInputs)
            {
                // Regenerate ProcessInput
                AddSnippet(ComponentWrapperProcessInputHeader);
                Int32 nInputsAttached = 0;
                foreach (IDTSInput100 iter in inputs)
                {
                    if (iter.IsAttached)
                    {
                        nInputsAttached++;
                    }

                    String inputName = MakeSymbolName(iter.Name);
                    AddSnippet(
                        string.Format(CultureInfo.InvariantCulture, ProcessInputCall_2P, iter.Name, inputName));
                }
                // If synchronous outputs, then make an end of rowset check
                if (haveSyncOutputs)
                {
                    AddSnippet(
                        string.Format(CultureInfo.InvariantCulture, ComponentWrapperProcessInputFinish_1P, nInputsAttached));
                }
                // Fall off..
                AddSnippet(EndSubTrailer);
            }
            // Add output status finish
            if (haveSyncOutputs)
            {
                AddSnippet(ComponentWrapperFinishOutputsHeader);
                foreach (IDTSOutput100 iter in outputs)
                {
                    if (iter.SynchronousInputID != 0)
                        continue;

                    String outputName = MakeSymbolName(iter.Name);
                    AddSnippet(String.Format(CultureInfo.InvariantCulture, FinishOutputCall_1P, outputName));
                }
                AddSnippet(EndSubTrailer);

                // Regenerate PrimeOutput
                AddSnippet(ComponentWrapperPrimeOutputHeader);
                foreach (IDTSOutput100 iter in outputs)
                {
                    if (iter.SynchronousInputID != 0)
                        continue;

                    String outputName = MakeSymbolName(iter.Name);
                    AddSnippet(string.Format(CultureInfo.InvariantCulture, PrimeOutputStore_2P, iter.Name, outputName));
                }
                AddSnippet(ComponentWrapperPrimeOutputForLoopEnd);
                AddSnippet(ComponentWrapperCreateNewOutputRowsCall);
                if (!haveInputs) // Source output prime output and finish
                {
                    AddSnippet(ComponentWrapperFinishOutputsCall);
                }
                AddSnippet(EndSubTrailer);

                // Outputs Add Rows
                AddSnippet(ComponentWrapperCreateNewOutputRowsDecl);
            }
            if (haveInputs)
            {
                // Each input have ProcessInput stuff
                foreach (IDTSInput100 iter in inputs)
                {
                    String inputName = MakeSymbolName(iter.Name);
                    AddSnippet(string.Format(CultureInfo.InvariantCulture, ComponentWrapperProcessInputRow_1P, inputName));
                }
            }

            // Class trailer
            AddSnippet(EndClassTrailer);

            // Always add the connections and variables wrappers...
            GenerateConnectionsWrapper();
            GenerateVariablesWrapper();
        }

        public override void GenerateMainModule(out string moduleValue)
        {
            GenerateMainModule();
            moduleValue = GetCode();
            Reset();
        }

        public String GetBufferWrapperCode()
        {
            GenerateBufferWrapper();
            String tmp = GetCode();
            Reset();
            return tmp;
        }

        public String GetComponentWrapperCode()
        {
            GenerateComponentWrapper();
            String tmp = GetCode();
            Reset();
            return tmp;
        }

        public override String GetInternalLanguageID()
        {
            return "VisualBasic";
        }

        public override String GetProjectExtensionString()
        {
            return ".vbproj";
        }

        public override String GetScriptDataTypeName(DataType dataType)
        {
            Object typeName = VbTypeTable[dataType];
            if (typeName != null)
            {
                return (string)typeName;
            }

            return Res.ScriptComponentPlus.UnsupportedType;
        }

        public override String GetSourceFileExtensionString()
        {
            return ".vb";
        }

        public override String GetUserLanguageID()
        {
            return VSTAScriptLanguages.GetDisplayName(GetInternalLanguageID());
        }

        public override void InitTypeTables()
        {
            // Call parent init
            base.InitTypeTables();

#region VB Type name 

            if (VbTypeTable == null)
            {
                lock (GetType())
                {
                    if (VbTypeTable == null)
                    {
                        VbTypeTable = new Hashtable();
                        // Individual mappings
                        VbTypeTable.Add(DataType.DT_I2, "Int16");
                        VbTypeTable.Add(DataType.DT_I4, "Int32");
                        VbTypeTable.Add(DataType.DT_R4, "Single");
                        VbTypeTable.Add(DataType.DT_R8, "Double");
                        VbTypeTable.Add(DataType.DT_CY, "Decimal");
                        VbTypeTable.Add(DataType.DT_FILETIME, "DateTime");
                        VbTypeTable.Add(DataType.DT_DATE, "DateTime");
                        VbTypeTable.Add(DataType.DT_BOOL, "Boolean");
                        VbTypeTable.Add(DataType.DT_NUMERIC, "Decimal");
                        VbTypeTable.Add(DataType.DT_I1, "SByte");
                        VbTypeTable.Add(DataType.DT_UI1, "Byte");
                        VbTypeTable.Add(DataType.DT_UI2, "UInt16");
                        VbTypeTable.Add(DataType.DT_UI4, "UInt32");
                        VbTypeTable.Add(DataType.DT_I8, "Int64");
                        VbTypeTable.Add(DataType.DT_UI8, "UInt64");
                        VbTypeTable.Add(DataType.DT_GUID, "Guid");
                        VbTypeTable.Add(DataType.DT_STR, "String");
                        VbTypeTable.Add(DataType.DT_WSTR, "String");
                        VbTypeTable.Add(DataType.DT_DECIMAL, "Decimal");
                        VbTypeTable.Add(DataType.DT_DBTIMESTAMP, "DateTime");
                        VbTypeTable.Add(DataType.DT_DBTIME, "TimeSpan");
                        VbTypeTable.Add(DataType.DT_DBTIME2, "TimeSpan");
                        VbTypeTable.Add(DataType.DT_DBDATE, "DateTime");
                        VbTypeTable.Add(DataType.DT_DBTIMESTAMP2, "DateTime");
                        VbTypeTable.Add(DataType.DT_DBTIMESTAMPOFFSET, "DateTimeOffset");
                        // All blobs are the same
                        VbTypeTable.Add(DataType.DT_TEXT, "BlobColumn");
                        VbTypeTable.Add(DataType.DT_NTEXT, "BlobColumn");
                        VbTypeTable.Add(DataType.DT_IMAGE, "BlobColumn");
                        VbTypeTable.Add(DataType.DT_BYTES, "Byte()");
                    }
                }
            }

#endregion

#region VB Type Convert

            if (VbTypeConverterAccessorTable == null)
            {
                lock (GetType())
                {
                    if (VbTypeConverterAccessorTable == null)
                    {
                        VbTypeConverterAccessorTable = new Hashtable();
                        // Individual mappings
                        VbTypeConverterAccessorTable.Add(DataType.DT_I2, "GetInt16");
                        VbTypeConverterAccessorTable.Add(DataType.DT_I4, "GetInt32");
                        VbTypeConverterAccessorTable.Add(DataType.DT_R4, "GetSingle");
                        VbTypeConverterAccessorTable.Add(DataType.DT_R8, "GetDouble");
                        VbTypeConverterAccessorTable.Add(DataType.DT_CY, "GetDecimal");
                        VbTypeConverterAccessorTable.Add(DataType.DT_FILETIME, "GetDateTime");
                        VbTypeConverterAccessorTable.Add(DataType.DT_DATE, "GetDateTime");
                        VbTypeConverterAccessorTable.Add(DataType.DT_BOOL, "GetBoolean");
                        VbTypeConverterAccessorTable.Add(DataType.DT_NUMERIC, "GetDecimal");
                        VbTypeConverterAccessorTable.Add(DataType.DT_I1, "GetSByte");
                        VbTypeConverterAccessorTable.Add(DataType.DT_UI1, "GetByte");
                        VbTypeConverterAccessorTable.Add(DataType.DT_UI2, "GetUInt16");
                        VbTypeConverterAccessorTable.Add(DataType.DT_UI4, "GetUInt32");
                        VbTypeConverterAccessorTable.Add(DataType.DT_I8, "GetInt64");
                        VbTypeConverterAccessorTable.Add(DataType.DT_UI8, "GetUInt64");
                        VbTypeConverterAccessorTable.Add(DataType.DT_GUID, "GetGuid");
                        VbTypeConverterAccessorTable.Add(DataType.DT_STR, "GetString");
                        VbTypeConverterAccessorTable.Add(DataType.DT_WSTR, "GetString");
                        VbTypeConverterAccessorTable.Add(DataType.DT_DECIMAL, "GetDecimal");
                        VbTypeConverterAccessorTable.Add(DataType.DT_DBDATE, "GetDate");
                        VbTypeConverterAccessorTable.Add(DataType.DT_DBTIME, "GetTime");
                        VbTypeConverterAccessorTable.Add(DataType.DT_DBTIME2, "GetTime");
                        VbTypeConverterAccessorTable.Add(DataType.DT_DBTIMESTAMP, "GetDateTime");
                        VbTypeConverterAccessorTable.Add(DataType.DT_DBTIMESTAMP2, "GetDateTime");
                        VbTypeConverterAccessorTable.Add(DataType.DT_DBTIMESTAMPOFFSET, "GetDateTimeOffset");
                        VbTypeConverterAccessorTable.Add(DataType.DT_BYTES, "GetBytes");
                    }
                }
            }

#endregion
        }

        private void GenerateConnectionsWrapper()
        {
            // Wrapper header
            AddSnippet(ConnectionsWrapperHeader);

            // Enum all connections
            foreach (IDTSRuntimeConnection100 iter in ComponentMetaData.RuntimeConnectionCollection)
            {
                String connName = MakeSymbolName(iter.Name);
                AddSnippet(
                    string.Format(CultureInfo.InvariantCulture, ConnectionsWrapperProperty_2P, connName, iter.Name));
            }

            // End of class
            AddSnippet(EndClassTrailer);
        }

        private void GenerateMainModule()
        {
            // User source code module header
            AddSnippet(string.Format(CultureInfo.InvariantCulture, ScriptMainHeader, GetUserLanguageID()));

            // PreProcess
            GeneratePreExecuteOverride();

            // PostProcess
            GeneratePostExecuteOverride();

            // Target input
            foreach (IDTSInput100 iter in ComponentMetaData.InputCollection)
            {
                String inputName = MakeSymbolName(iter.Name);
                AddSnippet(String.Format(CultureInfo.InvariantCulture, UserProcessInputRow_1P, inputName));
            }

            // Source output
            Boolean haveSyncOutputs = false;
            IDTSOutputCollection100 outputs = ComponentMetaData.OutputCollection;
            foreach (IDTSOutput100 iter in outputs)
            {
                if (iter.SynchronousInputID == 0)
                {
                    haveSyncOutputs = true;
                    break;
                }
            }

            // If any sync outputs detected in this component, throw gen code
            if (haveSyncOutputs)
            {
                AddSnippet(UserCreateNewOutputRows);
            }

            // Fall off
            AddSnippet(EndClassTrailer);
        }

        private void GeneratePostExecuteOverride()
        {
            // No members to access yet
            AddSnippet(PostExecuteOverride);
        }

        private void GeneratePreExecuteOverride()
        {
            // No members to access yet
            AddSnippet(PreExecuteOverride);
        }

        private void GenerateVariablesWrapper()
        {
            // Wrapper header
            AddSnippet(VariablesWrapperHeader);

            // Get read only variables
            String readOnly = (String)ComponentMetaData.CustomPropertyCollection["ReadOnlyVariables"].Value;

            // Get read write variables
            String readWrite = (String)ComponentMetaData.CustomPropertyCollection["ReadWriteVariables"].Value;

            // Build list of read only variables
            IDTSVariables100 variables = null;

            if (!string.IsNullOrEmpty(readOnly))
            {
                string[] readOnlyStrings = readOnly.Split(',');
                VariableDispenser.Reset();
                foreach (string variableName in readOnlyStrings)
                {
                    VariableDispenser.LockForRead(variableName.Trim());
                }
                VariableDispenser.GetVariables(out variables);

                // Process each variable
                foreach (IDTSVariable100 iter in variables)
                {
                    // Code name
                    String codeName = MakeSymbolName(((IDTSName100)iter).Name);

                    // Code Type
                    String typeName = GetTypeCodeName(Type.GetTypeCode(iter.Value.GetType()));

                    // Append this readonly variable
                    AddSnippet(string.Format(CultureInfo.InvariantCulture, VariablesWrapperROProperty_3P, codeName, ((IDTSName100)iter).Name, typeName));
                }

                // Unlock
                variables.Unlock();
                variables = null;
            }

            if (!string.IsNullOrEmpty(readWrite))
            {
                // Build list of read write variables
                string[] readWriteStrings = readWrite.Split(',');
                VariableDispenser.Reset();
                foreach (string variableName in readWriteStrings)
                {
                    VariableDispenser.LockForRead(variableName.Trim());
                }
                VariableDispenser.GetVariables(out variables);

                // Process each variable
                foreach (IDTSVariable100 iter in variables)
                {
                    // Code name
                    String codeName = MakeSymbolName(((IDTSName100)iter).Name);

                    // Code Type
                    String typeName = GetTypeCodeName(Type.GetTypeCode(iter.Value.GetType()));

                    // Append this read write variable
                    AddSnippet(string.Format(CultureInfo.InvariantCulture, VariablesWrapperRWProperty_3P, codeName, ((IDTSName100)iter).Name, typeName));
                }

                // Unlock
                variables.Unlock();
                variables = null;
            }

            // End of class
            AddSnippet(EndClassTrailer);
        }

        private void _GetExclusionOutputDefinition(int inputID, IDTSOutputCollection100 outputs, out String exclusionOutputDefine, out String exclusionOutputAssign)
        {
            exclusionOutputDefine = string.Empty;
            exclusionOutputAssign = string.Empty;

            foreach (IDTSOutput100 output in outputs)
            {
                if (output.SynchronousInputID != inputID)
                    continue;

                if (output.ExclusionGroup == 0)
                    continue;

                String outputName = MakeSymbolName(output.Name);
                exclusionOutputDefine += string.Format(ExclusionOutputDecl_1P, outputName);
                exclusionOutputAssign += string.Format(ExclusionOutputAssign_2P, outputName, output.Name);
            }

            // Finish
            if (!string.IsNullOrEmpty(exclusionOutputDefine))
            {
                exclusionOutputDefine += "\r\n";
                exclusionOutputAssign += "\r\n";
            }
        }
#endregion
    }
}
