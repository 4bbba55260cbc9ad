/*
 * Hosts the editor page for one REST connection configuration object passed in through DataObject.
 * DisplayData copies its name, endpoint and help text into text boxes and builds link captions for
 * its other sections, while ApplyEdits writes only those three text fields back. Links and buttons
 * hand the work to Mediator editors and import wizards, or to dialogs. The view-XML, share and
 * import buttons first call ApplyEdits and Mediator.RemoveEmptyConfigElements. Replacing the whole
 * configuration always goes through ApplyXml, which copies parsed sections onto the same instance
 * and then redisplays.
 */
using System;
using System.Windows.Forms;
using WelreRio.Dynamics;
using WelreRio.Rest;
using WelreRio.Rest.Configuration;
using WelreRio.Rest.Importer;
using WelreRio.Rest.Importer.OpenApi;
using WelreRio.Rest.Importer.Wsdl;
using Resources = WelreRio.Rest.Configuration.Resources;

namespace WelreRio.SqlServer.SSIS
{
  public class StartPage : BaseRestConfigurationPage
  {
    /// <summary>
    /// The configuration being edited. DisplayData and every handler dereference it, so DataObject
    /// must be set to a non-null ConnectionManager before the page is shown.
    /// </summary>
    private ConnectionManager m_connectionManager;
    private System.ComponentModel.IContainer components;
    private LinkLabel linkScripting;
    private Label lblScripting;
    private LinkLabel linkErrorHandling;
    private Label lblErrorHanling;
    private LinkLabel linkDataResources;
    private Label lblDataResources;
    private LinkLabel linkTemplateField;
    private Label lblTemplate;
    private LinkLabel linkAuthentication;
    private RichTextBox txtHelp;
    private Label lblAuthentication;
    private Label lblHelp;
    private ExpressionTextBox txtEndpoint;
    private Label lblEndpoint;
    private TextBox txtName;
    private Label lblName;
    private LinkLabel linkTemplateResource;
    private Label label1;
    private Button btnViewXml;
    private FlowLayoutPanel flowLayoutPanel1;
    private Button btnChooseTemplate;
    private Button btnShareXml;
    private Button btnImportOpenApi;
    private Button btnImportWsdl;

    public StartPage()
    {
      // The designer controls must exist before the tooltips are attached to the buttons below.
      InitializeComponent();

      SetControlToolTip(btnChooseTemplate, "StartPage_ChooseTemplateTooltip");
      SetControlToolTip(btnShareXml, "StartPage_ShareTooltip");
      SetControlToolTip(btnImportOpenApi, "StartPage_ImportOpenApiTooltip");
      SetControlToolTip(btnImportWsdl, "StartPage_ImportWsdlTooltip");
    }

    public override object DataObject
    {
      get { return m_connectionManager; }
      // Assigning anything other than a ConnectionManager throws InvalidCastException here. A null
      // passes the cast, but DisplayData then fails.
      set { m_connectionManager = (ConnectionManager)value; }
    }

    public override void DisplayData()
    {
      txtName.Text = m_connectionManager.Name;
      // Service is dereferenced without a null check, so the page requires a configuration that
      // has a Service section.
      txtEndpoint.Text = m_connectionManager.Service.EndPoint;
      txtHelp.Text = m_connectionManager.Help;

      linkAuthentication.Text = GetTextForLinkToArrayPage(m_connectionManager.Authentication, "authentication");
      // Resources and Template may be absent, so the null-conditional chain passes null to the
      // caption helper instead of throwing.
      linkTemplateField.Text = GetTextForLinkToArrayPage(m_connectionManager.Resources?.Template?.Field, "field");
      linkTemplateResource.Text = GetTextForLinkToArrayPage(m_connectionManager.Resources?.Template?.Resource, "resource");
      linkDataResources.Text = GetTextForLinkToArrayPage(m_connectionManager.Resources?.Resource, "resource");
      // An error-handling section that reports IsEmpty is set to null in the model itself, so the
      // caption on the next step is built as for a missing section.
      if (m_connectionManager.Service.ErrorHandling.IsEmpty())
        m_connectionManager.Service.ErrorHandling = null;

      linkErrorHandling.Text = GetTextForLinkToObjectPage(m_connectionManager.Service.ErrorHandling);
      linkScripting.Text = GetTextForLinkToArrayPage(m_connectionManager.Script, "script");
    }

