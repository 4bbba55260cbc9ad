/*
 * Selection node that gives its TaskHost and resolves the object that owns a given property
 * descriptor.
 */
using Microsoft.SqlServer.Dts.Runtime;
using System.ComponentModel;
namespace WelreRio.SqlServer.SSIS
{
	interface ISelectionNode
	{
		TaskHost Host { get; }
		object GetPropertyOwner(PropertyDescriptor p);
	}
}
