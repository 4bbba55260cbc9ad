/*
 * Temporarily replaces a factory delegate held in a designer object's "Host" field with this
 * class's CreateControl, using reflection. When the designer calls the factory, the original
 * delegate builds the control. A panel is then taken from that control's field named by fieldName,
 * and the custom icons are merged into its icon cache. Its connection model collection is cleared
 * and ResetModelElementCollection rebuilds it, so the items pick up the icons. The original
 * delegate is then put back, so the substitution happens once.
 */
using Microsoft.SqlServer.IntegrationServices.Designer.ConnectionManagers;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Media;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class ConnectionManagersIcons
    {
        private object target;
        private Delegate originalFactory;
        private Dictionary<string, ImageSource> icons;
        private string fieldName;

        internal ConnectionManagersIcons(object context, Dictionary<string, ImageSource> icons, string aName)
        {
            target = context;
            var targetType = target.GetType();

            originalFactory = ReflectionHelper.GetField<Delegate>(targetType, context, "Host");
            this.icons = icons;
            fieldName = aName;

            // The replacement delegate is created with the original factory's delegate type, so
            // that type must match CreateControl's single VsStyleToolBar parameter.
            var method = typeof(ConnectionManagersIcons).GetMethod("CreateControl", BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(Microsoft.DataWarehouse.Controls.VsStyleToolBar) }, null);
            var replacement = Delegate.CreateDelegate(originalFactory.GetType(), this, method);
            ReflectionHelper.SetField(targetType, context, "Host", new object[] { replacement });
        }

        private System.Windows.Forms.Control CreateControl(Microsoft.DataWarehouse.Controls.VsStyleToolBar arg1)
        {
            var invoke = originalFactory.GetType().GetMethod("Invoke");
            // Invoked through reflection because the delegate's concrete type is not known here.
            var result = invoke.Invoke(originalFactory, new object[] { arg1 });
            var control = result as System.Windows.Forms.Control;

            var panel = ReflectionHelper.GetField<System.Windows.Forms.Control>(control.GetType(), control, fieldName);
            var panelType = panel.GetType();
            var iconCache = ReflectionHelper.GetField(panelType, panel, "m_iconCache") as Dictionary<string, ImageSource>;
            foreach (var kvp in icons)
                iconCache[kvp.Key] = kvp.Value;

            var connections = ReflectionHelper.GetField(panelType, panel, "m_connections") as ConnectionManagersModelElement;
            connections.Clear();
            var reset = panelType.GetMethod("ResetModelElementCollection");
            reset.Invoke(panel, null);

            // Restores the original factory, so later calls go straight to it.
            ReflectionHelper.SetField(target.GetType(), target, "Host", new object[] { originalFactory });

            return control;
        }
    }

}
