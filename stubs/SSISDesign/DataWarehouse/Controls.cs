// Stand-in for the SSIS designer: the error line of the designer's dialogs.
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.DataWarehouse.Controls
{
    /// <summary>A panel that shows the dialog's current error text.</summary>
    public class DialogErrorControl : Panel
    {
        readonly Label label = new Label { Name = "_errorText", Dock = DockStyle.Fill, ForeColor = Color.DarkRed };

        public DialogErrorControl()
        {
            Controls.Add(label);
        }

        public override string Text
        {
            get => label.Text;
            set => label.Text = value;
        }

        /// <summary>The error shown; empty hides nothing, it only clears the text.</summary>
        public string ErrorText
        {
            get => label.Text;
            set => label.Text = value ?? string.Empty;
        }

        /// <summary>Places the control right under the given control, as wide as it.</summary>
        public void AdjustUnderLabel(Control above)
        {
            Location = new Point(above.Left, above.Bottom + 4);
            Width = above.Width;
        }
    }
}

namespace Microsoft.DataWarehouse.Controls
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Data.Common;
    using System.Linq;

    /// <summary>A combo box whose items may carry images from its ImageList; RemoveAll clears it.</summary>
    public class ComboBoxWithImages : ComboBox
    {
        public ImageList ImageList { get; set; }
        public int Add(object item) => Items.Add(item);
        public void RemoveAll() => Items.Clear();
    }

    /// <summary>A drop-down of checkable items; Text joins the checked items with ValueSeparator.</summary>
    public class CheckedComboBox : ComboBox
    {
        readonly ToolStripDropDown dropDown = new ToolStripDropDown();
        readonly CheckedListBox list = new CheckedListBox { BorderStyle = BorderStyle.None };

        public CheckedComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDown;
            dropDown.Items.Add(new ToolStripControlHost(list) { AutoSize = false, Size = new Size(200, 120) });
            dropDown.Closed += (s, e) =>
            {
                base.Text = string.Join(ValueSeparator, list.CheckedItems.Cast<object>().Select(o => o.ToString()));
                OnDropDownClosed(EventArgs.Empty);
            };
        }

        public new CheckedListBox.ObjectCollection Items => list.Items;
        public bool CheckOnClick { get => list.CheckOnClick; set => list.CheckOnClick = value; }
        public string ValueSeparator { get; set; } = ", ";
        public IntPtr PrevWinHandle { get; set; }

        public override string Text
        {
            get => base.Text;
            set
            {
                base.Text = value;
                string[] parts = (value ?? string.Empty).Split(new[] { ValueSeparator.Trim() }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()).ToArray();
                for (int i = 0; i < list.Items.Count; i++)
                    list.SetItemChecked(i, parts.Contains(list.Items[i].ToString()));
            }
        }

        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
            DroppedDown = false;
            dropDown.Show(this, new Point(0, Height));
        }
    }
}

namespace Microsoft.DataWarehouse.Controls
{
    /// <summary>Shows the wait cursor until disposed.</summary>
    public sealed class WaitCursor : System.IDisposable
    {
        readonly Cursor previous;

        public WaitCursor()
        {
            previous = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose() => Cursor.Current = previous;
    }
}

namespace Microsoft.DataWarehouse.Controls
{
    /// <summary>The tool bar drawn in Visual Studio's style above the designer's lists.</summary>
    public class VsStyleToolBar : ToolStrip
    {
    }
}

namespace Microsoft.DataTransformationServices.Design
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Data.Common;

    public enum TableInfoObjectType { Table, View, NamedQuery, Synonym }

    /// <summary>A table or view a table combo box lists.</summary>
    public struct TableInfo
    {
        public string name;
        public TableInfoObjectType objectType;
        public override string ToString() => name;
    }

    /// <summary>An open connection of a data source, as the designer hands it out (the manager's connection object).</summary>
    public class DataSourceConnection
    {
        public DataSourceConnection(object connection) { Connection = connection; }

        public object Connection { get; }
    }

    /// <summary>Lists the tables and views of a connection.</summary>
    public class ComboBoxWithTables : Microsoft.DataWarehouse.Controls.ComboBoxWithImages
    {
        string lastConnectionString;
        string lastFullyQualifiedName;

        public bool WithNamedQueries { get; set; } = true;
        public bool WithSynonyms { get; set; } = true;
        public bool UpdateTableOrViewCombo { get; set; }
        public IServiceProvider ServiceProvider { get; set; }

        /// <summary>The tables and views of an open ADO.NET connection, as TableInfo items ("schema.name").</summary>
        ArrayList GetTableInfos(object connection, string connectionName)
        {
            ArrayList tables = new ArrayList();
            if (!((connection is DataSourceConnection ds ? ds.Connection : connection) is DbConnection db))
                return tables;
            lastConnectionString = db.ConnectionString;
            if (db.State != ConnectionState.Open)
                db.Open();
            foreach (DataRow row in db.GetSchema("Tables").Rows)
            {
                string type = Convert.ToString(row[3]).ToUpperInvariant();
                if (type != "TABLE" && type != "VIEW" && type != "BASE TABLE")
                    continue;
                string schema = Convert.ToString(row[1]);
                tables.Add(new TableInfo
                {
                    name = (string.IsNullOrEmpty(schema) ? string.Empty : schema + ".") + Convert.ToString(row[2]),
                    objectType = type == "VIEW" ? TableInfoObjectType.View : TableInfoObjectType.Table
                });
            }
            return tables;
        }

        ArrayList GetTables(object connection, string connectionName) => GetTableInfos(connection, connectionName);

        /// <summary>Shows the given tables; the selection is kept when its table is still listed.</summary>
        void PopulateCombo(ArrayList tables)
        {
            lastFullyQualifiedName = Text;
            RemoveAll();
            foreach (object t in tables)
                Items.Add(t);
            if (!string.IsNullOrEmpty(lastFullyQualifiedName) && Items.Contains(new TableInfo { name = lastFullyQualifiedName }))
                SelectedItem = new TableInfo { name = lastFullyQualifiedName };
        }

        void Refresh(ArrayList tables) => PopulateCombo(tables);
    }
}
