/*
 * Hosts the parameter editor for a script component in the designer, on top of ParametersView.
 * SetComponent must run first, because the overrides all dereference Component. Parameters move
 * from Component.ScriptInit into ParamsNode on initialize and back on commit.
 */
using Microsoft.DataTransformationServices.Controls;
using System;
using System.Collections;
using System.Windows.Forms;
using System.Reflection;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://docs.example/ssis/script-component")]
    internal sealed class ComponentParametersView : ParametersView
    {
        /// <summary>
        /// Stays null until SetComponent assigns it.
        /// </summary>
        private ScriptComponentHostPlus Component = null;
        private IServiceProvider sp = null;

        public ComponentParametersView()
        {
            
        }
       
        public override void OnInitialize(IDTSTaskUIHost host, TreeNode treeNode, object treeObject, object connections)
        {
            // The base view is set up first, then ParamsNode is seeded from ScriptInit and
            // LoadProps applies it.
            base.OnInitialize(host, treeNode, treeObject, connections);
            // Init ParamsNode
            ParamsNode.Init = Component.ScriptInit;

            // Load and apply parameters
            ParamsNode.LoadProps();
        }

        /// <summary>
        /// StoreProps must run before the copy so that ScriptInit gets the edited values.
        /// </summary>
        public override void OnCommit(object treeObject)
        {
            // Store parameters
            ParamsNode.StoreProps();
            // Commit changes
            Component.ScriptInit = ParamsNode.Init;
        }


        /// <summary>
        /// Uses reflection to replace the engine type's static non-public _vars field with an empty
        /// Hashtable, with a null target since the field is static, before connections are
        /// reacquired. The result may be null.
        /// </summary>
        public override object GetScriptObject(Connections connections)
        {
            // Reset vars in user component before AcquireConnections() call
            Component.CurrentScriptingEngine.GetType().InvokeMember("_vars",BindingFlags.Static | BindingFlags.SetField | BindingFlags.NonPublic, null, null, new object[] { new Hashtable() });            

            // This will repopulate Connections object in ScriptComponentHost
            Component.AcquireConnections(null);

            if (Component.UserComponent != null)
                Component.UserComponent.DesignConnections = connections;

            return Component.UserComponent;
        }

        public override void DisposeScript()
        {
            // Exceptions from ReleaseConnections are ignored so disposal does not fail on them.
            base.DisposeScript();

            // Release connections.
            try { Component.ReleaseConnections(); } catch{}
        }

        public void SetComponent(ScriptComponentHostPlus component)
        {
            Component = component;
            // Also gives the base view the component's metadata and scripting engine.
            m_componentMetaData = Component.ComponentMetaData;
            LocalDT = Component.CurrentScriptingEngine;
        }

        public void SetServiceProvider(IServiceProvider serviceProvider)
        {
            sp = serviceProvider;
        }
    }
}
