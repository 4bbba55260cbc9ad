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
            PropertyDescriptor property = Row(grid, name).PropertyDescriptor;
            property.SetValue(grid.SelectedObject is ICustomTypeDescriptor d ? d.GetPropertyOwner(property) : grid.SelectedObject, value);
        }

        /// <summary>Chooses <paramref name="value"/> in the drop-down list of the property's row, as the user does: the row is
        /// selected, its converter lists the values (an error box shown meanwhile is closed and thrown) and converts the one chosen.</summary>
        internal static void Choose(Control form, string name, string value)
        {
            PropertyGrid grid = FindGrid(form);
            GridItem row = Row(grid, name);
            string box = null;
            using (var timer = new Timer { Interval = 200, Enabled = true })
            {
                timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList().ForEach(f => { box = f.Text; f.Close(); });
                grid.SelectedGridItem = row;
                var context = (ITypeDescriptorContext)row;
                TypeConverter converter = row.PropertyDescriptor.Converter;
                object[] values = converter.GetStandardValues(context).Cast<object>().ToArray();
                if (box != null || !values.Contains(value))
                    throw new System.InvalidOperationException("error box '" + box + "'; listed: " + string.Join(", ", values));
                Set(form, name, converter.ConvertFrom(context, System.Globalization.CultureInfo.CurrentCulture, value));
            }
        }

        static GridItem Row(PropertyGrid grid, string name)
        {
            GridItem root = grid.SelectedGridItem;
            while (root.Parent != null)
                root = root.Parent;
            return Find(root, name);
        }

        static PropertyGrid FindGrid(Control parent) =>
            parent.Controls.OfType<PropertyGrid>().FirstOrDefault() ?? parent.Controls.Cast<Control>().Select(FindGrid).FirstOrDefault(g => g != null);

        static GridItem Find(GridItem item, string name) =>
            item.PropertyDescriptor?.Name == name ? item : item.GridItems.Cast<GridItem>().Select(i => Find(i, name)).FirstOrDefault(i => i != null);
    }
}
