/*
 * Data conversion transform built at run time from a configuration variable. Each matching entry
 * creates an output column with the configured type, length, precision, scale and code page, a
 * fast-parse flag, and the source lineage ID. When a result name equals its source name, ignoring
 * case, the source dynamic column is first renamed to a temporary name so the two cannot collide.
 * The pair is remembered in alias. Restore removes the dynamic input columns with their tagged
 * conversions, then renames the source columns back.
 */
using System;
using System.Collections;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    partial class DataFlowTaskPlus
    {
        internal sealed class DynamicDataConvert : DynamicTransformComponent
        {
            /// <summary>
            /// Component clsid
            /// </summary>
            public const string Clsid = "{600C47E0-558E-483B-9B86-5FB4328433D1}";

            /// <summary>
            /// Maps each temporary column name to the original name. Setup fills it and Restore
            /// reads it.
            /// </summary>
            Hashtable alias = new Hashtable();

            public DynamicDataConvert(MainPipe instance, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(instance, connections, dispenser, events, log, properties)
            {
            }

            public override void Setup()
            {
                ListColumns dynCols = GetDynamicColumns();
                // Returns early when there is nothing to convert, so neither the outputs nor alias
                // change.
                if (dynCols.Count == 0)
                    return;

                RemoveThunk();

                Hashtable[] configuration = GetConfiguration(Consts.ConvertConfigVariable);

                IDTSOutput100 output = GetOutput();

                ListColumns addedCols = (ListColumns) DynamicColumns[output.ID];
                if (addedCols == null)
                {
                    addedCols = new ListColumns();
                    DynamicColumns[output.ID] = addedCols;
                }

                foreach (IDTSOutputColumn100 dynCol in dynCols)
                {
                    Hashtable[] confs = Array.FindAll(configuration, delegate(Hashtable ht)
                                                                         {
                                                                             return (((string) ht[Consts.ConfigInputCol])
                                                                                         .Equals(
                                                                                             dynCol.Name,
                                                                                             StringComparison.
                                                                                                 OrdinalIgnoreCase));
                                                                         });
                    foreach (Hashtable conf in confs)
                    {
                        IDTSInputColumn100 inputCol = UseDynamicColumn(dynCol);

                        string newName = (string) GetConfiguration(conf, Consts.ConfigResultCol);
                        // For example, converting dynamic column Amount with ID 7 into Amount
                        // renames the source to TempOutputCol_2P formatted with "Amount" and 7.
                        // The new output column then keeps the name Amount.
                        if (newName.Equals(dynCol.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            string tmpName = String.Format(DataFlowTaskPlus.Consts.TempOutputCol_2P, dynCol.Name, dynCol.ID);
                            alias[tmpName] = dynCol.Name;
                            dynCol.Name = tmpName;
                        }

                        IDTSOutputColumn100 col = output.OutputColumnCollection.New();
                        col.Name = newName;
                        // The type is parsed by enum member name, such as DT_I4, and an unknown
                        // name throws. Convert.ToInt32 accepts numbers or numeric strings, and a
                        // missing entry gives 0.
                        col.SetDataTypeProperties((DataType) Enum.Parse(typeof (DataType), (string) GetConfiguration(conf, Consts.ConfigDataType)) ,
                                              Convert.ToInt32(GetConfiguration(conf, Consts.ConfigLength)),
                                              Convert.ToInt32(GetConfiguration(conf, Consts.ConfigPrec)),
                                              Convert.ToInt32(GetConfiguration(conf, Consts.ConfigScale)),
                                              Convert.ToInt32(GetConfiguration(conf, Consts.ConfigCodePage)));
                        col.ErrorOrTruncationOperation = Res.DataFlowTaskPlus.ErrorOrTruncationOperationConversion;

                        IDTSOutput100 errorOutput = GetErrorOutput();
                        // Conversion errors and truncations are redirected when the error output
                        // is attached. Otherwise they fail the component.
                        col.ErrorRowDisposition = col.TruncationRowDisposition = (errorOutput.IsAttached ? DTSRowDisposition.RD_RedirectRow : DTSRowDisposition.RD_FailComponent);
                        
                        addedCols.Add(col);

                        // The lineage tag lets RemoveColumn find every conversion made from one
                        // input column.
                        IDTSCustomProperty100 prop = col.CustomPropertyCollection.New();
                        prop.Name = DataFlowTaskPlus.Consts.InputColLineageId;
                        prop.Value = inputCol.LineageID;

                        prop = col.CustomPropertyCollection.New();
                        prop.Name = Consts.ConfigFastParse;
                        prop.Value = IsValueTrue(conf[Consts.ConfigFastParse]);

                        OnColumnAdded(output.Name, col);
                    }
                }
            }

            public override bool SetupThunk()
            {
                return false;
            }

            /// <summary>
            /// Removal runs before the rename back, because the rename looks columns up by their
            /// temporary names.
            /// </summary>
            protected override void Restore()
            {
                ListColumns dynCols = GetDynamicColumns();
                if (dynCols.Count == 0)
                    return;

                IDTSInput100 input = GetInput();
                // Runs backwards because RemoveColumn deletes from the collection being walked.
                for (int i = input.InputColumnCollection.Count - 1; i >= 0; i--)
                {
                    IDTSInputColumn100 inputCol = input.InputColumnCollection[i];
                    if (dynCols.Exists(inputCol.Name))
                        RemoveColumn(inputCol.Name);
                }

                // Each temporary name is looked up in the dynamic list and the original name is
                // restored.
                foreach (DictionaryEntry entry in alias)
                    dynCols.Get((string) entry.Key)
                        .Name = (string) entry.Value;
            }

            public override void AddColumn(string col)
            {
            }

            /// <summary>
            /// First removes every output column whose lineage tag matches this input column, then
            /// removes the input column itself.
            /// </summary>
            public override void RemoveColumn(string col)
            {
                IDTSInput100 input = GetInput();
                IDTSInputColumn100 inputCol = input.InputColumnCollection[col];

                IDTSOutput100 output = GetOutput();
                for (int i = output.OutputColumnCollection.Count - 1; i >= 0; i--)
                {
                    IDTSOutputColumn100 outputCol = output.OutputColumnCollection[i];
                    if ((int) outputCol.CustomPropertyCollection[DataFlowTaskPlus.Consts.InputColLineageId].Value == inputCol.LineageID)
                        output.OutputColumnCollection.RemoveObjectByID(outputCol.ID);
                }

                input.InputColumnCollection.RemoveObjectByID(inputCol.ID);
            }

            /// <summary>
            /// Keys read from each configuration entry. ConfigFastParse is also used as the name of
            /// the custom property on the output column.
            /// </summary>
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
