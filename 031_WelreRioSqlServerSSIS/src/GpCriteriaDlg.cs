/*
 * Dialog showing the criteria designer above an XML editor for the same object. Each
 * CriteriaChanged from the designer rewrites the XML text. Leaving the XML editor with changed
 * text deserializes it and assigns it back, which redraws the designer and rewrites the text
 * again.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using Microsoft.SqlServer.Dts.Design;
    using System.Drawing;
    using System.Windows.Forms;
    using System.IO;
    using System.Xml.Serialization;

    [HelpContext("http://www.vendor.example/ssis/dynamics-gp-source")]
    internal sealed class GpCriteriaDlg : BaseForm
    {
        private EditBox eb;
        private SplitContainer splitContainer;
        private Button btnHelp;
        private Button btnCancel;
        private Button btnOK;
        private GpCriteriaDesigner gpcd;
        private string oldText;

        public GpCriteriaDlg()
            : base(Properties.Resources.xml, Res.GpSource.CriteriaBanner, OnLoadHandling.None)
        {
            InitializeComponent();
            ScaleByDpi();
        }

        private void InitializeComponent()
        {
            this.gpcd = new WelreRio.SqlServer.SSIS.GpCriteriaDesigner();
            this.eb = new WelreRio.SqlServer.SSIS.EditBox();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // gpcd
            // 
            this.gpcd.AutoScroll = true;
            this.gpcd.AutoScrollMinSize = new System.Drawing.Size(440, 28);
            this.gpcd.BackColor = System.Drawing.SystemColors.Window;
            this.gpcd.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.gpcd.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gpcd.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gpcd.Location = new System.Drawing.Point(0, 0);
            this.gpcd.Name = "gpcd";
            this.gpcd.Size = new System.Drawing.Size(560, 190);
            this.gpcd.TabIndex = 1;
            this.gpcd.CriteriaChanged += new System.EventHandler(this.OnCriteriaChanged);
            // 
            // eb
            // 
            this.eb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.eb.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.eb.Format = "Xml";
            this.eb.Location = new System.Drawing.Point(0, 0);
            this.eb.MinimumSize = new System.Drawing.Size(300, 100);
            this.eb.Name = "eb";
            this.eb.ShowFormat = false;
            this.eb.Size = new System.Drawing.Size(560, 167);
            this.eb.TabIndex = 2;
            this.eb.LostFocus += new System.EventHandler(this.OnTextLostFocus);
            // 
            // splitContainer
            // 
            this.splitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer.Location = new System.Drawing.Point(12, 12);
            this.splitContainer.Name = "sct";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.gpcd);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.AutoScroll = true;
            this.splitContainer.Panel2.Controls.Add(this.eb);
            this.splitContainer.Size = new System.Drawing.Size(560, 361);
            this.splitContainer.SplitterDistance = 190;
            this.splitContainer.TabIndex = 0;
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnHelp.Location = new System.Drawing.Point(12, 379);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(75, 23);
            this.btnHelp.TabIndex = 3;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.OnHelpClick);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(497, 379);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(416, 379);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(delegate (object sender, EventArgs e)
            {
                this.DialogResult = DialogResult.OK;
            });
            // 
            // GpCriteriaDlg
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(584, 414);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.splitContainer);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(600, 400);
            this.Name = "GpCriteriaDlg";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Criteria Designer";
            this.Load += new System.EventHandler(delegate (object sender, EventArgs e)
            {
                this.splitContainer.Panel2MinSize = 165;
            });
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private void OnCriteriaChanged(object sender, EventArgs e)
        {
            // oldText holds the text last written or parsed, so leaving the editor without changes
            // skips deserializing.
            oldText = Utils.SerializeObject(gpcd.Criteria, null);
            eb.Text = oldText;
        }

        private void OnHelpClick(object sender, EventArgs e)
        {
            UtilsUI.ShowHelp(this, UtilsUI.ShowException);
        }

        private void OnTextLostFocus(object sender, EventArgs e)
        {
            if (oldText != eb.Text)
            {
                oldText = eb.Text;

                try
                {
                    XmlSerializer xs = new XmlSerializer(Criteria.GetType());
                    Criteria = xs.Deserialize(new StringReader(eb.Text));
                }
                catch (Exception ex)
                {
                    UtilsUI.ShowException(ex);
                    eb.Focus();
                    // Clearing oldText makes the next focus loss parse again even if the text is
                    // unchanged.
                    oldText = string.Empty;
                }
            }
        }

        public new object Criteria
        {
            get { return gpcd.Criteria; }
            set { gpcd.Criteria = value; }
        }

        public string[] Variables
        {
            set { eb.Variables = value; }
        }
    }
}
