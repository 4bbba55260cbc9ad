using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WelreRio.Rest.Importer.Wsdl.Entity;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Lists the operations the WSDL document defines; only the checked ones are imported into
    /// the configuration.
    /// </summary>
    internal sealed class WsdlOperationsWizardStep : WsdlWizardStepWrapper
    {
        private readonly CheckedListBox operationsList;
        private List<OperationEntity> parsedOperations = new List<OperationEntity>();

        public WsdlOperationsWizardStep()
        {
            var label = new Label { Text = "Operations to import:", Dock = DockStyle.Top, Height = 20 };
            operationsList = new CheckedListBox { Name = "operationsList", Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };
            operationsList.ItemCheck += delegate { StepDataChanged(); };
            Controls.Add(operationsList);
            Controls.Add(label);
        }

        public override void InitStep()
        {
            StepTitle = "Operations";
            NextStep = new WsdlTypeMapWizardStep();
        }

        /// <summary>
        /// Shows every operation the document holds, all checked; the list is taken the first time
        /// so that going back shows the operations a later step left out again.
        /// </summary>
        public override void LoadStep()
        {
            if (parsedOperations.Count == 0)
                parsedOperations = new List<OperationEntity>(State.Adapter.Operations);

            operationsList.Items.Clear();
            foreach (OperationEntity operation in parsedOperations)
                operationsList.Items.Add(operation.Name, State.Adapter.Operations.Contains(operation));
        }

        public override bool Validate(out string message, out string warnings)
        {
            warnings = string.Empty;
            message = operationsList.CheckedIndices.Count == 0 ? "Please select at least one operation." : string.Empty;
            return message == string.Empty;
        }

        public override bool DoWork()
        {
            State.Adapter.Operations = operationsList.CheckedIndices.Cast<int>().Select(i => parsedOperations[i]).ToList();
            return true;
        }
    }
}
