/*
 * A text-entry form whose OK button runs an optional check, invoked by reflection, before it lets
 * the form close. The caller sets TextResult, Format and Validation before showing it and reads
 * TextResult afterwards. When the check fails, the click handler keeps the form open and puts
 * focus back in the text box.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Basic text dialog.
	/// </summary>
	internal class TextDlg : System.Windows.Forms.Form
	{
		private EditBox textBox;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private ValidationInfo m_validation = null;

		public class ValidationInfo
		{
			private object m_object;
			private System.Reflection.MethodInfo m_method;

			public ValidationInfo(object obj, System.Reflection.MethodInfo method)
			{
				m_object = obj;
				m_method = method;
			}
			/// <summary>
			/// Returns true when no method is set. Otherwise the method gets the text plus a second
			/// slot it may fill with a message, and a thrown exception counts as failure with the
			/// exception's message.
			/// </summary>
			public bool Validate(string value)
			{
				bool ret = true;
				if (m_method != null)
				{
					string message = null;
					try
					{
						object[] parameters = new object[2];
						parameters[0] = value;
						parameters[1] = message;
						ret = (bool)m_method.Invoke(m_object, parameters);
						// Reflection copies an out or ref argument back into the array, so this
						// reads any message the method set.
						message = (string)parameters[1];
					}
					catch (Exception e)
					{
						ret = false;
						message = e.Message;
					}
					if (!ret && message != null)
					{
						UtilsUI.ShowException(message);
					}
				}
				return ret;
			}
		}

		public TextDlg()
		{
			//
			// Required for Win32 Form Support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		public string TextResult
		{
			get { return textBox.Text; }
			set { textBox.Text = value; }
		}

		public ValidationInfo Validation
		{
			get { return m_validation; }
			set { m_validation = value; }
		}

		public string Format
		{
			set
			{
				if (value != null)
				{
					textBox.ShowFormat = false;
					textBox.Format = value;
				}
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Win32 Form Support
		/// </summary>
		private void InitializeComponent()
		{
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.textBox = new WelreRio.SqlServer.SSIS.EditBox();
			this.SuspendLayout();
			// 
			// btnOk
			// 
			this.btnOk.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnOk.Location = new System.Drawing.Point(192, 268);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(88, 23);
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnCancel.Location = new System.Drawing.Point(285, 268);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			// 
			// textBox
			// 
			this.textBox.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.textBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.textBox.Format = "plain";
			this.textBox.Location = new System.Drawing.Point(12, 12);
			this.textBox.MinimumSize = new System.Drawing.Size(300, 150);
			this.textBox.Name = "textBox";
			this.textBox.ShowFormat = true;
			this.textBox.Size = new System.Drawing.Size(361, 250);
			this.textBox.TabIndex = 0;
			// 
			// TextDlg
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(384, 300);
			this.Controls.Add(this.textBox);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(336, 336);
			this.Name = "TextDlg";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ShowInTaskbar = false;
			this.Text = "Enter text";
			this.ResumeLayout(false);

		}
		#endregion

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			if (m_validation == null || m_validation.Validate(textBox.Text))
			{
				DialogResult = DialogResult.OK;
			}
			else
			{
				textBox.Focus();
				// None cancels the close that the button's own OK result would otherwise trigger.
				DialogResult = DialogResult.None;
			}
		}
	}
}
