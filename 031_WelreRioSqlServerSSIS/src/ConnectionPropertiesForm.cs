using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// The editor form of the connections whose own form is in no part: one field for each setting
    /// of the edited object (the connection manager's runtime class, or the connection its editor
    /// acquired) as text, number, check box or list, stored into it on OK. Write-only passwords
    /// start empty and are stored only when typed.
    /// </summary>
    internal class ConnectionPropertiesForm<T> : BaseConnectionForm<T>
    {
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.TableLayoutPanel tblProperties;
        private PropertyInfo[] properties;

        public ConnectionPropertiesForm(ConnectionManager cm, System.IServiceProvider sp) : base(null, cm.Name, BaseForm.OnLoadHandling.None, cm, sp)
        {
            // a connection manager edits itself; the editor hands any other connection in before the form shows
            if (cm is T self)
                m_connection = self;
            InitializeComponent();
            this.Load += new System.EventHandler(this.ConnectionPropertiesForm_Load);
        }

        // The settings of the edited object: its runtime class's own properties
        private object Settings => m_connection is ConnectionManager cm ? cm.InnerObject : (object)m_connection;

        private void ConnectionPropertiesForm_Load(object sender, EventArgs e)
        {
            properties = Settings.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .Where(p => p.CanWrite && p.Name != "ConnectionString" && p.GetCustomAttribute<BrowsableAttribute>()?.Browsable != false
                    && (p.PropertyType == typeof(string) || p.PropertyType == typeof(int) || p.PropertyType == typeof(bool) || p.PropertyType.IsEnum || Parser(p) != null))
                .ToArray();
            SuspendLayout();
            foreach (PropertyInfo property in properties)
            {
                this.tblProperties.Controls.Add(new Label { Name = "lbl" + property.Name, Text = property.Name, AutoSize = true, Anchor = AnchorStyles.Left });
                this.tblProperties.Controls.Add(CreateField(property));
            }
            ResumeLayout();
        }

        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.tblProperties = new System.Windows.Forms.TableLayoutPanel();
            this.SuspendLayout();
            // 
            // tblProperties
            // 
            this.tblProperties.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tblProperties.AutoScroll = true;
            this.tblProperties.ColumnCount = 2;
            this.tblProperties.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.tblProperties.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblProperties.Location = new System.Drawing.Point(12, 12);
            this.tblProperties.Name = "tblProperties";
            this.tblProperties.Size = new System.Drawing.Size(419, 380);
            this.tblProperties.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(277, 403);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 102;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(358, 403);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 103;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btnHelp.Location = new System.Drawing.Point(12, 403);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(75, 23);
            this.btnHelp.TabIndex = 100;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // ConnectionPropertiesForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(443, 432);
            this.Controls.Add(this.tblProperties);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnHelp);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimizeBox = false;
            this.Name = "ConnectionPropertiesForm";
            this.Text = DisplayName;
            this.ResumeLayout(false);
            ScaleByDpi();
        }

        // One field per setting, loaded with the connection manager's value
        private Control CreateField(PropertyInfo property)
        {
            object value = property.CanRead ? property.GetValue(Settings) : null;
            Control field;
            if (property.PropertyType == typeof(bool))
            {
                field = new CheckBox { Checked = (bool)value };
            }
            else if (property.PropertyType == typeof(int))
            {
                field = new NumericUpDown { Minimum = int.MinValue, Maximum = int.MaxValue, Value = (int)value };
            }
            else if (property.PropertyType.IsEnum)
            {
                var list = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
                list.Items.AddRange(Enum.GetNames(property.PropertyType));
                list.SelectedItem = value.ToString();
                field = list;
            }
            else
            {
                field = new TextBox { Text = value?.ToString(), UseSystemPasswordChar = !property.CanRead || property.GetCustomAttribute<PasswordPropertyTextAttribute>()?.Password == true };
            }
            field.Name = "fld" + property.Name;
            field.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            // the loaded value, so only the settings changed here are stored
            field.Tag = ReadField(field, property);
            return field;
        }

        protected override bool IsValid()
        {
            return true;
        }

        private static object ReadField(Control field, PropertyInfo property)
        {
            if (field is CheckBox check)
                return check.Checked;
            if (field is NumericUpDown number)
                return Convert.ToInt32(number.Value);
            if (field is ComboBox list)
                return Enum.Parse(property.PropertyType, (string)list.SelectedItem);
            if (property.PropertyType == typeof(string))
                return field.Text;
            // other values (an IP address) are typed as text and parsed by their type
            return field.Text.Length == 0 ? null : Parser(property).Invoke(null, new object[] { field.Text });
        }

        private static MethodInfo Parser(PropertyInfo property)
        {
            return property.PropertyType.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null);
        }

        // Saves the changed settings to the connection manager
        protected override void StoreProps()
        {
            foreach (PropertyInfo property in properties)
            {
                Control field = tblProperties.Controls["fld" + property.Name];
                object value = ReadField(field, property);
                if (!Equals(field.Tag, value))
                    property.SetValue(Settings, value);
            }
            // the connection string is built by its getter
            var connectionString = Settings.GetType().GetProperty("ConnectionString")?.GetValue(Settings);
        }
    }

    /// <summary>
    /// The editor of a connection manager whose own form is in no part: names a new manager after its kind, then
    /// shows the plain settings form over it.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public abstract class ConnectionPropertiesUI : Microsoft.DataTransformationServices.Design.ConnectionManagerUI
    {
        readonly string displayName;

        protected ConnectionPropertiesUI(string displayName)
        {
            this.displayName = displayName;
        }

        // Method to create and launch form to create new connection
        // Called from UI when user clicks in add new connection and selects type
        public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            if (UtilsUI.IsPasteActive(this.ServiceProvider))
            {
                return true;
            }

            // Set the name of the new connection
            UtilsUI.SetConnectionName(connections, this.ConnectionManager, displayName);
            // create the form and finish the job
            return Init(parentWindow);
        }

        // Method to create and launch form for editing existing connection
        // Called from UI when user double-clicks on connection in Connection Managers pane
        public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            return Init(parentWindow);
        }

        // Creates and displays the form; on OK it has stored the settings into the connection manager
        private bool Init(IWin32Window parentWindow)
        {
            using (var dialog = new ConnectionPropertiesForm<ConnectionManager>(this.ConnectionManager, this.ServiceProvider))
            {
                return Microsoft.DataTransformationServices.Design.DesignUtils.ShowDialog(dialog, parentWindow, this.ServiceProvider) == DialogResult.OK;
            }
        }
    }
}
