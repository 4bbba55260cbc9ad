/*
 * Pairs an input name with its list of column mappings. Both fields start null.
 */
using System;
using System.Collections.Generic;
namespace WelreRio.SqlServer.SSIS
{
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Fields accessed via reflection.")]
	sealed class InputMappings
	{
		public String Name;
		public List<ColumnMappingDefinition> Mappings;
	}//InputMappings
}
