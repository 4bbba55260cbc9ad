/*
 * Declares an internal interface whose one read-only property returns an array of types.
 */
using System;

namespace WelreRio.SqlServer.SSIS.Attributes
{
	interface IEditor
	{
		System.Type[] Editor { get; }
	}
}
