/*
 * Lists the external metadata column names of one output for properties carrying
 * OutputExternalColumnAttribute. It mirrors the output column editor but reads the external
 * metadata collection. Registration on the attribute happens in the static constructor, so it
 * exists only once this type has been used.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System;
using System.Collections;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class OutputExternalColumnEditor : ListEditor
    {
        static OutputExternalColumnEditor()
        {
            Attributes.OutputExternalColumnAttribute.TheEditor = new Type[] { typeof(OutputExternalColumnEditor), typeof(ListConverter) };
        }
        public OutputExternalColumnEditor()
            : base()
        {
        }
        protected override object[] GetList(ITypeDescriptorContext context)
        {
            ArrayList list = new ArrayList();

            try
            {
                ISelectionNode selectionNode = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);

                IComponentSelectionNode wrapper = selectionNode as IComponentSelectionNode;
                if (wrapper == null)
                {
                    throw new ApplicationException(Res.Common.HostIsNotComponent);
                }

                Attributes.OutputExternalColumnAttribute attr = (Attributes.OutputExternalColumnAttribute)context.PropertyDescriptor.Attributes[typeof(Attributes.OutputExternalColumnAttribute)];

                // Output 0 is the default. When the attribute names another property, that
                // property's current value on the edited object is taken as the output name, so a
                // value of Errors selects the output named Errors.
                IDTSOutput100 output = wrapper.ComponentMetaData.OutputCollection[0];
                if (!String.IsNullOrEmpty(attr.OutputProperty))
                {
                    string property = (string)UtilsUI.GetPropertyDynamic(selectionNode.GetPropertyOwner(context.PropertyDescriptor), attr.OutputProperty);

                    output = wrapper.ComponentMetaData.OutputCollection[property];
                }

                foreach (IDTSExternalMetadataColumn100 column in output.ExternalMetadataColumnCollection)
                {
                    list.Add(column.Name);
                }
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(Res.ScriptComponentPlus.FailedGetOutputExternalColumns, ex);
            }

            // Errors are shown rather than thrown, and the list returned holds whatever names were
            // collected before the failure.
            return list.ToArray();
        }
    }
}
