/*
 * Adds design-time attributes to two properties of a source component after base initialization:
 * InputTables gets a list attribute bound to "GetTables", and Statement gets a text dialog titled
 * from resources with "SQL".
 */
using System.Collections;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Res = WelreRio.SqlServer.SSIS.Properties.Resources;

namespace WelreRio.SqlServer.SSIS
{
	class AxSourceDesigner : BaseComponentDesigner
	{
		protected override void Initialize(IDTSComponentMetaData90 dtsComponentObject)
		{
			base.Initialize(dtsComponentObject);

			ArrayList attrs = new ArrayList(1);
			ListAttribute attr = new ListAttribute("GetTables", true, false);
			attrs.Add(attr);
			CustomAttributes["InputTables"] = attrs;

			attrs = new ArrayList(1);
			attrs.Add(new TextDialogAttribute(Res.AxSource.StatementTitle, null, "SQL"));
			CustomAttributes["Statement"] = attrs;
		}
	}
}
