/*
 * Links a script component host to a parameters view. After the base setup, OnInitialize loads the
 * component's ScriptInit value into ParamsNode, and OnCommit saves ParamsNode and writes its Init
 * value back. GetScriptObject resets a static cache on the host's base type, acquires connections
 * and returns the user component, and DisposeScript releases those connections. SetComponent has
 * to be called before any of these, because each one reads m_component.
 */
namespace WelreRio.SqlServer.SSIS
{
  using System;
  using System.Collections;
  using System.Reflection;
  using System.Windows.Forms;
  using Microsoft.SqlServer.Dts.Design;
  using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
  using Microsoft.SqlServer.Dts.Runtime;
  using Microsoft.SqlServer.Dts.Runtime.Design;

  using Microsoft.SqlServer.Dts.Pipeline;

  [HelpContext("http://www.vendor.example/ssis/script-component")]
  internal class ComponentParametersView : ParametersView
  {
    private ScriptComponentHostPlus m_component;
    private IServiceProvider m_serviceProvider;

    public ComponentParametersView()
    {
    }

    public override void OnInitialize(
      Microsoft.DataTransformationServices.Controls.IDTSTaskUIHost treeHost,
      TreeNode viewNode,
      object taskHost,
      object connections)
    {
      // The base setup runs first, and ParamsNode is filled only after it.
      base.OnInitialize(treeHost, viewNode, taskHost, connections);

      ParamsNode.Init = m_component.ScriptInit;
      ParamsNode.LoadProps();
    }

    public override void OnCommit(object taskHost)
    {
      // StoreProps runs before Init is read, so the value written back to the component includes
      // the edits made in the view.
      ParamsNode.StoreProps();

      m_component.ScriptInit = ParamsNode.Init;
    }

    public override object GetScriptObject(Connections connections)
    {
      // We have to reset the cache for every new component to avoid getting metadata from other components.
      m_component.GetType().BaseType.InvokeMember(
        "m_assemblyCache",
        BindingFlags.NonPublic | BindingFlags.Static | System.Reflection.BindingFlags.SetField,
        null, null, new object[] { new Hashtable() });

      // Connections are acquired here with a null argument and are released again in
      // DisposeScript.
      m_component.AcquireConnections(null);
      // UserComponent can be null. In that case no connections are assigned and null is returned.
      if (m_component.UserComponent != null)
      {
        m_component.UserComponent.DesignConnections = connections;
      }
      return m_component.UserComponent;
    }

    public override void DisposeScript()
    {
      base.DisposeScript();
      m_component.ReleaseConnections();
    }

    public void SetComponent(ScriptComponentHostPlus component)
    {
      m_component = component;
      m_componentMetaData = m_component.ComponentMetaData;
    }

    public void SetServiceProvider(IServiceProvider serviceProvider)
    {
      m_serviceProvider = serviceProvider;
    }
  }
}
