using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Editor of a property naming a data flow component of another package: the package comes
	/// from the package connection named by the attribute, and the chosen component is returned as
	/// its path ("Container\DataFlowTask\Component"), the form PackageConnection.GetObjectFromPackage reads.
	/// </summary>
	internal class LinkedComponentEditor : UITypeEditor
	{
		static LinkedComponentEditor()
		{
			// Hands this editor type to the attribute the first time the class is touched.
			Attributes.LinkedComponentDialogAttribute.TheEditor = new Type[] { typeof(LinkedComponentEditor) };
		}

		/// <summary>
		/// Kind of object a candidate component must have (e.g. OT_OUTPUT: components with an output).
		/// </summary>
		protected DTSObjectType m_typeFilter = DTSObjectType.OT_COMPONENT;

		/// <summary>
		/// The dialog attribute read from the edited property.
		/// </summary>
		protected Type m_attributeType = typeof(Attributes.LinkedComponentDialogAttribute);

		public LinkedComponentEditor()
		{
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider isp, object inValue)
		{
			if (context == null || context.Instance == null || isp == null)
				return inValue;

			IWindowsFormsEditorService iwfes = (IWindowsFormsEditorService)isp.GetService(typeof(IWindowsFormsEditorService));
			if (iwfes == null)
				return inValue;

			ISelectionNode owner = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
			object propertyOwner = owner.GetPropertyOwner(context.PropertyDescriptor);
			Attributes.LinkedComponentDialogAttribute attribute =
				(Attributes.LinkedComponentDialogAttribute)context.PropertyDescriptor.Attributes[m_attributeType];

			string title = attribute.Title;
			string subTitle = attribute.SubTitle;
			if (attribute.ResourceType != null)
			{
				title = Utils.GetStaticProperty(attribute.ResourceType, "DialogTitle") as string;
				subTitle = Utils.GetStaticProperty(attribute.ResourceType, "DialogSubTitle") as string;
			}

			object skipContent = string.IsNullOrEmpty(attribute.SkipContentProperty)
				? null
				: UtilsUI.GetPropertyDynamic(propertyOwner, attribute.SkipContentProperty);

			Func<object, bool> check = null;
			if (!string.IsNullOrEmpty(attribute.CheckMethod))
			{
				MethodInfo method = propertyOwner.GetType().GetMethod(attribute.CheckMethod);
				if (method == null)
					throw new Exception(string.Format("Not found method '{0}'.", attribute.CheckMethod));
				check = candidate => (bool)method.Invoke(propertyOwner, new object[] { candidate });
			}

			// The package is reached through the connection manager named by another property of
			// the owner.
			string connectionName = (string)UtilsUI.GetPropertyDynamic(propertyOwner, attribute.ConnectionProperty);
			Connections connections = ((IDtsConnectionService)((DtsContainer)owner.Host).Site.GetService(typeof(IDtsConnectionService))).GetConnections();
			if (string.IsNullOrEmpty(connectionName) || !connections.Contains(connectionName))
			{
				UtilsUI.ShowException(string.Format("Package connection '{0}' not found.", connectionName));
				return inValue;
			}
			Package package = (Package)((IPackageConnection)connections[connectionName].AcquireConnection(null)).GetPackage();
			if (package == null)
				return inValue;

			List<string> candidates = new List<string>();
			FillCandidates(package.Executables, string.Empty, attribute.ComponentType, skipContent, check, candidates);

			using (Form dialog = CreateDialog(title, subTitle, candidates, inValue as string))
			{
				if (iwfes.ShowDialog(dialog) == DialogResult.OK)
				{
					ListBox list = (ListBox)dialog.Controls["m_components"];
					if (list.SelectedItem != null)
						inValue = (string)list.SelectedItem;
				}
			}
			return inValue;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
				return UITypeEditorEditStyle.Modal;

			return base.GetEditStyle(context);
		}

		/// <summary>
		/// Adds the path of every component of the package's data flows that matches the component
		/// type (class id or name, any case) and the object type filter; containers are walked.
		/// </summary>
		private void FillCandidates(Executables executables, string prefix, string componentType, object skipContent,
			Func<object, bool> check, List<string> candidates)
		{
			foreach (Executable exe in executables)
			{
				DtsContainer container = exe as DtsContainer;
				if (container == null)
					continue;

				TaskHost taskHost = exe as TaskHost;
				MainPipe pipe = taskHost == null ? null : taskHost.InnerObject as MainPipe;
				if (pipe != null)
				{
					foreach (IDTSComponentMetaData100 component in pipe.ComponentMetaDataCollection)
					{
						if (skipContent != null && skipContent == component)
							continue;
						if (!string.IsNullOrEmpty(componentType)
							&& (component.ComponentClassID ?? string.Empty).IndexOf(componentType, StringComparison.OrdinalIgnoreCase) < 0
							&& (component.Name ?? string.Empty).IndexOf(componentType, StringComparison.OrdinalIgnoreCase) < 0)
							continue;
						if (m_typeFilter == DTSObjectType.OT_OUTPUT && component.OutputCollection.Count == 0)
							continue;
						if (m_typeFilter == DTSObjectType.OT_INPUT && component.InputCollection.Count == 0)
							continue;
						if (check != null && !check(component))
							continue;
						candidates.Add(prefix + container.Name + "\\" + component.Name);
					}
				}

				IDTSSequence sequence = exe as IDTSSequence;
				if (sequence != null)
					FillCandidates(sequence.Executables, prefix + container.Name + "\\", componentType, skipContent, check, candidates);
			}
		}

		private static Form CreateDialog(string title, string subTitle, List<string> candidates, string current)
		{
			Form dialog = new Form
			{
				Text = title,
				FormBorderStyle = FormBorderStyle.FixedDialog,
				StartPosition = FormStartPosition.CenterParent,
				MinimizeBox = false,
				MaximizeBox = false,
				ShowInTaskbar = false,
				ClientSize = new System.Drawing.Size(420, 320)
			};
			Label label = new Label { Name = "m_subTitle", Text = subTitle, Left = 8, Top = 8, Width = 404, Height = 20 };
			ListBox list = new ListBox { Name = "m_components", Left = 8, Top = 32, Width = 404, Height = 240, IntegralHeight = false };
			list.Items.AddRange(candidates.ToArray());
			if (current != null && candidates.Contains(current))
				list.SelectedItem = current;
			Button ok = new Button { Name = "m_okButton", Text = "OK", DialogResult = DialogResult.OK, Left = 256, Top = 284, Width = 75 };
			Button cancel = new Button { Name = "m_cancelButton", Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 337, Top = 284, Width = 75 };
			list.DoubleClick += (s, e) => { if (list.SelectedItem != null) { dialog.DialogResult = DialogResult.OK; } };
			dialog.Controls.AddRange(new Control[] { label, list, ok, cancel });
			dialog.AcceptButton = ok;
			dialog.CancelButton = cancel;
			return dialog;
		}
	}
}
