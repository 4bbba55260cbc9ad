using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using System.Collections;
using System.ComponentModel;
using TypeConverter = System.ComponentModel.TypeConverter;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Offers the names of all the component's inputs as a fixed dropdown for properties marked
    /// with InputAttribute. GetStandardValues gathers the names through GetStandardValuesPrivate
    /// and reports any failure to the user. Both overrides that return true make the property grid
    /// show these values and accept only them.
    /// </summary>
    internal sealed class InputEditor : System.ComponentModel.StringConverter
    {
        static InputEditor()
        {
            // Registers this converter on the attribute the first time the class is touched.
            InputAttribute.TheEditor = new Type[] { typeof(InputEditor) };
        }

        public InputEditor()
        { }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var list = new ArrayList();

            try
            {
                // The list is replaced only on success, so if the private method throws partway,
                // the names it had gathered are dropped and an empty collection is returned.
                list = GetStandardValuesPrivate(context);                
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(Res.ScriptComponentPlus.FailedGetInputs, ex);
            }

            return new TypeConverter.StandardValuesCollection(list);
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Throws when the selected node is not a component; the caller catches and reports this.
        /// </summary>
        ArrayList GetStandardValuesPrivate(ITypeDescriptorContext context)
        {
            var list = new ArrayList();

            var selectionNode = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
            var scriptNode = selectionNode as IComponentSelectionNode;

            if (scriptNode == null)
            {
                throw new ApplicationException(Res.Common.HostIsNotComponent);
            }

            foreach (IDTSInput100 input in scriptNode.ComponentMetaData.InputCollection)
            {
                list.Add(input.Name);
            }

            return list;
        }
    }
}
