/*
 * A plain holder describing one input: its name, error or truncation operation, side-effects flag,
 * row disposition, columns and properties. Columns and Properties start null, and the other fields
 * default to empty, false and RD_NotUsed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
namespace WelreRio.SqlServer.SSIS
{
    [DebuggerDisplay("{Name}")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Fields accessed via reflection.")]
    sealed class InputDefinition 
	{
		public String Name;
		public String ErrorOrTruncationOperation = String.Empty;
		public Boolean HasSideEffects = false;
		public DTSRowDisposition ErrorRowDisposition = DTSRowDisposition.RD_NotUsed;
		public ICollection<RefreshColumn> Columns;
		public ICollection<PropertyDefinition> Properties;
	}//InputDefinition
}
