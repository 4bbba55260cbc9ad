/*
 * Wizard page that takes a WSDL location, either a local path or a web address, checks it, and
 * loads it into the import adapter. InitStep restores an earlier location when editing an existing
 * configuration. Leaving the text box runs TrySetLocation, which records the location and decides
 * whether it is web or file. Validate then checks that location, and DoWork reads it again, merges
 * its schemas, parses it into State.Adapter and saves the location to OriginalConfiguration.Help.
 */
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.Rest.Importer.Base.Adapter;
using WelreRio.Rest.Importer.Wsdl;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.XPath;
using S = i.S;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class WsdlFileWizardStep : WsdlWizardStepWrapper
    {
        IContainer components;
        Label label1;
        TextBox tbxFile;
        Button btnBrowse;
        PictureBox pictureBox1;
        Label label2;
        LinkLabel linkLabel1;
        Label label3;
        Label label4;
        Label label5;
        /// <summary>
        /// Chooses between a web download and a file read in both Validate and DoWork; set only by
        /// TrySetLocation.
        /// </summary>
        bool webLocation = false;
        /// <summary>
        /// Empty until TrySetLocation runs, and Validate rejects the empty value before anything is
        /// read.
        /// </summary>
        string validUri = string.Empty;

        public WsdlFileWizardStep()
        {
            InitializeComponent();
        }

        public override void InitStep()
        {
            StepTitle = S.A.ha(1031383858 /* Web Service Description Location */);
            HideBackButton = true;
            NextStep = new WsdlOperationsWizardStep();

            // For an existing configuration the saved location is put in the box and classified at
            // once, so Validate passes without the user editing it.
            if (State.InitialImport)
                return; // init step is run first time

            var fileName = State.OriginalConfiguration.Help;
            tbxFile.Text = fileName;
            TrySetLocation(fileName);
        }

        public override bool Validate(out string cancelNavigationReason, out string message)
        {
            message = string.Empty;

            cancelNavigationReason = string.Empty;

            // validate spec
            if (validUri == string.Empty)
            {
                cancelNavigationReason = S.A.ha(1031383833 /* Invalid service description Uri. */);
                return false;
            }

            if (webLocation)
            {
                //try to get WSDL from web service
                try
                {
                    // The document is downloaded and validated from memory; any download or
                    // validation exception message becomes the reason and blocks navigation.
                    cancelNavigationReason = State.Validator.Validate(Utils.ReadTextFromWeb(validUri).ToStream());
                }
                catch (Exception ex)
                {
                    cancelNavigationReason = ex.Message;
                }
            }
            else
            {
                if (!File.Exists(validUri))
                    cancelNavigationReason = S.A.ha(1031367012 /* File cannot be found. */);
                else
                    cancelNavigationReason = State.Validator.Validate(validUri);
            }
            // Sent for every outcome that reaches here; an empty Result means the WSDL passed.
            Telemetry.TrackEvent(S.A.ha(1031383897 /* Sucessfully validated WSDL */), new Dictionary<string, string>()
            {
                { S.A.ha(1031304610 /* Location */), validUri},
                { S.A.ha(1031296823 /* Result */), cancelNavigationReason}
            });
            return string.IsNullOrEmpty(cancelNavigationReason);
        }

        public override bool DoWork()
        {
            // The location is read a second time rather than reusing Validate's content, and the
            // stream is not disposed here.
            Stream stream = webLocation
                ? Utils.ReadTextFromWeb(validUri).ToStream()
                : File.Open(validUri, FileMode.Open);

            // Create schema resolver (wsdl model can be sometime broken 
            // so schema resolution fails later, this should fix it)
            var merger = new WsdlSchemasMerger(validUri);

            ((BaseAdapter<WsdlParser, WsdlRcmBuilder>)State.Adapter).ParseSpecification(merger.Merge(stream));

            // InitStep reads this value back when the wizard reopens this configuration.
            State.OriginalConfiguration.Help = validUri;
            return true;
        }

        void TextBoxLeave(object sender, EventArgs e)
        {
            if (sender is null)
                return;
            // The location updates only on focus loss; the Browse handler sets the text and
            // selects the box, so its next Leave records the chosen file.
            TrySetLocation(((TextBox)sender).Text.Trim());
        }

        #region check location

        void TrySetLocation(string uri)
        {
            if (Uri.TryCreate(uri, UriKind.Absolute, out Uri result) &&
                (result.Scheme == Uri.UriSchemeHttp || result.Scheme == Uri.UriSchemeHttps))
                webLocation = true;
            else
                webLocation = uri.StartsWith(S.A.ha(1031367136));

            // Signals a change only when the text differs, so leaving the box without editing
            // raises nothing.
            if (validUri != uri)
                StepDataChanged();
            validUri = uri;
        }

        #endregion

        void LinkLabel1Clicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(linkLabel1.Text);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(WsdlFileWizardStep));
            label1 = new Label();
            tbxFile = new TextBox();
            btnBrowse = new Button();
            pictureBox1 = new PictureBox();
            label2 = new Label();
            linkLabel1 = new LinkLabel();
            label3 = new Label();
            label4 = new Label();
            label5 = new Label();
            ((ISupportInitialize)(pictureBox1)).BeginInit();
            SuspendLayout();
            // 
            // label1
            // 
            label1.Cursor = Cursors.Default;
            label1.Location = new Point(226, 295);
            label1.Name = S.A.ha(1031368227 /* label1 */);
            label1.Size = new Size(460, 99);
            label1.TabIndex = 0;
            label1.Text = resources.GetString(S.A.ha(1031368198 /* label4 */));
            // 
            // tbxFile
            // 
            tbxFile.Location = new Point(229, 423);
            tbxFile.Name = S.A.ha(1031383968 /* tbxFile */);
            tbxFile.Size = new Size(455, 20);
            tbxFile.TabIndex = 1;
            tbxFile.Leave += new EventHandler(TextBoxLeave);
            // 
            // btnBrowse
            // 
            btnBrowse.Location = new Point(690, 422);
            btnBrowse.Name = S.A.ha(1031293465 /* btnBrowse */);
            btnBrowse.Size = new Size(79, 22);
            btnBrowse.TabIndex = 2;
            btnBrowse.Text = S.A.ha(1031322458 /* Browse... */);
            btnBrowse.UseVisualStyleBackColor = true;
            btnBrowse.Click += (sender, e) =>
            {
                var f = new OpenFileDialog { Filter = S.A.ha(1031383873 /* Web Service Description Files *.wsd,*wsdl|*.wsd;*wsdl|XML files *.xml|*.xml|All Files *.*|*.* */)};
                if (f.ShowDialog() == DialogResult.OK)
                    tbxFile.Text = f.FileName;
                tbxFile.Select();
            };
            // 
            // pictureBox1
            // 
            pictureBox1.BackColor = SystemColors.ControlLightLight;
            pictureBox1.Image = Properties.Resources.WSDLToRestTransformLogo;
            pictureBox1.Location = new Point(3, 3);
            pictureBox1.Name = S.A.ha(1031291246 /* pictureBox1 */);
            pictureBox1.Size = new Size(220, 526);
            pictureBox1.SizeMode = PictureBoxSizeMode.CenterImage;
            pictureBox1.TabIndex = 3;
            pictureBox1.TabStop = false;
            // 
            // label2
            // 
            label2.Location = new Point(226, 114);
            label2.Name = S.A.ha(1031383954 /* label2 */);
            label2.Size = new Size(460, 79);
            label2.TabIndex = 4;
            label2.Text = resources.GetString(S.A.ha(1031384059 /* label3 */));
            // 
            // linkLabel1
            // 
            linkLabel1.AutoSize = true;
            linkLabel1.Location = new Point(226, 193);
            linkLabel1.Name = S.A.ha(1031384025 /* linkLabel1 */);
            linkLabel1.Size = new Size(170, 13);
            linkLabel1.TabIndex = 5;
            linkLabel1.TabStop = true;
            linkLabel1.Text = S.A.ha(1031384011 /* http://msdn.microsoft.com/en-us/library/ms539866.aspx */);
            linkLabel1.LinkClicked += LinkLabel1Clicked;
            // 
            // label3
            // 
            label3.Location = new Point(226, 402);
            label3.Name = S.A.ha(1031368634 /* label3 */);
            label3.Size = new Size(471, 19);
            label3.TabIndex = 6;
            label3.Text = S.A.ha(1031383073 /* Any remote location works */);
            // 
            // label4
            // 
            label4.Font = new System.Drawing.Font(S.A.ha(1031299635 /* Microsoft Sans Serif*/), 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            label4.Location = new Point(226, 78);
            label4.Name = S.A.ha(1031383127 /* label4 */);
            label4.Size = new Size(471, 19);
            label4.TabIndex = 7;
            label4.Text = S.A.ha(1031383106 /* Web service description location (URL) */);
            // 
            // label5
            // 
            label5.Font = new System.Drawing.Font(S.A.ha(1031299635 /* Microsoft Sans Serif*/), 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            label5.Location = new Point(228, 257);
            label5.Name = S.A.ha(1031367703 /* label5 */);
            label5.Size = new Size(471, 19);
            label5.TabIndex = 8;
            label5.Text = S.A.ha(1031383214 /* Microsoft documentation: */);
            // 
            // WsdlFileWizardStep
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            BackColor = SystemColors.ControlLightLight;
            Controls.Add(label5);
            Controls.Add(label4);
            Controls.Add(label3);
            Controls.Add(linkLabel1);
            Controls.Add(label2);
            Controls.Add(pictureBox1);
            Controls.Add(btnBrowse);
            Controls.Add(tbxFile);
            Controls.Add(label1);
            Name = S.A.ha(1031383295 /* WsdlFileWizardStep */);
            Size = new Size(800, 600);
            ((ISupportInitialize)(pictureBox1)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
