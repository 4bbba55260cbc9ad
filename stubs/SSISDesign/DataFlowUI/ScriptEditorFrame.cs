// Stand-in for the SSIS designer: the component editor frame's own panels and buttons as the script component's
// editor finds them by name (its frame moves the advanced pages into a tab of its own and keeps its OK button open
// while its parameters do not validate).
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DataWarehouse.Controls;

namespace Microsoft.DataTransformationServices.DataFlowUI
{
    public partial class DataFlowComponentForm
    {
        // Cleared (by name) by an editor whose own OK handler refused the edit: the frame then stays open.
        bool ModalResult = true;

        Panel panelAdvanced;
        Button buttonOK;
        Control panelConnections;

        /// <summary>With the frame's own controls (its OK button is the accept button), the script editor frame's.</summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control == AcceptButton && buttonOK == null)
                AddScriptEditorControls();
        }

        /// <summary>While hidden (and so not laid out), OK, Cancel and the error line keep the places of the frame's own, which
        /// the frame's size moves: the editor lines its tab control and buttons up with them.</summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (buttonOK == null || buttonOK.Visible || Controls["_cancel_button"] == null)
                return;
            buttonOK.Location = Controls["_ok_button"].Location;
            Controls["buttonCancel"].Location = Controls["_cancel_button"].Location;
            Controls["wrapperError"].SetBounds(error.Left, error.Top, error.Width, 18);
        }

        /// <summary>
        /// panelBase &gt; panelMain &gt; panelScript, which holds the editor's connections page as panelConnections until the
        /// frame loads; panelAdvanced holding the page tree and panelMain with the basics page (an input list, igrid.basics)
        /// and the Script group's Edit Script button; OK, Cancel, the button row and the error line. They stay hidden
        /// unless an editor takes panelAdvanced into a window of its own.
        /// </summary>
        void AddScriptEditorControls()
        {
            Panel panelBase = new Panel { Name = "panelBase", Visible = false };
            Panel panelMain = new Panel { Name = "panelMain", Dock = DockStyle.Fill };
            Panel panelScript = new Panel { Name = "panelScript", Dock = DockStyle.Fill };
            panelMain.Controls.Add(panelScript);
            panelBase.Controls.Add(panelMain);
            ControlEventHandler holdConnections = null;
            holdConnections = (s, e) =>
            {
                if (!(e.Control is DataFlowComponentConnectionsPage))
                    return;
                editor.ControlAdded -= holdConnections;
                panelConnections = e.Control;
                panelConnections.Name = "panelConnections";
                panelScript.Controls.Add(panelConnections);
            };
            editor.ControlAdded += holdConnections;

            panelAdvanced = new Panel { Name = "panelAdvanced", Size = new Size(532, 314), Visible = false };
            Panel advancedMain = new Panel { Name = "panelMain", Dock = DockStyle.Bottom, Height = 60 };
            GroupBox groupScript = new GroupBox { Name = "groupScript", Text = "Script", Dock = DockStyle.Fill };
            groupScript.Controls.Add(new Button { Name = "buttonDesignScript", Text = "Edit Script...", Location = new Point(10, 20), Size = new Size(100, 23) });
            advancedMain.Controls.Add(groupScript);
            DataFlowUsageTypePage basicsGrid = new DataFlowUsageTypePage { Name = "basicsGrid", Visible = false };
            basicsGrid.Controls["inputColumnCombo"].Name = "igrid.basics";
            advancedMain.Controls.Add(basicsGrid);
            panelAdvanced.Controls.Add(advancedMain);
            panelAdvanced.Controls.Add(new TreeView { Name = "pageTree", Visible = false });

            Panel panelButtonsBase = new Panel { Name = "panelButtonsBase", Visible = false };
            buttonOK = new Button { Name = "buttonOK", Text = "OK", Location = new Point(470, 490), Size = new Size(75, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Visible = false };
            Button buttonCancel = new Button { Name = "buttonCancel", Text = "Cancel", Location = new Point(557, 490), Size = new Size(75, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, DialogResult = DialogResult.Cancel, Visible = false };
            DialogErrorControl wrapperError = new DialogErrorControl { Name = "wrapperError", Location = new Point(12, 482), Size = new Size(440, 18), Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right, Visible = false };
            Controls.AddRange(new Control[] { panelBase, panelAdvanced, panelButtonsBase, buttonOK, buttonCancel, wrapperError });
            Load += (s, e) => ShowScriptEditorControls();
        }

        /// <summary>
        /// Once the editor has set up, the connections page goes back among the pages. If the editor took panelAdvanced,
        /// the frame's pages and tree go there (below the Script group), the page tree lists the pages (selecting one
        /// there shows it), and its OK and Cancel stand in for the frame's, its error line above the frame's. OK then
        /// goes through the editor's own handler first, and closes only if that did not clear ModalResult.
        /// </summary>
        void ShowScriptEditorControls()
        {
            if (panelConnections != null)
                editor.Controls.Add(panelConnections);
            if (panelAdvanced.Parent == this)
                return;
            panelAdvanced.Visible = true;
            editor.Parent = panelAdvanced;
            editor.BringToFront();
            tree.Parent = panelAdvanced;
            TreeView pageTree = (TreeView)panelAdvanced.Controls["pageTree"];
            foreach (TreeNode node in tree.Nodes)
                pageTree.Nodes.Add(new TreeNode(node.Text) { Tag = node });
            pageTree.AfterSelect += (s, e) => tree.SelectedNode = (TreeNode)e.Node.Tag;
            foreach (string name in new[] { "_ok_button", "_cancel_button" })
                Controls[name].Visible = false;
            Control wrapperError = Controls["wrapperError"];
            error.SetBounds(wrapperError.Left, wrapperError.Bottom, wrapperError.Width, 18);
            foreach (string name in new[] { "buttonOK", "buttonCancel", "wrapperError" })
                Controls[name].Visible = true;
            CancelButton = (Button)Controls["buttonCancel"];
            AcceptButton = buttonOK;
            buttonOK.Click += (s, e) =>
            {
                if (ModalResult)
                    OnOK();
                ModalResult = true;
            };
        }
    }
}
