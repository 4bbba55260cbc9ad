/*
 * Empty placeholder page class with only a parameterless constructor.
 */
using System.Windows.Forms;
using WelreRio.SqlServer.SSIS;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.DataTransformationServices.DataFlowUI;
using i.S;

namespace Avro.Source
{
	internal sealed class AvroSourceGeneralPage
	{
		public AvroSourceGeneralPage()
		{
		}
	}
}
