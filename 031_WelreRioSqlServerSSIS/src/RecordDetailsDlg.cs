/*
 * Shows one record's name/value pairs in a dialog, either as a read-only two-column grid or as
 * JSON text in an editor. Assigning Record fills the grid. Choosing the JSON view builds the text
 * once through Record2Json, and it is built again only after the "Ignore NULLs" box clears the
 * editor. Record2Json nests keys made of a parent key, the nested-element delimiter and a child
 * name under that parent, but only when the parent holds the SQL-null marker. The checkbox drops
 * marker-valued entries from both views, and toggling it reassigns Record so the grid is refilled.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    public class RecordDetailsDlg : Form
    {
        /// <summary>
        /// Holds the collection last assigned through Record; the checkbox handler assigns it back
        /// to Record to rebuild the views.
        /// </summary>
        private NameValueCollection record;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colValue;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem copyrow;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton radiotable;
        private System.Windows.Forms.RadioButton radiojson;
        private EditBox editBox;
        private System.Windows.Forms.CheckBox checknull;

        public RecordDetailsDlg()
        {
            InitializeComponent();
        }

        public NameValueCollection Record
        {
            get
            {
                return record;
            }
            set
            {
                record = value;

                // Rows are cleared first, so a second assignment replaces the grid contents
                // instead of appending to them.
                dataGridView1.Rows.Clear();
                foreach (string key in value.Keys)
                {
                    // The marker is matched case-insensitively, and a marker-valued row is dropped
                    // only while the checkbox is checked.
                    if (!checknull.Checked || !string.Equals(value[key], BlobType.SqlNull, StringComparison.OrdinalIgnoreCase))
                        dataGridView1.Rows.Add(new object[] { key, value[key] });
                }

                if (radiotable.Checked)
                {
                    // Widens the name column to its longest cell; for example a preferred width of
                    // 200 gives a form width of max(700, 425) = 700, and 400 gives 825.
                    colName.Width = colName.GetPreferredWidth(System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells, true);
                    this.Width = Math.Max(700, 2 * colName.Width + 25);
                }
            }
        }

        private void copyrow_Click(object sender, EventArgs e)
        {
            var dataObj = dataGridView1.GetClipboardContent();
            if (dataObj != null)
                Clipboard.SetDataObject(dataObj);
        }

        /// <summary>
        /// Both radio buttons share this handler, so it runs for the button being unchecked as well
        /// as the one being checked; the second run leaves the same visibility.
        /// </summary>
        private void onRadioButtonCheckChanged(object sender, EventArgs e)
        {
            dataGridView1.Visible = radiotable.Checked;

            editBox.Visible = radiojson.Checked;
            // JSON text is built only when the editor is empty, so it is kept across view switches
            // until the checkbox handler clears it.
            if (editBox.Visible && editBox.Text == string.Empty)
            {
                editBox.Text = Utils.FormatJsonPretty(Record2Json(Record));
                editBox.FoldChildRows();
            }
        }

        // Builds JSON from the record, nesting child keys under their parent key
        private string Record2Json(NameValueCollection record)
        {
            StringBuilder json = new StringBuilder();
            // Keys listed here are written inside a nested object, or are left out because their
            // parent holds a JSON or XML fragment, so they are not repeated at the top level.
            HashSet<string> skipKeys = GetNestedKeys(record);
            json.AppendLine("{");
            bool first = true;
            foreach (string key in record.Keys)
            {
                if (skipKeys.Contains(key)) continue; // skip nested keys
                if (checknull.Checked && string.Equals(record[key], BlobType.SqlNull, StringComparison.OrdinalIgnoreCase)) continue; // skip SqlNull values if checknull is checked

                if (!first)
                    json.AppendLine(",");

                string value = record[key];
                // With D the delimiter, keys "a" = marker and "aDb" = "1" give "a": {"b": 1}; a
                // marker value with no children gives "a": null.
                if (string.Equals(value, BlobType.SqlNull, StringComparison.OrdinalIgnoreCase) && HasDirectChildren(record, key) && !checknull.Checked)
                {
                    json.AppendFormat("  \"{0}\": {1}", key.Replace("\"", "\\\""), GetNestedJson(record, key));
                }
                else
                {
                    json.AppendFormat("  \"{0}\": {1}", key.Replace("\"", "\\\""), GetJson(value));
                }
                first = false;
            }
            json.AppendLine();
            json.Append("}");
            return json.ToString();
        }

        private bool HasDirectChildren(NameValueCollection record, string parentKey)
        {
            // A prefix match also counts deeper keys such as parentDxDy, so this is true whenever
            // any descendant exists.
            string prefix = parentKey + Utils.NestedElementDelimiter;
            foreach (var key in record.Keys)
            {
                if (((string)key).StartsWith(prefix))
                    return true;
            }
            return false;
        }

        // Recursively convert delimited keys to nested JSON objects
        private string GetNestedJson(NameValueCollection record, string parentKey)
        {
            StringBuilder json = new StringBuilder();
            string prefix = parentKey + Utils.NestedElementDelimiter;
            json.AppendLine("{");
            bool first = true;
            foreach (string key in record.Keys)
            {
                if (key.StartsWith(prefix))
                {
                    // For parent "a", the key "aDbDc" gives child key "bDc", which is skipped here
                    // and written later when "aDb" recurses.
                    string childKey = key.Substring(prefix.Length);
                    if (childKey.Contains(Utils.NestedElementDelimiter))
                        continue; // skip deeper nesting handled in recursion

                    if (checknull.Checked && string.Equals(record[key], BlobType.SqlNull, StringComparison.OrdinalIgnoreCase)) continue; // skip SqlNull values if checknull is checked

                    if (!first)
                        json.AppendLine(",");

                    json.AppendFormat("    \"{0}\": ", childKey.Replace("\"", "\\\""));

                    // A child that holds the marker and has children of its own becomes a nested
                    // object, so nesting can go to any depth.
                    if (string.Equals(record[key], BlobType.SqlNull, StringComparison.OrdinalIgnoreCase) && HasDirectChildren(record, key))
                    {
                        json.Append(GetNestedJson(record, key));
                    }
                    else
                    {
                        json.Append(GetJson(record[key]));
                    }
                    first = false;
                }
            }
            json.AppendLine();
            json.Append("}");
            return json.ToString();
        }

        private bool ContainsJsonOrXmlFragment(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return false;

            value = value.Trim();
            // After trimming, " <x/> " and "{}" count as fragments, while "{a" does not.
            return (value.StartsWith("{") && value.EndsWith("}"))
                || (value.StartsWith("<") && value.EndsWith(">"));
        }

        private HashSet<string> GetNestedKeys(NameValueCollection record)
        {
            var nested = new HashSet<string>();

            foreach (string key in record.Keys)
            {
                string val = record[key];

                // Children of a fragment-valued key are hidden as well, and because GetJson writes
                // the fragment as it stands, they appear nowhere in the JSON.
                if (ContainsJsonOrXmlFragment(val) || (!checknull.Checked && string.Equals(val, BlobType.SqlNull, StringComparison.OrdinalIgnoreCase) && HasDirectChildren(record, key)))
                {
                    string prefix = key + Utils.NestedElementDelimiter;

                    foreach (string k in record.Keys)
                    {
                        if (k.StartsWith(prefix))
                            nested.Add(k);
                    }
                }
            }

            return nested;
        }

        private string GetJson(string value)
        {
            // Null, empty and the exact marker text all become the JSON literal null.
            if (string.IsNullOrEmpty(value) || value == BlobType.SqlNull)
                return "null";

            // Keep JSON or XML fragments unquoted
            if (ContainsJsonOrXmlFragment(value))
                return value;

            bool boolValue;
            // Parsing ignores case, so "True" and "FALSE" come out as lowercase JSON literals.
            if (bool.TryParse(value, out boolValue))
            {
                if (!boolValue) return "false";
                else return "true";
            }

            double number;
            // Numbers parsed in the invariant culture are written unchanged, so "1.5e3" stays as
            // it is; "1,5" fails to parse and is quoted.
            if (double.TryParse(value, System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return value;

            // Else, wrap as string and escape control chars and quotes
            return "\"" + value
                .Replace("\\", "\\\\")
                .Replace("\"", "\\\"")
                .Replace("\n", "\\n")
                .Replace("\r", "\\r")
                .Replace("\t", "\\t") + "\"";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The checkbox handler wired here clears the editor before reassigning Record, so that a
        /// JSON view still in use is rebuilt.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.okButton = new System.Windows.Forms.Button();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyrow = new System.Windows.Forms.ToolStripMenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.radiotable = new System.Windows.Forms.RadioButton();
            this.radiojson = new System.Windows.Forms.RadioButton();
            this.editBox = new WelreRio.SqlServer.SSIS.EditBox();
            this.checknull = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colName,
            this.colValue});
            this.dataGridView1.ContextMenuStrip = this.contextMenuStrip1;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.Size = new System.Drawing.Size(466, 467);
            this.dataGridView1.TabIndex = 0;
            // 
            // colName
            // 
            this.colName.HeaderText = "Column";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            this.colName.Width = 85;
            // 
            // colValue
            // 
            this.colValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colValue.HeaderText = "Value";
            this.colValue.Name = "colValue";
            this.colValue.ReadOnly = true;
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.okButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.okButton.Location = new System.Drawing.Point(367, 482);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(88, 23);
            this.okButton.TabIndex = 4;
            this.okButton.Text = "&Close";
            this.okButton.Click += new System.EventHandler((o,e) => { Close(); });
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyrow});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(145, 26);
            // 
            // copyrow
            // 
            this.copyrow.Name = "copyrow";
            this.copyrow.ShortcutKeys = Keys.Control | Keys.C;
            this.copyrow.Size = new System.Drawing.Size(180, 22);
            this.copyrow.Text = "Copy";
            this.copyrow.Click += this.copyrow_Click;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 486);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(33, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "View:";
            // 
            // radiotable
            // 
            this.radiotable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.radiotable.AutoSize = true;
            this.radiotable.Checked = true;
            this.radiotable.Location = new System.Drawing.Point(50, 484);
            this.radiotable.Name = "radioButton1";
            this.radiotable.Size = new System.Drawing.Size(52, 17);
            this.radiotable.TabIndex = 2;
            this.radiotable.TabStop = true;
            this.radiotable.Text = "Table";
            this.radiotable.UseVisualStyleBackColor = true;
            this.radiotable.CheckedChanged += this.onRadioButtonCheckChanged;
            // 
            // radioButton2
            // 
            this.radiojson.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.radiojson.AutoSize = true;
            this.radiojson.Location = new System.Drawing.Point(102, 484);
            this.radiojson.Name = "radioButton2";
            this.radiojson.Size = new System.Drawing.Size(53, 17);
            this.radiojson.TabIndex = 3;
            this.radiojson.Text = "JSON";
            this.radiojson.UseVisualStyleBackColor = true;
            this.radiojson.CheckedChanged += this.onRadioButtonCheckChanged;
            // 
            // checkBox1
            // 
            this.checknull.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checknull.AutoSize = true;
            this.checknull.Checked = true;
            this.checknull.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checknull.Location = new System.Drawing.Point(197, 484);
            this.checknull.Name = "checkBox1";
            this.checknull.Size = new System.Drawing.Size(103, 17);
            this.checknull.TabIndex = 4;
            this.checknull.Text = "Ignore NULLs";
            this.checknull.UseVisualStyleBackColor = true;
            this.checknull.CheckedChanged += new System.EventHandler((o,e) => { 
                if (record == null) return;
                editBox.Text = string.Empty;
                Record = record; 
                if (radiojson.Checked)
                {
                    editBox.Text = Utils.FormatJsonPretty(Record2Json(Record));
                    editBox.FoldChildRows();
                }
            });
            // 
            // editBox 
            // 
            this.editBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.editBox.Font = new System.Drawing.Font("Courier New", 8.25f);
            this.editBox.Format = "GridButtons, Minimized, ReadOnly";
            this.editBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.editBox.Location = new System.Drawing.Point(0, 0);
            this.editBox.Margin = new System.Windows.Forms.Padding(0);
            this.editBox.MinimumSize = new System.Drawing.Size(200, 100);
            this.editBox.Name = "editBox";
            this.editBox.ShowFormat = false;
            this.editBox.ShowToolbar = false;
            this.editBox.Size = new System.Drawing.Size(466, 467);
            this.editBox.ReadOnly = true;
            this.editBox.TabIndex = 5;
            this.editBox.Visible = false;
            // 
            // RecordDetailsDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.okButton;
            this.ClientSize = new System.Drawing.Size(464, 517);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.radiotable);
            this.Controls.Add(this.radiojson);
            this.Controls.Add(this.checknull);
            this.Controls.Add(this.editBox);
            this.Controls.Add(this.dataGridView1);
            this.Name = "RecordDetailsDlg";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Record Details";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
