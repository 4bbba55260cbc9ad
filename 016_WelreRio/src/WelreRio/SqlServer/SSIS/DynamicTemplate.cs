/*
 * Undoes the column changes of a transform component after a run. Each configuration Hashtable in
 * gbn names a result column, which is removed from the input columns when it is there and
 * otherwise from the output columns, and the component metadata is reinitialized afterwards.
 * Requests to add or remove a single column are ignored.
 */
using System.Collections;
using Microsoft.VisualBasic;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using ADODB;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus
    {
        // ---------------------------------------------------------------------
        internal sealed partial class DynamicTemplate : DynamicTransformComponent
        {
            internal static class Consts
            {
                public const string TemplateConfigVariable = "TemplateConfigurationVariable";
                public const string ConfigResultCol = "ResultColumn";
                public const string ConfigTemplate = "Template";
            }

            // -----------------------------------------------------------------
            protected override void Restore()
            {
                // With no dynamic columns the method returns early and leaves the metadata
                // untouched.
                if (GetDynamicColumns().Count == 0)
                    return;

                IDTSInput100 input = GetInput();
                IDTSOutput100 output = GetOutput();
                foreach (Hashtable config in gbn)
                {
                    // GetConfiguration throws an ApplicationException when a row lacks
                    // ResultColumn or holds an empty string there, so every row must name its
                    // result column.
                    string resultCol = (string)GetConfiguration(config, Consts.ConfigResultCol);
                    // If the lookup or removal among the input columns throws, the catch falls
                    // back to the output columns, so one loop handles result columns on either
                    // side of the component.
                    try
                    {
                        IDTSInputColumn100 column = input.InputColumnCollection[resultCol];
                        input.InputColumnCollection.RemoveObjectByID(column.ID);
                    }
                    catch
                    {
                        IDTSOutputColumn100 column = output.OutputColumnCollection[resultCol];
                        output.OutputColumnCollection.RemoveObjectByID(column.ID);
                    }
                }
                ReinitializeMetadata();
            }

            // -----------------------------------------------------------------
            public override void AddColumn(string name)
            {
                // do nothing
            }

            // -----------------------------------------------------------------
            public override void RemoveColumn(string name)
            {
                // do nothing
            }
        }
    }
}
