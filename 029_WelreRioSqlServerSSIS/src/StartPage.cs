/*
 * Shows and edits the top-level settings of a REST connection configuration (name, endpoint and
 * help text) and links to sub-pages for authentication, template fields, resources, error handling
 * and script modules. The configuration arrives through DataObject. DisplayData copies it into the
 * controls and ApplyEdits copies the three text fields back, so each action that serializes or
 * imports calls ApplyEdits first. The XML view, start-over, share, OpenAPI and WSDL actions run
 * the configuration through XML or importer state, then refresh the page through OpenXml or
 * DisplayData. OpenXml assigns loaded members onto the existing object rather than replacing it,
 * so the reference held by DataObject stays the same.
 */
namespace WelreRio.SqlServer.SSIS
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using WelreRio.Rest;
	using WelreRio.Rest.Configuration;
	using WelreRio.Rest.Importer.OpenApi;
	using WelreRio.Rest.Importer.Wsdl;

	public class StartPage : BaseRestConfigurationPage
    {
		/// <summary>
		/// Set only through the DataObject setter. Every other member dereferences it, so
		/// DisplayData or any handler that runs before the setter throws NullReferenceException.
		/// </summary>
		private WelreRio.Rest.Configuration.ConnectionManager configuration;

		private IContainer components;

		private System.Windows.Forms.LinkLabel lblLinkForScriptModules;

		private System.Windows.Forms.Label lblInfoScript;

		private System.Windows.Forms.LinkLabel lblLinksForErrorHandling;

		private System.Windows.Forms.Label lblInfoForErrorOptions;

		private System.Windows.Forms.LinkLabel lblLinkForResources;

		private System.Windows.Forms.Label lblInfoResource;

		private System.Windows.Forms.LinkLabel lblLinkForFileFormats;

		private System.Windows.Forms.Label lblInfoFileFormats;

		private System.Windows.Forms.LinkLabel lblLinkForAuth;

		private System.Windows.Forms.Label lblInfoAuth;

		private System.Windows.Forms.RichTextBox rtbInfo;

		private System.Windows.Forms.Label lblInfo;

		private ExpressionTextBox txtHost;

		private System.Windows.Forms.Label lblDispName;

		private System.Windows.Forms.TextBox txtDispName;

		private System.Windows.Forms.Label lblRestInfo;

		private System.Windows.Forms.LinkLabel lblLinkForMsgTemplateFields;

		private System.Windows.Forms.Label lblMsgTemplateInfo;

		private System.Windows.Forms.Button btnViewAsXml;

		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;

		private System.Windows.Forms.Button btnClean;

		private System.Windows.Forms.Button btnShare;

		private System.Windows.Forms.Button btnOpenApiImport;

		private System.Windows.Forms.Button btnWsdlImport;

		/// <summary>
		/// InitializeComponent must run first, because the tooltip calls need the button instances
		/// it creates.
		/// </summary>
		public StartPage()
		{
			InitializeComponent();

			SetControlToolTip(btnClean, Res.CustomRestConfig.StartPage_BtnCleanTooltip);
			SetControlToolTip(btnShare, Res.CustomRestConfig.StartPage_BtnShareTooltip);
			SetControlToolTip(btnOpenApiImport, Res.CustomRestConfig.StartPage_BtnOpenApiImportTooltip);
			SetControlToolTip(btnWsdlImport, Res.CustomRestConfig.StartPage_BtnWsdlImportTooltip);
		}

		/// <summary>
		/// The setter casts directly, so a value of another type throws InvalidCastException, while
		/// null is accepted and only fails later.
		/// </summary>
		public override object DataObject
		{
			get
			{
				return this.configuration;
			}
			set
			{
				this.configuration = (WelreRio.Rest.Configuration.ConnectionManager)value;
			}
		}

		/// <summary>
		/// Resources and Template may be null; the ?. chains then pass null to
		/// GetTextForLinkToArrayPage. Service and Service.ErrorHandling's owner are dereferenced
		/// directly, so Service must be non-null.
		/// </summary>
		public override void DisplayData()
		{
			this.txtDispName.Text = this.configuration.Name;
			this.txtHost.Text = this.configuration.Service.EndPoint;
			this.rtbInfo.Text = this.configuration.Help;
			this.lblLinkForAuth.Text = BaseRestConfigurationPage.GetTextForLinkToArrayPage(this.configuration.Authentication, "authentication");
			this.lblLinkForFileFormats.Text = BaseRestConfigurationPage.GetTextForLinkToArrayPage(this.configuration.Resources?.Template?.Field, "field");
			this.lblLinkForMsgTemplateFields.Text = BaseRestConfigurationPage.GetTextForLinkToArrayPage(this.configuration.Resources?.Template?.Resource, "resource");
			this.lblLinkForResources.Text = BaseRestConfigurationPage.GetTextForLinkToArrayPage(this.configuration.Resources?.Resource, "resource");
			// An empty error-handling object is dropped to null before its link text is built, so
			// the label treats it as absent. Clicking the link recreates one through
			// GetOrCreateErrorHandling.
			if (this.configuration.Service.ErrorHandling.IsEmpty()) this.configuration.Service.ErrorHandling = null;
			this.lblLinksForErrorHandling.Text = BaseRestConfigurationPage.GetTextForLinkToObjectPage(this.configuration.Service.ErrorHandling);
			this.lblLinkForScriptModules.Text = BaseRestConfigurationPage.GetTextForLinkToArrayPage(this.configuration.Script, "module");
		}

		/// <summary>
		/// Only the three free-text fields are written back; the linked parts are edited on their
		/// own pages and are already on the object.
		/// </summary>
		public override void ApplyEdits()
		{
			this.configuration.Name = this.txtDispName.Text;
			this.configuration.Service.EndPoint = this.txtHost.Text;
			this.configuration.Help = this.rtbInfo.Text;
		}

		private void lblLinksForAuthorization_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Mediator.ShowAuthenticationList();
		}
    
		private void lblLinksForMethordBinding_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// GetOrCreate creates Resources and Template if missing, so just opening the page adds
			// these elements to the configuration.
			Mediator.ShowTemplateFieldsList(this.configuration.GetOrCreateResources().GetOrCreateTemplate());
		}

		private void lblLinksForMessageTemplates_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Mediator.ShowResourcesList(this.configuration.GetOrCreateResources().GetOrCreateTemplate(), true);
		}

		private void lblLinksForMessageFormat_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Mediator.ShowResourcesList(this.configuration.GetOrCreateResources(), false);
		}

		private void lblLinksForErrorHandling_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Mediator.EditErrorHandling(this.configuration.Service.GetOrCreateErrorHandling());
		}

		private void lblLinksForScriptModules_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Mediator.ShowScriptModulesList();
		}

		/// <summary>
		/// The order matters: edits are applied and empty elements removed before serializing, so
		/// the XML reflects the current screen. On cancel the method returns before OpenXml, and
		/// the configuration keeps only the earlier edits and cleanup.
		/// </summary>
		private void btnViewAsXml_Click(object sender, EventArgs e)
		{
			// apply edits made
			this.ApplyEdits();

			// delete empty config elements before xml import
			Mediator.RemoveEmptyConfigElements();

			// Display as xml.
			string xml = Connection.SerializeConfiguration(this.configuration);
			using (TextDlg dlg = new TextDlg())
			{
				dlg.Height = 600;
				dlg.Width = 800;
				dlg.Text = Res.CustomRestConfig.StartPage_XmlDlgTitle;
				dlg.Format = "XML";
				dlg.TextResult = xml;
				// The edited text is checked by StartPage_OnXmlSave, which loads it and reports
				// any load or pollution error back to the dialog.
				dlg.OnTextValidate += StartPage_OnXmlSave;
				if (dlg.ShowDialog() != DialogResult.OK) return;
				xml = dlg.TextResult;

				// delete empty config elements after xml edit
				xml = BaseRestConfigurationPage.TrimSimpleXmlElementContent(xml, new string[]
				{
					"authentication",
				});
			}

			// refresh dialog data
			this.OpenXml(xml);
		}

		/// <summary>
		/// LoadXmlConfiguration runs before any assignment, so XML that fails to load leaves every
		/// member untouched and only shows the exception. Each top-level member is copied onto the
		/// existing object, including Service.
		/// </summary>
		private void OpenXml(string xml)
		{
			try
			{
				var loaded = Connection.LoadXmlConfiguration(xml);
				// accept all non-service elements
				this.configuration.Authentication = loaded.Authentication;
				this.configuration.FileManager = loaded.FileManager;
				this.configuration.Name = loaded.Name;
				this.configuration.Resources = loaded.Resources;
				this.configuration.RuntimeVersion = loaded.RuntimeVersion;
				this.configuration.Help = loaded.Help;
				this.configuration.Script = loaded.Script;
				this.configuration.Service = loaded.Service;
				this.DisplayData();
			}
			catch (Exception xe)
			{
				UtilsUI.ShowException(xe);
			}
		}

		/// <summary>
		/// Parsing is only a check; the loaded object is discarded. When the exception wraps
		/// another, the inner message is reported, so a wrapped parse error shows its underlying
		/// cause. Returning false keeps the message in errorMsg for the caller.
		/// </summary>
		private static bool StartPage_OnXmlSave(string xml, ref string errorMsg)
		{
			try
			{
				ConnectionManager cm = Connection.LoadXmlConfiguration(xml);

				// Check that nothing was polluted.
				if (Connection.DoesConfigurationLookLikePrebuilt(xml, cm))
					throw new Exception(Res.CustomRestConfig.StartPage_EmbeddedConfigElemntsFound);

				return true; // call will return DialogResult OK since error falg will be false
			}
			catch (Exception xe)
			{
				if (xe.InnerException == null)
					errorMsg = xe.Message;
				else
					errorMsg = xe.InnerException.Message;

				return false;
			}
		}

		public override Control GetDefaultControlToFocusOn()
		{
			return this.txtDispName;
		}

		/// <summary>
		/// Each start option first asks for confirmation through QuestionLoseWork; answering No
		/// leaves the configuration as it is.
		/// </summary>
		private void btnClean_Click(object sender, EventArgs e)
		{
			using (RestConfigurationTemplateChooserForm frm = new RestConfigurationTemplateChooserForm())
			{
				if (frm.ShowDialog() != DialogResult.OK) return;
				CustomConfigStartOption startOption = frm.StartOption;

				switch (startOption)
				{
					case CustomConfigStartOption.OpenApiFile:
						if (QuestionLoseWork(Res.CustomRestConfig.StartPage_StartFromOpenApiFile))
						{
							// The import wizard starts from the basic configuration rather than
							// the current one.
							string xml = Connection.ReadBasicConfigurationXml();
							ImporterState<OpenApiAdapter, OpenApiValidator> imprtr = ImporterStateFactory.CreateImporterState<OpenApiAdapter, OpenApiValidator>(Connection.LoadXmlConfiguration(xml));
							Mediator.StartOpenApiImportWizard(imprtr, this, true);
							// If the wizard yields no modified XML, the basic XML is loaded
							// instead. After confirmation the configuration is reset even when the
							// wizard is abandoned, and the resources page opens only when a
							// modified configuration exists.
							this.OpenXml(imprtr.ModifiedConfigurationXml ?? xml);
							if (imprtr.ModifiedConfiguration != null)
								// Go to the resources page.
								this.lblLinksForMessageFormat_LinkClicked(null, null);
						}
						break;

					case CustomConfigStartOption.WsdlFile:
						if (QuestionLoseWork(Res.CustomRestConfig.StartPage_StartFromWsdlFile))
						{
							string xml = Connection.ReadBasicConfigurationXml();
							ImporterState<WsdlAdapter, WsdlValidator> imprtr = ImporterStateFactory.CreateImporterState<WsdlAdapter, WsdlValidator>(Connection.LoadXmlConfiguration(xml));
							Mediator.StartWsdlImportWizard(imprtr, this, true);
							this.OpenXml(imprtr.ModifiedConfigurationXml ?? xml);
							if (imprtr.ModifiedConfiguration != null)
								// Go to the resources page.
								this.lblLinksForMessageFormat_LinkClicked(null, null);
						}
						break;

					case CustomConfigStartOption.BasicTemplate:
						if (QuestionLoseWork(Res.CustomRestConfig.StartPage_StartFromScratch))
						{
							string xml = Connection.ReadBasicConfigurationXml();
							this.OpenXml(xml);
						}
						break;

					case CustomConfigStartOption.GraphQL:
						if (QuestionLoseWork(Res.CustomRestConfig.StartPage_StartFromGraphQL))
						{
							string xml = Connection.ReadGraphQLConfigurationXml();
							this.OpenXml(xml);
						}
						break;

					case CustomConfigStartOption.PreBuildTemplate:
						// The template name comes from the chooser and appears both in the
						// question and in the failure message. A download or load failure is
						// caught here, so the current configuration stays.
						string templateName = frm.SelectedConfiguration;
						if (QuestionLoseWork(string.Format(Res.CustomRestConfig.StartPage_ChooseAnotherConfigQuestion_1P, templateName)))
						{
							try
							{
								string xml = RestConfigurationsDownloader.Instance.GetCachedConfigurationContent(templateName);
								this.OpenXml(xml);
							}
							catch (Exception xe)
							{
								UtilsUI.ShowException(string.Format(Res.Connections.FailedLoadRestTemplateForService_1P, templateName), xe);
							}
						}
						break;
				}
			}
		}

		/// <summary>
		/// Returns true only when the user answers Yes; closing the box counts as No.
		/// </summary>
		internal static bool QuestionLoseWork(string question)
		{
			return MessageBox.Show(question, Res.CustomRestConfig.StartPage_StartOverQuestion, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
		}

		/// <summary>
		/// Edits and cleanup are applied before serializing, so the shared XML matches the screen.
		/// The share form is modal and owned by the parent form.
		/// </summary>
		private void btnShare_Click(object sender, EventArgs e)
		{
			this.ApplyEdits();

			// delete empty config elements before xml import
			Mediator.RemoveEmptyConfigElements();

			using (ShareRestConfigurationForm frm = new ShareRestConfigurationForm())
			{
				frm.ConfigurationXml = Utils.SerializeObject(this.DataObject, null);
				frm.ShowDialog(this.ParentForm);
			}
		}

		/// <summary>
		/// The import runs against the current configuration, but only its Resources are taken from
		/// the result; authentication, service and the rest are kept. A null result means nothing
		/// was imported, and only the prior ApplyEdits and cleanup remain.
		/// </summary>
		private void btnOpenApiImport_Click(object sender, EventArgs e)
		{
			this.ApplyEdits();

			// delete empty config elements before xml import
			Mediator.RemoveEmptyConfigElements();

			ImporterState<OpenApiAdapter, OpenApiValidator> imprtr = ImporterStateFactory.CreateImporterState<OpenApiAdapter, OpenApiValidator>((ConnectionManager)this.DataObject);
			Mediator.StartOpenApiImportWizard(imprtr, this, true);
			ConnectionManager cm = imprtr.ModifiedConfiguration;
			if (cm == null) return;
			((ConnectionManager)this.DataObject).Resources = cm.Resources;

			// Generated resources, force UI refresh.
			this.DisplayData();

			// Go to the resources page.
			this.lblLinksForMessageFormat_LinkClicked(null, null);
		}

		private void btnWsdlImport_Click(object sender, EventArgs e)
		{
			this.ApplyEdits();

			// delete empty config elements before xml import
			Mediator.RemoveEmptyConfigElements();

			ImporterState<WsdlAdapter, WsdlValidator> imprtr = ImporterStateFactory.CreateImporterState<WsdlAdapter, WsdlValidator>((ConnectionManager)this.DataObject);
			// Set to false here, while the start-over path in btnClean_Click leaves it as the
			// factory created it.
			imprtr.InitialImport = false;
			Mediator.StartWsdlImportWizard(imprtr, this, true);
			ConnectionManager cm = imprtr.ModifiedConfiguration;
			if (cm == null) return;
			((ConnectionManager)this.DataObject).Resources = cm.Resources;

			// Generated resources, force UI refresh.
			this.DisplayData();

			// Go to the resources page.
			this.lblLinksForMessageFormat_LinkClicked(null, null);
		}

		#region Designer Code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			// components is only disposed when it was created and disposal is explicit; the base
			// class disposes the child controls.
			if( disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblLinkForScriptModules = new System.Windows.Forms.LinkLabel();
			this.lblInfoScript = new System.Windows.Forms.Label();
			this.lblLinksForErrorHandling = new System.Windows.Forms.LinkLabel();
			this.lblInfoForErrorOptions = new System.Windows.Forms.Label();
			this.lblLinkForResources = new System.Windows.Forms.LinkLabel();
			this.lblInfoResource = new System.Windows.Forms.Label();
			this.lblLinkForFileFormats = new System.Windows.Forms.LinkLabel();
			this.lblInfoFileFormats = new System.Windows.Forms.Label();
			this.lblLinkForAuth = new System.Windows.Forms.LinkLabel();
			this.lblInfoAuth = new System.Windows.Forms.Label();
			this.rtbInfo = new System.Windows.Forms.RichTextBox();
			this.lblInfo = new System.Windows.Forms.Label();
			this.txtHost = new ExpressionTextBox();
			this.lblDispName = new System.Windows.Forms.Label();
			this.txtDispName = new System.Windows.Forms.TextBox();
			this.lblRestInfo = new System.Windows.Forms.Label();
			this.lblLinkForMsgTemplateFields = new System.Windows.Forms.LinkLabel();
			this.lblMsgTemplateInfo = new System.Windows.Forms.Label();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.btnViewAsXml = new System.Windows.Forms.Button();
			this.btnClean = new System.Windows.Forms.Button();
			this.btnShare = new System.Windows.Forms.Button();
			this.btnOpenApiImport = new System.Windows.Forms.Button();
			this.btnWsdlImport = new System.Windows.Forms.Button();
			this.flowLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblLinkForScriptModules
			// 
			this.lblLinkForScriptModules.AutoSize = true;
			this.lblLinkForScriptModules.Location = new System.Drawing.Point(106, 187);
			this.lblLinkForScriptModules.Name = "lblLinkForScriptModules";
			this.lblLinkForScriptModules.Size = new System.Drawing.Size(46, 13);
			this.lblLinkForScriptModules.TabIndex = 15;
			this.lblLinkForScriptModules.TabStop = true;
			this.lblLinkForScriptModules.Text = "script...";
			this.lblLinkForScriptModules.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblLinksForScriptModules_LinkClicked);
			// 
			// lblInfoScript
			// 
			this.lblInfoScript.AutoSize = true;
			this.lblInfoScript.Location = new System.Drawing.Point(6, 187);
			this.lblInfoScript.Name = "lblInfoScript";
			this.lblInfoScript.Size = new System.Drawing.Size(39, 13);
			this.lblInfoScript.TabIndex = 14;
			this.lblInfoScript.Text = "Script:";
			// 
			// lblLinksForErrorHandling
			// 
			this.lblLinksForErrorHandling.AutoSize = true;
			this.lblLinksForErrorHandling.Location = new System.Drawing.Point(106, 163);
			this.lblLinksForErrorHandling.Name = "lblLinksForErrorHandling";
			this.lblLinksForErrorHandling.Size = new System.Drawing.Size(41, 13);
			this.lblLinksForErrorHandling.TabIndex = 13;
			this.lblLinksForErrorHandling.TabStop = true;
			this.lblLinksForErrorHandling.Text = "basic...";
			this.lblLinksForErrorHandling.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblLinksForErrorHandling_LinkClicked);
			// 
			// lblInfoForErrorOptions
			// 
			this.lblInfoForErrorOptions.AutoSize = true;
			this.lblInfoForErrorOptions.Location = new System.Drawing.Point(6, 163);
			this.lblInfoForErrorOptions.Name = "lblInfoForErrorOptions";
			this.lblInfoForErrorOptions.Size = new System.Drawing.Size(74, 13);
			this.lblInfoForErrorOptions.TabIndex = 12;
			this.lblInfoForErrorOptions.Text = "Error Options:";
			// 
			// lblLinkForResources
			// 
			this.lblLinkForResources.AutoSize = true;
			this.lblLinkForResources.Location = new System.Drawing.Point(106, 139);
			this.lblLinkForResources.Name = "lblLinkForResources";
			this.lblLinkForResources.Size = new System.Drawing.Size(62, 13);
			this.lblLinkForResources.TabIndex = 11;
			this.lblLinkForResources.TabStop = true;
			this.lblLinkForResources.Text = "resources...";
			this.lblLinkForResources.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblLinksForMessageFormat_LinkClicked);
			// 
			// lblInfoResource
			// 
			this.lblInfoResource.AutoSize = true;
			this.lblInfoResource.Location = new System.Drawing.Point(6, 139);
			this.lblInfoResource.Name = "lblInfoResource";
			this.lblInfoResource.Size = new System.Drawing.Size(58, 13);
			this.lblInfoResource.TabIndex = 10;
			this.lblInfoResource.Text = "Resources:";
			// 
			// lblLinkForFileFormats
			// 
			this.lblLinkForFileFormats.AutoSize = true;
			this.lblLinkForFileFormats.Location = new System.Drawing.Point(3, 0);
			this.lblLinkForFileFormats.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.lblLinkForFileFormats.Name = "lblLinkForFileFormats";
			this.lblLinkForFileFormats.Size = new System.Drawing.Size(40, 13);
			this.lblLinkForFileFormats.TabIndex = 0;
			this.lblLinkForFileFormats.TabStop = true;
			this.lblLinkForFileFormats.Text = "format";
			this.lblLinkForFileFormats.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblLinksForMethordBinding_LinkClicked);
			// 
			// lblInfoFileFormats
			// 
			this.lblInfoFileFormats.AutoSize = true;
			this.lblInfoFileFormats.Location = new System.Drawing.Point(6, 114);
			this.lblInfoFileFormats.Name = "lblInfoFileFormats";
			this.lblInfoFileFormats.Size = new System.Drawing.Size(56, 13);
			this.lblInfoFileFormats.TabIndex = 8;
			this.lblInfoFileFormats.Text = "File Form:";
			// 
			// lblLinkForAuth
			// 
			this.lblLinkForAuth.AutoSize = true;
			this.lblLinkForAuth.Location = new System.Drawing.Point(106, 90);
			this.lblLinkForAuth.Name = "lblLinkForAuth";
			this.lblLinkForAuth.Size = new System.Drawing.Size(88, 13);
			this.lblLinkForAuth.TabIndex = 7;
			this.lblLinkForAuth.TabStop = true;
			this.lblLinkForAuth.Text = "authentication...";
			this.lblLinkForAuth.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblLinksForAuthorization_LinkClicked);
			// 
			// lblInfoAuth
			// 
			this.lblInfoAuth.AutoSize = true;
			this.lblInfoAuth.Location = new System.Drawing.Point(6, 90);
			this.lblInfoAuth.Name = "lblInfoAuth";
			this.lblInfoAuth.Size = new System.Drawing.Size(75, 13);
			this.lblInfoAuth.TabIndex = 6;
			this.lblInfoAuth.Text = "Authorization:";
			// 
			// rtbInfo
			// 
			this.rtbInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.rtbInfo.Location = new System.Drawing.Point(109, 60);
			this.rtbInfo.Multiline = false;
			this.rtbInfo.Name = "rtbInfo";
			this.rtbInfo.Size = new System.Drawing.Size(478, 20);
			this.rtbInfo.TabIndex = 5;
			this.rtbInfo.Text = "";
			// 
			// lblInfo
			// 
			this.lblInfo.AutoSize = true;
			this.lblInfo.Location = new System.Drawing.Point(6, 63);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(54, 13);
			this.lblInfo.TabIndex = 4;
			this.lblInfo.Text = "Help Info:";
			// 
			// txtHost
			// 
			this.txtHost.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtHost.Location = new System.Drawing.Point(109, 32);
			this.txtHost.Name = "txtHost";
			this.txtHost.Size = new System.Drawing.Size(478, 20);
			this.txtHost.TabIndex = 3;
			// 
			// lblName
			// 
			this.lblDispName.AutoSize = true;
			this.lblDispName.Location = new System.Drawing.Point(6, 35);
			this.lblDispName.Name = "lblHost";
			this.lblDispName.Size = new System.Drawing.Size(56, 13);
			this.lblDispName.TabIndex = 2;
			this.lblDispName.Text = "End Point:";
			// 
			// txtName
			// 
			this.txtDispName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtDispName.Location = new System.Drawing.Point(109, 6);
			this.txtDispName.Name = "txtName";
			this.txtDispName.Size = new System.Drawing.Size(478, 20);
			this.txtDispName.TabIndex = 1;
			// 
			// lblRestInfo
			// 
			this.lblRestInfo.AutoSize = true;
			this.lblRestInfo.Location = new System.Drawing.Point(6, 9);
			this.lblRestInfo.Name = "lblSchemaInfo";
			this.lblRestInfo.Size = new System.Drawing.Size(100, 13);
			this.lblRestInfo.TabIndex = 0;
			this.lblRestInfo.Text = "Rest Connection";
			// 
			// lblLinkForMsgTemplateFields
			// 
			this.lblLinkForMsgTemplateFields.AutoSize = true;
			this.lblLinkForMsgTemplateFields.Location = new System.Drawing.Point(68, 0);
			this.lblLinkForMsgTemplateFields.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
			this.lblLinkForMsgTemplateFields.Name = "lblLinkForMsgTemplateFields";
			this.lblLinkForMsgTemplateFields.Size = new System.Drawing.Size(62, 13);
			this.lblLinkForMsgTemplateFields.TabIndex = 2;
			this.lblLinkForMsgTemplateFields.TabStop = true;
			this.lblLinkForMsgTemplateFields.Text = "resources...";
			this.lblLinkForMsgTemplateFields.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblLinksForMessageTemplates_LinkClicked);
			// 
			// lblMsgTemplateInfo
			// 
			this.lblMsgTemplateInfo.AutoSize = true;
			this.lblMsgTemplateInfo.Location = new System.Drawing.Point(43, 0);
			this.lblMsgTemplateInfo.Margin = new System.Windows.Forms.Padding(0);
			this.lblMsgTemplateInfo.Name = "lblMsgTemplateInfo";
			this.lblMsgTemplateInfo.Size = new System.Drawing.Size(25, 13);
			this.lblMsgTemplateInfo.TabIndex = 1;
			this.lblMsgTemplateInfo.Text = "Fields";
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Controls.Add(this.lblLinkForFileFormats);
			this.flowLayoutPanel1.Controls.Add(this.lblMsgTemplateInfo);
			this.flowLayoutPanel1.Controls.Add(this.lblLinkForMsgTemplateFields);
			this.flowLayoutPanel1.Location = new System.Drawing.Point(103, 114);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(234, 13);
			this.flowLayoutPanel1.TabIndex = 9;
			// 
			// btnViewAsXml
			// 
			this.btnViewAsXml.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnViewAsXml.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.xml_16x16;
			this.btnViewAsXml.Location = new System.Drawing.Point(6, 215);
			this.btnViewAsXml.Name = "btnViewAsXml";
			this.btnViewAsXml.Size = new System.Drawing.Size(24, 24);
			this.btnViewAsXml.TabIndex = 16;
			this.btnViewAsXml.UseVisualStyleBackColor = true;
			this.btnViewAsXml.Click += new System.EventHandler(this.btnViewAsXml_Click);
			// 
			// btnClean
			// 
			this.btnClean.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnClean.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.erase_16x16;
			this.btnClean.Location = new System.Drawing.Point(95, 215);
			this.btnClean.Name = "btnClean";
			this.btnClean.Size = new System.Drawing.Size(24, 24);
			this.btnClean.TabIndex = 18;
			this.btnClean.UseVisualStyleBackColor = true;
			this.btnClean.Click += new System.EventHandler(this.btnClean_Click);
			// 
			// btnShare
			// 
			this.btnShare.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnShare.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.share_16x16;
			this.btnShare.Location = new System.Drawing.Point(125, 215);
			this.btnShare.Name = "btnShare";
			this.btnShare.Size = new System.Drawing.Size(24, 24);
			this.btnShare.TabIndex = 19;
			this.btnShare.UseVisualStyleBackColor = true;
			this.btnShare.Click += new System.EventHandler(this.btnShare_Click);
			// 
			// btnOpenApiImport
			// 
			this.btnOpenApiImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnOpenApiImport.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.openapi_16x16;
			this.btnOpenApiImport.Location = new System.Drawing.Point(35, 215);
			this.btnOpenApiImport.Name = "btnOpenApiImport";
			this.btnOpenApiImport.Size = new System.Drawing.Size(24, 24);
			this.btnOpenApiImport.TabIndex = 17;
			this.btnOpenApiImport.UseVisualStyleBackColor = true;
			this.btnOpenApiImport.Click += new System.EventHandler(this.btnOpenApiImport_Click);
			// 
			// btnWsdlImport
			// 
			this.btnWsdlImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnWsdlImport.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.wsdl_16x16;
			this.btnWsdlImport.Location = new System.Drawing.Point(65, 215);
			this.btnWsdlImport.Name = "btnWsdlImport";
			this.btnWsdlImport.Size = new System.Drawing.Size(24, 24);
			this.btnWsdlImport.TabIndex = 20;
			this.btnWsdlImport.UseVisualStyleBackColor = true;
			this.btnWsdlImport.Click += new System.EventHandler(this.btnWsdlImport_Click);
			// 
			// StartPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.btnWsdlImport);
			this.Controls.Add(this.btnOpenApiImport);
			this.Controls.Add(this.btnShare);
			this.Controls.Add(this.btnClean);
			this.Controls.Add(this.flowLayoutPanel1);
			this.Controls.Add(this.btnViewAsXml);
			this.Controls.Add(this.lblLinkForScriptModules);
			this.Controls.Add(this.lblInfoScript);
			this.Controls.Add(this.lblLinksForErrorHandling);
			this.Controls.Add(this.lblInfoForErrorOptions);
			this.Controls.Add(this.lblLinkForResources);
			this.Controls.Add(this.lblInfoResource);
			this.Controls.Add(this.lblInfoFileFormats);
			this.Controls.Add(this.lblLinkForAuth);
			this.Controls.Add(this.rtbInfo);
			this.Controls.Add(this.lblInfoAuth);
			this.Controls.Add(this.lblInfo);
			this.Controls.Add(this.txtHost);
			this.Controls.Add(this.lblDispName);
			this.Controls.Add(this.txtDispName);
			this.Controls.Add(this.lblRestInfo);
			this.Name = "StartPage";
			this.Size = new System.Drawing.Size(600, 242);
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
