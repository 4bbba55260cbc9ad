/*
 * A configuration page for one Field. DataObject must be set first. DisplayData then copies the
 * field into the controls, and ApplyEdits writes the controls back. Flags are stored as "1" when
 * set and null otherwise. Child fields are kept in a working list that is copied from Component on
 * display, changed through the list editor and Mediator, and written back only by ApplyEdits.
 * Choosing a template locks the data type and length to the template's values. The length box is
 * shown only for DT_STR and DT_WSTR.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;

    using WelreRio.Rest.Configuration;
    using Microsoft.SqlServer.Dts.Runtime.Wrapper;

    public partial class FieldPage : BaseRestConfigurationPage
    {
        private Field objectData;
        private List<Field> fields;

        /// <summary>
        /// These are the data types offered in the combo box. A stored type outside this list is
        /// appended to the combo's source by SetupDataType, so it can still be shown.
        /// </summary>
        private static readonly List<Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType> dataTypes =
            new List<Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType>(
                    new Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType[] {
                    Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BOOL,
                    Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_CY,

                    Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBDATE,
                    Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME,
                    Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP,

                    Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DECIMAL,
                    Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_GUID,
                    Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I4,
                    Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I8,
                    Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_IMAGE,
                    Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT,
                    Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT,
                    Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R8,
                    Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI8,

                    Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR,
                    Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_STR
            });

        public FieldPage()
            : base()
        {
            InitializeComponent();

            // SetupDataType selects index 0 for a field with no data type, so the entry built from
            // string.Empty is expected to come first.
            cmbDataType.DataSource = NullableComboBoxHelper.GetNullableDataSource(dataTypes, string.Empty);
            // Array and Composite exclude each other: checking one disables the other.
            chkArray.CheckedChanged += ChkArray_CheckedChanged;
            chkComposite.CheckedChanged += delegate { chkArray.Enabled = !chkComposite.Checked; };
        }

        public override object DataObject { get { return objectData; } set { objectData = (Field)value; } }

        public override void DisplayData()
        {
            // Only the exact string "1" counts as checked. For example, "true", "0" and null all
            // leave the box unchecked.
            Func<string, bool> __IsChecked = value => value == "1";

            // The list is a working copy, so adding or removing children does not touch objectData
            // until ApplyEdits. A null Component gives an empty list.
            fields = new List<Field>(objectData.Component ?? new Field[0]);

            txtName.Text = objectData.Name;
            // SetupTemplate runs after SetupDataType, so the data type and length copied in by
            // cmbTemplate_SelectedIndexChanged override the field's own values.
            SetupDataType();
            SetupTemplate();
            chkIsKey.Checked = __IsChecked(objectData.IsKey);
            chkReadOnly.Checked = __IsChecked(objectData.ReadOnly);
            chkComposite.Checked = __IsChecked(objectData.Composite);
            chkArray.Checked = __IsChecked(objectData.IsArray);
            txtDocumentation.Text = objectData.Documentation;
            txtChildren.SetItems<Field>(fields, f => f.GetDescription());
            // An empty Get or Set is cleared to null before its link text is built, so an empty
            // object is treated the same as a missing one.
            if (objectData.Get.IsEmpty())
                objectData.Get = null;
            lblGetLink.Text = GetTextForLinkToObjectPage(objectData.Get);
            if (objectData.Set.IsEmpty())
                objectData.Set = null;
            lblSetLink.Text = GetTextForLinkToObjectPage(objectData.Set);
        }

        private void SetupDataType()
        {
            if (string.IsNullOrEmpty(objectData.DataType))
            {
                cmbDataType.SelectedIndex = 0;
                txtLength.Text = string.Empty;
                // The handler is called directly to update the length box's visibility; it ignores
                // its arguments.
                cmbDataType_SelectedIndexChanged(null, null);
                return;
            }

            DataType dt;
            try
            {
                dt = (DataType)Enum.Parse(typeof(DataType), objectData.DataType);
            }
            catch (Exception)
            {
                MessageBox.Show(string.Format(Res.CustomRestConfig.FieldPage_UnexpectedDataType_1P, objectData.DataType), "Data Types");
                // If the stored name does not parse, the combo and the length box are left as they
                // were.
                return;
            }

            if (!dataTypes.Contains(dt))
            {
                // The data source is rebuilt with the unknown type added at the end. For example,
                // a stored DT_UI4 becomes the last entry and is then selected.
                List<object> list = new List<object>((IEnumerable<object>)cmbDataType.DataSource);
                list.Add(dt);
                cmbDataType.DataSource = list;
            }

            cmbDataType.SelectedItem = dt;
            // The handler is called explicitly because setting SelectedItem to the item already
            // selected raises no change. The length is filled in after the visibility is set; for
            // example, DT_WSTR with "50" shows the box holding 50.
            cmbDataType_SelectedIndexChanged(null, null);
            txtLength.Text = objectData.Length;
        }

        private void SetupTemplate()
        {
            // The leading empty entry means no template.
            List<string> templateNames = new List<string>() { string.Empty };
            templateNames.AddRange(Mediator.GetTemplateFieldNames());
            // A template field drops its own name, so it cannot use itself as its template. For
            // example, with templates A and B, editing A offers "" and B.
            if (Mediator.IsTemplateField())
                templateNames.Remove(objectData.Name);

            cmbTemplate.DataSource = templateNames;
            if (templateNames.Contains(objectData.Template))
                cmbTemplate.SelectedItem = objectData.Template;
            else
                cmbTemplate.SelectedIndex = 0;
            // The combo is enabled only when at least one real template follows the empty entry.
            cmbTemplate.Enabled = templateNames.Count > 1;
        }

        public override void ApplyEdits()
        {
            // This is the inverse of the check in DisplayData: a cleared box stores null, never
            // "0".
            Func<bool, string> __TrueIfChecked = b => b ? "1" : null;

            objectData.Name = CompactTextValue(txtName.Text);
            objectData.Template = CompactTextValue(cmbTemplate.SelectedItem as string);
            if (!string.IsNullOrEmpty(objectData.Template))
            {
                // A field that uses a template keeps no data type or length of its own, because
                // those come from the template.
                objectData.DataType = null;
                objectData.Length = null;
            }
            else
            {
                objectData.DataType = CompactTextValue(cmbDataType.Text);
                if (txtLength.Visible)
                {
                    int length;
                    // The length is kept only when the box is shown and its text parses as an int.
                    // For example, "50" is stored as typed, while "abc" or an empty box gives
                    // null.
                    objectData.Length = int.TryParse(txtLength.Text, out length) ? txtLength.Text : null;
                }
                else
                    objectData.Length = null;
            }
            objectData.IsKey = __TrueIfChecked(chkIsKey.Checked);
            objectData.ReadOnly = __TrueIfChecked(chkReadOnly.Checked);
            objectData.Composite = __TrueIfChecked(chkComposite.Checked);
            objectData.IsArray = __TrueIfChecked(chkArray.Checked);
            objectData.Documentation = CompactTextValue(txtDocumentation.Text);
            // With no children, Component is set to null rather than to an empty array.
            objectData.Component = fields.Count == 0 ? null : fields.ToArray();
        }

        public override Control GetDefaultControlToFocusOn()
        {
            return txtName;
        }

        public override void ValidateContent(ValidationContext context)
        {
            // GoNext skips validation. Otherwise the field is checked only when it is not empty,
            // while its children are always checked recursively.
            if (context == ValidationContext.GoNext)
                return;

            var templateFieldNames = Mediator.GetTemplateFieldNames();
            if (!objectData.IsEmpty())
                RestConfigValidator.AssertFieldValid(objectData, templateFieldNames);
            RestConfigValidator.AssertFieldsValidRecursive(string.Empty, objectData.Component, templateFieldNames);
        }

        private void OnXmlEdit(object sender, EventArgs e)
        {
            // ApplyEdits runs first so the XML editor sees the current control values. The page is
            // redisplayed only when the XML edit returns true.
            ApplyEdits();
            ConfigElementXmlEditByUser<Field> helper = new ConfigElementXmlEditByUser<Field>();
            if (helper.EditObjectAsXml(objectData, "Field settings"))
                DisplayData();
        }

        private void OnNewField(object sender, EventArgs e)
        {
            // Mediator receives the working list rather than objectData.Component, so the change
            // reaches the field at the next ApplyEdits.
            Mediator.NewField(fields);
        }

        private void txtChildren_ItemClicked(object objectData)
        {
            Mediator.EditField((Field)objectData, false);
        }

        private void txtChildren_ItemDeleted(object objectData)
        {
            // Removal affects only the working list until ApplyEdits writes it back.
            fields.Remove((Field)objectData);
        }

        private void cmbTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {
            Field template = null;
            // Index 0 is the empty entry. A name the Mediator cannot resolve also returns null and
            // leaves the data type and length editable.
            if (cmbTemplate.SelectedIndex != 0)
                template = Mediator.GetTemplateFieldByName(cmbTemplate.Text);

            if (template == null)
            {
                cmbDataType.Enabled = txtLength.Enabled = true;
                return;
            }

            cmbDataType.Enabled = txtLength.Enabled = false;
            cmbDataType.Text = template.DataType;
            txtLength.Text = template.Length;
        }

        private void OnGetEdit(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Mediator.EditGet(objectData.GetOrCreateGet());
        }

        private void OnSetEdit(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Mediator.EditSet(objectData.GetOrCreateSet());
        }

        private void ChkArray_CheckedChanged(object sender, EventArgs e)
        {
            chkComposite.Enabled = !chkArray.Checked;
        }

        private void cmbDataType_SelectedIndexChanged(object sender, EventArgs e)
        {
            var dataType = this.cmbDataType.Text;

            // The data type is compared by its display text. For example, DT_I4 hides the length,
            // and ApplyEdits then stores a null Length.
            var visible = dataType == "DT_STR" ||
                          dataType == "DT_WSTR";

            lblLength.Visible = txtLength.Visible = visible;
        }
    }
}
