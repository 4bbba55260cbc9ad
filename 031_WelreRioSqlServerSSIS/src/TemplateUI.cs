namespace WelreRio.SqlServer.SSIS
{
  using System.Windows.Forms;
  using Microsoft.DataTransformationServices.Design;

  ///<summary>
  /// Editor UI for the template component.
  ///</summary>
  public class TemplateUI : DtsComponentUI
  {
    /// <summary>
    /// The constructor of the TemplateUI.
    /// </summary>
    public TemplateUI()
    {
    }

    ///<summary>
    ///Shows the editor form to approve user's settings.
    ///</summary>
    ///<param name="parentControl">The parent window.</param>
    ///<returns>True if all's Ok.</returns>
    protected override bool EditImpl(IWin32Window parentControl)
    {
      // Stays false unless the dialog returns OK, so closing or cancelling reports no change to
      // the designer.
      bool fOK = false;

      using (TemplateForm form = new TemplateForm(this))
      {
        // The form shows the same icon the pipeline uses for this component.
        form.Icon = PipelineUtils.GetComponentIcon(ComponentObject, ServiceProvider);
        if (DesignUtils.ShowDialog(form, parentControl, ServiceProvider) == DialogResult.OK)
        {
          fOK = true;
        }
      }
      return fOK;
    }
  }
}
