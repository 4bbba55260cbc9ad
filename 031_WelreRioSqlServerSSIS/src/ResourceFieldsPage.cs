/*
 * A configuration page that edits one resource's field list, its fields template component and its
 * description text. The DataObject setter must run before DisplayData, which copies the shared
 * Fields object into the controls and into a working list. ApplyEdits writes the controls and that
 * list back into the same Fields object. Handlers that open other editors call ApplyEdits first so
 * those editors see unsaved changes. Base fields, made of the base resource's fields plus the
 * chosen template's components, feed the JSON update dialog and the sample JSON preview.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using WelreRio.Rest.Configuration;
using RestSharp;

namespace WelreRio.SqlServer.SSIS
{
    public class ResourceFieldsPage : BaseRestConfigurationPage
    {
        /// <summary>
        /// Bundles the fields being edited with the base resource's fields, which this page only
        /// reads when building base fields.
        /// </summary>
        public class ResourceRelatedFields
        {
            public Fields ResourceFields;
            public Fields BaseResourceFields;
        }

        private Fields _resourceFields;
        private List<Field> _resourceFieldList;
        private Fields _baseResourceFields;
        private IContainer _components;
        private RichTextBox _descTextBox;
        private Label _descLabel;
        private Button _xmlButton;
        private ComboBox _templateCombo;
        private Label _templateLabel;
        private ItemsListEditor _fieldEditor;
        private Button _addButton;
        private Button _deleteButton;
        private Button _jsonButton;
        private Button _sampleJsonBtn;

        public ResourceFieldsPage()
        {
            InitializeComponent();
        }

        public override object DataObject
        {
            get
            {
                // Builds a new wrapper on each get, but it holds the same Fields references, so
                // edits made through ApplyEdits reach the caller.
                return new ResourceRelatedFields
                {
                    ResourceFields = _resourceFields,
                    BaseResourceFields = _baseResourceFields
                };
            }
            set
            {
                // A value of another type throws InvalidCastException here, and a null value
                // throws on the next line.
                var s = (ResourceRelatedFields)value;
                _baseResourceFields = s.BaseResourceFields;
                _resourceFields = s.ResourceFields;
            }
        }

        public override void DisplayData()
        {
            SetUpTemplatesCombo();
            // A null Field array becomes an empty list, and later adds and deletes act only on
            // this list until ApplyEdits copies it back.
            _resourceFieldList = new List<Field>(_resourceFields.Field ?? new Field[0]);
            _fieldEditor.SetItems(_resourceFieldList, RestConfigurationExtensions.GetDescription);
            _descTextBox.Text = _resourceFields.Documentation;
        }

        private void SetUpTemplatesCombo()
        {
            // The empty first entry means no template: two template names give three entries and
            // an enabled combo, while no names leave only the empty entry and disable it.
            var templateNames = new List<string> {string.Empty};
            templateNames.AddRange(Mediator.GetNamesOfCompoundTemplateFields());
            _templateCombo.DataSource = templateNames;

            var templateName = _resourceFields.Template;
            // A stored template that is missing from the list, including a null one, falls back to
            // the empty entry.
            if (templateNames.Contains(templateName))
                _templateCombo.SelectedItem = templateName;
            else
                _templateCombo.SelectedIndex = 0;

            _templateCombo.Enabled = templateNames.Count > 1;
        }

        public override void ApplyEdits()
        {
            _resourceFields.Template = CompactTextValue((string) _templateCombo.SelectedItem);
            // An empty list is stored as null, matching how DisplayData treats a null array.
            _resourceFields.Field = _resourceFieldList.Count == 0 ? null : _resourceFieldList.ToArray();
            _resourceFields.Documentation = CompactTextValue(_descTextBox.Text);
        }

        public override Control GetDefaultControlToFocusOn()
        {
            return _addButton;
        }

        public override void ValidateContent(ValidationContext context)
        {
            // Validation is skipped when moving on with GoNext, and it checks only what ApplyEdits
            // last wrote to Field.
            if (context != ValidationContext.GoNext)
            {
                RestConfigValidator.AssertFieldsValidRecursive(string.Empty, _resourceFields.Field, Mediator.GetTemplateFieldNames());
            }
        }

        private void editXmlBtn_Click(object sender, System.EventArgs e)
        {
            // Applies first so the XML editor works on current values, and reloads the controls
            // only when the edit succeeds.
            ApplyEdits();

            var editor = new ConfigElementXmlEditByUser<Fields>();
            if (editor.EditObjectAsXml(_resourceFields, "ResourceFields"))
            {
                DisplayData();
            }
        }

        private void addBtn_Click(object sender, System.EventArgs e)
        {
            // Passes the working list, not the Field array, which ApplyEdits refreshes from that
            // list.
            Mediator.NewField(_resourceFieldList);
        }

        private void _fieldEditor_ItemClicked(object item)
        {
            Mediator.EditField((Field) item, false);
        }

        private void jsonButton_Click(object sender, System.EventArgs e)
        {
            ApplyEdits();

            using (var dlg = new UpdateFieldsFromJsonForm())
            {
                dlg.BaseFields = GetBaseFields().ToArray();
                dlg.ResourceFields = _resourceFieldList.ToArray();
                if (dlg.ShowDialog(ParentForm) == DialogResult.OK)
                {
                    // The dialog's result replaces the stored array, and DisplayData then rebuilds
                    // the working list from it.
                    _resourceFields.Field = dlg.ResultFields;
                    DisplayData();
                }
            }
        }

        /// <summary>
        /// Base resource fields come first, then the selected template's components, and either
        /// part may be absent.
        /// </summary>
        private List<Field> GetBaseFields()
        {
            var baseFields = new List<Field>();

            if (_baseResourceFields?.Field != null)
                baseFields.AddRange(_baseResourceFields.Field);

            var template = Mediator.GetTemplateFieldByName((string) _templateCombo.SelectedItem);
            if (template?.Component != null)
                baseFields.AddRange(template.Component);

            return baseFields;
        }

        private void _deleteResourceButton_Click(object sender, System.EventArgs e)
        {
            DeleteDataObjectAndGoBack();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _components != null)
            {
                _components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._descTextBox = new System.Windows.Forms.RichTextBox();
            this._descLabel = new System.Windows.Forms.Label();
            this._xmlButton = new System.Windows.Forms.Button();
            this._templateCombo = new System.Windows.Forms.ComboBox();
            this._templateLabel = new System.Windows.Forms.Label();
            this._fieldEditor = new WelreRio.SqlServer.SSIS.ItemsListEditor();
            this._addButton = new System.Windows.Forms.Button();
            this._deleteButton = new System.Windows.Forms.Button();
            this._jsonButton = new System.Windows.Forms.Button();
            this._sampleJsonBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _descTextBox
            // 
            this._descTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._descTextBox.Location = new System.Drawing.Point(68, 265);
            this._descTextBox.Name = "_descTextBox";
            this._descTextBox.Size = new System.Drawing.Size(552, 49);
            this._descTextBox.TabIndex = 6;
            this._descTextBox.Text = "";
            // 
            // _descLabel
            // 
            this._descLabel.AutoSize = true;
            this._descLabel.Location = new System.Drawing.Point(6, 270);
            this._descLabel.Name = "_descLabel";
            this._descLabel.Size = new System.Drawing.Size(29, 13);
            this._descLabel.TabIndex = 6;
            this._descLabel.Text = "Description";
            // 
            // _xmlButton
            // 
            this._xmlButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._xmlButton.Image = Properties.Resources.xml_16x16;
            this._xmlButton.Location = new System.Drawing.Point(6, 313);
            this._xmlButton.Name = "_xmlButton";
            this._xmlButton.Size = new System.Drawing.Size(24, 24);
            this._xmlButton.TabIndex = 7;
            this._xmlButton.UseVisualStyleBackColor = true;
            this._xmlButton.Click += new System.EventHandler(this.editXmlBtn_Click);
            // 
            // _templateCombo
            // 
            this._templateCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._templateCombo.FormattingEnabled = true;
            this._templateCombo.Location = new System.Drawing.Point(142, 7);
            this._templateCombo.Name = "_templateCombo";
            this._templateCombo.Size = new System.Drawing.Size(262, 21);
            this._templateCombo.TabIndex = 0;
            // 
            // _templateLabel
            // 
            this._templateLabel.AutoSize = true;
            this._templateLabel.Location = new System.Drawing.Point(6, 10);
            this._templateLabel.Name = "_templateLabel";
            this._templateLabel.Size = new System.Drawing.Size(130, 13);
            this._templateLabel.TabIndex = 1;
            this._templateLabel.Text = "Fields template component";
            // 
            // _fieldEditor
            // 
            this._fieldEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._fieldEditor.ItemColumnHeaderText = "Resource field";
            this._fieldEditor.Location = new System.Drawing.Point(9, 38);
            this._fieldEditor.Name = "_fieldEditor";
            this._fieldEditor.Size = new System.Drawing.Size(611, 191);
            this._fieldEditor.TabIndex = 1;
            this._fieldEditor.ItemClicked += new WelreRio.SqlServer.SSIS.ItemsListEditor.ItemClickedHandler(this._fieldEditor_ItemClicked);
            this._fieldEditor.ItemDeleted += (item =>
            {
                _resourceFieldList.Remove((Field) item);
            });
            // 
            // _addButton
            // 
            this._addButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._addButton.Location = new System.Drawing.Point(545, 235);
            this._addButton.Name = "_addButton";
            this._addButton.Size = new System.Drawing.Size(75, 23);
            this._addButton.TabIndex = 5;
            this._addButton.Text = "Add";
            this._addButton.UseVisualStyleBackColor = true;
            this._addButton.Click += new System.EventHandler(this.addBtn_Click);
            // 
            // _deleteButton
            // 
            this._deleteButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._deleteButton.Image = Properties.Resources.erase_16x16;
            this._deleteButton.Location = new System.Drawing.Point(36, 313);
            this._deleteButton.Name = "_deleteButton";
            this._deleteButton.Size = new System.Drawing.Size(24, 24);
            this._deleteButton.TabIndex = 9;
            this._deleteButton.UseVisualStyleBackColor = true;
            this._deleteButton.Click += new System.EventHandler(this._deleteResourceButton_Click);
            // 
            // _jsonButton
            // 
            this._jsonButton.Location = new System.Drawing.Point(122, 235);
            this._jsonButton.Name = "_jsonButton";
            this._jsonButton.Size = new System.Drawing.Size(89, 23);
            this._jsonButton.TabIndex = 4;
            this._jsonButton.Text = "Update From...";
            this._jsonButton.UseVisualStyleBackColor = true;
            this._jsonButton.Click += new System.EventHandler(this.jsonButton_Click);
            // 
            // _sampleJsonBtn
            // 
            this._sampleJsonBtn.Location = new System.Drawing.Point(6, 235);
            this._sampleJsonBtn.Name = "_sampleJsonBtn";
            this._sampleJsonBtn.Size = new System.Drawing.Size(110, 23);
            this._sampleJsonBtn.TabIndex = 3;
            this._sampleJsonBtn.Text = "Sample JSON...";
            this._sampleJsonBtn.UseVisualStyleBackColor = true;
            this._sampleJsonBtn.Click += new System.EventHandler(this._sampleJsonBtn_Click);
            // 
            // ResourceFieldsPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._sampleJsonBtn);
            this.Controls.Add(this._jsonButton);
            this.Controls.Add(this._deleteButton);
            this.Controls.Add(this._addButton);
            this.Controls.Add(this._fieldEditor);
            this.Controls.Add(this._xmlButton);
            this.Controls.Add(this._descTextBox);
            this.Controls.Add(this._templateCombo);
            this.Controls.Add(this._descLabel);
            this.Controls.Add(this._templateLabel);
            this.Name = "ResourceFieldsPage";
            this.Size = new System.Drawing.Size(631, 344);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void _sampleJsonBtn_Click(object sender, System.EventArgs e)
        {
            // Adds the working list, which is not yet applied, so the preview shows unsaved edits
            // after the base fields.
            var fields = GetBaseFields();
            fields.AddRange(_resourceFieldList);

            if (fields.Count == 0)
            {
                MessageBox.Show(Res.CustomRestConfig.ResourceFieldsPage_NoFieldsSpecified, "Sample JSON", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            string sampleJson;

            try
            {
                var resourceSampleJsonGenerator = new ResourceSampleJsonGenerator(Mediator.GetTemplateFieldByName);
                // Any exception from generation is shown to the user and no dialog opens.
                sampleJson = resourceSampleJsonGenerator.GenerateSampleJson(fields.ToArray());
            }
            catch (System.Exception x)
            {
                UtilsUI.ShowException(x);
                return;
            }

            using (var dlg = new TextDlg())
            {
                // Shows the result in a read-only 800 by 600 text dialog.
                dlg.Height = 600;
                dlg.Width = 800;
                dlg.ReadOnly = true;
                dlg.Format = "JSON";
                dlg.TextResult = sampleJson;
                dlg.Text = "Sample JSON";
                dlg.ShowDialog();
            }
        }

        #endregion
    }
}
