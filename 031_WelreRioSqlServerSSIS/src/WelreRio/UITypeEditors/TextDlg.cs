/*
 * Modal form for editing one text value in an EditBox with OK and Cancel buttons. Callers set
 * TextResult, Format, Variables and PropertyName before showing it, and may attach validation
 * handlers. On OK, each attached handler checks the text; a failure shows its message and keeps
 * the dialog open, otherwise the dialog closes with OK.
 */
namespace WelreRio.UITypeEditors
{
  using System;
  using System.Drawing;
  using System.ComponentModel;
  using System.Windows.Forms;

  /// <summary>
  /// Dialog for editing a text value.
  /// </summary>
  internal sealed class TextDlg : Form
  {
    #region Delegates

    /// <summary>
    /// A handler returns false to reject the text and may set message to the error text that is
    /// shown.
    /// </summary>
    public delegate bool TextValidationEventHandler(string text, ref string message);
    public delegate bool TextValidationPNEventHandler(string propName, string text, ref string message);

    #endregion
    #region Events

    public event TextValidationEventHandler OnTextValidate;
    public event TextValidationPNEventHandler OnTextValidatePN;

    #endregion
    #region Variables

    private EditBox codebox;
    private Button okbtn;
    private Button cancelbtn;
    private string _propName; 

    #endregion
    #region Constructor

    public TextDlg()
    {
      InitializeComponent();
    }

    #endregion
    #region Public Methods

    protected override void Dispose( bool disposing )
    {
      base.Dispose (disposing);
    }

    /// <summary>
    /// Read-only mode hides the OK button, so the dialog can only be closed with the cancel button,
    /// captioned OK here.
    /// </summary>
    public bool ReadOnly
    {
      get { return !okbtn.Visible;}
      set
      {
        okbtn.Visible = !value;
        cancelbtn.Text = "OK";
        codebox.ReadOnly = value;
      }
    }

    public string TextResult { get {return codebox.Text;} set {codebox.Text = value;} }
    /// <summary>
    /// A null format is ignored; any other value replaces the format and hides the box's format
    /// indicator.
    /// </summary>
    public string Format {set{if(value!=null){codebox.ShowFormat = false; codebox.Format = value;}}}
    public string PropertyName { get{return _propName;} set{_propName = value;} }
    public string[] Variables {set{codebox.Variables = value;}}

    #endregion
    #region Auto Generated Code

    private void InitializeComponent()
    {
      this.okbtn = new Button();
      this.cancelbtn = new Button();
      this.codebox = new EditBox();
      this.SuspendLayout();
      // 
      // okbtn
      // 
      this.okbtn.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
      this.okbtn.DialogResult = DialogResult.OK;
      this.okbtn.ImeMode = ImeMode.NoControl;
      this.okbtn.Location = new Point(192, 268);
      this.okbtn.Name = "okbtn";
      this.okbtn.Size = new Size(88, 23);
      this.okbtn.TabIndex = 1;
      this.okbtn.Text = "OK";
      this.okbtn.Click += new EventHandler(okbtn_Click);
      // 
      // cancelbtn
      // 
      this.cancelbtn.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
      this.cancelbtn.DialogResult = DialogResult.Cancel;
      this.cancelbtn.ImeMode = ImeMode.NoControl;
      this.cancelbtn.Location = new Point(285, 268);
      this.cancelbtn.Name = "cancelbtn";
      this.cancelbtn.Size = new Size(88, 23);
      this.cancelbtn.TabIndex = 2;
      this.cancelbtn.Text = "Cancel";
      // 
      // codebox
      // 
      this.codebox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
        | AnchorStyles.Left) 
        | AnchorStyles.Right)));
      this.codebox.Font = new Font("Courier New", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
      this.codebox.Format = "code";
      this.codebox.Location = new Point(12, 12);
      this.codebox.MinimumSize = new Size(300, 150);
      this.codebox.Name = "codebox";
      this.codebox.ShowFormat = true;
      this.codebox.Size = new Size(361, 250);
      this.codebox.TabIndex = 0;
      // 
      // TextDlg
      // 
      this.AcceptButton = this.okbtn;
      this.AutoScaleBaseSize = new Size(5, 13);
      this.CancelButton = this.cancelbtn;
      this.ClientSize = new Size(384, 300);
      this.Controls.Add(this.codebox);
      this.Controls.Add(this.cancelbtn);
      this.Controls.Add(this.okbtn);
      this.Font = new Font("Courier New", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
      this.MinimizeBox = false;
      this.MinimumSize = new Size(336, 336);
      this.Name = "TextDlg";
      this.ShowIcon = false;
      this.StartPosition = FormStartPosition.CenterParent;
      this.ShowInTaskbar = false;
      this.Text = "Code Dialog";
      this.ResumeLayout(false);
    }
        #endregion

        #region Event handlers

        /// <summary>
        /// The OK button carries DialogResult.OK, so setting DialogResult to None on a failed check
        /// cancels the close and leaves the text in focus for correction.
        /// </summary>
        private void okbtn_Click(object sender, EventArgs e)
    {
      if(OnTextValidate != null)
      {
        string message = String.Empty;

        if(!OnTextValidate(codebox.Text, ref message))
        {
          this.codebox.Focus();
          this.DialogResult = DialogResult.None;
          UtilsUI.ShowException(message);
          return;
        }
      }

      // When both handlers are attached, the property-name handler runs only after the plain one
      // has accepted the text.
      if(OnTextValidatePN != null)
      {
        string message = String.Empty;

        if(!OnTextValidatePN(_propName, codebox.Text, ref message))
        {
          this.codebox.Focus();
          this.DialogResult = DialogResult.None;
          UtilsUI.ShowException(message);
          return;
        }
      }

      this.DialogResult = DialogResult.OK;
    }

        #endregion
  }
}
