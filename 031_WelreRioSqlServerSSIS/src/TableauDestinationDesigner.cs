/*
 * After the base designer setup, attaches one ListAttribute, built from the name ExtractProperties
 * and two flags, to the DestinationType property through the CustomAttributes table.
 */
using System.Collections;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class TableauDestinationDesigner : BaseComponentDesigner
	{
		#region Overrides
		protected override void Initialize(IDTSComponentMetaData100 dtsComponentMetaData)
		{
			base.Initialize(dtsComponentMetaData);

			ArrayList customAttributes = new ArrayList(1);
			ListAttribute listAttribute = new ListAttribute("ExtractProperties", true, false);
			customAttributes.Add(listAttribute);

			CustomAttributes["DestinationType"] = customAttributes;
		}
		#endregion
	}
}