    public override void ApplyEdits()
    {
      // Only these three values live on this page; the other sections are edited through the
      // Mediator pages opened by the links.
      m_connectionManager.Name = txtName.Text;
      m_connectionManager.Service.EndPoint = txtEndpoint.Text;
      m_connectionManager.Help = txtHelp.Text;
    }

    #region Event handlers

    private void linkAuthentication_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      Mediator.ShowAuthenticationList();
    }

    private void linkTemplateField_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // GetOrCreate adds any missing Resources or Template section to the model before opening the
      // list, so the list page always has an object to edit.
      Mediator.ShowTemplateFieldsList(m_connectionManager.GetOrCreateResources().GetOrCreateTemplate());
    }

    private void linkTemplateResource_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // The true flag selects the template resources under Template; the data-resources link below
      // passes the Resources section itself with false.
      Mediator.ShowResourcesList(m_connectionManager.GetOrCreateResources().GetOrCreateTemplate(), true);
    }

    private void linkDataResources_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      Mediator.ShowResourcesList(m_connectionManager.GetOrCreateResources(), false);
    }

    private void linkErrorHandling_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      Mediator.EditErrorHandling(m_connectionManager.Service.GetOrCreateErrorHandling());
    }

    private void btnViewXml_Click(object sender, EventArgs e)
    {
      // Pending text-box edits are pushed into the model first so that the serialised XML matches
      // what is on screen.
      ApplyEdits();
      Mediator.RemoveEmptyConfigElements();

      var xml = Connection.SerializeConfiguration(m_connectionManager);

      using (var dlg = new TextDlg())
      {
        dlg.Height = 600;
        dlg.Width = 800;
        dlg.Text = "StartPage_ViewConfigurationDlgTitle";
        dlg.Format = "XML";
        dlg.TextResult = xml;
        dlg.OnTextValidate += ValidateCustomConfigXml;
        // Cancelling the dialog leaves the model untouched.
        if (dlg.ShowDialog() != DialogResult.OK)
          return;
        xml = dlg.TextResult;

        xml = TrimSimpleXmlElementContent(xml, new[]
        {
          "encrypted"
        });
      }

      // The edited XML is applied only after the dialog has been disposed.
      ApplyXml(xml);
    }

    /// <summary>
    /// Copies the parsed sections onto the existing instance rather than replacing DataObject, so
    /// any code still holding the old reference sees the new content. If LoadXmlConfiguration
    /// throws, no assignment has run yet, and the model stays as it was while the error is shown.
    /// </summary>
    private void ApplyXml(string xml)
    {
      try
      {
        var cm = Connection.LoadXmlConfiguration(xml);
        // Only these eight properties come from the XML; any other state on m_connectionManager
        // keeps its current value.
        m_connectionManager.Authentication = cm.Authentication;
        m_connectionManager.FileManager = cm.FileManager;
        m_connectionManager.Name = cm.Name;
        m_connectionManager.Resources = cm.Resources;
        m_connectionManager.RuntimeVersion = cm.RuntimeVersion;
        m_connectionManager.Help = cm.Help;
        m_connectionManager.Script = cm.Script;
        m_connectionManager.Service = cm.Service;

        DisplayData();
      }
      catch (Exception ex)
      {
        UtilsUI.ShowException(ex);
      }
    }

    /// <summary>
    /// Used as the dialog's text validator: it returns true when the XML parses and is not judged a
    /// prebuilt configuration, otherwise false with message set.
    /// </summary>
    private static bool ValidateCustomConfigXml(string xml, ref string message)
    {
      try
      {
        var cm = Connection.LoadXmlConfiguration(xml);

        if (Connection.DoesConfigurationLookLikePrebuilt(xml, cm))
          throw new Exception(Res.CustomRestConfig.StartPage_EmbeddedConfigElemntsFound);

        return true;
      }
      catch (Exception ex)
      {
        // The inner exception's message is preferred when present, so wrapped parse errors surface
        // their underlying cause.
        message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
        return false;
      }
    }

    public override Control GetDefaultControlToFocusOn()
    {
      // The name box gets focus when the page opens.
      return txtName;
    }

    /// <summary>
    /// Each option asks for confirmation first, and answering No breaks out with the model
    /// unchanged. ApplyEdits is not called because the configuration is replaced wholesale.
    /// </summary>
    private void btnChooseTemplate_Click(object sender, EventArgs e)
    {
      using (var f = new RestConfigurationTemplateChooserForm())
      {
        if (f.ShowDialog() != DialogResult.OK)
          return;

        switch (f.StartOption)
        {
          case CustomConfigStartOption.BasicTemplate:
          {
            if (!ConfirmSettingNewConfiguration(Res.CustomRestConfig.StartPage_StartFromScratch))
              break;
            var xml = Connection.ReadBasicConfigurationXml();

            ApplyXml(xml);
            break;
          }

          case CustomConfigStartOption.GraphQL:
          {
            if (!ConfirmSettingNewConfiguration(Res.CustomRestConfig.StartPage_StartFromGraphQL))
              break;
            var xml = Connection.ReadGraphQLConfigurationXml();

            ApplyXml(xml);
            break;
          }

          case CustomConfigStartOption.OpenApiFile:
          {
            if (!ConfirmSettingNewConfiguration(Res.CustomRestConfig.StartPage_StartFromOpenApiFile))
              break;

            // Wizard-based starts begin from the basic template XML, and the importer state is
            // built from that parsed template.
            var xml = Connection.ReadBasicConfigurationXml();
            var importerState = ImporterStateFactory.CreateImporterState<OpenApiAdapter, OpenApiValidator>(Connection.LoadXmlConfiguration(xml));

            Mediator.StartOpenApiImportWizard(importerState, this, true);

            // If the wizard produced no modified XML, the basic template is applied anyway, so the
            // page still ends up on a fresh configuration.
            ApplyXml(importerState.ModifiedConfigurationXml ?? xml);

            if (importerState.ModifiedConfiguration != null)
              linkDataResources_LinkClicked(null, null);
            break;
          }

          case CustomConfigStartOption.WsdlFile:
          {
            if (!ConfirmSettingNewConfiguration(Res.CustomRestConfig.StartPage_StartFromWsdlFile))
              break;

            var xml = Connection.ReadBasicConfigurationXml();
            var importerState = ImporterStateFactory.CreateImporterState<WsdlAdapter, WsdlValidator>(Connection.LoadXmlConfiguration(xml));

            Mediator.StartWsdlImportWizard(importerState, this, true);

            ApplyXml(importerState.ModifiedConfigurationXml ?? xml);

            if (importerState.ModifiedConfiguration != null)
              linkDataResources_LinkClicked(null, null);
            break;
          }

          case CustomConfigStartOption.PreBuildTemplate:
            var name = f.SelectedConfiguration;
            if (!ConfirmSettingNewConfiguration(string.Format(Res.CustomRestConfig.StartPage_ChooseAnotherConfigQuestion_1P, name)))
              break;

            try
            {
              // A failure reading the cached content is reported with the chosen configuration
              // name; errors inside ApplyXml are reported by ApplyXml itself.
              var xml = RestConfigurationsDownloader.Instance.GetCachedConfigurationContent(name);

              ApplyXml(xml);
            }
            catch (Exception ex)
            {
              UtilsUI.ShowException(string.Format(Res.Connections.FailedLoadRestTemplateForService_1P, name), ex);
            }
            break;
        }
      }
    }

    private void btnShareXml_Click(object sender, EventArgs e)
    {
      ApplyEdits();
      Mediator.RemoveEmptyConfigElements();

      using (var dlg = new ShareRestConfigurationForm())
      {
        // The share dialog receives the current configuration serialised through
        // Utils.SerializeObject after the edits and cleanup above.
        dlg.ConfigurationXml = Utils.SerializeObject(DataObject, null);
        // The dialog is owned by the containing form, and its result is ignored, so sharing never
        // changes the model.
        dlg.ShowDialog(ParentForm);
      }
    }

    private void btnImportOpenApi_Click(object sender, EventArgs e)
    {
      ApplyEdits();
      Mediator.RemoveEmptyConfigElements();

      // This importer is built from the live configuration. InitialImport is set to false, unlike
      // the template-chooser path, which leaves it unset.
      var importerState = ImporterStateFactory.CreateImporterState<OpenApiAdapter, OpenApiValidator>((ConnectionManager)DataObject);
      importerState.InitialImport = false;
      Mediator.StartOpenApiImportWizard(importerState, this, true);

      var cmi = importerState.ModifiedConfiguration;
      if (cmi != null)
      {
        ((ConnectionManager)DataObject).Resources = cmi.Resources;
        // Only Resources is taken from the wizard's result; authentication, service and scripts
        // keep their current values.
        DisplayData();
        linkDataResources_LinkClicked(null, null);
      }
    }

    private void btnImportWsdl_Click(object sender, EventArgs e)
    {
      ApplyEdits();
      Mediator.RemoveEmptyConfigElements();

      // Same flow as the OpenAPI import: build from the live configuration, run the wizard, then
      // take only Resources if a modified configuration comes back.
      var importerState = ImporterStateFactory.CreateImporterState<WsdlAdapter, WsdlValidator>((ConnectionManager)DataObject);
      importerState.InitialImport = false;
      Mediator.StartWsdlImportWizard(importerState, this, true);

      var cmi = importerState.ModifiedConfiguration;
      if (cmi != null)
      {
        ((ConnectionManager)DataObject).Resources = cmi.Resources;
        DisplayData();
        linkDataResources_LinkClicked(null, null);
      }
    }

    #endregion

    #region Setup components

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout. The link texts set here are overwritten by DisplayData. The two template
    /// links and the "and" label sit in flowLayoutPanel1, so they flow as one line. The scripting
    /// link is wired by an inline lambda instead of a named handler.
    /// </summary>
    private void InitializeComponent()
    {
            linkScripting = new LinkLabel();
            lblScripting = new System.Windows.Forms.Label();
            linkErrorHandling = new LinkLabel();
            lblErrorHanling = new System.Windows.Forms.Label();
            linkDataResources = new LinkLabel();
            lblDataResources = new System.Windows.Forms.Label();
            linkTemplateField = new LinkLabel();
            lblTemplate = new System.Windows.Forms.Label();
            linkAuthentication = new LinkLabel();
            txtHelp = new RichTextBox();
            lblAuthentication = new System.Windows.Forms.Label();
            lblHelp = new System.Windows.Forms.Label();
            txtEndpoint = new ExpressionTextBox();
            lblEndpoint = new System.Windows.Forms.Label();
            txtName = new TextBox();
            lblName = new System.Windows.Forms.Label();
            linkTemplateResource = new LinkLabel();
            label1 = new System.Windows.Forms.Label();
            flowLayoutPanel1 = new FlowLayoutPanel();
            btnShareXml = new Button();
            btnChooseTemplate = new Button();
            btnViewXml = new Button();
            btnImportOpenApi = new Button();
            btnImportWsdl = new Button();
            flowLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // linkScripting
            // 
            linkScripting.AutoSize = true;
            linkScripting.Location = new System.Drawing.Point(106, 187);
            linkScripting.Name = "linkScripting";
            linkScripting.Size = new System.Drawing.Size(46, 13);
            linkScripting.TabIndex = 15;
            linkScripting.TabStop = true;
            linkScripting.Text = "linkLabel1";
            linkScripting.LinkClicked += (sender, args) => Mediator.ShowScriptModulesList();
            // 
            // lblScripting
            // 
            lblScripting.AutoSize = true;
            lblScripting.Location = new System.Drawing.Point(6, 187);
            lblScripting.Name = "lblScripting";
            lblScripting.Size = new System.Drawing.Size(39, 13);
            lblScripting.TabIndex = 14;
            lblScripting.Text = "label6";
            // 
            // linkErrorHandling
            // 
            linkErrorHandling.AutoSize = true;
            linkErrorHandling.Location = new System.Drawing.Point(106, 163);
            linkErrorHandling.Name = "linkErrorHandling";
            linkErrorHandling.Size = new System.Drawing.Size(41, 13);
            linkErrorHandling.TabIndex = 13;
            linkErrorHandling.TabStop = true;
            linkErrorHandling.Text = "konfig";
            linkErrorHandling.LinkClicked += linkErrorHandling_LinkClicked;
            // 
            // lblErrorHanling
            // 
            lblErrorHanling.AutoSize = true;
            lblErrorHanling.Location = new System.Drawing.Point(6, 163);
            lblErrorHanling.Name = "lblErrorHanling";
            lblErrorHanling.Size = new System.Drawing.Size(74, 13);
            lblErrorHanling.TabIndex = 12;
            lblErrorHanling.Text = "Error handling";
            // 
            // linkDataResources
            // 
            linkDataResources.AutoSize = true;
            linkDataResources.Location = new System.Drawing.Point(106, 139);
            linkDataResources.Name = "linkDataResources";
            linkDataResources.Size = new System.Drawing.Size(62, 13);
            linkDataResources.TabIndex = 11;
            linkDataResources.TabStop = true;
            linkDataResources.Text = "linkLabel1";
            linkDataResources.LinkClicked += linkDataResources_LinkClicked;
            // 
            // lblDataResources
            // 
            lblDataResources.AutoSize = true;
            lblDataResources.Location = new System.Drawing.Point(6, 139);
            lblDataResources.Name = "lblDataResources";
            lblDataResources.Size = new System.Drawing.Size(58, 13);
            lblDataResources.TabIndex = 10;
            lblDataResources.Text = "Resources";
            // 
            // linkTemplateField
            // 
            linkTemplateField.AutoSize = true;
            linkTemplateField.Location = new System.Drawing.Point(3, 0);
            linkTemplateField.Margin = new Padding(3, 0, 0, 0);
            linkTemplateField.Name = "linkTemplateField";
            linkTemplateField.Size = new System.Drawing.Size(40, 13);
            linkTemplateField.TabIndex = 0;
            linkTemplateField.TabStop = true;
            linkTemplateField.Text = "Design";
            linkTemplateField.LinkClicked += linkTemplateField_LinkClicked;
            // 
            // lblTemplate
            // 
            lblTemplate.AutoSize = true;
            lblTemplate.Location = new System.Drawing.Point(6, 114);
            lblTemplate.Name = "lblTemplate";
            lblTemplate.Size = new System.Drawing.Size(56, 13);
            lblTemplate.TabIndex = 8;
            lblTemplate.Text = "M/R Flow";
            // 
            // linkAuthentication
            // 
            linkAuthentication.AutoSize = true;
            linkAuthentication.Location = new System.Drawing.Point(106, 90);
            linkAuthentication.Name = "linkAuthentication";
            linkAuthentication.Size = new System.Drawing.Size(88, 13);
            linkAuthentication.TabIndex = 7;
            linkAuthentication.TabStop = true;
            linkAuthentication.Text = "Template fields";
            linkAuthentication.LinkClicked += linkAuthentication_LinkClicked;
            // 
            // txtHelp
            // 
            txtHelp.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtHelp.Location = new System.Drawing.Point(109, 60);
            txtHelp.Multiline = false;
            txtHelp.Name = "txtHelp";
            txtHelp.Size = new System.Drawing.Size(478, 20);
            txtHelp.TabIndex = 5;
            txtHelp.Text = "";
            // 
            // lblAuthentication
            // 
            lblAuthentication.AutoSize = true;
            lblAuthentication.Location = new System.Drawing.Point(6, 90);
            lblAuthentication.Name = "lblAuthentication";
            lblAuthentication.Size = new System.Drawing.Size(75, 13);
            lblAuthentication.TabIndex = 6;
            lblAuthentication.Text = "Authentication";
            // 
            // lblHelp
            // 
            lblHelp.AutoSize = true;
            lblHelp.Location = new System.Drawing.Point(6, 63);
            lblHelp.Name = "lblHelp";
            lblHelp.Size = new System.Drawing.Size(54, 13);
            lblHelp.TabIndex = 4;
            lblHelp.Text = "Comments";
            // 
            // txtEndpoint
            // 
            txtEndpoint.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtEndpoint.Location = new System.Drawing.Point(109, 32);
            txtEndpoint.Name = "txtEndpoint";
            txtEndpoint.Size = new System.Drawing.Size(478, 20);
            txtEndpoint.TabIndex = 3;
            // 
            // lblEndpoint
            // 
            lblEndpoint.AutoSize = true;
            lblEndpoint.Location = new System.Drawing.Point(6, 35);
            lblEndpoint.Name = "lblEndpoint";
            lblEndpoint.Size = new System.Drawing.Size(56, 13);
            lblEndpoint.TabIndex = 2;
            lblEndpoint.Text = "Endpoint:";
            // 
            // txtName
            // 
            txtName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtName.Location = new System.Drawing.Point(109, 6);
            txtName.Name = "txtName";
            txtName.Size = new System.Drawing.Size(478, 20);
            txtName.TabIndex = 1;
            // 
            // lblName
            // 
            lblName.AutoSize = true;
            lblName.Location = new System.Drawing.Point(6, 9);
            lblName.Name = "lblName";
            lblName.Size = new System.Drawing.Size(100, 13);
            lblName.TabIndex = 0;
            lblName.Text = "Service definition:";
            // 
            // linkTemplateResource
            // 
            linkTemplateResource.AutoSize = true;
            linkTemplateResource.Location = new System.Drawing.Point(68, 0);
            linkTemplateResource.Margin = new Padding(0, 0, 3, 0);
            linkTemplateResource.Name = "linkTemplateResource";
            linkTemplateResource.Size = new System.Drawing.Size(62, 13);
            linkTemplateResource.TabIndex = 2;
            linkTemplateResource.TabStop = true;
            linkTemplateResource.Text = "linkLabel1";
            linkTemplateResource.LinkClicked += linkTemplateResource_LinkClicked;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(43, 0);
            label1.Margin = new Padding(0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(25, 13);
            label1.TabIndex = 1;
            label1.Text = "and";
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.Controls.Add(linkTemplateField);
            flowLayoutPanel1.Controls.Add(label1);
            flowLayoutPanel1.Controls.Add(linkTemplateResource);
            flowLayoutPanel1.Location = new System.Drawing.Point(103, 114);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new System.Drawing.Size(234, 13);
            flowLayoutPanel1.TabIndex = 9;
            // 
            // btnShareXml
            // 
            btnShareXml.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnShareXml.Image = Properties.Resources.share_16x16;
            btnShareXml.Location = new System.Drawing.Point(125, 215);
            btnShareXml.Name = "btnShareXml";
            btnShareXml.Size = new System.Drawing.Size(24, 24);
            btnShareXml.TabIndex = 19;
            btnShareXml.UseVisualStyleBackColor = true;
            btnShareXml.Click += btnShareXml_Click;
            // 
            // btnChooseTemplate
            // 
            btnChooseTemplate.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnChooseTemplate.Image = Properties.Resources.erase_16x16;
            btnChooseTemplate.Location = new System.Drawing.Point(95, 215);
            btnChooseTemplate.Name = "btnChooseTemplate";
            btnChooseTemplate.Size = new System.Drawing.Size(24, 24);
            btnChooseTemplate.TabIndex = 18;
            btnChooseTemplate.UseVisualStyleBackColor = true;
            btnChooseTemplate.Click += btnChooseTemplate_Click;
            // 
            // btnViewXml
            // 
            btnViewXml.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnViewXml.Image = Properties.Resources.xml_16x16;
            btnViewXml.Location = new System.Drawing.Point(6, 215);
            btnViewXml.Name = "btnViewXml";
            btnViewXml.Size = new System.Drawing.Size(24, 24);
            btnViewXml.TabIndex = 16;
            btnViewXml.UseVisualStyleBackColor = true;
            btnViewXml.Click += btnViewXml_Click;
            // 
            // btnImportOpenApi
            // 
            btnImportOpenApi.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnImportOpenApi.Image = Properties.Resources.openapi_16x16;
            btnImportOpenApi.Location = new System.Drawing.Point(35, 215);
            btnImportOpenApi.Name = "btnImportOpenApi";
            btnImportOpenApi.Size = new System.Drawing.Size(24, 24);
            btnImportOpenApi.TabIndex = 17;
            btnImportOpenApi.UseVisualStyleBackColor = true;
            btnImportOpenApi.Click += btnImportOpenApi_Click;
            // 
            // btnImportWsdl
            // 
            btnImportWsdl.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnImportWsdl.Image = Properties.Resources.wsdl_16x16;
            btnImportWsdl.Location = new System.Drawing.Point(65, 215);
            btnImportWsdl.Name = "btnImportWsdl";
            btnImportWsdl.Size = new System.Drawing.Size(24, 24);
            btnImportWsdl.TabIndex = 20;
            btnImportWsdl.UseVisualStyleBackColor = true;
            btnImportWsdl.Click += btnImportWsdl_Click;
            // 
            // StartPage
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(btnImportWsdl);
            Controls.Add(btnImportOpenApi);
            Controls.Add(btnShareXml);
            Controls.Add(btnChooseTemplate);
            Controls.Add(flowLayoutPanel1);
            Controls.Add(btnViewXml);
            Controls.Add(linkScripting);
            Controls.Add(lblScripting);
            Controls.Add(linkErrorHandling);
            Controls.Add(lblErrorHanling);
            Controls.Add(linkDataResources);
            Controls.Add(lblDataResources);
            Controls.Add(lblTemplate);
            Controls.Add(linkAuthentication);
            Controls.Add(txtHelp);
            Controls.Add(lblAuthentication);
            Controls.Add(lblHelp);
            Controls.Add(txtEndpoint);
            Controls.Add(lblEndpoint);
            Controls.Add(txtName);
            Controls.Add(lblName);
            Name = "StartPage";
            Size = new System.Drawing.Size(600, 242);
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
    }


    #endregion

    internal static bool ConfirmSettingNewConfiguration(string question)
    {
      // Only an explicit Yes returns true; any other result counts as a refusal.
      return MessageBox.Show(question, "StartPage_NewConfigurationQuestionTitle", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
    }

  }
}
