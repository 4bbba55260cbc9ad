/*
 * Dialog for choosing a token. The user picks a connection as token storage, token ids are loaded
 * from it into a drop-down, and the OK result returns both. Callers read TokenConnectionString and
 * TokenId after DialogResult.OK. The list reloads when the storage box loses focus or when the
 * connection picker returns OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;

namespace WelreRio.SqlServer.SSIS
{
	public class SelectDatabaseToken : Form
	{
		private IServiceProvider serviceProvider;

		private IContainer components;

		private TextBox textBoxStorage;

		private Label labelStorage;

		private Button buttonStorage;

		private Label labelToken;

		private ComboBox comboBoxToken;

		private Button buttonCancel;

		private Button buttonOK;

		/// <summary>
		/// Null when nothing is selected; the OK handler blocks an OK result in that case.
		/// </summary>
		public string TokenId => (string) comboBoxToken.SelectedItem;

		public string TokenConnectionString => textBoxStorage.Text;

		public SelectDatabaseToken(IServiceProvider serviceProvider)
		{
			this.serviceProvider = serviceProvider;
			InitializeComponent();
			// Reloading on lost focus covers connection text typed by hand rather than picked.
			textBoxStorage.LostFocus += delegate
			{
				OnStorageChange();
			};
			buttonOK.Click += delegate
			{
				string message = string.Empty;
				Control invalidControl = null;
				// Storage is checked before token, so with both empty only the storage box is
				// reported and focused. DialogResult stays unset, so the dialog stays open.
				if (string.IsNullOrEmpty(textBoxStorage.Text))
				{
					invalidControl = textBoxStorage;
					message = Res.Connections.InvalidTokenConnectionString;
				}
				else if (comboBoxToken.SelectedItem == null)
				{
					invalidControl = comboBoxToken;
					message = Res.Connections.InvalidTokenName;
				}
				if (invalidControl == null)
				{
					DialogResult = DialogResult.OK;
					return;
				}
				MessageBox.Show(message, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				invalidControl.Focus();
			};
		}

		private void buttonStorage_Click(object sender, EventArgs e)
		{
			DtsForm dtsForm = UtilsUI.CreateConnectionsForm(serviceProvider);
			if (Microsoft.DataTransformationServices.Design.DesignUtils.ShowDialog(dtsForm, this, serviceProvider) == DialogResult.OK)
			{
				// The picker's GetConnectionID is called through reflection; its result becomes
				// the storage text, or null if it is not a string.
				MethodInfo method = dtsForm.GetType().GetMethod("GetConnectionID");
				textBoxStorage.Text = method.Invoke(dtsForm, null) as string;
				OnStorageChange();
			}
		}

		private void OnStorageChange()
		{
			if (!string.IsNullOrWhiteSpace(textBoxStorage.Text))
			{
				// The list is cleared before loading, so a failed load leaves it empty and any
				// earlier selection is lost.
				comboBoxToken.Items.Clear();
				try
				{
					// The storage object is disposed as soon as the ids are read.
					using (TokenDatabaseStorage tokenDatabaseStorage = new TokenDatabaseStorage(textBoxStorage.Text))
					{
						comboBoxToken.Items.AddRange(tokenDatabaseStorage.LoadTokenIds());
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message + Res.Connections.SQLServerMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			textBoxStorage = new TextBox();
			labelStorage = new Label();
			buttonStorage = new Button();
			labelToken = new Label();
			comboBoxToken = new ComboBox();
			buttonCancel = new Button();
			buttonOK = new Button();
			SuspendLayout();
			textBoxStorage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			textBoxStorage.Location = new Point(110, 6);
			textBoxStorage.Name = "textBoxStorage";
			textBoxStorage.Size = new Size(250, 20);
			textBoxStorage.TabIndex = 1;
			labelStorage.AutoSize = true;
			labelStorage.Location = new Point(12, 9);
			labelStorage.Name = "labelStorage";
			labelStorage.Size = new Size(92, 13);
			labelStorage.TabIndex = 0;
			labelStorage.Text = "Token Storage*:";
			buttonStorage.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			buttonStorage.Location = new Point(366, 5);
			buttonStorage.Name = "buttonStorage";
			buttonStorage.Size = new Size(30, 23);
			buttonStorage.TabIndex = 2;
			buttonStorage.Text = "...";
			buttonStorage.UseVisualStyleBackColor = true;
			buttonStorage.Click += buttonStorage_Click;
			labelToken.AutoSize = true;
			labelToken.Location = new Point(12, 36);
			labelToken.Name = "labelToken";
			labelToken.Size = new Size(83, 13);
			labelToken.TabIndex = 3;
			labelToken.Text = "Token Name*:";
			comboBoxToken.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			comboBoxToken.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxToken.FormattingEnabled = true;
			comboBoxToken.Location = new Point(110, 33);
			comboBoxToken.Name = "comboBoxToken";
			comboBoxToken.Size = new Size(250, 21);
			comboBoxToken.TabIndex = 4;
			buttonCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.Location = new Point(321, 65);
			buttonCancel.Name = "buttonCancel";
			buttonCancel.Size = new Size(75, 23);
			buttonCancel.TabIndex = 6;
			buttonCancel.Text = "Cancel";
			buttonCancel.UseVisualStyleBackColor = true;
			buttonOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			buttonOK.Location = new Point(240, 65);
			buttonOK.Name = "buttonOK";
			buttonOK.Size = new Size(75, 23);
			buttonOK.TabIndex = 5;
			buttonOK.Text = "OK";
			buttonOK.UseVisualStyleBackColor = true;
			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
			AutoScaleBaseSize = new Size(5, 13);
			AutoScale = true;
			ClientSize = new Size(408, 96);
			Controls.Add(buttonOK);
			Controls.Add(buttonCancel);
			Controls.Add(comboBoxToken);
			Controls.Add(labelToken);
			Controls.Add(buttonStorage);
			Controls.Add(labelStorage);
			Controls.Add(textBoxStorage);
			MaximumSize = new Size(5000, 135);
			MinimumSize = new Size(424, 135);
			Name = "SelectDatabaseToken";
			ShowIcon = false;
			ShowInTaskbar = false;
			Text = "Select Token";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
