/*
 * Property-grid converter that turns a string property into a one-entry drop-down whose choice
 * opens a file dialog. Choosing the LoadConfigSelection entry makes the grid call ConvertFrom.
 * ConvertFrom lets the user pick a file and writes its path straight to the property owner through
 * the property descriptor.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms.ComponentModel;
using System.Drawing.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataWarehouse.Interfaces.Design;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime;
using System.Drawing.Imaging;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using ManRes = Microsoft.DataWarehouse.Interfaces.Design.ManagerResources;
using Microsoft.SqlServer.Dts.Pipeline;
using Res = WelreRio.SqlServer.SSIS.Res;


namespace WelreRio.SqlServer.SSIS
{
    /// <summary pguid="{51ABED11-C569-426A-8DC5-88A91C4DBC94}">
    /// Description of LoadConfigurationEditor.
    /// </summary>
    sealed class LoadConfigurationEditor : StringConverter
    {
        /// <summary pguid="{8CD4A46D-733F-4FE2-8CF5-48155ED2E76A}">
        /// Description of LoadConfigurationEditor.ctor.
        /// </summary>
        public LoadConfigurationEditor()
        {
        }

        /// <summary pguid="{A50EB607-0EC8-4465-B36C-42C0519F25AC}">
        /// Description of GetStandardValues.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The only standard value; because the list is exclusive, the grid offers the list
            // instead of free text.
            return new TypeConverter.StandardValuesCollection(new string[] { Res.EDI.LoadConfigSelection });
        }

        /// <summary pguid="{DCDEA3E4-65EB-4BFB-BE28-453760E73B66}">
        /// Description of GetStandardValuesExclusive.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary pguid="{44C96754-10CA-49CB-AC06-00EDC261FEF5}">
        /// Description of GetStandardValuesSupported.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary pguid="{C854E877-7FCA-43B2-85FF-D2F07AF50694}">
        /// Description of ConvertFrom.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object inValue)
        {
            object retVal = null;

            // With no container in the context, the file dialog is not opened; a message is shown
            // and null is returned.
            if (context.Container == null)
            {
                UtilsUI.ShowInfo("Cannot open file edit.");
                return null;
            }

            // A null input opens nothing and returns null.
            if (inValue != null)
            {
                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                openFileDialog.Filter = Res.EDI.ConfigFilter;
                openFileDialog.RestoreDirectory = true;

                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    inValue = openFileDialog.FileName;

                    WaitCursor waitCursor = new WaitCursor();
                    try
                    {
                        // The path is set on the owner object behind the grid's selection node,
                        // not on the node itself; failures are shown, not thrown, and the wait
                        // cursor is always disposed.
                        object pipelineComponentWrapper = ((ISelectionNode)UtilsEditor.GetSpecializedObject(context)).GetPropertyOwner(context.PropertyDescriptor);
                        context.PropertyDescriptor.SetValue(pipelineComponentWrapper, inValue);
                    }
                    catch (Exception e) { UtilsUI.ShowException(e); }
                    finally { waitCursor.Dispose(); }

                }
            }

            // retVal is never assigned, so every path returns null; the chosen file reaches the
            // property only through the SetValue call above.
            return retVal;
        }
    }
}
