/*
 * Turns a property grid cell into a drop-down with a single fixed entry. Choosing that entry opens
 * a file dialog, and the chosen file path is written straight onto the property's owner instead of
 * being returned as a converted value. The standard-value overrides make the list the only allowed
 * input, and ConvertFrom does the work when the grid converts the selected string.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    class LoadConfigurationEditor : StringConverter
    {
        public LoadConfigurationEditor()
            : base()
        {
        }

        #region CELL_EDITOR_UITYPEEDITOR implementation

        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new TypeConverter.StandardValuesCollection(new string[] {Res.EDISource.LoadConfigSelection});
        }

        /// <summary>
        /// Returning true limits input to the single listed entry, so the value always comes
        /// through the file dialog.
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
            object newVal = null;

            // Without a container, as when editing outside the component's own dialog, the method
            // only shows a message and returns null, so nothing changes.
            if (context.Container == null)
            {
                UtilsUI.ShowInfo("Setup configuration from component dialog.");
                return null;
            }

            if (value != null)
            {
                OpenFileDialog dlg = new OpenFileDialog();

                dlg.Filter = Res.EDISource.ConfigFilter;
                dlg.RestoreDirectory = true;

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    value = dlg.FileName;

                    Microsoft.DataWarehouse.Controls.WaitCursor wait = new Microsoft.DataWarehouse.Controls.WaitCursor();

                    try
                    {
                        // The owner is resolved through the selection node, so the path lands on
                        // the object the grid is editing; any failure is shown to the user rather
                        // than thrown.
                        ISelectionNode selector = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
                        object owner = selector.GetPropertyOwner(context.PropertyDescriptor);
                        context.PropertyDescriptor.SetValue(owner, value);
                    }
                    catch (Exception ex)
                    {
                        UtilsUI.ShowException(ex);
                    }
                    finally
                    {
                        // Disposing in finally restores the cursor even when SetValue throws.
                        wait.Dispose();
                    }
                }
            }
            
            // newVal is never assigned, so every path returns null.
            return newVal;
        }
        #endregion
    }
}
