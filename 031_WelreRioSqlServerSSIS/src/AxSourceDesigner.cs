/*
 * A component designer for the AX source that attaches property-grid attributes: a list editor for
 * the tables property, and a text dialog titled from resources for the statement property.
 */
namespace WelreRio.SqlServer.SSIS
{
    using WelreRio.SqlServer.SSIS.Attributes;
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
    using System.Collections;

    sealed internal class AxSourceDesigner : BaseComponentDesigner
    {
        public AxSourceDesigner()
            : base()
        {
        }

        protected override void Initialize(IDTSComponentMetaData100 dtsComponentMetaData)
        {
            base.Initialize(dtsComponentMetaData);

            ArrayList attributes = new ArrayList(1);
            ListAttribute la = new ListAttribute(AxSource.Consts.Tables, true, false);
            attributes.Add(la);
            // Each assignment replaces whatever attribute list the property already had rather
            // than appending to it.
            CustomAttributes[AxSource.Consts.Tables] = attributes;

            attributes = new ArrayList(1);
            attributes.Add(new TextDialogAttribute(Res.AxSource.StatementTitle, null, nameof(Res.AxSource.StatementTitle)));
            CustomAttributes[AxSource.Consts.Statement] = attributes;
        }
    }
}
