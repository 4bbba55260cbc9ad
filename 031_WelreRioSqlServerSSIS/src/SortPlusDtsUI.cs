using System;
using System.ComponentModel;
using Microsoft.DataWarehouse.Controls;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Design-time editor of the Sort Plus transform, which names it in its UITypeName: the
	/// component form with SortPlusGeneralPage, whose errors show in the form's error line.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SortPlusDtsUI : BaseDtsComponentUI
	{
		internal override void AddPagesToForm(BaseComponentForm form)
		{
			base.AddPagesToForm(form);
			form.Text = Res.SortPlus.Title;
			SortPlusGeneralPage page = new SortPlusGeneralPage(form.Controls["_error_label"] as DialogErrorControl);
			page.Initialize(GetTaskHost(), ComponentObject, ComponentObject.Instantiate(), ServiceProvider);
			form.AddPage(Res.SortPlus.GeneralTab, page);
		}
	}
}
