/*
 * Supplies a base WinForms page for a data flow component editor dialog. The host passes in the
 * task, component metadata, design-time component and service provider through Initialize, then
 * docks the page into its parent and toggles its visibility on show and hide. Saving clears the
 * shared dialog error text and runs SavePageInternal, either on this page alone or on each page in
 * PagesSaveOrder in turn, stopping at the first that fails. Derived pages override
 * SavePageInternal to do the real work, while the base version accepts everything.
 */
using System;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;

namespace WelreRio.SqlServer.SSIS
{
	public class ErrorReportingComponentPage : UserControl, IDataFlowComponentPage, ISupportSaveInvalidState
	{
		/// <summary>
		/// Shared error display; SavePage empties its text before each save so earlier errors do
		/// not linger.
		/// </summary>
		protected DialogErrorControl m_dialogErrorControl;
		/// <summary>
		/// When set, SavePage saves these pages instead of this one alone, in array order, so this
		/// page is saved only if it is listed.
		/// </summary>
		ErrorReportingComponentPage[] pagesSaveOrder;

		// from interface: IDataFlowComponentPage
		protected TaskHost m_taskHost;
		protected IDTSComponentMetaData100 m_componentMetadata;
		protected IDTSDesigntimeComponent100 m_designtimeComponent;
		protected IServiceProvider m_serviceProvider;

		public ErrorReportingComponentPage(DialogErrorControl dialogErrorControl)
		{
			m_dialogErrorControl = dialogErrorControl;
		}

		#region IDataFlowComponentPage Members

		public void Initialize(TaskHost host, IDTSComponentMetaData100 componentMetadata, IDTSDesigntimeComponent100 designtimeComponent, IServiceProvider serviceProvider)
		{
			m_taskHost = host;
			m_componentMetadata = componentMetadata;
			m_designtimeComponent = designtimeComponent;
			m_serviceProvider = serviceProvider;
		}

		public void InitializePage(System.Windows.Forms.Control parentControl)
		{
			this.Dock = DockStyle.Fill;
			parentControl.Controls.Add(this);
		}

		public void ShowPage()
		{
			this.Visible = true;
		}

		public event ValidationStateChangedEventHandler ValidationStateChanged;

		public PageValidationStatus ValidatePage(out string msg)
		{
			// Always valid, so any checking is left to SavePageInternal in derived pages.
			msg = string.Empty;
			return PageValidationStatus.Valid;
		}

		public bool SavePage()
		{
			string msg;
			return this.SavePage(true, out msg);
		}

		public void CancelPage()
		{
		}

		public bool HidePage(out string msg)
		{
			msg = string.Empty;

			this.Visible = false;

			return true;
		}

		public bool HidePage()
		{
			string msg;
			return this.HidePage(out msg);
		}

		#endregion

		#region ISupportSaveInvalidState Members

		public bool SavePage(bool pageIsValid, out string msg)
		{
			m_dialogErrorControl.ErrorText = string.Empty;
			msg = string.Empty;

			bool ok = false;

			// With an empty array no page runs, so ok stays false and the save reports failure;
			// msg holds the message of the last page that ran, which is the failing one if any
			// failed.
			if (this.PagesSaveOrder == null)
				ok = SavePageInternal(pageIsValid, out msg);
			else
				foreach (ErrorReportingComponentPage page in this.PagesSaveOrder)
				{
					ok = page.SavePageInternal(pageIsValid, out msg);
					if (!ok)
						break;
				}

			return ok;
		}

		private void RaiseValidationStateChanged()
		{
			ValidationStateChanged(this, new EventArgs());
		}

		protected virtual bool SavePageInternal(bool pageIsValid, out string msg)
		{
			msg = string.Empty;
			return true;
		}
		#endregion

		public ErrorReportingComponentPage[] PagesSaveOrder
		{
			get { return pagesSaveOrder; }
			set { pagesSaveOrder = value; }
		}
	}
}
