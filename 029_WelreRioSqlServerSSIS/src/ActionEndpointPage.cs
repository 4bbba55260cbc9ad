/*
 * Edits one REST action endpoint (Create, Update, Delete or Upsert) in a configuration editor
 * page. The DataObject setter takes the action together with the full resource field list, and
 * both fields then hold shared references that the methods read and write. DisplayData copies the
 * action's values into the controls, and ApplyEdits writes control values back into that same
 * action object. The XML and test buttons both call ApplyEdits first. The test button builds
 * sample JSON from the parent resource's writable fields and passes it, with the action, to a test
 * form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using WelreRio.Rest.Configuration;

namespace WelreRio.SqlServer.SSIS
{
  public class ActionEndpointPage : BaseRestConfigurationPage
  {
    /// <summary>
    /// Carries the action and the resource field list together so both pass through DataObject as a
    /// single value.
    /// </summary>
    public class ActionEndpointAndFields
    {
      public WelreRio.Rest.Configuration.Action ActionEndpoint;
      public List<Field> AllResourceFields;
    }

    private WelreRio.Rest.Configuration.Action actionEndpoint;
    private List<Field> allResourceFields;

    private IContainer components;
    private Label labelDocumentation;
    private Label labelMethod;
    private ComboBox comboBoxMethod;
    private Label labelUrl;
    private ExpressionTextBox textBoxUrlWithCallback;
    private Label labelResult;
    private Label labelParams;
    private LinkLabel linkLabelParams;
    private ExpressionTextBox expressonTextBoxResult;
    private RichTextBox richTextBoxDocumentation;
    private LinkLabel linkLabelUserCredentials;
    private Label labelUserCredentials;
    private LinkLabel linkLabelErrorHandling;
    private Label labelErrorHandling;
    private Label labelResultId;
    private ExpressionTextBox textBoxResultId;
    private Label labelBatchLimit;
    private TextBox batchLimitTextBox;
    private Button buttonXML;
    private Button buttonDelete;
    private Button buttonLab;

    public ActionEndpointPage()
    {
      InitializeComponent();

      // ApplyEdits reads the selected item back through GetValueOrNull and treats a null result as
      // "method not specified".
      comboBoxMethod.DataSource = NullableComboBoxHelper.GetNullableEnumArray(typeof(methodType));

      initContextSpecificVariables();

      SetControlToolTip(buttonLab, "Test selected action");
    }

    private void initContextSpecificVariables()
    {
      // Each expression box gets its own set of context variable names; the URL box gets only
      // "input", the result box gets four.
      textBoxUrlWithCallback.ContextSpecificVariables = new[] { "input" };
      expressonTextBoxResult.ContextSpecificVariables = new[] { "arrayKey", "elementKey", "index", "input" };
      textBoxResultId.ContextSpecificVariables = new[] { "elementKey", "input" };
    }

    #region Not WinForm code

    public override object DataObject
    {
      set
      {
        // The value must be an ActionEndpointAndFields with a non-null AllResourceFields, or the
        // cast or the Select below throws.
        var ep = (ActionEndpointAndFields)value;
        actionEndpoint = ep.ActionEndpoint;
        allResourceFields = ep.AllResourceFields;

        expressonTextBoxResult.Fields = allResourceFields.Select(a => a.Name).ToList();
      }

      get
      {
        return new ActionEndpointAndFields { ActionEndpoint = actionEndpoint, AllResourceFields = allResourceFields };
      }
    }

    public override void DisplayData()
    {
      // With no method set, index 0 is selected, which is the first entry of the helper's array.
      if (actionEndpoint.MethodSpecified)
        comboBoxMethod.SelectedItem = actionEndpoint.Method;
      else
        comboBoxMethod.SelectedIndex = 0;
      textBoxUrlWithCallback.Text = actionEndpoint.Url;
      expressonTextBoxResult.Text = actionEndpoint.Result;
      textBoxResultId.Text = actionEndpoint.ResultId;
      // An unset batch limit shows as an empty box, and ApplyEdits parses empty text back to
      // unset.
      batchLimitTextBox.Text = actionEndpoint.BatchLimitSpecified ? actionEndpoint.BatchLimit.ToString() : null;
      richTextBoxDocumentation.Text = actionEndpoint.Documentation;
      linkLabelParams.Text = GetTextForLinkToArrayPage(actionEndpoint.Parameters);
      linkLabelUserCredentials.Text = GetTextForLinkToArrayPage(actionEndpoint.User);
      // An empty error-handling object is dropped from the model here, so the link reads the same
      // as when none exists; clicking the link recreates one through GetOrCreateErrorHandling.
      if (actionEndpoint.ErrorHandling != null && actionEndpoint.ErrorHandling.IsEmpty())
        actionEndpoint.ErrorHandling = null;
      linkLabelErrorHandling.Text = GetTextForLinkToObjectPage(actionEndpoint.ErrorHandling);
    }

    public override void ApplyEdits()
    {
      object objMethod = NullableComboBoxHelper.GetValueOrNull(comboBoxMethod.SelectedItem);
      if (null == objMethod)
        actionEndpoint.MethodSpecified = false;
      else
      {
        actionEndpoint.MethodSpecified = true;
        actionEndpoint.Method = (methodType)objMethod;
      }
      actionEndpoint.Url = CompactTextValue(textBoxUrlWithCallback.Text);
      actionEndpoint.Result = CompactTextValue(expressonTextBoxResult.Text);
      actionEndpoint.ResultId = CompactTextValue(textBoxResultId.Text);
      int batchLimit;
      // Any text that fails int parsing, including empty, clears BatchLimitSpecified and leaves
      // BatchLimit at 0: "50" gives specified 50, "abc" gives unspecified 0.
      actionEndpoint.BatchLimitSpecified = int.TryParse(batchLimitTextBox.Text, out batchLimit);
      actionEndpoint.BatchLimit = batchLimit;
      actionEndpoint.Documentation = CompactTextValue(richTextBoxDocumentation.Text);
    }
    #endregion

    #region Event Handlers

    private void linkLabelParams_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      Mediator.ShowRestParametersList(actionEndpoint);
    }

    private void linkLabelUserCredentials_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      Mediator.ShowUserParametersList(actionEndpoint);
    }

    private void linkLabelErrorHandling_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      Mediator.EditErrorHandling(actionEndpoint.GetOrCreateErrorHandling());
    }
    #endregion

    public override Control GetDefaultControlToFocusOn()
    {
      return comboBoxMethod;
    }

    private void buttonXML_Click(object sender, EventArgs e)
    {
      // Edits are flushed first so the XML editor sees what is on screen; DisplayData runs only
      // when the editor reports a change.
      ApplyEdits();
      bool edited;
      // An exact type match picks the generic editor, so a subclass of these types matches none of
      // them and reaches the throw.
      if (actionEndpoint.GetType() == typeof(Create))
        edited = new ConfigElementXmlEditByUser<Create>().EditObjectAsXml(actionEndpoint, "Edit Create Element In XML");
      else if (actionEndpoint.GetType() == typeof(Update))
        edited = new ConfigElementXmlEditByUser<Update>().EditObjectAsXml(actionEndpoint, "Edit Update Element In XML");
      else if (actionEndpoint.GetType() == typeof(Delete))
        edited = new ConfigElementXmlEditByUser<Delete>().EditObjectAsXml(actionEndpoint, "Edit Delete Element In XML");
      else if (actionEndpoint.GetType() == typeof(Upsert))
        edited = new ConfigElementXmlEditByUser<Upsert>().EditObjectAsXml(actionEndpoint, "Edit Upsert Element In XML");
      else
        throw new Exception();
      if (edited)
        DisplayData();
    }

    private void buttonDelete_Click(object sender, EventArgs e)
    {
      DeleteDataObjectAndGoBack();
    }

    private void buttonLab_Click(object sender, EventArgs e)
    {
      // The test form receives actionEndpoint itself, so control values must be written into it
      // before the form opens.
      ApplyEdits();

      try
      {
        Resource resource = GetParentResource();
        // sampleJson may be null when no field is writable or generation fails, and the form still
        // opens.
        var sampleJson = GenerateSampleJson(resource);

        using (var f = new RestActionTestForm())
        {
          f.EmbeddedConfiguration = Mediator.ConfigurationXml;
          f.ActionConfig = actionEndpoint;
          f.ResourceName = resource.Name;
          f.SampleJson = sampleJson;
          f.ShowDialog(ParentForm);
        }
      }
      catch (Exception ex)
      {
        // Failures while finding the resource, building the sample or showing the form are
        // reported here instead of escaping the click handler.
        UtilsUI.ShowException(ex);
      }
    }

    private Resource GetParentResource()
    {
      return (Resource)Mediator.GetParentObjectByPageType(typeof(ResourcePage));
    }

    private string GenerateSampleJson(Resource resource)
    {
      // Every Component array is recorded before GetNoReadOnlyFields prunes them in place, and the
      // finally block restores them even after an early return or an exception.
      var resourceFields = GetResourceFields(resource);
      var savedComponents = new Dictionary<Field, Field[]>();
      SaveComponents(resourceFields, savedComponents);
      try
      {
      resourceFields = GetNoReadOnlyFields(resourceFields);
      if (resourceFields.Length == 0)
        return null;

      try
      {
        var generator = new ResourceSampleJsonGenerator(Mediator.GetTemplateFieldByName);
        return generator.GenerateSampleJson(resourceFields);
      }
      catch (Exception)
      {
        return null;
      }
      }
      finally
      {
        foreach (var entry in savedComponents)
          entry.Key.Component = entry.Value;
      }
    }

    /// <summary>
    /// Records depth-first; skipping already-seen fields keeps the first, original array and stops
    /// recursion when a field appears again, including within its own components.
    /// </summary>
    private static void SaveComponents(Field[] fields, Dictionary<Field, Field[]> saved)
    {
      if (fields == null)
        return;
      foreach (var field in fields)
      {
        if (saved.ContainsKey(field))
          continue;
        saved[field] = field.Component;
        SaveComponents(field.Component, saved);
      }
    }

    private Field[] GetResourceFields(Resource resource)
    {
      var fields = new List<Field>();

      // Order is template resource fields, then the template field's components, then the
      // resource's own fields; both lookups use the resource's Template name, and duplicates are
      // kept.
      var templateResource = Mediator.GetTemplateResourceByName(resource.Template);
      if (templateResource?.Fields?.Field != null)
        fields.AddRange(templateResource.Fields.Field);

      var templateField = Mediator.GetTemplateFieldByName(resource.Template);
      if (templateField?.Component != null)
        fields.AddRange(templateField.Component);

      fields.AddRange(resource.Fields?.Field ?? new Field[0]);

      return fields.ToArray();
    }

    private static Field[] GetNoReadOnlyFields(Field[] fields)
    {
      if (fields == null)
        return null;

      var result = new List<Field>();
      foreach (var field in fields)
      {
        // Only the exact string "true" excludes a field; null or "True" keeps it, and an excluded
        // field's components are left untouched.
        if (field.ReadOnly != "true")
        {
          result.Add(field);

          // This replaces Component on the shared Field objects themselves; GenerateSampleJson
          // restores the original components once the sample has been generated.
          field.Component = GetNoReadOnlyFields(field.Component);
        }
      }

      return result.ToArray();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Creates and positions the controls and attaches the link and button handlers defined above;
    /// keyboard order follows TabIndex, not the Controls.Add order.
    /// </summary>
    private void InitializeComponent()
    {
      this.labelDocumentation = new System.Windows.Forms.Label();
      this.linkLabelUserCredentials = new System.Windows.Forms.LinkLabel();
      this.labelUserCredentials = new System.Windows.Forms.Label();
      this.labelMethod = new System.Windows.Forms.Label();
      this.comboBoxMethod = new System.Windows.Forms.ComboBox();
      this.labelUrl = new System.Windows.Forms.Label();
      this.textBoxUrlWithCallback = new ExpressionTextBox();
      this.labelResult = new System.Windows.Forms.Label();
      this.labelParams = new System.Windows.Forms.Label();
      this.linkLabelParams = new System.Windows.Forms.LinkLabel();
      this.expressonTextBoxResult = new ExpressionTextBox();
      this.richTextBoxDocumentation = new System.Windows.Forms.RichTextBox();
      this.linkLabelErrorHandling = new System.Windows.Forms.LinkLabel();
      this.labelErrorHandling = new System.Windows.Forms.Label();
      this.labelResultId = new System.Windows.Forms.Label();
      this.textBoxResultId = new ExpressionTextBox();
      this.labelBatchLimit = new System.Windows.Forms.Label();
      this.batchLimitTextBox = new System.Windows.Forms.TextBox();
      this.buttonXML = new System.Windows.Forms.Button();
      this.buttonDelete = new System.Windows.Forms.Button();
      this.buttonLab = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // labelDocumentation
      // 
      this.labelDocumentation.AutoSize = true;
      this.labelDocumentation.Location = new System.Drawing.Point(6, 211);
      this.labelDocumentation.Name = "labelDocumentation";
      this.labelDocumentation.Size = new System.Drawing.Size(29, 13);
      this.labelDocumentation.TabIndex = 17;
      this.labelDocumentation.Text = "Documentation:";
      // 
      // linkLabelUserCredentials
      // 
      this.linkLabelUserCredentials.AutoSize = true;
      this.linkLabelUserCredentials.Location = new System.Drawing.Point(115, 80);
      this.linkLabelUserCredentials.Name = "linkLabelUserCredentials";
      this.linkLabelUserCredentials.Size = new System.Drawing.Size(41, 13);
      this.linkLabelUserCredentials.TabIndex = 8;
      this.linkLabelUserCredentials.TabStop = true;
      this.linkLabelUserCredentials.Text = "(none)";
      this.linkLabelUserCredentials.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelUserCredentials_LinkClicked);
      // 
      // labelUserCredentials
      // 
      this.labelUserCredentials.AutoSize = true;
      this.labelUserCredentials.Location = new System.Drawing.Point(6, 80);
      this.labelUserCredentials.Name = "labelUserCredentials";
      this.labelUserCredentials.Size = new System.Drawing.Size(85, 13);
      this.labelUserCredentials.TabIndex = 7;
      this.labelUserCredentials.Text = "User parameters:";
      // 
      // labelMethod
      // 
      this.labelMethod.AutoSize = true;
      this.labelMethod.Location = new System.Drawing.Point(6, 13);
      this.labelMethod.Name = "labelMethod";
      this.labelMethod.Size = new System.Drawing.Size(43, 13);
      this.labelMethod.TabIndex = 1;
      this.labelMethod.Text = "Method:";
      // 
      // comboBoxMethod
      // 
      this.comboBoxMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxMethod.DropDownWidth = 60;
      this.comboBoxMethod.FormattingEnabled = true;
      this.comboBoxMethod.ItemHeight = 13;
      this.comboBoxMethod.Location = new System.Drawing.Point(118, 10);
      this.comboBoxMethod.Name = "comboBoxMethod";
      this.comboBoxMethod.Size = new System.Drawing.Size(76, 21);
      this.comboBoxMethod.TabIndex = 2;
      // 
      // labelUrl
      // 
      this.labelUrl.AutoSize = true;
      this.labelUrl.Location = new System.Drawing.Point(6, 37);
      this.labelUrl.Name = "labelUrl";
      this.labelUrl.Size = new System.Drawing.Size(29, 13);
      this.labelUrl.TabIndex = 3;
      this.labelUrl.Text = "URL:";
      // 
      // textBoxUrlWithCallback
      // 
      this.textBoxUrlWithCallback.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.textBoxUrlWithCallback.Location = new System.Drawing.Point(118, 34);
      this.textBoxUrlWithCallback.Name = "textBoxUrlWithCallback";
      this.textBoxUrlWithCallback.Size = new System.Drawing.Size(431, 20);
      this.textBoxUrlWithCallback.TabIndex = 4;
      // 
      // labelResult
      // 
      this.labelResult.AutoSize = true;
      this.labelResult.Location = new System.Drawing.Point(6, 109);
      this.labelResult.Name = "labelResult";
      this.labelResult.Size = new System.Drawing.Size(87, 13);
      this.labelResult.TabIndex = 9;
      this.labelResult.Text = "Result:";
      // 
      // labelParams
      // 
      this.labelParams.AutoSize = true;
      this.labelParams.Location = new System.Drawing.Point(6, 59);
      this.labelParams.Name = "labelParams";
      this.labelParams.Size = new System.Drawing.Size(60, 13);
      this.labelParams.TabIndex = 5;
      this.labelParams.Text = "Parameters:";
      // 
      // linkLabelParams
      // 
      this.linkLabelParams.AutoSize = true;
      this.linkLabelParams.Location = new System.Drawing.Point(115, 59);
      this.linkLabelParams.Name = "linkLabelParams";
      this.linkLabelParams.Size = new System.Drawing.Size(41, 13);
      this.linkLabelParams.TabIndex = 6;
      this.linkLabelParams.TabStop = true;
      this.linkLabelParams.Text = "(none)";
      this.linkLabelParams.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelParams_LinkClicked);
      // 
      // expressonTextBoxResult
      // 
      this.expressonTextBoxResult.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.expressonTextBoxResult.Location = new System.Drawing.Point(118, 105);
      this.expressonTextBoxResult.Name = "expressonTextBoxResult";
      this.expressonTextBoxResult.RequireTemplateExpression = true;
      this.expressonTextBoxResult.ShowInitSampleButton = true;
      this.expressonTextBoxResult.Size = new System.Drawing.Size(431, 20);
      this.expressonTextBoxResult.TabIndex = 10;
      // 
      // richTextBoxDocumentation
      // 
      this.richTextBoxDocumentation.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.richTextBoxDocumentation.Location = new System.Drawing.Point(118, 208);
      this.richTextBoxDocumentation.Name = "richTextBoxDocumentation";
      this.richTextBoxDocumentation.Size = new System.Drawing.Size(431, 49);
      this.richTextBoxDocumentation.TabIndex = 18;
      this.richTextBoxDocumentation.Text = "";
      // 
      // linkLabelErrorHandling
      // 
      this.linkLabelErrorHandling.AutoSize = true;
      this.linkLabelErrorHandling.Location = new System.Drawing.Point(115, 158);
      this.linkLabelErrorHandling.Name = "linkLabelErrorHandling";
      this.linkLabelErrorHandling.Size = new System.Drawing.Size(41, 13);
      this.linkLabelErrorHandling.TabIndex = 14;
      this.linkLabelErrorHandling.TabStop = true;
      this.linkLabelErrorHandling.Text = "(none)";
      this.linkLabelErrorHandling.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelErrorHandling_LinkClicked);
      // 
      // labelErrorHandling
      // 
      this.labelErrorHandling.AutoSize = true;
      this.labelErrorHandling.Location = new System.Drawing.Point(6, 158);
      this.labelErrorHandling.Name = "labelErrorHandling";
      this.labelErrorHandling.Size = new System.Drawing.Size(74, 13);
      this.labelErrorHandling.TabIndex = 13;
      this.labelErrorHandling.Text = "Error handling:";
      // 
      // labelResultId
      // 
      this.labelResultId.AutoSize = true;
      this.labelResultId.Location = new System.Drawing.Point(6, 133);
      this.labelResultId.Name = "labelResultId";
      this.labelResultId.Size = new System.Drawing.Size(106, 13);
      this.labelResultId.TabIndex = 11;
      this.labelResultId.Text = "Result ID:";
      // 
      // textBoxResultId
      // 
      this.textBoxResultId.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.textBoxResultId.Location = new System.Drawing.Point(118, 131);
      this.textBoxResultId.Name = "textBoxResultId";
      this.textBoxResultId.RequireTemplateExpression = true;
      this.textBoxResultId.Size = new System.Drawing.Size(431, 20);
      this.textBoxResultId.TabIndex = 12;
      // 
      // labelBatchLimit
      // 
      this.labelBatchLimit.AutoSize = true;
      this.labelBatchLimit.Location = new System.Drawing.Point(6, 183);
      this.labelBatchLimit.Name = "labelBatchLimit";
      this.labelBatchLimit.Size = new System.Drawing.Size(106, 13);
      this.labelBatchLimit.TabIndex = 15;
      this.labelBatchLimit.Text = "Batch limit:";
      // 
      // batchLimitTextBox
      // 
      this.batchLimitTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.batchLimitTextBox.Location = new System.Drawing.Point(118, 178);
      this.batchLimitTextBox.Name = "batchLimitTextBox";
      this.batchLimitTextBox.Size = new System.Drawing.Size(431, 20);
      this.batchLimitTextBox.TabIndex = 16;
      // 
      // buttonXML
      // 
      this.buttonXML.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
      this.buttonXML.Image = Properties.Resources.xml_16x16;
      this.buttonXML.Location = new System.Drawing.Point(36, 265);
      this.buttonXML.Name = "buttonXML";
      this.buttonXML.Size = new System.Drawing.Size(24, 24);
      this.buttonXML.TabIndex = 45;
      this.buttonXML.UseVisualStyleBackColor = true;
      this.buttonXML.Click += new System.EventHandler(this.buttonXML_Click);
      // 
      // buttonDelete
      // 
      this.buttonDelete.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
      this.buttonDelete.Image = Properties.Resources.erase_16x16;
      this.buttonDelete.Location = new System.Drawing.Point(66, 265);
      this.buttonDelete.Name = "buttonDelete";
      this.buttonDelete.Size = new System.Drawing.Size(24, 24);
      this.buttonDelete.TabIndex = 46;
      this.buttonDelete.UseVisualStyleBackColor = true;
      this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
      // 
      // buttonLab
      // 
      this.buttonLab.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
      this.buttonLab.Image = Properties.Resources.lab_16x16;
      this.buttonLab.Location = new System.Drawing.Point(6, 265);
      this.buttonLab.Name = "buttonLab";
      this.buttonLab.Size = new System.Drawing.Size(24, 24);
      this.buttonLab.TabIndex = 44;
      this.buttonLab.UseVisualStyleBackColor = true;
      this.buttonLab.Click += new System.EventHandler(this.buttonLab_Click);
      // 
      // ActionEndpointPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.buttonLab);
      this.Controls.Add(this.buttonXML);
      this.Controls.Add(this.buttonDelete);
      this.Controls.Add(this.batchLimitTextBox);
      this.Controls.Add(this.labelBatchLimit);
      this.Controls.Add(this.textBoxResultId);
      this.Controls.Add(this.labelResultId);
      this.Controls.Add(this.linkLabelErrorHandling);
      this.Controls.Add(this.labelErrorHandling);
      this.Controls.Add(this.richTextBoxDocumentation);
      this.Controls.Add(this.linkLabelUserCredentials);
      this.Controls.Add(this.labelUserCredentials);
      this.Controls.Add(this.labelDocumentation);
      this.Controls.Add(this.labelMethod);
      this.Controls.Add(this.comboBoxMethod);
      this.Controls.Add(this.expressonTextBoxResult);
      this.Controls.Add(this.labelUrl);
      this.Controls.Add(this.linkLabelParams);
      this.Controls.Add(this.textBoxUrlWithCallback);
      this.Controls.Add(this.labelParams);
      this.Controls.Add(this.labelResult);
      this.Name = "ActionEndpointPage";
      this.Size = new System.Drawing.Size(563, 292);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
