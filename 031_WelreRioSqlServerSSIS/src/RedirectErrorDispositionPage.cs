/*
 * Stands in for the error-output page of a data flow component editor, choosing on each ShowPage
 * between a simple single-button page and the page supplied by the designer. It learns what to
 * show by raising GetErrorDispositionInputsAndOutputs. Exactly one entry that is either not an
 * output, or an output with no column using error or truncation dispositions, selects the simple
 * page; anything else selects the regular page. Hide and save calls go to the page picked by the
 * last ShowPage, so SavePage needs ShowPage to have run first. Both events keep their handler
 * lists with lock-free compare-and-swap loops.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using DataTransformationServicesUi = Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline;
using Wrapper = Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;


namespace WelreRio.SqlServer.SSIS
{
    public class RedirectErrorDispositionPage : System.Windows.Forms.UserControl, DataTransformationServicesUi.IDataFlowComponentPage,
        DataTransformationServicesUi.ISupportSaveInvalidState
    {
        /// <summary>
        /// Backing handler list for GetErrorDispositionInputsAndOutputs; it changes only through
        /// the loops in the event accessors.
        /// </summary>
        private DataTransformationServicesUi.GetErrorDispositionInputsAndOutputsEventHandler m_deleGetErrorDispInputsAndOutputs;
        private DataTransformationServicesUi.ValidationStateChangedEventHandler m_deleValidationStateChanged;
        /// <summary>
        /// Designer-supplied page, used whenever the simple page does not fit.
        /// </summary>
        private DataTransformationServicesUi.IDataFlowComponentPage m_regularPage;
        private SimpleErrorDispositionPage m_twoPageButton;
        /// <summary>
        /// Null until the first ShowPage; afterwards it is one of the two pages above.
        /// </summary>
        private DataTransformationServicesUi.IDataFlowComponentPage m_currentPage;
        private System.ComponentModel.IContainer components;

        #region constructors
        public RedirectErrorDispositionPage(SimpleErrorDispositionPage simplePage, DataTransformationServicesUi.IDataFlowComponentPage regularPage)
        {
            InitializeComponent();

            // Starts hidden; InitializePage later docks the page into the host control.
            this.Visible = false;
            m_twoPageButton = simplePage;
            m_regularPage = regularPage;
        }
        #endregion

        #region public events
        public event DataTransformationServicesUi.GetErrorDispositionInputsAndOutputsEventHandler GetErrorDispositionInputsAndOutputs
        {
            add
            {
                // Takes a snapshot of the list, builds a new combined delegate, and installs it
                // only if the field still equals the snapshot.
                DataTransformationServicesUi.GetErrorDispositionInputsAndOutputsEventHandler deleStartPage = m_deleGetErrorDispInputsAndOutputs;
                DataTransformationServicesUi.GetErrorDispositionInputsAndOutputsEventHandler deleOrigStartPage;
                do
                {
                    deleOrigStartPage = deleStartPage;
                    DataTransformationServicesUi.GetErrorDispositionInputsAndOutputsEventHandler deleNewStart =
                        (DataTransformationServicesUi.GetErrorDispositionInputsAndOutputsEventHandler)Delegate.Combine(deleOrigStartPage, value);
                    // CompareExchange returns the value it found; if another thread changed the
                    // field meanwhile, the loop retries using that newer list, so no handler is
                    // lost.
                    deleStartPage = System.Threading.Interlocked.CompareExchange
                        <DataTransformationServicesUi.GetErrorDispositionInputsAndOutputsEventHandler>(
                        ref m_deleGetErrorDispInputsAndOutputs,
                        deleNewStart,
                        deleOrigStartPage);
                }
                while (deleStartPage != deleOrigStartPage);
            }
            remove
            {
                DataTransformationServicesUi.GetErrorDispositionInputsAndOutputsEventHandler deleStartPage = m_deleGetErrorDispInputsAndOutputs;
                DataTransformationServicesUi.GetErrorDispositionInputsAndOutputsEventHandler deleOrigStartPage;
                do
                {
                    deleOrigStartPage = deleStartPage;
                    DataTransformationServicesUi.GetErrorDispositionInputsAndOutputsEventHandler deleRemoveStart =
                        (DataTransformationServicesUi.GetErrorDispositionInputsAndOutputsEventHandler)Delegate.Remove(deleOrigStartPage, value);
                    deleStartPage = System.Threading.Interlocked.CompareExchange
                        <DataTransformationServicesUi.GetErrorDispositionInputsAndOutputsEventHandler>(
                        ref m_deleGetErrorDispInputsAndOutputs,
                        deleRemoveStart,
                        deleOrigStartPage);
                }
                while (deleStartPage != deleOrigStartPage);
            }
        }

        /// <summary>
        /// Same compare-and-swap pattern as the event above, applied to the validation handler
        /// list.
        /// </summary>
        public event DataTransformationServicesUi.ValidationStateChangedEventHandler ValidationStateChanged
        {
            add
            {
                DataTransformationServicesUi.ValidationStateChangedEventHandler deleStartPage = m_deleValidationStateChanged;
                DataTransformationServicesUi.ValidationStateChangedEventHandler deleOrigStartPage;
                do
                {
                    deleOrigStartPage = deleStartPage;
                    DataTransformationServicesUi.ValidationStateChangedEventHandler deleNewStart =
                        (DataTransformationServicesUi.ValidationStateChangedEventHandler)Delegate.Combine(deleOrigStartPage, value);
                    deleStartPage = System.Threading.Interlocked.CompareExchange
                        <DataTransformationServicesUi.ValidationStateChangedEventHandler>(
                        ref m_deleValidationStateChanged,
                        deleNewStart,
                        deleOrigStartPage);
                }
                while (deleStartPage != deleOrigStartPage);
            }
            remove
            {
                DataTransformationServicesUi.ValidationStateChangedEventHandler deleStartPage = m_deleValidationStateChanged;
                DataTransformationServicesUi.ValidationStateChangedEventHandler deleOrigStartPage;
                do
                {
                    deleOrigStartPage = deleStartPage;
                    DataTransformationServicesUi.ValidationStateChangedEventHandler deleRemoveStart =
                        (DataTransformationServicesUi.ValidationStateChangedEventHandler)Delegate.Remove(deleOrigStartPage, value);
                    deleStartPage = System.Threading.Interlocked.CompareExchange
                        <DataTransformationServicesUi.ValidationStateChangedEventHandler>(
                        ref m_deleValidationStateChanged,
                        deleRemoveStart,
                        deleOrigStartPage);
                }
                while (deleStartPage != deleOrigStartPage);
            }
        }
        #endregion

        #region public methods
        public void InitializePage(System.Windows.Forms.Control parentControl)
        {
            // Fills the parent, which the simple and regular pages do not share with this control.
            this.Dock = DockStyle.Fill;
            parentControl.Controls.Add(this);
        }

        public void ShowPage()
        {
            // call GetErrorDispositionInputsAndOutputs to get the inputs and outputs from DesignTimeComponentUI object
            ArrayList inputsOutputs = null;
            // With no subscriber, inputsOutputs stays null and the regular page is chosen.
            if (m_deleGetErrorDispInputsAndOutputs != null)
            {
                DataTransformationServicesUi.GetErrorDispositionInputsAndOutputsEventArgs errorOutputs = new DataTransformationServicesUi.GetErrorDispositionInputsAndOutputsEventArgs();
                // The handlers run synchronously on the calling thread, so InputsOutputs is
                // filled in before it is read.
                m_deleGetErrorDispInputsAndOutputs(this, errorOutputs);
                inputsOutputs = errorOutputs.InputsOutputs;
            }

            // pick the right page to show
            bool useSimplePage = false;
            // Zero entries, or more than one, always lead to the regular page.
            if ((inputsOutputs != null) && (inputsOutputs.Count == 1))
            {
                if (inputsOutputs[0] is IDTSOutput100)
                {
                    bool hasAsyncColumn = false;
                    foreach (IDTSOutputColumn100 outputColumn in ((IDTSOutput100)inputsOutputs[0]).OutputColumnCollection)
                    {
                        // One column whose error or truncation disposition is set to anything but
                        // RD_NotUsed is enough to need the regular page.
                        if ((outputColumn.ErrorRowDisposition != DTSRowDisposition.RD_NotUsed) ||
                            (outputColumn.TruncationRowDisposition != DTSRowDisposition.RD_NotUsed))
                        {
                            hasAsyncColumn = true;
                            break;
                        }
                    }

                    // show a single button if no async column
                    useSimplePage = !hasAsyncColumn;
                }
                else
                {
                    // error out indicator, show single button
                    useSimplePage = true;
                }
            }

            if (useSimplePage)
            {
                // there's only one input or output and it has no async columns - show single button version
                m_currentPage = m_twoPageButton;
                // The simple page receives the single input or output it will act on.
                m_twoPageButton.InputOutput = inputsOutputs[0];
            }
            else
            {
                // show designer provide UI
                m_currentPage = m_regularPage;
            }
            // Only the chosen page is shown; the other is not touched here.
            m_currentPage.ShowPage();
        }

        public bool HidePage()
        {
            // The null check makes HidePage harmless before any ShowPage.
            m_currentPage?.HidePage();

            return true;
        }

        public DataTransformationServicesUi.PageValidationStatus ValidatePage(out string msg)
        {
            msg = string.Empty;
            // This page always passes, because it holds no settings of its own to validate.
            return DataTransformationServicesUi.PageValidationStatus.Passed;
        }

        public bool SavePage()
        {
            // Forwards to the page chosen by the last ShowPage and returns that page's result.
            return m_currentPage.SavePage();
        }

        public void CancelPage()
        {
        }

        public bool HidePage(out string msg)
        {
            // Returns true whatever the current page reports.
            HidePage();
            msg = string.Empty;
            return true;
        }

        public bool SavePage(bool pageIsValid, out string msg)
        {
            // The cast throws InvalidCastException unless the current page implements
            // ISupportSaveInvalidState.
            return ((DataTransformationServicesUi.ISupportSaveInvalidState)m_currentPage).SavePage(pageIsValid, out msg);
        }
        #endregion

        #region internal methods
        protected void DummyEventExec()
        {
            // Returns early when no handler is attached, because invoking a null delegate would
            // throw.
            if (m_deleValidationStateChanged == null)
                return;

            // cause all validation to refresh, this control doesn't have own validation, it's just a redirection
            m_deleValidationStateChanged(this, EventArgs.Empty);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
        #endregion

    }
}
