/*
 * Component editor form that guards page changes in its tree view. Leaving the general page while
 * the destination has object columns asks for confirmation, and cancelling keeps that page
 * selected.
 */
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    sealed class DatabaseDestinationForm : BaseComponentForm
    {
        public DatabaseDestinationForm(DatabaseDestination destination)
        {
            m_destination = destination;
            // The tree view is found by control names inside the inherited layout.
            m_tv = (TreeView)Controls[@"splitContainer1"].Controls[@"tsTodo"];

            m_tv.BeforeSelect += new TreeViewCancelEventHandler((s, e) =>
                {
                    // m_selectedNode is null until the first AfterSelect, so no warning appears
                    // before a node has been selected once.
                    if(m_selectedNode != null && m_selectedNode.Text == Res.DatabaseDestination.GeneralTab && m_destination.ObjectColumnsNames.Length > 0)
                    {
                        (m_tv.SelectedNode.Tag as Microsoft.DataTransformationServices.DataFlowUI.IDataFlowComponentPage).ShowPage();
                        // Names are joined with a comma and space, so A and B become "A, B". OK
                        // hides the page being left; Cancel stops the selection change.
                        if(MessageBox.Show(string.Format(Res.DatabaseDestination.ObjectColumnsWarning_1P, string.Join(@", ", m_destination.ObjectColumnsNames)), Res.DatabaseDestination.DisplayName, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                            (m_tv.SelectedNode.Tag as Microsoft.DataTransformationServices.DataFlowUI.IDataFlowComponentPage).HidePage();
                        else
                            e.Cancel = true;
                    }
                });

            // track the last selected node so that we can do checks
            m_tv.AfterSelect += new TreeViewEventHandler(m_tv_AfterSelect);
        }

        void m_tv_AfterSelect(object sender, TreeViewEventArgs e)
        {
            m_selectedNode = e.Node;
        }

        DatabaseDestination m_destination;
        // The tree view contained in the form.
        TreeView m_tv;
        // remember the last selected node so that we can do checks
        TreeNode m_selectedNode;
    }
}
