/*
 * Hosts the component's editor as a modal BaseComponentForm. EditImpl creates the form, sets its
 * icon, lets AddPagesToForm (extended by derived editors) fill it, and reports whether the user
 * pressed OK.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Design;


namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Summary description for BaseComponentUI.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class BaseComponentUI : Microsoft.DataTransformationServices.DataFlowUI.DataFlowComponentUI
	{
		public BaseComponentUI()
		{
		}

		/// <summary>
		/// The cast needs a BaseComponentForm, which EditImpl always passes.
		/// </summary>
		protected override void AddPagesToForm(Microsoft.DataTransformationServices.DataFlowUI.DataFlowComponentForm form)
		{		
			((BaseComponentForm)form).SetupDialog();
		}

		/// <summary>
		/// Returns false when the component cannot be edited or the dialog closes without OK. The
		/// form is disposed either way.
		/// </summary>
		protected override bool EditImpl(IWin32Window parentControl)
		{
			if (CanEditComponent())
			{
				using (BaseComponentForm form = new BaseComponentForm())
				{
					form.Icon = Microsoft.DataTransformationServices.Design.PipelineUtils.GetComponentIcon(base.ComponentMetadata, base.ServiceProvider );
					AddPagesToForm(form);
					
					if (Microsoft.DataTransformationServices.Design.DesignUtils.ShowDialog(form, parentControl, base.ServiceProvider) != DialogResult.OK)
					{
						return false;
					}
					return true;
				}
			}
			else
			{
				return false;
			}
		}
	}
}
