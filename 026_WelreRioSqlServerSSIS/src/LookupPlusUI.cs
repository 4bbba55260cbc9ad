/*
 * Implements the custom editor for the LookupPlus data-flow component. EditImpl acquires
 * connections and loads the lookup definitions from the LookupMetadataXml property. It refreshes
 * each result's name from its output column and shows LookupPlusForm. On OK it removes runtime
 * connections that no lookup references, marks input columns read-only or ignored, and creates,
 * renames, types and prunes output columns. Finally it serializes the settings back into the
 * property. Output columns are matched to results by ID first, then by name, and each result's ID
 * is updated so that the pruning pass keeps its column.
 */
using System.Windows.Forms;
using Resources = WelreRio.SqlServer.SSIS.Res.LookupPlus;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.SqlServer.SSIS
{
    public class LookupPlusUI : DtsComponentUI
    {
        public LookupPlusUI()
        {
        }

        protected override bool EditImpl(IWin32Window parentControl)
        {
            bool res = false;
            // Holds what AcquireConnections returned, so the finally block passes the same flag to
            // ReleaseConnections even when the form throws.
            bool needRelease = false;

            try
            {
                needRelease = AcquireConnections();

                using (LookupPlusForm form = new LookupPlusForm(this))
                {
                    form.Icon = Resources.LookupIcon;

                    //Input columns needed by query.
                    form.InputColumnsInfo = GetVirtualInputColumnInfos();
                    //Initialize form fields 
                    form.ComponentName = ComponentObject.Name;
                    form.Description = ComponentObject.Description;
                    // A missing property reaches the deserializer as an empty string, via
                    // _GetProperty.
                    LookupPlus.LookupsList settings = LookupPlus.DeserializeLookupMetadata(_GetProperty("LookupMetadataXml"));
                    // Runs before the form sees the settings, so each result shows its output
                    // column's current name.
                    _SetupResultNameFromOutputColumn(settings);

                    form.Lookups = settings;

                    if (DesignUtils.ShowDialog(form, parentControl, ServiceProvider) == DialogResult.OK)
                    {
                        res = true;
                        ComponentObject.Name = form.ComponentName;
                        ComponentObject.Description = form.Description;

                        //Setup the component with the settings
                        _RemoveUnusedRuntimeConnections(settings);
                        _SetupInputColumns(settings);
                        _SetupOutputColumns(settings);

                        Component.SetComponentProperty("LookupMetadataXml", LookupPlus.SerializeLookupMetadata(settings));
                    }
                }
            }
            finally
            {
                ReleaseConnections(needRelease);
            }

            return res;
        }

        private string _GetProperty(string propName)
        {
            object obj = PipelineUtils.GetComponentPropertyValue(ComponentObject, propName);
            // A null property value becomes an empty string, never null.
            if (obj != null)
                return obj.ToString();
            return string.Empty;
        }
        /// <summary>
        /// Deletes each runtime connection whose ID matches no lookup's
        /// Reference.RuntimeConnectionID.
        /// </summary>
        private void _RemoveUnusedRuntimeConnections(LookupPlus.LookupsList lookups)
        {

            IDTSRuntimeConnectionCollection100 connections = ComponentObject.RuntimeConnectionCollection;

            int cnt = connections.Count;
            // Walks backward so that removing index n does not shift entries still to visit. For
            // example, with 3 connections, removing index 2 leaves indexes 0 and 1 where they
            // were.
            for (int n = cnt - 1; n >= 0; n--)
            {
                IDTSRuntimeConnection100 conn = connections[n];
                bool used = false;
                foreach (LookupPlus.LookupDef lu in lookups)
                {
                    if (conn.ID == lu.Reference.RuntimeConnectionID)
                    {
                        used = true;
                        break;
                    }
                }
                if (!used)
                {
                    connections.RemoveObjectByIndex(n);
                }
            }
        }
        /// <summary>
        /// Looks up each result's column by ID on the single output. A found column gives its name
        /// to the result.
        /// </summary>
        private void _SetupResultNameFromOutputColumn(LookupPlus.LookupsList lookups)
        {
            IDTSOutputColumnCollection100 outputColumnCollection = GetSingleOutput().OutputColumnCollection;
            foreach (LookupPlus.LookupDef lu in lookups)
            {
                LookupPlus.ResultDef result = lu.Result;
                IDTSOutputColumn100 column = (IDTSOutputColumn100)Utils.GetObjectByID(outputColumnCollection, result.ID);
                if (column != null)
                {
                    result.Name = column.Name;
                }
                else
                {
                    // No output column carries this ID any more, so the result is reset.
                    result.Reset();
                }
            }
        }
        /// <summary>
        /// A virtual input column becomes read-only if any lookup's InputColumnID equals its
        /// lineage ID, and is ignored otherwise. The input then holds only the columns the lookups
        /// read.
        /// </summary>
        private void _SetupInputColumns(LookupPlus.LookupsList lookups)
        {
            IDTSInput100 input = ComponentObject.InputCollection[0];
            IDTSVirtualInput100 vInput = VirtualInput;
            IDTSVirtualInputColumnCollection100 columns = vInput.VirtualInputColumnCollection;

            foreach (IDTSVirtualInputColumn100 column in columns)
            {
                bool shouldUse = false;
                foreach (LookupPlus.LookupDef lu in lookups)
                {
                    if (lu.InputColumnID == column.LineageID)
                    {
                        shouldUse = true;
                        break;
                    }
                }
                Component.SetUsageType(input.ID, vInput, column.LineageID, shouldUse ? DTSUsageType.UT_READONLY : DTSUsageType.UT_IGNORED);
            }
        }
        private void _SetupOutputColumns(LookupPlus.LookupsList lookups)
        {
            IDTSOutput100 output = GetSingleOutput();
            IDTSOutputColumnCollection100 outputColumnCollection = output.OutputColumnCollection;

            foreach (LookupPlus.LookupDef lu in lookups)
            {
                LookupPlus.ResultDef result = lu.Result;

                IDTSOutputColumn100 column = null;
                // A result with no ID goes straight to the name lookup.
                if (result.HasID())
                {
                    column = (IDTSOutputColumn100)Utils.GetObjectByID(outputColumnCollection, result.ID);
                }
                if (column == null)
                {
                    // Reuses an existing column with the same name before creating one. The
                    // resolved ID is written back to the result so _RemoveUnusedOutputColumns
                    // keeps the column.
                    column = _GetOutputColumnByName(result.Name);
                    if (column == null)
                    {
                        column = CreateNewOutputColumn(result.Name);
                    }
                    result.ID = column.ID;
                }
                column.Name = result.Name;

                
                // With DT_EMPTY both type calls are skipped, and the column keeps its current data
                // type properties.
                if (result.DataType != Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_EMPTY)
                {
                    Component.SetOutputColumnDataTypeProperties(
                        output.ID,
                        column.ID,
                        result.DataType,
                        result.Length,
                        result.Precision,
                        result.Scale,
                        result.CodePage);

                    SetOutputColumnDataType(column, result.DataType);
                }
            }
            // Runs after every result has an ID, so only columns matched to no lookup are deleted.
            _RemoveUnusedOutputColumns(lookups);
        }
        private IDTSOutputColumn100 _GetOutputColumnByName(string name)
        {
            IDTSOutputColumn100 ret = null;

            IDTSOutputColumnCollection100 outputColumns = GetSingleOutput().OutputColumnCollection;
            foreach (IDTSOutputColumn100 column in outputColumns)
            {
                // String == is an ordinal, case-sensitive comparison; the first match wins.
                if (column.Name == name)
                {
                    ret = column;
                    break;
                }
            }

            return ret;
        }
        private void _RemoveUnusedOutputColumns(LookupPlus.LookupsList lookups)
        {
            IDTSOutput100 output = GetSingleOutput();
            IDTSOutputColumnCollection100 outputColumns = output.OutputColumnCollection;

            int cnt = outputColumns.Count;
            // Also walks backward, since DeleteOutputColumn shrinks the collection being indexed.
            for (int n = cnt - 1; n >= 0; n--)
            {
                IDTSOutputColumn100 column = outputColumns[n];
                bool used = false;

                foreach (LookupPlus.LookupDef lu in lookups)
                {
                    if (lu.Result.ID == column.ID)
                    {
                        used = true;
                        break;
                    }
                }
                if (!used)
                    Component.DeleteOutputColumn(output.ID, column.ID);
            }
        }
    }
}
