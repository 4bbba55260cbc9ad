/*
 * Supplies the dropdown of input column names for properties marked with InputColumnAttribute. The
 * list is read from the component's first input, or from the input named by another property when
 * the attribute says which one. Any failure is shown to the user and yields whatever names were
 * gathered up to that point.
 */
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using System.Collections;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class InputColumnEditor : ListEditor
    {
        /// <summary>
        /// Runs before the class is first used and registers this editor and ListConverter on the
        /// attribute; until then the attribute's editor array stays unset.
        /// </summary>
        static InputColumnEditor()
        {
            InputColumnAttribute.TheEditor = new Type[] { typeof(InputColumnEditor), typeof(ListConverter) };
        }

        public InputColumnEditor()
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

                var attribute = (InputColumnAttribute)context.PropertyDescriptor.Attributes[typeof(InputColumnAttribute)];
                // Indexing the input collection at 0 throws when the component has no inputs; the
                // catch below turns that into an error message and an empty list.
                IDTSInput100 input = scriptNode.ComponentMetaData.InputCollection[0];
                if (!string.IsNullOrEmpty(attribute.InputProperty))
                {
                    // The attribute's InputProperty names a sibling property whose string value is
                    // used as the key of the input collection.
                    var inputId = (string)UtilsUI.GetPropertyDynamic(selectionNode.GetPropertyOwner(context.PropertyDescriptor), attribute.InputProperty);
                    input = scriptNode.ComponentMetaData.InputCollection[inputId];
                }

                foreach (IDTSInputColumn100 inputColumn in input.InputColumnCollection)
                {
                    list.Add(inputColumn.Name);
                }
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(Res.ScriptComponentPlus.FailedGetInputColumns, ex);
            }

            return list.ToArray();
        }
    }
}
