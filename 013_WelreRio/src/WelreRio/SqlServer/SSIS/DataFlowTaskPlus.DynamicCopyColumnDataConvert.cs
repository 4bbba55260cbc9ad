using System;
using System.Collections;
using System.Security.Cryptography;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
#if SRC2014
using DTSWrap = Microsoft.SqlServer.Dts.Runtime.Wrapper;
using DTSPipelineWrap=Microsoft.SqlServer.Dts.Pipeline.Wrapper;
#else
using DTSWrap = Microsoft.SqlServer.Dts.Runtime;
#endif

namespace WelreRio.SqlServer.SSIS
{
    partial class DataFlowTaskPlus : IDataFlowTaskPlus
    {
        internal sealed class DynamicCopyColumn : DynamicTransformComponent
        {
            public const string Clsid = "{D308460C-4353-4DA6-A457-B41EE51769F6}";

            public DynamicCopyColumn(
#if SRC2014
                DTSPipelineWrap.MainPipe instance,
                DTSWrap.IDTSConnections100 connections,
                DTSWrap.IDTSVariableDispenser100 dispenser,
                DTSWrap.IDTSComponentEvents100 events,
                DTSWrap.IDTSLogging100 log,
#else
                MainPipe instance,
                DTSWrap.Connections connections,
                DTSWrap.VariableDispenser dispenser,
                DTSWrap.IDTSComponentEvents events,
                DTSWrap.IDTSLogging log,
#endif
                DynamicComponentProperties componentProperties)
                : base(instance, connections, dispenser, events, log, componentProperties)
            {
            }

            public override void Setup()
            {
                //Copies input to output plus copy column
                DynamicComponent.ListColumns dynColumns = GetDynamicColumns();
                if (0 == dynColumns.Count)
                    return;

                RemoveThunk();

                DTSPipelineWrap.IDTSOutput100 output = GetOutput();

                //Get copy configuration
                Hashtable[] copyConfigs = GetConfiguration(Consts.CopyConfigVariable);

                DynamicComponent.ListColumns outputCols = (DynamicComponent.ListColumns)DynamicColumns[output.ID];
                if (null == outputCols)
                {
                    outputCols = new DynamicComponent.ListColumns();
                    DynamicColumns[output.ID] = outputCols;
                }

                foreach (DTSPipelineWrap.IDTSOutputColumn100 dynamicCol in dynColumns)
                {
                    foreach (Hashtable copyConfig in Array.FindAll(copyConfigs,
                        delegate(Hashtable config)
                        {
                            return ((string)config[Consts.ConfigInputCol]).Equals(
                                dynamicCol.Name, StringComparison.OrdinalIgnoreCase);
                        }))
                    {

                        string resultColumn = (string)GetConfiguration(copyConfig, Consts.ConfigResultCol);

                        DTSPipelineWrap.IDTSInputColumn100 inputColumn = UseDynamicColumn(dynamicCol);

                        DTSPipelineWrap.IDTSOutputColumn100 outputColumn = output.OutputColumnCollection.New();
                        outputColumn.Name = resultColumn;

                        outputColumn.SetDataTypeProperties(inputColumn.DataType, inputColumn.Length, inputColumn.Precision, inputColumn.Scale, inputColumn.CodePage);
                        outputCols.Add(outputColumn);

                        DTSPipelineWrap.IDTSCustomProperty100 outputColumnCustomProperty = outputColumn.CustomPropertyCollection.New();
                        outputColumnCustomProperty.Name = "InputLineageID";
                        outputColumnCustomProperty.Value = inputColumn.LineageID;

                        OnColumnAdded(output.Name, outputColumn);
                    }
                }
            }

            public override bool SetupThunk()
            {
                return false;
            }

