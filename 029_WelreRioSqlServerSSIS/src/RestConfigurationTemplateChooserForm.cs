/*
 * Lets the user choose how a new REST configuration starts: a starter template, an OpenAPI or WSDL
 * document, the GraphQL option, an OData feed, or a cached prebuilt template. On load it fills the
 * template list from the downloader's cache. If the cache reports it needs an update, it refreshes
 * the cache on a BackgroundWorker and fills the list again when that finishes. The status strip
 * shows counts, progress or failure. After the dialog closes with OK, callers read StartOption and
 * SelectedConfiguration.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Form for choosing an existing REST configuration template
	/// </summary>
	public class RestConfigurationTemplateChooserForm : Form
	{
		/// <summary>
		/// Sets font-based auto scaling from a 5 by 13 base before the designer builds the
		/// controls.
		/// </summary>
		public RestConfigurationTemplateChooserForm()
		{
			AutoScaleBaseSize = new Size(5, 13);
			AutoScale = true;

			InitializeComponent();
		}

		private void OnFormLoad(object sender, EventArgs e)
		{
			// Drops the designer's run of spaces so the label shows only its image.
			m_stateStatusImage.Text = string.Empty;
			string[] templateNames = RestConfigurationsDownloader.Instance.GetNamesOfCachedConfigurations();
			if (templateNames.Length != 0)
			{
				m_stateStatusImage.Image = Properties.Resources.info_20x20;
				m_stateText.Text = string.Format(Res.Connections.TotalRestTemplatesAvailableInCache_1P, templateNames.Length);
			}
			UpdateTemplateListInUI(templateNames);

			if (RestConfigurationsDownloader.Instance.CacheNeedsUpdate)
			{
				DownloadLatestTemplateVersionsAsync();
			}
			else
			{
				// The handler is attached after the list is filled. Filling the list and its
				// default selection therefore do not check the prebuilt radio, but later user
				// selections do. When a download runs, OnDownloadCompleted attaches the handler
				// instead.
				m_templatesComboBox.SelectedIndexChanged += (o, ea) => m_predefinedTemplateRadio.Checked = true;
			}
		}

		/// <summary>
		/// Shows the download icon, hooks FormClosing to cancel the worker, and runs the cache
		/// update off the UI thread. Completion is raised back on the UI thread, so
		/// OnDownloadCompleted can touch controls.
		/// </summary>
		private void DownloadLatestTemplateVersionsAsync()
		{
			m_stateStatusImage.Image = Properties.Resources.download_32x32;
			FormClosing += OnFormClosing;
			m_updateCacheWorker.DoWork += (_, __) => RestConfigurationsDownloader.Instance.UpdateConfigurationsCacheIfNecessary();
			m_updateCacheWorker.RunWorkerCompleted += OnDownloadCompleted;
			m_updateCacheWorker.RunWorkerAsync();
		}

		private void OnDownloadCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			RunWorkerCompletedEventArgs ea = e;
			// A close in progress shows up here as CancellationPending, and then no control is
			// updated.
			if(ea.Cancelled || m_updateCacheWorker.CancellationPending) return;
			
			if(ea.Error == null)
			{
				string[] latestTemplateNames = RestConfigurationsDownloader.Instance.GetNamesOfCachedConfigurations();
				m_stateStatusImage.Image = Properties.Resources.info_20x20;
				m_stateText.Text = string.Format(Res.Connections.RestConfigurationsCacheUpdateSuccess_1P, latestTemplateNames.Length);
				UpdateTemplateListInUI(latestTemplateNames);
				m_templatesComboBox.SelectedIndexChanged += (o, ea2) => m_predefinedTemplateRadio.Checked = true;
			}
			else
			{
				// On failure, clicking either the status image or the text shows the captured
				// error. The list keeps the names loaded at form load.
				m_stateStatusImage.Image = Properties.Resources.erase_16x16;
				m_stateStatusImage.Click += (s, ea2) => UtilsUI.ShowException(ea.Error);
				m_stateText.Text = Res.Connections.FailedRetrieveLatestRestTemplates;
				m_stateText.Click += (s, ea2) => UtilsUI.ShowException(ea.Error);
			}
		}

		/// <summary>
		/// Rebinds the combo box and tries to keep the previous selection by its text. With "A"
		/// selected and a new list ["A","B"], "A" stays selected. If nothing is selected
		/// afterwards, the first entry is chosen. An empty list disables both the combo box and the
		/// prebuilt radio.
		/// </summary>
		void UpdateTemplateListInUI(string[] templateNames)
		{
			string selectedText = m_templatesComboBox.Text;
			m_templatesComboBox.DataSource = templateNames;
			m_templatesComboBox.Text = selectedText;
			if(m_templatesComboBox.SelectedIndex < 0 && templateNames.Length != 0)
			{
				m_templatesComboBox.SelectedIndex = 0;
			}

			m_predefinedTemplateRadio.Enabled = templateNames.Length != 0;
			m_templatesComboBox.Enabled = templateNames.Length != 0;
		}

		public string SelectedConfiguration
		{
			get
			{
				// Null unless the prebuilt radio is checked; otherwise the template name in the
				// combo box.
				if(!m_predefinedTemplateRadio.Checked)
					return null;
				return m_templatesComboBox.Text;
			}
		}

		// Precondition: form has closed with DialogResult.OK
		public CustomConfigStartOption StartOption
		{
			get
			{
				// The radios are tested in this order. When the starter-template radio is checked,
				// none matches and BasicTemplate is returned.
				CustomConfigStartOption startOption = CustomConfigStartOption.BasicTemplate;
				if(m_startWithOpenApiFileRadio.Checked) startOption = CustomConfigStartOption.OpenApiFile;
				else if(m_startWithWsdlSoapFileRadio.Checked) startOption = CustomConfigStartOption.WsdlFile;
				else if(m_startWithDsrFileRadio.Checked) startOption = CustomConfigStartOption.GraphQL;
				else if(m_predefinedTemplateRadio.Checked) startOption = CustomConfigStartOption.PreBuildTemplate;
				else if(m_odataEndpointRadio.Checked) startOption = CustomConfigStartOption.OData;
				return startOption;
			}
		}

		private void OnMoreInfoClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Process.Start("https://docs.example/rest-configuration-templates");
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
			this.m_instructionLabel = new System.Windows.Forms.Label();
			this.m_templatesComboBox = new System.Windows.Forms.ComboBox();
			this.m_cancelBtn = new System.Windows.Forms.Button();
			this.m_okBtn = new System.Windows.Forms.Button();
			this.m_blankTemplateRadio = new System.Windows.Forms.RadioButton();
			this.m_predefinedTemplateRadio = new System.Windows.Forms.RadioButton();
			this.m_updateCacheWorker = new System.ComponentModel.BackgroundWorker();
			this.m_statusStrip = new System.Windows.Forms.StatusStrip();
			this.m_stateIcon = new System.Windows.Forms.ToolStripStatusLabel();
			this.m_stateStatusImage = new System.Windows.Forms.ToolStripStatusLabel();
			this.m_stateText = new System.Windows.Forms.ToolStripStatusLabel();
			this.m_importHelpLink = new System.Windows.Forms.LinkLabel();
			this.m_startWithOpenApiFileRadio = new System.Windows.Forms.RadioButton();
			this.m_startWithWsdlSoapFileRadio = new System.Windows.Forms.RadioButton();
			this.m_startWithDsrFileRadio = new System.Windows.Forms.RadioButton();
			this.m_odataEndpointRadio = new System.Windows.Forms.RadioButton();
			this.m_statusStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_instructionLabel
			// 
			this.m_instructionLabel.AutoSize = true;
			this.m_instructionLabel.Location = new System.Drawing.Point(13, 65);
			this.m_instructionLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.m_instructionLabel.Name = "m_instructionLabel";
			this.m_instructionLabel.Size = new System.Drawing.Size(0, 13);
			this.m_instructionLabel.TabIndex = 2;
			// 
			// m_templatesComboBox
			// 
			this.m_templatesComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
			this.m_templatesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_templatesComboBox.Enabled = false;
			this.m_templatesComboBox.FormattingEnabled = true;
			this.m_templatesComboBox.Location = new System.Drawing.Point(201, 134);
			this.m_templatesComboBox.Name = "m_templatesComboBox";
			this.m_templatesComboBox.Size = new System.Drawing.Size(266, 21);
			this.m_templatesComboBox.TabIndex = 6;
			// 
			// m_cancelBtn
			// 
			this.m_cancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cancelBtn.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_cancelBtn.Location = new System.Drawing.Point(379, 182);
			this.m_cancelBtn.Name = "m_cancelBtn";
			this.m_cancelBtn.Size = new System.Drawing.Size(88, 23);
			this.m_cancelBtn.TabIndex = 11;
			this.m_cancelBtn.Text = global::Language.InlineCSharpStrings.MsgBoxCancel;
			// 
			// m_okBtn
			// 
			this.m_okBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_okBtn.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_okBtn.Location = new System.Drawing.Point(284, 182);
			this.m_okBtn.Name = "m_okBtn";
			this.m_okBtn.Size = new System.Drawing.Size(88, 23);
			this.m_okBtn.TabIndex = 10;
			this.m_okBtn.Text = global::Language.InlineCSharpStrings.MsgBoxOk;
			// 
			// m_blankTemplateRadio
			// 
			this.m_blankTemplateRadio.AutoSize = true;
			this.m_blankTemplateRadio.Checked = true;
			this.m_blankTemplateRadio.Location = new System.Drawing.Point(15, 21);
			this.m_blankTemplateRadio.Name = "m_blankTemplateRadio";
			this.m_blankTemplateRadio.Size = new System.Drawing.Size(249, 17);
			this.m_blankTemplateRadio.TabIndex = 0;
			this.m_blankTemplateRadio.TabStop = true;
			this.m_blankTemplateRadio.Text = global::Language.InlineCSharpStrings.RestMtGetRestConfigBasedOnStarterTemplate;
			this.m_blankTemplateRadio.UseVisualStyleBackColor = true;
			// 
			// m_predefinedTemplateRadio
			// 
			this.m_predefinedTemplateRadio.AutoSize = true;
			this.m_predefinedTemplateRadio.Enabled = false;
			this.m_predefinedTemplateRadio.Location = new System.Drawing.Point(15, 136);
			this.m_predefinedTemplateRadio.Name = "m_predefinedTemplateRadio";
			this.m_predefinedTemplateRadio.Size = new System.Drawing.Size(186, 17);
			this.m_predefinedTemplateRadio.TabIndex = 5;
			this.m_predefinedTemplateRadio.Text = global::Language.InlineCSharpStrings.RestMtGetRestConfigBasedOnPrebuiltTemplate;
			this.m_predefinedTemplateRadio.UseVisualStyleBackColor = true;
			// 
			// m_updateCacheWorker
			// 
			this.m_updateCacheWorker.WorkerSupportsCancellation = true;
			// 
			// m_statusStrip
			// 
			this.m_statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_stateIcon,
            this.m_stateStatusImage,
            this.m_stateText});
			this.m_statusStrip.Location = new System.Drawing.Point(0, 216);
			this.m_statusStrip.Name = "m_statusStrip";
			this.m_statusStrip.Size = new System.Drawing.Size(479, 22);
			this.m_statusStrip.SizingGrip = false;
			this.m_statusStrip.TabIndex = 0;
			this.m_statusStrip.Text = "statusStrip1";
			// 
			// m_stateIcon
			// 
			this.m_stateIcon.Name = "m_stateIcon";
			this.m_stateIcon.Size = new System.Drawing.Size(10, 17);
			this.m_stateIcon.Text = " ";
			// 
			// m_stateStatusImage
			// 
			this.m_stateStatusImage.Name = "m_stateStatusImage";
			this.m_stateStatusImage.Size = new System.Drawing.Size(56, 17);
			this.m_stateStatusImage.Text = "            ";
			// 
			// m_stateText
			// 
			this.m_stateText.Name = "m_stateText";
			this.m_stateText.Size = new System.Drawing.Size(225, 17);
			this.m_stateText.Text = global::Language.InlineCSharpStrings.LookingForLatestRestTemplates;
			// 
			// m_importHelpLink
			// 
			this.m_importHelpLink.AutoSize = true;
			this.m_importHelpLink.Location = new System.Drawing.Point(34, 159);
			this.m_importHelpLink.Name = "m_importHelpLink";
			this.m_importHelpLink.Size = new System.Drawing.Size(423, 13);
			this.m_importHelpLink.TabIndex = 7;
			this.m_importHelpLink.TabStop = true;
			this.m_importHelpLink.Text = global::Language.InlineCSharpStrings.RestMtViewerViaBrowserLabelCaption;
			this.m_importHelpLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnMoreInfoClicked);
			// 
			// m_startWithOpenApiFileRadio
			// 
			this.m_startWithOpenApiFileRadio.AutoSize = true;
			this.m_startWithOpenApiFileRadio.Location = new System.Drawing.Point(15, 44);
			this.m_startWithOpenApiFileRadio.Name = "m_startWithOpenApiFileRadio";
			this.m_startWithOpenApiFileRadio.Size = new System.Drawing.Size(259, 17);
			this.m_startWithOpenApiFileRadio.TabIndex = 1;
			this.m_startWithOpenApiFileRadio.Text = global::Language.InlineCSharpStrings.RestMtGetRestConfigBasedOnOpenApiDocumentAccessibleViaHttp;
			this.m_startWithOpenApiFileRadio.UseVisualStyleBackColor = true;
			// 
			// m_startWithWsdlSoapFileRadio
			// 
			this.m_startWithWsdlSoapFileRadio.AutoSize = true;
			this.m_startWithWsdlSoapFileRadio.Location = new System.Drawing.Point(15, 67);
			this.m_startWithWsdlSoapFileRadio.Name = "m_startWithWsdlSoapFileRadio";
			this.m_startWithWsdlSoapFileRadio.Size = new System.Drawing.Size(238, 17);
			this.m_startWithWsdlSoapFileRadio.TabIndex = 2;
			this.m_startWithWsdlSoapFileRadio.Text = global::Language.InlineCSharpStrings.RestMtGetRestConfigBasedOnWsdlDocumentAccessibleViaHttp;
			this.m_startWithWsdlSoapFileRadio.UseVisualStyleBackColor = true;
			// 
			// m_startWithDsrFileRadio
			// 
			this.m_startWithDsrFileRadio.AutoSize = true;
			this.m_startWithDsrFileRadio.Location = new System.Drawing.Point(15, 90);
			this.m_startWithDsrFileRadio.Name = "m_startWithDsrFileRadio";
			this.m_startWithDsrFileRadio.Size = new System.Drawing.Size(191, 17);
			this.m_startWithDsrFileRadio.TabIndex = 3;
			this.m_startWithDsrFileRadio.Text = global::Language.InlineCSharpStrings.RestMtGetRestConfigBasedOnDsrDatasource;
			this.m_startWithDsrFileRadio.UseVisualStyleBackColor = true;
			// 
			// m_odataEndpointRadio
			// 
			this.m_odataEndpointRadio.AutoSize = true;
			this.m_odataEndpointRadio.Location = new System.Drawing.Point(15, 113);
			this.m_odataEndpointRadio.Name = "m_odataEndpointRadio";
			this.m_odataEndpointRadio.Size = new System.Drawing.Size(180, 17);
			this.m_odataEndpointRadio.TabIndex = 4;
			this.m_odataEndpointRadio.Text = "Get REST configuration based on OData feed";
			this.m_odataEndpointRadio.UseVisualStyleBackColor = true;
			// 
			// RestConfigurationTemplateChooserForm
			// 
			this.CancelButton = this.m_cancelBtn;
			this.ClientSize = new System.Drawing.Size(479, 238);
			this.Controls.Add(this.m_odataEndpointRadio);
			this.Controls.Add(this.m_startWithDsrFileRadio);
			this.Controls.Add(this.m_startWithWsdlSoapFileRadio);
			this.Controls.Add(this.m_startWithOpenApiFileRadio);
			this.Controls.Add(this.m_importHelpLink);
			this.Controls.Add(this.m_statusStrip);
			this.Controls.Add(this.m_predefinedTemplateRadio);
			this.Controls.Add(this.m_blankTemplateRadio);
			this.Controls.Add(this.m_cancelBtn);
			this.Controls.Add(this.m_okBtn);
			this.Controls.Add(this.m_instructionLabel);
			this.Controls.Add(this.m_templatesComboBox);
			this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RestConfigurationTemplateChooserForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "REST Configuration Starter";
			this.Load += new System.EventHandler(this.OnFormLoad);
			this.m_statusStrip.ResumeLayout(false);
			this.m_statusStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Hooked only once a download has started. It asks the worker to cancel so
		/// OnDownloadCompleted leaves the controls alone.
		/// </summary>
		private void OnFormClosing(object sender, FormClosingEventArgs e)
		{
			if (m_updateCacheWorker.IsBusy)
			{
				m_updateCacheWorker.CancelAsync();
			}
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label m_instructionLabel;
		private System.Windows.Forms.ComboBox m_templatesComboBox;
		private System.Windows.Forms.Button m_cancelBtn;
		private System.Windows.Forms.Button m_okBtn;
		private System.Windows.Forms.RadioButton m_blankTemplateRadio;
		private System.Windows.Forms.RadioButton m_predefinedTemplateRadio;
		/// <summary>
		/// Runs the cache update. It supports cancellation, which OnFormClosing requests.
		/// </summary>
		private System.ComponentModel.BackgroundWorker m_updateCacheWorker;
		private System.Windows.Forms.StatusStrip m_statusStrip;
		private System.Windows.Forms.ToolStripStatusLabel m_stateIcon;
		private System.Windows.Forms.ToolStripStatusLabel m_stateStatusImage;
		private System.Windows.Forms.ToolStripStatusLabel m_stateText;
		private System.Windows.Forms.LinkLabel m_importHelpLink;
		private System.Windows.Forms.RadioButton m_startWithOpenApiFileRadio;
		private System.Windows.Forms.RadioButton m_startWithWsdlSoapFileRadio;
		private System.Windows.Forms.RadioButton m_startWithDsrFileRadio;
		private System.Windows.Forms.RadioButton m_odataEndpointRadio;
	}
}
