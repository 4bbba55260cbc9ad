/*
 * Provides a data flow component editor page with two SQL editors, one for a script run before the
 * data load and one for a script run after it, backed by the component's PreExecuteScript and
 * PostExecuteScript properties. LoadData copies the properties into the editors and marks the page
 * loaded. The SavePageState handler writes the text back only after that, and hiding the page also
 * triggers a save.
 */
using System;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Design;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://www.toolmaker.example/ssis/database-destination")]
    public class PrePostDbScriptsPage : BaseDataFlowComponentPage
    {
        /// <summary>
        /// Set by LoadData. Until then a save leaves the stored properties alone instead of
        /// overwriting them with empty editor text.
        /// </summary>
        private bool _loaded;

        private System.ComponentModel.IContainer components = null;
        private SplitContainer splitContainer;
        private EditBox tbxPreExecuteScript;
        private EditBox tbxPostExecuteScript;
        private Label lblPreExecuteScript;
        private Label lblPostExecuteScript;
        private Panel pnlPreExecuteScript;
        private Panel pnlPostExecuteScript;

        public PrePostDbScriptsPage()
        {
            InitializeComponent();

            this.SavePageState += new SavePageStateEventHandler(eventSavePageState);
        }

        private bool eventSavePageState(object sender, EventArgs e)
        {
            if (_loaded)
            {
                PreExecuteScript = tbxPreExecuteScript.Text;
                PostExecuteScript = tbxPostExecuteScript.Text;
            }
            // Returns true in every case, so this handler never blocks the save.
            return true;
        }

        protected override void LoadData()
        {
            tbxPreExecuteScript.Text = PreExecuteScript;
            tbxPostExecuteScript.Text = PostExecuteScript;

            // Both editors share one variable list from the base page.
            tbxPreExecuteScript.Variables = tbxPostExecuteScript.Variables = GetVariables(true, null);

            _loaded = true;
        }

        protected override bool DoHidePage(out string msg)
        {
            msg = string.Empty;
            this.Visible = false;
            // The hide succeeds or fails with whatever SavePage reports.
            return SavePage();
        }

        private string PreExecuteScript
        {
            get { return GetPropertyAsString("PreExecuteScript"); }
            set { SetProperty("PreExecuteScript", value); }
        }

        private string PostExecuteScript
        {
            get { return GetPropertyAsString("PostExecuteScript"); }
            set { SetProperty("PostExecuteScript", value); }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays the page out as a horizontal split, with the pre-execute label and editor on top,
        /// the splitter 220 pixels down, and the post-execute label and editor below.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.pnlPreExecuteScript = new System.Windows.Forms.Panel();
            this.tbxPreExecuteScript = new EditBox();
            this.lblPreExecuteScript = new System.Windows.Forms.Label();
            this.lblPostExecuteScript = new System.Windows.Forms.Label();
            this.pnlPostExecuteScript = new System.Windows.Forms.Panel();
            this.tbxPostExecuteScript = new EditBox();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.pnlPreExecuteScript.SuspendLayout();
            this.pnlPostExecuteScript.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer.Panel1.Controls.Add(this.lblPreExecuteScript);
            this.splitContainer.Panel1.Controls.Add(this.pnlPreExecuteScript);
            this.splitContainer.Panel2.Controls.Add(this.lblPostExecuteScript);
            this.splitContainer.Panel2.Controls.Add(this.pnlPostExecuteScript);
            this.splitContainer.Size = new System.Drawing.Size(543, 436);
            this.splitContainer.SplitterDistance = 220;
            this.splitContainer.TabIndex = 0;
            // 
            // pnlPreExecuteScript
            // 
            this.pnlPreExecuteScript.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlPreExecuteScript.Controls.Add(this.tbxPreExecuteScript);
            this.pnlPreExecuteScript.Location = new System.Drawing.Point(6, 14);
            this.pnlPreExecuteScript.Name = "pnlPreExecuteScript";
            this.pnlPreExecuteScript.Size = new System.Drawing.Size(537, 200);
            this.pnlPreExecuteScript.TabIndex = 28;
            // 
            // tbxPreExecuteScript
            // 
            this.tbxPreExecuteScript.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbxPreExecuteScript.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxPreExecuteScript.Format = "SQL";
            this.tbxPreExecuteScript.Location = new System.Drawing.Point(0, 0);
            this.tbxPreExecuteScript.MinimumSize = new System.Drawing.Size(300, 150);
            this.tbxPreExecuteScript.Name = "tbxPreExecuteScript";
            this.tbxPreExecuteScript.ShowFormat = false;
            this.tbxPreExecuteScript.Size = new System.Drawing.Size(537, 200);
            this.tbxPreExecuteScript.TabIndex = 0;
            // 
            // lblPreExecuteScript
            // 
            this.lblPreExecuteScript.AutoSize = true;
            this.lblPreExecuteScript.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblPreExecuteScript.Location = new System.Drawing.Point(3, 0);
            this.lblPreExecuteScript.Name = "lblPreExecuteScript";
            this.lblPreExecuteScript.Size = new System.Drawing.Size(263, 13);
            this.lblPreExecuteScript.TabIndex = 27;
            this.lblPreExecuteScript.Text = "Pre-execute script (runs before the data load):";
            // 
            // lblPostExecuteScript
            // 
            this.lblPostExecuteScript.AutoSize = true;
            this.lblPostExecuteScript.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblPostExecuteScript.Location = new System.Drawing.Point(3, 0);
            this.lblPostExecuteScript.Name = "lblPostExecuteScript";
            this.lblPostExecuteScript.Size = new System.Drawing.Size(254, 13);
            this.lblPostExecuteScript.TabIndex = 28;
            this.lblPostExecuteScript.Text = "Post-execute script (runs after the data load):";
            // 
            // pnlPostExecuteScript
            // 
            this.pnlPostExecuteScript.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlPostExecuteScript.Controls.Add(this.tbxPostExecuteScript);
            this.pnlPostExecuteScript.Location = new System.Drawing.Point(6, 14);
            this.pnlPostExecuteScript.Name = "pnlPostExecuteScript";
            this.pnlPostExecuteScript.Size = new System.Drawing.Size(537, 195);
            this.pnlPostExecuteScript.TabIndex = 29;
            // 
            // tbxPostExecuteScript
            // 
            this.tbxPostExecuteScript.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbxPostExecuteScript.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxPostExecuteScript.Format = "SQL";
            this.tbxPostExecuteScript.Location = new System.Drawing.Point(0, 0);
            this.tbxPostExecuteScript.MinimumSize = new System.Drawing.Size(300, 150);
            this.tbxPostExecuteScript.Name = "tbxPostExecuteScript";
            this.tbxPostExecuteScript.ShowFormat = false;
            this.tbxPostExecuteScript.Size = new System.Drawing.Size(537, 195);
            this.tbxPostExecuteScript.TabIndex = 1;
            // 
            // PrePostDbScriptsPage
            // 
            this.Controls.Add(this.splitContainer);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.Name = "PrePostDbScriptsPage";
            this.Size = new System.Drawing.Size(543, 436);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel1.PerformLayout();
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.pnlPreExecuteScript.ResumeLayout(false);
            this.pnlPostExecuteScript.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
