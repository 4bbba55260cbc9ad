/*
 * Hosts a web browser that opens the server's FetchXML builder page for a CRM connection and
 * passes the query between the page and Statement. Navigate builds the target URL from the
 * service's Url and then either posts the connection's navigation data or opens the target
 * directly. The first DocumentCompleted then navigates to the target. When the builder page
 * completes, Statement is loaded into the page's editor and OK and Cancel become visible. On OK a
 * page function is called to produce the XML, which is reformatted and becomes Statement.
 * Connection must be set before Navigate.
 */
using System;
using System.Xml;
using System.Text;
using System.Windows.Forms;
using System.Threading;

namespace WelreRio.SqlServer.SSIS
{
  internal sealed class FetchBuildDlg : Form
  {
    private WelreRio.Dynamics.Crm.Connection m_Connection = null;
    private string m_statement = null;
    private string m_targetUrl = null;
    private bool m_navigated = false;
    private System.ComponentModel.IContainer components;
    private WebBrowser webBrowser;
    private Button buttonOK;
    private Button buttonCancel;

        public void Navigate()
        {
            var url = (string)Utils.GetProperty(Connection.GetService(0), "Url");
            m_targetUrl = new Uri(url).GetLeftPart(UriPartial.Authority) + "/tools/fetchxmlbuilder/default.aspx";

            Connection.GetNavigationData(out string postData, out string encType);
            // When the connection supplies navigation data, the first request carries a
            // form-urlencoded header. Otherwise the builder page is opened directly.
            if (!string.IsNullOrEmpty(postData))
            {
                webBrowser.Navigate(postData, string.Empty, Encoding.UTF8.GetBytes(encType), "Content-Type: application/x-www-form-urlencoded" + Environment.NewLine);
            }
            else
            {
                webBrowser.Navigate(m_targetUrl);
            }
        }

        public FetchBuildDlg() : base()
    {
      InitializeComponent();
      HighDpiHelper.ScaleByDpi(this);
    }

    public WelreRio.Dynamics.Crm.Connection Connection
    {
      get => m_Connection;
      set => m_Connection = value;
    }

    public string Statement
    {
      get => m_statement;
      set
      {
        m_statement = value;
        // Before the page is primed the value is only stored, and the builder page's completion
        // shows it later.
        if (m_navigated)
          ShowStatement(Statement);
      }
    }

    private void OnDocumentCompleted(object sender , WebBrowserDocumentCompletedEventArgs e)
    {
      // prime it
      if (!m_navigated)
      {
        m_navigated = true;
        webBrowser.Navigate(m_targetUrl);
        return;
      }

      // The URL match ignores case. Clearing m_targetUrl makes later completions skip this block,
      // so the statement is loaded once.
      if (!string.IsNullOrEmpty(m_targetUrl) && e.Url.OriginalString.ToLower().Contains("/tools/fetchxmlbuilder/default.aspx".ToLower()))
      {
        m_targetUrl = string.Empty;
        // Blocks the UI thread for one second before scripting the page.
        Thread.Sleep(1000);
        ShowStatement(Statement);
        buttonOK.Visible = buttonCancel.Visible = true;
      }
    }

    private void OnButtonOk_Click(object sender , EventArgs e)
    {
      string xml = string.Empty;
      // The four spellings are tried in order and the first non-null result wins. If none returns
      // anything, xml stays empty.
      foreach (var functionName in new string[] { "generateFetchXml", "generateFetchXML", "buildFetchXml", "buildFetchXML" })
      {
        object result = webBrowser.Document.InvokeScript("eval" , new object[] {
                    functionName + "()"
                   });
        if (result != null)
        {
          xml = result.ToString();
          break;
        }
      }

      // Setting Statement also pushes the formatted XML back into the page, because m_navigated is
      // true by now. buttonOK's DialogResult then closes the form.
      Statement = Utils.FormatXml(Utils.LoadXmlDocSafe(xml));
    }

    private void OnButtonCancel_Click(object sender , EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
    }

    private void ShowStatement(string statement)
    {
      // A null or empty statement leaves the page editor untouched.
      if (!string.IsNullOrEmpty(statement))
      {
        // setting the FetchXML rejects the header line with the XML encoding,
        // so remove it.
        statement = statement.Replace("<?xml version=\"1.0\" encoding=\"utf-16\"?>", string.Empty);
        statement = statement.Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>", string.Empty);
        statement = statement.Replace("<?xml version=\"1.0\" encoding=\"unicode\"?>", string.Empty);
        // Double quotes become single quotes and line breaks become escape sequences, so the text
        // fits inside the double-quoted script string built below. For example, <a x="1"> followed
        // by CRLF becomes <a x='1'>\r\n.
        statement = statement.Replace("\"" , "'");
        statement = statement.Replace("\r", "\\r").Replace("\n", "\\n");

        // When the SQL query view element exists, the editor is cleared first. Otherwise
        // generateSql() runs before the value is set.
        if (this.webBrowser.Document.All["sqlqueryview"] != null)
        {
          webBrowser.Document.InvokeScript("eval" , new object[] {
                    "sqleditor.clearValue();"});
          webBrowser.Document.InvokeScript("eval" , new object[] {
                    "sqleditor.setValue(\""
                                + statement
                                + "\");"});
        }
        else
        {
          webBrowser.Document.InvokeScript("eval" , new object[] {
                    "generateSql(); "});
          webBrowser.Document.InvokeScript("eval" , new object[] {
                    "sqleditor.setValue(\""
                                + statement
                                + "\");"});

        }
      }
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
        webBrowser = new WebBrowser();
        buttonOK = new Button();
        buttonCancel = new Button();
        SuspendLayout();
            // 
            // webBrowser
            // 
            webBrowser.AllowWebBrowserDrop = false;
            webBrowser.Dock = DockStyle.Fill;
            webBrowser.Location = new System.Drawing.Point(0, 0);
            webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            webBrowser.Name = "webBrowser";
            webBrowser.ScriptErrorsSuppressed = true;
            webBrowser.Size = new System.Drawing.Size(584, 364);
            webBrowser.TabIndex = 0;
            webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(OnDocumentCompleted);
            // 
            // buttonOK
            // 
            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Location = new System.Drawing.Point(20, 326);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new System.Drawing.Size(75, 23);
            buttonOK.TabIndex = 1;
            buttonOK.Text = "OK";
            buttonOK.UseVisualStyleBackColor = true;
            buttonOK.Visible = false;
            buttonOK.Click += OnButtonOk_Click;
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new System.Drawing.Point(101, 326);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(75, 23);
            buttonCancel.TabIndex = 2;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Visible = false;
            // 
            // FetchBuildDlg
            // 
            AcceptButton = buttonOK;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            ClientSize = new System.Drawing.Size(584, 364);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            Controls.Add(webBrowser);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(600, 400);
            Name = "FetchBuildDlg";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Fetch Xml Builder";
            ResumeLayout(false);

    }
  }
}
