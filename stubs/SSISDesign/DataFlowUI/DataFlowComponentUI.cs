// Stand-in for the SSIS designer: the base of data-flow component editors that open a page frame.
using System;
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

        /// <summary>The component's one non-error output, or null.</summary>
        protected IDTSOutput100 GetSingleOutput()
        {
            IDTSOutput100 found = null;
            foreach (IDTSOutput100 output in ComponentMetadata.OutputCollection)
            {
                if (output.IsErrorOut)
                    continue;
                if (found != null)
                    return null;
                found = output;
            }
            return found;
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

        protected void ReinitializeMetadata()
        {
            IDTSDesigntimeComponent100 dc = DesigntimeComponent;
            dc.AcquireConnections(null);
            try
            {
                if (dc.Validate() == DTSValidationStatus.VS_NEEDSNEWMETADATA)
                    dc.ReinitializeMetaData();
            }
            finally
            {
                dc.ReleaseConnections();
            }
        }
    }
}
