/*
 * Editor view for the parameters of a ScriptComponentHostPlus, built on ParametersView.
 * SetComponent must run before OnInitialize, because initializing, committing and handing out the
 * script object all read m_component. Parameter values are copied from the component's ScriptInit
 * into ParamsNode when the view opens, and written back when it commits.
 */
using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.DataTransformationServices.Controls;

namespace WelreRio.SqlServer.SSIS
{
  [HelpContext("http://www.product.example/ssis/script-component")]
  internal class ComponentParametersView : ParametersView
  {
    #region Constructors

    public ComponentParametersView()
    {
    }

    public override void OnInitialize(IDTSTaskUIHost treeHost, TreeNode viewNode, object taskHost, object connections)
    {
      // The base view is set up before ParamsNode is filled, and LoadProps runs only after Init
      // holds the component's ScriptInit value.
      base.OnInitialize(treeHost, viewNode, taskHost, connections);
      // extended
      ParamsNode.Init = m_component.ScriptInit;
      ParamsNode.LoadProps();
    }
    #endregion

    #region Event handler implementations

    public override void OnCommit(object taskHost)
    {
      // extended
      ParamsNode.StoreProps();
      // StoreProps runs first so that ParamsNode.Init holds the edited values before they are
      // written back to the component.
      m_component.ScriptInit = ParamsNode.Init;
    }

    #region IDtsTaskUIView Members
    public override object GetScriptObject(Connections connections)
    {
      // Connections are acquired with a null argument before the user component is returned.
      // DisposeScript releases them after the base cleanup. The returned UserComponent may be
      // null, and then no design connections are set.
      m_component.AcquireConnections(null);
      if (m_component.UserComponent != null)
        m_component.UserComponent.DesignConnections = connections;
      return m_component.UserComponent;
    }

    public override void DisposeScript()
    {
      base.DisposeScript();

      m_component.ReleaseConnections();
    }

    #endregion
    #endregion

    #region extended
    private ScriptComponentHostPlus m_component;
    private IServiceProvider m_serviceProvider;

    public void SetComponent(ScriptComponentHostPlus component)
    {
      m_component = component;
      // Also fills the inherited metadata and scripting-engine fields that the base view works
      // with.
      m_componentMetaData = m_component.ComponentMetaData;
      LocalDT = m_component.CurrentScriptingEngine;
    }

    public void SetServiceProvider(IServiceProvider serviceProvider)
    {
      m_serviceProvider = serviceProvider;
    }

    #endregion
  }
}
