using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Media;

using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.IntegrationServices.Designer.ConnectionManagers;

namespace WelreRio.SqlServer.SSIS
{
	#region ConnectionManagersIcons

	/// <summary>
	/// This class updates the connection manager icons into SSIS designer
	/// </summary>
	internal sealed class ConnectionManagersIcons
	{
		object tb;
		Delegate tbMethodSource;
		Dictionary<string, ImageSource> icons;
		string iconsField;

		internal ConnectionManagersIcons(object toolBar, Dictionary<string, ImageSource> icons, string iconsField)
		{
			this.tb = toolBar;

			// obtain source delegate that creates connection manager toolbar
			Type tbType = tb.GetType();
			// Keeps the designer's own delegate so it can still be invoked to build the toolbar
			// item.
			tbMethodSource = ReflectionHelper.GetField<Delegate>(tbType, toolBar, "addConnectionManagerItemToToolBarMethod");

			// replace delegate with our delegate and steal references in there
			MethodInfo methodReplace = typeof(ConnectionManagersIcons).GetMethod("CatchConnectionManagerUserControl", BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(VsStyleToolBar) }, null);
			// The replacement delegate must match the field's delegate type exactly, so it is
			// built from that type.
			Delegate methodTargetProxy = Delegate.CreateDelegate(tbMethodSource.GetType(), this, methodReplace);
			ReflectionHelper.SetField(tbType, toolBar, "addConnectionManagerItemToToolBarMethod", methodTargetProxy);

			this.icons = icons;
			this.iconsField = iconsField;
		}

		Control CatchConnectionManagerUserControl(VsStyleToolBar toolBar)
		{
			// let IS designer create connection manager toolbar
			object cmControlContainer = tbMethodSource.GetType().GetMethod("Invoke").Invoke(tbMethodSource,
				new object[] { toolBar });
			Control cmControl = cmControlContainer as Control;
			Control userControl = ReflectionHelper.GetField<Control>(cmControl.GetType(), cmControl, iconsField);

			Type userControlType = userControl.GetType();
			Dictionary<string, ImageSource> typeToImageMap =
				ReflectionHelper.GetField(userControlType, userControl, "_typeToImageMap") as
				Dictionary<string, ImageSource>;

			// overwrite default icon source
			foreach(KeyValuePair<string, ImageSource> entry in icons)
			{
				// Entries overwrite or add to the designer's map keyed by connection type; other
				// types keep their default icons.
				typeToImageMap[entry.Key] = entry.Value;
			}

			// clear model "cache" inside IS user control
			(ReflectionHelper.GetField(userControlType, userControl, "_connectionManagersModelElement")
				as ConnectionManagersModelElement).Clear();

			// call IS code to refresh icons
			userControlType.GetMethod("LoadConnectionManagers").Invoke(userControl, null);

			// Restores the original delegate after one interception, so icons are patched once and
			// later calls go straight to the designer.
			ReflectionHelper.SetField(tb.GetType(), tb, "addConnectionManagerItemToToolBarMethod", new object[] { tbMethodSource });
			return cmControl;
		}
	}

	#endregion
}
