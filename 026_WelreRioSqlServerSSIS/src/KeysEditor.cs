/*
 * Lets the user pick keys from a node's key table in a drop-down property editor. EditValue takes
 * the node from the grid's type descriptor, then shows a checked list for several keys when the
 * node's action is Read, and a single-select list otherwise. The editor service is kept in a field
 * so the mouse-up handler can close the drop-down.
 */
using System;
using System.Collections;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Microsoft.DataTransformationServices.Controls;
using Debug = System.Diagnostics.Debug;

namespace WelreRio.SqlServer.SSIS
{
    class KeysEditor : UITypeEditor
    {
        /// <summary>
        /// Set on each EditValue call and read by lbKeys_MouseUp to close the open drop-down.
        /// </summary>
        IWindowsFormsEditorService m_edSvc;

        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without a grid context or services, the value passes through unchanged.
            if (context == null || context.Instance == null || context.PropertyDescriptor == null || provider == null)
                return value;

            m_edSvc = (IWindowsFormsEditorService)provider.GetService(
                        typeof(IWindowsFormsEditorService));

            DTSLocalizableTypeDescriptor ldts = (DTSLocalizableTypeDescriptor)context.Instance;
            PgpView.PgpNode node = (PgpView.PgpNode)ldts.SelectedObject;

            HashTableUI tblMap = node.GetKeys(true);

            string selectedItem = "";

            if (node.GetAction() == PgpTask.ActionTypes.Read)
            {
                // The value holds newline-separated keys, so "a\nb" pre-checks keys a and b.
                string[] arr = ((String)value).Split(new []{'\n'});
                CheckedListBox lb = new CheckedListBox();
                lb.CheckOnClick = true;
                lb.BorderStyle = System.Windows.Forms.BorderStyle.None;

                foreach (DictionaryEntry pair in tblMap)
                {
                    bool checkedV = Array.Exists(arr, item => pair.Key.ToString() == item);
                    lb.Items.Add(pair.Key, checkedV);
                }
                m_edSvc.DropDownControl(lb);
                // Rejoins the checked keys with newlines, so checking a and c gives "a\nc".
                foreach (string itemV in lb.CheckedItems)
                {
                    if (!string.IsNullOrEmpty(selectedItem))
                        selectedItem += "\n";

                    selectedItem += itemV;
                }
            }
            else
            {
                ListBox lb = new ListBox();
                lb.BorderStyle = System.Windows.Forms.BorderStyle.None;
                // Closing on mouse-up lets one click both select and commit.
                lb.MouseUp += new MouseEventHandler(lbKeys_MouseUp);
                
                foreach (DictionaryEntry pair in tblMap)
                {
                    lb.Items.Add(pair.Key);
                }

                lb.SelectedItem = value;

                m_edSvc.DropDownControl(lb);

                if (lb.SelectedItem != null)
                    selectedItem = lb.SelectedItem.ToString();
            }



            // When nothing is checked or selected, the old value is kept, so an edit with no
            // choice cannot blank the property.
            if (!string.IsNullOrEmpty(selectedItem))
                value = selectedItem;

            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.DropDown;
            }

           return base.GetEditStyle(context);
        }

        void lbKeys_MouseUp(object sender, MouseEventArgs e)
        {
            m_edSvc.CloseDropDown();
        }
    }
}
