using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using WelreRio.Rest.Importer.Base.Adapter.Entity;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Maps each type and format the selected endpoints use to an SSIS data type (or, for
    /// strings, to a template field), as WsdlTypeMapWizardStep does for WSDL elements.
    /// </summary>
    internal sealed class OpenApiTypeMapWizardStep : OpenApiWizardStepWrapper
    {
        private readonly DataGridView typesGridView;
        private BindingList<DataTypeMapEntity> mapEntityList;

        public OpenApiTypeMapWizardStep()
        {
            typesGridView = new DataGridView
            {
                Name = "typesGridView",
                Dock = DockStyle.Fill,
                AutoGenerateColumns = false,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            typesGridView.Columns.Add(new DataGridViewTextBoxColumn { Name = "typeColumn", HeaderText = "Type", DataPropertyName = "Type", ReadOnly = true });
            typesGridView.Columns.Add(new DataGridViewTextBoxColumn { Name = "formatColumn", HeaderText = "Format", DataPropertyName = "Format", ReadOnly = true });
            typesGridView.Columns.Add(new DataGridViewComboBoxColumn { Name = "mapToColumn", HeaderText = "Map To", DataPropertyName = "Value", ValueType = typeof(string) });
            typesGridView.DataBindingComplete += DataBindingCompleteHandler;
            typesGridView.CellValueChanged += delegate(object sender, DataGridViewCellEventArgs e)
            {
                if (e.RowIndex != -1 && e.ColumnIndex == 2)
                    StepDataChanged();
            };
            Controls.Add(typesGridView);
        }

        public override void InitStep()
        {
            StepTitle = "Map Property DataType";
        }

        public override void LoadStep()
        {
            // String properties may also map to the template's simple fields.
            var list = WelreRio.Rest.Importer.Base.Utils.GetNamesOfSimpleTemplateFields(State.OriginalConfiguration).ToList();
            mapEntityList = new BindingList<DataTypeMapEntity>(State.Adapter.GetDefaultDataTypeMapping(list));
            typesGridView.DataSource = null;
            typesGridView.DataSource = mapEntityList;
        }

        public override bool DoWork()
        {
            State.Adapter.RemapPropertiesDataType(mapEntityList.ToList());
            return true;
        }

        /// <summary>
        /// Each row offers its own choices (its entity's Source), so the column-level combo has no
        /// shared list; the row's current value is always among them.
        /// </summary>
        private void DataBindingCompleteHandler(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            foreach (DataGridViewRow row in typesGridView.Rows)
            {
                var entity = (DataTypeMapEntity)row.DataBoundItem;
                var choices = new List<string>(entity.Source ?? new List<string>());
                if (!string.IsNullOrEmpty(entity.Value) && !choices.Contains(entity.Value))
                    choices.Insert(0, entity.Value);
                ((DataGridViewComboBoxCell)row.Cells["mapToColumn"]).DataSource = choices;
            }
        }
    }
}
