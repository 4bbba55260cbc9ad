/*
 * Fixed-size sign-in dialog that collects an email and a password. The Submit button, which is
 * also the Enter key's accept button, first checks that both boxes are non-empty, marking empty
 * ones through the error provider. Only when both pass does it raise OnSubmit, whose handlers read
 * the trimmed Email and Password properties. The link label and the second button each start a
 * process with a string from A.ag.
 */
using WelreRio.VS.Helpers;
using i.S;
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace WelreRio.VS.Forms
{
	public class DeployToCloudSignInForm : Form
	{
		/// <summary>
		/// Backing delegate for OnSubmit; the accessors swap it with compare-and-exchange loops so
		/// that concurrent adds or removes don't overwrite each other.
		/// </summary>
		private EventHandler OnSubmitE;
		private System.ComponentModel.IContainer components = (System.ComponentModel.IContainer)null;
		private GroupBox groupBox1;
		private TextBox tbPassword;
		private TextBox tbEmail;
		private Label lblPassword;
		private Label lblEmail;
		private Button btnSubmit;
		private LinkLabel llForgotPassword;
		private ErrorProvider epMain;
		private Button btnMakeAccount;

		public DeployToCloudSignInForm()
		{
			this.InitializeComponent();
		}

		public event EventHandler OnSubmit
		{
			add
			{
				EventHandler eventHandler = this.OnSubmitE;
				EventHandler comparand;
				do
				{
					comparand = eventHandler;
					EventHandler eventHandler2 = (EventHandler)Delegate.Combine((Delegate)comparand, (Delegate)value);
					// If another thread changed the field since it was read, CompareExchange
					// returns that newer value and the loop rebuilds the combination from it.
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.OnSubmitE, eventHandler2, comparand);
				}
				while (eventHandler != comparand);
			}
			remove
			{
				EventHandler eventHandler = this.OnSubmitE;
				EventHandler comparand;
				do
				{
					comparand = eventHandler;
					EventHandler eventHandler2 = (EventHandler)Delegate.Remove((Delegate)comparand, (Delegate)value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.OnSubmitE, eventHandler2, comparand);
				}
				while (eventHandler != comparand);
			}
		}

		private void btnSubmit_Click(object sender, EventArgs e)
		{
			if (!this.DoValidate())
				return;
			// Reading into a local means a handler removed after the null check cannot cause a
			// null invocation.
			EventHandler eventHandler = this.OnSubmitE;
			if (eventHandler == null)
				return;
			eventHandler((object)this, EventArgs.Empty);
		}

		public string Email => this.tbEmail.Text.Trim();

		/// <summary>
		/// Trim also strips leading and trailing spaces from the password itself.
		/// </summary>
		public string Password => this.tbPassword.Text.Trim();

		private bool DoValidate()
		{
			bool sucess = true;
			// Errors from a previous attempt are cleared first so they don't stay beside boxes
			// that are now filled.
			this.ClearValidationFlags();
			// The non-short-circuit & runs both checks, so an empty email and an empty password
			// are flagged together.
			return sucess & WinformsValidationHelper.ValidateNonEmptyTextBox(A.ag(-1124667262), this.tbEmail, this.epMain) & WinformsValidationHelper.ValidateNonEmptyTextBox(A.ag(-1124667210), this.tbPassword, this.epMain);
		}

		private void ClearValidationFlags()
		{
			foreach (TextBox control in new TextBox[2]
			{
		this.tbEmail,
		this.tbPassword
			})
				WinformsValidationHelper.ClearError(control, this.epMain);
		}

		private void llForgotPassword_LinkClicked(
		  object sender,
		  LinkLabelLinkClickedEventArgs e)
		{
			Process.Start(A.ag(-1124667207));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
				this.components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = (System.ComponentModel.IContainer)new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(DeployToCloudSignInForm));
			this.groupBox1 = new GroupBox();
			this.tbPassword = new TextBox();
			this.llForgotPassword = new LinkLabel();
			this.tbEmail = new TextBox();
			this.lblPassword = new Label();
			this.lblEmail = new Label();
			this.btnSubmit = new Button();
			this.epMain = new ErrorProvider(this.components);
			this.btnMakeAccount = new Button();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.epMain).BeginInit();
			this.SuspendLayout();
			this.groupBox1.Anchor = AnchorStyles.None;
			this.groupBox1.Controls.Add((Control)this.tbPassword);
			this.groupBox1.Controls.Add((Control)this.llForgotPassword);
			this.groupBox1.Controls.Add((Control)this.tbEmail);
			this.groupBox1.Controls.Add((Control)this.lblPassword);
			this.groupBox1.Controls.Add((Control)this.lblEmail);
			this.groupBox1.Location = new System.Drawing.Point(20, 26);
			this.groupBox1.Margin = new Padding(3, 2, 3, 2);
			this.groupBox1.Name = A.ag(-1124667318);
			this.groupBox1.Padding = new Padding(3, 2, 3, 2);
			this.groupBox1.Size = new System.Drawing.Size(433, 155);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = A.ag(-1124667267);
			this.tbPassword.Anchor = AnchorStyles.None;
			this.epMain.SetIconPadding((Control)this.tbPassword, 2);
			this.tbPassword.Location = new System.Drawing.Point(98, 68);
			this.tbPassword.Margin = new Padding(3, 2, 3, 2);
			this.tbPassword.Name = A.ag(-1124667375);
			this.tbPassword.PasswordChar = '*';
			this.tbPassword.Size = new System.Drawing.Size(313, 22);
			this.tbPassword.TabIndex = 2;
			this.llForgotPassword.AutoSize = true;
			this.llForgotPassword.Location = new System.Drawing.Point(11, 112);
			this.llForgotPassword.Margin = new Padding(3, 2, 3, 2);
			this.llForgotPassword.Name = A.ag(-1124667378);
			this.llForgotPassword.Size = new System.Drawing.Size(322, 17);
			this.llForgotPassword.TabIndex = 4;
			this.llForgotPassword.TabStop = true;
			this.llForgotPassword.Text = A.ag(-1124667329);
			this.llForgotPassword.LinkClicked += new LinkLabelLinkClickedEventHandler(this.llForgotPassword_LinkClicked);
			this.tbEmail.Anchor = AnchorStyles.None;
			this.epMain.SetIconPadding((Control)this.tbEmail, 2);
			this.tbEmail.Location = new System.Drawing.Point(98, 32);
			this.tbEmail.Margin = new Padding(3, 2, 3, 2);
			this.tbEmail.Name = A.ag(-1124665355);
			this.tbEmail.Size = new System.Drawing.Size(313, 22);
			this.tbEmail.TabIndex = 1;
			this.lblPassword.Anchor = AnchorStyles.None;
			this.lblPassword.AutoSize = true;
			this.lblPassword.Location = new System.Drawing.Point(12, 71);
			this.lblPassword.Name = A.ag(-1124665369);
			this.lblPassword.Size = new System.Drawing.Size(74, 17);
			this.lblPassword.TabIndex = 1;
			this.lblPassword.Text = A.ag(-1124665368);
			this.lblEmail.Anchor = AnchorStyles.None;
			this.lblEmail.AutoSize = true;
			this.lblEmail.Location = new System.Drawing.Point(12, 35);
			this.lblEmail.Name = A.ag(-1124665448);
			this.lblEmail.Size = new System.Drawing.Size(47, 17);
			this.lblEmail.TabIndex = 0;
			this.lblEmail.Text = A.ag(-1124665459);
			this.btnSubmit.Anchor = AnchorStyles.None;
			this.btnSubmit.Location = new System.Drawing.Point(362, 197);
			this.btnSubmit.Margin = new Padding(3, 2, 3, 2);
			this.btnSubmit.Name = A.ag(-1124665410);
			this.btnSubmit.Size = new System.Drawing.Size(91, 33);
			this.btnSubmit.TabIndex = 3;
			this.btnSubmit.Text = A.ag(-1124665426);
			this.btnSubmit.UseVisualStyleBackColor = true;
			this.btnSubmit.Click += new EventHandler(this.btnSubmit_Click);
			this.epMain.BlinkStyle = ErrorBlinkStyle.NeverBlink;
			this.epMain.ContainerControl = (ContainerControl)this;
			this.btnMakeAccount.Anchor = AnchorStyles.None;
			this.btnMakeAccount.Location = new System.Drawing.Point(21, 199);
			this.btnMakeAccount.Margin = new Padding(3, 2, 3, 2);
			this.btnMakeAccount.Name = A.ag(-1124665518);
			this.btnMakeAccount.Size = new System.Drawing.Size(85, 31);
			this.btnMakeAccount.TabIndex = 5;
			this.btnMakeAccount.Text = A.ag(-1124665532);
			this.btnMakeAccount.UseVisualStyleBackColor = true;
			this.btnMakeAccount.Click += (EventHandler)((sender, e) => {
                Process.Start(A.ag(-1124667199));
			});
			this.AcceptButton = (IButtonControl)this.btnSubmit;
			this.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(477, 243);
			this.Controls.Add((Control)this.btnMakeAccount);
			this.Controls.Add((Control)this.btnSubmit);
			this.Controls.Add((Control)this.groupBox1);
			this.Icon = (System.Drawing.Icon)componentResourceManager.GetObject(A.ag(-1124665525));
			this.Margin = new Padding(3, 2, 3, 2);
			this.MaximumSize = new System.Drawing.Size(495, 290);
			this.MinimumSize = new System.Drawing.Size(495, 290);
			this.Name = A.ag(-1124665480);
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = A.ag(-1124665574);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.epMain).EndInit();
			this.ResumeLayout(false);
		}
	}
}
