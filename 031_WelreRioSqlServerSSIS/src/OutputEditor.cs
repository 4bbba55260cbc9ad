/*
 * Turns a string property into a drop-down of the component's output names. The static constructor
 * records this converter on OutputAttribute once the type is first used. Error outputs are offered
 * only when the attribute's IncludeErrorOutput is set.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System;
using System.Collections;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class OutputEditor : StringConverter
    {
        static OutputEditor()
        {
            Attributes.OutputAttribute.TheEditor = new Type[] { typeof(OutputEditor) };
        }

        public OutputEditor() : base() { }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            ArrayList items = new ArrayList();

            try
            {
                items = getStandardValuesInternal(context);
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(Res.ScriptComponentPlus.FailedGetOutputs, ex);
            }

            // If the lookup throws, items is still the empty list, so after the error is shown the
            // drop-down opens empty.
            return new StandardValuesCollection(items);
        }

        /// <summary>
        /// Exclusive values mean typed text outside the listed output names is not accepted.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // using drop-down editor
            return true;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // using drop-down editor
            return true;
        }

        #region private methods

        private ArrayList getStandardValuesInternal(ITypeDescriptorContext context)
        {
            ArrayList members = new ArrayList();

            IComponentSelectionNode wrapper = (ISelectionNode)UtilsEditor.GetSpecializedObject(context) as IComponentSelectionNode;

            if (wrapper == null)
            {
                throw new ApplicationException(Res.Common.HostIsNotComponent);
            }

            // Read from the property being edited, so each property chooses for itself whether
            // error outputs are offered.
            Attributes.OutputAttribute attr = (Attributes.OutputAttribute)context.PropertyDescriptor.Attributes[typeof(Attributes.OutputAttribute)];

            foreach (IDTSOutput100 output in wrapper.ComponentMetaData.OutputCollection)
            {
                if (attr.IncludeErrorOutput || !output.IsErrorOut)
                    members.Add(output.Name);
            }

            return members;
        }
        #endregion
    }
}