            protected override void Restore()
            {
                DynamicComponent.ListColumns dynColumns = GetDynamicColumns();
                if (0 == dynColumns.Count)
                    return;

                DTSPipelineWrap.IDTSInput100 input = GetInput();
                DTSPipelineWrap.IDTSOutput100 output = GetOutput();
                for (int i = input.InputColumnCollection.Count - 1; i >= 0; i--)
                {
                    DTSPipelineWrap.IDTSInputColumn100 inputColumn = input.InputColumnCollection[i];
                    if (dynColumns.Exists(inputColumn.Name))
                    {
                        for (int j = output.OutputColumnCollection.Count - 1; j >= 0; j--)
                        {
                            DTSPipelineWrap.IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[j];
                            if ((int)outputColumn.CustomPropertyCollection["InputLineageID"].Value == inputColumn.LineageID)
                                output.OutputColumnCollection.RemoveObjectByID(outputColumn.ID);
                        }
                        input.InputColumnCollection.RemoveObjectByID(inputColumn.ID);
                    }
                }
            }

            #region IDynamicComponent Members
            public override void AddColumn(string name)
            {
                //Do nothing - columns are added on SETUP
            }
            public override void RemoveColumn(string name)
            {
                //Do nothing - columns are removed on RESTORE - related to different name & type
            }
            #endregion

            internal static class Consts
            {
                public const string CopyConfigVariable = "CopyConfigurationVariable";

                public const string ConfigInputCol = "InputColumn";
                public const string ConfigResultCol = "ResultColumn";
            }
        }
        internal sealed class DynamicDataConvert : DynamicTransformComponent
        {
            public const string Clsid = "{A6616787-31C0-4890-BA71-3D47422F4454}";

            System.Collections.Hashtable nameTable = new System.Collections.Hashtable();

            public DynamicDataConvert(
#if SRC2014
                DTSPipelineWrap.MainPipe instance,
                DTSWrap.IDTSConnections100 connections,
                DTSWrap.IDTSVariableDispenser100 dispenser,
                DTSWrap.IDTSComponentEvents100 events,
                DTSWrap.IDTSLogging100 log,
#else
                MainPipe instance,
                DTSWrap.Connections connections,
                DTSWrap.VariableDispenser dispenser,
                DTSWrap.IDTSComponentEvents events,
                DTSWrap.IDTSLogging log,
#endif
                DynamicComponentProperties componentProperties)
                : base(instance, connections, dispenser, events, log, componentProperties)
            {
            }

