using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.DataFlowUI;

namespace WelreRio.SqlServer.SSIS
{
    public class JavaScriptComponentMetadataPage : UserControl, IDataFlowComponentPage, ISupportSaveInvalidState
    {
        public JavaScriptComponentMetadataPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Writes the report into the read-only text box; any exception from building the report is
        /// shown there in place of the report, so this method never throws past the report
        /// generation.
        /// </summary>
        public void GenerateReport(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100 componentMetaData)
        {
            var report = new MetadataReport(componentMetaData);

            try
            {
                textBoxResult.Text = report.GenerateReport();
            }
            catch (System.Exception exception)
            {
                // Shows the full exception text, stack trace included, so a failing report is
                // still visible on the page.
                textBoxResult.Text = exception.ToString();
            }
        }

        //The Report user control  
#region Generated Code

        private TextBox textBoxResult;
        private void InitializeComponent()
        {
            this.textBoxResult = new TextBox();

            this.textBoxResult.Name = "textBoxResult";
            this.textBoxResult.Dock = DockStyle.Fill;
            this.textBoxResult.ReadOnly = true;
            this.textBoxResult.BorderStyle = BorderStyle.None;
            this.textBoxResult.Multiline = true;
            this.textBoxResult.ScrollBars = ScrollBars.Vertical;

            this.Controls.Add(this.textBoxResult);
            this.Name = "JavaScriptComponentMetadataPage";
            this.ResumeLayout(false);
        }
#endregion

        //Page Container management 
#region IDataFlowComponentPage Members
        //Called for each page to initialize it. 
        public void InitializePage(Control parentControl)
        {
            //Ensure that the control fills the complete space provided 
            this.Dock = DockStyle.Fill;
            // The page adds itself to the container it is given; calling this twice adds it twice.
            parentControl.Controls.Add(this);
        }

        public void ShowPage()
        {
            this.Visible = true;
        }

        public bool HidePage() 
        {
            string msg;
            return HidePage(out msg);
        }
#endregion

        #region ISupportSaveInvalidState Members

        public event ValidationStateChangedEventHandler ValidationStateChanged;

        /// <summary>
        /// This page edits nothing, so it always reports valid with an empty message.
        /// </summary>
        public PageValidationStatus ValidatePage(out string msg)
        {
            msg = string.Empty;
            return PageValidationStatus.Valid;
        }
        
        public bool SavePage()
        {
            string msg;
            return SavePage(true, out msg); //save, event if the page is not valid 
        }
        
        //Called when the current object is being cancelled 
        public void CancelPage() { }
        
        //Called immediatly after the page lost focus 
        public bool HidePage(out string msg)
        {
            //save the state - we can assume that the page is valid, since HidePage is called only if the current page is valid 
            if (SavePage(true, out msg) == false)
                return false;

            // Hiding happens only after the save step succeeded; a failed save leaves the page
            // visible and returns false.
            this.Visible = false;
            return true;
        }
        
        /// <summary>
        /// Nothing is stored from this page, so saving always succeeds regardless of pageIsValid.
        /// </summary>
        public bool SavePage(bool pageIsValid, out string msg)
        {
            msg = string.Empty;
            return true;
        }
        #endregion

        //This method is as utility function to invoke the ValidationStateChanged event 
        //This is exposed in the sample code so you actually call it to trigger page validation 
        //If you encounter a page that doesn't notify ssis when the page becomes invalid, then simply call this method in the corresponding event handler 
        protected void DummyEventExec()
        {
            // Returns when no handler is attached, so the event is only raised while a subscriber
            // exists.
            if (ValidationStateChanged == null) return;
            ValidationStateChanged(this, System.EventArgs.Empty);
        }

    }

}
