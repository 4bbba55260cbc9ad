/*
 * Data holder describing one input: its name, side-effect and error-row settings, columns and
 * custom properties.
 */
using System;
using System.Collections.Generic;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	[System.Diagnostics.DebuggerDisplay("{Name}")]
	internal sealed class InputDefinition
	{
		public string	  Name;
		public bool		  HasSideEffects;
		public DTSRowDisposition ErrorRowDisposition;
		/// <summary>
		/// Defaults to an empty string rather than null.
		/// </summary>
		public string	  ErrorOrTruncationOperation = String.Empty;

		public ICollection<RefreshColumn>	Columns;
		public ICollection<PropertyDefinition>	Properties;
	}
}
