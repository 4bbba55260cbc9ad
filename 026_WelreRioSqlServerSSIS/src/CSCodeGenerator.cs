namespace WelreRio.SqlServer.SSIS
{
	using System;
	using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
	using Microsoft.SqlServer.Dts.Runtime.Wrapper;
	using System.Globalization;
	using System.Collections;

	internal class CSCodeGenerator : BaseCodeGenerator
	{
		const string BufferWrapperHeader = @"/* THIS IS AUTO-GENERATED CODE THAT WILL BE OVERWRITTEN! DO NOT EDIT!
*  This is WelreRio Script Component Plus Extended Script
*  Microsoft SQL Server Integration Services buffer wrappers
*  This module defines classes for accessing data flow buffers
*  THIS IS AUTO-GENERATED CODE THAT WILL BE OVERWRITTEN! DO NOT EDIT! */



using System;
using System.Data;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using WelreRio.SqlServer.SSIS;
";
		const string BufferWrapperClassHeader_3P =  @"
public class {0}Buffer: ScriptBufferPlus
{{{1}
    public {0}Buffer(ScriptComponent Component, int ObjectID, bool IsInput, PipelineBuffer Buffer)
        : base(Component, ObjectID, IsInput, Buffer)
    {{{2}
    }}
";
		const string BufferWrapperROColumnAccessor_4P =  @"
    public {1} {0}
    {{
        get
        {{
            return {3};
        }}
    }}
    public bool {0}_IsNull
    {{
        get
        {{
            return IsNull({2});
        }}
    }}
";
		const string BufferWrapperRWColumnAccessor_5P = @"
    public {1} {0}
    {{
        get
        {{
            return {3};
        }}
        set
        {{
            this[{2}] = value;
        }}
    }}
    public bool {0}_IsNull
    {{
        get
        {{
            return IsNull({2});
        }}
        set
        {{
            if (value)
            {{
                SetNull({2});
            }}
            else
            {{
                throw new InvalidOperationException(""{4}"");
            }}
        }}
    }}
";
		const string BufferWrapperWOColumnAccessor_4P = @"
    public {1} {0}
    {{
        set
        {{
            this[{2}] = value;
        }}
    }}
    public bool {0}_IsNull
    {{
        set
        {{
            if (value)
            {{
                SetNull({2});
            }}
            else
            {{
                throw new InvalidOperationException(""{3}"");
            }}
        }}
    }}
";
		const string BufferWrapperInputMethods = @"
    new public bool NextRow()
    {
        return base.NextRow();
    }

    new public bool EndOfRowset()
    {
        return base.EndOfRowset();
    }
";
		const string BufferWrapperOutputMethods = @"
    new public void AddRow()
    {
        base.AddRow();
    }

    new public void SetEndOfRowset()
    {
        base.SetEndOfRowset();
    }

    new public bool EndOfRowset()
    {
        return base.EndOfRowset();
    }
";
		const string BufferWrapperDirectRow_1P = @"
    public void DirectRowTo{0}()
    {{
        base.DirectRow({0}OutputID);
    }}
";
		const string ComponentWrapperHeader = @"/* THIS IS AUTO-GENERATED CODE THAT WILL BE OVERWRITTEN! DO NOT EDIT!
*  This is WelreRio Script Component Plus Extended Script
*  Microsoft SQL Server Integration Services component wrapper
*  This module defines the base class for your component
*  THIS IS AUTO-GENERATED CODE THAT WILL BE OVERWRITTEN! DO NOT EDIT! */

using System;
using System.Data;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS;

public class UserComponent: ScriptComponentPlus
{
    public Connections Connections;
    public Variables Variables;
    public UserComponent()
    {
        Connections = new Connections(this);
        Variables = new Variables(this);
    }
";
		const string ComponentWrapperOutputBufferDecl_1P =  @"
    public {0}Buffer {0}Buffer;
";
		const string ComponentWrapperInputsFinishedDecl =  @"
    int InputsFinished = 0;
";
		const string ComponentWrapperProcessInputHeader =  @"
    public override void ProcessInput(int InputID, PipelineBuffer Buffer)
    {
";
		const string ComponentWrapperProcessInputFinish_1P =  @"
        if (Buffer.EndOfRowset)
        {{
            InputsFinished = InputsFinished + 1;
            if (InputsFinished == {0})
            {{
                FinishOutputs();
                MarkOutputsFinished();
            }}
        }}
";
		const string ComponentWrapperFinishOutputsHeader =  @"
    public virtual void FinishOutputs()
    {
    }

    private void MarkOutputsFinished()
    {
";
		const string ComponentWrapperPrimeOutputHeader =  @"
    public override void PrimeOutput(int Outputs, int[] OutputIDs, PipelineBuffer[] Buffers)
    {
       for(int Idx = 0; Idx < Outputs; Idx++)
       {
";
		const string ComponentWrapperPrimeOutputForLoopEnd = 
			"        }\r\n";
		const string ComponentWrapperCreateNewOutputRowsDecl = 
			@"
    public virtual void CreateNewOutputRows()
    {
    }
";
		const string ComponentWrapperCreateNewOutputRowsCall = 
			@"
        CreateNewOutputRows();
";
		const string ComponentWrapperFinishOutputsCall = 
			@"
        FinishOutputs();
        MarkOutputsFinished();
";
		const string ComponentWrapperProcessInputRow_1P =  @"
    public virtual void {0}_ProcessInput({0}Buffer Buffer)
    {{
        while (Buffer.NextRow())
        {{
            {0}_ProcessInputRow(Buffer);
        }}
    }}

    public virtual void {0}_ProcessInputRow({0}Buffer Row)
    {{
    }}
";
		const string ConnectionsWrapperHeader =  @"
public class Connections
{
    ScriptComponent ParentComponent;

    public Connections(ScriptComponent Component)
    {
        ParentComponent = Component;
    }
";
		const string ConnectionsWrapperProperty_2P =  @"
    public IDTSConnectionManager100 {0}
    {{
        get
        {{
            return ParentComponent.ComponentMetaData.RuntimeConnectionCollection[""{1}""].ConnectionManager;
        }}
    }}
";
		const string EndClassTrailer =  @"
}
";
		const string EndSubTrailer = 
			"\r\n    }\r\n";
		const string ScriptMainHeader = @"/* Microsoft SQL Server Integration Services Script Component
*  This is WelreRio Script Component Plus Extended Script
*  Write scripts using {0}.
*  ScriptMain is the entry point class of the script.*/

using System;
using System.Data;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

[Microsoft.SqlServer.Dts.Pipeline.SSISScriptComponentEntryPointAttribute]
public class ScriptMain : UserComponent
{{
";
		const string PreExecuteOverride =  @"
    public override void PreExecute()
    {
        base.PreExecute();
        /*
          Add your code here for preprocessing or remove if not needed
        */
    }
";
		const string PostExecuteOverride =  @"
    public override void PostExecute()
    {
        base.PostExecute();
        /*
          Add your code here for postprocessing or remove if not needed
          You can set read/write variables here, for example:
          Variables.MyIntVar = 100
        */
    }
";
		const string UserCreateNewOutputRows =  @"
    public override void CreateNewOutputRows()
    {
        /*
          Add rows by calling the AddRow method on the member variable named ""<Output Name>Buffer"".
          For example, call MyOutputBuffer.AddRow() if your output was named ""MyOutput"".
        */
    }
";
		const string UserProcessInputRow_1P =  @"
    public override void {0}_ProcessInputRow({0}Buffer Row)
    {{
        /*
          Add your code here
        */
    }}
";
		const string VariablesWrapperHeader =  @"
public class Variables
{
    ScriptComponent ParentComponent;

    public Variables(ScriptComponent Component)
    {
        ParentComponent = Component;
    }
";
		const string VariablesWrapperROProperty_3P =  @"
    public {2} {0}
    {{
        get
        {{
            return ({2})(ParentComponent.ReadOnlyVariables[""{1}""].Value);
        }}
    }}
";
		const string VariablesWrapperRWProperty_3P =  @"
    public {2} {0}
    {{
        get
        {{
            return ({2})(ParentComponent.ReadWriteVariables[""{1}""].Value);
        }}
        set
        {{
            ParentComponent.ReadWriteVariables[""{1}""].Value = value;
        }}
    }}
";
		const string ProcessInputCall_2P =  @"
        if (InputID == this.ComponentMetaData.InputCollection[""{0}""].ID)
        {{
            {1}_ProcessInput(new {1}Buffer(this, InputID, true, Buffer));
        }}
";
		const string PrimeOutputStore_2P =  @"            if (OutputIDs[Idx] == this.ComponentMetaData.OutputCollection[""{0}""].ID)
            {{
                {1}Buffer = new {1}Buffer(this, OutputIDs[Idx], false, Buffers[Idx]);
            }}
";
		const string FinishOutputCall_1P =  @"
        if (null != {0}Buffer)
        {{
            {0}Buffer.SetEndOfRowset();
            {0}Buffer = null;
        }}
";
		const string StaticInputColumns_1P =  @"
    public override string[] StaticInputColumns
    {{
        get {{ return new string[] {{ {0} }}; }}
    }}
";
		const string StaticOutputColumns_1P =  @"
    public override string[] StaticOutputColumns
    {{
        get {{ return new string[] {{ {0} }}; }}
    }}
";
		const string strGetBufferValueDefaultConverter =  @"({1})Buffer[BufferColumnIndexes[{0}]]";
		const string strGetBufferValueTypedConverter =  @"Buffer.{0}(BufferColumnIndexes[{1}])";

		static Hashtable CSTypeConverterAccessorTable = null; // key = DataType, value = accessor method name
		static Hashtable CSTypeTable = null; // key = DataType, value = string
		const string ExclusionOutputDecl_1P = @"
    int {0}OutputID;";
		const string ExclusionOutputAssign_2P = @"
        {0}OutputID = Component.ComponentMetaData.OutputCollection[""{1}""].ID;";

		public override string ConvertPipelineBufferValueToScriptType(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType, int nRowIndex)
		{
			object oTypeConverter = CSTypeConverterAccessorTable[dataType];
			if (oTypeConverter != null)
			{
				return String.Format(CultureInfo.InvariantCulture, strGetBufferValueTypedConverter, oTypeConverter as string, nRowIndex);
			}
			return String.Format(CultureInfo.InvariantCulture, strGetBufferValueDefaultConverter, nRowIndex, GetScriptDataTypeName(dataType));
		}

		public void GenerateBufferWrapper()
		{
			AddSnippet(BufferWrapperHeader);

			// get references to the collections
			IDTSInputCollection100 inputs = ComponentMetaData.InputCollection;
			IDTSOutputCollection100 outputs = ComponentMetaData.OutputCollection;
            
			foreach (IDTSInput100 input in inputs)
			{
				string sClassName = MakeSymbolName(input.Name);
                string exclusionOutputDefine, exclusionOutputAssign;
                _GetExclusionOutputDefinition(input.ID, outputs, out exclusionOutputDefine, out exclusionOutputAssign);
				AddSnippet(String.Format(CultureInfo.InvariantCulture, BufferWrapperClassHeader_3P, sClassName, 
								exclusionOutputDefine, exclusionOutputAssign));

				string bufferColumnIndexes = string.Empty;
				IDTSInputColumnCollection100 inputColumns = input.InputColumnCollection;
				int nColumnCount = inputColumns.Count;
				for (int nInputCol = 0; nInputCol < nColumnCount; nInputCol++)
				{
					IDTSInputColumn100 inputColumn = inputColumns[nInputCol];
					if (inputColumn.UsageType != DTSUsageType.UT_IGNORED)
					{
						string sColumnName = MakeSymbolName(inputColumn.Name);
						switch (inputColumn.UsageType)
						{
							case DTSUsageType.UT_READWRITE:
								AddSnippet(String.Format(CultureInfo.InvariantCulture, BufferWrapperRWColumnAccessor_5P,
												sColumnName, GetScriptDataTypeName(inputColumn.DataType), nInputCol, 
												ConvertPipelineBufferValueToScriptType(inputColumn.DataType, nInputCol), 
												Res.ScriptComponentPlus.Invalid_SetIsNull_False));
								break;
							case DTSUsageType.UT_READONLY:
								AddSnippet(String.Format(CultureInfo.InvariantCulture, BufferWrapperROColumnAccessor_4P,
												sColumnName, GetScriptDataTypeName(inputColumn.DataType), nInputCol, 
												ConvertPipelineBufferValueToScriptType(inputColumn.DataType, nInputCol)));
								break;
							default:
								break;
						}

						if (bufferColumnIndexes.Length > 0)
						{
							bufferColumnIndexes += @", ";
						}
						bufferColumnIndexes += '"' + inputColumn.Name + '"';
					}
				}
				AddSnippet(String.Format(CultureInfo.InvariantCulture, StaticInputColumns_1P, bufferColumnIndexes));

				bufferColumnIndexes = string.Empty;
				// get synchronous outputs, if any
				foreach (IDTSOutput100 output in outputs)
				{
					if (output.SynchronousInputID == input.ID)
					{
						// this output is synchronous to the input, add its column bindings to the 
						// current buffer wrapper class
						IDTSOutputColumnCollection100 outputColumns = output.OutputColumnCollection;
						int nColCount = outputColumns.Count;
						for (int nCol = 0; nCol < nColCount; nCol++)
						{
							IDTSOutputColumn100 outputColumn = outputColumns[nCol];

							string sColumnName = MakeSymbolName(outputColumn.Name);
							if (IsBlobColumnType(outputColumn.DataType))
							{
								AddSnippet(String.Format(CultureInfo.InvariantCulture, BufferWrapperRWColumnAccessor_5P,
												sColumnName, GetScriptDataTypeName(outputColumn.DataType), 
												nColumnCount + nCol, 
												ConvertPipelineBufferValueToScriptType(outputColumn.DataType, nColumnCount + nCol), 
												Res.ScriptComponentPlus.Invalid_SetIsNull_False));
							}
							else
							{
								AddSnippet(String.Format(CultureInfo.InvariantCulture, BufferWrapperWOColumnAccessor_4P,
												sColumnName, GetScriptDataTypeName(outputColumn.DataType), 
												nColumnCount + nCol,
												Res.ScriptComponentPlus.Invalid_SetIsNull_False));
							}

							if (bufferColumnIndexes.Length > 0)
							{
								bufferColumnIndexes += ", ";
							}
							bufferColumnIndexes +='"' + outputColumn.Name + '"';
						}
						nColumnCount += nColCount;
						if (0 != output.ExclusionGroup)
						{
							string name = MakeSymbolName(output.Name);
							AddSnippet(String.Format(CultureInfo.InvariantCulture, BufferWrapperDirectRow_1P, name));
						}
					}
				}
				AddSnippet(String.Format(CultureInfo.InvariantCulture, StaticOutputColumns_1P, bufferColumnIndexes));

				AddSnippet(BufferWrapperInputMethods);
				AddSnippet(EndClassTrailer); // end of the class
			}

			foreach (IDTSOutput100 output in outputs)
			{
				if (0 == output.SynchronousInputID)
				{
					string sClassName = MakeSymbolName(output.Name);
					AddSnippet(String.Format(CultureInfo.InvariantCulture, BufferWrapperClassHeader_3P, sClassName, 
									string.Empty, string.Empty));
					string bufferColumnIndexes = string.Empty;
					AddSnippet(String.Format(CultureInfo.InvariantCulture, StaticInputColumns_1P, string.Empty));
					IDTSOutputColumnCollection100 outputColumns = output.OutputColumnCollection;
					int nROOutputColumnCount = outputColumns.Count;

					for (int nCol = 0; nCol < nROOutputColumnCount; nCol++)
					{
						IDTSOutputColumn100 outputColumn = outputColumns[nCol];
						string sColumnName = MakeSymbolName(outputColumn.Name);
						string strOutputColumn;
						if (IsBlobColumnType(outputColumn.DataType))
						{
							strOutputColumn = String.Format(CultureInfo.InvariantCulture, BufferWrapperROColumnAccessor_4P, sColumnName,
												GetScriptDataTypeName(outputColumn.DataType), nCol, ConvertPipelineBufferValueToScriptType(outputColumn.DataType, nCol));
						}
						else
						{
							strOutputColumn = String.Format(CultureInfo.InvariantCulture, BufferWrapperWOColumnAccessor_4P, sColumnName,
								GetScriptDataTypeName(outputColumn.DataType), nCol, Res.ScriptComponentPlus.Invalid_SetIsNull_False);
						}
                        
						AddSnippet(strOutputColumn);

						if (bufferColumnIndexes.Length > 0)
						{
							bufferColumnIndexes += ", ";
						}

						bufferColumnIndexes += '"' + outputColumn.Name + '"';
					}

					AddSnippet(String.Format(CultureInfo.InvariantCulture, StaticOutputColumns_1P, bufferColumnIndexes));
					AddSnippet(BufferWrapperOutputMethods);
					AddSnippet(EndClassTrailer); // end of the class
				}
			}
		}

		public override void GenerateCodeModules(out string[] moduleNames,  out string[] moduleValues)
		{
			moduleNames = new string[2];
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

		public void GenerateComponentWrapper()
		{
			AddSnippet(ComponentWrapperHeader);

			IDTSInputCollection100 Inputs = ComponentMetaData.InputCollection;
			bool HasInputs = (0 != Inputs.Count);
			IDTSOutputCollection100 Outputs = ComponentMetaData.OutputCollection;
			bool HasSynchronousOutputs = false; // we need to know if it has sync. or async. outputs
			foreach (IDTSOutput100 output in Outputs)
			{
				if (0 == output.SynchronousInputID)
				{
					HasSynchronousOutputs = true;
					string name = MakeSymbolName(output.Name);
					AddSnippet(String.Format(CultureInfo.InvariantCulture, ComponentWrapperOutputBufferDecl_1P, name));
				}
			}
			if (HasSynchronousOutputs)
			{
				if (HasInputs)
				{
					AddSnippet(ComponentWrapperInputsFinishedDecl);
				}
			}
			
			if (HasInputs)
			{
				// generate ProcessInput override
				AddSnippet(ComponentWrapperProcessInputHeader);
				int attachCount = 0;
				foreach (IDTSInput100 input in Inputs)
				{
					if (input.IsAttached == true)
					{
						attachCount++;
					}
					string name = MakeSymbolName(input.Name);
					AddSnippet(String.Format(CultureInfo.InvariantCulture, ProcessInputCall_2P, input.Name, name));
				}
				if (HasSynchronousOutputs)
				{
					AddSnippet(String.Format(CultureInfo.InvariantCulture, ComponentWrapperProcessInputFinish_1P, attachCount));
				}
				AddSnippet(EndSubTrailer);
			}
			if (HasSynchronousOutputs)
			{
				// generate FinishOutputs() method and call it in the right place
				AddSnippet(ComponentWrapperFinishOutputsHeader);
				foreach (IDTSOutput100 output in Outputs)
				{
					if (0 == output.SynchronousInputID)
					{
						string name = MakeSymbolName(output.Name);
						AddSnippet(String.Format(CultureInfo.InvariantCulture, FinishOutputCall_1P, name));
					}
				}
				AddSnippet(EndSubTrailer);

				// generate PrimeOutput
				AddSnippet(ComponentWrapperPrimeOutputHeader);
				foreach (IDTSOutput100 output in Outputs)
				{
					if (0 == output.SynchronousInputID)
					{
						string sName = MakeSymbolName(output.Name);
						AddSnippet(String.Format(CultureInfo.InvariantCulture, PrimeOutputStore_2P, output.Name, sName));
					}
				}
				AddSnippet(ComponentWrapperPrimeOutputForLoopEnd);
				AddSnippet(ComponentWrapperCreateNewOutputRowsCall);
				if (!HasInputs)
				{
					AddSnippet(ComponentWrapperFinishOutputsCall);
				}
				AddSnippet(EndSubTrailer);
                
				// generate blank cover method
				AddSnippet(ComponentWrapperCreateNewOutputRowsDecl);
			}
			if (HasInputs)
			{
				// generate virtual overrides for each input
				foreach (IDTSInput100 input in Inputs)
				{
					string name = MakeSymbolName(input.Name);
					AddSnippet(String.Format(CultureInfo.InvariantCulture, ComponentWrapperProcessInputRow_1P, name));
				}
			}
            
			AddSnippet(EndClassTrailer);   // end of the class

			GenerateConnectionsWrapper();
			GenerateVariablesWrapper();
		}

		public string GetBufferWrapperCode()
		{
			GenerateBufferWrapper();
			string sBufferWrapper = GetCode();
			Reset();

			return sBufferWrapper;
		}

		public string GetComponentWrapperCode()
		{
			GenerateComponentWrapper();
			string sComponentWrapper = GetCode();
			Reset();

			return sComponentWrapper;
		}

		public override string GetInternalLanguageID()
		{
			return "CSharp";
		}

		public override string GetProjectExtensionString()
		{
			return ".csproj";
		}

		public override string GetScriptDataTypeName(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType)
		{
			string sType = CSTypeTable[dataType] as string;
			if (sType != null)
			{
				return sType;
			}
			else
			{
				return Res.ScriptComponentPlus.UnsupportedType;
			}
		}

		public override string GetSourceFileExtensionString()
		{
			return ".cs";
		}

		public override string GetUserLanguageID()
		{
			return Microsoft.SqlServer.VSTAHosting.VSTAScriptLanguages.GetDisplayName(GetInternalLanguageID());
		}

		public override void InitTypeTables()
		{
			//
			// Initialize the string table if it has not already been done
			// since all instances share the same table.
			//
			base.InitTypeTables();
			if (CSTypeTable == null)
			{
				lock (GetType())
				{
					if (CSTypeTable == null)
					{
						//
						// Create and load the table.
						//
						CSTypeTable = new Hashtable();
						CSTypeTable.Add(DataType.DT_I2, "Int16");
						CSTypeTable.Add(DataType.DT_I4, "Int32");
						CSTypeTable.Add(DataType.DT_R4, "Single");
						CSTypeTable.Add(DataType.DT_R8, "Double");
						CSTypeTable.Add(DataType.DT_CY, "Decimal");
						CSTypeTable.Add(DataType.DT_DBTIMESTAMP2, "DateTime");
						CSTypeTable.Add(DataType.DT_DATE, "DateTime");
						CSTypeTable.Add(DataType.DT_BOOL, "Boolean");
						CSTypeTable.Add(DataType.DT_NUMERIC, "Decimal");
						CSTypeTable.Add(DataType.DT_I1, "SByte");
						CSTypeTable.Add(DataType.DT_UI1, "Byte");
						CSTypeTable.Add(DataType.DT_UI2, "UInt16");
						CSTypeTable.Add(DataType.DT_UI4, "UInt32");
						CSTypeTable.Add(DataType.DT_I8, "Int64");
						CSTypeTable.Add(DataType.DT_UI8, "UInt64");
						CSTypeTable.Add(DataType.DT_GUID, "Guid");
						CSTypeTable.Add(DataType.DT_STR, "String");
						CSTypeTable.Add(DataType.DT_WSTR, "String");
						CSTypeTable.Add(DataType.DT_DECIMAL, "Decimal");
						CSTypeTable.Add(DataType.DT_DBDATE, "DateTime");
						CSTypeTable.Add(DataType.DT_DBTIME, "TimeSpan");
						CSTypeTable.Add(DataType.DT_DBTIME2, "TimeSpan");	
						CSTypeTable.Add(DataType.DT_FILETIME, "DateTime");
						CSTypeTable.Add(DataType.DT_DBTIMESTAMP, "DateTime");
						CSTypeTable.Add(DataType.DT_DBTIMESTAMPOFFSET, "DateTimeOffset");

						CSTypeTable.Add(DataType.DT_NTEXT, "BlobColumn");
						CSTypeTable.Add(DataType.DT_TEXT, "BlobColumn");
						CSTypeTable.Add(DataType.DT_IMAGE, "BlobColumn");
						CSTypeTable.Add(DataType.DT_BYTES, "Byte[]");
					}
				}
			}

			if (CSTypeConverterAccessorTable == null)
			{
				lock (GetType())
				{
					if (CSTypeConverterAccessorTable == null)
					{
						CSTypeConverterAccessorTable = new Hashtable();
						CSTypeConverterAccessorTable.Add(DataType.DT_I2, "GetInt16");
						CSTypeConverterAccessorTable.Add(DataType.DT_I4, "GetInt32");
						CSTypeConverterAccessorTable.Add(DataType.DT_R4, "GetSingle");
						CSTypeConverterAccessorTable.Add(DataType.DT_R8, "GetDouble");
						CSTypeConverterAccessorTable.Add(DataType.DT_CY, "GetDecimal");
						CSTypeConverterAccessorTable.Add(DataType.DT_DBTIMESTAMP2, "GetDateTime");
						CSTypeConverterAccessorTable.Add(DataType.DT_DATE, "GetDateTime");
						CSTypeConverterAccessorTable.Add(DataType.DT_BOOL, "GetBoolean");
						CSTypeConverterAccessorTable.Add(DataType.DT_NUMERIC, "GetDecimal");
						CSTypeConverterAccessorTable.Add(DataType.DT_I1, "GetSByte");
						CSTypeConverterAccessorTable.Add(DataType.DT_UI1, "GetByte");
						CSTypeConverterAccessorTable.Add(DataType.DT_UI2, "GetUInt16");
						CSTypeConverterAccessorTable.Add(DataType.DT_UI4, "GetUInt32");
						CSTypeConverterAccessorTable.Add(DataType.DT_I8, "GetInt64");
						CSTypeConverterAccessorTable.Add(DataType.DT_UI8, "GetUInt64");
						CSTypeConverterAccessorTable.Add(DataType.DT_GUID, "GetGuid");
						CSTypeConverterAccessorTable.Add(DataType.DT_STR, "GetString");
						CSTypeConverterAccessorTable.Add(DataType.DT_WSTR, "GetString");
						CSTypeConverterAccessorTable.Add(DataType.DT_DECIMAL, "GetDecimal");
						CSTypeConverterAccessorTable.Add(DataType.DT_DBDATE, "GetDate");
						CSTypeConverterAccessorTable.Add(DataType.DT_DBTIME, "GetTime");
						CSTypeConverterAccessorTable.Add(DataType.DT_DBTIME2, "GetTime");
						CSTypeConverterAccessorTable.Add(DataType.DT_FILETIME, "GetDateTime");
						CSTypeConverterAccessorTable.Add(DataType.DT_DBTIMESTAMP, "GetDateTime");
						CSTypeConverterAccessorTable.Add(DataType.DT_DBTIMESTAMPOFFSET, "GetDateTimeOffset");
						CSTypeConverterAccessorTable.Add(DataType.DT_BYTES, "GetBytes");
					}
				}
			}
		}

		private void GenerateConnectionsWrapper()
		{
			AddSnippet(ConnectionsWrapperHeader);
			foreach (IDTSRuntimeConnection100 connection in ComponentMetaData.RuntimeConnectionCollection)
			{
				string sName = MakeSymbolName(connection.Name);
				AddSnippet(String.Format(CultureInfo.InvariantCulture, ConnectionsWrapperProperty_2P, sName, 
								connection.Name));
			}
			AddSnippet(EndClassTrailer);
		}

		private void GenerateMainModule()
		{
			AddSnippet(String.Format(CultureInfo.InvariantCulture, ScriptMainHeader, GetUserLanguageID()));

			// generate code module
			GeneratePreExecuteOverride();
			GeneratePostExecuteOverride();
			foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
			{
				string name = MakeSymbolName(input.Name);
				AddSnippet(String.Format(CultureInfo.InvariantCulture, UserProcessInputRow_1P, name));
			}
			bool HasSynchronousOutputs = false;
			foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
			{
				if (0 == output.SynchronousInputID)
				{
					HasSynchronousOutputs = true;
					break;
				}
			}
			if (HasSynchronousOutputs)
			{
				AddSnippet(UserCreateNewOutputRows);
			}
			AddSnippet(EndClassTrailer);
		}

		public override void GenerateMainModule(out string moduleValue)
		{
			GenerateMainModule();
			moduleValue = GetCode();
			Reset();
		}

		private void GeneratePostExecuteOverride()
		{
			AddSnippet(PostExecuteOverride);
		}

		private void GeneratePreExecuteOverride()
		{
			AddSnippet(PreExecuteOverride);
		}

		private void GenerateVariablesWrapper()
		{
			AddSnippet(VariablesWrapperHeader);

			// generate read-only properties
			string variablesRO = (string)ComponentMetaData.CustomPropertyCollection["ReadOnlyVariables"].Value;
			string variablesRW = (string)ComponentMetaData.CustomPropertyCollection["ReadWriteVariables"].Value;
                      
			IDTSVariables100 variables = null;

			if (!string.IsNullOrEmpty(variablesRO))
			{
				string [] roVars = variablesRO.Split(',');
				VariableDispenser.Reset();

				foreach (string variable in roVars)
				{
					VariableDispenser.LockForRead(variable.Trim());
				}

				VariableDispenser.GetVariables(out variables);

				foreach (IDTSVariable100 variable in variables)
				{
					string name = variable.Name;
					string sName = MakeSymbolName(name);
					string sType = GetTypeCodeName(System.Type.GetTypeCode(variable.Value.GetType()));
					AddSnippet(String.Format(CultureInfo.InvariantCulture, VariablesWrapperROProperty_3P, sName, name, sType));
				}
				variables.Unlock();
				variables = null;
			}

			if (!string.IsNullOrEmpty(variablesRW))
			{
				VariableDispenser.Reset();

				string [] rwVars = variablesRW.Split(',');
				foreach (string variable in rwVars)
				{
					VariableDispenser.LockForRead(variable.Trim());
				}

				VariableDispenser.GetVariables(out variables);

				foreach (IDTSVariable100 variable in variables)
				{
					string name = variable.Name;
					string sName = MakeSymbolName(name);
					string sType = GetTypeCodeName(System.Type.GetTypeCode(variable.Value.GetType()));
					AddSnippet(String.Format(CultureInfo.InvariantCulture, VariablesWrapperRWProperty_3P, sName, name, sType));
				}
				variables.Unlock();
				variables = null;
			}
            
			AddSnippet(EndClassTrailer);
		}

        private void _GetExclusionOutputDefinition(int inputID, IDTSOutputCollection100 outputs, out string exclusionOutputDefine, out string exclusionOutputAssign)
        {
            exclusionOutputDefine = string.Empty;
            exclusionOutputAssign = string.Empty;
            foreach (IDTSOutput100 output in outputs)
            {
                if (inputID == output.SynchronousInputID)
                {
                    if (0 != output.ExclusionGroup)
                    {
                        string s = MakeSymbolName(output.Name);
                        exclusionOutputDefine += string.Format(ExclusionOutputDecl_1P, s);
                        exclusionOutputAssign += string.Format(ExclusionOutputAssign_2P, s, output.Name);
                    }
                }
            }
            if (!string.IsNullOrEmpty(exclusionOutputDefine))
            {
                exclusionOutputDefine += "\r\n";
                exclusionOutputAssign += "\r\n";
            }
        }
	}
}
