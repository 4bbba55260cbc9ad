/*
 * Wraps the stock SSIS XML source adapter, created by reflection and given this component's
 * metadata, variable dispenser and error support through its fields. Setup calls the adapter's
 * non-public structure method to get a DataSet, then for each output finds the DataTable and error
 * output that share its output set name. Columns not already present are added to the output with
 * adapter-derived types and to the error output as DT_NTEXT, and the newly added names of the
 * regular output are registered as source columns.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Reflection;
using WelreRio.SqlServer.SSIS.XsdProvider;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Res;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus
    {
        internal sealed class DynamicXmlSource : DataFlowTaskPlus.DynamicDbSource
        {
            /// <summary>
            /// An assembly-qualified type name that Utils.GetSsisType resolves; the type needs a
            /// public parameterless constructor for the lookup below.
            /// </summary>
            public const string Clsid = "Microsoft.SqlServer.Dts.Pipeline.XmlSourceAdapter, Microsoft.SqlServer.XmlSrc";

            PipelineComponent xmlSource;

            public DynamicXmlSource(
                MainPipe instance, IDTSConnections100 connections,
                IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log,
                DataFlowTaskPlus.DynamicComponentProperties properties)
                    : base(instance, connections, variableDispenser, events, log, properties)
            {
                // Stage 1, get the xml source
                ConstructorInfo xmlConstr = Utils.GetSsisType(Clsid)
                    .GetConstructor(BindingFlags.Instance | BindingFlags.Public, null, new Type[] { }, null);

                // The three fields are set here, in the constructor, before Setup invokes any
                // adapter method through reflection.
                xmlSource = (PipelineComponent)xmlConstr.Invoke(new object[] { });

                // Stage 2, parms required by the XmlAdapter
                Utils.SetField(xmlSource, "InstanceData", ComponentMetaData);
                Utils.SetField(xmlSource, "Variables", variableDispenser);
                Utils.SetField(xmlSource, "ErrorSupport", ErrorSupport);
            }

            /// <summary>
            /// Setup
            /// </summary>
            public override void Setup()
            {
                RemoveThunk();

                // Get source data
                DataSet odata = GetSourceStructure();

                // Foreach output matt columns to output and errout
                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    // The output set name is the key that ties together an output, its error
                    // output and its DataTable.
                    string outputSetName = (string)output.CustomPropertyCollection[Consts.CustomProp_OutputSetName].Value;

                    // Picks the first output with the same set name that is flagged as an error
                    // output.
                    IDTSOutput100 errOutput = null;
                    foreach (IDTSOutput100 e in ComponentMetaData.OutputCollection)
                        if ((string)e.CustomPropertyCollection[Consts.CustomProp_OutputSetName].Value == outputSetName && e.IsErrorOut)
                        {
                            errOutput = e;
                            break;
                        }

                    DataTable dataTable = null;

                    // Tables are matched through their extended property under the same
                    // OutputSetName key.
                    foreach (DataTable dt in odata.Tables)
                        if ((string)dt.ExtendedProperties[Consts.CustomProp_OutputSetName] == outputSetName)
                        {
                            dataTable = dt;
                            break;
                        }

                    // If output is missing in output source, report error
                    if (dataTable == null)
                        throw new Exception(string.Format(Common.ObjectNotFound_1P, outputSetName));

                    // Only names added in this call come back, so columns already on the output
                    // are not passed to SetSourceColumns.
                    ArrayList addedColumns = AddColumnMetaData(output, false, dataTable);

                    // Add error output
                    AddColumnMetaData(errOutput, true, dataTable);

                    SetSourceColumns(output.ID, FilterSource(addedColumns.ToArray()));
                }
            }


            /// <summary>
            /// The invoked method's return value is ignored; the DataSet is read from the adapter's
            /// private sourceStructure field after the call.
            /// </summary>
            private DataSet GetSourceStructure()
            {
                // Call GetSourceStructure
                xmlSource
                    .GetType().InvokeMember(
                        Consts.AddinMethodGetSourceStructure, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
                        null, xmlSource, new object[] { });

                return (DataSet)Utils.GetField(xmlSource, "sourceStructure");
            }

            private ArrayList AddColumnMetaData(IDTSOutput100 output, bool isError, DataTable dataTable)
            {
                ArrayList addedColumns = new ArrayList();

                // IsErrorOut is turned off while columns are added and turned back on at the end,
                // so error outputs are edited as plain outputs in between.
                if (isError) output.IsErrorOut = false;

                Hashtable columns = GetExistingColumns(output.OutputColumnCollection);
                foreach (DataColumn column in dataTable.Columns)
                {
                    // Skips names already on the output, looked up in the hashtable by column
                    // name, and the well-known array element compared without case, so repeated
                    // Setup calls add only new columns.
                    if (!columns.Contains(column.ColumnName)
                        && !column.ColumnName.Equals(Consts.WellKnownArrayElementName, StringComparison.OrdinalIgnoreCase))
                    {
                        /* Create through the API */
                        IDTSOutputColumn100 newColumn = output.OutputColumnCollection.New();
                        newColumn.Name = column.ColumnName;

                        /* Create the virtual output */
                        IDTSExternalMetadataColumn100 virtualColumn;

                        virtualColumn = output.ExternalMetadataColumnCollection.New();
                        virtualColumn.Name = column.ColumnName;

                        // Force errors to string!
                        if (isError)
                            virtualColumn.DataType = DataType.DT_NTEXT;
                        else
                            xmlSource
                                .GetType().InvokeMember(
                                    Consts.AddinDbMethodRetrieveExternalMetadataColumnDataType, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
                                    null, xmlSource, new object[] { column, virtualColumn, newColumn });

                        // Runs for both regular and error columns, after the external column's
                        // type is set.
                        xmlSource
                            .GetType().InvokeMember(
                                Consts.AddinDbMethodSetOutputColumnProperties, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
                                null, xmlSource, new object[] { virtualColumn, newColumn });

                        /* isErr conf */
                        if (!isError)
                        {
                            // Regular columns fail the component on conversion errors or
                            // truncation; error output columns keep their defaults.
                            newColumn.ErrorOrTruncationOperation = Res.DataFlowTaskPlus.ErrorOrTruncationOperationConversion;
                            newColumn.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
                            newColumn.TruncationRowDisposition = DTSRowDisposition.RD_FailComponent;
                        }

                        OnColumnAdded(output.Name, newColumn);

                        // Records the DataTable column name, which is also the new output column's
                        // name.
                        addedColumns.Add(column.ColumnName);
                    }
                }

                if (isError) output.IsErrorOut = true;

                return addedColumns;
            }

        }
    }
}
