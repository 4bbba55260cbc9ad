using System;
using System.Collections;
using System.Text;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Dynamically generates the code for a specified script component.
    /// </summary>
    class CodeGenerator
    {
        private ArrayList Snippets = new ArrayList();

        private static Hashtable VbTypeTable;
        private static Hashtable TypeCodeNameTable;
        private IDTSComponentMetaData90 ComponentMetaData;
        private IDTSVariableDispenser90 VariableDispenser;

        #region Buffer wrapper class string snippets

        private const string EndClassTrailer = @"
End Class
";

        private const string BufferWrapperHeader = @"' THIS IS AUTO-GENERATED CODE THAT WILL BE OVERWRITTEN! DO NOT EDIT!
' This is WELRERIO Script Component Plus Extended Script
' Microsoft SQL Server Integration Services buffer wrappers
' This module defines classes for accessing data flow buffers
' THIS IS AUTO-GENERATED CODE THAT WILL BE OVERWRITTEN! DO NOT EDIT!

Imports System
Imports System.Data
Imports Microsoft.SqlServer.Dts.Pipeline
Imports Microsoft.SqlServer.Dts.Pipeline.Wrapper
Imports WelreRio.SqlServer.SSIS
";

        private const string BufferWrapperClassHeader_3P = @"
Public Class {0}Buffer
    Inherits ScriptBufferPlus
{1}
    Public Sub New(ByVal Component As ScriptComponent, ByVal ObjectID As Integer, ByVal IsInput As Boolean, ByVal Buffer As PipelineBuffer)
        MyBase.New(Component, ObjectID, IsInput, Buffer)
{2}    End Sub
";

        //For Output Only Code:
        private const string BufferWrapperOutputMethods = @"
    Public Sub AddRow()
        MyBase.AddRow()
    End Sub

    Public Sub SetEndOfRowset()
        MyBase.SetEndOfRowset()
    End Sub

    Public Function EndOfRowset() As Boolean
        EndOfRowset = MyBase.EndOfRowset
    End Function
";

        //For Input Only Code:
        private const string BufferWrapperInputMethods = @"
    Public Function NextRow() As Boolean
        NextRow = MyBase.NextRow()
    End Function

    Public Function EndOfRowset() As Boolean
        EndOfRowset = MyBase.EndOfRowset
    End Function
";

        private const string BufferWrapperDirectRow_1P = @"
    Public Sub DirectRowTo{0}()
        MyBase.DirectRow({0}OutputID)
    End Sub
";

        private const string BufferWrapperRWColumnAccessor_4P = @"
    Public Property [{0}]() As {1}
        Get
            Return CType(Me({2}), {1})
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
			Throw new InvalidOperationException(""{3}"")
		End If
        End Set
    End Property
";

        private const string BufferWrapperWOColumnAccessor_4P = @"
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

        private const string BufferWrapperROColumnAccessor_3P = @"
    Public ReadOnly Property [{0}]() As {1}
        Get
            Return CType(Me({2}), {1})
        End Get
    End Property
    Public ReadOnly Property [{0}_IsNull] As Boolean
        Get
            Return IsNull({2})
        End Get
    End Property
";

        #endregion

        #region Component wrapper class string snippets

        private const string EndSubTrailer = @"
    End Sub
";

        private const string ComponentWrapperHeader = @"' THIS IS AUTO-GENERATED CODE THAT WILL BE OVERWRITTEN! DO NOT EDIT!
' This is WELRERIO Script Component Plus Extended Script
' Microsoft SQL Server Integration Services component wrapper
' This module defines the base class for your component
' THIS IS AUTO-GENERATED CODE THAT WILL BE OVERWRITTEN! DO NOT EDIT!

Imports System
Imports System.Data
Imports Microsoft.SqlServer.Dts.Pipeline
Imports Microsoft.SqlServer.Dts.Pipeline.Wrapper
Imports Microsoft.SqlServer.Dts.Runtime.Wrapper
Imports WelreRio.SqlServer.SSIS

Public Class UserComponent
    Inherits ScriptComponentPlus

    Public Connections As New Connections(Me)
    Public Variables As New Variables(Me)
";

        private const string ComponentWrapperOutputBufferDeclFormat = @"
    Public {0}Buffer As {0}Buffer
";

        private const string ComponentWrapperInputsFinishedDecl = @"
    Dim InputsFinished As Integer = 0
";

        private const string ComponentWrapperProcessInputHeader = @"
    Public Overrides Sub ProcessInput(ByVal InputID As Integer, ByVal Buffer As PipelineBuffer)
";

        private const string ComponentWrapperProcessInputFinish = @"
        If Buffer.EndOfRowset Then
            InputsFinished = InputsFinished + 1
            If InputsFinished = {0} Then
                FinishOutputs()
                MarkOutputsFinished()
            End If
        End If
";

        private const string ComponentWrapperCreateNewOutputRowsCall = @"
        CreateNewOutputRows()
";

        private const string ComponentWrapperFinishOutputsHeader = @"
    Public Overridable Sub FinishOutputs()
    End Sub

    Private Sub MarkOutputsFinished()
";

        private const string ComponentWrapperFinishOutputsCall = @"
        FinishOutputs()
        MarkOutputsFinished()
";

        private const string ComponentWrapperPrimeOutputHeader = @"
    Public Overrides Sub PrimeOutput(ByVal Outputs As Integer, ByVal OutputIDs() As Integer, ByVal Buffers() As PipelineBuffer)

        For I As Integer = 0 To Outputs - 1
";

        private const string PrimeOutputStore_2P = @"            If OutputIDs(I) = MyBase.ComponentMetaData.OutputCollection(""{0}"").ID Then
                {1}Buffer = New {1}Buffer(Me, OutputIDs(I), False, Buffers(I))
            End If
";

        private const string ComponentWrapperPrimeOutputLoopEnd = @"        Next
";

        private const string ProcessInputCall_2P = @"
        If InputID = MyBase.ComponentMetaData.InputCollection(""{0}"").ID Then
            {1}_ProcessInput(New {1}Buffer(Me, InputID, True, Buffer))
        End If
";

        private const string ComponentWrapperCreateNewOutputRowsDecl = @"
    Public Overridable Sub CreateNewOutputRows()
    End Sub
";

        private const string ComponentWrapperProcessInputRowFormat = @"
    Public Overridable Sub {0}_ProcessInput(ByVal Buffer As {0}Buffer)

        While Buffer.NextRow()
            {0}_ProcessInputRow(Buffer)
        End While

    End Sub

    Public Overridable Sub {0}_ProcessInputRow(ByVal Row As {0}Buffer)

    End Sub
";

        private const string FinishOutputCall_1P = @"
        If {0}Buffer IsNot Nothing Then
            {0}Buffer.SetEndOfRowset
            {0}Buffer = Nothing
        End If
";

        private const string StaticInputColumns_1P = @"
    Public Overrides ReadOnly Property StaticInputColumns() As String()
        Get
            Return New String() {{{0}}}
        End Get
    End Property
";

        private const string StaticOutputColumns_1P = @"
    Public Overrides ReadOnly Property StaticOutputColumns() As String()
        Get
            Return New String() {{{0}}}
        End Get
    End Property
";
        private const string ExclusionOutputDecl_1P = @"
    Dim {0}OutputID As Integer";

        private const string ExclusionOutputAssign_2P = @"
        {0}OutputID = Component.ComponentMetaData.OutputCollection(""{1}"").ID";

        #endregion

        #region Connection wrapper class string snippets

        private const string ConnectionsWrapperHeader = @"
Public Class Connections

    Dim ParentComponent As ScriptComponent

    Public Sub New(ByVal Component As ScriptComponent)
        ParentComponent = Component
    End Sub
";

        private const string ConnectionsWrapperPropertyFormat = @"
    Public ReadOnly Property {0}() As IDTSConnectionManager90
        Get
            Return ParentComponent.ComponentMetaData.RuntimeConnectionCollection(""{1}"").ConnectionManager
        End Get
    End Property
";

        #endregion

        #region Variables wrapper class string snippets

        private const string VariablesWrapperHeader = @"
Public Class Variables

    Dim ParentComponent As ScriptComponent

    Public Sub New(ByVal Component As ScriptComponent)
        ParentComponent = Component
    End Sub
";

        private const string VariablesWrapperROProperty_3P = @"
    Public ReadOnly Property [{0}]() As {2}
        Get
            Return CType(ParentComponent.ReadOnlyVariables(""{1}"").Value, {2})
        End Get
    End Property
";

        private const string VariablesWrapperRWProperty_3P = @"
    Public Property [{0}]() As {2}
        Get
            Return CType(ParentComponent.ReadWriteVariables(""{1}"").Value, {2})
        End Get
        Set
            ParentComponent.ReadWriteVariables(""{1}"").Value = Value
        End Set
    End Property
";

        #endregion

        #region Script Main module string snippets

        private const string ScriptMainHeader = @"' Microsoft SQL Server Integration Services user script component
' This is WELRERIO Script Component Plus Extended Script
' This is your new script component in Microsoft Visual Basic .NET
' ScriptMain is the entrypoint class for script components

Imports System
Imports System.Data
Imports System.Math
Imports Microsoft.SqlServer.Dts.Pipeline.Wrapper
Imports Microsoft.SqlServer.Dts.Runtime.Wrapper

Public Class ScriptMain
    Inherits UserComponent
";

        private const string UserProcessInputRow_1P = @"
    Public Overrides Sub {0}_ProcessInputRow(ByVal Row As {0}Buffer)
        '
        ' Add your code here
        '
    End Sub
";

        private const string UserCreateNewOutputRows = @"
    Public Overrides Sub CreateNewOutputRows()
        '
        ' Add rows by calling AddRow method on member variable called ""<Output Name>Buffer""
        ' E.g., MyOutputBuffer.AddRow() if your output was named ""My Output""
        '
    End Sub
";

        #endregion

        #region Snippet utility functions

        private void AddSnippet(string codeSnippet)
        {
            Snippets.Add(codeSnippet);
        }

        private string GetCode()
        {
            // Get total required length
            int codeLength = 0;
            foreach (string snippet in Snippets)
            {
                codeLength += snippet.Length;
            }

            // Stich snippets into a single string
            StringBuilder codeBuilder = new StringBuilder(codeLength);
            foreach (string snippet in Snippets)
            {
                codeBuilder.Append(snippet);
            }

            return codeBuilder.ToString();
        }

        #endregion

        private string MakeSymbolName(string input)
        {
            StringBuilder sb = new StringBuilder(input.Length);

            for (int rgch = input.Length, ich = 0; ich < rgch; ich++)
            {
                char ch = input[ich];

                if (char.IsLetterOrDigit(ch))
                {
                    sb.Append(ch);
                }
            }

            return sb.ToString();
        }

        private bool IsBlobColumn(DataType dataType)
        {
            return dataType == DataType.DT_NTEXT || dataType == DataType.DT_TEXT || dataType == DataType.DT_IMAGE;
        }

        /*
            Initialize Type Code/Name Hashtable.
            Used to store supported SQLTypes. Key is SQL typecode,
            Value is SQL Types name
        */
        private void InitTypeTables()
        {
            if (VbTypeTable == null)
            {
                lock (GetType())
                {
                    if (VbTypeTable == null)
                    {
                        VbTypeTable = new Hashtable();

                        VbTypeTable.Add(DataType.DT_I2, "Int16");
                        VbTypeTable.Add(DataType.DT_I4, "Int32");
                        VbTypeTable.Add(DataType.DT_R4, "Single");
                        VbTypeTable.Add(DataType.DT_R8, "Double");
                        VbTypeTable.Add(DataType.DT_CY, "Decimal");
                        VbTypeTable.Add(DataType.DT_FILETIME, "DateTime");
                        VbTypeTable.Add(DataType.DT_DATE, "DateTime");
                        VbTypeTable.Add(DataType.DT_BOOL, "Boolean");
                        VbTypeTable.Add(DataType.DT_DECIMAL, "Decimal");
                        VbTypeTable.Add(DataType.DT_I1, "SByte");
                        VbTypeTable.Add(DataType.DT_UI1, "Byte");
                        VbTypeTable.Add(DataType.DT_UI2, "UInt16");
                        VbTypeTable.Add(DataType.DT_UI4, "UInt32");
                        VbTypeTable.Add(DataType.DT_I8, "Int64");
                        VbTypeTable.Add(DataType.DT_UI8, "UInt64");
                        VbTypeTable.Add(DataType.DT_GUID, "Guid");
                        VbTypeTable.Add(DataType.DT_STR, "String");
                        VbTypeTable.Add(DataType.DT_WSTR, "String");
                        VbTypeTable.Add(DataType.DT_NUMERIC, "Decimal");
                        VbTypeTable.Add(DataType.DT_DBDATE, "DateTime");
                        VbTypeTable.Add(DataType.DT_DBTIME, "TimeSpan");
                        VbTypeTable.Add(DataType.DT_DBTIMESTAMP, "DateTime");

                        VbTypeTable.Add(DataType.DT_NTEXT, "BlobColumn");
                        VbTypeTable.Add(DataType.DT_TEXT, "BlobColumn");
                        VbTypeTable.Add(DataType.DT_IMAGE, "BlobColumn");
                        VbTypeTable.Add(DataType.DT_BYTES, "Byte()");
                    }
                }
            }

            if (TypeCodeNameTable == null)
            {
                lock (GetType())
                {
                    if (TypeCodeNameTable == null)
                    {
                        TypeCodeNameTable = new Hashtable();

                        TypeCodeNameTable.Add(TypeCode.Boolean, "Boolean");
                        TypeCodeNameTable.Add(TypeCode.Byte, "Byte");
                        TypeCodeNameTable.Add(TypeCode.Char, "Char");
                        TypeCodeNameTable.Add(TypeCode.DateTime, "DateTime");
                        TypeCodeNameTable.Add(TypeCode.DBNull, "Object");
                        TypeCodeNameTable.Add(TypeCode.Decimal, "Decimal");
                        TypeCodeNameTable.Add(TypeCode.Double, "Double");
                        TypeCodeNameTable.Add(TypeCode.Empty, "Object");
                        TypeCodeNameTable.Add(TypeCode.Int16, "Int16");
                        TypeCodeNameTable.Add(TypeCode.Int32, "Int32");
                        TypeCodeNameTable.Add(TypeCode.Int64, "Int64");
                        TypeCodeNameTable.Add(TypeCode.Object, "Object");
                        TypeCodeNameTable.Add(TypeCode.SByte, "SByte");
                        TypeCodeNameTable.Add(TypeCode.Single, "Single");
                        TypeCodeNameTable.Add(TypeCode.String, "String");
                        TypeCodeNameTable.Add(TypeCode.UInt16, "UInt16");
                        TypeCodeNameTable.Add(TypeCode.UInt32, "UInt32");
                        TypeCodeNameTable.Add(TypeCode.UInt64, "UInt64");

                    }
                }
            }
        }

        /*
            Get corresponding VB Type using SQLType as key
        */
        private string GetVbDataTypeName(DataType dataType)
        {
            object VbName = VbTypeTable[dataType];

            if (VbName != null)
            {
                return (string)VbName;
            }
            else
            {
                return Res.ScriptComponentPlus.UnsupportedType;
            }
        }

        private string GetTypeCodeName(TypeCode typeCode)
        {
            object CodeName = TypeCodeNameTable[typeCode];

            if (CodeName != null)
            {
                return (string)CodeName;
            }
            else
            {
                return Res.ScriptComponentPlus.UnsupportedType;
            }
        }

        public CodeGenerator()
        {
            InitTypeTables();
        }

        public void Initialize(IDTSComponentMetaData90 componentMetaData, IDTSVariableDispenser90 variableDispenser)
        {
            ComponentMetaData = componentMetaData;
            VariableDispenser = variableDispenser;
        }

        public void GenerateMainModule(out string moduleValue)
        {
            GenerateMainModule();
            moduleValue = GetCode();
            Reset();
        }

        public void GenerateCodeModules(out string[] moduleNames, out string[] moduleValues)
        {
            moduleNames  = new string[2];
            moduleValues = new string[2];

            GenerateBufferWrapper();
            moduleNames[0] = "BufferWrapper";
            moduleValues[0] = GetCode();
            Reset();

            GenerateComponentWrapper();
            moduleNames[1] = "ComponentWrapper";
            moduleValues[1] = GetCode();
            Reset();
        }

        public string GetBufferWrapperCode()
        {
            GenerateBufferWrapper();
            string ret = GetCode();
            Reset();
            return ret;
        }

        public string GetComponentWrapperCode()
        {
            GenerateComponentWrapper();
            string ret = GetCode();
            Reset();
            return ret;
        }
        public void GenerateBufferWrapper()
        {
            string temp;

            AddSnippet(BufferWrapperHeader);

            IDTSInputCollection90  Inputs = ComponentMetaData.InputCollection;
            IDTSOutputCollection90 Outputs = ComponentMetaData.OutputCollection;

            foreach (IDTSInput90 input in Inputs)
            {
                string symbolName = MakeSymbolName(input.Name);

                string exclusionOutputDefine;
                string exclusionOutputAssign;

                _GetExclusionOutputDefinition(input.ID, Outputs, out exclusionOutputDefine, out exclusionOutputAssign);

                AddSnippet(string.Format(BufferWrapperClassHeader_3P, symbolName, exclusionOutputDefine, exclusionOutputAssign));

                string clsInputColumns = string.Empty;

                IDTSInputColumnCollection90 inputColumns = input.InputColumnCollection;

                int inputColumnCount = inputColumns.Count;

                for (int i = 0; i < inputColumnCount; i++)
                {
                    IDTSInputColumn90 inputColumn = inputColumns[i];

                    if (inputColumn.UsageType != DTSUsageType.UT_IGNORED) // ignore unused columns
                    {
                        string fieldName = MakeSymbolName(inputColumn.Name);

                        switch (inputColumn.UsageType)
                        {
                            case DTSUsageType.UT_READWRITE:
                                AddSnippet(string.Format(BufferWrapperRWColumnAccessor_4P, fieldName, GetVbDataTypeName(inputColumn.DataType), i, Res.ScriptComponentPlus.Invalid_SetIsNull_False));
                                break;
                            case DTSUsageType.UT_READONLY:
                                AddSnippet(string.Format(BufferWrapperROColumnAccessor_3P, fieldName, GetVbDataTypeName(inputColumn.DataType), i));
                                break;
                        }

                        if (!string.IsNullOrEmpty(clsInputColumns))
                        {
                            clsInputColumns += ", ";
                        }

                        clsInputColumns += string.Format("\"{0}\"", inputColumn.Name);
                    }
                }

                AddSnippet(string.Format(StaticInputColumns_1P, clsInputColumns));

                string syncClsOutputColumns = string.Empty;

                foreach (IDTSOutput90 output in Outputs)
                {
                    if (output.SynchronousInputID == input.ID)
                    {
                        IDTSOutputColumnCollection90 outputColumns = output.OutputColumnCollection;

                        int syncOutputColumnCount = outputColumns.Count;

                        for (int i = 0; i < syncOutputColumnCount; i++)
                        {
                            IDTSOutputColumn90 outputColumn = outputColumns[i];

                            string fieldName = MakeSymbolName(outputColumn.Name);

                            if (outputColumn.DataType == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT ||
                                outputColumn.DataType == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT ||
                                outputColumn.DataType == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_IMAGE)
                            {
                                AddSnippet(string.Format(BufferWrapperRWColumnAccessor_4P, fieldName, GetVbDataTypeName(outputColumn.DataType), inputColumnCount + i, Res.ScriptComponentPlus.Invalid_SetIsNull_False));
                            }
                            else
                            {
                                AddSnippet(string.Format(BufferWrapperWOColumnAccessor_4P, fieldName, GetVbDataTypeName(outputColumn.DataType), inputColumnCount + i, Res.ScriptComponentPlus.Invalid_SetIsNull_False));
                            }

                            if (!string.IsNullOrEmpty(syncClsOutputColumns))
                            {
                                syncClsOutputColumns += ", ";
                            }

                            syncClsOutputColumns += string.Format("\"{0}\"", outputColumn.Name);
                        }

                        inputColumnCount += syncOutputColumnCount;

                        // Generate exclusion group support code if necessary
                        if (output.ExclusionGroup != 0)
                        {
                            string outputName = MakeSymbolName(output.Name);

                            AddSnippet(string.Format(BufferWrapperDirectRow_1P, outputName));
                        }
                    }
                }

                AddSnippet(string.Format(StaticOutputColumns_1P, syncClsOutputColumns));
                AddSnippet(BufferWrapperInputMethods);

                AddSnippet(EndClassTrailer);
            }

            foreach (IDTSOutput90 output in Outputs)
            {
                if (output.SynchronousInputID == 0)
                {
                    string symbolName = MakeSymbolName(output.Name);

                    AddSnippet(string.Format(BufferWrapperClassHeader_3P, symbolName, string.Empty, string.Empty));

                    string clsOutputColumns = string.Empty;

                    AddSnippet(string.Format(StaticInputColumns_1P, string.Empty));

                    IDTSOutputColumnCollection90 outputColumns = output.OutputColumnCollection;

                    for (int i = 0, c = outputColumns.Count; i < c; i++)
                    {
                        IDTSOutputColumn90 outputColumn = outputColumns[i];

                        string fieldName = MakeSymbolName(outputColumn.Name);

                        if (IsBlobColumn(outputColumn.DataType))
                        {
                            temp = string.Format(BufferWrapperROColumnAccessor_3P, fieldName, GetVbDataTypeName(outputColumn.DataType), i);
                        }
                        else
                        {
                            temp = string.Format(BufferWrapperWOColumnAccessor_4P, fieldName, GetVbDataTypeName(outputColumn.DataType), i, Res.ScriptComponentPlus.Invalid_SetIsNull_False);
                        }

                        AddSnippet(temp);

                        if (!string.IsNullOrEmpty(clsOutputColumns))
                        {
                            clsOutputColumns += ", ";
                        }

                        clsOutputColumns += string.Format("\"{0}\"", outputColumn.Name);
                    }

                    AddSnippet(string.Format(StaticOutputColumns_1P, clsOutputColumns));
                    AddSnippet(BufferWrapperOutputMethods);
                    AddSnippet(EndClassTrailer);
                }
            }
        }

        public void GenerateComponentWrapper()
        {
            AddSnippet(ComponentWrapperHeader);

            IDTSInputCollection90 Inputs = ComponentMetaData.InputCollection;
            bool hasInputs = (Inputs.Count > 0);

            IDTSOutputCollection90 Outputs = ComponentMetaData.OutputCollection;

            bool hasUnSyncedOutputs = false;

            foreach (IDTSOutput90 output in Outputs)
            {
                if (output.SynchronousInputID == 0)
                {
                    hasUnSyncedOutputs = true;

                    string symbolName = MakeSymbolName(output.Name);

                    AddSnippet(string.Format(ComponentWrapperOutputBufferDeclFormat, symbolName));
                }
            }

            if (hasUnSyncedOutputs)
            {
                if (hasInputs)
                {
                    AddSnippet(ComponentWrapperInputsFinishedDecl);
                }
            }

            if (hasInputs)
            {
                AddSnippet(ComponentWrapperProcessInputHeader);

                int itemsAttached = 0;
                foreach (IDTSInput90 input in Inputs)
                {
                    if (input.IsAttached)
                    {
                        itemsAttached++;
                    }

                    string symbolName = MakeSymbolName(input.Name);

                    AddSnippet(string.Format(ProcessInputCall_2P, input.Name, symbolName));
                }

                if (hasUnSyncedOutputs)
                {
                    AddSnippet(string.Format(ComponentWrapperProcessInputFinish, itemsAttached));
                }

                AddSnippet(EndSubTrailer);
            }

            if (hasUnSyncedOutputs)
            {
                AddSnippet(ComponentWrapperFinishOutputsHeader);

                foreach (IDTSOutput90 output in Outputs)
                {
                    if (output.SynchronousInputID == 0)
                    {
                        string symbolName = MakeSymbolName(output.Name);

                        AddSnippet(string.Format(FinishOutputCall_1P, symbolName));
                    }
                }

                AddSnippet(EndSubTrailer);

                AddSnippet(ComponentWrapperPrimeOutputHeader);

                foreach (IDTSOutput90 output in Outputs)
                {
                    if (output.SynchronousInputID == 0)
                    {
                        string symbolName = MakeSymbolName(output.Name);

                        AddSnippet(string.Format(PrimeOutputStore_2P, output.Name, symbolName));
                    }
                }

                AddSnippet(ComponentWrapperPrimeOutputLoopEnd);
                AddSnippet(ComponentWrapperCreateNewOutputRowsCall);

                if (!hasInputs)
                {
                    AddSnippet(ComponentWrapperFinishOutputsCall);
                }

                AddSnippet(EndSubTrailer);

                AddSnippet(ComponentWrapperCreateNewOutputRowsDecl);
            }

            if (hasInputs)
            {
                foreach (IDTSInput90 input in Inputs)
                {
                    string symbolName = MakeSymbolName(input.Name);

                    AddSnippet(string.Format(ComponentWrapperProcessInputRowFormat, symbolName));
                }
            }

            AddSnippet(EndClassTrailer);

            GenerateConnectionsWrapper();
            GenerateVariablesWrapper();
        }

        private void GenerateConnectionsWrapper()
        {
            AddSnippet(ConnectionsWrapperHeader);

            foreach (IDTSRuntimeConnection90 runtimeConnection in ComponentMetaData.RuntimeConnectionCollection)
            {
                string symbolName = MakeSymbolName(runtimeConnection.Name);

                AddSnippet(string.Format(ConnectionsWrapperPropertyFormat, symbolName, runtimeConnection.Name));
            }

            AddSnippet(EndClassTrailer);
        }

        private void GenerateVariablesWrapper()
        {
            AddSnippet(VariablesWrapperHeader);

            string readOnlyVariables = (string)ComponentMetaData.CustomPropertyCollection["ReadOnlyVariables"].Value;
            string readWriteVariables = (string)ComponentMetaData.CustomPropertyCollection["ReadWriteVariables"].Value;

            IDTSVariables90 Vars = null;

            if (!string.IsNullOrEmpty(readOnlyVariables))
            {
                string[] varsROList = readOnlyVariables.Split(',');

                VariableDispenser.Reset();

                foreach (string varName in varsROList)
                {
                    VariableDispenser.LockForRead(varName);
                }

                VariableDispenser.GetVariables(ref Vars);

                foreach (IDTSVariable90 var in Vars)
                {
                    string varName = var.Name;
                    string varSymbolName = MakeSymbolName(varName);
                    string valueTypeName = GetTypeCodeName(Type.GetTypeCode(var.Value.GetType()));

                    AddSnippet(string.Format(VariablesWrapperROProperty_3P, varSymbolName, varName, valueTypeName));
                }

                Vars.Unlock();
                Vars = null;
            }

            if (!string.IsNullOrEmpty(readWriteVariables))
            {
                string[] varsRWList = readWriteVariables.Split(',');

                VariableDispenser.Reset();

                foreach (string varName in varsRWList)
                {
                    VariableDispenser.LockForRead(varName);
                }

                VariableDispenser.GetVariables(ref Vars);

                foreach (IDTSVariable90 var in Vars)
                {
                    string varName = var.Name;
                    string varSymbolName = MakeSymbolName(varName);
                    string valueTypeName = GetTypeCodeName(Type.GetTypeCode(var.Value.GetType()));

                    AddSnippet(string.Format(VariablesWrapperRWProperty_3P, varSymbolName, varName, valueTypeName));
                }

                Vars.Unlock();
                Vars = null;
            }

            AddSnippet(EndClassTrailer);
        }

        private void GenerateMainModule()
        {
            AddSnippet(ScriptMainHeader);

            // Provide a dummy ProcessInputRow for each input.
            foreach (IDTSInput90 input in ComponentMetaData.InputCollection)
            {
                string symbolName = MakeSymbolName(input.Name);
                AddSnippet(string.Format(UserProcessInputRow_1P, symbolName));
            }

            IDTSOutputCollection90 Outputs = ComponentMetaData.OutputCollection;

            {
                bool hasUnSyncedOutputs = false;
                foreach (IDTSOutput90 output in Outputs)
                {
                    if (output.SynchronousInputID == 0)
                    {
                        hasUnSyncedOutputs = true;
                        break;
                    }
                }

                if (hasUnSyncedOutputs)
                {
                    AddSnippet(UserCreateNewOutputRows);
                }

                AddSnippet(EndClassTrailer);
            }
        }

        #region Utility functions

        private void _GetExclusionOutputDefinition(int inputID, IDTSOutputCollection90 outputs, out string exclusionOutputDefine, out string exclusionOutputAssign)
        {
            exclusionOutputDefine = string.Empty;
            exclusionOutputAssign = string.Empty;

            foreach (IDTSOutput90 output in outputs)
            {
                if (output.SynchronousInputID == inputID && output.ExclusionGroup != 0)
                {
                    string symbolName = MakeSymbolName(output.Name);

                    exclusionOutputDefine += string.Format(ExclusionOutputDecl_1P, symbolName);
                    exclusionOutputAssign += string.Format(ExclusionOutputAssign_2P, symbolName, output.Name);
                }
            }

            if (!string.IsNullOrEmpty(exclusionOutputDefine))
            {
                exclusionOutputDefine += "\r\n";
                exclusionOutputAssign += "\r\n";
            }
        }

        private void Reset()
        {
            Snippets.Clear();
        }

        #endregion
    }
}
