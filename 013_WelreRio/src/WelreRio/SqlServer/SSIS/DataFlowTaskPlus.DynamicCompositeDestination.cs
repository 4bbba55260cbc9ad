/*
 * Binds one dynamic column to an input of a composite destination. AddColumn fetches the input's
 * dynamic output column, uses it as a read-only input column renamed by GetMappedName, and, when
 * the input keeps external metadata, links it to the external column of that name. GetMappedName
 * looks names up as given for the main input and otherwise rebuilds them from the input name.
 */
using System;
using Pipeline = Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    partial class DataFlowTaskPlus : IDataFlowTaskPlus
    {
        internal abstract partial class DynamicCompositeDestination
        : DynamicDestinationComponent
        {
            protected override void AddColumn(Pipeline.IDTSInput100 input, string columnName)
            {
                string mappedName = GetMappedName(input, columnName);

                Pipeline.IDTSOutputColumn100 dynCol = GetDynamicColumns(input.ID).Get(columnName);
                Pipeline.IDTSInputColumn100 column = UseDynamicColumn(dynCol, input, Pipeline.DTSUsageType.UT_READONLY);
                column.Name = mappedName;

                if (input.ExternalMetadataColumnCollection.IsUsed)
                {
                    Pipeline.IDTSExternalMetadataColumn100 externalColumn =
                        input.ExternalMetadataColumnCollection.FindByName(mappedName)
                        ;

                    // When no external column has the mapped name, the input column stays unlinked
                    // and no error is raised.
                    if (null != externalColumn)
                    {
                        // A nonzero MappedColumnID means another input column already holds this
                        // external column, so it is not mapped twice.
                        if (0 != externalColumn.MappedColumnID)
                        {
                            throw new Exception(
                                string.Format(
                                Res.DataFlowTaskPlus.DestinationColumnMapped_2P,
                                input.Name, mappedName));
                        }

                        externalColumn.MappedColumnID = column.ID;
                        column.ExternalMetadataColumnID = externalColumn.ID;
                    }
                }
            }

            protected virtual string GetMappedName(Pipeline.IDTSInput100 input, string columnName)
            {
                if (input.ID == GetInput().ID)
                    return GetMappedColumn(columnName);

                // Input "Orders" with column "src_Amount" is looked up as "Orders_Amount"; a name
                // without an underscore is kept whole.
                int at = columnName.LastIndexOf('_');
                if (-1 != at)
                    columnName = columnName.Substring(at + 1);
                return GetMappedColumn(string.Format("{0}_{1}", input.Name, columnName));
            }
        }
    }
}
