using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Designer editor for the LookupPlus component. It opens the lookup settings form and, on OK,
    /// writes the form's values back to the component.
    /// </summary>
    public class LookupPlusUI : DtsComponentUI
    {
        public LookupPlusUI()
        {
        }

        protected override bool EditImpl(IWin32Window parentControl)
        {
            bool saved = false;
            bool releaseConnections = false;


            try
            {
                //Acquire the component's connections
                releaseConnections = AcquireConnections();

                //Create a new instance of the LookupForm           
                using (LookupPlusForm form = new LookupPlusForm(this))
                {
                    form.Icon = Res.LookupPlus.LookupIcon;
                    form.InputColumnsInfo = GetVirtualInputColumnInfos();
                    form.ComponentName = ComponentObject.Name;
                    form.Description = ComponentObject.Description;
                    // The list given to the form is the same object that is processed after OK.
                    LookupPlus.LookupsList lookups = LookupPlus.DeserializeLookupMetadata(ComponentObject, VirtualInput);
                    form.Lookups = lookups;

                    //Display the LookupForm modally and, if the user clicks OK,
                    //indicate that the data flow must be saved           

                    if (DesignUtils.ShowDialog(form, parentControl, ServiceProvider) == DialogResult.OK)
                    {
                        // Returning true tells the designer the data flow changed and must be
                        // saved.
                        saved = true;

                        ComponentObject.Name = form.ComponentName;
                        ComponentObject.Description = form.Description;

                        // Save order matters. Stale connections are pruned, input usage and output
                        // columns are synced, and then the metadata is serialized from the same
                        // list.
                        JoinAllConnections(lookups);

                        MarkColumnsUsed(lookups);

                        UpdateOutputColumns(lookups);

                        //Serialize lookup metadata back to the component instance
                        Component.SetComponentProperty(LookupPlus.Consts.LookupMetadata, LookupPlus.SerializeLookupMetadata(lookups));
                    }
                }
            }
            finally
            {
                // This runs even when the dialog or a save step throws. The flag means only
                // connections acquired above are released.
                ReleaseConnections(releaseConnections);
            }

            return saved;
        }

        /// <summary>
        /// Removes every runtime connection whose name is not the RuntimeConnectionName of at least
        /// one lookup. With an empty list, all connections are removed.
        /// </summary>
        private void JoinAllConnections(LookupPlus.LookupsList lkps)
        {
            //get the runtime connection collection of the component
            IDTSRuntimeConnectionCollection100 connColl = ComponentObject.RuntimeConnectionCollection;

            //count loop backwards and delete any connection not used by a lookup
            for (int s = connColl.Count - 1; s >= 0; s--)
            {
                //get a connection from the connection collection
                IDTSRuntimeConnection100 conn = connColl[s];

                bool hasColumns = false;

                foreach (LookupPlus.LookupDef l in lkps)
                {
                    //determine if the lookup references this connection
                    if (conn.Name.Equals(l.Reference.RuntimeConnectionName, StringComparison.OrdinalIgnoreCase))
                    {
                        hasColumns = true;
                        break;
                    }
                }

                //if no lookup uses the connection then delete it
                if (!hasColumns)
                {
                    // The loop runs backwards so removing index s does not shift connections that
                    // have not been checked yet. Names are compared ignoring case.
                    connColl.RemoveObjectByIndex(s);
                }
            }
        }

        /// <summary>
        /// Marks input columns referenced by the lookups as read-only and ignores all others
        /// </summary>
        private void MarkColumnsUsed(LookupPlus.LookupsList lkps)
        {

            //make a hashtable to check against
            Hashtable checks = new Hashtable();

            //go through the lookups
            foreach (LookupPlus.LookupDef l in lkps)
            {

                //check lookup input column
                checks[l.InputColumnName.ToLower()] = null;

                //check OnNull lookup columns
                if (!String.IsNullOrEmpty(l.OnNull))
                {
                    // Only the first " :word" in the expression counts. For example, "x :City"
                    // marks "city" as used. Any later references in the same string are not
                    // marked.
                    Match match = Regex.Match(l.OnNull, @" :(\w+)");
                    if (match.Success)
                        checks[match.Groups[1].Value.ToLower()] = null;
                }

                //check OnNoMatch lookup columns
                if (!String.IsNullOrEmpty(l.NoMatch))
                {
                    Match match = Regex.Match(l.NoMatch, @" :(\w+)");
                    if (match.Success)
                        checks[match.Groups[1].Value.ToLower()] = null;
                }

            }

            // Only the first input is updated.
            IDTSInput100 input = ComponentObject.InputCollection[0];

            IDTSVirtualInput100 vInput = VirtualInput;
            foreach (IDTSVirtualInputColumn100 virtCol in vInput.VirtualInputColumnCollection)
            {
                // Every virtual input column is reset on each save. Columns named by no lookup
                // become ignored, even if they were used before. Names are lowercased on both
                // sides, so the match ignores case.
                DTSUsageType usage = checks.Contains(virtCol.Name.ToLower()) ? DTSUsageType.UT_READONLY : DTSUsageType.UT_IGNORED;
                Component.SetUsageType(input.ID, vInput, virtCol.LineageID, usage);
            }

        }

        /// <summary>
        /// Deletes output columns whose name, ignoring case, matches no lookup result name.
        /// </summary>
        private void DeleteAllUnusedOutputColumns(LookupPlus.LookupsList lkps)
        {
            IDTSOutput100 output = GetSingleOutput();

            // remove output columns which
            // aren't referenced in the lookups list.
            for (int i = output.OutputColumnCollection.Count - 1; i >= 0; i--)
            {
                IDTSOutputColumn100 outCol = output.OutputColumnCollection[i];

                bool found = false;

                foreach (LookupPlus.LookupDef l in lkps)
                {
                    if (l.Result.Name.Equals(outCol.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    Component.DeleteOutputColumn(output.ID, outCol.ID);
                }
            }
        }

        /// <summary>
        /// Returns null when no output column has this name, ignoring case.
        /// </summary>
        private IDTSOutputColumn100 FindOutCol(string nm)
        {
            IDTSOutputColumn100 output = null;
            foreach (IDTSOutputColumn100 outC in GetSingleOutput().OutputColumnCollection)
            {
                if (outC.Name.Equals(nm, StringComparison.OrdinalIgnoreCase))
                {
                    output = outC;
                    break;
                }
            }
            return output;
        }

        /// <summary>
        /// Ensures each lookup result has an output column with its type properties, creating the
        /// column when none is found.
        /// </summary>
        private void UpdateOutputColumns(LookupPlus.LookupsList lkps)
        {
            IDTSOutput100 output = GetSingleOutput();


            foreach (LookupPlus.LookupDef l in lkps)
            {
                LookupPlus.ResultDef r = l.Result;
                IDTSOutputColumn100 outCol = FindOutCol(r.Name);
                if (outCol == null)
                {
                    outCol = CreateNewOutputColumn(r.Name);
                }

                // Update the output column dataType and properties
                // to reflect the lookup result.
                outCol.Name = r.Name;

                Component.SetOutputColumnDataTypeProperties(output.ID, outCol.ID,
                                                            r.DataType,
                                                            r.Length,
                                                            r.Precision,
                                                            r.Scale,
                                                            r.CodePage);

                // This runs after the type properties are set, so both reflect the same result
                // definition.
                SetOutputColumnDataType(outCol, r.DataType);
            }

            // Unused columns are deleted only after the update loop. Columns just created for new
            // lookups therefore exist before the unused check runs.
            DeleteAllUnusedOutputColumns(lkps);
        }
    }
}
