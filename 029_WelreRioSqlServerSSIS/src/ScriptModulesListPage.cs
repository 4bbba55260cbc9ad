/*
 * Lets the user edit the script modules of a connection manager. Setting DataObject copies the
 * manager's Script array into a working list, which is empty when Script is null. DisplayData
 * drops modules whose compacted value is null and shows the rest by name. The New button, item
 * clicks and deletes then act on that list, through the Mediator or directly. DataObject must be
 * set first, because every other member reads the list it builds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Design;

using WelreRio.Rest.Configuration;

namespace WelreRio.SqlServer.SSIS
{
  public partial class ScriptModulesListPage : BaseRestConfigurationPage
  {
    private WelreRio.Rest.Configuration.ConnectionManager connect;
    private List<WelreRio.Rest.Configuration.Module> modulesList;

    public ScriptModulesListPage()
    {
      InitializeComponent();
    }

    public override object DataObject
    {
      get
      {
        return connect;
      }
      set
      {
        connect = (ConnectionManager)value;

        modulesList = new List<Module>(connect.Script ?? new Module[0]);
      }
    }

    public override void DisplayData()
    {
      // remove all empty module
      foreach (var module in modulesList.Where(a => CompactTextValue(a.Value) == null).ToArray())
      {
        modulesList.Remove(module);
      }

      itemsListEditor.SetItems(modulesList, a => a.Name);
    }

    public override void ApplyEdits()
    {
      // An empty list is written back as null rather than as a zero-length array, so a manager
      // with no modules keeps Script unset.
      connect.Script = modulesList.Count == 0 ? null : modulesList.ToArray();
    }

    private void New_Click(object sender, EventArgs e)
    {
      Mediator.NewScriptModule(modulesList);
    }

    private void itemsListEditor_ItemDeleted(object item)
    {
      modulesList.Remove((Module)item);
    }

    private void itemsListEditor_ItemClicked(object item)
    {
      Mediator.EditScriptModule((Module)item);
    }

    public override Control GetDefaultControlToFocusOn()
    {
      return itemsListEditor;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
        components.Dispose();
      
      base.Dispose(disposing);
    }
  }
}
