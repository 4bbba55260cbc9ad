using System;
using System.ComponentModel;
using Microsoft.DataTransformationServices.DataFlowUI;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Design-time editor of the ASN.1 source, which names it in its UITypeName: the general page,
    /// the columns page and the error output page, as the other file sources have.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class Asn1SourceUI : BaseSourceComponentUI
    {
        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            base.ClearError();
            try
            {
                form.SinglePage = false;
                form.Text = Res.Asn1Source.Title;
                form.Description = Res.Asn1Source.DescriptionUI;

                var propertiesPage = new Asn1.Source.Asn1SourceGeneralPage();
                propertiesPage.Initialize(GetTaskHost(), this.ComponentMetadata, this.DesigntimeComponent, this.ServiceProvider);
                form.AddPage(Res.DataFileSource.GeneralTab, propertiesPage);

                AddSourceColumnsPageToForm(form, Res.Asn1Source.ColumnsPage_HeaderMessage);
                this.AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());

                base.AddPagesToForm(form);
            }
            catch (Exception e)
            {
                this.ReportError(e);
            }
        }
    }
}
