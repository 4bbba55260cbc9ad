/*
 * Supplies the designer entry point for editing a component. EditImpl creates a BaseComponentForm,
 * gives it the component's icon, and lets AddPagesToForm call SetupDialog on it. It then shows the
 * form modally and returns true only when the dialog closes with OK.
 */
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataTransformationServices.DataFlowUI;
using System.Runtime.CompilerServices;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System.ComponentModel;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class BaseComponentUI : DataFlowComponentUI
	{
		/// <summary>
		/// The cast assumes the form is a BaseComponentForm, as EditImpl passes.
		/// </summary>
		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			((BaseComponentForm)form).SetupDialog();
		}

		protected override bool EditImpl(IWin32Window parentControl)
		{
			if (this.CanEditComponent())
			{
				using (BaseComponentForm baseComponent = new BaseComponentForm())
				{
					baseComponent.Icon = PipelineUtils.GetComponentIcon(base.ComponentMetadata, base.ServiceProvider);
					this.AddPagesToForm(baseComponent);
					if (DesignUtils.ShowDialog(baseComponent, parentControl, base.ServiceProvider) != DialogResult.OK)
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
