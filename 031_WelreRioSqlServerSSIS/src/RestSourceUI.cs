/*
 * Builds the multi-page editor dialog for a RestSource component in the data-flow designer. It
 * adds, in order, a general page bound to the RestSource behind the design-time wrapper, a source
 * columns page, a preview page whose loads are served by the general page, and the error
 * disposition page. Then it lets the base class add its pages and places a view-log button beside
 * the form's config button. One EventLogPage is shared by the general page and that button.
 */
using Microsoft.DataTransformationServices.DataFlowUI;
using System.Windows.Forms;
using System;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using Res = WelreRio.SqlServer.SSIS.Res;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class RestSourceUI : BaseSourceComponentUI
    {
        public RestSourceUI() { }

        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            ClearError();

            try
            {
                form.SinglePage = false;
                form.Text = Res.RestSource.Title;
                form.Description = Res.RestSource.DescriptionUI;
                var eventLogPage = new EventLogPage();
                // The wrapper's InnerObject must be a RestSource; any other type makes the cast
                // throw, and the catch below reports it.
                var component = (RestSource)((IDTSManagedComponent100)DesigntimeComponent).InnerObject;
                var generalPage = new RestSourceGeneralPage(component);
                generalPage.SetEventLoginPage(eventLogPage);
                generalPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
                // Once the general page has refreshed metadata, the base class cache is cleared so
                // later reads see the new metadata.
                generalPage.AfterRefreshMetadata += (_, __) => ClearMetadataCache();
                form.AddPage(Res.RestSource.GeneralTab, generalPage);
                var columnsPage = AddSourceColumnsPageToForm(form, typeof(DataFlowComponentUIUtils.CustomMainPageFSS).FullName);
                var btnFieldsHelp = ((Control)columnsPage).Controls[DataFlowComponentUIUtils.BUTTON_CONFIG];
                // The columns page's config button is looked up by name and handed to the general
                // page only if that page has one.
                if (btnFieldsHelp != null) generalPage.AddFieldsHelpButton(btnFieldsHelp);
                var previewPage = new PreviewPage();
                // The preview page loads nothing itself; both the first load and further loads are
                // handled by the general page.
                previewPage.LoadPreview += generalPage.LoadPreview;
                previewPage.LoadMore += generalPage.LoadMore;
                form.AddPage(Res.RestSource.PreviewTab, previewPage);
                AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());
                base.AddPagesToForm(form);
                var btnViewLog = AddViewLogFilesButton(form);
                btnViewLog.Click += (_, __) => { eventLogPage.ShowDialog(); };
                generalPage.SkipOutputColumnsMappings(true);
                // Output column mapping stays skipped while the dialog is open and is switched
                // back on once the form starts closing.
                form.FormClosing += (_, __) => generalPage.SkipOutputColumnsMappings(false);
            }
            catch (Exception ex)
            {
                // Pages added before a failure stay on the form.
                ReportError(ex);
            }
        }

        /// <summary>
        /// Places a 26x23 button at x 48 on the same row as the form's config button, with the next
        /// tab index after it, anchored bottom-left. DialogResult None keeps a click from closing
        /// the form. If no config button is found, reading its Top throws.
        /// </summary>
        private static Button AddViewLogFilesButton(DataFlowComponentForm form)
        {
            const string ButtonConfig = DataFlowComponentUIUtils.BUTTON_CONFIG;
            var btnContinue = ((Control)form).Controls[ButtonConfig];
            var toolTip = new ToolTip()
            {
                AutoPopDelay = 5000,
                InitialDelay = 1000,
                ReshowDelay = 500,
                ShowAlways = true
            };
            var btnViewLog = new Button
            {
                BackgroundImage = Properties.Resources.ViewLog,
                BackgroundImageLayout = ImageLayout.Zoom,
                Location = new System.Drawing.Point(48, btnContinue.Top),
                Size = new System.Drawing.Size(26, 23),
                TabStop = true,
                TabIndex = btnContinue.TabIndex + 1,
                Anchor = AnchorStyles.Bottom | AnchorStyles.Left,

                DialogResult = DialogResult.None,
                CausesValidation = false,
                Name = "btnViewLog",
            };
            ((Control)form).Controls.Add(btnViewLog);
            toolTip.SetToolTip(btnViewLog, Res.RestSource.ViewLogButtonTooltip);
            return btnViewLog;
        }
    }
}
