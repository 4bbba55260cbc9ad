/*
 * Shows a modal dialog where the user picks a database connection string and then a token ID
 * stored in that database. The connection string can be typed, with the list reloaded when the
 * text box loses focus, or built in the connections dialog opened by the "..." button. Both paths
 * refresh the combo box through UpdateTokenIdNames. OK sets DialogResult only when both values are
 * present, and callers then read TokenId and TokenConnectionString.
 */
namespace WelreRio.SqlServer.SSIS
{
	using lj.Tokens;
	using Microsoft.DataTransformationServices.Controls;
	using Microsoft.DataTransformationServices.Design;
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Reflection;
	using System.Windows.Forms;

	public class SelectDatabaseToken : Form
	{
		/// <summary>
		/// Passed to the connections dialog and to DesignUtils.ShowDialog in
		/// ConfigureSqlConnectionButton_Click.
		/// </summary>
		IServiceProvider _serviceProvider;
		IContainer components;
		TextBox TokenConnectionStringTextBox;
		 Label label1;
		 Button ConfigureSqlConnectionButton;
		 Label label2;
		 ComboBox TokenIdComboBox;
		 Button CancelDialogButton;
		 Button OKButton;

		public SelectDatabaseToken(IServiceProvider serviceProvider)
		{
			_serviceProvider = serviceProvider;
			InitializeComponent();
			TokenConnectionStringTextBox.LostFocus += TokenConnectionStringTextBox_LostFocus;
			OKButton.Click += OKButton_Click;
		}

		/// <summary>
		/// Null until an item is chosen; the combo box is a drop-down list, so only loaded IDs can
		/// be returned.
		/// </summary>
		public string TokenId { get { return (string)TokenIdComboBox.SelectedItem; } }

		public string TokenConnectionString { get { return TokenConnectionStringTextBox.Text; } }

		void ConfigureSqlConnectionButton_Click(object sender, EventArgs e)
		{
			DtsForm dlg = UtilsUI.CreateConnectionsForm(_serviceProvider);

			if (DialogResult.OK == DesignUtils.ShowDialog(dlg, this, _serviceProvider))
			{
				// The connection string is read by invoking the property getter through
				// reflection, since the dialog is typed only as DtsForm.
				MethodInfo getConnectionStringMethod = dlg.GetType().GetMethod("get_ConnectionString");
				TokenConnectionStringTextBox.Text = getConnectionStringMethod.Invoke(dlg, null) as string;
				UpdateTokenIdNames();
			}
		}

		void TokenConnectionStringTextBox_LostFocus(object sender, EventArgs e)
		{
			UpdateTokenIdNames();
		}


	    void OKButton_Click(object sender, EventArgs e)
	    {
		    string msg = string.Empty;
			Control control = null;
		    // The checks run in order, so a missing connection string is reported before a missing
		    // token, and only the first failing control gets focus.
		    if (string.IsNullOrEmpty(TokenConnectionStringTextBox.Text))
		    {
			    control = TokenConnectionStringTextBox;
				msg = Res.Connections.InvalidTokenConnectionString;
		    }
			else if (TokenIdComboBox.SelectedItem == null)
			{
				control = TokenIdComboBox;
				msg = Res.Connections.InvalidTokenName;
			}
		    if (control == null)
			{
				// Setting DialogResult closes the modal dialog; on a failed check it stays open.
				this.DialogResult = DialogResult.OK;
		    } 
			else
			{
				MessageBox.Show(msg, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				control.Focus();
			}
	    }

	    void UpdateTokenIdNames()
	    {
		    // Blank text keeps the previous list. Otherwise the list is cleared first, so a failed
		    // load leaves it empty and shows the exception message.
		    if (string.IsNullOrWhiteSpace(TokenConnectionStringTextBox.Text)) return;
			TokenIdComboBox.Items.Clear();
		    try
		    {
				using (TokenDatabaseStorage tokenStorage = new TokenDatabaseStorage(TokenConnectionStringTextBox.Text))
				{
					TokenIdComboBox.Items.AddRange(tokenStorage.LoadTokenIds());
				}
		    }
		    catch (Exception ex)
			{
				MessageBox.Show(ex.Message + Res.Connections.SQLServerMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
	    }

	    protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		 void InitializeComponent()
		{
			this.TokenConnectionStringTextBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.ConfigureSqlConnectionButton = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.TokenIdComboBox = new System.Windows.Forms.ComboBox();
			this.CancelDialogButton = new System.Windows.Forms.Button();
			this.OKButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// TokenConnectionStringTextBox
			// 
			this.TokenConnectionStringTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.TokenConnectionStringTextBox.Location = new System.Drawing.Point(110, 6);
			this.TokenConnectionStringTextBox.Name = "TokenConnectionStringTextBox";
			this.TokenConnectionStringTextBox.Size = new System.Drawing.Size(250, 20);
			this.TokenConnectionStringTextBox.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(92, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Connection string:";
			// 
			// ConfigureSqlConnectionButton
			// 
			this.ConfigureSqlConnectionButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.ConfigureSqlConnectionButton.Location = new System.Drawing.Point(366, 5);
			this.ConfigureSqlConnectionButton.Name = "ConfigureSqlConnectionButton";
			this.ConfigureSqlConnectionButton.Size = new System.Drawing.Size(30, 23);
			this.ConfigureSqlConnectionButton.TabIndex = 2;
			this.ConfigureSqlConnectionButton.Text = "...";
			this.ConfigureSqlConnectionButton.UseVisualStyleBackColor = true;
			this.ConfigureSqlConnectionButton.Click += new System.EventHandler(ConfigureSqlConnectionButton_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 36);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(83, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = "Token Defintion:";
			// 
			// TokenIdComboBox
			// 
			this.TokenIdComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.TokenIdComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.TokenIdComboBox.FormattingEnabled = true;
			this.TokenIdComboBox.Location = new System.Drawing.Point(110, 33);
			this.TokenIdComboBox.Name = "TokenIdComboBox";
			this.TokenIdComboBox.Size = new System.Drawing.Size(250, 21);
			this.TokenIdComboBox.TabIndex = 4;
			// 
			// CancelDialogButton
			// 
			this.CancelDialogButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.CancelDialogButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelDialogButton.Location = new System.Drawing.Point(321, 65);
			this.CancelDialogButton.Name = "CancelButton";
			this.CancelDialogButton.Size = new System.Drawing.Size(75, 23);
			this.CancelDialogButton.TabIndex = 6;
			this.CancelDialogButton.Text = "Cancel";
			this.CancelDialogButton.UseVisualStyleBackColor = true;
			// 
			// OKButton
			// 
			this.OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.OKButton.Location = new System.Drawing.Point(240, 65);
			this.OKButton.Name = "OKButton";
			this.OKButton.Size = new System.Drawing.Size(75, 23);
			this.OKButton.TabIndex = 5;
			this.OKButton.Text = "OK";
			this.OKButton.UseVisualStyleBackColor = true;
			// 
			// SelectDatabaseToken
			// 
			this.AcceptButton = this.OKButton;
			this.CancelButton = this.CancelDialogButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AutoScale = true;
			this.ClientSize = new System.Drawing.Size(408, 96);
			this.Controls.Add(this.OKButton);
			this.Controls.Add(this.CancelDialogButton);
			this.Controls.Add(this.TokenIdComboBox);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.ConfigureSqlConnectionButton);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.TokenConnectionStringTextBox);
			this.MaximumSize = new System.Drawing.Size(5000, 135);
			this.MinimumSize = new System.Drawing.Size(424, 135);
			this.Name = "SelectDatabaseToken";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Select Database";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
