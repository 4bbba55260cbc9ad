/*
 * Shows each element found in the service description with a per-row combo box of data types, and
 * writes the chosen types back to the adapter. LoadStep builds the default mapping from the simple
 * template field names of the original configuration. BindGrid keeps that list in mapEntityList,
 * and DataBindingComplete gives each combo cell its own choices. DoWork passes the edited list to
 * RemapElementsDataType, so it needs LoadStep to have run first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using WelreRio.Rest.Importer.Base;
using WelreRio.Rest.Importer.Base.Adapter.Entity;
using WelreRio.Rest.Importer.Wsdl;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed partial class WsdlTypeMapWizardStep : WsdlWizardStepWrapper
    {
        private string _propertyNameCol;
        private string _mapToColumnName;
        private BindingList<DataTypeMapEntity> mapEntityList;

        public WsdlTypeMapWizardStep()
        {
            InitializeComponent();
        }

        #region Overrides

        public override void InitStep()
        {
            StepTitle = "Map Element DataType";
            // Column names are read by position, Element then Map To, so BindGrid and the binding
            // handler can look the columns up by name.
            NextStep = new WsdlResourcesWizardStep();

            _propertyNameCol = elementsGridView.Columns[0].Name;
            _mapToColumnName = elementsGridView.Columns[1].Name;
        }

        public override void LoadStep()
        {
            var list = WelreRio.Rest.Importer.Base.Utils.GetNamesOfSimpleTemplateFields(State.OriginalConfiguration).ToList();
            BindGrid(State.Adapter.GetDefaultDataTypeMapping(list));
        }

        public override bool DoWork()
        {
            State.Adapter.RemapElementsDataType(mapEntityList.ToList());
            return true;
        }

        #endregion

        
        private void BindGrid(List<DataTypeMapEntity> list)
        {
            // The list is kept in a field so that DoWork reads the user's edits.
            mapEntityList = new BindingList<DataTypeMapEntity>(list);
            elementsGridView.AutoGenerateColumns = false;
            elementsGridView.DataSource = null;
            elementsGridView.DataSource = mapEntityList;
            elementsGridView.Columns[_propertyNameCol].DataPropertyName = "PropertyName";

            DataGridViewComboBoxColumn mapToCombobox = (DataGridViewComboBoxColumn) elementsGridView.Columns[_mapToColumnName];
            mapToCombobox.ValueType = typeof(string);
            mapToCombobox.DataPropertyName = "MapTo";
        }

        #region Event Handlers

        private void SelectionChangedHandler(object sender, EventArgs e)
        {
            // Selection is cleared as soon as it changes, so no cell stays highlighted.
            elementsGridView.ClearSelection();
        }

        private void CellValueChangedHandler(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex != -1 && e.ColumnIndex == 1)
            {
                StepDataChanged();
            }
        }
        private void dataGridView1_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            for (int i = 0; i <= (elementsGridView.Rows.Count - 1); i++)
            {
                DataTypeMapEntity row = (DataTypeMapEntity)elementsGridView.Rows[i].DataBoundItem;
                // Each row gets its own list of choices from its entity's Source, rather than one
                // shared list for the whole column.
                DataGridViewComboBoxCell cmb = (DataGridViewComboBoxCell)elementsGridView.Rows[i].Cells[_mapToColumnName];
                cmb.DataSource = row.Source;
            }
        }

        #endregion
    }
}
