/*
 * Supplies the dropdown of external metadata column names for properties marked with
 * InputExternalColumnAttribute. It reads them from the component's first input by default, or from
 * the input whose key is held in another property named by the attribute. Failures are shown to
 * the user and return the names collected so far.
 */
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using System.Collections;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class InputExternalColumnEditor : ListEditor
    {
        static InputExternalColumnEditor()
        {
            // Runs once, before first use of the class, and registers this editor and
            // ListConverter on the attribute.
            InputExternalColumnAttribute.TheEditor = new Type[] { typeof(InputExternalColumnEditor), typeof(ListConverter) };
        }

        public InputExternalColumnEditor()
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

                var attribute = (InputExternalColumnAttribute)context.PropertyDescriptor.Attributes[typeof(InputExternalColumnAttribute)];
                // Throws when the component has no inputs; the catch reports it, and the dropdown
                // is then empty.
                IDTSInput100 input = scriptNode.ComponentMetaData.InputCollection[0];
                if (!string.IsNullOrEmpty(attribute.InputProperty))
                {
                    var inputId = (string)UtilsUI.GetPropertyDynamic(selectionNode.GetPropertyOwner(context.PropertyDescriptor), attribute.InputProperty);
                    input = scriptNode.ComponentMetaData.InputCollection[inputId];
                }

                // Lists the external metadata columns the input describes, not the columns the
                // data flow has mapped into it.
                foreach (IDTSExternalMetadataColumn100 inputColumn in input.ExternalMetadataColumnCollection)
                {
                    list.Add(inputColumn.Name);
                }
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(Res.ScriptComponentPlus.FailedGetInputExternalColumns, ex);
            }

            return list.ToArray();
        }
    }
}
