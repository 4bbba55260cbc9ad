/*
 * Pairs an input name with the list of column mapping definitions for that input.
 */
using System.Collections.Generic;

using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class InputMappings
	{
		public string						Name;
		public List<ColumnMappingDefinition>	Mappings;
	}
}
