/*
 * Shows a property as a dropdown with a single entry. Picking that entry makes ConvertFrom open a
 * file dialog and write the chosen path to the property on its owner, found through the selection
 * node. ConvertFrom itself returns null in every case, so the property is set only by that write.
 */
using System;
using System.Windows.Forms;
using System.Xml.XPath;
using System.ComponentModel;

using Microsoft.DataWarehouse.Controls;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
    #region LoadConfigurationEditor

    /// <summary>
    /// TypeConverter (Editor) for loading a configuration file.
    /// </summary>
    internal class LoadConfigurationEditor : StringConverter
    {
        public LoadConfigurationEditor()
        {
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Single selection entry
            return new StandardValuesCollection(new string[] { Res.EDISource.LoadConfigSelection });
        }

        /// <summary>
        /// Exclusive, so the entry can only be picked from the list, not typed.
        /// </summary>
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
            // Always invalid
            object result = null;

            if (value != null)
            {
                System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
                dlg.Filter = Res.EDISource.ConfigFilter;
                dlg.RestoreDirectory = true;

                // Cancelling the dialog leaves the property untouched.
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    value = dlg.FileName;

                    // The wait cursor is disposed in finally, so it ends even when setting the
                    // value fails.
                    WaitCursor wait = new WaitCursor();
                    try
                    {
                        // Force validation
                        ISelectionNode node = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
                        // The owner comes from the selection node, and the value is set through
                        // the property descriptor rather than returned.
                        Object owner = node.GetPropertyOwner(context.PropertyDescriptor);
                        context.PropertyDescriptor.SetValue(owner, value);
                    }
                    catch (Exception ex)
                    {
                        // Errors from setting the value are shown to the user instead of being
                        // passed on.
                        UtilsUI.ShowException(ex);
                    }
                    finally
                    {
                        wait.Dispose();
                    }
                }
            }

            return result;
        }
    }
    #endregion // !LoadConfigurationEditor
}
