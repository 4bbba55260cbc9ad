/*
 * Lets the user pick an OpenAPI specification by local path or http/https URL, checks it, and
 * parses it into the shared wizard state. The location is stored in `_openApiJsonFile` only
 * through `UpdateSchemaFileType`. That method runs when the text box loses focus and when
 * `InitStep` restores a saved location. It also sets `_isSchemeLocalOrShare`, which decides
 * whether `Validate` and `DoWork` read from the file system or from the web. `DoWork` parses
 * through `State.Adapter` and shows any collected warnings and errors in a modal box. Only an
 * error-free parse records the location in `State.OriginalConfiguration.Help`, so the path can be
 * shown again the next time the step opens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Design;
using WelreRio.SqlServer.SSIS.Properties;
using WelreRio.Rest.Importer.OpenApi;
using System.Drawing;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// This class can be used to create OpenAPI wizard step that deals with loading OpenAPI specification file.
    /// </summary>
    internal sealed class OpenApiFileWizardStep : OpenApiWizardStepWrapper
    {
        #region Methods

        /// <summary>
        /// Default constructor.
        /// </summary>
        public OpenApiFileWizardStep()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initial step client.
        /// </summary>
        public override void InitStep()
        {
            StepTitle = "Specify OpenAPI File";
            HideBackButton = true;
            NextStep = new OpenApiInitialFilteringWizardStep();

            // When the configuration is being edited rather than first imported, this restores the
            // location that `DoWork` saved in `Help` on an earlier successful run.
            if (!State.InitialImport)
            {
                string initialLocation = State.OriginalConfiguration.Help;
                uxLocationFilePath.Text = initialLocation;
                // Assigning `Text` does not raise the `Leave` event, so the fields must be set
                // here directly. Without this call, `Validate` would not see the restored
                // location.
                UpdateSchemaFileType(initialLocation);
            }
        }

        /// <summary>
        /// Performs step form validation.
        /// </summary>
        /// <param name="errorText"></param>
        /// <param name="infoText"></param>
        /// <returns></returns>
        public override bool Validate(out string errorText, out string infoText)
        {
            errorText = string.Empty;
            infoText = string.Empty;

            // Only an exact empty string fails here. The field holds whatever text was last passed
            // to `UpdateSchemaFileType`.
            if (_openApiJsonFile == string.Empty)
            {
                errorText = "You need to specify an OpenAPI file";

                return false;
            }

            if (_isSchemeLocalOrShare)
            {
                if (File.Exists(_openApiJsonFile))
                {
                    // For a file that exists, the validator's result is returned as info text. It
                    // does not fail the step.
                    infoText = State.Validator.Validate(_openApiJsonFile);
                }
                else
                {
                    errorText = "You need to specify a valid local or share file";
                }

            }
            else
            {
                try
                {
                    // Remote content is downloaded as text and validated as a stream. The message
                    // of any exception from the download or from validation becomes the error
                    // text.
                    infoText = State.Validator.Validate(Utils.ReadTextFromWeb(_openApiJsonFile).ToStream());
                }
                catch (Exception ex)
                {
                    errorText = ex.Message;
                }
            }

            // The event is sent on every call, whether the check passed or failed. It carries the
            // location and both result texts.
            Telemetry.TrackEvent("Page completed", new Dictionary<string, string>
            {
                { nameof(uxLocationFilePath), _openApiJsonFile },
                { "ErrorText", errorText },
                { "InfoText", infoText }
            });

            // Success depends only on the error text. Info text from the validator never blocks
            // moving to the next step.
            return string.IsNullOrEmpty(errorText);
        }

        /// <summary>
        /// Performs step logic.
        /// </summary>
        /// <returns></returns>
        public override bool DoWork()
        {
            // The source is chosen by the flag that `UpdateSchemaFileType` set. The web branch
            // downloads the content again rather than reusing what `Validate` fetched.
            var openApiJsonContent = _isSchemeLocalOrShare ? File.Open(_openApiJsonFile, FileMode.Open) : Utils.ReadTextFromWeb(_openApiJsonFile).ToStream();

            State.Adapter.ParseSpecification(openApiJsonContent);

            // A true result means primary errors were found. In that case the step stays put and
            // `Help` keeps its previous value.
            if (HandleCollectedIssues(
                State.Adapter.ParsingWarnings,
                State.Adapter.ParsingErrors))
            {
                return false;
            }

            State.OriginalConfiguration.Help = _openApiJsonFile;

            return true;
        }

        /// <summary>
        /// Update private schema file fields when file location text box text is changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uxLocationFilePath_Leave(object sender, EventArgs e)
        {
            if (sender != null)
            {
                // Surrounding whitespace is trimmed, so the stored location can differ from the
                // text box contents.
                UpdateSchemaFileType(((TextBox)sender).Text.Trim());
            }
        }

        /// <summary>
        /// Update private schema file fields.
        /// </summary>
        /// <param name="openApiLocation"></param>
        private void UpdateSchemaFileType(string openApiLocation)
        {
            // Only absolute URIs with the http or https scheme count as web locations.
            if (Uri.TryCreate(openApiLocation, UriKind.Absolute, out Uri url) &&
                    (url.Scheme == Uri.UriSchemeHttp || url.Scheme == Uri.UriSchemeHttps))
            {
                _isSchemeLocalOrShare = false;
            }
            else
            {
                _isSchemeLocalOrShare = !openApiLocation.StartsWith(@"\\");

            }

            // The old value is compared before it is overwritten, so `StepDataChanged` fires only
            // on a real change. Leaving the box without editing does not fire it.
            if (_openApiJsonFile != openApiLocation)
            {
                StepDataChanged();
            }

            _openApiJsonFile = openApiLocation;
        }

        /// <summary>
        /// Handles the display of warning/error messages calculated during the parsing stage.
        /// </summary>
        /// <param name="warnings">The found warnings.</param>
        /// <param name="errors">The found errors.</param>
        /// <returns>Whether primary errors were found, which stops the import process.</returns>
        private bool HandleCollectedIssues(
                                    HashSet<string> warnings,
                                    HashSet<string> errors)
        {
            // With nothing collected, no box is shown and the import goes on.
            if (warnings.Count == 0 && errors.Count == 0)
            {
                return false;
            }

            string singleBreak = Environment.NewLine;
            string doubleBreak = singleBreak + singleBreak;

            InfoBox.InformationBoxIcon icon = InfoBox.InformationBoxIcon.Warning;
            string message = string.Empty;
            string title = string.Empty;
            bool primaryErrorsFound = false;

            if (errors.Count > 0)
            {
                primaryErrorsFound = true;

                // Example: 2 errors and 3 warnings give the title "2 primary issues found.
                // Additionally, a further 3 configuration setting(s) found to add/remove." with
                // the Error icon, and the method returns true.
                title += $"{errors.Count} primary issues found. ";
                icon = InfoBox.InformationBoxIcon.Error;
                message += string.Format(Res.CustomRestConfig.MissingRequiredParamsErr_1P, doubleBreak + string.Join(singleBreak, errors));
            }

            if (warnings.Count > 0)
            {
                title += $"{(primaryErrorsFound ? "Additionally, a further " : string.Empty)}{warnings.Count} configuration setting(s) found to add/remove.";
                // This adds a blank-line separator only when an error section already precedes the
                // warnings.
                message += (primaryErrorsFound ? doubleBreak + singleBreak : string.Empty); // separator
                message += string.Format(Res.CustomRestConfig.MissingOptionalParamsWarn_1P, doubleBreak + string.Join(singleBreak, warnings));
            }

            InfoBox.InformationBox.Show(message, title, string.Empty, string.Empty, InfoBox.InformationBoxInitialization.FromParametersOnly, InfoBox.InformationBoxButtons.OK, icon, null, InfoBox.InformationBoxDefaultButton.Button1, null, InfoBox.InformationBoxButtonsLayout.GroupMiddle, InfoBox.InformationBoxAutoSizeMode.None, InfoBox.InformationBoxPosition.CenterOnParent, false, HelpNavigator.TableOfContents, InfoBox.InformationBoxCheckBox.None, InfoBox.InformationBoxStyle.Standard, null, null, InfoBox.InformationBoxTitleIconStyle.None, null, null, null, null, InfoBox.InformationBoxBehavior.Modal, null, InfoBox.InformationBoxOpacity.NoFade, null, InfoBox.InformationBoxOrder.Default, InfoBox.InformationBoxSound.Default);

            // Both sets on the shared adapter are emptied after display, so a later call sees only
            // issues added afterwards.
            State.Adapter.ParsingWarnings.Clear();
            State.Adapter.ParsingErrors.Clear();

            return primaryErrorsFound;
        }

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This method is required to support the .NET designer for the class
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpenApiFileWizardStep));
            this.uxInfo = new System.Windows.Forms.Label();
            this.uxLocationFilePath = new System.Windows.Forms.TextBox();
            this.uxLocationFileBrowse = new System.Windows.Forms.Button();
            this.imLogo = new System.Windows.Forms.PictureBox();
            this.uxIntro = new System.Windows.Forms.Label();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.uxSchemaFilesNote = new System.Windows.Forms.Label();
            this.uxSelectFileDescription = new System.Windows.Forms.Label();
            this.uxEnterFileUrlDescription = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.imLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // uxInfo
            // 
            this.uxInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.uxInfo.Cursor = System.Windows.Forms.Cursors.Default;
            this.uxInfo.Location = new System.Drawing.Point(226, 295);
            this.uxInfo.Name = "uxInfo";
            this.uxInfo.Size = new System.Drawing.Size(460, 99);
            this.uxInfo.TabIndex = 0;
            this.uxInfo.Text = resources.GetString("uxInfo.Text");
            // 
            // uxLocationFilePath
            // 
            this.uxLocationFilePath.Location = new System.Drawing.Point(229, 423);
            this.uxLocationFilePath.Name = "uxLocationFilePath";
            this.uxLocationFilePath.Size = new System.Drawing.Size(455, 20);
            this.uxLocationFilePath.TabIndex = 1;
            this.uxLocationFilePath.Leave += new System.EventHandler(this.uxLocationFilePath_Leave);
            // 
            // uxLocationFileBrowse
            // 
            this.uxLocationFileBrowse.Location = new System.Drawing.Point(690, 422);
            this.uxLocationFileBrowse.Name = "uxLocationFileBrowse";
            this.uxLocationFileBrowse.Size = new System.Drawing.Size(79, 22);
            this.uxLocationFileBrowse.TabIndex = 2;
            this.uxLocationFileBrowse.Text = "Browse";
            this.uxLocationFileBrowse.UseVisualStyleBackColor = true;
            this.uxLocationFileBrowse.Click += new System.EventHandler((sender, e) => {
                OpenFileDialog fileDialog = new OpenFileDialog
                {
                    Filter = "Schema files|*.json;*.yaml"
                }; 

                if (fileDialog.ShowDialog() == DialogResult.OK)
                {
                    uxLocationFilePath.Text = fileDialog.FileName;
                }

                ActiveControl = uxLocationFilePath;
            });            
            // 
            // imLogo
            // 
            this.imLogo.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.imLogo.Image = Properties.Resources.swaggerToRestTransformLogo;
            this.imLogo.Location = new System.Drawing.Point(3, 3);
            this.imLogo.Name = "imLogo";
            this.imLogo.Size = new System.Drawing.Size(220, 526);
            this.imLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.imLogo.TabIndex = 3;
            this.imLogo.TabStop = false;
            // 
            // uxIntro
            // 
            this.uxIntro.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.uxIntro.Location = new System.Drawing.Point(226, 114);
            this.uxIntro.Name = "uxIntro";
            this.uxIntro.Size = new System.Drawing.Size(460, 59);
            this.uxIntro.TabIndex = 4;
            this.uxIntro.Text = "The Implicitly Generated REST Source enables a user to rapidly build an SSIS task which is preloaded with the available APIs and instructions available in a file using the well-known OpenAPI specification. Upon task creation, the swagger file is copied into the task configuration and can be altered.";
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new System.Drawing.Point(228, 171);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(127, 13);
            this.linkLabel1.TabIndex = 5;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "https://swagger.io/tools/";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler((sender, e) => {
                System.Diagnostics.Process.Start(this.linkLabel1.Text);
            });
            // 
            // uxSchemaFilesNote
            // 
            this.uxSchemaFilesNote.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.uxSchemaFilesNote.Location = new System.Drawing.Point(226, 402);
            this.uxSchemaFilesNote.Name = "uxSchemaFilesNote";
            this.uxSchemaFilesNote.Size = new System.Drawing.Size(471, 19);
            this.uxSchemaFilesNote.TabIndex = 6;
            this.uxSchemaFilesNote.Text = "Note: Only yaml and json are supported";
            // 
            // uxSelectFileDescription
            // 
            this.uxSelectFileDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.uxSelectFileDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.uxSelectFileDescription.Location = new System.Drawing.Point(226, 78);
            this.uxSelectFileDescription.Name = "uxSelectFileDescription";
            this.uxSelectFileDescription.Size = new System.Drawing.Size(471, 19);
            this.uxSelectFileDescription.TabIndex = 7;
            this.uxSelectFileDescription.Text = "Create REST API from OpenAPI File";
            // 
            // uxEnterFileUrlDescription
            // 
            this.uxEnterFileUrlDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.uxEnterFileUrlDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.uxEnterFileUrlDescription.Location = new System.Drawing.Point(228, 257);
            this.uxEnterFileUrlDescription.Name = "uxEnterFileUrlDescription";
            this.uxEnterFileUrlDescription.Size = new System.Drawing.Size(471, 19);
            this.uxEnterFileUrlDescription.TabIndex = 8;
            this.uxEnterFileUrlDescription.Text = "Enter OpenAPI FIle Location";
            // 
            // OpenApiFileWizardStep
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Controls.Add(this.uxEnterFileUrlDescription);
            this.Controls.Add(this.uxSelectFileDescription);
            this.Controls.Add(this.uxSchemaFilesNote);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.uxIntro);
            this.Controls.Add(this.imLogo);
            this.Controls.Add(this.uxLocationFileBrowse);
            this.Controls.Add(this.uxLocationFilePath);
            this.Controls.Add(this.uxInfo);
            this.Name = "OpenApiModeWizardStep";
            this.Size = new System.Drawing.Size(800, 600);
            ((System.ComponentModel.ISupportInitialize)(this.imLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// This holds the trimmed location last applied by `UpdateSchemaFileType`. It stays null
        /// until that method first runs.
        /// </summary>
        private string _openApiJsonFile;
        /// <summary>
        /// Defaults to true, so a location that never passed through `UpdateSchemaFileType` is read
        /// from the file system.
        /// </summary>
        private bool _isSchemeLocalOrShare = true;
        private IContainer components;
        private System.Windows.Forms.Label uxInfo;
        private System.Windows.Forms.TextBox uxLocationFilePath;
        private System.Windows.Forms.Button uxLocationFileBrowse;
        private System.Windows.Forms.PictureBox imLogo;
        private System.Windows.Forms.Label uxIntro;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.Label uxSchemaFilesNote;
        private System.Windows.Forms.Label uxSelectFileDescription;
        private System.Windows.Forms.Label uxEnterFileUrlDescription;
        #endregion



    }
}
