/*
 * Shows a resizable text editor for a fetch XML statement and returns it through Statement when
 * the user confirms. The caller sets Component, Statement and Variables before showing the dialog,
 * then reads Statement after OK. The builder button opens a second dialog seeded with the current
 * text. That dialog is created once, on the first click, after the component's connections are
 * acquired. It is then reused, and Dispose tears it down together with those connections.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.GridControl;

namespace WelreRio.SqlServer.SSIS
{
  [HelpContextAttribute("http://www.welrerio.com/ssis/dynamics-crm-source")]
  internal sealed class FetchXmlDlg : BaseForm
  {
    private EditBox fetchXml;
    private Button buttonOK;
    private Button buttonCancel;
    private Button buttonHelp;
    private Button buttonBuilder;
    private CrmSource crmSource;
    /// <summary>
    /// Stays null until the first builder click; a non-null value also means connections were
    /// acquired and must be released.
    /// </summary>
    private FetchBuildDlg _fetchBuildDlg;
    private ToolTip help;

    public FetchXmlDlg()
      : base(Properties.Resources.xml, Res.CrmSource.FetchXmlBanner, OnLoadHandling.None)
    {
      InitializeComponent();

      // Create help
      help = new ToolTip();
      // Delays are milliseconds: the tip appears after 1 s, hides after 5 s, and re-shows after
      // 0.5 s. ShowAlways displays it even when the form is inactive.
      help.AutoPopDelay = 5000;
      help.InitialDelay = 1000;
      help.ReshowDelay = 500;
      help.ShowAlways = true;
      // Set up the ToolTip text for the builder button.
      help.SetToolTip(buttonBuilder, Res.CrmSource.BuilderTT);

      HighDpiHelper.AdjustButtonImageDpiScale(buttonBuilder);
    }

    /// <summary>
    /// The builder and the connections are released only if the builder exists, because only
    /// buttonBuilder_Click acquires connections.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);

      // Release fetch builder
      if (_fetchBuildDlg != null)
      {
        _fetchBuildDlg.Dispose();
        _fetchBuildDlg = null;

        crmSource.ReleaseConnections();
      }
    }

    /// <summary>
    /// Must be set before the builder button is clicked, since buttonBuilder_Click dereferences it.
    /// </summary>
    public CrmSource Component
    {
      get { return crmSource; }
      set { crmSource = value; }
    }

    public string Statement
    {
      get { return fetchXml.Text; }
      set { fetchXml.Text = value; }
    }

    public string[] Variables
    {
      set { fetchXml.Variables = value; }
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FetchXmlDlg));
      this.buttonOK = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.fetchXml = new WelreRio.SqlServer.SSIS.EditBox();
      this.buttonHelp = new System.Windows.Forms.Button();
      this.buttonBuilder = new System.Windows.Forms.Button();
      this.SuspendLayout();
      //
      // buttonOK
      //
      this.buttonOK.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
      this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.buttonOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.buttonOK.Location = new System.Drawing.Point(318, 331);
      this.buttonOK.Name = "buttonOK";
      this.buttonOK.Size = new System.Drawing.Size(75, 23);
      this.buttonOK.TabIndex = 3;
      this.buttonOK.Text = "OK";
      this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
      //
      // buttonCancel
      //
      this.buttonCancel.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.buttonCancel.Location = new System.Drawing.Point(399, 331);
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.Size = new System.Drawing.Size(75, 23);
      this.buttonCancel.TabIndex = 4;
      this.buttonCancel.Text = "Cancel";
      //
      // fetchXml
      //
      this.fetchXml.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                                                                  | System.Windows.Forms.AnchorStyles.Left)
                                                                 | System.Windows.Forms.AnchorStyles.Right);
      this.fetchXml.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.fetchXml.Format = "mixedhighlight";
      this.fetchXml.Location = new System.Drawing.Point(12, 15);
      this.fetchXml.MinimumSize = new System.Drawing.Size(300, 150);
      this.fetchXml.Name = "fetchXml";
      this.fetchXml.ShowFormat = false;
      this.fetchXml.Size = new System.Drawing.Size(461, 308);
      this.fetchXml.TabIndex = 0;
      //
      // buttonHelp
      //
      this.buttonHelp.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
      this.buttonHelp.Location = new System.Drawing.Point(46, 331);
      this.buttonHelp.Name = "buttonHelp";
      this.buttonHelp.Size = new System.Drawing.Size(75, 23);
      this.buttonHelp.TabIndex = 2;
      this.buttonHelp.Text = "Help";
      this.buttonHelp.UseVisualStyleBackColor = true;
      this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
      //
      // buttonBuilder
      //
      this.buttonBuilder.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
      this.buttonBuilder.FlatAppearance.BorderSize = 0;
      this.buttonBuilder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.buttonBuilder.Image = Res.CrmSource.FindIcon.ToBitmap();
      this.buttonBuilder.Location = new System.Drawing.Point(10, 305);
      this.buttonBuilder.Name = "buttonBuilder";
      this.buttonBuilder.Size = new System.Drawing.Size(26, 23);
      this.buttonBuilder.TabIndex = 1;
      this.buttonBuilder.UseVisualStyleBackColor = true;
      this.buttonBuilder.Click += new System.EventHandler(this.buttonBuilder_Click);
      //
      // FetchXmlDlg
      //
      this.AcceptButton = this.buttonOK;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
      this.CancelButton = this.buttonCancel;
      this.ClientSize = new System.Drawing.Size(484, 364);
      this.Controls.Add(this.buttonBuilder);
      this.Controls.Add(this.buttonHelp);
      this.Controls.Add(this.fetchXml);
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.buttonOK);
      this.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(336, 336);
      this.Name = "FetchXmlDlg";
      this.ShowIcon = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Fetch XML Statement";
      this.ResumeLayout(false);
    }

    /// <summary>
    /// The OK button's own DialogResult would close the form. Resetting it to None keeps the dialog
    /// open on empty text. Whitespace-only text counts as non-empty.
    /// </summary>
    private void buttonOK_Click(object sender, System.EventArgs e)
    {
      // Validate input
      if (!String.IsNullOrEmpty(fetchXml.Text))
      {
        DialogResult = DialogResult.OK;
      }
      else
      {
        UtilsUI.ShowException(Res.CrmSource.FetchXmlNotSpecified);

        fetchXml.Focus();

        DialogResult = DialogResult.None;
      }
    }

    private void buttonHelp_Click(object sender, System.EventArgs e)
    {
      UtilsUI.ShowHelp(this, UtilsUI.ShowException);
    }

    private void buttonBuilder_Click(object sender, System.EventArgs e)
    {
      // Create waiter
      using (WaitCursor waiter = new WaitCursor())
      {
        try
        {
          // Acquiring connections, wiring the builder and Navigate happen only once per dialog
          // lifetime; later clicks reuse the builder.
          if (_fetchBuildDlg == null)
          {
            crmSource.AcquireConnections(null);

            // Create fetch XML builder
            _fetchBuildDlg = new FetchBuildDlg();

            _fetchBuildDlg.Connection = crmSource.Connection;
            _fetchBuildDlg.Navigate();
          }

          // Set statement
          _fetchBuildDlg.Statement = Statement;

          // Load from builder
          if (_fetchBuildDlg.ShowDialog() == DialogResult.OK)
          {
            Statement = _fetchBuildDlg.Statement;
          }
        }
        catch (Exception ex)
        {
          // Any failure, including acquiring connections, is shown to the user and the dialog
          // stays open.
          UtilsUI.ShowException(ex);
        }
      }
    }
  }
}
