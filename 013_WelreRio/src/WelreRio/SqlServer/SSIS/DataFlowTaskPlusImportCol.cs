/*
 * Builds the design-time columns of an import-column transform from per-column settings. For each
 * dynamic column that has settings, Setup adds one DT_NTEXT output column named by the configured
 * result and marks the input column as used. It also stores on that input column the new output
 * column's ID and a boolean setting. RemoveColumn follows the stored ID back to delete the output
 * column and then the input column, and Restore calls it for each dynamic input column. AddColumn
 * and SetColumnType do nothing and SetupThunk returns false, so columns are added only through
 * Setup.
 */
using af.S;
using System.Collections;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus
    {
        internal sealed class DynamicImportCol : DynamicTransformComponent
        {
            public const string Clsid = "{22DF5994-EFB6-4299-BDD6-82077BBF00BC}";

            private static class Consts
            {
                public const string ConfigResultCol = "ResultColumn";
                public const string ConfigBOM = "ExpectBOM";
            }

            public DynamicImportCol(
                 MainPipe pipe,
                 IDTSConnections100 connections,
                 IDTSVariableDispenser100 variableDispenser,
                 IDTSComponentEvents100 components,
                 IDTSLogging100 log,
                 DynamicComponentProperties properties) : base(pipe, connections, variableDispenser, components, log, properties)
            {
            }

            public override void Setup()
            {
                var dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0) return;

                RemoveThunk();

                var columnTable = GetColumnConfiguration();

                var output = GetOutput();

                // The output's dynamic-column list is created on first use and reused after that.
                var columns = (ListColumns)DynamicColumns[output.ID];
                if (null == columns)
                {
                    columns = new ListColumns();
                    DynamicColumns[output.ID] = columns;
                }

                foreach (IDTSOutputColumn100 column in dynamicColumns)
                {
                    var columnConfig = (Hashtable)columnTable[column.Name];
                    // A column without settings gets no output column and is not marked as used.
                    if (null == columnConfig) continue;

                    var resultColumn = (string)GetConfiguration(columnConfig, A.bme(-516243233));
                    // A missing key yields null from the Hashtable indexer, and that null is
                    // passed to IsValueTrue as it is.
                    var expectBOM = IsValueTrue(columnConfig[A.bme(-516228062)]);

                    // Add output column.
                    IDTSOutputColumn100 outputColumn = output.OutputColumnCollection.New();
                    outputColumn.Name = resultColumn;
                    // Zero length, precision, scale and code page, since DT_NTEXT takes none of
                    // them.
                    outputColumn.SetDataTypeProperties(DataType.DT_NTEXT, 0, 0, 0, 0);

                    columns.Add(outputColumn);
                    OnColumnAdded(output.Name, outputColumn);

                    // Setup additional input column metadata.
                    var inputColumn = UseDynamicColumn(column);

                    // Link output column.
                    var inputColumnMetadata = inputColumn.CustomPropertyCollection.New();
                    inputColumnMetadata.Name = A.bme(-516241851);
                    // This ID is the only link RemoveColumn uses to find the output column later.
                    inputColumnMetadata.Value = outputColumn.ID;

                    // Save user setting for the column.
                    inputColumnMetadata = inputColumn.CustomPropertyCollection.New();
                    inputColumnMetadata.Name = A.bme(-516228062);
                    inputColumnMetadata.Value = expectBOM;
                }
            }

            public override bool SetupThunk()
            {
                return false;
            }

            protected override void Restore()
            {
                var dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0) return;

                var input = GetInput();
                var output = GetOutput();

                // Walks backward because RemoveColumn deletes from the collection being indexed.
                for (int inputColumnIndex = input.InputColumnCollection.Count - 1; inputColumnIndex >= 0; inputColumnIndex--)
                {
                    IDTSInputColumn100 inputColumn = input.InputColumnCollection[inputColumnIndex];

                    if (dynamicColumns.Exists(inputColumn.Name)) RemoveColumn(inputColumn.Name);
                }
            }

            public override void SetColumnType(string columnName, DataType dataType, int columnLength, int precision, int scale, int codePage)
            {
                // Ignore.
            }

            public override void AddColumn(string columnName)
            {
                // Ignore - because we can't setup configuration data.
            }

            public override void RemoveColumn(string columnName)
            {
                var input = GetInput();
                var inputColumn = input.InputColumnCollection[columnName];

                // Get the output column.
                var inputColumnMetadata = inputColumn.CustomPropertyCollection[A.bme(-516241851)];
                var outputColumnID = (int)inputColumnMetadata.Value;

                // Remove output columns.
                var output = GetOutput();
                // The output column is removed first, found by the stored ID, and then the input
                // column.
                output.OutputColumnCollection.RemoveObjectByID(outputColumnID);

                input.InputColumnCollection.RemoveObjectByID(inputColumn.ID);
            }
        }
    }
}
