/*
 * Builds the editor for a flat file destination component: a general page plus a page that maps
 * input columns to the destination. The general page raises events. A request to generate a
 * destination is answered by creating a flat file connection manager inside a designer
 * transaction. That step prompts the user for a file format and adds one file column per available
 * input column. A request to remove a connection deletes it by ID in the same kind of transaction.
 * Each entry point clears any earlier error first, and exceptions are reported instead of thrown.
 */
using System;

#region Designer Access Requirement Assemblies
using WelreRio.SqlServer.SSIS.Res;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataWarehouse.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using System.Reflection;
using System.Data;
#endregion

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// The attribute hides the class from editor browsing lists; its work starts when the base
    /// class asks it to add pages.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class FlatFileDestinationUI : BaseDestinationComponentUI
    {
        #region Public methods

        public FlatFileDestinationUI() : base()
        {
        }

        #endregion

        #region BaseDestinationComponentUI overriden methods

        /// <summary>
        /// The general page is initialized with the task host, metadata, component and services
        /// before its events are wired, so the handlers have what they need when the user later
        /// acts. The base call comes last, so any pages it adds follow these two.
        /// </summary>
        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            ClearError();

            try
            {
                form.SinglePage = false;
                form.Text = Res.FlatFileDestination.Title;
                form.Description = Res.FlatFileDestination.DescriptionUI;

                var generalPage = new FlatFileDestinationGeneralPage();
                generalPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
                // Reloads the cached input columns after the page refreshes metadata;
                // PreconfigureConnection reloads them again itself before reading them.
                generalPage.AfterRefreshMetadata += (a, b) => LoadAvailableInputColumns();
                generalPage.GenerateFFDestination += CreateConnection;
                generalPage.RemoveExtraConnection += RemoveConnection;

                form.AddPage(Res.FlatFileDestination.GeneralTab, generalPage);
                AddDestinationMappingsPageToForm(form, Microsoft.DataTransformationServices.DataFlowUI.ControlsSR.InputColumns).AllowNotAttachedInput = true;

                base.AddPagesToForm(form);
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Hands the newly created manager back to the page through the event args; if creation
        /// fails the args are left untouched and the error is reported.
        /// </summary>
        void CreateConnection(object sender, GenerateFFDestinationConnectionEventArgs e)
        {
            ClearError();

            try
            {
                e.ConnectionManager = CreateConnection();
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        /// <summary>
        /// Deletes the connection whose ID the page supplies, reporting any exception.
        /// </summary>
        void RemoveConnection(object sender, RemoveExtraConnectionEventArgs e)
        {
            ClearError();

            try
            {
                RemoveConnection(e.ConnectionManagerID);
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        #endregion

        #region Event helper methods

        /// <summary>
        /// Adds the connection, names it, configures it and registers it with the designer
        /// container inside one transaction on the root component. Commit is reached only if every
        /// step succeeds. The same manager is then returned to the event handler.
        /// </summary>
        ConnectionManager CreateConnection()
        {
            var designerService = ServiceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;

            using (var transaction = Cud.BeginTransaction(designerService.RootComponent))
            {
                transaction.ChangeComponent(designerService.RootComponent);

                var connection = Connections.Add(WelreRio.SqlServer.SSIS.Res.Common.FlatFile);
                // The generated-name resource is passed together with the existing connections so
                // ConnectionManagerUtils can pick the name.
                connection.Name = ConnectionManagerUtils.GetConnectionName(Connections, WelreRio.SqlServer.SSIS.Res.FlatFileDestination.ConnectionGeneratedName);
                // Configuration happens before the manager is registered in the container, and it
                // opens a modal format dialog.
                PreconfigureConnection(connection);

                designerService.Container.Add(connection, connection.ID);
                transaction.Commit();

                return connection;
            }
        }

        /// <summary>
        /// Rebuilds the connection from the component's current inputs. Input columns are reloaded
        /// first so the list read next is current. Existing file columns are removed before the
        /// column collection is fetched and refilled, so repeated calls do not pile up columns.
        /// </summary>
        void PreconfigureConnection(ConnectionManager cm)
        {
            LoadAvailableInputColumns();
            var columns = GetAvailableInputColumns();

            // Remove any existing columns
            FlatFileConnectionManagerUtils.RemoveColumnsFromConnection(cm);

            IDTSConnectionManagerFlatFileColumns100 fileColumns = FlatFileConnectionManagerUtils.GetColumns(cm);

            // Opens a modal dialog; the choice sets the file format and decides whether an extra
            // trailing column is added.
            FlatFileConnectionManagerUtils.FormatInfo formatInfo = GetFormat();

            // Header rows use the same row-ending text that PopulateColumns gives the last column.
            // No header or data rows are skipped, names are not written in the first row, text is
            // non-Unicode and values get no qualifier.
            FlatFileConnectionManagerUtils.SetHeaderRowDelimiter(cm, "\\r\\n");
            FlatFileConnectionManagerUtils.SetHeaderRowsToSkip(cm, 0);
            FlatFileConnectionManagerUtils.SetFormat(cm, formatInfo.Format);
            FlatFileConnectionManagerUtils.SetDataRowsToSkip(cm, 0);
            FlatFileConnectionManagerUtils.SetColumnNamesInFirstDataRow(cm, false);
            FlatFileConnectionManagerUtils.SetUnicode(cm, false);
            FlatFileConnectionManagerUtils.SetTextQualifier(cm, ControlsSR.NoneQualifier);

            PopulateColumns(cm, fileColumns, columns, formatInfo.DelimiterColumnNeeded);
        }

        /// <summary>
        /// Shows the format dialog found by reflection in the assembly that holds DtsForm and maps
        /// its integer Format property to a format name. Both fields are set up front because the
        /// struct must be fully assigned. Any value outside 0 to 3 keeps delimited with no extra
        /// column. Example: 3 gives ragged right with DelimiterColumnNeeded true.
        /// </summary>
        static FlatFileConnectionManagerUtils.FormatInfo GetFormat()
        {
            FlatFileConnectionManagerUtils.FormatInfo result;
            result.Format = ControlsSR.FormatDelimited;
            result.DelimiterColumnNeeded = false;

            Type formatTypeType = typeof(DtsForm).Assembly.GetType("Microsoft.DataTransformationServices.Controls.FormatTypeForm");
            PropertyInfo formatPropertyInfo = formatTypeType.GetProperty("Format");
            Form fileFormatForm = Activator.CreateInstance(formatTypeType) as Form;
            using (fileFormatForm)
            {
                fileFormatForm.ShowDialog();
                // The value is read however the dialog was closed, so dismissing it still yields
                // whatever Format the dialog holds.
                int selectedFormat = (int)formatPropertyInfo.GetValue(fileFormatForm);
                if (selectedFormat == 0)
                {
                    result.Format = ControlsSR.FormatDelimited;
                }
                else if (selectedFormat == 1)
                {
                    result.Format = ControlsSR.FormatFixedWidth;
                }
                else if (selectedFormat == 2)
                {
                    result.Format = ControlsSR.FormatRaggedRight;
                }
                else if (selectedFormat == 3)
                {
                    // Ragged right with delimiter
                    result.Format = ControlsSR.FormatRaggedRight;
                    result.DelimiterColumnNeeded = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Adds one file column for each input whose Tag is a virtual input column, copying its
        /// name, type, length, precision and scale. Every column ends with a pipe except the last,
        /// which ends the row. When delimiterColumnNeeded is set, every real column keeps the pipe
        /// and a wide-string column named Column 0 ends the row. Example: three inputs give pipe,
        /// pipe, row end, or with the flag pipe, pipe, pipe, then Column 0.
        /// </summary>
        static void PopulateColumns(ConnectionManager cm, IDTSConnectionManagerFlatFileColumns100 fileColumns, DataFlowObject[] columns, bool delimiterColumnNeeded)
        {
            // Nothing is added when either list is null.
            if (fileColumns == null || columns == null)
            {
                return;
            }

            for (int i = 0; i < columns.Length; i++)
            {
                if (columns[i].Tag is IDTSVirtualInputColumn100 inputColumn)
                {
                    bool isLastColumn = !delimiterColumnNeeded && i == columns.Length - 1;
                    string delim = "|";
                    if (isLastColumn)
                    {
                        delim = "\\r\\n";
                    }

                    FlatFileConnectionManagerUtils.AddColumnToConnection(cm, columns[i].Name, inputColumn.DataType, inputColumn.Length, inputColumn.Precision, inputColumn.Scale, delim, isLastColumn);
                }
            }

            if (delimiterColumnNeeded)
            {
                FlatFileConnectionManagerUtils.AddColumnToConnection(cm, "Column 0", DataType.DT_WSTR, 0, 0, 0, "\\r\\n", true);
            }
        }

        /// <summary>
        /// Removes the connection with the given ID from the designer container inside a
        /// root-component transaction; nothing happens when the package has no connections at all.
        /// </summary>
        void RemoveConnection(string id)
        {
            if (Connections.Count > 0)
            {
                var designerService = ServiceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;

                using (var transaction = Cud.BeginTransaction(designerService.RootComponent))
                {
                    transaction.ChangeComponent(designerService.RootComponent);
                    designerService.Container.Remove(Connections[id]);

                    transaction.Commit();
                }
            }
        }

        #endregion
    }
}
