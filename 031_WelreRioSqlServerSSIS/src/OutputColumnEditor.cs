/*
 * Supplies a property grid list of output column names for properties carrying
 * OutputColumnAttribute. The static constructor registers this editor and ListConverter on that
 * attribute, so the registration exists only once this type has been used. GetList picks output 0
 * unless the attribute names another property whose value is the output's name.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System;
using System.Collections;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class OutputColumnEditor : ListEditor
    {
        static OutputColumnEditor()
        {
            Attributes.OutputColumnAttribute.TheEditor = new Type[] { typeof(OutputColumnEditor), typeof(ListConverter) };

        }
        public OutputColumnEditor()
            : base()
        {
        }
        protected override object[] GetList(ITypeDescriptorContext context)
        {
            ArrayList list = new ArrayList();

            try
            {
                // Only a component selection node carries component metadata; anything else throws
                // and is handled by the catch below.
                ISelectionNode selectionNode = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);

                IComponentSelectionNode wrapper = selectionNode as IComponentSelectionNode;
                if (wrapper == null)
                {
                    throw new ApplicationException(Res.Common.HostIsNotComponent);
                }

                Attributes.OutputColumnAttribute attr = (Attributes.OutputColumnAttribute)context.PropertyDescriptor.Attributes[typeof(Attributes.OutputColumnAttribute)];

                IDTSOutput100 output = wrapper.ComponentMetaData.OutputCollection[0];
                if (!String.IsNullOrEmpty(attr.OutputProperty))
                {
                    string property = (string)UtilsUI.GetPropertyDynamic(selectionNode.GetPropertyOwner(context.PropertyDescriptor), attr.OutputProperty);

                    output = wrapper.ComponentMetaData.OutputCollection[property];
                }

                foreach (IDTSOutputColumn100 column in output.OutputColumnCollection)
                {
                    list.Add(column.Name);
                }
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(Res.ScriptComponentPlus.FailedGetOutputColumns, ex);
            }

            // On any failure the error is shown and the names gathered so far, possibly none, are
            // returned.
            return list.ToArray();
        }
    }
}
