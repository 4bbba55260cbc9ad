/*
 * Declares an internal contract whose implementers expose an array of editor types.
 */
using System;

namespace WelreRio.SqlServer.SSIS.Attributes
{
	interface IEditor
	{
		Type[] Editor { get; }
	}
}
