/*
 * Lets the user pick a template resource and review the WSDL operations that become resources,
 * then merges the generated configuration into a copy of the connection's original configuration.
 * LoadStep fills the combo box and binds the adapter's operation list to the grid, so grid edits
 * land on the OperationEntity objects that Validate later checks. DoWork reads the combo choice
 * and asks the user how to handle clashing names. It then merges, records a summary of existing
 * and new items, and stores the minified result in State.ModifiedConfiguration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using WelreRio.Rest;
using WelreRio.Rest.Configuration;
using WelreRio.Rest.Importer.Base;
using WelreRio.Rest.Importer.Wsdl;
using WelreRio.Rest.Importer.Wsdl.Entity;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// This wizard step lists the operations from input file as resources
    /// and allows to select the template resource.
    /// </summary>
    internal sealed partial class WsdlResourcesWizardStep : WsdlWizardStepWrapper
    {
        #region Constructor

        public WsdlResourcesWizardStep()
        {
            InitializeComponent();
        }

        #endregion

        #region Overriden methods

        /// <summary>
        /// Initializes wizard step
        /// </summary>
        public override void InitStep()
        {
            StepTitle = "Resources";
        }

        /// <summary>
        /// Loads data to wizard step
        /// </summary>
        public override void LoadStep()
        {
            // The leading empty string gives a "no template" choice and is the selection used when
            // no resource named "Template" exists.
            List<string> dataSource = new List<string> {string.Empty};
            dataSource.AddRange(Utils.GetNamesOfTemplateResources(State.OriginalConfiguration));
            templateResourceComboBox.DataSource = dataSource;

            templateResourceComboBox.SelectedItem = dataSource.Contains("Template")
                ? "Template"
                : string.Empty;

            // BindResourcesGrid sorts this list in place, so the adapter keeps the sorted order
            // after this step.
            BindResourcesGrid(State.Adapter.Operations);
        }

        /// <summary>
        /// Validates user input on the wizard step
        /// </summary>
        /// <param name="exception">Exception message</param>
        /// <param name="warning">Warning message</param>
        public override bool Validate(out string exception, out string warning)
        {
            warning = string.Empty;
            exception = string.Empty;

            // Both checks run, so when names are also duplicated the message below overwrites this
            // one.
            if (State.Adapter.Operations.Count(c => string.IsNullOrEmpty(c.ResourceName)) > 0)
            {
                exception = "Please provide a resource name for imported endpoints.";
            }
            // Operations sharing the same blank name also form one group with more than one member
            // and trip this check.
            if (State.Adapter.Operations.GroupBy(d => d.ResourceName).Any(e => e.Count() > 1))
            {
                exception = "Imported list of resources contains duplicate names. Please rename the resources in order to continue.";
            }

            return exception == String.Empty;
        }

        /// <summary>
        /// Work out all the configuration entities needed for the target adapter
        /// and smart merge them in the destination connection manager.
        /// </summary>
        /// <returns>true if work is completed successfully</returns>
        public override bool DoWork()
        {
            // When no template was chosen, the empty entry added in LoadStep is stored as the
            // name.
            State.Adapter.Document.TemplateResourceName = templateResourceComboBox.SelectedItem.ToString();
            // Kept as-is when nothing clashes, because the dialog is then not shown.
            ConfigMergeAction action = ConfigMergeAction.AddNewSkipExisting;

            ConnectionManager importConfig = State.Adapter.BuildRcm(); // originally generated configuration
            ConnectionManager connectionConfig = State.OriginalConfiguration; // connection configuration
            // Serializing and reloading gives a separate object to edit, so
            // State.OriginalConfiguration keeps its old content for the summary comparisons below.
            ConnectionManager modifiedConfig = Connection.LoadXmlConfiguration(Connection.SerializeConfiguration(connectionConfig));

            List<string> existingTemplateFields = Utils.GetConfigIntersectingCompoundTemplateFields(importConfig, modifiedConfig).ToList();
            List<string> existingResources = Utils.GetConfigsIntersectingResources(importConfig, modifiedConfig).ToList();

            // Template fields or resources present in both the generated and the existing
            // configuration make the user choose how to merge.
            if (existingResources.Any() || existingTemplateFields.Any())
            {
                using (ExistingConfigElementsForm dlg = new ExistingConfigElementsForm())
                {
                    dlg.BindItems(existingTemplateFields, existingResources);
                    dlg.ShowDialog(this);
                    action = dlg.Action;
                }
            }

            switch (action)
            {
                case ConfigMergeAction.AddNewSkipExisting:
                    Utils.AddNewAndSkipExistingTemplateFields(modifiedConfig, importConfig.Resources.Template.Field);
                    Utils.AddNewAndSkipExistingResources(modifiedConfig, importConfig.Resources.Resource);
                    break;
                case ConfigMergeAction.AddNewReplaceExisting:
                    Utils.AddNewAndReplaceExistingTemplateFields(modifiedConfig, importConfig.Resources.Template.Field);
                    Utils.AddNewAndReplaceExistingResources(modifiedConfig, importConfig.Resources.Resource);
                    break;
                // Cancelling in the dialog ends the step without storing a modified configuration.
                case ConfigMergeAction.None:
                    return false;
            }

            // Assign new table to the template when importing wsdl.
            if (State.InitialImport)
            {
                // On the first import the generated template resource, name and endpoint replace
                // those of the copy, and the first script entry is set to "Smart", so Script must
                // already hold at least one entry.
                modifiedConfig.Resources.Template.Resource = importConfig.Resources.Template.Resource;
                modifiedConfig.Name = importConfig.Name;
                modifiedConfig.Service.EndPoint = importConfig.Service.EndPoint;
                modifiedConfig.Script[0].Value = "Smart";
                AppendAuthenticationConfigs(modifiedConfig);
            }

            // Names found in both the original and the merged copy count as pre-existing, and the
            // rest of the merged copy is reported as new. For example, original resources A and B
            // and merged A, B, C give C as the only new resource.
            IEnumerable<string> commonResources = Utils.GetConfigsIntersectingResources(connectionConfig, modifiedConfig);
            IEnumerable<string> commonTemplateFields =
                Utils.GetConfigIntersectingCompoundTemplateFields(connectionConfig, modifiedConfig);
            IEnumerable<string> newlyCreatedResources = Utils.GetNamesOfResources(modifiedConfig)
                .Where(a => !commonResources.Contains(a));
            IEnumerable<string> newlyCreatedFields = Utils.GetNamesOfCompoundTemplateFields(modifiedConfig)
                .Where(a => !commonTemplateFields.Contains(a));

            State.ModificationsSummary = new Modifications("Summary")
            {
                MergeConflictsHandling = action,
                ExistingResources = existingResources.ToArray(),
                ExistingTemplateFields = existingTemplateFields.ToArray(),
                NewlyCreatedResources = newlyCreatedResources.ToArray(),
                NewlyCreatedTemplateFields = newlyCreatedFields.ToArray()
            };

            RestConfigMinifier.Minify(modifiedConfig);

            State.ModifiedConfiguration = modifiedConfig;
            return true;
        }

        /// <summary>
        /// Authentication becomes exactly two entries, the template loaded into saml first. Script
        /// becomes three entries: the copy's first script, then the first scripts of js and saml.
        /// Any further entries the copy held in either array are dropped.
        /// </summary>
        private static void AppendAuthenticationConfigs(ConnectionManager modifiedConfig)
        {
            ConnectionManager js = Utils.GetAuthenticationTemplateConfig("JWT Signature");
            ConnectionManager saml = Utils.GetAuthenticationTemplateConfig("Duo_SAML");
            modifiedConfig.Authentication = new[] {saml.Authentication[0], js.Authentication[0]};
            modifiedConfig.Script = new[] {modifiedConfig.Script[0], js.Script[0], saml.Script[0]};
        }

        #endregion


        #region Control event handlers

        /// <summary>
        /// Marks the step data as changed
        /// </summary>
        private void resourcesDataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Row -1 is the header row, and column 1 is descriptionColumn, the only grid column
            // not marked read-only.
            if (e.RowIndex != -1 && e.ColumnIndex == 1)
            {
                StepDataChanged();
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Binds wsdl operations to the resources grid using bindinglist
        /// </summary>
        private void BindResourcesGrid(List<OperationEntity> operations)
        {
            operations.Sort(delegate (OperationEntity c, OperationEntity b)
            {
                return c.ResourceName.CompareTo(b.ResourceName);
            });
            // With auto-generation off, only the two designer columns show data, mapped by the
            // property names set below.
            resourcesDataGridView.AutoGenerateColumns = false;
            resourcesDataGridView.DataSource = null;
            resourcesDataGridView.DataSource = new BindingList<OperationEntity>(operations);
            resourcesDataGridView.Columns["nameColumn"].DataPropertyName = "OriginalResourceName";
            resourcesDataGridView.Columns["descriptionColumn"].DataPropertyName = "Description";
        }
        #endregion
    }
}
