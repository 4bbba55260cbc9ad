namespace WelreRio.SqlServer.SSIS
{
    sealed partial class OpenApiFileWizardStep
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpenApiFileWizardStep));
            this.lFirectoryHint = new System.Windows.Forms.Label();
            this.tbFilePath = new System.Windows.Forms.TextBox();
            this.btBrowse = new System.Windows.Forms.Button();
            this.pbTransformLogo = new System.Windows.Forms.PictureBox();
            this.lLocationHint = new System.Windows.Forms.Label();
            this.llExampleUrl = new System.Windows.Forms.LinkLabel();
            this.lHelpInfo = new System.Windows.Forms.Label();
            this.lDirectoryTitle = new System.Windows.Forms.Label();
            this.lSpecificationFileTitle = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pbTransformLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // lFirectoryHint
            // 
            this.lFirectoryHint.Cursor = System.Windows.Forms.Cursors.Default;
            this.lFirectoryHint.Location = new System.Drawing.Point(226, 295);
            this.lFirectoryHint.Name = "lFirectoryHint";
            this.lFirectoryHint.Size = new System.Drawing.Size(460, 99);
            this.lFirectoryHint.TabIndex = 0;
            this.lFirectoryHint.Text = resources.GetString("lFirectoryHint.Text");
            // 
            // tbFilePath
            // 
            this.tbFilePath.Location = new System.Drawing.Point(229, 423);
            this.tbFilePath.Name = "tbFilePath";
            this.tbFilePath.Size = new System.Drawing.Size(455, 20);
            this.tbFilePath.TabIndex = 1;
            this.tbFilePath.Leave += new System.EventHandler(this.tbFilePath_Leave);
            // 
            // btBrowse
            // 
            this.btBrowse.Location = new System.Drawing.Point(690, 422);
            this.btBrowse.Name = "btBrowse";
            this.btBrowse.Size = new System.Drawing.Size(79, 22);
            this.btBrowse.TabIndex = 2;
            this.btBrowse.Text = "Browse";
            this.btBrowse.UseVisualStyleBackColor = true;
            this.btBrowse.Click += new System.EventHandler(this.btBrowse_Click);
            // 
            // pbTransformLogo
            // 
            this.pbTransformLogo.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.pbTransformLogo.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.swaggerToRestTransformLogo;
            this.pbTransformLogo.Location = new System.Drawing.Point(3, 3);
            this.pbTransformLogo.Name = "pbTransformLogo";
            this.pbTransformLogo.Size = new System.Drawing.Size(220, 526);
            this.pbTransformLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbTransformLogo.TabIndex = 3;
            this.pbTransformLogo.TabStop = false;
            // 
            // lLocationHint
            // 
            this.lLocationHint.Location = new System.Drawing.Point(226, 114);
            this.lLocationHint.Name = "l_1";
            this.lLocationHint.Size = new System.Drawing.Size(460, 59);
            this.lLocationHint.TabIndex = 4;
            this.lLocationHint.Text = "Specify the location of an OpenAPI specification. For example:";
            // 
            // llExampleUrl
            // 
            this.llExampleUrl.AutoSize = true;
            this.llExampleUrl.Location = new System.Drawing.Point(228, 171);
            this.llExampleUrl.Name = "llExampleUrl";
            this.llExampleUrl.Size = new System.Drawing.Size(127, 13);
            this.llExampleUrl.TabIndex = 5;
            this.llExampleUrl.TabStop = true;
            this.llExampleUrl.Text = "https://rest.example";
            this.llExampleUrl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llExampleOfflineJsonUrl_LinkClicked);
            // 
            // lHelpInfo
            // 
            this.lHelpInfo.Location = new System.Drawing.Point(226, 402);
            this.lHelpInfo.Name = "lHelpInfo";
            this.lHelpInfo.Size = new System.Drawing.Size(471, 19);
            this.lHelpInfo.TabIndex = 6;
            this.lHelpInfo.Text = "Or specify http or https URL for a URL specification endpoint and click Next";
            // 
            // lDirectoryTitle
            // 
            this.lDirectoryTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lDirectoryTitle.Location = new System.Drawing.Point(226, 78);
            this.lDirectoryTitle.Name = "lDirectoryTitle";
            this.lDirectoryTitle.Size = new System.Drawing.Size(471, 19);
            this.lDirectoryTitle.TabIndex = 7;
            this.lDirectoryTitle.Text = "Option 1. Specify a file system path";
            // 
            // lSpecificationFileTitle
            // 
            this.lSpecificationFileTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lSpecificationFileTitle.Location = new System.Drawing.Point(228, 257);
            this.lSpecificationFileTitle.Name = "lSpecificationFileTitle";
            this.lSpecificationFileTitle.Size = new System.Drawing.Size(471, 19);
            this.lSpecificationFileTitle.TabIndex = 8;
            this.lSpecificationFileTitle.Text = "Option 2. Uses Web REST APIs in cloud";
            // 
            // OpenApiFileWizardStep
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Controls.Add(this.lSpecificationFileTitle);
            this.Controls.Add(this.lDirectoryTitle);
            this.Controls.Add(this.lHelpInfo);
            this.Controls.Add(this.llExampleUrl);
            this.Controls.Add(this.lLocationHint);
            this.Controls.Add(this.pbTransformLogo);
            this.Controls.Add(this.btBrowse);
            this.Controls.Add(this.tbFilePath);
            this.Controls.Add(this.lFirectoryHint);
            this.Name = "OpenApiFileWizardStep";
            this.Size = new System.Drawing.Size(800, 600);
            ((System.ComponentModel.ISupportInitialize)(this.pbTransformLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        System.Windows.Forms.Label lFirectoryHint;
        System.Windows.Forms.TextBox tbFilePath;
        System.Windows.Forms.Button btBrowse;
        System.Windows.Forms.PictureBox pbTransformLogo;
        System.Windows.Forms.Label lLocationHint;
        System.Windows.Forms.LinkLabel llExampleUrl;
        System.Windows.Forms.Label lHelpInfo;
        System.Windows.Forms.Label lDirectoryTitle;
        System.Windows.Forms.Label lSpecificationFileTitle;
    }
}
