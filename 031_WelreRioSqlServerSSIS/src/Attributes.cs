/*
 * Property-grid converters and dropdown list editors that offer names read from the SSIS component
 * selected in the designer: the names of its inputs, or the column names of one input. Each
 * class's static constructor stores its own type, and for the column editors also ListConverter,
 * in the TheEditor array of the matching attribute class. The column editors use the first input
 * by default. If the attribute's InputProperty names another property, they read that property's
 * value from the same owner object and use it to pick the input instead. Any failure is shown in a
 * dialog, and the editor still returns a list, which may be empty or partial.
 */
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using System.Collections;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class InputEditor : StringConverter
    {
        /// <summary>
        /// A static constructor runs once, before the first instance or static member is used, so
        /// InputAttribute.TheEditor is assigned only after this class has been touched.
        /// </summary>
        static InputEditor()
        {
            Attributes.InputAttribute.TheEditor = new Type[] { typeof(InputEditor) };
        }

        //======================================================================
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Created before the try block so that a failure in GetInput still returns an empty,
            // non-null collection.
            ArrayList items = new ArrayList();

            try
            {
                items = GetInput(context);
            }
            catch (Exception ex)
            {
                // Errors are shown to the user instead of being thrown into the property grid.
                UtilsUI.ShowException(Res.ScriptComponentPlus.FailedGetInputs, ex);
            }

            return new StandardValuesCollection(items);
        }

        //======================================================================
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Returning true limits the property to the listed names, so typed free text is not
            // offered as a choice.
            return true;
        }

        //======================================================================
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        //======================================================================

        private ArrayList GetInput(ITypeDescriptorContext context)
        {
            ArrayList alInputColumns = new ArrayList();

            // The hard cast throws if the context object is not a selection node. The 'as' below
            // yields null for nodes that are not components, which raises the HostIsNotComponent
            // error.
            ISelectionNode snode = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
            IComponentSelectionNode selectionNode = snode as IComponentSelectionNode;
            if (selectionNode == null)
                throw new ApplicationException(Res.Common.HostIsNotComponent);

            foreach (IDTSInput100 input in selectionNode.ComponentMetaData.InputCollection)
            {
                // Only names are collected, so the property value is an input name.
                alInputColumns.Add(input.Name);
            }

            return alInputColumns;
        }
    }

    /// <summary>
    /// Dropdown of the column names selected on one input of the component.
    /// </summary>
    internal sealed class InputColumnEditor : ListEditor
    {
        static InputColumnEditor()
        {
            Attributes.InputColumnAttribute.TheEditor = new Type[] { typeof(InputColumnEditor), typeof(ListConverter) };
        }

        //======================================================================
        protected override object[] GetList(ITypeDescriptorContext context)
        {
            ArrayList items = new ArrayList();

            try
            {
                ISelectionNode snode = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
                IComponentSelectionNode selectionNode = snode as IComponentSelectionNode;
                if (selectionNode == null)
                    throw new ApplicationException(Res.Common.HostIsNotComponent);

                // The attribute on the edited property decides, through InputProperty, which input
                // is listed.
                InputColumnAttribute ica = (InputColumnAttribute)context.PropertyDescriptor.Attributes[typeof(InputColumnAttribute)];

                // Default when InputProperty is empty: the columns of the component's first input.
                IDTSInput100 input = selectionNode.ComponentMetaData.InputCollection[0];
                if (!string.IsNullOrEmpty(ica.InputProperty))
                {
                    // get the other referenced property
                    string idOrName = (string)UtilsUI.GetPropertyDynamic(snode.GetPropertyOwner(context.PropertyDescriptor), ica.InputProperty);
                    // The sibling property's value is used as the collection key. For example, if
                    // InputProperty is "X", property X is read from the owner and its string value
                    // picks the input.
                    input = selectionNode.ComponentMetaData.InputCollection[idOrName];
                }

                foreach (IDTSInputColumn100 col in input.InputColumnCollection)
                {
                    items.Add(col.Name);
                }
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(Res.ScriptComponentPlus.FailedGetInputColumns, ex);
            }

            // After a caught failure, this holds the names gathered before the exception, possibly
            // none.
            return items.ToArray();
        }
    }

    /// <summary>
    /// Same lookup as the column editor, but it lists the virtual input columns.
    /// </summary>
    internal sealed class InputVirtualColumnEditor : ListEditor
    {
        static InputVirtualColumnEditor()
        {
            Attributes.InputVirtualColumnAttribute.TheEditor = new Type[] { typeof(InputVirtualColumnEditor), typeof(ListConverter) };
        }

        //======================================================================
        protected override object[] GetList(ITypeDescriptorContext context)
        {
            ArrayList items = new ArrayList();

            try
            {
                ISelectionNode snode = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
                IComponentSelectionNode selectionNode = snode as IComponentSelectionNode;
                if (selectionNode == null)
                    throw new ApplicationException(Res.Common.HostIsNotComponent);

                InputVirtualColumnAttribute ica = (InputVirtualColumnAttribute)context.PropertyDescriptor.Attributes[typeof(InputVirtualColumnAttribute)];

                IDTSInput100 input = selectionNode.ComponentMetaData.InputCollection[0];
                if (!string.IsNullOrEmpty(ica.InputProperty))
                {
                    // get the other referenced property
                    string idOrName = (string)UtilsUI.GetPropertyDynamic(snode.GetPropertyOwner(context.PropertyDescriptor), ica.InputProperty);
                    input = selectionNode.ComponentMetaData.InputCollection[idOrName];
                }

                // The virtual input holds every upstream column available to the input, not only
                // the columns already selected.
                foreach (IDTSVirtualInputColumn100 col in input.GetVirtualInput().VirtualInputColumnCollection)
                {
                    items.Add(col.Name);
                }
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(Res.ScriptComponentPlus.FailedGetInputVirtualColumns, ex);
            }

            return items.ToArray();
        }
    }

    /// <summary>
    /// Same lookup as the column editor, but it lists the external metadata columns of the input.
    /// </summary>
    internal sealed class InputExternalColumnEditor : ListEditor
    {
        static InputExternalColumnEditor()
        {
            Attributes.InputExternalColumnAttribute.TheEditor = new Type[] { typeof(InputExternalColumnEditor), typeof(ListConverter) };
        }

        //======================================================================
        protected override object[] GetList(ITypeDescriptorContext context)
        {
            ArrayList items = new ArrayList();

            try
            {
                ISelectionNode snode = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
                IComponentSelectionNode selectionNode = snode as IComponentSelectionNode;
                if (selectionNode == null)
                    throw new ApplicationException(Res.Common.HostIsNotComponent);

                InputExternalColumnAttribute ica = (InputExternalColumnAttribute)context.PropertyDescriptor.Attributes[typeof(InputExternalColumnAttribute)];
                
                IDTSInput100 input = selectionNode.ComponentMetaData.InputCollection[0];
                if (!string.IsNullOrEmpty(ica.InputProperty))
                {
                    // get the other referenced property
                    string idOrName = (string)UtilsUI.GetPropertyDynamic(snode.GetPropertyOwner(context.PropertyDescriptor), ica.InputProperty);
                    input = selectionNode.ComponentMetaData.InputCollection[idOrName];
                }

                // External metadata columns describe the external source or destination, not the
                // pipeline buffer.
                foreach (IDTSExternalMetadataColumn100 col in input.ExternalMetadataColumnCollection)
                {
                    items.Add(col.Name);
                }
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(Res.ScriptComponentPlus.FailedGetInputExternalColumns, ex);
            }

            return items.ToArray();
        }

    }

}
