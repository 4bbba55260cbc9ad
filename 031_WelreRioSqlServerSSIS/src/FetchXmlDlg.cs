/*
 * A modal dialog for editing a FetchXML statement as text. The caller sets Component, Statement
 * and Variables, shows the dialog, and reads Statement back after OK. OK is refused while the text
 * is empty. The builder button creates a second dialog on first use, after acquiring the
 * component's connections, and reuses it on later clicks. Dispose disposes that dialog and
 * releases the connections.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Windows.Forms;

    using Microsoft.DataTransformationServices.Controls;
    using Microsoft.DataWarehouse.Controls;
    using Microsoft.SqlServer.Dts.Design;
    using Microsoft.SqlServer.Dts.Pipeline;
    using Microsoft.SqlServer.Dts.Runtime;

    [HelpContext("http://www.ssis-vendor.example/ssis/dynamics-crm-source")]
    internal sealed class FetchXmlDlg : BaseForm
    {
        private EditBox rtbFetch;
        private Button btnOK;
        private Button btnCancel;
        private Button btnHelp;
        private Button btnBuilder;
        private CrmSource source;
        private FetchBuildDlg fetchBuilderDlg;
        private ToolTip tooltip;

        public FetchXmlDlg()
            : base(Properties.Resources.xml, Res.CrmSource.FetchXmlBanner, OnLoadHandling.None)
        {
            InitializeComponent();

            // The tooltip appears after 1000 ms, stays for 5000 ms, and shows even when the form
            // is inactive.
            tooltip = new ToolTip();
            tooltip.AutoPopDelay = 5000;
            tooltip.InitialDelay = 1000;
            tooltip.ReshowDelay = 500;
            tooltip.ShowAlways = true;
            tooltip.SetToolTip(btnBuilder, Res.CrmSource.BuilderTT);
            HighDpiHelper.AdjustButtonImageDpiScale(btnBuilder);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Connections are released only when the builder exists, because OnBuilder acquires
            // them only when it creates the builder.
            if (fetchBuilderDlg != null)
            {
                fetchBuilderDlg.Dispose();
                fetchBuilderDlg = null;
                source.ReleaseConnections();
            }
        }

        #region Public Properties

        public CrmSource Component { get { return source; } set { source = value; } }

        public string Statement { get { return rtbFetch.Text; } set { rtbFetch.Text = value; } }

        public string[] Variables { set { rtbFetch.Variables = value; } }

        #endregion Public Properties

        /// <summary>
        /// The OK click handler runs after the button has set DialogResult to OK. Resetting it to
        /// None for empty text keeps the dialog open and puts focus back in the editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FetchXmlDlg));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.rtbFetch = new WelreRio.SqlServer.SSIS.EditBox();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnBuilder = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // btnOK
            //
            this.btnOK.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnOK.Location = new System.Drawing.Point(318, 331);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler((sender, e) =>
            {
                if (!string.IsNullOrEmpty(rtbFetch.Text))
                {
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                    return;
                }
                UtilsUI.ShowException(Res.CrmSource.FetchXmlNotSpecified);
                rtbFetch.Focus();
                this.DialogResult = System.Windows.Forms.DialogResult.None;
            });
            //
            // btnCancel
            //
            this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnCancel.Location = new System.Drawing.Point(399, 331);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            //
            // rtbFetch
            //
            this.rtbFetch.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rtbFetch.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rtbFetch.Format = "fetchxml";
            this.rtbFetch.Location = new System.Drawing.Point(12, 15);
            this.rtbFetch.MinimumSize = new System.Drawing.Size(300, 150);
            this.rtbFetch.Name = "rtbFetch";
            this.rtbFetch.ShowFormat = false;
            this.rtbFetch.Size = new System.Drawing.Size(461, 308);
            this.rtbFetch.TabIndex = 0;
            //
            // btnHelp
            //
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnHelp.Location = new System.Drawing.Point(46, 331);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(75, 23);
            this.btnHelp.TabIndex = 2;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(OnHelp);
            //
            // btnBuilder
            //
            this.btnBuilder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnBuilder.FlatAppearance.BorderSize = 0;
            this.btnBuilder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBuilder.Image = ((System.Drawing.Image)(WelreRio.SqlServer.SSIS.Res.CrmSource.FindIcon.ToBitmap()));
            this.btnBuilder.Location = new System.Drawing.Point(10, 305);
            this.btnBuilder.Name = "btnBuilder";
            this.btnBuilder.Size = new System.Drawing.Size(26, 23);
            this.btnBuilder.TabIndex = 1;
            this.btnBuilder.UseVisualStyleBackColor = true;
            this.btnBuilder.Click += new System.EventHandler(OnBuilder);
            //
            // FetchXmlDlg
            //
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(484, 364);
            this.Controls.Add(this.btnBuilder);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.rtbFetch);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(336, 336);
            this.Name = "FetchXmlDlg";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "FetchXML";
            this.ResumeLayout(false);
        }

        private void OnHelp(object sender, EventArgs e)
        {
            UtilsUI.ShowHelp(this, UtilsUI.ShowException);
        }

        private void OnBuilder(object sender, EventArgs e)
        {
            WaitCursor wc = new WaitCursor();
            try
            {
                if (fetchBuilderDlg == null)
                {
                    // Connections must be acquired before source.Connection is read two lines
                    // below. If this throws, fetchBuilderDlg stays null and the next click tries
                    // again.
                    source.AcquireConnections(null);
                    fetchBuilderDlg = new FetchBuildDlg();
                    fetchBuilderDlg.Connection = source.Connection;
                    fetchBuilderDlg.Navigate();
                }
                // The builder starts from the current editor text on every click and writes back
                // only on OK, so Cancel leaves the statement as it was.
                fetchBuilderDlg.Statement = Statement;
                if (fetchBuilderDlg.ShowDialog() == DialogResult.OK)
                {
                    Statement = fetchBuilderDlg.Statement;
                }
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
            finally
            {
                wc.Dispose();
            }
        }
    }
}
