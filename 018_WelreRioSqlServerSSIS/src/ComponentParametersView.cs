/*
 * Links a script component host to the base parameters view so the host's script initialization
 * text can be edited and its user component obtained at design time. SetComponent must be called
 * first, because the overrides read the host it stores. OnInitialize loads the host's ScriptInit
 * into ParamsNode, and OnCommit writes it back; GetScriptObject acquires connections that
 * DisposeScript releases.
 */
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.Collections;
using System.Windows.Forms;
using System.Reflection;

namespace WelreRio.SqlServer.SSIS
{
    [Microsoft.SqlServer.Dts.Design.HelpContextAttribute(@"http://www.vendor.example/ssis/script-component")]
    sealed class ComponentParametersView : ParametersView
    {
        ScriptComponentHostPlus componentHostPlus;
        IServiceProvider serviceProvider;

        public ComponentParametersView()
        {
        }

        public override void OnInitialize(IDTSTaskUIHost host, TreeNode node, object connections, object data)
        {
            base.OnInitialize(host, node, connections, data);

            ParamsNode.Init = componentHostPlus.ScriptInit;
            ParamsNode.LoadProps();
        }

        public override void OnCommit(object parent)
        {
            ParamsNode.StoreProps();

            componentHostPlus.ScriptInit = ParamsNode.Init;
        }

        public override object GetScriptObject(Connections connections)
        {
            // Replaces the static, non-public globalTypeTable field on the engine's type with an
            // empty Hashtable on every call. The target is null because the field is static.
            componentHostPlus.CurrentScriptingEngine.GetType().InvokeMember("globalTypeTable", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.SetField, null, null, new object[] { new Hashtable() });

            componentHostPlus.AcquireConnections(null);

            // When the host has no user component, no connections are attached and null is
            // returned.
            if (componentHostPlus.UserComponent != null)
                componentHostPlus.UserComponent.DesignConnections = connections;

            return componentHostPlus.UserComponent;
        }

        public override void DisposeScript()
        {
            base.DisposeScript();

            try
            {
                // Any exception from releasing connections is swallowed, so a failed release does
                // not reach the caller.
                componentHostPlus.ReleaseConnections();
            }
            catch
            {
            }
        }

        public void SetComponent(ScriptComponentHostPlus c)
        {
            componentHostPlus = c;

            m_componentMetaData = componentHostPlus.ComponentMetaData;
            LocalDT = componentHostPlus.CurrentScriptingEngine;
        }

        public void SetServiceProvider(IServiceProvider sp)
        {
            serviceProvider = sp;
        }
    }
}
