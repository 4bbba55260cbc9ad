using System;
using System.Collections;
using System.Drawing;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using Jurassic.Library;
using Microsoft.DataTransformationServices.Design;
using RestSharp;
using WelreRio.Rest.Configuration;
using Connection = WelreRio.Rest.Connection;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Gets a token for a configuration whose token authentication needs the user's consent: the
	/// authorization page opens in the browser, the provider's redirect to the configuration's
	/// LocalListenUrl is caught here, the token request is made with it, and the token is saved to
	/// the chosen file or database, protected by the password.
	/// </summary>
	internal sealed class AuthorizedTokenDlg : Form
	{
		private readonly IServiceProvider m_serviceProvider;
		private readonly RadioButton radioFile;
		private readonly RadioButton radioDatabase;
		private readonly TextBox textBoxFile;
		private readonly TextBox textBoxDatabase;
		private readonly TextBox textBoxPassword;
		private readonly Label labelStatus;
		private readonly Button buttonOK;
		private HttpListener m_listener;
		private string m_tokenId;

		public AuthorizedTokenDlg(IServiceProvider serviceProvider)
		{
			m_serviceProvider = serviceProvider;

			Text = "Authorize";
			ClientSize = new Size(480, 230);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;

			radioFile = new RadioButton { Name = "radioFile", Text = "Token file:", Location = new Point(12, 14), AutoSize = true, Checked = true };
			textBoxFile = new TextBox { Name = "textBoxFile", Location = new Point(130, 12), Size = new Size(300, 20) };
			var buttonFile = new Button { Name = "buttonFile", Text = "...", Location = new Point(436, 10), Size = new Size(32, 23) };
			radioDatabase = new RadioButton { Name = "radioDatabase", Text = "Token database:", Location = new Point(12, 46), AutoSize = true };
			textBoxDatabase = new TextBox { Name = "textBoxDatabase", Location = new Point(130, 44), Size = new Size(300, 20), ReadOnly = true };
			var buttonDatabase = new Button { Name = "buttonDatabase", Text = "...", Location = new Point(436, 42), Size = new Size(32, 23) };
			var labelPassword = new Label { Text = "Password:", Location = new Point(12, 80), AutoSize = true };
			textBoxPassword = new TextBox { Name = "textBoxPassword", Location = new Point(130, 76), Size = new Size(300, 20), UseSystemPasswordChar = true };
			labelStatus = new Label { Name = "labelStatus", Location = new Point(12, 110), Size = new Size(456, 70) };
			buttonOK = new Button { Name = "buttonOK", Text = "Authorize", Location = new Point(312, 192), Size = new Size(75, 23) };
			var buttonCancel = new Button { Name = "buttonCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(393, 192), Size = new Size(75, 23) };

			buttonFile.Click += delegate
			{
				using (var dlg = new SaveFileDialog { FileName = textBoxFile.Text, OverwritePrompt = false })
				{
					if (dlg.ShowDialog(this) == DialogResult.OK)
					{
						textBoxFile.Text = dlg.FileName;
						radioFile.Checked = true;
					}
				}
			};
			buttonDatabase.Click += delegate
			{
				using (var dlg = new SelectDatabaseToken(m_serviceProvider))
				{
					if (DesignUtils.ShowDialog(dlg, this, m_serviceProvider) == DialogResult.OK)
					{
						textBoxDatabase.Text = dlg.TokenConnectionString;
						m_tokenId = dlg.TokenId;
						radioDatabase.Checked = true;
					}
				}
			};
			buttonOK.Click += OnAuthorize;
			buttonCancel.Click += delegate { StopListening(); };
			FormClosed += delegate { StopListening(); };

			Controls.AddRange(new Control[] { radioFile, textBoxFile, buttonFile, radioDatabase, textBoxDatabase, buttonDatabase, labelPassword, textBoxPassword, labelStatus, buttonOK, buttonCancel });
			CancelButton = buttonCancel;
		}

		/// <summary>
		/// The connection whose configuration, authentication and server host the authorization
		/// uses.
		/// </summary>
		public Connection Connection { get; set; }

		/// <summary>
		/// True: the token goes to TokenFile; false: to the database of TokenConnectionString under
		/// TokenId.
		/// </summary>
		public bool IsFileStorage
		{
			get { return radioFile.Checked; }
			set
			{
				radioFile.Checked = value;
				radioDatabase.Checked = !value;
			}
		}

		public string TokenFile => textBoxFile.Text;

		public string TokenConnectionString => textBoxDatabase.Text;

		public string TokenId => m_tokenId;

		public string TokenPwd => textBoxPassword.Text;

		private async void OnAuthorize(object sender, EventArgs e)
		{
			if (IsFileStorage ? string.IsNullOrEmpty(TokenFile) : (string.IsNullOrEmpty(TokenConnectionString) || string.IsNullOrEmpty(TokenId)))
			{
				ShowStatus("Choose where the token is saved.", true);
				return;
			}

			buttonOK.Enabled = false;
			try
			{
				TokenAuthentication tokenAuth = Connection.GetAuthentication(Connection.GetConfiguration(), Connection.Authentication)?.Token;
				AuthorizedAuthentication authorized = tokenAuth?.Authorized;
				if (authorized == null || string.IsNullOrEmpty(authorized.LocalListenUrl))
					throw new InvalidOperationException("The authentication of the configuration has no user authorization to run.");

				// 1. the user authorizes in the browser; the provider redirects to LocalListenUrl
				Hashtable context = new Hashtable();
				Uri authorizeUri = new RestClient(Connection.ServerHost).BuildUri(Connection.SetupRequest(authorized, context));
				ObjectInstance redirect = await WaitForRedirect(authorized.LocalListenUrl, authorizeUri);
				if (redirect == null)
					return;

				// 2. the token request, given what the redirect brought
				context[Connection.Consts.ResponseRef] = redirect;
				context[Connection.Consts.TokenRef] = string.IsNullOrEmpty(authorized.Result) ? (object)redirect : Connection.EvaluateTemplate(authorized.Result, context);
				IRestRequest tokenRequest = Connection.SetupRequest(tokenAuth, context);
				// the token request authenticates itself, as the connection's own token request does
				tokenRequest.Parameters.Insert(0, new Parameter(Connection.Consts.ParamNoAuthenticate, null, ParameterType.HttpHeader));
				object response = await Task.Run(() => Connection.ExecuteRequest<object>(tokenRequest));
				context[Connection.Consts.ResponseRef] = response;

				ObjectInstance token = response as ObjectInstance ?? Connection.Engine.Object.Construct();
				context[Connection.Consts.TokenRef] = token;
				if (tokenAuth.Refresh != null)
					token[Connection.Consts.ExpirationItem] = Connection.Engine.Date.Construct(Convert.ToDouble(Connection.EvaluateTemplate(tokenAuth.Refresh.Expiration, context)));
				token[Connection.Consts.AccessTokenItem] = Connection.EvaluateTemplate<string>(tokenAuth.Result, context);
				if (tokenAuth.Refresh != null)
				{
					string refresh = Connection.EvaluateTemplate<string>(tokenAuth.Refresh.Result, context);
					if (!string.IsNullOrEmpty(refresh))
						token[Connection.Consts.RefreshTokenItem] = refresh;
				}
				token[Connection.Consts.ConfigItem] = Connection.GetConfiguration().Name;

				// 3. the token is kept where the connection will read it
				if (IsFileStorage)
					Connection.SaveToken(TokenFile, TokenPwd, token);
				else
					Connection.SaveDatabaseToken(TokenConnectionString, TokenId, TokenPwd, token);

				DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				ShowStatus(ex.Message, true);
			}
			finally
			{
				StopListening();
				if (!IsDisposed)
					buttonOK.Enabled = true;
			}
		}

		/// <summary>
		/// Opens the authorization page and waits for the provider's redirect; gives its query
		/// parameters as an object, or null when the user cancelled.
		/// </summary>
		private async Task<ObjectInstance> WaitForRedirect(string localListenUrl, Uri authorizeUri)
		{
			m_listener = new HttpListener();
			m_listener.Prefixes.Add(localListenUrl.EndsWith("/") ? localListenUrl : localListenUrl + "/");
			m_listener.Start();

			ShowStatus("Sign in and allow the access in the browser. If no browser opened, open: " + authorizeUri, false);
			try
			{
				System.Diagnostics.Process.Start(authorizeUri.ToString());
			}
			catch (Exception)
			{
				// no browser here: the address is shown for the user to open
			}

			HttpListenerContext callback;
			try
			{
				callback = await m_listener.GetContextAsync();
			}
			catch (Exception) when (m_listener == null || !m_listener.IsListening)
			{
				return null;
			}

			ObjectInstance redirect = Connection.Engine.Object.Construct();
			foreach (string key in callback.Request.QueryString.AllKeys)
				if (key != null)
					redirect[key] = callback.Request.QueryString[key];

			byte[] page = System.Text.Encoding.UTF8.GetBytes("<html><body>The authorization is complete; this window can be closed.</body></html>");
			callback.Response.ContentType = "text/html";
			callback.Response.OutputStream.Write(page, 0, page.Length);
			callback.Response.Close();
			ShowStatus("Authorized; getting the token...", false);
			return redirect;
		}

		private void StopListening()
		{
			HttpListener listener = m_listener;
			m_listener = null;
			if (listener != null && listener.IsListening)
				listener.Stop();
		}

		private void ShowStatus(string text, bool error)
		{
			labelStatus.ForeColor = error ? Color.DarkRed : SystemColors.ControlText;
			labelStatus.Text = text;
		}
	}
}
