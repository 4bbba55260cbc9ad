using System;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// A base class for DataFlowComponentPage UI control implementations that support 
	/// rich error reporting interface at the bottom of the dialog.
	/// </summary>
	public class ErrorReportingComponentPage : UserControl, IDataFlowComponentPage, ISupportSaveInvalidState
	{
        #region Comp Fields

		protected DialogErrorControl m_dialogErrorControl;
        protected TaskHost m_taskHost;
        protected IDTSComponentMetaData100 m_componentMetadata;
        protected IDTSDesigntimeComponent100 m_designtimeComponent;
        protected IServiceProvider m_serviceProvider;

        #endregion

        #region Componentn Code

        public ErrorReportingComponentPage(DialogErrorControl dialogErrorControl)
        {
            this.m_dialogErrorControl = dialogErrorControl;
        }

        #endregion
        #region IDataFlowComponentPageImplementation

        /// <summary>
        /// Invoked once to initialize the control with context information.
        /// This method is called immediately after the page is constructed.
        /// </summary>
        public void Initialize(TaskHost host, IDTSComponentMetaData100 componentMetadata, 
            IDTSDesigntimeComponent100 designtimeComponent, IServiceProvider serviceProvider)
        {
            this.m_taskHost = host;
            this.m_componentMetadata = componentMetadata;
            this.m_designtimeComponent = designtimeComponent;
            this.m_serviceProvider = serviceProvider;
        }

        /// <summary>
        /// Invoked once to instruct the page to dock its UI component in the container control.
        /// </summary>
        public void InitializePage(Control parentControl)
        {
            // Fill docking makes the page take the whole container area once it is added.
            Dock = DockStyle.Fill;
            parentControl.Controls.Add(this);
        }

        /// <summary>
        /// Shows the current configuration page.
        /// </summary>
        public void ShowPage()
        {
            Visible = true;
        }

        /// <summary>
        /// Hides the current page.
        /// </summary>
        public bool HidePage()
        {
            string msg;
            // The message from the two-argument overload is dropped; that overload always hides
            // the page and returns true.
            return this.HidePage(out msg);
        }

        /// <summary>
        /// Invoked when leaving the page to notify the application that the page configuration is no longer
        /// valid. Page transition between Valid and Invalid causes subsequent 
        /// Validate and Save page events. 
        /// 
        /// For example, Advanced page has a link to a New... dialog to allow creation of a new shared connection.
        /// To support this the page must invoke ValidationStateChanged when adding the new (invalid) connection and
        /// before creating and showing New... dialog. The rest of the application is then able to detect this action and
        /// correctly support the case when the user cancels out of both new connection editing and the main (connection
        /// dependent) dialog.
        /// </summary>
        public event ValidationStateChangedEventHandler ValidationStateChanged;

        /// <summary>
        /// Invoked to validate user input on the page when changes are made to the configuration.
        /// This method can be called repeatedly.
        /// </summary>
        public PageValidationStatus ValidatePage(out string msg)
        {
            msg = String.Empty;
            return PageValidationStatus.Valid;
        }

        /// <summary>
        /// Invoked when user confirms OK action. The method should save any user input to the task configuration.
        /// This method should be called once.
        /// </summary>
        /// <returns>True if save succeeds, false otherwise. A false return value results in focus being set on the page.
        /// The application can query for Ctrl key being pressed to display advanced editor in possibly invalid state.</returns>
        public bool SavePage()
        {
            string msg;
            // The page is treated as valid here, and the save message is dropped.
            return this.SavePage(true, out msg);
        }

        /// <summary>
        /// Invoked when user confirms cancel action. This method should be called once.
        /// </summary>
        public void CancelPage()
        {
        }

        #endregion

        #region ISupportSaveInvalidState Members

        public bool HidePage(out string msg)
        {
            msg = string.Empty;
            this.Visible = false;

            return true;
        }

        public bool SavePage(bool pageIsValid, out string msg)
        {
            // Clears any earlier error text before a new save attempt reports its own.
            m_dialogErrorControl.ErrorText = string.Empty;

            msg = string.Empty;
            // Starts false, so an empty PagesSaveOrder array makes the save report failure.
            bool fSaveSucceeded = false;

            // With no save order set, only this page saves. Otherwise the listed pages save in
            // array order and the first failure stops the loop, so later pages are not saved and
            // msg holds the failing page's message.
            if (null == PagesSaveOrder)
            {
                fSaveSucceeded = SavePageInternal(pageIsValid, out msg);
            }
            else
            {
                foreach (ErrorReportingComponentPage page in this.PagesSaveOrder)
                {
                    fSaveSucceeded = page.SavePageInternal(pageIsValid, out msg);

                    if (fSaveSucceeded == false)
                    {
                        break;
                    }
                }
            }

            return fSaveSucceeded;
        }

        /// <summary>
        /// When set, this list alone decides which pages save and in what order; the page holding
        /// it saves only if it is in the list.
        /// </summary>
        public ErrorReportingComponentPage[] PagesSaveOrder { get; set; }

        #endregion

        private void InvokeValidationStateChange()
        {
            ValidationStateChanged(this, new EventArgs());
        }

        /// <summary>
        /// Called by the base class to have the page save its custom properties.
        /// </summary>
        protected virtual bool SavePageInternal(bool pageIsValid, out string msg)
        {
            // By default nothing is saved and success is reported, so a page without custom
            // properties never stops the save chain.
            msg = string.Empty;
            return true;
        }
    }
}