            public override void Setup()
            {
                //Copies input to output plus copy column
                DynamicComponent.ListColumns dynColumns = GetDynamicColumns();
                if (0 == dynColumns.Count)
                    return;

                RemoveThunk();

                //Get copy configuration
                Hashtable[] convertConfigs = GetConfiguration(Consts.ConvertConfigVariable);

                DTSPipelineWrap.IDTSOutput100 output = GetOutput();
                DynamicComponent.ListColumns outputCols = (DynamicComponent.ListColumns)DynamicColumns[output.ID];
                if (null == outputCols)
                {
                    outputCols = new DynamicComponent.ListColumns();
                    DynamicColumns[output.ID] = outputCols;
                }

                foreach (DTSPipelineWrap.IDTSOutputColumn100 dynamicCol in dynColumns)
                {
                    foreach (Hashtable convertConfig in Array.FindAll(convertConfigs,
                        delegate(Hashtable config)
                        {
                            return ((string)config[Consts.ConfigInputCol]).Equals(
                                dynamicCol.Name, StringComparison.OrdinalIgnoreCase);
                        }))
                    {

                        DTSPipelineWrap.IDTSInputColumn100 inputColumn = UseDynamicColumn(dynamicCol);

                        string resultColumn = (string)GetConfiguration(convertConfig, Consts.ConfigResultCol);
                        if (resultColumn.Equals(dynamicCol.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            // Rename existing column to avoid name clash
                            string newName = String.Format("__col_{0}_{1:D4}", dynamicCol.Name, dynamicCol.ID);
                            nameTable[newName] = dynamicCol.Name;
                            dynamicCol.Name = newName;
                        }

                        DTSPipelineWrap.IDTSOutputColumn100 outputColumn = output.OutputColumnCollection.New();
                        outputColumn.Name = resultColumn;

#if SRC2014
                        DTSWrap.DataType dataType = (DTSWrap.DataType)
#else
                        DTSWrap.DataType dataType = (DTSWrap.DataType)
#endif
			    Enum.Parse(typeof(DTSWrap.DataType),
                            (string)GetConfiguration(convertConfig, Consts.ConfigDataType));
                        outputColumn.SetDataTypeProperties(
                            dataType,
                            Convert.ToInt32(GetConfiguration(convertConfig, Consts.ConfigLength)),
                            Convert.ToInt32(GetConfiguration(convertConfig, Consts.ConfigPrec)),
                            Convert.ToInt32(GetConfiguration(convertConfig, Consts.ConfigScale)),
                            Convert.ToInt32(GetConfiguration(convertConfig, Consts.ConfigCodePage))
                            );
                        outputColumn.ErrorOrTruncationOperation = Res.DataFlowTaskPlus.ErrorOrTruncationOperationConversion;
                        DTSPipelineWrap.IDTSOutput100 errorOutput = GetErrorOutput();
                        outputColumn.ErrorRowDisposition = outputColumn.TruncationRowDisposition =
                            errorOutput.IsAttached ? DTSPipelineWrap.DTSRowDisposition.RD_RedirectRow :
                            DTSPipelineWrap.DTSRowDisposition.RD_FailComponent;
                        outputCols.Add(outputColumn);

                        DTSPipelineWrap.IDTSCustomProperty100 outputColumnCustomProperty = outputColumn.CustomPropertyCollection.New();
                        outputColumnCustomProperty.Name = "InputLineageID";
                        outputColumnCustomProperty.Value = inputColumn.LineageID;

                        DTSPipelineWrap.IDTSCustomProperty100 fastParseProperty = outputColumn.CustomPropertyCollection.New();
                        fastParseProperty.Name = "FastParse";
                        fastParseProperty.Value = IsValueTrue(convertConfig["FastParse"]);

                        OnColumnAdded(output.Name, outputColumn);
                    }
                }
            }

            public override bool SetupThunk()
            {
                return false;
            }

           protected override void Restore()
            {
                DynamicComponent.ListColumns dynColumns = GetDynamicColumns();
                if (0 == dynColumns.Count)
                    return;

                DTSPipelineWrap.IDTSInput100 input = GetInput();
                for (int i = input.InputColumnCollection.Count - 1; i >= 0; i--)
                {
                    DTSPipelineWrap.IDTSInputColumn100 inputColumn = input.InputColumnCollection[i];
                    if (dynColumns.Exists(inputColumn.Name))
                        RemoveColumn(inputColumn.Name);
                }

                // Restore possibly changed conflicting column names
                foreach (System.Collections.DictionaryEntry de in nameTable)
                    dynColumns.Get((string)de.Key).Name = (string)de.Value;
            }

            #region IDynamicComponent Members
            public override void AddColumn(string name)
            {
                //Do nothing - columns are added on SETUP
            }
            public override void RemoveColumn(string name)
            {
                DTSPipelineWrap.IDTSInput100 input = GetInput();
                DTSPipelineWrap.IDTSInputColumn100 column = input.InputColumnCollection[name];

                DTSPipelineWrap.IDTSOutput100 output = GetOutput();
                for (int i = output.OutputColumnCollection.Count - 1; i >= 0; i--)
                {
                    DTSPipelineWrap.IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[i];
                    if ((int)outputColumn.CustomPropertyCollection["InputLineageID"].Value
                        ==
                        column.LineageID)
                        output.OutputColumnCollection.RemoveObjectByID(outputColumn.ID);
                }

                input.InputColumnCollection.RemoveObjectByID(column.ID);
            }
            #endregion

            internal static class Consts
            {
                public const string ConvertConfigVariable = "ConvertConfigurationVariable";

                public const string ConfigInputCol = "InputColumn";
                public const string ConfigResultCol = "ResultColumn";
                public const string ConfigDataType = "DataType";
                public const string ConfigLength = "Length";
                public const string ConfigPrec = "Precision";
                public const string ConfigScale = "Scale";
                public const string ConfigCodePage = "CodePage";
                public const string ConfigFastParse = "FastParse";
            }
        }
    }
}
