/*
 * Shows a default mapping of hierarchical data types to export targets and stores the user's
 * choices back in the adapter, then leads on to the resources step. LoadStep builds the mapping
 * from the simple template field names of the original configuration. BindTypeGrid wraps the
 * mapping in _dataMap, and DoWork hands that same list to the adapter.
 */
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
        #region Fields
        /// <summary>
        /// InitStep reads these names from the designer columns by position, and BindTypeGrid uses
        /// them for lookups, so InitStep must run before LoadStep.
        /// </summary>
        private string _dataTypeColumnName;
        private string _sourceElementColumnName;
        /// <summary>
        /// The grid edits these entities directly, and DoWork passes them on to the adapter.
        /// </summary>
        private BindingList<DataTypeMapEntity> _dataMap;
        #endregion

        #region Constructors

        public WsdlTypeMapWizardStep()
        {
            InitializeComponent();
        }

        #endregion

        #region Override methods

        /// <summary>
        /// Initializes wizard step UI controls.
        /// </summary>
        public override void InitStep()
        {
            StepTitle = "Export hierarchical fields";
            NextStep = new WsdlResourcesWizardStep();
            _dataTypeColumnName = dataViewMap.Columns[0].Name;
            _sourceElementColumnName = dataViewMap.Columns[1].Name;
        }

        /// <summary>
        /// Loads data to UI control that represent this wizard step
        /// </summary>
        public override void LoadStep()
        {
            List<string> fieldNames = Utils.GetNamesOfSimpleTemplateFields(State.OriginalConfiguration).ToList();
            BindTypeGrid(State.Adapter.GetDefaultDataTypeMapping(fieldNames));
        }

        /// <summary>
        /// Applies the selected data type mapping to the adapter.
        /// </summary>
        /// <returns>true if work is completed successfully</returns>
        public override bool DoWork()
        {
            // Returns true whatever the mapping holds.
            State.Adapter.RemapElementsDataType(_dataMap.ToList());
            return true;
        }
        #endregion

        #region Local Methods

        /// <summary>
        /// Binds data type map to the grid
        /// </summary>
        private void BindTypeGrid(List<DataTypeMapEntity> dataTypeMapList)
        {
            _dataMap = new BindingList<DataTypeMapEntity>(dataTypeMapList);
            dataViewMap.AutoGenerateColumns = false;
            dataViewMap.DataSource = null;
            dataViewMap.DataSource = _dataMap;
            dataViewMap.Columns[_dataTypeColumnName].DataPropertyName = "TypeName";
            DataGridViewComboBoxColumn comboBoxColumn = (DataGridViewComboBoxColumn)dataViewMap.Columns[_sourceElementColumnName];
            comboBoxColumn.ValueType = typeof(string);
            // Each row's list of choices is set per cell in DataViewMap_DataBindingComplete, not
            // here.
            comboBoxColumn.DataPropertyName = "ExportIn";
        }
        #endregion

        #region Control EventHandlers
        private void DataViewMap_CellValueChanged(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            // Only edits in the "Export in" column (index 1) mark the step as changed, and the
            // header row (-1) is ignored.
            if (e.RowIndex != -1 && e.ColumnIndex == 1)
            {
                StepDataChanged();
            }
        }

        private void DataViewMap_DataBindingComplete(object sender, System.Windows.Forms.DataGridViewBindingCompleteEventArgs e)
        {
            // Rows can offer different choices, so after every binding each combo cell takes its
            // data source from its own entity's Source.
            for (int i = 0; i <= dataViewMap.Rows.Count - 1; i++)
            {
                DataTypeMapEntity entity = (DataTypeMapEntity)dataViewMap.Rows[i].DataBoundItem;
                ((DataGridViewComboBoxCell)dataViewMap.Rows[i].Cells[_sourceElementColumnName]).DataSource = entity.Source;
            }
        }
        #endregion
    }
}
