/*
 * Maps dynamic column names to destination column names for a destination with more than one
 * input, and links each added input column to external metadata. GetMappedName keeps the main
 * input's names as they are and rebuilds names from other inputs with that input's name.
 * GetMappedColumn then applies the base mapping and strips a row prefix when that mapping leaves
 * the name unchanged. AddColumn uses the result to rename the read-only input column and bind it
 * to the external metadata column of the same name.
 */
using System;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    partial class DataFlowTaskPlus
    {
        internal abstract partial class DynamicCompositeDestination : DynamicDestinationComponent
        {
            /// <summary>
            /// The column named by Consts.RemoveColumn is returned as is, skipping the base
            /// mapping. A null or empty base result is also returned unchanged.
            /// </summary>
            protected override string GetMappedColumn(string col)
            {
                string mappedCol = col;
                if (mappedCol.Equals(Consts.RemoveColumn, StringComparison.OrdinalIgnoreCase))
                    return mappedCol;

                mappedCol = base.GetMappedColumn(mappedCol);
                if (String.IsNullOrEmpty(mappedCol))
                    return mappedCol;

                IDTSInput100 input = GetInput();
                
                // The prefix is cut only when the base mapping returned the name untouched, so an
                // explicit mapping keeps its full text. The cut starts one character past the
                // first separator position.
                int prefixPos = col.IndexOf(Consts.RowPrefixSeparator);
                if (prefixPos != -1)
                {
                    if (mappedCol == col)
                        mappedCol = mappedCol.Substring(prefixPos + 1);
                }

                return mappedCol;
            }

            /// <summary>
            /// The dynamic column is looked up by its original name, but the input column is
            /// renamed to the mapped name. External matching therefore uses the mapped name.
            /// </summary>
            protected override void AddColumn(IDTSInput100 input, string col)
            {
                string mappedCol = GetMappedName(input, col);

                IDTSOutputColumn100 outputCol = GetDynamicColumns(input.ID).Get(col);
                IDTSInputColumn100 inputCol = UseDynamicColumn(outputCol, input, DTSUsageType.UT_READONLY);
                inputCol.Name = mappedCol;

                // Linking happens only when external metadata is in use. If no external column has
                // the mapped name, the input column stays unlinked and no error is raised.
                if (input.ExternalMetadataColumnCollection.IsUsed)
                {
                    IDTSExternalMetadataColumn100 externalMetadataCol = input.ExternalMetadataColumnCollection.FindByName(mappedCol);
                    if (externalMetadataCol != null)
                    {
                        // A nonzero MappedColumnID means another input column already owns this
                        // external column. It throws instead of overwriting the link, so two
                        // inputs cannot feed one destination column.
                        if (externalMetadataCol.MappedColumnID != 0)
                            throw new Exception(String.Format(Res.DataFlowTaskPlus.DestinationColumnMapped_2P, input.Name, mappedCol));

                        externalMetadataCol.MappedColumnID = inputCol.ID;
                        inputCol.ExternalMetadataColumnID = externalMetadataCol.ID;
                    }
                }
            }

            /// <summary>
            /// For an input other than the main one, everything up to the last separator is
            /// dropped. The rest is rebuilt with Consts.PrefixedColumn from the input's name before
            /// mapping, which keeps equal column names from different inputs apart.
            /// </summary>
            protected virtual string GetMappedName(IDTSInput100 input, string col)
            {
                if (input.ID == GetInput().ID)
                    return GetMappedColumn(col);

                int lastPos = col.LastIndexOf(Consts.RowPrefixSeparator);
                if (lastPos != -1)
                    col = col.Substring(lastPos + Consts.RowPrefixSeparator.Length);
                return GetMappedColumn(String.Format(Consts.PrefixedColumn, input.Name, col));
            }
        }
    }
}
