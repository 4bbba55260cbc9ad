/*
 * Modal dialog for editing text in an EditBox, with an optional validation callback. On OK,
 * ValidationInfo invokes a method through reflection with the text and a reason slot. A false
 * result keeps the dialog open and shows the reason.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

namespace WelreRio.SqlServer.SSIS
{
	internal class TextDlg : Form
    {
        EditBox textBox;        
        System.Windows.Forms.Button btnOk;
        System.Windows.Forms.Button btnCancel;
        /// <summary>
        /// Read by btnOk_Click on every OK click.
        /// </summary>
        ValidationInfo m_validation;
        
        public TextDlg()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }
                
        protected override void Dispose( bool disposing )
        {
            base.Dispose( disposing );
        }

        public string TextResult
        {
            get
            {
                return textBox.Text;
            }
            set
            {
                textBox.Text = value;
            }
        }
        public ValidationInfo Validation
        {
            get { return m_validation; }
            set { m_validation = value; }
        }
        /// <summary>
        /// A non-null format is applied and the format switch is turned off; null leaves the
        /// designer's "plain" format.
        /// </summary>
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
        private void InitializeComponent()
        {
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.textBox = new WelreRio.SqlServer.SSIS.EditBox();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnOk.Location = new System.Drawing.Point(192, 268);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(88, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new EventHandler(btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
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
            this.textBox.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right;
            this.textBox.Font = new System.Drawing.Font("Tahoma", 8.25F);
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
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(384, 300);
            this.Controls.Add(this.textBox);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(336, 336);
            this.Name = "TextDlg";
            this.ShowIcon = false;
            this.Text = "Enter text";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Setting DialogResult to None cancels the close that the button's OK result would
        /// otherwise trigger.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            if (m_validation.Validate(textBox.Text))
            {
                DialogResult = DialogResult.OK;
                return;
            }
            textBox.Focus();
            DialogResult = DialogResult.None;
        }

        #region Nested type: ValidationInfo
        public class ValidationInfo
        {
            private object m_object;
            /// <summary>
            /// Called with (value, reason) and must return bool; Validate reads the reason back
            /// from the argument array after the call.
            /// </summary>
            private MethodInfo m_method;
            public ValidationInfo(object obj, MethodInfo method)
            {
                m_object = obj;
                m_method = method;
            }

            public bool Validate(string value)
            {
                bool result = true;
                // With no method, every value is accepted.
                if (m_method != null)
                {
                    string reason = null;
                    try
                    {
                        object[] param = new object[] { value, reason};
                        result = (bool)m_method.Invoke(m_object, param);
                        reason = (string)param[1];
                    }
                    catch (Exception ex)
                    {
                        // Any exception counts as a failed validation, with the caught exception's
                        // message as the reason.
                        result = false;
                        reason = ex.Message;
                    }
                    // A false result with a null reason fails without showing anything.
                    if (!result && reason != null)
                    {
                        UtilsUI.ShowException(reason);
                    }
                }

                return result;
            }
        }
        #endregion
    }
}
