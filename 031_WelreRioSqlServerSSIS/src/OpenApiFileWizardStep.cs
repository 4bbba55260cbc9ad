/*
 * Lets the user name an OpenAPI specification as a local path or as an http or https URL, then
 * checks it and parses it into the shared wizard State. Typing in the box or browsing ends in
 * StepDataChanges, which sets isFile and url. Validate and DoWork read those two fields to open
 * either a file or a web download. A successful DoWork stores the path in
 * State.OriginalConfiguration.Help, which InitStep reads back on a re-run.
 */
namespace WelreRio.SqlServer.SSIS
{
    using WelreRio.Rest.Importer.Base.Adapter;
    using WelreRio.Rest.Importer.OpenApi;
    using InfoBox;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Windows.Forms;

    sealed partial class OpenApiFileWizardStep : OpenApiWizardStepWrapper
    {
        /// <summary>
        /// Picks the source that Validate and DoWork open. url holds the trimmed text that
        /// StepDataChanges last processed.
        /// </summary>
        bool isFile = true;
        string url;

        public OpenApiFileWizardStep()
        {
            InitializeComponent();
        }

        public override void InitStep()
        {
            StepTitle = TrackingEvent.FileSelection;
            HideBackButton = true;
            NextStep = new OpenApiInitialFilteringWizardStep();

            // On a re-run, refill the path from the stored configuration and set isFile and url
            // from it without the user touching the box. A configuration that stores no path
            // leaves the box empty, as on a first import.
            if (!State.InitialImport && State.OriginalConfiguration.Help != null)
            {
                string help = State.OriginalConfiguration.Help;
                tbFilePath.Text = help;
                StepDataChanges(help);
            }
        }

        /// <summary>
        /// Warnings do not block the step: the result is true whenever errorMessage stays empty,
        /// even if the validator reported warnings.
        /// </summary>
        public override bool Validate(out string errorMessage, out string warningMessages)
        {
            errorMessage = string.Empty;
            warningMessages = string.Empty;
            if (url == string.Empty)
            {
                errorMessage = TrackingSuffix.SpecificationMissing;
                return false;
            }

            if (isFile)
            {
                if (File.Exists(url))
                    warningMessages = State.Validator.Validate(url);
                else
                    errorMessage = TrackingSuffix.SpecificationNotFound;
            }
            else
            {
                // Any failure while downloading or validating the remote document becomes the
                // error message instead of escaping the wizard.
                try
                {
                    warningMessages = State.Validator.Validate(Utils.ReadTextFromWeb(url).ToStream());
                }
                catch (Exception ex)
                {
                    errorMessage = ex.Message;
                }
            }
            Telemetry.TrackEvent(ComponentEvent.Validate, new Dictionary<string, string>
                {
                    { TrackingPropery.Path, url },
                    { TrackingPropery.Errors, errorMessage },
                    { TrackingPropery.Warnings, warningMessages }
                });

            return string.IsNullOrEmpty(errorMessage);
        }

        public override bool DoWork()
        {
            using (Stream stream = isFile ? File.Open(url, FileMode.Open) : Utils.ReadTextFromWeb(url).ToStream())
            {
                ((BaseAdapter<OpenApiParser, OpenApiRcmBuilder>)State.Adapter).ParseSpecification(stream);
            }
            // If parsing yields errors, ShowParsingWarnings returns true and DoWork returns false,
            // so the path is not saved and the wizard stays on this step. Warnings alone let it
            // continue.
            if (ShowParsingWarnings(State.Adapter.ParsingWarnings, State.Adapter.ParsingErrors))
                return false;

            // Saved only after a parse without errors, so a re-run's InitStep refills the box with
            // a path that parsed.
            State.OriginalConfiguration.Help = url;

            return true;
        }

        void btBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog { Filter = Res.CommonUI.Category_OpenApi_Specification_Filter };
            if (dialog.ShowDialog() == DialogResult.OK)
                tbFilePath.Text = dialog.FileName;
            // Setting Text does not run tbFilePath_Leave. Moving focus into the box means the
            // chosen path is processed when focus next leaves it.
            ActiveControl = tbFilePath;
        }

        void tbFilePath_Leave(object sender, EventArgs e)
        {
            if (sender != null)
                StepDataChanges(((TextBox)sender).Text.Trim());
        }

        void StepDataChanges(string newUrl)
        {
            if (Uri.TryCreate(newUrl, UriKind.Absolute, out var uri) &&
                (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                isFile = false;
            else
                isFile = !newUrl.StartsWith(@"\\");
            // The comparison runs before url is assigned, so StepDataChanged fires only when the
            // text differs from the value processed last time.
            if (url != newUrl)
                StepDataChanged();
            url = newUrl;
        }

        void llExampleOfflineJsonUrl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(llExampleUrl.Text);
        }

        bool ShowParsingWarnings(HashSet<string> warnings, HashSet<string> errors)
        {
            if (warnings.Count == 0 && errors.Count == 0)
                return false;

            // Example: two errors and one warning give the title "2 error(s), 1 warning(s)" and an
            // error icon, with the error list before the warning list.
            string nl = Environment.NewLine;
            InformationBoxIcon icon = InformationBoxIcon.Warning;
            string message = string.Empty;
            string title = string.Empty;
            bool hasErrors = false;
            if (errors.Count > 0)
            {
                hasErrors = true;
                title += errors.Count + " error(s)";
                icon = InformationBoxIcon.Error;
                message += string.Format(Res.CustomRestConfig.MissingRequiredParamsErr_1P, nl + nl + string.Join(nl, errors));
            }
            if (warnings.Count > 0)
            {
                title += (hasErrors ? ", " : string.Empty) + warnings.Count + " warning(s)";
                message += hasErrors ? nl + nl + nl : string.Empty;
                message += string.Format(Res.CustomRestConfig.MissingOptionalParamsWarn_1P, nl + nl + string.Join(nl, warnings));
            }

            InformationBox.Show(message, title, icon: icon);

            // The sets are emptied after they are shown so that a later parse does not show the
            // same entries again.
            State.Adapter.ParsingWarnings.Clear();
            State.Adapter.ParsingErrors.Clear();

            return hasErrors;
        }
    }
}
