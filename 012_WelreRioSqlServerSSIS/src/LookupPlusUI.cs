/*
 * Provides the design-time editor for a data flow component whose configuration is a list of
 * lookup definitions. EditImpl acquires connections, fills a LookupPlusForm with the virtual input
 * columns, the component's name and description, and the lookup list deserialized from the
 * component, then shows it as a dialog. Only when the user confirms does it write the results
 * back. It prunes runtime connections, marks input column usage, creates, updates or deletes
 * output columns, and finally stores the serialized list as the LookupMetadataXml property. All of
 * this edits ComponentObject and the Component wrapper inherited from the base class.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Windows.Forms;
    using Microsoft.DataTransformationServices.Design;
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

    public class LookupPlusUI : DtsComponentUI
    {
        public LookupPlusUI()
        {
        }

        /// <summary>
        /// Returns true only when the dialog ends with OK; any other result leaves the component
        /// untouched. The apply steps run in a fixed order, with output columns synced before the
        /// list is serialized, so the stored metadata matches the columns just built.
        /// </summary>
        protected override bool EditImpl(IWin32Window parentControl)
        {
            bool success = false;
            // Stays false if AcquireConnections throws, so the finally block passes false and does
            // not release connections that were never acquired.
            bool acquire = false;
            try
            {
                acquire = AcquireConnections();
                using (LookupPlusForm form = new LookupPlusForm(this))
                {
                    form.Icon = Res.LookupPlus.LookupIcon;

                    // pass on component info
                    form.InputColumnsInfo = GetVirtualInputColumnInfos();
                    form.ComponentName = ComponentObject.Name;
                    form.Description = ComponentObject.Description;

                    // build list
                    LookupPlus.LookupsList lookups = LookupPlus.DeserializeLookupMetadata(ComponentObject);
                    // The apply steps below read this local list, not form.Lookups, so they only
                    // see edits the form makes to this same object.
                    form.Lookups = lookups;

                    if (Microsoft.DataTransformationServices.Design.DesignUtils.ShowDialog(
                        form, parentControl, ServiceProvider) == DialogResult.OK)
                    {
                        success = true;

                        // get back name
                        ComponentObject.Name = form.ComponentName;
                        ComponentObject.Description = form.Description;

                        // remove unused connections
                        _RemoveUnusedRuntimeConnections(lookups);

                        // setup input
                        _SetupInputColumns(lookups);

                        // setup output
                        _SetupOutputColumns(lookups);

                        // store metadata
                        Component.SetComponentProperty(
                            "LookupMetadataXml", LookupPlus.SerializeLookupMetadata(lookups));
                    }
                }
            }
            finally
            {
                ReleaseConnections(acquire);
            }
            return success;
        }

        void _RemoveUnusedRuntimeConnections(LookupPlus.LookupsList lookups)
        {
            // list of runtime connections
            IDTSRuntimeConnectionCollection90 runtimeConnections = ComponentObject.RuntimeConnectionCollection;

            // gather list of used runtime connections
            int connCount = runtimeConnections.Count;

            // Walks backwards so removing index i does not shift entries not yet visited; with
            // three connections, deleting index 2 leaves indexes 0 and 1 where they were.
            for (int i = connCount - 1; i >= 0; i--)
            {
                IDTSRuntimeConnection90 conn = runtimeConnections[i];

                bool gotIt = false;

                foreach (LookupPlus.LookupDef lf in lookups)
                {
                    // A connection survives if any lookup references it by name, ignoring case;
                    // with an empty lookup list every runtime connection is removed.
                    if (conn.Name.Equals(lf.Reference.RuntimeConnectionName, StringComparison.OrdinalIgnoreCase))
                    {
                        gotIt = true;
                        break;
                    }
                }

                if (!gotIt)
                {
                    // remove the connection
                    runtimeConnections.RemoveObjectByIndex(i);
                }
            }
        }

        private void _SetupInputColumns(LookupPlus.LookupsList lookups)
        {
            // input
            IDTSInput90 input = ComponentObject.InputCollection[0];

            // virtual input
            IDTSVirtualInput90 virtualInput = this.VirtualInput;

            // Each upstream column is marked read-only when some lookup uses it as its input
            // column, compared without case. Every other column is set to ignored, so columns
            // dropped from all lookups are released too.
            foreach (IDTSVirtualInputColumn90 column in virtualInput.VirtualInputColumnCollection)
            {
                // check if this lookup is used
                bool gotIt = false;
                foreach (LookupPlus.LookupDef lf in lookups)
                {
                    if (lf.InputColumnName.Equals(column.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        gotIt = true;
                        break;
                    }
                }

                // An empty lookup list therefore marks every virtual input column as ignored.
                Component.SetUsageType(input.ID, virtualInput, column.LineageID, gotIt
                                           ? DTSUsageType.UT_READONLY
                                           : DTSUsageType.UT_IGNORED);
            }
        }

        private void _SetupOutputColumns(LookupPlus.LookupsList lookups)
        {
            // output
            IDTSOutput90 output = GetSingleOutput();

            // setup columns
            foreach (LookupPlus.LookupDef lf in lookups)
            {
                // If two lookups share a result name, both resolve to one column and the later
                // definition's data type settings win.
                LookupPlus.ResultDef rd = lf.Result;

                // Lookup here ignores case, like removal below, so a result whose name differs
                // only in case renames the existing column.
                IDTSOutputColumn90 column = _GetOutputColumnByName(rd.Name);
                if (column == null)
                {
                    column = CreateNewOutputColumn(rd.Name);
                }

                // setup column
                column.Name = rd.Name;
                // Applies the full type description (data type, length, precision, scale, code
                // page) taken from the lookup's result definition.
                Component.SetOutputColumnDataTypeProperties(output.ID, column.ID, rd.DataType, rd.Length,
                                                            rd.Precision, rd.Scale, rd.CodePage);

                // set it again to sync external metadata
                SetOutputColumnDataType(column, rd.DataType);
            }

            // remove unused columns
            _RemoveUnusedOutputColumns(lookups);
        }

        /// <summary>
        /// Returns null when no output column has this name, ignoring case.
        /// </summary>
        IDTSOutputColumn90 _GetOutputColumnByName(string name)
        {
            IDTSOutputColumn90 outputColumn = null;
            IDTSOutput90 output = GetSingleOutput();
            // Returns the first match in collection order if several names differ only in case.
            foreach (IDTSOutputColumn90 col in output.OutputColumnCollection)
            {
                if (string.Equals(col.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    outputColumn = col;
                    break;
                }
            }
            return outputColumn;
        }

        private void _RemoveUnusedOutputColumns(LookupPlus.LookupsList lookups)
        {
            // output
            IDTSOutput90 output = GetSingleOutput();

            // gather list of output columns
            int colCount = output.OutputColumnCollection.Count;

            // Iterates from the end because deleting a column shrinks the collection, as with the
            // connection removal above.
            for (int i = colCount - 1; i >= 0; i--)
            {
                IDTSOutputColumn90 col = output.OutputColumnCollection[i];

                bool gotIt = false;

                foreach (LookupPlus.LookupDef lf in lookups)
                {
                    if (lf.Result.Name.Equals(col.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        gotIt = true;
                        break;
                    }
                }

                if (!gotIt)
                {
                    // Deletes by the output and column IDs through the design-time wrapper rather
                    // than by index.
                    Component.DeleteOutputColumn(output.ID, col.ID);
                }
            }
        }
    }
}
