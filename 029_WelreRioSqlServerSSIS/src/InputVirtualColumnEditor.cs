/*
 * Supplies the dropdown of virtual input column names for properties marked with
 * InputVirtualColumnAttribute. The input is the component's first one, unless the attribute names
 * a property whose value picks the input by key. Errors are shown to the user, and the names
 * gathered before the failure are still returned.
 */
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using System.Collections;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class InputVirtualColumnEditor : ListEditor
    {
        static InputVirtualColumnEditor()
        {
            // Registers this editor and ListConverter on the attribute when the class is first
            // touched.
            InputVirtualColumnAttribute.TheEditor = new Type[] { typeof(InputVirtualColumnEditor), typeof(ListConverter) };
        }

        public InputVirtualColumnEditor()
        { }

        protected override object[] GetList(ITypeDescriptorContext context)
        {
            var list = new ArrayList();

            try
            {
                var selectionNode = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
                var scriptNode = selectionNode as IComponentSelectionNode;

                if (scriptNode == null)
                {
                    throw new ApplicationException(Res.Common.HostIsNotComponent);
                }

                var attribute = (InputVirtualColumnAttribute)context.PropertyDescriptor.Attributes[typeof(InputVirtualColumnAttribute)];
                // Fails when the component has no inputs; the exception is caught below and
                // reported.
                IDTSInput100 input = scriptNode.ComponentMetaData.InputCollection[0];
                if (!string.IsNullOrEmpty(attribute.InputProperty))
                {
                    var inputId = (string)UtilsUI.GetPropertyDynamic(selectionNode.GetPropertyOwner(context.PropertyDescriptor), attribute.InputProperty);
                    input = scriptNode.ComponentMetaData.InputCollection[inputId];
                }

                // The virtual input holds every column offered by the upstream output, whether or
                // not it is selected, so this list can be longer than the input's own column
                // collection.
                foreach (IDTSVirtualInputColumn100 virtualInputColumn in input.GetVirtualInput().VirtualInputColumnCollection)
                {
                    list.Add(virtualInputColumn.Name);
                }
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(Res.ScriptComponentPlus.FailedGetInputVirtualColumns, ex);
            }

            return list.ToArray();
        }
    }
}
