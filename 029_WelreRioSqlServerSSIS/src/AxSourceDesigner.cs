/*
 * Extends the component designer so that, after the base setup, two custom properties get editor
 * attributes: one gets a list attribute, and the other gets a text dialog titled with the
 * statement title.
 */
using System.Runtime.ConstrainedExecution;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
	sealed class AxSourceDesigner : BaseComponentDesigner
	{
		public AxSourceDesigner()
		{		
		}

		protected override void Initialize(IDTSComponentMetaData100 metaData)
		{
			base.Initialize(metaData);

			// Each property's entry in CustomAttributes is an ArrayList of attributes.
			var list = new System.Collections.ArrayList(1);
			var ctrlListAtt = new ListAttribute(
				i.S.A.ha(1031294503)
				, true
				, false);
			list.Add(ctrlListAtt);
			CustomAttributes[i.S.A.ha(1031294487)] = list;

			list = new System.Collections.ArrayList(1);
			list.Add(new TextDialogAttribute(
				Res.AxSource.StatementTitle
				, null
				, i.S.A.ha(1031294465)));
			CustomAttributes[i.S.A.ha(1031294587)] = list;
		}
	}
}
