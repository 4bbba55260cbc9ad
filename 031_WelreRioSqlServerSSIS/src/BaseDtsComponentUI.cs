using System;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System.Windows.Forms;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
  /// <summary>
  /// UI class for Welrerio pipeline components.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class BaseDtsComponentUI : DtsComponentUI
  {
    #region Constructors

    public BaseDtsComponentUI() : base()
    {
    }
    #endregion

    #region Protected methods

    internal TaskHost GetTaskHost()
    {
      // Would have been nice to expose this method as protected, but it is internal in DtsComponentUI so we
      //  have to do this
      Microsoft.DataTransformationServices.DataFlowUI.DataFlowComponentUI ui = new Microsoft.DataTransformationServices.DataFlowUI.DataFlowComponentUI();
      // A throwaway DataFlowComponentUI is built only to reach its context. ContextObject and
      // Container are then read by name through UtilsUI.GetProperty, so renaming those members
      // breaks this. The cast throws if the container is not a TaskHost.
      ui.Initialize(ComponentObject, ServiceProvider);
      return (TaskHost) UtilsUI.GetProperty(UtilsUI.GetProperty(ui, "ContextObject"), "Container");
    }

    /// <summary>
    /// Subclasses can override this to add more stuff
    /// </summary>
    /// <param name="form"></param>
    internal virtual void AddPagesToForm(BaseComponentForm form)
    {
      // The dialog is set up before the optional expressions button is added.
      form.SetupDialog();
      // The expressions editor button and its handler are added only when Utils.HasCPET is true
      // for the component.
      if (Utils.HasCPET(ComponentObject))
      {
        form.AddExpressionsEditorButton();
        form.ShowExpressionsEditor += new EventHandler(ui_ShowExpressionsEditor);
      }
    }

    protected virtual bool CanEditComponent()
    {
      return true;
    }
    #endregion
    #region Private methods

    private void ui_ShowExpressionsEditor(object sender, EventArgs e)
    {
      UtilsUI.ShowExpressionsEditor(ComponentObject, GetTaskHost());
    }

    /// <summary>
    /// Called by Microsoft.DataTransformationServices.Design.DtsComponentUIHost.Edit(IWin32Window parentControl) to edit the component
    /// </summary>
    /// <param name="parentControl">The parent control</param>
    /// <returns>true, if edits maeto the component were applied; false, if no changes made or canceled by user</returns>
    protected override bool EditImpl(IWin32Window parentControl)
    {
      // When CanEditComponent returns false, no dialog is shown and nothing counts as edited.
      // Otherwise the form is disposed after the dialog closes, and the result is true only for
      // OK.
      if (CanEditComponent())
      {
        using (BaseComponentForm form = new BaseComponentForm())
        {
          form.Icon = PipelineUtils.GetComponentIcon(ComponentObject, ServiceProvider);
          AddPagesToForm(form);
          return DesignUtils.ShowDialog(form, parentControl, ServiceProvider) == DialogResult.OK;
        }
      }
      else
      {
        return false;
      }
    }

    protected void ReportError(Exception e)
    {
      // Telemetry and the help link are set before the base class reports the exception.
      Telemetry.TrackException(e);
      ExceptionReportHelper.SetHelpLinkIfMissing(e);
      base.ReportError(e);
    }
    #endregion
  }
}
