/*
 * Contract for objects selected in a task editor grid: their TaskHost, and the object that owns
 * each property descriptor.
 */
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
    interface ISelectionNode
    {
        TaskHost Host { get; }

        object GetPropertyOwner(PropertyDescriptor pd);
    }
}
