using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace WelreRio.SSISPlus.UI.Tests
{
    /// <summary>Changes a setting in a task editor's property grid, as the user does.</summary>
    static class EditorGrid
    {
        /// <summary>Sets the property named <paramref name="name"/>, at any depth of the first grid in the form, on the object the grid edits it on.</summary>
        internal static void Set(Control form, string name, object value)
        {
            PropertyGrid grid = FindGrid(form);
            GridItem root = grid.SelectedGridItem;
            while (root.Parent != null)
                root = root.Parent;
            PropertyDescriptor property = Find(root, name).PropertyDescriptor;
            property.SetValue(grid.SelectedObject is ICustomTypeDescriptor d ? d.GetPropertyOwner(property) : grid.SelectedObject, value);
        }

        static PropertyGrid FindGrid(Control parent) =>
            parent.Controls.OfType<PropertyGrid>().FirstOrDefault() ?? parent.Controls.Cast<Control>().Select(FindGrid).FirstOrDefault(g => g != null);

        static GridItem Find(GridItem item, string name) =>
            item.PropertyDescriptor?.Name == name ? item : item.GridItems.Cast<GridItem>().Select(i => Find(i, name)).FirstOrDefault(i => i != null);
    }
}
