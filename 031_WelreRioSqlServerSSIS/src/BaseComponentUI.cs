/*
 * Connects a data flow component to its editor. EditImpl checks CanEditComponent, builds a
 * BaseComponentForm, sets its icon, adds pages and shows it modally, returning true only when the
 * result is OK. AddPagesToForm prepares the form's header and adds the expressions button only for
 * components that pass Utils.HasCPET. AddErrorDispositionPage adds three error-output pages in
 * sequence and removes tree nodes after the first two. The grid tooltip handler picks the column
 * interface behind the tag and builds its text through a method found by reflection.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Hides the class from designer IntelliSense listings.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class BaseComponentUI : Microsoft.DataTransformationServices.DataFlowUI.DataFlowComponentUI
	{
		public BaseComponentUI()
		{
		}

		internal Microsoft.SqlServer.Dts.Runtime.TaskHost GetTaskHost()
		{
			// Reads ComponentMetadata from this object through UtilsUI.GetProperty, then
			// VariableDispenser from that result, and casts the value to TaskHost.
			return (Microsoft.SqlServer.Dts.Runtime.TaskHost)UtilsUI.GetProperty(UtilsUI.GetProperty(this, "ComponentMetadata"), "VariableDispenser");
		}

		protected override void AddErrorDispositionPage(Microsoft.DataTransformationServices.DataFlowUI.DataFlowComponentForm form, string helpKeyword)
		{
			TreeView treeView = (TreeView)form.Controls["_outer_panel"].Controls["_component_tree"];

			Microsoft.DataTransformationServices.DataFlowUI.ErrorDispositionPage errorDisposPge = new Microsoft.DataTransformationServices.DataFlowUI.ErrorDispositionPage();
			// The cast requires the form to be a BaseComponentForm; the page is set to inherit
			// scaling and then passed to HighDpiHelper.ReverseScale.
			errorDisposPge.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit; HighDpiHelper.ReverseScale((BaseComponentForm)form, errorDisposPge);
			errorDisposPge.GetErrorDispositionInputsAndOutputs += new Microsoft.DataTransformationServices.DataFlowUI.GetErrorDispositionInputsAndOutputsEventHandler(ErrorDisposition_Pge_GetErrorDispositionInputsAndOutputs);
			form.AddPage(Res.Common.ErrorOutput, errorDisposPge);

			if (helpKeyword != null)
			{
				form.AssociateF1Keyword(errorDisposPge, helpKeyword);
			}

			// Removes the last tree node right after AddPage. The simple page below is treated the
			// same way, while the redirect page added last keeps its node.
			treeView.Nodes.RemoveAt(treeView.Nodes.Count - 1);
			Panel panel;
			// The resizing inside only happens when the page has a Panel named _content_panel.
			if ((panel = errorDisposPge.Controls["_content_panel"] as Panel) != null) 
			{
				// fix error disposition page
				Button t = panel.Controls["_redirect_button"] as Button;
				Microsoft.DataTransformationServices.DataFlowUI.ErrorDispositionControl c = panel.Controls["m_disposition"] as Microsoft.DataTransformationServices.DataFlowUI.ErrorDispositionControl;

				c.Size = new System.Drawing.Size(panel.Size.Width, c.Size.Height);

				// Adjust alignment to new dialog span seems to properly accommodate the wider DPI from industry...
				t.Left -= t.Right - panel.Size.Width;
			}

			SimpleErrorDispositionPage simpleErrorDisposPge;
			simpleErrorDisposPge = new SimpleErrorDispositionPage();

			form.AddPage(Res.Common.ErrorOutput, simpleErrorDisposPge);

			if (helpKeyword != null)
			{
				form.AssociateF1Keyword(simpleErrorDisposPge, helpKeyword);
			}
			treeView.Nodes.RemoveAt(treeView.Nodes.Count - 1);

			// original error redirection normal page
			RedirectErrorDispositionPage redirectErrorDisposPge = new RedirectErrorDispositionPage(simpleErrorDisposPge, errorDisposPge);
			// The same handler supplies inputs and outputs to this page and to the first error
			// page.
			redirectErrorDisposPge.GetErrorDispositionInputsAndOutputs += new Microsoft.DataTransformationServices.DataFlowUI.GetErrorDispositionInputsAndOutputsEventHandler(ErrorDisposition_Pge_GetErrorDispositionInputsAndOutputs);
			form.AddPage(Res.Common.ErrorOutput, redirectErrorDisposPge);
		}

		protected override void AddPagesToForm(Microsoft.DataTransformationServices.DataFlowUI.DataFlowComponentForm form)
		{
			BaseComponentForm ccForm = (BaseComponentForm)form;
			ccForm.SetupDialog();

			if (Utils.HasCPET(ComponentMetadata))
			{
				ccForm.AddExpressionsEditorButton();
				// The handler is attached only after the button exists; without this subscription,
				// the button click does nothing.
				ccForm.ShowExpressionsEditor += new System.EventHandler(ccForm_ShowExpressionsEditor);
			}

		}

		protected override bool EditImpl(System.Windows.Forms.IWin32Window parentControl)
		{
			if (CanEditComponent())
			{
				// The using block disposes the form once the modal dialog returns.
				using (BaseComponentForm form = new BaseComponentForm())
				{
					form.Icon = Microsoft.DataTransformationServices.Design.PipelineUtils.GetComponentIcon(ComponentMetadata, ServiceProvider);
					AddPagesToForm(form);

					// Any result other than OK, including Cancel, makes EditImpl return false.
					if (Microsoft.DataTransformationServices.Design.DesignUtils.ShowDialog(form, parentControl, ServiceProvider) != DialogResult.OK)
					{
						return false;
					}
					return true;
				}
			} else
				return false;
		}

		protected void ReportError(Exception e)
		{
			// Telemetry and the help link are handled before the error goes on to the base class.
			Telemetry.TrackException(e, null, null);
			ExceptionReportHelper.SetHelpLinkIfMissing(e);
			base.ReportError(e);
		}

		#region Event Handlers

		void ccForm_ShowExpressionsEditor(object sender, EventArgs e)
		{
			UtilsUI.ShowExpressionsEditor(this.ComponentMetadata, GetTaskHost());
		}

		void ErrorDisposition_Pge_GetErrorDispositionInputsAndOutputs(object sender, Microsoft.DataTransformationServices.DataFlowUI.GetErrorDispositionInputsAndOutputsEventArgs args)
		{
			args.InputsOutputs = Microsoft.DataTransformationServices.Design.PipelineUtils.GetErrorDispositionInputsAndOutputs(this.ComponentMetadata);
		}

		protected void DataFlowComponentPage_GridColumnTooltipDataNeeded(object sender, Microsoft.DataTransformationServices.DataFlowUI.GridColumnTooltipDataNeededEventArgs args)
		{
			// Resolved by name from the assembly that defines DataFlowComponentUI. If it is not
			// found the result is null, and the resulting exception inside the try below becomes
			// tooltip text.
			Type ccUtilsType = Type.GetType("WelreRio.SqlServer.SSIS.CCUtils" + ", " + typeof(Microsoft.DataTransformationServices.DataFlowUI.DataFlowComponentUI).Assembly.FullName);

			// The catch prefers GetErrorMessage and falls back to the exception message when that
			// is null or empty.
			ClearError();

			try
			{
				object oTag = args.DataFlowColumn.Tag;

				if (oTag != null)
				{
					Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSVirtualInputColumn100 dtsVirtualInputColumn;
					Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputColumn100 dtsInputColumn;
					Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100 dtsOutputColumn;
					Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumn100 dtsExternalMetadataColumn;

					// The checks run in order. A virtual input column also passes SourceComponent
					// as an eighth argument, and an external metadata column passes an empty sort
					// key position. Invoke with a null target calls a static method, and as string
					// yields null for a non-string result.
					if ((dtsVirtualInputColumn = oTag as Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSVirtualInputColumn100) != null)
					{
						args.TooltipText = ccUtilsType.GetMethod("MakeColumnTooltip").Invoke(null, new object[] { dtsVirtualInputColumn.Name,
																					  Microsoft.DataTransformationServices.Design.PipelineUtils.DtsToReadableDataType(dtsVirtualInputColumn.DataType),
																					  dtsVirtualInputColumn.Length.ToString(),
																					  dtsVirtualInputColumn.Scale.ToString(),
																					  dtsVirtualInputColumn.Precision.ToString(),
																					  dtsVirtualInputColumn.CodePage.ToString(),
																					  dtsVirtualInputColumn.SortKeyPosition.ToString(),
																					  dtsVirtualInputColumn.SourceComponent }) as string;
					} else if ((dtsInputColumn = oTag as Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputColumn100) != null)
					{
						args.TooltipText = ccUtilsType.GetMethod("MakeColumnTooltip").Invoke(null, new object[] { dtsInputColumn.Name,
																					  Microsoft.DataTransformationServices.Design.PipelineUtils.DtsToReadableDataType(dtsInputColumn.DataType),
																					  dtsInputColumn.Length.ToString(),
																					  dtsInputColumn.Scale.ToString(),
																					  dtsInputColumn.Precision.ToString(),
																					  dtsInputColumn.CodePage.ToString(),
																					  dtsInputColumn.SortKeyPosition.ToString() }) as string;
					}
					else if ((dtsOutputColumn = oTag as Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100) != null)
					{
						args.TooltipText = ccUtilsType.GetMethod("MakeColumnTooltip").Invoke(null, new object[] { dtsOutputColumn.Name,
																					  Microsoft.DataTransformationServices.Design.PipelineUtils.DtsToReadableDataType(dtsOutputColumn.DataType),
																					  dtsOutputColumn.Length.ToString(),
																					  dtsOutputColumn.Scale.ToString(),
																					  dtsOutputColumn.Precision.ToString(),
																					  dtsOutputColumn.CodePage.ToString(),
																					  dtsOutputColumn.SortKeyPosition.ToString() }) as string;
					}
					else if ((dtsExternalMetadataColumn = oTag as Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumn100) != null)
					{
						args.TooltipText = ccUtilsType.GetMethod("MakeColumnTooltip").Invoke(null, new object[] { dtsExternalMetadataColumn.Name,
																					  Microsoft.DataTransformationServices.Design.PipelineUtils.DtsToReadableDataType(dtsExternalMetadataColumn.DataType),
																					  dtsExternalMetadataColumn.Length.ToString(),
																					  dtsExternalMetadataColumn.Scale.ToString(),
																					  dtsExternalMetadataColumn.Precision.ToString(),
																					  dtsExternalMetadataColumn.CodePage.ToString(),
																					  string.Empty }) as string;
					}
					else
					{
						// An unrecognised tag type, like a null tag below, produces an empty
						// tooltip.
						args.TooltipText = string.Empty;
					}
				}
				else
				{
					args.TooltipText = string.Empty;
				}
			}
			catch (Exception ex)
			{
				string errorMessage = GetErrorMessage();

				if (errorMessage != null && errorMessage.Length > 0)
				{
					args.TooltipText = errorMessage;
				}
				else
				{
					args.TooltipText = ex.Message;
				}
			}
		}
		#endregion
	}
}
