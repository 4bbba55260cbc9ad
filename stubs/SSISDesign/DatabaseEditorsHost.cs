// Stand-in for the SSIS designer: what the Database Destination's editor reaches in the component editor frame.
using System.Windows.Forms;

namespace Microsoft.DataTransformationServices.DataFlowUI
{
    /// <summary>
    /// The component editor frame's pane that holds its tree of pages, under the names of another designer version:
    /// "splitContainer1" in the frame, the tree "tsTodo" in it (the Database Destination's form reaches the tree there).
    /// </summary>
    internal sealed class ComponentTreePane : Control
    {
        readonly TreeView tree;

        internal ComponentTreePane(TreeView tree)
        {
            this.tree = tree;
            Name = "splitContainer1";
            Visible = false;
        }

        protected override ControlCollection CreateControlsInstance() => new Aliases(this);

        sealed class Aliases : ControlCollection
        {
            public Aliases(Control owner) : base(owner) { }

            public override Control this[string key] => key == "tsTodo" ? ((ComponentTreePane)Owner).tree : base[key];
        }
    }
}
