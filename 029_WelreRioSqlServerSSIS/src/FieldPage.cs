/*
 * Edits one Field of a REST configuration. The host assigns DataObject, DisplayData copies the
 * field into the controls, and ApplyEdits writes them back. Flags are stored as the string "true"
 * or as null. Sub-fields are edited on a working list that reaches the field only in ApplyEdits.
 * Choosing a template field locks the data type and length to the template's values, and
 * ApplyEdits then clears both on the field.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WelreRio.Rest.Configuration;
using Field = WelreRio.Rest.Configuration.Field;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
  public class FieldPage : BaseRestConfigurationPage
  {
    /// <summary>
    /// The edited object; it must be assigned through DataObject before DisplayData or ApplyEdits
    /// runs.
    /// </summary>
    private Field field;
    /// <summary>
    /// Working copy of field.Component; additions and deletions stay here until ApplyEdits, where
    /// an empty list becomes null.
    /// </summary>
    private List<Field> myFields;

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Label labelHelp;
    private System.Windows.Forms.TextBox textBoxName;
    private System.Windows.Forms.Label labelName;
    private System.Windows.Forms.RichTextBox textBoxDoc;
    private System.Windows.Forms.ComboBox comboBoxFields;
    private System.Windows.Forms.Label labelTemplate;
    private System.Windows.Forms.CheckBox cbPrimaryKey;
    private System.Windows.Forms.CheckBox cbReadOnly;
    private System.Windows.Forms.CheckBox cbArray;
    private System.Windows.Forms.CheckBox cbAttribute;
    private System.Windows.Forms.Button btnOpenExpert;
    private System.Windows.Forms.Label labelDataType;
    private System.Windows.Forms.ComboBox comboBoxDataType;
    private System.Windows.Forms.Label lengthLabel;
    private System.Windows.Forms.TextBox textBoxLength;
    private System.Windows.Forms.GroupBox groupBoxOperations;
    private System.Windows.Forms.Label labelSet;
    private System.Windows.Forms.Label labelGet;
    private System.Windows.Forms.LinkLabel set_linkLabel;
    private ItemsListEditor fieldsListEditor;
    private System.Windows.Forms.Button buttonNewField;
    private System.Windows.Forms.LinkLabel get_linkLabel;

    /// <summary>
    /// The data types offered in the data type box; displayDataTypeUI appends a stored type that is
    /// not listed here.
    /// </summary>
    static readonly List<DataType> allowedDataTypes = new List<DataType>()
    {
      DataType.DT_BOOL,
      DataType.DT_CY,
      DataType.DT_DBDATE,
      DataType.DT_DBTIME,
      DataType.DT_DBTIMESTAMP,
      DataType.DT_DECIMAL,
      DataType.DT_GUID,
      DataType.DT_I4,
      DataType.DT_I8,
      DataType.DT_IMAGE,
      DataType.DT_NTEXT,
      DataType.DT_TEXT,
      DataType.DT_R8,
      DataType.DT_UI8,
      DataType.DT_WSTR,
      DataType.DT_STR,
    };

    public FieldPage()
    {
      InitializeComponent();

      comboBoxDataType.DataSource = NullableComboBoxHelper.GetNullableDataSource(allowedDataTypes, string.Empty);

      // Array and Composite exclude each other in the UI: checking one disables the other.
      cbArray.CheckedChanged += CbArray_CheckedChanged;
      cbAttribute.CheckedChanged += CbAttribute_CheckedChanged;
    }
    public override object DataObject
    {
      get { return field; }
      set { field = (Field)value; }
    }

    public override void DisplayData()
    {
      // Init local fields list
      myFields = new List<Field>(field.Component ?? new Field[0]);

      // Short function for clarity of code below
      bool IsChecked(string b)
      {
        // Only the exact lowercase "true" counts as checked; "True", null or any other value
        // leaves the box unchecked.
        return b == "true";
      }

      // Fill fields
      textBoxName.Text = field.Name;
      displayDataTypeUI();
      // Runs after displayDataTypeUI because selecting a template triggers
      // comboBoxDataTypeButtons_SelectedIndexChanged. That handler can overwrite the data type and
      // length shown with the template's values.
      displayTemplateUI();
      cbPrimaryKey.Checked = IsChecked(field.IsKey);
      cbReadOnly.Checked = IsChecked(field.ReadOnly);
      cbAttribute.Checked = IsChecked(field.Composite);
      cbArray.Checked = IsChecked(field.IsArray);
      textBoxDoc.Text = field.Documentation;

      fieldsListEditor.SetItems(myFields, RestConfigurationExtensions.GetDescription);

      // An empty operation is replaced by null, so the field drops it and the link text is built
      // from null.
      if (field.Get.IsEmpty())
      {
        field.Get = null;
      }

      get_linkLabel.Text = GetTextForLinkToObjectPage(field.Get);

      // Set
      if (field.Set.IsEmpty())
      {
        field.Set = null;
      }

      set_linkLabel.Text = GetTextForLinkToObjectPage(field.Set);
    }

    private void displayDataTypeUI()
    {
      // With no stored type, the combo keeps its initial selection and the length box is not
      // filled.
      if (string.IsNullOrEmpty(field.DataType))
      {
        return;
      }

      DataType localDataType;
      try
      {
        // Enum.Parse is case-sensitive and also accepts numeric strings. On failure, a message is
        // shown and the length stays unset.
        localDataType = (DataType)Enum.Parse(typeof(DataType), field.DataType);
      }
      catch (Exception)
      {
        MessageBox.Show(string.Format(Res.CustomRestConfig.FieldPage_UnexpectedDataType_1P, field.DataType), "Error");
        return;
      }

      // A stored type outside the allowed list, such as DT_BYTES, is appended to the combo's
      // source so it can still be selected and shown.
      if (!allowedDataTypes.Contains(localDataType))
      {
        var dataType = new List<object>((IEnumerable<object>)comboBoxDataType.DataSource);

        dataType.Add(localDataType);

        comboBoxDataType.DataSource = dataType;
      }

      comboBoxDataType.SelectedItem = localDataType;
      // Called directly so the length box visibility matches the selected type even if no change
      // event fired.
      comboBoxDataType_SelectedIndexChanged(null, null);

      textBoxLength.Text = field.Length;
    }

    private void displayTemplateUI()
    {
      // Get template fields
      var fields = new List<string>() { string.Empty };
      // The leading empty entry at index 0 means "no template".
      fields.AddRange(Mediator.GetTemplateFieldNames());

      // Exclude, if we are editing a template parameter. A template parameter cannot reference itself.
      if (Mediator.IsTemplateField())
      {
        // A template field cannot use itself as its template.
        fields.Remove(field.Name);
      }

      // Fill boxes
      comboBoxFields.DataSource = fields;

      // Select template
      if (fields.Contains(field.Template))
      {
        comboBoxFields.SelectedItem = field.Template;
      }
      else
      {
        comboBoxFields.SelectedIndex = 0;
      }

      // Enabled only when at least one real template name exists beyond the empty entry.
      comboBoxFields.Enabled = fields.Count > 1;
    }

    public override void ApplyEdits()
    {
      // Short function for clarity of code below
      string ReturnTrueIf(bool b)
      {
        // An unchecked flag becomes null, so it is dropped from the field rather than stored as
        // "false".
        return b ? "true" : null;
      }

      // Apply
      field.Name = CompactTextValue(textBoxName.Text);
      field.Template = CompactTextValue((string)comboBoxFields.SelectedItem);

      // With a template, the type and length come from the template, so the field's own values are
      // cleared.
      if (!string.IsNullOrEmpty(field.Template))
      {
        // Ignore datatype fields
        field.DataType = null;
        field.Length = null;
      }
      else
      {
        field.DataType = CompactTextValue((string)comboBoxDataType.Text);

        // Length is kept only when the box is visible (string types) and its text parses as an
        // int. For example, "256" is kept, while "abc", or any value under DT_I4, gives null.
        field.Length = textBoxLength.Visible && int.TryParse(textBoxLength.Text, out var j) ? textBoxLength.Text : null;
      }

      field.IsKey = ReturnTrueIf(cbPrimaryKey.Checked);
      field.ReadOnly = ReturnTrueIf(cbReadOnly.Checked);
      field.Composite = ReturnTrueIf(cbAttribute.Checked);
      field.IsArray = ReturnTrueIf(cbArray.Checked);
      field.Documentation = CompactTextValue(textBoxDoc.Text);

      // Apply fields
      field.Component = myFields.Count == 0 ? null : myFields.ToArray();
    }

    public override Control GetDefaultControlToFocusOn()
    {
      return textBoxName;
    }

    /// <summary>
    /// Moving to the next page skips validation. Otherwise a non-empty field is checked and
    /// sub-fields are always checked recursively against the current template names.
    /// </summary>
    public override void ValidateContent(ValidationContext context)
    {
      if (context == ValidationContext.GoNext)
        return;

      var comboxTemplateFields = Mediator.GetTemplateFieldNames();

      // Validate field
      if (!field.IsEmpty())
      {
        RestConfigValidator.AssertFieldValid(field, comboxTemplateFields);
      }

      // Validate sub-fields
      RestConfigValidator.AssertFieldsValidRecursive(string.Empty,  field.Component, comboxTemplateFields);
    }

    private void btnOpenExpert_Click(object sender, EventArgs e)
    {
      // Applies pending UI edits first so the XML editor sees them. They stay applied even if the
      // editor is cancelled.
      ApplyEdits();

      if (new ConfigElementXmlEditByUser<Field>().EditObjectAsXml(field, Res.CustomRestConfig.FieldPage_EditXmlCaption))
      {
        DisplayData();
      }
    }

    private void buttonNewField_Click(object sender, EventArgs e)
    {
      // Receives the working list rather than field.Component.
      Mediator.NewField(myFields);
    }

    private void fieldsListEditor_ItemClicked(object itemObj)
    {
      Mediator.EditField((Field)itemObj, false);
    }

    private void fieldsListEditor_ItemDeleted(object itemObj)
    {
      // Affects only the working copy until ApplyEdits.
      myFields.Remove((Field)itemObj);
    }

    private void comboBoxDataTypeButtons_SelectedIndexChanged(object sender, EventArgs e)
    {
      Field template = null;

      // Index 0 is the empty "no template" entry. A name that does not resolve to a template also
      // re-enables the type and length boxes.
      if (comboBoxFields.SelectedIndex != 0)
      {
        template = Mediator.GetTemplateFieldByName(comboBoxFields.Text);
      }

      if (template != null)
      {
        comboBoxDataType.Enabled = textBoxLength.Enabled = false;

        comboBoxDataType.Text = template.DataType;
        textBoxLength.Text = template.Length;
      }
      else
      {
        comboBoxDataType.Enabled = textBoxLength.Enabled = true;
      }
    }

    private void get_linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // Creates the Get operation on demand; DisplayData turns it back into null if it is left
      // empty.
      Mediator.EditGet(field.GetOrCreateGet());
    }

    private void CbAttribute_CheckedChanged(object sender, EventArgs e)
    {
      cbArray.Enabled = !cbAttribute.Checked;
    }

    private void CbArray_CheckedChanged(object sender, EventArgs e)
    {
      cbAttribute.Enabled = !cbArray.Checked;
    }

    private void comboBoxDataType_SelectedIndexChanged(object sender, EventArgs e)
    {
      var d = comboBoxDataType.Text;

      // Only DT_WSTR, DT_STR and DT_BYTES show a length box; DT_BYTES is not in the
      // allowed list.
      var f = d == DataType.DT_WSTR.ToString() || d == DataType.DT_STR.ToString() || d == DataType.DT_BYTES.ToString();

      lengthLabel.Visible = textBoxLength.Visible = f;
    }

    private void set_linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      Mediator.EditSet(field.GetOrCreateSet());
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.labelHelp = new System.Windows.Forms.Label();
      this.textBoxName = new System.Windows.Forms.TextBox();
      this.labelName = new System.Windows.Forms.Label();
      this.textBoxDoc = new System.Windows.Forms.RichTextBox();
      this.comboBoxFields = new System.Windows.Forms.ComboBox();
      this.labelTemplate = new System.Windows.Forms.Label();
      this.cbPrimaryKey = new System.Windows.Forms.CheckBox();
      this.cbReadOnly = new System.Windows.Forms.CheckBox();
      this.cbArray = new System.Windows.Forms.CheckBox();
      this.cbAttribute = new System.Windows.Forms.CheckBox();
      this.labelDataType = new System.Windows.Forms.Label();
      this.comboBoxDataType = new System.Windows.Forms.ComboBox();
      this.lengthLabel = new System.Windows.Forms.Label();
      this.textBoxLength = new System.Windows.Forms.TextBox();
      this.groupBoxOperations = new System.Windows.Forms.GroupBox();
      this.get_linkLabel = new System.Windows.Forms.LinkLabel();
      this.set_linkLabel = new System.Windows.Forms.LinkLabel();
      this.labelSet = new System.Windows.Forms.Label();
      this.labelGet = new System.Windows.Forms.Label();
      this.fieldsListEditor = new WelreRio.SqlServer.SSIS.ItemsListEditor();
      this.buttonNewField = new System.Windows.Forms.Button();
      this.btnOpenExpert = new System.Windows.Forms.Button();
      this.groupBoxOperations.SuspendLayout();
      this.SuspendLayout();
      //
      // labelHelp
      //
      this.labelHelp.AutoSize = true;
      this.labelHelp.Location = new System.Drawing.Point(6, 245);
      this.labelHelp.Name = "labelHelp";
      this.labelHelp.Size = new System.Drawing.Size(29, 13);
      this.labelHelp.TabIndex = 17;
      this.labelHelp.Text = "Help";
      //
      // textBoxName
      //
      this.textBoxName.Location = new System.Drawing.Point(83, 32);
      this.textBoxName.Name = "textBoxName";
      this.textBoxName.Size = new System.Drawing.Size(193, 20);
      this.textBoxName.TabIndex = 5;
      //
      // labelName
      //
      this.labelName.AutoSize = true;
      this.labelName.Location = new System.Drawing.Point(6, 35);
      this.labelName.Name = "labelName";
      this.labelName.Size = new System.Drawing.Size(35, 13);
      this.labelName.TabIndex = 4;
      this.labelName.Text = "Name:";
      //
      // textBoxDoc
      //
      this.textBoxDoc.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                                                                   | System.Windows.Forms.AnchorStyles.Right);
      this.textBoxDoc.Location = new System.Drawing.Point(83, 243);
      this.textBoxDoc.Name = "textBoxDoc";
      this.textBoxDoc.Size = new System.Drawing.Size(507, 49);
      this.textBoxDoc.TabIndex = 18;
      this.textBoxDoc.Text = "";
      //
      // comboBoxFields
      //
      this.comboBoxFields.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxFields.FormattingEnabled = true;
      this.comboBoxFields.Location = new System.Drawing.Point(83, 59);
      this.comboBoxFields.Name = "comboBoxFields";
      this.comboBoxFields.Size = new System.Drawing.Size(193, 21);
      this.comboBoxFields.TabIndex = 7;
      this.comboBoxFields.SelectedIndexChanged += new System.EventHandler(this.comboBoxDataTypeButtons_SelectedIndexChanged);
      //
      // labelTemplate
      //
      this.labelTemplate.AutoSize = true;
      this.labelTemplate.Location = new System.Drawing.Point(6, 62);
      this.labelTemplate.Name = "labelTemplate";
      this.labelTemplate.Size = new System.Drawing.Size(51, 13);
      this.labelTemplate.TabIndex = 6;
      this.labelTemplate.Text = "Template:";
      //
      // cbPrimaryKey
      //
      this.cbPrimaryKey.AutoSize = true;
      this.cbPrimaryKey.Location = new System.Drawing.Point(229, 8);
      this.cbPrimaryKey.Name = "cbPrimaryKey";
      this.cbPrimaryKey.Size = new System.Drawing.Size(44, 17);
      this.cbPrimaryKey.TabIndex = 3;
      this.cbPrimaryKey.Text = "Key";
      this.cbPrimaryKey.UseVisualStyleBackColor = true;
      //
      // cbReadOnly
      //
      this.cbReadOnly.AutoSize = true;
      this.cbReadOnly.Location = new System.Drawing.Point(146, 8);
      this.cbReadOnly.Name = "cbReadOnly";
      this.cbReadOnly.Size = new System.Drawing.Size(73, 17);
      this.cbReadOnly.TabIndex = 2;
      this.cbReadOnly.Text = "Read Only";
      this.cbReadOnly.UseVisualStyleBackColor = true;
      //
      // cbArray
      //
      this.cbArray.AutoSize = true;
      this.cbArray.Location = new System.Drawing.Point(9, 8);
      this.cbArray.Name = "cbArray";
      this.cbArray.Size = new System.Drawing.Size(50, 17);
      this.cbArray.TabIndex = 0;
      this.cbArray.Text = "Array";
      this.cbArray.UseVisualStyleBackColor = true;
      //
      // cbAttribute
      //
      this.cbAttribute.AutoSize = true;
      this.cbAttribute.Location = new System.Drawing.Point(65, 8);
      this.cbAttribute.Name = "cbAttribute";
      this.cbAttribute.Size = new System.Drawing.Size(75, 17);
      this.cbAttribute.TabIndex = 1;
      this.cbAttribute.Text = "Composite";
      this.cbAttribute.UseVisualStyleBackColor = true;
      //
      // labelDataType
      //
      this.labelDataType.AutoSize = true;
      this.labelDataType.Location = new System.Drawing.Point(6, 91);
      this.labelDataType.Name = "labelDataType";
      this.labelDataType.Size = new System.Drawing.Size(57, 13);
      this.labelDataType.TabIndex = 8;
      this.labelDataType.Text = "Data Type:";
      //
      // comboBoxDataType
      //
      this.comboBoxDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxDataType.FormattingEnabled = true;
      this.comboBoxDataType.Location = new System.Drawing.Point(83, 88);
      this.comboBoxDataType.Name = "comboBoxDataType";
      this.comboBoxDataType.Size = new System.Drawing.Size(106, 21);
      this.comboBoxDataType.TabIndex = 9;
      this.comboBoxDataType.SelectedIndexChanged += new System.EventHandler(this.comboBoxDataType_SelectedIndexChanged);
      //
      // lengthLabel
      //
      this.lengthLabel.AutoSize = true;
      this.lengthLabel.Location = new System.Drawing.Point(195, 91);
      this.lengthLabel.Name = "lengthLabel";
      this.lengthLabel.Size = new System.Drawing.Size(40, 13);
      this.lengthLabel.TabIndex = 10;
      this.lengthLabel.Text = "Length:";
      //
      // textBoxLength
      //
      this.textBoxLength.Location = new System.Drawing.Point(239, 88);
      this.textBoxLength.Name = "textBoxLength";
      this.textBoxLength.Size = new System.Drawing.Size(37, 20);
      this.textBoxLength.TabIndex = 11;
      //
      // groupBoxOperations
      //
      this.groupBoxOperations.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                                                                           | System.Windows.Forms.AnchorStyles.Right);
      this.groupBoxOperations.Controls.Add(this.get_linkLabel);
      this.groupBoxOperations.Controls.Add(this.set_linkLabel);
      this.groupBoxOperations.Controls.Add(this.labelSet);
      this.groupBoxOperations.Controls.Add(this.labelGet);
      this.groupBoxOperations.Location = new System.Drawing.Point(3, 124);
      this.groupBoxOperations.Name = "groupBoxOperations";
      this.groupBoxOperations.Size = new System.Drawing.Size(275, 79);
      this.groupBoxOperations.TabIndex = 16;
      this.groupBoxOperations.TabStop = false;
      this.groupBoxOperations.Text = "Operations";
      //
      // get_linkLabel
      //
      this.get_linkLabel.AutoSize = true;
      this.get_linkLabel.Location = new System.Drawing.Point(39, 25);
      this.get_linkLabel.Name = "get_linkLabel";
      this.get_linkLabel.Size = new System.Drawing.Size(79, 13);
      this.get_linkLabel.TabIndex = 1;
      this.get_linkLabel.TabStop = true;
      this.get_linkLabel.Text = "Not defined";
      this.get_linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.get_linkLabel_LinkClicked);
      //
      // set_linkLabel
      //
      this.set_linkLabel.AutoSize = true;
      this.set_linkLabel.Location = new System.Drawing.Point(39, 50);
      this.set_linkLabel.Name = "set_linkLabel";
      this.set_linkLabel.Size = new System.Drawing.Size(79, 13);
      this.set_linkLabel.TabIndex = 3;
      this.set_linkLabel.TabStop = true;
      this.set_linkLabel.Text = "Not defined";
      this.set_linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.set_linkLabel_LinkClicked);
      //
      // labelSet
      //
      this.labelSet.AutoSize = true;
      this.labelSet.Location = new System.Drawing.Point(12, 50);
      this.labelSet.Name = "labelSet";
      this.labelSet.Size = new System.Drawing.Size(23, 13);
      this.labelSet.TabIndex = 2;
      this.labelSet.Text = "Set:";
      //
      // labelGet
      //
      this.labelGet.AutoSize = true;
      this.labelGet.Location = new System.Drawing.Point(12, 25);
      this.labelGet.Name = "labelGet";
      this.labelGet.Size = new System.Drawing.Size(24, 13);
      this.labelGet.TabIndex = 0;
      this.labelGet.Text = "Get:";
      //
      // fieldsListEditor
      //
      this.fieldsListEditor.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                                                                         | System.Windows.Forms.AnchorStyles.Right);
      this.fieldsListEditor.ItemColumnHeaderText = "Fields";
      this.fieldsListEditor.Location = new System.Drawing.Point(294, 8);
      this.fieldsListEditor.Name = "fieldsListEditor";
      this.fieldsListEditor.Size = new System.Drawing.Size(296, 195);
      this.fieldsListEditor.TabIndex = 15;
      this.fieldsListEditor.ItemClicked += new WelreRio.SqlServer.SSIS.ItemsListEditor.ItemClickedHandler(this.fieldsListEditor_ItemClicked);
      this.fieldsListEditor.ItemDeleted += new WelreRio.SqlServer.SSIS.ItemsListEditor.ItemDeletedHandler(this.fieldsListEditor_ItemDeleted);
      //
      // buttonNewField
      //
      this.buttonNewField.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
      this.buttonNewField.Location = new System.Drawing.Point(515, 209);
      this.buttonNewField.Name = "buttonNewField";
      this.buttonNewField.Size = new System.Drawing.Size(75, 23);
      this.buttonNewField.TabIndex = 14;
      this.buttonNewField.Text = "New Field";
      this.buttonNewField.UseVisualStyleBackColor = true;
      this.buttonNewField.Click += new System.EventHandler(this.buttonNewField_Click);
      //
      // btnOpenExpert
      //
      this.btnOpenExpert.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
      this.btnOpenExpert.Image = Properties.Resources.xml_16x16;
      this.btnOpenExpert.Location = new System.Drawing.Point(3, 287);
      this.btnOpenExpert.Name = "btnOpenExpert";
      this.btnOpenExpert.Size = new System.Drawing.Size(24, 24);
      this.btnOpenExpert.TabIndex = 19;
      this.btnOpenExpert.UseVisualStyleBackColor = true;
      this.btnOpenExpert.Click += new System.EventHandler(this.btnOpenExpert_Click);
      //
      // FieldPage
      //
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.buttonNewField);
      this.Controls.Add(this.fieldsListEditor);
      this.Controls.Add(this.groupBoxOperations);
      this.Controls.Add(this.textBoxLength);
      this.Controls.Add(this.lengthLabel);
      this.Controls.Add(this.comboBoxDataType);
      this.Controls.Add(this.labelDataType);
      this.Controls.Add(this.btnOpenExpert);
      this.Controls.Add(this.cbArray);
      this.Controls.Add(this.cbAttribute);
      this.Controls.Add(this.cbReadOnly);
      this.Controls.Add(this.cbPrimaryKey);
      this.Controls.Add(this.comboBoxFields);
      this.Controls.Add(this.labelTemplate);
      this.Controls.Add(this.textBoxDoc);
      this.Controls.Add(this.labelHelp);
      this.Controls.Add(this.textBoxName);
      this.Controls.Add(this.labelName);
      this.Name = "FieldPage";
      this.Size = new System.Drawing.Size(602, 314);
      this.groupBoxOperations.ResumeLayout(false);
      this.groupBoxOperations.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
