using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
  /// <summary>
  /// Hidden from IntelliSense; the designer creates this class itself.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class PackageConnectionManagerUI : ConnectionManagerUI
  {
    //--------------------------------------------------------------
    public PackageConnectionManagerUI()
    {
    }
    //--------------------------------------------------------------
    public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
    {
      return _EditConnection(parentWindow);
    }
    //--------------------------------------------------------------
    /// <summary>
    /// Occurs when the user creates a new Package connection.
    /// </summary>
    /// <param name="parentWindow">Handle to the owner window displaying the Package Connection Manager form.</param>
    /// <param name="connections">A collection of permissible connections for the task. Only connections that apply to the task, such as File connections for a task that performs an operation on a file, are supplied.</param>
    /// <param name="connectionUIArg">The connection manager UI context.</param>
    /// <returns>True when a paste is active or the user confirms the form; otherwise false.</returns>
    public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
    {
      // While a paste is in progress the pasted connection already carries its settings, so the
      // name, dirty flag and dialog are all skipped and the paste is reported as accepted.
      IDtsClipboardService clipboardService = ServiceProvider.GetService(typeof (IDtsClipboardService)) as IDtsClipboardService;
      if (clipboardService != null && clipboardService.IsPasteActive)
      {
        return true;
      }
      // Picks a name not already used in the given connections, based on the package display name.
      ConnectionManager.Name = ConnectionManagerUtils.GetConnectionName(connections, Res.Connections.PackageDisplayName);
      // Marking the component dirty records the rename as an unsaved change even if the dialog is
      // later cancelled.
      DesignUtils.MarkComponentDirty(ConnectionManager);
      return _EditConnection(parentWindow);
    }
    //--------------------------------------------------------------
    private bool _EditConnection(IWin32Window parentWindow)
    {
      bool success = false;
      using (PackageConnectionManagerForm form = new PackageConnectionManagerForm(ServiceProvider))
      {
        // The cast throws if the inner object is not a PackageConnectionManager.
        PackageConnectionManager manager = (PackageConnectionManager)ConnectionManager.InnerObject;
        form.Manager = manager;
        // Only an OK result counts as confirmed; any other result, including Cancel, returns
        // false.
        if (DesignUtils.ShowDialog(form, parentWindow, ServiceProvider) == DialogResult.OK)
        { success = true; }
      }
      return success;
    }
    //--------------------------------------------------------------
  }
}
