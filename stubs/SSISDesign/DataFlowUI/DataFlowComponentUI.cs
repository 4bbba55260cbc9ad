// Stand-in for the SSIS designer: the base of data-flow component editors that open a page frame.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace Microsoft.DataTransformationServices.DataFlowUI
{
    /// <summary>Component editor that shows a DataFlowComponentForm with the pages its subclass adds.</summary>
    public class DataFlowComponentUI : DtsComponentUI
    {
        /// <summary>The component being edited.</summary>
        protected IDTSComponentMetaData100 ComponentMetadata => ComponentObject;

        /// <summary>What the editor was opened on: the component, in the data flow task (its TaskHost) that holds it.</summary>
        protected object ContextObject => new Microsoft.DataTransformationServices.PipelineDesignTimeObject(ComponentObject, ServiceProvider?.GetService(typeof(Microsoft.SqlServer.Dts.Runtime.TaskHost)));

        protected virtual bool CanEditComponent() => ComponentObject != null;

        protected override bool EditImpl(IWin32Window parentControl)
        {
            if (!CanEditComponent())
                return false;
            using (DataFlowComponentForm form = new DataFlowComponentForm())
            {
                form.Text = ComponentMetadata.Name;
                AddPagesToForm(form);
                return DesignUtils.ShowDialog(form, parentControl, ServiceProvider) == DialogResult.OK;
            }
        }

        protected virtual void AddPagesToForm(DataFlowComponentForm form)
        {
        }

        protected virtual void AddErrorDispositionPage(DataFlowComponentForm form, string helpKeyword)
        {
            ErrorDispositionPage page = new ErrorDispositionPage();
            form.AddPage("Error Output", page);
            if (helpKeyword != null)
                form.AssociateF1Keyword(page, helpKeyword);
        }

        protected void DeleteOutputColumn(IDTSOutput100 output, DataFlowObject column)
        {
            if (column?.Tag is IDTSOutputColumn100 c)
                DesigntimeComponent.DeleteOutputColumn(output.ID, c.ID);
        }

        /// <summary>Renames an output column shown on a page (the page's item carries the column in Tag).</summary>
        protected void SetOutputColumnName(string newName, DataFlowObject column)
        {
            if (column?.Tag is IDTSOutputColumn100 c)
            {
                c.Name = newName;
                column.Name = newName;
            }
        }

        readonly Dictionary<int, DataFlowObject[]> availableInputColumns = new Dictionary<int, DataFlowObject[]>();

        /// <summary>The component's input at the index, or null when it has no such input.</summary>
        protected IDTSInput100 GetInputByIndex(int index)
        {
            IDTSInputCollection100 inputs = ComponentMetadata.InputCollection;
            return index >= 0 && index < inputs.Count ? inputs[index] : null;
        }

        /// <summary>The component's output at the index, or null when it has no such output.</summary>
        protected IDTSOutput100 GetOutputByIndex(int index)
        {
            IDTSOutputCollection100 outputs = ComponentMetadata.OutputCollection;
            return index >= 0 && index < outputs.Count ? outputs[index] : null;
        }

        /// <summary>Reads the columns each input can use (its virtual input) for GetAvailableInputColumns.</summary>
        protected void LoadAvailableInputColumns()
        {
            availableInputColumns.Clear();
            foreach (IDTSInput100 input in ComponentMetadata.InputCollection)
                LoadAvailableInputColumns(input.GetVirtualInput());
        }

        /// <summary>Reads the columns one input can use, from its virtual input (the input whose upstream columns these are).</summary>
        public void LoadAvailableInputColumns(IDTSVirtualInput100 virtualInput)
        {
            var columns = new List<DataFlowObject>();
            var lineage = new List<int>();
            foreach (IDTSVirtualInputColumn100 column in virtualInput.VirtualInputColumnCollection)
            {
                columns.Add(new DataFlowObject(column.Name, column));
                lineage.Add(column.LineageID);
            }
            foreach (IDTSInput100 input in ComponentMetadata.InputCollection)
            {
                var own = new List<int>();
                foreach (IDTSVirtualInputColumn100 column in input.GetVirtualInput().VirtualInputColumnCollection)
                    own.Add(column.LineageID);
                if (own.Count == lineage.Count && own.TrueForAll(lineage.Contains))
                {
                    availableInputColumns[input.ID] = columns.ToArray();
                    return;
                }
            }
        }

        /// <summary>The columns the first input can use.</summary>
        protected DataFlowObject[] GetAvailableInputColumns()
        {
            IDTSInput100 input = GetInputByIndex(0);
            return input == null ? new DataFlowObject[0] : GetAvailableInputColumns(input.ID);
        }

        protected DataFlowObject[] GetAvailableInputColumns(int inputID)
        {
            if (!availableInputColumns.ContainsKey(inputID))
                LoadAvailableInputColumns();
            DataFlowObject[] columns;
            return availableInputColumns.TryGetValue(inputID, out columns) ? columns : new DataFlowObject[0];
        }

        /// <summary>The usable column of the input with the lineage ID, or an empty object when there is none.</summary>
        protected DataFlowObject GetVirtualInputDataFlowColumn(int inputID, int lineageID)
        {
            foreach (DataFlowObject column in GetAvailableInputColumns(inputID))
                if (((IDTSVirtualInputColumn100)column.Tag).LineageID == lineageID)
                    return column;
            return new DataFlowObject();
        }

        /// <summary>The input's column with the lineage ID, or null when the input does not use it.</summary>
        protected IDTSInputColumn100 GetInputColumnByLineageId(int lineageID, IDTSInput100 input)
        {
            foreach (IDTSInputColumn100 column in input.InputColumnCollection)
                if (column.LineageID == lineageID)
                    return column;
            return null;
        }

        /// <summary>Selects (or, with UT_IGNORED, deselects) a usable column of the input; gives the input column.</summary>
        protected IDTSInputColumn100 UseInputColumn(IDTSInput100 input, DataFlowObject column, DTSUsageType usageType)
        {
            var virtualColumn = (IDTSVirtualInputColumn100)column.Tag;
            IDTSInputColumn100 inputColumn = DesigntimeComponent.SetUsageType(input.ID, input.GetVirtualInput(), virtualColumn.LineageID, usageType);
            LoadAvailableInputColumns();
            return inputColumn;
        }

        protected IDTSInputColumn100 UseInputColumn(DataFlowObject column, DTSUsageType usageType)
        {
            return UseInputColumn(GetInputByIndex(0), column, usageType);
        }

        /// <summary>The columns the first input uses.</summary>
        protected DataFlowObject[] GetInputColumnInfos()
        {
            var columns = new List<DataFlowObject>();
            IDTSInput100 input = GetInputByIndex(0);
            if (input != null)
                foreach (IDTSInputColumn100 column in input.InputColumnCollection)
                    columns.Add(new DataFlowObject(column.Name, column));
            return columns.ToArray();
        }

        /// <summary>The object the property window shows for the component: ContextObject.</summary>
        protected object GetPipelinePropertiesWrapper() => ContextObject;

        /// <summary>The output's columns.</summary>
        protected DataFlowObject[] GetOutputColumnInfos(IDTSOutput100 output)
        {
            var columns = new List<DataFlowObject>();
            foreach (IDTSOutputColumn100 column in output.OutputColumnCollection)
                columns.Add(new DataFlowObject(column.Name, column));
            return columns.ToArray();
        }

        /// <summary>The output's external column with the ID, or null.</summary>
        protected IDTSExternalMetadataColumn100 GetExternalColumnById(int id, IDTSOutput100 output)
        {
            foreach (IDTSExternalMetadataColumn100 column in output.ExternalMetadataColumnCollection)
                if (column.ID == id)
                    return column;
            return null;
        }

        /// <summary>The tooltip of a page's column: its name and type.</summary>
        protected void GridColumnTooltipDataNeeded(object sender, GridColumnTooltipDataNeededEventArgs args)
        {
            object c = args.DataFlowColumn?.Tag;
            if (c is IDTSVirtualInputColumn100 v)
                args.TooltipText = v.Name + " (" + v.DataType + ", " + v.Length + ")";
            else if (c is IDTSExternalMetadataColumn100 x)
                args.TooltipText = x.Name + " (" + x.DataType + ", " + x.Length + ")";
            else if (c is IDTSInputColumn100 i)
                args.TooltipText = i.Name + " (" + i.DataType + ", " + i.Length + ")";
            else if (c is IDTSOutputColumn100 o)
                args.TooltipText = o.Name + " (" + o.DataType + ", " + o.Length + ")";
        }
    }
}
