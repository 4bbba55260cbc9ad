// Stand-in for Add-in Express: the add-in module the host loads, and the ribbon buttons and menu items it raises clicks on.
using System;
using System.ComponentModel;

namespace AddinExpress.MSO
{
    public delegate void ADXRibbonOnAction_EventHandler(object sender, IRibbonControl control, bool pressed);

    public delegate void ADXClick_EventHandler(object sender);

    public delegate void ADXEvents_EventHandler(object sender, EventArgs e);

    public interface IRibbonControl
    {
        string Id { get; }
        object Context { get; }
        string Tag { get; }
    }

    /// <summary>
    /// Base of an add-in module: the host sets HostApplication, then raises AddinInitialize and
    /// AddinStartupComplete.
    /// </summary>
    public class ADXAddinModule : Component
    {
        public object HostApplication { get; private set; }
        public string AddinName { get; set; }

        public event ADXEvents_EventHandler AddinInitialize;
        public event ADXEvents_EventHandler AddinStartupComplete;
        public event ADXEvents_EventHandler AddinBeginShutdown;

        /// <summary>What the host does when it loads the add-in.</summary>
        public void Connect(object hostApplication)
        {
            HostApplication = hostApplication;
            AddinInitialize?.Invoke(this, EventArgs.Empty);
            AddinStartupComplete?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>What the host does when it unloads the add-in.</summary>
        public void Disconnect()
        {
            AddinBeginShutdown?.Invoke(this, EventArgs.Empty);
            HostApplication = null;
        }
    }

    public class ADXRibbonButton : Component, IRibbonControl
    {
        public ADXRibbonButton()
        {
        }

        public ADXRibbonButton(IContainer container)
        {
            container?.Add(this);
        }

        public string Id { get; set; }
        public string Caption { get; set; }
        public object Context { get { return null; } }
        public string Tag { get; set; }

        public event ADXRibbonOnAction_EventHandler OnClick;

        /// <summary>What the host does when the user presses the button.</summary>
        public void Press()
        {
            OnClick?.Invoke(this, this, true);
        }
    }

    public class ADXCommandBarButton : Component
    {
        public ADXCommandBarButton()
        {
        }

        public ADXCommandBarButton(IContainer container)
        {
            container?.Add(this);
        }

        public string Caption { get; set; }
        public string Tag { get; set; }

        public event ADXClick_EventHandler Click;

        /// <summary>What the host does when the user picks the menu item.</summary>
        public void Press()
        {
            Click?.Invoke(this);
        }
    }
}
