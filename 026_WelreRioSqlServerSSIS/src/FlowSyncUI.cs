/*
 * Designer editor for the flow sync component. EditImpl shows a modal FlowSyncForm bound to this
 * UI object, using the FlowSync resource icon. It returns true only when the dialog closes with
 * OK, and the form is disposed in every case.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.NetEnterpriseServers.ExceptionMessageBox;

namespace WelreRio.SqlServer.SSIS
{
  public class FlowSyncUI : DtsComponentUI
  {
    override protected bool EditImpl(IWin32Window parentControl)
    {
      bool ret = false;

      using (FlowSyncForm form = new FlowSyncForm(this))
      {
        form.Icon = Res.FlowSync.Icon;
        
        // Any result other than OK, including Cancel, leaves ret at false.
        if (DesignUtils.ShowDialog(form, parentControl, ServiceProvider) == DialogResult.OK)
        {
          ret = true;
        }
      }
      return ret;
    }
  }
}
