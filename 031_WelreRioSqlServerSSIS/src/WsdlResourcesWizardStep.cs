/*
 * Lets the user assign each imported operation to a resource and pick a template resource, then
 * merges the importer's configuration into the existing one. LoadStep fills the combo box and the
 * grid from State, and edits in the Resource column raise StepDataChanged. Validate warns about
 * empty or repeated resource names. DoWork reads the combo selection, so it expects LoadStep to
 * have run first. It then merges through the Utils helpers, records a change summary and stores
 * the result in State.ModifiedConfiguration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using WelreRio.Rest.Configuration;
using Connection = WelreRio.Rest.Connection;
using WelreRio.Rest.Importer.Base;
using WelreRio.Rest.Importer.Wsdl.Entity;
using WelreRio.Rest.Importer.Wsdl;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed partial class WsdlResourcesWizardStep : WsdlWizardStepWrapper
    {
        public WsdlResourcesWizardStep()
        {
            InitializeComponent();
        }

        #region Overrides

        public override void InitStep()
        {
            StepTitle = "Map to Resource";
        }

        public override void LoadStep()
        {
            // The leading empty string adds a blank entry. For example, with template names Common
            // and Write the list is "", Common, Write and Common is preselected; without Common
            // the blank entry is selected.
            List<string> list = new List<string> {string.Empty};
            list.AddRange(WelreRio.Rest.Importer.Base.Utils.GetNamesOfTemplateResources(State.OriginalConfiguration));
            resourcesComboBox.DataSource = list;
            resourcesComboBox.SelectedItem = list.Contains("Common") ? "Common" : string.Empty;
            // BindOperations sorts State.Adapter.Operations in place, so later reads of that list
            // see it ordered by resource name.
            BindOperations(State.Adapter.Operations);
        }

        public override bool Validate(out string warning, out string error)
        {
            error = string.Empty;
            warning = string.Empty;

            // Only warnings are produced: error stays empty, and the step counts as valid only
            // when no warning was set.
            if (State.Adapter.Operations.Count(c => string.IsNullOrEmpty(c.ResourceName)) > 0)
            {
                warning = "Action has empty Resource!";
            }

            // Empty names group together too, so two actions with no resource also trip this
            // check; it runs last, so its message is the one returned when both apply.
            if (State.Adapter.Operations.GroupBy(d => d.ResourceName).Any(e => e.Count() > 1))
            {
                warning = "Two or more actions are mapped to one resource.";
            }

            return warning == string.Empty;
        }

        public override bool DoWork()
        {
            // Calling ToString on SelectedItem needs the combo filled by LoadStep; the blank entry
            // stores an empty name.
            State.Adapter.Document.TemplateResourceName = resourcesComboBox.SelectedItem.ToString();

            // This default is used when nothing overlaps: no dialog is shown.
            var action = ConfigMergeAction.AddNewSkipExisting;
            ConnectionManager importRest = State.Adapter.BuildRcm();
            ConnectionManager configRest = State.OriginalConfiguration;

            // All merging below writes only into this reloaded object, while configRest is kept
            // for the before-and-after comparison further down.
            var mergedConfigRest = Connection.LoadXmlConfiguration(Connection.SerializeConfiguration(configRest));
            var existingTemplateFields = WelreRio.Rest.Importer.Base.Utils.GetConfigIntersectingCompoundTemplateFields(importRest, mergedConfigRest).ToList();
            var existingResources = WelreRio.Rest.Importer.Base.Utils.GetConfigsIntersectingResources(importRest, mergedConfigRest).ToList();

            // The user is asked how to handle conflicts only when imported resources or compound
            // template fields already exist; the form's Action then replaces the default.
            if (existingResources.Any() || existingTemplateFields.Any())
            {
                using (var form = new ExistingConfigElementsForm())
                {
                    form.BindItems(existingTemplateFields, existingResources);
                    form.ShowDialog(this);
                    action = form.Action;
                }
            }

            // None returns false before ModificationsSummary or ModifiedConfiguration is set,
            // although TemplateResourceName has already been written.
            switch (action)
            {
                case ConfigMergeAction.AddNewSkipExisting:
                    WelreRio.Rest.Importer.Base.Utils.AddNewAndSkipExistingTemplateFields(mergedConfigRest, importRest.Resources.Template.Field);
                    WelreRio.Rest.Importer.Base.Utils.AddNewAndSkipExistingResources(mergedConfigRest, importRest.Resources.Resource);
                    break;
                case ConfigMergeAction.AddNewReplaceExisting:
                    WelreRio.Rest.Importer.Base.Utils.AddNewAndReplaceExistingTemplateFields(mergedConfigRest, importRest.Resources.Template.Field);
                    WelreRio.Rest.Importer.Base.Utils.AddNewAndReplaceExistingResources(mergedConfigRest, importRest.Resources.Resource);
                    break;
                case ConfigMergeAction.None:
                    return false;
            }

            // A later import keeps the existing name, endpoint, scripts and authentication; only a
            // first import takes them from the importer.
            if (State.InitialImport)
            {
                //only initial import needs all template resources, e.g common,default,write
                mergedConfigRest.Resources.Template.Resource = importRest.Resources.Template.Resource;
                mergedConfigRest.Name = importRest.Name;
                mergedConfigRest.Service.EndPoint = importRest.Service.EndPoint;
                mergedConfigRest.Script[0].Value = ConfigurationScriptHelper.DefaultScriptBody;
                UpsertAuthenticationTemplates(mergedConfigRest);
            }

            // Names found in both the original and the merged configuration count as common, and
            // the rest are reported as new. For example, original resources A, B and merged A, B,
            // C give C as new.
            var commonResources = WelreRio.Rest.Importer.Base.Utils.GetConfigsIntersectingResources(configRest, mergedConfigRest);
            var commonTemplateFields = WelreRio.Rest.Importer.Base.Utils.GetConfigIntersectingCompoundTemplateFields(configRest, mergedConfigRest);
            var newResources = WelreRio.Rest.Importer.Base.Utils.GetNamesOfResources(mergedConfigRest).Where(a => !commonResources.Contains(a));
            var newTemplateFields = WelreRio.Rest.Importer.Base.Utils.GetNamesOfCompoundTemplateFields(mergedConfigRest).Where(a => !commonTemplateFields.Contains(a));

            State.ModificationsSummary = new Modifications("Changes for Config '{0}':")
            {
                MergeConflictsHandling = action,
                ExistingResources = existingResources.ToArray(),
                ExistingTemplateFields = existingTemplateFields.ToArray(),
                NewlyCreatedResources = newResources.ToArray(),
                NewlyCreatedTemplateFields = newTemplateFields.ToArray()
            };

            // Minification runs after the summary is computed, just before the result is published
            // to State.
            RestConfigMinifier.Minify(mergedConfigRest);

            State.ModifiedConfiguration = mergedConfigRest;
            return true;
        }

        /// <summary>
        /// Populates new template configuration with authentication templates DefaultTokenAuthentication, DefaultAuthentication
        /// </summary>
        private void UpsertAuthenticationTemplates(ConnectionManager config)
        {
            ConnectionManager tokenTemplateRest = WelreRio.Rest.Importer.Base.Utils.GetAuthenticationTemplateConfig("DefaultTokenAuthentication");
            ConnectionManager defaultTemplateRest = WelreRio.Rest.Importer.Base.Utils.GetAuthenticationTemplateConfig("DefaultAuthentication");

            // The result holds exactly two authentication entries, default first, and three
            // scripts: the config's own first script, then token, then default. Reading
            // config.Script[0] needs Script to have at least one element.
            config.Authentication = new[]
            {
                defaultTemplateRest.Authentication[0],
                tokenTemplateRest.Authentication[0]
            };
            config.Script = new[]
            {
                config.Script[0],
                tokenTemplateRest.Script[0],
                defaultTemplateRest.Script[0]
            };
        }

        #endregion

        private void DataGridViewCellEventHandler(object sender, DataGridViewCellEventArgs e)
        {
            // Column 1 is the editable Resource column, and row -1 is the header row.
            if (e.RowIndex != -1 && e.ColumnIndex == 1)
            {
                StepDataChanged();
            }
        }

        private void BindOperations(List<OperationEntity> operations)
        {
            // This sorts the passed list itself, so the adapter's own list is reordered.
            operations.Sort((c, b) => c.ResourceName.CompareTo(b.ResourceName));

            operationsDataGridView.AutoGenerateColumns = false;
            // The previous binding is reset before the new BindingList is attached.
            operationsDataGridView.DataSource = null;
            operationsDataGridView.DataSource = new BindingList<OperationEntity>(operations);
            // Columns are found by their Name values, ActionName and ResourceName; the Action
            // column shows each operation's Path.
            operationsDataGridView.Columns["ActionName"].DataPropertyName = "Path";
            operationsDataGridView.Columns["ResourceName"].DataPropertyName = "ResourceName";
        }
    }
}
