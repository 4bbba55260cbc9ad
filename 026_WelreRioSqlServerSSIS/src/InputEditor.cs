/*
 * Supplies property-grid pick lists for a pipeline component's inputs and input columns. Each
 * editor resolves the selected designer node through UtilsEditor.GetSpecializedObject, requires it
 * to be an IComponentSelectionNode, and reads names from that component's metadata. InputEditor is
 * a type converter that offers input names as exclusive standard values, while ListEditor is a
 * drop-down editor whose GetList the column editors override to list regular, external-metadata or
 * virtual columns of one input. Each static constructor stores its editor types on the matching
 * attribute class, which happens only once that editor class is first touched. Lookup failures
 * show a message instead of propagating.
 */
using System;
using System.Drawing.Design;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using Microsoft.DataWarehouse.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	#region InputEditor
	internal class InputEditor : StringConverter
	{
		/// <summary>
		/// Runs once, before the first instance is created or a static member is used, and
		/// publishes this converter type through InputAttribute.TheEditor.
		/// </summary>
		static InputEditor()
		{
            Attributes.InputAttribute.TheEditor = new Type[] {typeof(InputEditor)};
		}

		public InputEditor() {}

		/// <summary>
		/// Builds the drop-down values from _GetInputs; if that throws, the error message is shown
		/// and an empty collection is returned so the grid still gets a list.
		/// </summary>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			ArrayList list = new ArrayList();

			try
			{
				list = _GetInputs(context);
			}
			catch (Exception)
			{
				UtilsUI.ShowException(Res.ScriptComponentPlus.FailedGetInputs);
			}

			return new StandardValuesCollection(list);
		}
        
		/// <summary>
		/// Returning true makes the grid treat the listed input names as the only allowed values,
		/// with no free-text entry.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Returns input names in collection order; throws when the selected node is not a
		/// component node, which GetStandardValues turns into a message.
		/// </summary>
		private ArrayList _GetInputs(ITypeDescriptorContext context)
		{
			ArrayList list = new ArrayList();
            ISelectionNode host = (ISelectionNode) UtilsEditor.GetSpecializedObject(context);
			IComponentSelectionNode node = host as IComponentSelectionNode;
            if (node == null)
				throw new ApplicationException(Res.Common.HostIsNotComponent);

            IDTSInputCollection100 inputs = node.ComponentMetaData.InputCollection;

			foreach (IDTSInput100 input in inputs)
				list.Add(input.Name);

			return list;
		}
    }
    #endregion InputEditor

	#region ListEditor

    /// <summary>
    /// Drop-down editor for a string property tagged with ListAttribute: single mode picks one
    /// entry from a ListBox, multi mode keeps several entries joined by a comma and a newline.
    /// </summary>
    internal class ListEditor : UITypeEditor
	{
        /// <summary>
        /// Editor service of the current EditValue call, kept in a field so lb_MouseUp can close
        /// the drop-down.
        /// </summary>
        private IWindowsFormsEditorService m_edSvc = null;

        static ListEditor()
        {
            Attributes.ListAttribute.TheEditor = new Type[] { typeof(ListEditor), typeof(ListConverter) };
        }

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Without a context, instance, descriptor or provider there is nothing to resolve the
			// list from, so the value is passed back unchanged.
			if (context == null || context.Instance == null || context.PropertyDescriptor == null || provider == null)
				return value;

			m_edSvc = (IWindowsFormsEditorService) provider.GetService(typeof(IWindowsFormsEditorService));

			object[] objList = GetList(context);

			string valStr = "";
            // The property's ListAttribute decides between single and multiple selection.
            Attributes.ListAttribute attr = (Attributes.ListAttribute)context.PropertyDescriptor.Attributes[typeof(Attributes.ListAttribute)];

            if (attr.Single)
            {
                ListBox lb = new ListBox();
                lb.BorderStyle = BorderStyle.None;
                // Closing on mouse-up makes one click both select an item and end the edit.
                lb.MouseUp += new MouseEventHandler(lb_MouseUp);

                foreach (string item in objList)
                    lb.Items.Add(item);

                // Preselects the current value if it is in the list; DropDownControl then blocks
                // until the drop-down closes.
                lb.SelectedItem = value;
                m_edSvc.DropDownControl(lb);

                if (lb.SelectedItem != null)
                    valStr = lb.SelectedItem.ToString(); // single selected item
            }
            else
            {
                //get selected items
                string[] selItems = ((string)value ?? string.Empty).Split(new string[] { ",\n" }, StringSplitOptions.None);

                CheckedListBox lb = new CheckedListBox();
                lb.CheckOnClick = true;
                lb.BorderStyle = BorderStyle.None;

                //intialize checkboxlist
                foreach (string item in objList)
                {
                    // An item starts checked only if it exactly matches one of the stored entries;
                    // e.g. value "A,\nC" over the list A, B, C checks A and C, and a null value
                    // becomes one empty entry that matches nothing.
                    bool itemExists = Array.Exists<string>(selItems, sel => item == sel);
                    lb.Items.Add(item, itemExists);
                }

                m_edSvc.DropDownControl(lb);
                //collect all selected items
                selItems = new string[lb.CheckedItems.Count];
                // CheckedItems keeps list order, so checking B in that example yields "A,\nB,\nC"
                // whatever the click order.
                lb.CheckedItems.CopyTo(selItems, 0);
                //convert to string value
                valStr = string.Join(",\n", selItems);
            }

			// An empty result leaves the incoming value untouched, e.g. when the single-select
			// list closes with nothing selected.
			if (!string.IsNullOrEmpty(valStr))
                value = valStr;

			return value;
		}

		/// <summary>
		/// Shows the drop-down arrow only when a component instance is being edited; otherwise
		/// falls back to the base style.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
				return UITypeEditorEditStyle.DropDown;

			return base.GetEditStyle(context);
		}

		/// <summary>
		/// Uses the attribute's fixed List when present; otherwise calls the public, parameterless
		/// instance method named by attr.Method on the object owning the property and casts its
		/// result to object[]. On failure a message is shown and null is returned.
		/// </summary>
		protected virtual object[] GetList(ITypeDescriptorContext context)
		{
            Attributes.ListAttribute attr = (Attributes.ListAttribute)context.PropertyDescriptor.Attributes[typeof(Attributes.ListAttribute)];
			object[] objList = null;

			if (attr.List != null)
			{
				objList = attr.List;
			}
			else
			{
				try
				{
                    ISelectionNode host = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
					object subject = host.GetPropertyOwner(context.PropertyDescriptor);

                    objList = (object[])subject.GetType().InvokeMember(attr.Method,
						System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Public, null, subject, new object[] {});
				}
				catch (Exception)
				{
					UtilsUI.ShowException(string.Format(Res.Common.FailedListMethod_1P, (object) attr.Method));
				}
			}

			return objList;
		}

		private void lb_MouseUp(object sender, MouseEventArgs e)
		{
			m_edSvc.CloseDropDown();
		}
	}
	#endregion ListEditor

	#region InputColumnEditor
	/// <summary>
	/// Lists the column names of one input: the first input by default, or the one chosen by the
	/// string held in the owner's property named by InputProperty.
	/// </summary>
	internal class InputColumnEditor : ListEditor
	{
		static InputColumnEditor()
		{
            Attributes.InputColumnAttribute.TheEditor = new Type[] {typeof(InputColumnEditor), typeof(ListConverter)};
		}

		public InputColumnEditor() {}
		
		/// <summary>
		/// Any failure, including a non-component node, shows a message and returns the names
		/// gathered so far, usually none.
		/// </summary>
		protected override object[] GetList(ITypeDescriptorContext context)
		{
			ArrayList arr = new ArrayList ();

			try
			{
                ISelectionNode host = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
				IComponentSelectionNode node = host as IComponentSelectionNode;
				if (node == null)
					throw new ApplicationException (Res.Common.HostIsNotComponent);

                Attributes.InputColumnAttribute attr = (Attributes.InputColumnAttribute)context.PropertyDescriptor.Attributes[typeof(Attributes.InputColumnAttribute)];

				// get default input
                IDTSInput100 input = node.ComponentMetaData.InputCollection[0];

				// get custom input
				if (!string.IsNullOrEmpty (attr.InputProperty))
				{
					// UtilsUI.GetProperty reads that property from the object owning the edited
					// property; its string value is then used as the key into InputCollection, and
					// an unknown key ends in the failure message.
					string lineageId = (string)UtilsUI.GetProperty (host.GetPropertyOwner (context.PropertyDescriptor), attr.InputProperty);
					input = node.ComponentMetaData.InputCollection [lineageId];
				}

                IDTSInputColumnCollection100 columns = input.InputColumnCollection;
				foreach (IDTSInputColumn100 column in columns)
				{
					arr.Add(column.Name);
				}
			}
			catch (Exception)
			{
				UtilsUI.ShowException(Res.ScriptComponentPlus.FailedGetInputColumns);
			}

			return arr.ToArray ();
		}
	}
	#endregion InputColumnEditor

	#region InputExternalColumnEditor
	/// <summary>
	/// Same input selection as InputColumnEditor, but lists the input's external metadata columns.
	/// </summary>
	internal class InputExternalColumnEditor : ListEditor
	{
		static InputExternalColumnEditor()
		{
            Attributes.InputExternalColumnAttribute.TheEditor = new Type[] {typeof(InputExternalColumnEditor), typeof(ListConverter)};
		}

		public InputExternalColumnEditor() {}
		
		protected override object[] GetList(ITypeDescriptorContext context)
		{
			ArrayList arr = new ArrayList ();

			try
			{
                ISelectionNode host = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
				IComponentSelectionNode node = host as IComponentSelectionNode;
				if (node == null)
					throw new ApplicationException (Res.Common.HostIsNotComponent);

                Attributes.InputExternalColumnAttribute attr = (Attributes.InputExternalColumnAttribute)context.PropertyDescriptor.Attributes[typeof(Attributes.InputExternalColumnAttribute)];

				// get default input
                IDTSInput100 input = node.ComponentMetaData.InputCollection[0];

				// get custom input
				if (!string.IsNullOrEmpty (attr.InputProperty))
				{
					string lineageId = (string)UtilsUI.GetProperty (host.GetPropertyOwner (context.PropertyDescriptor), attr.InputProperty);
					input = node.ComponentMetaData.InputCollection [lineageId];
				}

                IDTSExternalMetadataColumnCollection100 columns = input.ExternalMetadataColumnCollection;
				foreach (IDTSExternalMetadataColumn100 column in columns)
				{
					arr.Add(column.Name);
				}
			}
			catch (Exception)
			{
				UtilsUI.ShowException(Res.ScriptComponentPlus.FailedGetInputExternalColumns);
			}

			return arr.ToArray ();
		}
	}
	#endregion InputExternalColumnEditor

	#region InputVirtualColumnEditor
	/// <summary>
	/// Same input selection as InputColumnEditor, but lists the columns that GetVirtualInput
	/// exposes for the input.
	/// </summary>
	internal class InputVirtualColumnEditor : ListEditor
	{
		static InputVirtualColumnEditor()
		{
            Attributes.InputVirtualColumnAttribute.TheEditor = new Type[] {typeof(InputVirtualColumnEditor), typeof(ListConverter)};
		}

		public InputVirtualColumnEditor () {}
		
		protected override object[] GetList(ITypeDescriptorContext context)
		{
			ArrayList arr = new ArrayList ();

			try
			{
                ISelectionNode host = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
				IComponentSelectionNode node = host as IComponentSelectionNode;
				if (node == null)
					throw new ApplicationException (Res.Common.HostIsNotComponent);

                Attributes.InputVirtualColumnAttribute attr = (Attributes.InputVirtualColumnAttribute)context.PropertyDescriptor.Attributes[typeof(Attributes.InputVirtualColumnAttribute)];

				// get default input
                IDTSInput100 input = node.ComponentMetaData.InputCollection[0];

				// get custom input
				if (!string.IsNullOrEmpty (attr.InputProperty))
				{
					string lineageId = (string)UtilsUI.GetProperty (host.GetPropertyOwner (context.PropertyDescriptor), attr.InputProperty);
					input = node.ComponentMetaData.InputCollection [lineageId];
				}

                IDTSVirtualInputColumnCollection100 columns = (IDTSVirtualInputColumnCollection100) input.GetVirtualInput ().VirtualInputColumnCollection;
				foreach (IDTSVirtualInputColumn100 column in columns)
				{
					arr.Add(column.Name);
				}
			}
			catch (Exception)
			{
				UtilsUI.ShowException(Res.ScriptComponentPlus.FailedGetInputVirtualColumns);
			}

			return arr.ToArray ();
		}
	}
	#endregion InputVirtualColumnEditor
}
