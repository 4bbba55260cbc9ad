/*
 * Offers a drop-down of the host container's variables plus an "empty" entry and a "new variable"
 * entry. _GetVariables builds the sorted list and skips system variables unless the attribute
 * allows them. ConvertFrom maps the empty entry to an empty string and handles the new-variable
 * entry by prompting for a variable and storing its qualified name. Any other entry is passed
 * through as text. A stack check keeps drop-down repaints from being treated as picks. The static
 * constructor registers the type for VariableAttribute.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using System.Diagnostics;

namespace WelreRio.SqlServer.SSIS
{
    class VariableEditor : StringConverter
    {
        static VariableEditor()
        {
            // register
            VariableAttribute.TheEditor = new Type[] { typeof(VariableEditor) };
        }

        public VariableEditor()
            : base()
        {
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(_GetVariables(context));
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            object result = null;

            // Check if we are in the repaint dropdown
            StackTrace st = new StackTrace();
            // Painting each drop-down item also calls ConvertFrom; when OnListDrawItem is two or
            // three frames up, the text passes through unchanged, so a repaint of the "new
            // variable" entry never opens the prompt.
            bool paint = st.GetFrame(2).GetMethod().Name == "OnListDrawItem" || // .Net 2.0
                         st.GetFrame(3).GetMethod().Name == "OnListDrawItem";   // .Net 3.0
            if (paint)
            {
                result = base.ConvertFrom(context, culture, value);
            }
            else
            {
                if (value.Equals(Res.Common.EmptyVariable))
                {
                    // The empty entry is stored as an empty string, not as its display text.
                    result = string.Empty;
                }
                else if (value.Equals(Res.Common.NEW_VARIABLE))
                {
                    // Get the selection object
                    ISelectionNode selectionNode = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);

                    // Get the property owner
                    object propertyOwner = selectionNode.GetPropertyOwner(context.PropertyDescriptor);

                    IDtsVariableService variableService = ((DtsContainer)selectionNode.Host).Site.GetService(typeof(IDtsVariableService))
                                                          as IDtsVariableService;

                    WaitCursor waitCursor = new WaitCursor();

                    // PromptAndCreateVariable asks for a new variable on the host container; a
                    // null result means none was created, so the owner's current value is kept.
                    Variable newVariable = variableService.PromptAndCreateVariable(null, (DtsContainer)selectionNode.Host);
                    if (newVariable != null)
                    {
                        // The qualified name, such as "User::Counter", is written straight to the
                        // owner so the grid shows the new value.
                        result = newVariable.QualifiedName;

                        // Set the value directly so we can refresh the PropertyGrid values
                        context.PropertyDescriptor.SetValue(propertyOwner, result);
                    }
                    else
                    {
                        result = context.PropertyDescriptor.GetValue(propertyOwner);
                    }

                    waitCursor.Dispose();
                }
                else
                {
                    result = base.ConvertFrom(context, culture, value);
                }
            }

            return result;
        }

        private ArrayList _GetVariables(ITypeDescriptorContext context)
        {
            ArrayList list = new ArrayList();
            Variables vars = null;

            // Get the selection object
            ISelectionNode selectionNode = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);

            // Get the attribute
            VariableAttribute attribute = (VariableAttribute)context.PropertyDescriptor.Attributes[typeof(VariableAttribute)];

            if (attribute == null)
            {
                // Without the attribute a default one is used, and its IncludeSystem setting
                // decides whether system variables are listed.
                attribute = new VariableAttribute();
            }

            vars = ((DtsContainer)selectionNode.Host).Variables;

            list.Add(Res.Common.EmptyVariable);

            list.Add(Res.Common.NEW_VARIABLE);

            Variable var = null;
            VariableEnumerator enumVars = vars.GetEnumerator();
            while (enumVars.MoveNext())
            {
                var = enumVars.Current;

                if (!var.SystemVariable || attribute.IncludeSystem)
                {
                    list.Add(var.QualifiedName);
                }
            }

            // Sorting covers the two special entries too, so they are ordered among the variable
            // names by string comparison rather than kept at the top.
            list.Sort(); // Not ordered

            return list;
        }
    }
}
