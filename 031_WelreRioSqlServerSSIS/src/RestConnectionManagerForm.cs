/*
 * Runs the dialog that edits a REST connection: LoadProperties copies the connection's settings
 * into the controls on the Custom, Settings, Networking and Security tabs, and StoreProps writes
 * them back; the test and browse buttons also call StoreProps. The parameter grid is central: row
 * 0 always holds the authentication choice combo, and RecreateUserAuthenticationParameters
 * rebuilds every row below it from the selected authentication element, either as a fixed
 * token-store layout or as one row per user parameter. Values typed under each authentication
 * choice are cached in m_dRealmValues, so switching to another choice and back refills them.
 * Selecting a configuration in the combo reloads the endpoint, title, help and grid, and the
 * configuration editor button replaces the embedded configuration and then runs the same grid
 * rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Resources;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Jurassic.Library;
using WelreRio.Rest;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed partial class RestConnectionManagerForm : BaseConnectionForm<Connection>
	{
		/// <summary>
		/// Holds the fallback configuration name, the window title format, and the display text of
		/// the first combo entry, which stands for an embedded (custom) configuration rather than a
		/// file.
		/// </summary>
		static class Consts
		{
			public const string DefaultName = "REST";
			public const string RestTitle_1P = "{0} Connection Manager";
			public const string CustomConfiguration = "{ Custom }";
		}

		/// <summary>
		/// Static handoff to the next form that loads: the load handler types this name into the
		/// configuration combo, disables the combo and clears the field, so only one form instance
		/// uses it.
		/// </summary>
		public static string NewConfigurationToSelectOnLoad;

		/// <summary>
		/// Display strings of the certificate location combo, in this order, so index 0 (file) is
		/// the default. StoreProps, IsValid and the location change handler compare the combo text
		/// against these same resource strings.
		/// </summary>
		readonly string[] certLocationTypes = new string[] { Res.Connections.CertLocationFile, Res.Connections.CertLocationCurrentUser, Res.Connections.CertLocationLocalMachine };
		/// <summary>
		/// Matches one unresolved placeholder: two opening braces, one or more characters that are
		/// not a closing brace, then two closing braces. Used to color placeholders in the base URL
		/// box, to select one on double click, and to reject a URL that still contains one.
		/// </summary>
		static readonly Regex regEx = new Regex(@"(\{\{[^\}\}]+\}\})", RegexOptions.Compiled);
		/// <summary>
		/// Name of the configuration now loaded, set only in SetNewConfiguration; IsValid requires
		/// a loaded token's configuration entry to equal it.
		/// </summary>
		string currentConfigurationName = string.Empty;
		/// <summary>
		/// Combo text as it was after the last selection change; used to restore the combo after a
		/// failed load, or when focus leaves while the typed text matches no item.
		/// </summary>
		string selectedConfiguration = string.Empty;

		/// <summary>
		/// XML of the embedded configuration. It is kept in step with m_configuration, its parsed
		/// form, and the two are always reassigned together.
		/// </summary>
		string m_configXml;
		/// <summary>
		/// Parsed embedded configuration. It stays null until a custom configuration is loaded from
		/// the connection, from the basic template or from a chosen template.
		/// </summary>
		WelreRio.Rest.Configuration.ConnectionManager m_configuration;
		/// <summary>
		/// Editor location handed back by the configuration editor mediator. It is passed into the
		/// next edit and reset to null when an edit is cancelled.
		/// </summary>
		RestConfigPagePath m_path;
		/// <summary>
		/// Help address from the current configuration. When it is null, the help button uses the
		/// product help pages instead.
		/// </summary>
		string m_strHelpURL;
		/// <summary>
		/// Per-choice cache of user parameter values: the key is the authentication choice name and
		/// the value maps parameter names to the last values in the grid. It is reset to null
		/// whenever a configuration is selected.
		/// </summary>
		Dictionary<string, NameValueCollection> m_dRealmValues;
		/// <summary>
		/// Set while cached values are written back into the grid, so that CellValueChanged does
		/// not save the half-restored rows over the cache.
		/// </summary>
		bool m_bIgnoreCellValueChange;
		/// <summary>
		/// Reentrancy guard for ColorServerHostText. That method changes selection and color in the
		/// rich text box, which can raise TextChanged again.
		/// </summary>
		bool m_bColoringServer;

		/// <summary>
		/// User configuration expression of the connection manager. It is read in the constructor
		/// and replaced only when the expression dialog returns OK.
		/// </summary>
		internal string UserConfigurationExpression { get; set; }

		/// <summary>
		/// The expression is read from the connection manager before any controls exist. The
		/// designer controls are then built, row 0 is added to the grid, and the certificate tab is
		/// wired up. Button images are assigned at runtime and then scaled for the current DPI.
		/// </summary>
		public RestConnectionManagerForm(Microsoft.SqlServer.Dts.Runtime.ConnectionManager cm, System.IServiceProvider serviceProvider) : 
			base(Res.Connections.RestIcon, 
				string.Format(Res.Connections.RestBanner_1P, Consts.DefaultName), 
				BaseForm.OnLoadHandling.None, 
				cm, 
				serviceProvider)
		{
			UserConfigurationExpression = cm.GetExpression(Connection.PropertyExpressionUserConfiguration);
			InitializeComponent();
			Initialize();
			IntializeExtraCertsSetting();
			btnConfig.Text = string.Empty;
			btnConfig.Image = Properties.Resources.Editor.ToBitmap();
			btnBrowseFiles.Image = new Bitmap(Res.FileTransferUI.Dir.ToBitmap(), 16, 16);
			toolTip.SetToolTip(btnBrowseFiles, "Browse sharepoint url");
			ScaleByDpi();

			HighDpiHelper.AdjustButtonImageDpiScale(btnConfig);
			HighDpiHelper.AdjustButtonImageDpiScale(btnAuthHelp);
			HighDpiHelper.AdjustButtonImageDpiScale(btnBrowseFiles);
		}

		/// <summary>
		/// Reads and writes the authentication choice in grid cell [1,0]. When a list is bound, the
		/// setter silently ignores a name that is not in it. Example: list {Basic, OAuth} and value
		/// Token leaves the current choice. When no list is bound, any value is written.
		/// </summary>
		public string Authentication
		{
			get { return Convert.ToString(dgvCustomConfigParams[1, 0].Value); }
			set
			{
				List<string> ls = AuthenticationCell().DataSource as List<string>;
				if (ls != null && !ls.Contains(value))
					return;
				dgvCustomConfigParams[1, 0].Value = value;
			}
		}

		/// <summary>
		/// Initialize replaces row 0, column 1 with a combo cell and nothing swaps it out again, so
		/// this cast holds for the form's lifetime.
		/// </summary>
		DataGridViewComboBoxCell AuthenticationCell()
		{
			return (DataGridViewComboBoxCell)dgvCustomConfigParams[1, 0];
		}

		/// <summary>
		/// The token accessors address fixed rows 1 to 5. They mean what their names say only in
		/// the token-store layout: 1 store type, 2 token file, 3 token id, 4 password, 5 hidden
		/// connection string. In the user-parameter layout the same indexes hold ordinary user
		/// parameters.
		/// </summary>
		public string TokenStoreType
		{
			get { return Convert.ToString(dgvCustomConfigParams[1, 1].Value); }
			set { dgvCustomConfigParams[1, 1].Value = value; }
		}

		public string TokenFile
		{
			get { return Convert.ToString(dgvCustomConfigParams[1, 2].Value); }
			set { dgvCustomConfigParams[1, 2].Value = value; }
		}

		public string TokenId
		{
			get { return Convert.ToString(dgvCustomConfigParams[1, 3].Value); }
			set { dgvCustomConfigParams[1, 3].Value = value; }
		}

		public string TokenPwd
		{
			get { return Convert.ToString(dgvCustomConfigParams[1, 4].Value); }
			set { dgvCustomConfigParams[1, 4].Value = value; }
		}

		/// <summary>
		/// Row 5 is added hidden, so the database connection string travels with the grid without
		/// being shown. It is filled from the database token and authorization dialogs.
		/// </summary>
		public string TokenConnectionString
		{
			get { return Convert.ToString(dgvCustomConfigParams[1, 5].Value); }
			set { dgvCustomConfigParams[1, 5].Value = value; }
		}

		/// <summary>
		/// Creates row 0 with a flat combo cell for the authentication choice. The row starts
		/// hidden; LoadConfigurationAuthentication shows it only when the configuration offers more
		/// than one authentication element.
		/// </summary>
		void Initialize()
		{
			DataGridViewRow row = dgvCustomConfigParams.Rows[dgvCustomConfigParams.Rows.Add()];
			row.Cells[0].Value = Res.Connections.ConfigParameterAuth;
			DataGridViewComboBoxCell cc2 = new DataGridViewComboBoxCell();
			cc2.FlatStyle = FlatStyle.Flat;
			row.Cells[1] = cc2;
			row.Visible = false;
		}

		/// <summary>
		/// The location combo is filled and set to index 0 before its handler is attached, so this
		/// first selection does not clear anything. The store combo's handler is attached before
		/// its list of StoreName values is bound, while the thumbprint is still empty.
		/// </summary>
		void IntializeExtraCertsSetting()
		{
			cbClientCertificatesLoc.Items.AddRange(certLocationTypes);
			cbClientCertificatesLoc.SelectedIndex = 0;
			cbClientCertificatesLoc.SelectedIndexChanged += new EventHandler(this.cmbCertStorageChanged);
			cbCertificateStore.SelectedIndexChanged += new EventHandler(this.cmbCertStoreNameChanged);
			cbCertificateStore.DataSource = Enum.GetValues(typeof(System.Security.Cryptography.X509Certificates.StoreName));
			btnCertificateBrowse.Click += new EventHandler(this.btnCertificateBrowse_Click);
			btnClientCertificteSelect.Click += new EventHandler(this.btnClientCertificteSelect_Click);
		}


		/// <summary>
		/// The combo items must exist before LoadProperties runs. GetConfigurationName searches
		/// them, and setting the combo text to an item's display text selects that item. The
		/// selection raises SelectedIndexChanged, which rebuilds the grid before the saved values
		/// are written into it.
		/// </summary>
		void RestConnectionManagerForm_Load(object sender, EventArgs e)
		{
			LoadConfigurationsComboBox();
			LoadProperties();

			// set up new configuration to select, if any
			if (NewConfigurationToSelectOnLoad != null)
			{
				// Disabling the combo pins the new configuration for this dialog. Clearing the
				// static keeps the next form that opens from picking it up again.
				this.cbConfiguration.Text = NewConfigurationToSelectOnLoad;
				this.cbConfiguration.Enabled = false;
				NewConfigurationToSelectOnLoad = null;
			}
		}

		/// <summary>
		/// Edits the embedded configuration. While it is still the unchanged basic template, a
		/// chooser first offers an OpenAPI or WSDL import, a GraphQL or OData template, or a
		/// prebuilt template; cancelling any step returns with nothing changed. The result then
		/// goes through the configuration editor and is serialized into the connection. The title,
		/// help, endpoint, authentication list and parameter rows are refreshed afterwards.
		/// </summary>
		void btnConfig_Click(object sender, EventArgs e)
		{
			RestConfigurationEditMediator mediator = new RestConfigurationEditMediator(m_serviceProvider);

			// load configuration
			CustomConfigStartOption startOption = CustomConfigStartOption.BasicTemplate;
			// The chooser runs only when the XML text equals the basic template exactly. After any
			// saved change, later clicks go straight to the editor.
			if (m_configXml == Connection.ReadBasicConfigurationXml())
			{
				using (RestConfigurationTemplateChooserForm chooser = new RestConfigurationTemplateChooserForm())
				{
					if (chooser.ShowDialog() != DialogResult.OK)
						return;

					switch (startOption = chooser.StartOption)
					{
						// The import wizard works on state built from the current configuration
						// and leaves ModifiedConfiguration null when the user cancels. In that
						// case the click ends and both configuration fields keep their old values.
						case CustomConfigStartOption.OpenApiFile:
							// load OpenAPI schema
							var openApiState = ImporterStateFactory.CreateImporterState<WelreRio.Rest.Importer.OpenApi.OpenApiAdapter, WelreRio.Rest.Importer.OpenApi.OpenApiValidator>(Connection.LoadXmlConfiguration(m_configXml));
							mediator.StartOpenApiImportWizard(openApiState, this, false);
							if (openApiState.ModifiedConfiguration == null)
								return; // user cancelled configuration
							m_configuration = openApiState.ModifiedConfiguration;
							m_configXml = openApiState.ModifiedConfigurationXml;
							break;

						case CustomConfigStartOption.WsdlFile:
							// load WSDL schema
							var wsdlState = ImporterStateFactory.CreateImporterState<WelreRio.Rest.Importer.Wsdl.WsdlAdapter, WelreRio.Rest.Importer.Wsdl.WsdlValidator>(Connection.LoadXmlConfiguration(m_configXml));
							mediator.StartWsdlImportWizard(wsdlState, this, false);
							if (wsdlState.ModifiedConfiguration == null)
								return; // user cancelled configuration
							m_configuration = wsdlState.ModifiedConfiguration;
							m_configXml = wsdlState.ModifiedConfigurationXml;
							break;

						// The template is parsed and then serialized again, so m_configXml holds
						// the serializer's output rather than the raw template text, the same form
						// that later SerializeConfiguration calls produce.
						case CustomConfigStartOption.GraphQL:
							{
								startOption = CustomConfigStartOption.GraphQL;
								var xml = Connection.ReadGraphQLConfigurationXml();
								m_configuration = Connection.LoadXmlConfiguration(xml);
								m_configXml = Connection.SerializeConfiguration(m_configuration);
								break;
							}

						case CustomConfigStartOption.OData:
							{
								startOption = CustomConfigStartOption.OData;
								var xml = Connection.ReadODataConfigurationXml();
								m_configuration = Connection.LoadXmlConfiguration(xml);
								m_configXml = Connection.SerializeConfiguration(m_configuration);
								break;
							}

						// The prebuilt template is read from the downloader's cache by the path
						// the chooser returns. A read or parse failure is reported with that path
						// and ends the click.
						case CustomConfigStartOption.PreBuildTemplate:
							{
								startOption = CustomConfigStartOption.PreBuildTemplate;

								string path = chooser.SelectedConfiguration;

								try
								{
									string xml = RestConfigurationsDownloader.Instance.GetCachedConfigurationContent(path);
									m_configuration = Connection.LoadXmlConfiguration(xml);
									m_configXml = Connection.SerializeConfiguration(m_configuration);
								}
								catch (Exception ex)
								{
									UtilsUI.ShowException(string.Format(Res.Connections.FailedLoadRestTemplateForService_1P, path), ex);
									return;
								}

								break;
							}
					}
				}
			}

			// preserve last service endpoint
			bool endPointByConfiguration = m_configuration.Service.EndPoint == tbServerHost.Text;

			// show the configuration editor
			if (mediator.ShowConfigurationEditorForm(this, m_configuration, m_path) != DialogResult.OK)
			{
				// On cancel, the configuration is rebuilt from the mediator's original XML and the
				// stored editor path is dropped. Editing an existing configuration stops here. A
				// template chosen in this same click goes on and is saved even though the editor
				// was cancelled.
				m_configXml = mediator.OriginalConfigXml;
				m_configuration = Connection.LoadXmlConfiguration(m_configXml);
				m_path = null;


				// an existing configuration was not changed, so there is nothing we need to save in the Connection Manager
				if (startOption == CustomConfigStartOption.BasicTemplate)
					return;
			}

			// store last path
			m_path = mediator.CurrentPath;

			// The configuration is serialized after editing and stored in the connection as
			// embedded XML.
			m_configXml = Connection.SerializeConfiguration(m_configuration);
			m_connection.Configuration = m_configXml;


			// set new configuration in name and RTB
			SetNewConfiguration(m_configuration.Name);
			// The endpoint is copied from the configuration only when the box was empty or,
			// checked before editing, still showed the old configuration's endpoint, so a URL the
			// user typed survives. Example: box "old/api" equal to the old endpoint, new endpoint
			// "new/api": the box becomes "new/api".
			m_strHelpURL = m_configuration.Help;
			if (!string.IsNullOrEmpty(m_configuration.Service.EndPoint) && (endPointByConfiguration || string.IsNullOrEmpty(tbServerHost.Text)))
				tbServerHost.Text = m_configuration.Service.EndPoint;

			try
			{
				// The value-changed handler is detached while the authentication list is reloaded,
				// so assigning the combo value does not start a rebuild partway through. The
				// finally block reattaches it, and the rebuild below then runs once.
				dgvCustomConfigParams.CellValueChanged -= new DataGridViewCellEventHandler(dgvCustomConfigParams_CellValueChanged);

				// update authentication
				LoadConfigurationAuthentication(m_configuration);
			}
			finally
			{
				dgvCustomConfigParams.CellValueChanged += new DataGridViewCellEventHandler(dgvCustomConfigParams_CellValueChanged);
			}

			// Rows are rebuilt for the current choice first; then only their empty cells are
			// refilled from the per-choice cache.
			RecreateUserAuthenticationParameters();
			ReloadSavedUserAuthenticationParameterValues();

			// apply new UI
			UpdateUIForAuthenticationSchemaVersion(m_configuration);
		}

		/// <summary>
		/// Shows the documentation for the selected authentication. The first non-empty text wins,
		/// in this order: the authorized token request, the token request itself, then the
		/// authentication element.
		/// </summary>
		void btnAuthHelp_Click(object sender, EventArgs e)
		{
			WelreRio.Rest.Configuration.Authentication auth = GetConfigurationAuthentication();
			if (auth == null)
				return;

			// prefer the token documentation, then the authentication documentation
			string strDoc = string.Empty;
			if (auth.Token != null)
			{
				if (auth.Token.Authorized != null)
					strDoc = auth.Token.Authorized.Documentation;
				if (string.IsNullOrEmpty(strDoc))
					strDoc = ((WelreRio.Rest.Configuration.RestRequest)auth.Token).Documentation;
			}
			if (string.IsNullOrEmpty(strDoc))
				strDoc = auth.Documentation;

			DocUtils.DisplayDocumentation(strDoc);
		}

		/// <summary>
		/// Recolors placeholders on every edit; the guard flag in ColorServerHostText stops its own
		/// formatting changes from recursing.
		/// </summary>
		void tbServerHost_TextChanged(object sender, EventArgs e)
		{
			ColorServerHostText();
		}

		/// <summary>
		/// The character index is taken from the click point at once, but the selection is posted
		/// through BeginInvoke. That runs it after the control has finished its own double-click
		/// handling, so the placeholder selection is the one that remains.
		/// </summary>
		void tbServerHost_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			int position = tbServerHost.GetCharIndexFromPosition(e.Location);
			BeginInvoke(new Action(() =>
				{
					SelectExpressionAt(position);
				}));
		}

		/// <summary>
		/// Colors each placeholder dark magenta and the rest of the text in the window text color,
		/// then restores the caret and selection. With no placeholder, URL detection is turned back
		/// on, and the color is reset only if detection had been off. With placeholders, URL
		/// detection is turned off first.
		/// </summary>
		void ColorServerHostText()
		{
			if (m_bColoringServer)
				return;
			m_bColoringServer = true;

			try
			{
				// The user's selection is saved because coloring works by selecting ranges; it is
				// restored after the coloring.
				int a = tbServerHost.SelectionStart;
				int b = tbServerHost.SelectionLength;

				// if there are no expressions detected remove URL detection due to its weird behavior with commas (saves them as links)
				if (!regEx.IsMatch(tbServerHost.Text))
				{
					if (!tbServerHost.DetectUrls)
					{
						tbServerHost.SelectAll();
						tbServerHost.SelectionColor = SystemColors.WindowText;

						tbServerHost.Select(a, b);

						tbServerHost.DetectUrls = true;
					}
					return;
				}

				// make sure Url detection is off
				if (tbServerHost.DetectUrls)
					tbServerHost.DetectUrls = false;

				// remove previous color
				tbServerHost.SelectAll();
				tbServerHost.SelectionColor = SystemColors.WindowText;

				foreach (Match m in regEx.Matches(tbServerHost.Text))
				{
					tbServerHost.Select(m.Index, m.Length);
					tbServerHost.SelectionColor = Color.DarkMagenta;
				}

				tbServerHost.Select(a, b);

				// With an empty selection this sets the insertion color at the caret, so text
				// typed right after a placeholder is not magenta.
				if (b == 0)
					tbServerHost.SelectionColor = SystemColors.WindowText;
			}
			finally
			{
				m_bColoringServer = false;
			}
		}

		/// <summary>
		/// Selects the whole placeholder that contains the character index; a position in plain
		/// text changes nothing. Example: in "a/{{id}}/b" index 4 falls in the match at 2 with
		/// length 6, covering 2 to 7, so those six characters are selected.
		/// </summary>
		void SelectExpressionAt(int pos)
		{
			foreach (Match m in regEx.Matches(tbServerHost.Text))
				if (pos >= m.Index && pos < m.Index + m.Length)
				{
					tbServerHost.Select(m.Index, m.Length);
					return;
				}
		}

		/// <summary>
		/// Returns false with a message when the base URL is empty or still contains a placeholder;
		/// the message names the first placeholder found. Also called before authorizing a token.
		/// </summary>
		bool ValidateFTPServerHost(out string strError)
		{
			strError = string.Empty;

			if (string.IsNullOrEmpty(tbServerHost.Text))
				strError = Res.Connections.InvalidServerHost;
			else
			{
				Match m = regEx.Match(tbServerHost.Text);
				if (m.Success)
					strError = string.Format(Res.Connections.InvalidServerHostPlaceholder_1P, m.Value);

			}

			return string.IsNullOrEmpty(strError);
		}


		/// <summary>
		/// F1 goes to the same handler as the Help button and is marked as handled.
		/// </summary>
		protected override void OnHelpRequested(HelpEventArgs args)
		{
			btnHelp_Click(null, EventArgs.Empty);
			args.Handled = true;
		}

		/// <summary>
		/// The configuration's own help address is used only on the Custom tab. On other tabs, or
		/// without one, the product help home is used, with a suffix added for the Settings or
		/// Networking tab. The Security tab gets the home page alone.
		/// </summary>
		protected override void btnHelp_Click(object sender, EventArgs e)
		{
			string strTopic;

			if (m_strHelpURL != null && tabControl.SelectedTab == tabCustomConfigurations)
				strTopic = m_strHelpURL;
			else
			{
				strTopic = Res.Connections.RestHelpHomeURL;

				if (tabControl.SelectedTab == tabSettings)
					strTopic += Res.Connections.RestHelpSettingsURL;
				else if (tabControl.SelectedTab == tabProxy)
					strTopic += Res.Connections.RestHelpNetworkingURL;
			}

			UtilsUI.OpenProductHelpTopicOnline(strTopic);
		}


		/// <summary>
		/// Reports only the first failing rule, checked in this order: a configuration is chosen,
		/// the base URL is present and has no placeholder, the authentication inputs are complete,
		/// the client certificate settings work. A missing configuration is a hard error. Any other
		/// error asks whether to save anyway, and only a No answer blocks closing. Either way, the
		/// offending tab and control get focus.
		/// </summary>
		protected override bool IsValid()
		{
			string strError = string.Empty;
			Control badControl = null;
			TabPage badTab = null;
			bool bMandatoryError = false;

			// validate main tab inputs
			if (string.IsNullOrEmpty(cbConfiguration.Text) || cbConfiguration.SelectedItem == null)
			{
				// Typed text that matches no combo item leaves SelectedItem null and is treated as
				// no configuration.
				badControl = cbConfiguration;
				badTab = tabCustomConfigurations;

				strError = Res.Connections.InvalidConfiguration;
				bMandatoryError = true;
			}
			else if (string.IsNullOrEmpty(tbServerHost.Text))
			{
				badControl = tbServerHost;
				badTab = tabCustomConfigurations;

				strError = Res.Connections.InvalidServerHost;
			}
			else if (!ValidateFTPServerHost(out strError))
			{
				badControl = tbServerHost;
				badTab = tabCustomConfigurations;
			}
			else if (m_connection.GetConfiguration().Authentication != null)
			{
				// In the token-store layout the required field depends on the store type: a file
				// for File, a token id for the database store, and a password for both. The token
				// is then actually loaded with that password, and its configuration entry must
				// equal the current configuration name. Any load failure's message becomes the
				// error.
				if (IsTokenStoreUI())
				{
					// custom related token validation
					if (TokenStoreType == Res.Connections.TokenTypeFile && string.IsNullOrEmpty(TokenFile))
					{
						badControl = dgvCustomConfigParams;
						badTab = tabCustomConfigurations;
						strError = Res.Connections.InvalidTokenFile;
					}
					else if (TokenStoreType == Res.Connections.TokenTypeDatabase && string.IsNullOrEmpty(TokenId))
					{
						badControl = dgvCustomConfigParams;
						badTab = tabCustomConfigurations;
						strError = Res.Connections.InvalidTokenName;
					}
					else if (string.IsNullOrEmpty(TokenPwd))
					{
						badControl = dgvCustomConfigParams;
						badTab = tabCustomConfigurations;
						strError = Res.Connections.InvalidTokenPwd;
					}
					else
					{
						try
						{
							// The database token id is shown in the grid as built by
							// Utils.AppendServerHost and is passed through Utils.ExtractTokenId
							// before loading, the same way StoreProps stores it.
							var jsObj = TokenStoreType == Res.Connections.TokenTypeFile ? 
								m_connection.LoadToken(TokenFile, TokenPwd, false) :
								m_connection.LoadDatabaseToken(TokenConnectionString, Utils.ExtractTokenId(TokenId), TokenPwd);

							if (Convert.ToString(jsObj[Connection.Consts.ConfigItem]) != currentConfigurationName)
								throw new Exception(string.Format(Res.Connections.DifferentConfigurationInTokenFile_2P, jsObj[Connection.Consts.ConfigItem], currentConfigurationName));

						}
						catch (Exception ex)
						{
							badControl = dgvCustomConfigParams;
							badTab = tabCustomConfigurations;
							strError = ex.Message;
						}
					}
				}
				else
				{
					// check all user parameters
					foreach (DataGridViewRow row in dgvCustomConfigParams.Rows)
						if (dgvCustomConfigParams.Rows.IndexOf(row) != 0)
							if (string.IsNullOrEmpty((string)row.Cells[1].Value))
							{
								// The check stops at the first empty value row below row 0 that
								// needs reporting. An empty optional parameter is skipped with
								// continue. A required one reports its documentation text, and a
								// row without a parameter tag reports its name.
								badControl = dgvCustomConfigParams;
								badTab = tabCustomConfigurations;

								WelreRio.Rest.Configuration.UserParameter p = (WelreRio.Rest.Configuration.UserParameter)row.Cells[2].Tag;
								if (p != null)
								{
									if (!Connection.IsRequiredParameter(p))
										continue;

									strError = p.Documentation;
								}
								else
									strError = string.Format(Res.Connections.ParameterNotSpecified_1P, row.Cells[0].Value);

								break;
							}
				}
			}
			// Certificate checks run only when all earlier checks passed, so at most one error
			// message is shown.
			if (string.IsNullOrEmpty(strError))
			{
				// validate security inputs
				try
				{
					// The certificate file is opened with the password only to prove that both are
					// usable; the resulting object is discarded.
					if (cbClientCertificatesLoc.Text == Res.Connections.CertLocationFile)
					{
						if (!string.IsNullOrWhiteSpace(txCertificateLocation.Text))
							new System.Security.Cryptography.X509Certificates.X509Certificate2(txCertificateLocation.Text, txCertificatePass.Text);
					}
				}
				catch (Exception ex)
				{
					badControl = txCertificateLocation;
					badTab = tabSecurity;

					strError = ex.Message;
				}


				// For store locations the thumbprint must match exactly one certificate in the
				// chosen store, both zero and several are errors. An empty thumbprint skips the
				// check.
				if (cbClientCertificatesLoc.Text == Res.Connections.CertLocationCurrentUser || cbClientCertificatesLoc.Text == Res.Connections.CertLocationLocalMachine)
				{
					if (!string.IsNullOrWhiteSpace(txCertificateThumbprint.Text))
					{
						System.Security.Cryptography.X509Certificates.StoreLocation sl = cbClientCertificatesLoc.Text == Res.Connections.CertLocationCurrentUser ?
							System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser :
							System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine;

						System.Security.Cryptography.X509Certificates.X509Store store = new System.Security.Cryptography.X509Certificates.X509Store((System.Security.Cryptography.X509Certificates.StoreName)cbCertificateStore.SelectedItem, sl);
						store.Open(System.Security.Cryptography.X509Certificates.OpenFlags.ReadOnly);
						var findColl = store.Certificates.Find(System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, txCertificateThumbprint.Text, false);
						store.Close();

						if (findColl.Count == 0)
						{
							badControl = txCertificateThumbprint;
							badTab = tabSecurity;

							strError = Res.Connections.NoCertificateFound;
						}
						else if (findColl.Count > 1)
						{
							badControl = txCertificateThumbprint;
							badTab = tabSecurity;

							strError = Res.Connections.MoreThanOneCertificateFound;
						}
					}
				}
			}

			// A No answer sets the flag, so the method returns false and closing is blocked. A Yes
			// leaves it false, and the incomplete settings are accepted.
			if (!string.IsNullOrEmpty(strError))
			{
				if (bMandatoryError)
					MessageBox.Show(strError, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				else
					bMandatoryError = DialogResult.No == MessageBox.Show(
						string.Format(Res.Connections.AskToSaveIncompleteSettings_1P, strError),
						this.Text,
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Warning);

				tabControl.SelectedTab = badTab;
				badControl.Focus();
			}

			return !bMandatoryError;
		}

		/// <summary>
		/// Writes the controls into the connection, then tests on an independent connection built
		/// from that connection string. The connection string captured before StoreProps is
		/// assigned back in finally. A configuration without a test endpoint only shows an info
		/// message.
		/// </summary>
		async void btnTest_Click(object sender, EventArgs e)
		{
			string strSavedHost = m_connection.ConnectionString;

			try
			{
				StoreProps();

				// verify that test endpoint is defined
				if (!m_connection.HasTestEndpoint())
				{
					UtilsUI.ShowInfo(Res.Connections.NoTestEndpointSpecified);
					return;
				}

				// make sure we are not using the same connection
				m_connection.RetainSameConnection = false;

				// test
				Connection independentConnection = (Connection)UtilsUI.AcquireIndependentConnection(ConnectionManager);
				independentConnection.ConnectionString = m_connection.m_connectionString;
				// The first delegate connects and sends the test request, and the second closes
				// the connection. Both are handed to UtilsUI.TestConnection together with the
				// button.
				await UtilsUI.TestConnection(btnTest,
					() =>
					{
						independentConnection.Connect();
						independentConnection.SendTestRequest();
					},
					() =>
					{
						independentConnection.Close();
					}
					);
			}
			catch (Exception ex)
			{
				UtilsUI.ShowException(ex);
			}
			finally
			{
				m_connection.ConnectionString = strSavedHost;
			}
		}

		/// <summary>
		/// Uses the same store-and-restore pattern as the test button. The browse dialog runs on
		/// the client that the independent connection's Connect returns and starts at the root, but
		/// only when the configuration defines a file manager.
		/// </summary>
		void btnBrowseFiles_Click(object sender, EventArgs e)
		{
			string strSavedHost = m_connection.ConnectionString;
			Connection independentConnection = null;

			try
			{
				StoreProps();

				independentConnection = (Connection)UtilsUI.AcquireIndependentConnection(ConnectionManager);
				independentConnection.ConnectionString = m_connection.m_connectionString;

				// browsing is possible only when the configuration defines a file manager
				WelreRio.Rest.Configuration.ConnectionManager configuration = independentConnection.GetConfiguration();
				// A null configuration or an empty file manager array shows an info message and
				// returns; the finally block still closes the independent connection and restores
				// the connection string.
				if (configuration?.FileManager == null || configuration.FileManager.Length == 0)
				{
					UtilsUI.ShowInfo("The configuration does not define a file manager.");
					return;
				}

				using (FtpBrowse dlg = new FtpBrowse((IFtpClient)((BaseConnection)independentConnection).Connect()))
				{
					dlg.Text = GetShareSelectionTitle(configuration);
					dlg.SelectedLocation = "/";
					dlg.ShowDialog(this);
				}
			}
			catch (Exception ex)
			{
				UtilsUI.ShowException(ex);
			}
			finally
			{
				((BaseConnection)independentConnection)?.Close();
				m_connection.ConnectionString = strSavedHost;
			}
		}

		/// <summary>
		/// Copies the connection's settings into the controls. The order matters: the configuration
		/// is set first so the grid layout for it exists, then the authentication choice, then the
		/// token or user parameter values, because IsTokenStoreUI reads the choice just set.
		/// </summary>
		void LoadProperties()
		{
			if (m_connection == null)
				return;

			// A file source is matched to a combo entry by file name. An embedded source keeps its
			// XML in the configuration fields, and the combo shows the custom entry.
			if (m_connection.SourceType == ConfigurationSourceType.File)
				this.cbConfiguration.Text = GetConfigurationName(m_connection.Configuration);
			else if (m_connection.SourceType == ConfigurationSourceType.Embedded)
			{
				m_configXml = m_connection.Configuration;
				m_configuration = Connection.LoadXmlConfiguration(m_configXml);
				this.cbConfiguration.Text = Consts.CustomConfiguration;
			}

			tbServerHost.Text = m_connection.ServerHost;

			// The setter ignores a name missing from the bound list, so a stale saved name leaves
			// the combo on its current value.
			Authentication = m_connection.Authentication;
			if (IsTokenStoreUI())
			{
				TokenStoreType = m_connection.TokenStoreType;
				if (m_connection.TokenStoreType == Res.Connections.TokenTypeFile)
				{
					TokenFile = m_connection.TokenStore;
					TokenPwd = m_connection.TokenPassword;
				}
				else
				{
					TokenConnectionString = m_connection.TokenStore;
					// The server host is appended to the stored token id for display; StoreProps
					// extracts the id again when saving.
					TokenId = Utils.AppendServerHost(m_connection.TokenId, TokenConnectionString);
					TokenPwd = m_connection.TokenPassword;
				}
			}
			else
			{
				// load user parameters
				Hashtable ht = Utils.LoadSimpleKeyValueList(m_connection.UserConfiguration);
				// User parameter rows are filled by name from the stored key/value list. A name
				// the list lacks sets the cell to null.
				foreach (DataGridViewRow row in dgvCustomConfigParams.Rows)
					if (dgvCustomConfigParams.Rows.IndexOf(row) != 0)
						row.Cells[1].Value = ht[row.Cells[0].Value];
			}

			nTimeout.Value = m_connection.ServerTimeout;

			// An empty log file means logging is off. The handler is called directly because
			// setting Checked to the value it already has raises no event.
			cbLog.Checked = !string.IsNullOrEmpty(m_connection.LogFile);
			tbLogFile.Text = m_connection.LogFile;
			cbLog_CheckedChanged(null, null);

			nRequestsPerMinute.Value = m_connection.RequestsPerMinute;

			// A stored retry count of zero means retries are off; the count and pause are still
			// loaded into the disabled group.
			cbRetry.Checked = m_connection.Retry > 0;
			cbRetry_CheckedChanged(null, null);

			nRetryCount.Value = m_connection.Retry;
			nRetryPause.Value = m_connection.RetryPause;
			tbRetryError.Text = m_connection.RetryError;
			cbIgnoreCertificateErrors.Checked = m_connection.IgnoreCertificateErrors;

			tbHost.Text = m_connection.ProxyHost;
			nPort.Value = m_connection.ProxyPort;
			tbUser.Text = m_connection.ProxyUser;
			tbPwd.Text = m_connection.ProxyPassword;
			tbProxyBypassList.Text = m_connection.ProxyBypassList;
			chkProxyBypassLocal.Checked = m_connection.ProxyBypassLocal;


			// client certificate stuff
			if (m_connection.ClientCertificateStorageType == CertificateStorageType.File)
			{
				// The location combo is set before the other fields because its change handler
				// clears every certificate input.
				cbClientCertificatesLoc.Text = Res.Connections.CertLocationFile;
				txCertificateLocation.Text = m_connection.ClientCertificateStorage;
				txCertificatePass.Text = m_connection.ClientCertificatePassword;
			}
			else if (m_connection.ClientCertificateStorageType == CertificateStorageType.CurrentUser)
			{
				cbClientCertificatesLoc.Text = Res.Connections.CertLocationCurrentUser;
			}
			else if (m_connection.ClientCertificateStorageType == CertificateStorageType.LocalMachine)
			{
				cbClientCertificatesLoc.Text = Res.Connections.CertLocationLocalMachine;
			}

			if (m_connection.ClientCertificateStorageType == CertificateStorageType.CurrentUser || m_connection.ClientCertificateStorageType == CertificateStorageType.LocalMachine)
			{
				// Store certificates are saved as the store name, CRLF, then the thumbprint. An
				// unparsable store name keeps the combo's current store, and the store is set
				// before the thumbprint because changing the store clears the thumbprint.
				string[] values = m_connection.ClientCertificateStorage.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
				if (values.Length > 0)
				{
					System.Security.Cryptography.X509Certificates.StoreName sn;
					if (Enum.TryParse(values[0], out sn))
						cbCertificateStore.SelectedItem = sn;
				}
				if(values.Length > 1)
				{
					txCertificateThumbprint.Text = values[1];
				}
			}

			// update
			UpdateUIForAuthenticationSchemaVersion(m_connection.GetConfiguration());
		}

		/// <summary>
		/// Writes the controls back into the connection, mirroring LoadProperties. In the
		/// token-store layout it saves the store type, the file or connection string, the token id
		/// without the appended host, and the password. Otherwise every value row below row 0 is
		/// saved as a name/value list.
		/// </summary>
		protected override void StoreProps()
		{
			if (m_connection == null)
				return;


			// save all properties

			m_connection.ServerHost = tbServerHost.Text;

			// authentication schema
			m_connection.Authentication = Authentication;

			if (IsTokenStoreUI())
			{
				m_connection.TokenStoreType = TokenStoreType;
				if (TokenStoreType == Res.Connections.TokenTypeFile)
				{
					m_connection.TokenStore = TokenFile;
					m_connection.TokenPassword = TokenPwd;
				}
				else
				{
					m_connection.TokenStore = TokenConnectionString;
					m_connection.TokenId = Utils.ExtractTokenId(TokenId);
					m_connection.TokenPassword = TokenPwd;
				}
			}
			else
			{
				// save user parameters
				Hashtable ht = new Hashtable();
				// EndEdit commits a value still being typed in a cell, so it is included in the
				// list.
				dgvCustomConfigParams.EndEdit();
				foreach (DataGridViewRow row in dgvCustomConfigParams.Rows)
					if (dgvCustomConfigParams.Rows.IndexOf(row) != 0)
						ht[row.Cells[0].Value] = row.Cells[1].Value;

				m_connection.UserConfiguration = Utils.SaveSimpleKeyValueList(ht);
			}

			m_connection.ServerTimeout = (int)nTimeout.Value;
			// Unchecked logging stores an empty log file and unchecked retries store a count of
			// zero, the same values LoadProperties reads as off.
			m_connection.LogFile = cbLog.Checked ? tbLogFile.Text : string.Empty;
			m_connection.RequestsPerMinute = (int)nRequestsPerMinute.Value;
			m_connection.Retry = cbRetry.Checked ? (int)nRetryCount.Value : 0;
			m_connection.RetryPause = (int)nRetryPause.Value;
			m_connection.RetryError = tbRetryError.Text;
			m_connection.IgnoreCertificateErrors = cbIgnoreCertificateErrors.Checked;

			m_connection.ProxyHost = tbHost.Text;
			m_connection.ProxyPort = (int)nPort.Value;
			m_connection.ProxyUser = tbUser.Text;
			m_connection.ProxyPassword = tbPwd.Text;
			m_connection.ProxyBypassList = tbProxyBypassList.Text;
			m_connection.ProxyBypassLocal = chkProxyBypassLocal.Checked;

			if (cbClientCertificatesLoc.Text == Res.Connections.CertLocationFile)
			{
				m_connection.ClientCertificateStorageType = CertificateStorageType.File;
				m_connection.ClientCertificateStorage = txCertificateLocation.Text;
				m_connection.ClientCertificatePassword = txCertificatePass.Text;
			}
			else if(cbClientCertificatesLoc.Text == Res.Connections.CertLocationCurrentUser)
			{
				m_connection.ClientCertificateStorageType = CertificateStorageType.CurrentUser;
			}
			else if(cbClientCertificatesLoc.Text == Res.Connections.CertLocationLocalMachine)
			{
				m_connection.ClientCertificateStorageType = CertificateStorageType.LocalMachine;
			}

			// For CurrentUser or LocalMachine the storage is the store name and the thumbprint
			// joined by CRLF, or empty when there is no thumbprint.
			if (cbClientCertificatesLoc.Text == Res.Connections.CertLocationCurrentUser || cbClientCertificatesLoc.Text == Res.Connections.CertLocationLocalMachine)
			{
				m_connection.ClientCertificateStorage = string.IsNullOrWhiteSpace(txCertificateThumbprint.Text) ? 
					string.Empty : cbCertificateStore.SelectedItem.ToString() + "\r\n" + txCertificateThumbprint.Text;
			}

			// The getter is run after all properties have been set; its value is discarded.
			_ = m_connection.ConnectionString;
		}


		/// <summary>
		/// Items are DictionaryEntry values shown by Key. The first is the custom entry with a null
		/// value, and each file maps its name without extension to its file name. Example:
		/// "C:\cfg\Service.xml" gives Key "Service" and Value "Service.xml".
		/// </summary>
		void LoadConfigurationsComboBox()
		{
			cbConfiguration.DisplayMember = "Key";

			// fill configuration selections
			cbConfiguration.Items.Add(new DictionaryEntry(Consts.CustomConfiguration, null));

			foreach (string configPath in Connection.GetConfigurationFiles())
			{
				DictionaryEntry de = new DictionaryEntry(Path.GetFileNameWithoutExtension(configPath), Path.GetFileName(configPath));
				cbConfiguration.Items.Add(de);
			}
		}

		/// <summary>
		/// Returns the display name whose stored file name equals the argument's file name,
		/// ignoring case. The loop does not break, so the last match wins; no match returns an
		/// empty string.
		/// </summary>
		string GetConfigurationName(string strConfig)
		{
			if (string.IsNullOrEmpty(strConfig))
				return string.Empty;

			string strName = string.Empty;
			foreach (DictionaryEntry de in cbConfiguration.Items)
			{
				string strValue = (string)de.Value;
				if (!string.IsNullOrEmpty(strValue))
					if (string.Equals(Path.GetFileName(strValue), Path.GetFileName(strConfig), StringComparison.OrdinalIgnoreCase))
						strName = (string)de.Key;
			}
			return strName;
		}

		/// <summary>
		/// The argument is only checked for being empty; the result comes from the selected item,
		/// and a null value means the custom entry.
		/// </summary>
		string GetConfigurationFileName(string strConfigName)
		{
			if (string.IsNullOrEmpty(strConfigName))
				return string.Empty;
			return (string)((DictionaryEntry)cbConfiguration.Items[cbConfiguration.SelectedIndex]).Value;
		}


		/// <summary>
		/// The file browse button is shown only when the configuration defines a file manager, and
		/// is then repositioned.
		/// </summary>
		void UpdateUIForAuthenticationSchemaVersion(WelreRio.Rest.Configuration.ConnectionManager configuration)
		{
			btnBrowseFiles.Visible = configuration != null && configuration.FileManager != null && configuration.FileManager.Length > 0;

			UpdateUIForAuthenticationSchemaVersionMoveControls();
		}

		/// <summary>
		/// The browse button sits six pixels to the right of the expression button, or takes its
		/// place when that button is hidden.
		/// </summary>
		void UpdateUIForAuthenticationSchemaVersionMoveControls()
		{
			btnBrowseFiles.Left = btnUserExpression.Visible ? btnUserExpression.Right + 6 : btnUserExpression.Left;
		}

		/// <summary>
		/// The title is the configuration name, or the custom configuration text when there is no
		/// name, followed by the file selection suffix.
		/// </summary>
		string GetShareSelectionTitle(WelreRio.Rest.Configuration.ConnectionManager cm)
		{
			return (cm != null && !string.IsNullOrWhiteSpace(cm.Name) ? cm.Name : Res.Connections.CustomConfiguration) + Res.Connections.FileSelection;
		}

		/// <summary>
		/// Loads the newly selected configuration. The custom entry uses the embedded XML, falling
		/// back to the basic template when none exists yet, and stores that XML in the connection.
		/// A file entry loads from disk and stores the file name. The endpoint, title, help,
		/// authentication list and rows are then reset. On failure the previous text is restored.
		/// </summary>
		void cbConfiguration_SelectedIndexChanged(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			// Help and cached per-choice values belong to the previous configuration, so both are
			// dropped before loading.
			m_strHelpURL = null;
			try
			{
				// reset saved parameter values
				m_dRealmValues = null;

				string strConfig;
				WelreRio.Rest.Configuration.ConnectionManager cm = null;

				// load configuration
				if (string.IsNullOrEmpty(cbConfiguration.Text))
					SetNewConfiguration(Consts.DefaultName);
				else
				{
					strConfig = GetConfigurationFileName(cbConfiguration.Text);

					// The configuration editor button is shown only for the custom entry, whose
					// file name is empty.
					btnConfig.Visible = string.IsNullOrEmpty(strConfig);

					// internal or from file
					if (string.IsNullOrEmpty(strConfig))
					{
						if (string.IsNullOrEmpty(m_configXml))
						{
							m_configXml = Connection.ReadBasicConfigurationXml();
							m_configuration = Connection.LoadXmlConfiguration(m_configXml);
						}

						cm = m_configuration;
						m_connection.Configuration = m_configXml;
					}
					else
					{
						cm = Connection.LoadConfigurationFromFile(strConfig);
						m_connection.Configuration = strConfig;
					}

					m_strHelpURL = cm.Help;

					// set new configuration in name and RTB
					SetNewConfiguration(cm.Name);
				}

				// update tool
				selectedConfiguration = cbConfiguration.Text;
				// The endpoint is always reset to the configuration's own. LoadProperties sets the
				// saved URL only after the combo text, so during loading the saved value wins.
				tbServerHost.Text = cm != null ? cm.Service.EndPoint : string.Empty;

				// update the security schema
				DataGridViewComboBoxCell cc = AuthenticationCell();
				// Unbinding the list and clearing the value makes the rebuild reload the
				// authentication choices from the new configuration, once it finds an
				// authentication element.
				cc.DataSource = null;
				cc.Value = string.Empty;

				RecreateUserAuthenticationParameters();
				// The fresh rows, with defaults filled in, are cached at once under the current
				// choice.
				SaveUserAuthenticationParameterValues();
				btnAuthHelp.Enabled = true;
				UpdateUIForAuthenticationSchemaVersion(cm);
			}
			catch (Exception ex)
			{
				// The browse button is hidden, and the combo goes back to the last accepted text,
				// or to no selection when there was none.
				UtilsUI.ShowException(ex);

				UpdateUIForAuthenticationSchemaVersion(null);

				// restore old value
				if (string.IsNullOrEmpty(selectedConfiguration))
					cbConfiguration.SelectedIndex = -1;
				cbConfiguration.Text = selectedConfiguration;
			}
			finally
			{
				Cursor = Cursors.Default;

				// focus
				cbConfiguration.Focus();
			}
		}

		/// <summary>
		/// When focus leaves with text that matches no item, the last accepted configuration name
		/// is put back.
		/// </summary>
		void cbConfiguration_LostFocus(object sender, EventArgs e)
		{
			if (cbConfiguration.SelectedItem == null)
				if (!string.IsNullOrEmpty(selectedConfiguration))
					cbConfiguration.Text = selectedConfiguration;
		}

		/// <summary>
		/// The configuration name goes into the window title, followed by the version suffix, and
		/// into the banner.
		/// </summary>
		void SetNewConfiguration(string newName)
		{
			this.currentConfigurationName = newName;
			this.Text = string.Format(Consts.RestTitle_1P, newName) + UtilsUI.GetVersionFx();
			DescriptionHeader = string.Format(Res.Connections.RestBanner_1P, newName);
		}

		bool IsTokenStoreUI()
		{
			return IsTokenStoreUI(GetConfigurationAuthentication());
		}

		/// <summary>
		/// The token-store layout applies only when the authentication has a token with an
		/// authorized request. Null at any level means the user-parameter layout.
		/// </summary>
		static bool IsTokenStoreUI(WelreRio.Rest.Configuration.Authentication auth)
		{
			return auth != null && auth.Token != null && auth.Token.Authorized != null;
		}

		/// <summary>
		/// Acts on the value column only. The raw value is copied into the cell's Tag, and for
		/// sensitive rows (row Tag true) the displayed value becomes one dot per character.
		/// Example: a six-character value shows as six dots. The editing handler reads the Tag so
		/// the real value goes into the editor.
		/// </summary>
		void dgvCustomConfigParams_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			DataGridView dgv = (DataGridView)sender;
			if (dgv.Rows.Count == 0)
				return;
			DataGridViewRow row = dgv.Rows[e.RowIndex];
			if (e.ColumnIndex != 1)
				return;

			// keep actual value in the Tag column
			row.Cells[1].Tag = e.Value;

			// if cell is required and the tag is set for issecure, then draw as secure value
			if (!string.IsNullOrEmpty(Convert.ToString(e.Value)) && Convert.ToBoolean(row.Tag))
				e.Value = new string('●', e.Value.ToString().Length);
		}

		/// <summary>
		/// For text editors, input is masked on sensitive rows and loaded from the cell Tag,
		/// because the formatted value may be dots.
		/// </summary>
		void dgvCustomConfigParams_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
		{
			// tweak edit control
			TextBox tb = e.Control as TextBox;
			if (tb == null)
				return;
			DataGridViewRow row = ((DataGridView)sender).CurrentRow;
			tb.UseSystemPasswordChar = Convert.ToBoolean(row.Tag);
			tb.Text = Convert.ToString(row.Cells[1].Tag);
		}

		/// <summary>
		/// When focus enters the grid, the authentication choice is selected if its row is visible,
		/// otherwise the first parameter value.
		/// </summary>
		void dgvCustomConfigParams_Enter(object sender, EventArgs e)
		{
			// select the authentication choice if visible, else the first parameter
			if (dgvCustomConfigParams.Rows[0].Visible)
				dgvCustomConfigParams[1, 0].Selected = true;
			else if (dgvCustomConfigParams.Rows.Count > 1)
				dgvCustomConfigParams[1, 1].Selected = true;

		}

		/// <summary>
		/// Entering a value cell starts editing at once, so typing needs no extra click.
		/// </summary>
		void dgvCustomConfigParams_CellEnter(object sender, DataGridViewCellEventArgs e)
		{
			if (e.ColumnIndex == 1)
				((DataGridView)sender).BeginEdit(false);
		}

		/// <summary>
		/// The selection highlight is always cleared, so no cell stays highlighted.
		/// </summary>
		void dgvCustomConfigParams_SelectionChanged(object sender, EventArgs e)
		{
			((DataGridView)sender).ClearSelection();
		}

		/// <summary>
		/// Opens on the current path and replaces it only on OK.
		/// </summary>
		void btnCertificateBrowse_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog ofd = new OpenFileDialog())
			{
				ofd.Filter = Res.Connections.ClientCertificateFilesFilter;
				ofd.FileName = txCertificateLocation.Text;
				if (ofd.ShowDialog() == DialogResult.OK)
					txCertificateLocation.Text = ofd.FileName;
			}
		}

		/// <summary>
		/// Lists certificates from the chosen store. With search text it gathers the matches of
		/// each find type listed, skipping types that reject the text in the empty catch, plus
		/// certificates whose friendly name contains the text regardless of case. The chosen
		/// certificate's thumbprint fills the box; cancelling leaves it unchanged.
		/// </summary>
		void btnClientCertificteSelect_Click(object sender, EventArgs e)
		{
			System.Security.Cryptography.X509Certificates.StoreLocation sl = cbClientCertificatesLoc.Text == Res.Connections.CertLocationCurrentUser ? 
				System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser :
				System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine;

			System.Security.Cryptography.X509Certificates.X509Store store = new System.Security.Cryptography.X509Certificates.X509Store((System.Security.Cryptography.X509Certificates.StoreName)cbCertificateStore.SelectedItem, sl);
			store.Open(System.Security.Cryptography.X509Certificates.OpenFlags.ReadOnly);
			var findCol = store.Certificates;
			if (!string.IsNullOrWhiteSpace(txCertificateSearch.Text))
			{
				var scol = new System.Security.Cryptography.X509Certificates.X509FindType[] {
					System.Security.Cryptography.X509Certificates.X509FindType.FindByApplicationPolicy,	       
				System.Security.Cryptography.X509Certificates.X509FindType.FindByCertificatePolicy,
				System.Security.Cryptography.X509Certificates.X509FindType.FindByExtension,
				System.Security.Cryptography.X509Certificates.X509FindType.FindByIssuerDistinguishedName,
				System.Security.Cryptography.X509Certificates.X509FindType.FindByIssuerName,
				System.Security.Cryptography.X509Certificates.X509FindType.FindByKeyUsage,
				System.Security.Cryptography.X509Certificates.X509FindType.FindBySerialNumber,
				System.Security.Cryptography.X509Certificates.X509FindType.FindBySubjectDistinguishedName,
				System.Security.Cryptography.X509Certificates.X509FindType.FindBySubjectKeyIdentifier,
				System.Security.Cryptography.X509Certificates.X509FindType.FindBySubjectName,
				System.Security.Cryptography.X509Certificates.X509FindType.FindByTemplateName,
				System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint
				};

				// The Contains checks keep each certificate once, even though the friendly-name
				// scan repeats for every find type.
				findCol = new System.Security.Cryptography.X509Certificates.X509Certificate2Collection();
				foreach (var val in scol)
				{
					try
					{
						foreach (var c in store.Certificates.Find(val, txCertificateSearch.Text, false))
							if (!findCol.Contains(c))
								findCol.Add(c);
					}
					catch (Exception)
					{
					}
					var t = txCertificateSearch.Text.ToLower();
					foreach (var c in store.Certificates)
						if (c.FriendlyName.ToLower().Contains(t))
							if (!findCol.Contains(c))
								findCol.Add(c);
				}
			}
			store.Close();
			// SingleSelection limits the pick to one certificate, and only the first entry of the
			// result is used.
			var selectCol = System.Security.Cryptography.X509Certificates.X509Certificate2UI.SelectFromCollection(findCol, Res.Connections.SelectCertificateTitle, Res.Connections.SelectCertificateMessage, System.Security.Cryptography.X509Certificates.X509SelectionFlag.SingleSelection, this.Handle);
			if (selectCol.Count > 0)
				txCertificateThumbprint.Text = selectCol[0].Thumbprint;
		}

		
		/// <summary>
		/// Returns the token file cell, row 2 of the token-store layout; the cast holds only in
		/// that layout.
		/// </summary>
		DataGridViewAdvancedEditCell DataTokenStorageFileCell()
		{
			return (DataGridViewAdvancedEditCell)dgvCustomConfigParams[1, 2];
		}

		/// <summary>
		/// Returns the token id cell, row 3 of the token-store layout; the cast holds only in that
		/// layout.
		/// </summary>
		DataGridViewAdvancedEditCell DataTokenStorageTokenCell()
		{
			return (DataGridViewAdvancedEditCell)dgvCustomConfigParams[1, 3];
		}

		/// <summary>
		/// Handles button clicks in advanced edit cells, which arrive as AdvancedEditCellEventArgs;
		/// all other double clicks are ignored. Browse picks a file, with the token file filter in
		/// the token-store layout, or picks a database token for a database store. Authorize runs
		/// the token dialog after the base URL check. The chosen value goes into the open editor
		/// when there is one, otherwise into the current cell.
		/// </summary>
		void dgvCustomConfigParams_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.ColumnIndex != 1)
				return;

			AdvancedEditCellEventArgs editArgs = e as AdvancedEditCellEventArgs;
			if (editArgs == null)
				return;

			string strValue = string.Empty;
			switch (editArgs.GetButton().Text)
			{
				// FILE
				case Res.Connections.Browse:
					{
						// user wants to select Token file
						if (TokenStoreType == Res.Connections.TokenTypeFile || !IsTokenStoreUI())
							using (OpenFileDialog ofd = new OpenFileDialog())
							{
								// Without the token-store layout this is a user file parameter, so
								// no filter is set and the dialog starts on the clicked row's
								// value.
								if (IsTokenStoreUI())
									ofd.Filter = Res.Connections.RestTokenFilesFilter;

								ofd.FileName = Convert.ToString(dgvCustomConfigParams[1, editArgs.RowIndex].Value);
								if (ofd.ShowDialog() == DialogResult.OK)
									strValue = ofd.FileName;
							}

						// user wants to select Token DB
						else
							using (SelectDatabaseToken dlg = new SelectDatabaseToken(m_serviceProvider))
							{
								if (DesignUtils.ShowDialog(dlg, this, m_serviceProvider) == DialogResult.OK)
								{
									TokenConnectionString = dlg.TokenConnectionString;
									strValue = Utils.AppendServerHost(dlg.TokenId, TokenConnectionString);
								}
							}
					}
					break;

				// AUTHORIZE
				case Res.Connections.Authorize:
					string strError;
					// Authorizing needs a usable base URL, so a failed check shows the message,
					// focuses the URL box and ends the click.
					if (!ValidateFTPServerHost(out strError))
					{
						MessageBox.Show(strError, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						tabControl.SelectedTab = tabCustomConfigurations;
						tbServerHost.Focus();
						break;
					}

					using (AuthorizedTokenDlg dlg = new AuthorizedTokenDlg(m_serviceProvider))
					{
						// The connection receives the current URL and authentication choice before
						// the dialog sees it, so the dialog works with the values the user has
						// entered.
						dlg.IsFileStorage = TokenStoreType == Res.Connections.TokenTypeFile;

						// setup request parameters
						m_connection.ServerHost = tbServerHost.Text;
						m_connection.Authentication = Authentication;
						dlg.Connection = m_connection;

						if (DesignUtils.ShowDialog(dlg, this, m_serviceProvider) == DialogResult.OK)
						{
							if (dlg.IsFileStorage)
							{
								// The dialog can switch storage type. Changing the store type
								// raises CellValueChanged, which swaps the visible rows and clears
								// every token field. The current cell is then moved to the row now
								// visible, so the value written below lands there.
								if (TokenStoreType != Res.Connections.TokenTypeFile)
								{
									TokenStoreType = Res.Connections.TokenTypeFile;

									// reset
									dgvCustomConfigParams.CurrentCell = DataTokenStorageFileCell();
								}

								strValue = dlg.TokenFile;
							}
							else
							{
								if (TokenStoreType != Res.Connections.TokenTypeDatabase)
								{
									TokenStoreType = Res.Connections.TokenTypeDatabase;

									// reset
									dgvCustomConfigParams.CurrentCell = DataTokenStorageTokenCell();
								}

								TokenConnectionString = dlg.TokenConnectionString;

								strValue = Utils.AppendServerHost(dlg.TokenId, TokenConnectionString);
							}
							// The password is set after any type switch, because that switch
							// clears it.
							TokenPwd = dlg.TokenPwd;
						}
					}
					break;

				default:
					MessageBox.Show(string.Format(Res.Common.UnhandledType_1P, editArgs.GetButton().Text));
					break;
			}

			// No value chosen, or a dialog cancelled: the grid is left unchanged.
			if (string.IsNullOrEmpty(strValue))
				return;

			// not touch editing subdialog control if not editing
			if (dgvCustomConfigParams.EditingControl != null)
				((IDataGridViewEditingControl)dgvCustomConfigParams.EditingControl).EditingControlFormattedValue = strValue;
			else
				dgvCustomConfigParams.CurrentCell.Value = strValue;
		}

		/// <summary>
		/// Combo cells otherwise commit only when the cell is left. Committing here makes
		/// CellValueChanged fire as soon as the authentication choice or the store type changes.
		/// </summary>
		void dgvCustomConfigParams_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			if (!dgvCustomConfigParams.IsCurrentCellDirty)
				return;

			DataGridViewCell cell = dgvCustomConfigParams.CurrentCell;
			if (IsAuthCombo(cell.RowIndex, cell.ColumnIndex) || IsTokenTypeCombo(cell.RowIndex, cell.ColumnIndex))
				dgvCustomConfigParams.CommitEdit(DataGridViewDataErrorContexts.Commit);
		}

		/// <summary>
		/// An authentication change rebuilds the rows, restores cached values and resumes editing.
		/// A store type change shows either the token file row or the token id row and clears all
		/// token fields. Any other cell change caches the values under the current choice.
		/// </summary>
		void dgvCustomConfigParams_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			// check if change is in security and if somethign needs to be changed
			if (m_bIgnoreCellValueChange)
				return;

			// recreate user parameters user has changes the realm
			if (IsAuthCombo(e.RowIndex, e.ColumnIndex))
			{
				RecreateUserAuthenticationParameters();
				ReloadSavedUserAuthenticationParameterValues();

				// start editing again
				if (dgvCustomConfigParams.CurrentCell != null)
					dgvCustomConfigParams.BeginEdit(false);
				return;
			}

			// Only one of the token file and token id rows is visible at a time; the field values
			// are cleared because they belong to the other store type.
			if (IsTokenTypeCombo(e.RowIndex, e.ColumnIndex))
			{
				if (TokenStoreType == Res.Connections.TokenTypeFile)
				{
					dgvCustomConfigParams.Rows[2].Visible = true;
					dgvCustomConfigParams.Rows[3].Visible = false;
				}
				else
				{
					dgvCustomConfigParams.Rows[2].Visible = false;
					dgvCustomConfigParams.Rows[3].Visible = true;
				}

				// reset inner state as we switch between 2 tabs
				TokenFile = string.Empty;
				TokenId = string.Empty;
				TokenPwd = string.Empty;
				TokenConnectionString = string.Empty;
				return;
			}

			// save last user parameter state
			SaveUserAuthenticationParameterValues();
		}

		static bool IsAuthCombo(int rowIndex, int colIndex)
		{
			return rowIndex == 0 && colIndex == 1;
		}

		/// <summary>
		/// Row 1, column 1 is the store type combo only in the token-store layout.
		/// </summary>
		bool IsTokenTypeCombo(int rowIndex, int colIndex)
		{
			return IsTokenStoreUI() && rowIndex == 1 && colIndex == 1;
		}

		/// <summary>
		/// Caches every row below row 0 under the current choice name read from row 0; a grid with
		/// only row 0 is not cached. A later save for the same choice replaces the earlier entry.
		/// </summary>
		void SaveUserAuthenticationParameterValues()
		{
			if (dgvCustomConfigParams.Rows.Count <= 1)
				return;

			if (m_dRealmValues == null)
				m_dRealmValues = new Dictionary<string, NameValueCollection>();

			// save values of the user parameter in their cells
			string strRealm = string.Empty;
			NameValueCollection nvc = new NameValueCollection();
			foreach (DataGridViewRow row in dgvCustomConfigParams.Rows)
			{
				if (dgvCustomConfigParams.Rows.IndexOf(row) == 0)
					strRealm = (string)row.Cells[1].Value;
				else
					nvc.Add((string)row.Cells[0].Value, (string)row.Cells[1].Value);
			}
			m_dRealmValues[strRealm] = nvc;
		}

		/// <summary>
		/// Fills only empty value rows from the cache for the current choice, so defaults and typed
		/// values are kept; a name missing from the cache gets an empty string. Example: cache
		/// {Key=x}, with row Key empty and row Id holding 5: Key becomes x and Id stays 5.
		/// </summary>
		void ReloadSavedUserAuthenticationParameterValues()
		{
			m_bIgnoreCellValueChange = true;
			try
			{
				// check if we have any user parameters, 1st row is the authentication choice
				if (dgvCustomConfigParams.Rows.Count <= 1)
					return;

				// validate for stored values
				if (m_dRealmValues == null)
					return;

				// get all saved user parameter values
				string strRealm = (string)dgvCustomConfigParams.Rows[0].Cells[1].Value;
				NameValueCollection nvc;
				if (!m_dRealmValues.TryGetValue(strRealm, out nvc))
					return;

				// load previous values
				foreach (DataGridViewRow row in dgvCustomConfigParams.Rows)
					if (dgvCustomConfigParams.Rows.IndexOf(row) != 0)
					{
						// load values only on empty rows
						string strName = (string)row.Cells[0].Value;
						if (string.IsNullOrEmpty((string)row.Cells[1].Value))
							row.Cells[1].Value = nvc[strName] ?? string.Empty;
					}
			}
			finally
			{
				m_bIgnoreCellValueChange = false;
			}
		}


		/// <summary>
		/// While an editor is active, Tab and Escape are left to it. Tab on the grid itself selects
		/// the next row's value cell, and on the last row it falls through to normal focus
		/// handling.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			// always let editing control handle TAB and escape
			if (ActiveControl is IDataGridViewEditingControl)
				return false;

			// exit current cell, i.e. no editing, and navigate to value of next row
			if (ActiveControl is DataGridView && keyData == Keys.Tab)
			{
				DataGridViewCell cell = ((DataGridView)ActiveControl).CurrentCell;
				if (cell != null)
				{
					int iRow = cell.RowIndex;
					if (iRow + 1 < dgvCustomConfigParams.Rows.Count)
					{
						dgvCustomConfigParams[1, iRow + 1].Selected = true;
						return true;
					}
				}
			}

			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Shift+Tab inside an editor selects the previous row's value cell, stopping at row 0 when
		/// the authentication row is visible or at row 1 otherwise. Example: editing row 1 with row
		/// 0 hidden: row 0 is below the limit, so normal handling moves focus out.
		/// </summary>
		protected override bool ProcessCmdKey(ref System.Windows.Forms.Message m, Keys key)
		{
			// if editing control and SHIFT+TAB
			if ((m.Msg == Win32.WM_KEYDOWN || m.Msg == Win32.WM_SYSKEYDOWN) && key == (Keys.Shift | Keys.Tab) && ActiveControl is IDataGridViewEditingControl)
			{
				DataGridViewCell cell = dgvCustomConfigParams.CurrentCell;
				if (cell != null)
				{
					int iRow = cell.RowIndex;
					int index = dgvCustomConfigParams.Rows[0].Visible ? 0 : 1;
					if (iRow - 1 >= index)
					{
						dgvCustomConfigParams[1, iRow - 1].Selected = true;
						return true;
					}
				}
			}

			return base.ProcessCmdKey(ref m, key);
		}

		/// <summary>
		/// Switching location shows either the file path and password controls or the store, search
		/// and thumbprint controls. It also clears every certificate input and resets the store to
		/// the first entry, which is why LoadProperties sets the location first.
		/// </summary>
		void cmbCertStorageChanged(object sender, EventArgs e)
		{
			bool bFileType = cbClientCertificatesLoc.Text == Res.Connections.CertLocationFile;
			lbCertificateLocation.Visible = bFileType;
			txCertificateLocation.Visible = bFileType;
			btnCertificateBrowse.Visible = bFileType;
			lbCertificatePass.Visible = bFileType;
			txCertificatePass.Visible = bFileType;

			lbCertificateStore.Visible = !bFileType;
			cbCertificateStore.Visible = !bFileType;
			lbCertificateSearch.Visible = !bFileType;
			txCertificateSearch.Visible = !bFileType;
			lbThumbprint.Visible = !bFileType;
			txCertificateThumbprint.Visible = !bFileType;
			btnClientCertificteSelect.Visible = !bFileType;

			txCertificateLocation.Text = string.Empty;
			txCertificatePass.Text = string.Empty;

			cbCertificateStore.SelectedIndex = 0;
			txCertificateSearch.Text = string.Empty;
			txCertificateThumbprint.Text = string.Empty;

		}

		/// <summary>
		/// A thumbprint belongs to one store, so it is cleared when the store changes.
		/// </summary>
		void cmbCertStoreNameChanged(object sender, EventArgs e)
		{
			txCertificateThumbprint.Text = string.Empty;
		}

		/// <summary>
		/// Opens a save dialog on the current log path and replaces it only on OK.
		/// </summary>
		void btnBrowse_Click(object sender, EventArgs e)
		{
			using (SaveFileDialog sfd = new SaveFileDialog())
			{
				sfd.Filter = Res.Connections.LogFilesFilter;
				sfd.FileName = tbLogFile.Text;
				if (sfd.ShowDialog() == DialogResult.OK)
					tbLogFile.Text = sfd.FileName;
			}
		}

		/// <summary>
		/// The log path and its browse button are enabled only while logging is checked.
		/// </summary>
		void cbLog_CheckedChanged(object sender, EventArgs e)
		{
			tbLogFile.Enabled = cbLog.Checked;
			btnBrowse.Enabled = cbLog.Checked;
		}

		/// <summary>
		/// The retry group is enabled only while retries are checked.
		/// </summary>
		void cbRetry_CheckedChanged(object sender, EventArgs e)
		{
			gbRetry.Enabled = cbRetry.Checked;
		}

		/// <summary>
		/// Looks up the authentication element named by the grid's choice in the connection's
		/// configuration. It returns null when there is no connection, no grid row or no
		/// configuration set; a lookup error is shown and also gives null.
		/// </summary>
		WelreRio.Rest.Configuration.Authentication GetConfigurationAuthentication()
		{
			// gets authentication element currently set in the UI
			WelreRio.Rest.Configuration.Authentication auth = null;

			if (m_connection == null)
				return auth;

			if (dgvCustomConfigParams.Rows.Count == 0)
				return auth;

			try
			{
				if (!string.IsNullOrEmpty(m_connection.Configuration))
					auth = Connection.GetAuthentication(m_connection.GetConfiguration(), Authentication);
			}
			catch (Exception ex)
			{
				UtilsUI.ShowException(ex);
			}

			return auth;
		}

		/// <summary>
		/// Rebuilds every row below row 0 with the value-changed handler detached. Rows are copied
		/// into an ArrayList before removal so the loop does not enumerate the collection it
		/// changes. The choice list is loaded only when it is unbound, as after a configuration
		/// change. Otherwise it adds one row per user parameter: password rows are marked
		/// sensitive, file rows get a Browse button, defaults and tooltips are applied, and the
		/// parameter is kept in column 2's Tag for IsValid.
		/// </summary>
		void RecreateUserAuthenticationParameters()
		{
			// skip change evnets as we will recreate contents of the row, thus triggering value change events
			// without us doint much, this will cause padding issues with update UI cycle
			dgvCustomConfigParams.CellValueChanged -= new DataGridViewCellEventHandler(dgvCustomConfigParams_CellValueChanged);
			try
			{
				// commit edit to restore any pending values
				dgvCustomConfigParams.EndEdit();

				// remove all rows except the 1st choose tab
				foreach (DataGridViewRow row in new ArrayList(dgvCustomConfigParams.Rows))
					if (dgvCustomConfigParams.Rows.IndexOf(row) != 0)
						dgvCustomConfigParams.Rows.Remove(row);

				// get currently selected authentication element
				WelreRio.Rest.Configuration.Authentication auth = GetConfigurationAuthentication();

				// the user configuration expression is not used with a token store
				btnUserExpression.Visible = !IsTokenStoreUI(auth);
				UpdateUIForAuthenticationSchemaVersionMoveControls();

				// don't fill parameters if auth is null yet
				if (auth == null)
					return;

				// load authentication choices if not loaded yet
				if (AuthenticationCell().DataSource == null)
					LoadConfigurationAuthentication(m_connection.GetConfiguration());

				// Token-store layout: row 1 is the store type with File preselected, row 2 the
				// token file, row 3 the token id (hidden), row 4 the password (sensitive) and row
				// 5 the hidden connection string. The token accessors depend on this order.
				if (IsTokenStoreUI(auth))
				{
					// create row selection
					DataGridViewRow row = dgvCustomConfigParams.Rows[dgvCustomConfigParams.Rows.Add()];
					row.Cells[0].Value = Res.Connections.ConfigParameterTokenStore;
					DataGridViewComboBoxCell cc = new DataGridViewComboBoxCell();
					cc.FlatStyle = FlatStyle.Flat;
					cc.Items.Add(Res.Connections.TokenTypeFile);
					cc.Items.Add(Res.Connections.TokenTypeDatabase);
					row.Cells[1] = cc;
					row.Cells[1].Value = Res.Connections.TokenTypeFile;

					// add file selection row as 2ND row
					row = dgvCustomConfigParams.Rows[dgvCustomConfigParams.Rows.Add()];
					row.Cells[0].Value = Res.Connections.ConfigParameterTokenFile;
					DataGridViewAdvancedEditCell cell = new DataGridViewAdvancedEditCell();
					cell.Buttons = new string[] { Res.Connections.Browse, Res.Connections.Authorize };
					row.Cells[1] = cell;

					// add database selection row as 3RD row
					row = dgvCustomConfigParams.Rows[dgvCustomConfigParams.Rows.Add()];
					row.Cells[0].Value = Res.Connections.ConfigParameterTokenId;
					cell = new DataGridViewAdvancedEditCell();
					cell.Buttons = new string[] { Res.Connections.Browse, Res.Connections.Authorize };
					row.Cells[1] = cell;

					// Starts hidden because File is preselected; the store type handler swaps it
					// with the token file row.
					row.Visible = false;

					// add password row as 4RD row
					row = dgvCustomConfigParams.Rows[dgvCustomConfigParams.Rows.Add()];
					// Row Tag true marks the row as sensitive, for masking in display and in the
					// editor and for GetAuthenticationParameters.
					row.Tag = true;
					row.Cells[0].Value = Res.Connections.ConfigParameterTokenPwd;

					// add empty row
					row = dgvCustomConfigParams.Rows[dgvCustomConfigParams.Rows.Add()];
					// A plain hidden row that carries the database connection string through
					// TokenConnectionString.
					row.Visible = false;
				}
				else
				{
					if (auth.User == null)
						return;

					// add user parameter rows
					foreach (WelreRio.Rest.Configuration.UserParameter p in auth.User)
					{
						// Each parameter gets a text cell unless it is a file parameter; its name
						// is shown read-only in column 0.
						DataGridViewRow row = dgvCustomConfigParams.Rows[dgvCustomConfigParams.Rows.Add()];
						switch (p.Type)
						{
							case WelreRio.Rest.Configuration.UserParameterType.password:
								row.Tag = true;
								break;

							case WelreRio.Rest.Configuration.UserParameterType.file:
								DataGridViewAdvancedEditCell cell = new DataGridViewAdvancedEditCell();
								cell.Buttons = new string[] { Res.Connections.Browse };
								row.Cells[1] = cell;
								break;
						}
						row.Cells[0].Value = p.Name;
						if (!string.IsNullOrEmpty(p.Default))
							row.Cells[1].Value = p.Default;
						if (!string.IsNullOrEmpty(p.Documentation))
							row.Cells[1].ToolTipText = p.Documentation;

						// put parameter value
						row.Cells[2].Tag = p;
					}
				}
			}
			finally
			{
				dgvCustomConfigParams.CellValueChanged += new DataGridViewCellEventHandler(dgvCustomConfigParams_CellValueChanged);
			}
		}

		/// <summary>
		/// Binds the choice list only when the configuration has more than one authentication
		/// element. The current value is kept if it is still listed, otherwise the first entry is
		/// used. Example: choices {A, B} with current C gives A. With one or no elements the row
		/// stays hidden and the list is not rebound.
		/// </summary>
		void LoadConfigurationAuthentication(WelreRio.Rest.Configuration.ConnectionManager cm)
		{
			// see if we need to load the pulldown
			bool bDataSource = cm.Authentication != null && cm.Authentication.Length > 1;
			if (bDataSource)
			{
				DataGridViewComboBoxCell c = (DataGridViewComboBoxCell)dgvCustomConfigParams[1, 0];
				string strValue = (string)c.Value;
				List<string> ls = cm.Authentication.Select(auth => auth.Name).ToList();
				c.DataSource = ls;
				c.Value = ls.Contains(strValue) ? strValue : ls[0];
			}

			// make row visible only if we have multiple choices
			dgvCustomConfigParams.Rows[0].Visible = bDataSource;
		}

		/// <summary>
		/// The expression dialog receives the connection manager, the current visible parameter
		/// values and the current expression; the new expression is kept only on OK.
		/// </summary>
		void btnUserExpression_Click(object sender, EventArgs e)
		{
			using (global::WelreRio.Rest.UserConfigurationExpressionDlg dlg = new global::WelreRio.Rest.UserConfigurationExpressionDlg())
			{
				dlg.ConnectionManager = ConnectionManager;
				dlg.AuthParameters = GetAuthenticationParameters();
				dlg.Expression = UserConfigurationExpression;
				if (dlg.ShowDialog() == DialogResult.OK)
					UserConfigurationExpression = dlg.Expression;
			}
		}

		/// <summary>
		/// Returns each visible row below row 0 that has a name, with its value and the sensitive
		/// flag from the row Tag. Hidden token rows are left out.
		/// </summary>
		List<global::WelreRio.Rest.AuthenticationParameter> GetAuthenticationParameters()
		{
			List<global::WelreRio.Rest.AuthenticationParameter> ls = new List<global::WelreRio.Rest.AuthenticationParameter>();
			dgvCustomConfigParams.EndEdit();

			// collect visible parameter rows, skipping the authentication choice
			foreach (DataGridViewRow row in dgvCustomConfigParams.Rows)
				if (dgvCustomConfigParams.Rows.IndexOf(row) != 0 && row.Visible)
				{
					string strName = Convert.ToString(row.Cells[0].Value);
					if (!string.IsNullOrEmpty(strName))
						ls.Add(new global::WelreRio.Rest.AuthenticationParameter()
						{
							Name = strName,
							Value = Convert.ToString(row.Cells[1].Value),
							IsSensitive = Convert.ToBoolean(row.Tag)
						});
				}

			return ls;
		}
	}
}
