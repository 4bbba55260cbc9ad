using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataTransformationServices.Design;

namespace WelreRio.SqlServer.SSIS
{
    public class JavaScriptComponentPropertiesPage : UserControl, IDataFlowComponentPage, ISupportSaveInvalidState
    {
        public JavaScriptComponentPropertiesPage()
        {
            InitializeComponent();
        }

        //The Typical PropertyGrid for the component
        #region Generated Code

        BasePropertyGrid _propGrid;
        public object LocalizableSelectedObject
        {
            set { _propGrid.LocalizableSelectedObject = value; }
        }
        private void InitializeComponent()
        {
            this._propGrid = new BasePropertyGrid();
            //  
            //  _propGrid
            //
            this._propGrid.Name = "_propGrid";
            this._propGrid.ToolbarVisible = false;
            this._propGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._propGrid.CommandsVisibleIfAvailable = false;
            this.Controls.Add(this._propGrid);
            //  
            //  ScriptComponentEditor 
            // 
            this.Name = "JavaScriptComponentEditor";
            this.ResumeLayout(false);
        }
        #endregion

        //Page Container management 
        #region IDataFlowComponentPage Members
        //Called for each page to initialize it. 
        public void InitializePage(System.Windows.Forms.Control parentControl)
        {
            //Ensure that the control fills the complete space provided 
            this.Dock = DockStyle.Fill;
            parentControl.Controls.Add(this);
        }

        public void ShowPage()
        {
            this.Visible = true;
        }

        public bool HidePage()
        {
            string msg;
            // Delegates to the overload, which saves before hiding.
            return HidePage(out msg);
        }
        #endregion

        #region ISupportSaveInvalidState Members

        public event ValidationStateChangedEventHandler ValidationStateChanged;

        /// <summary>
        /// The property grid holds its own state, so the page always reports valid with an empty
        /// message.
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

            // Hidden only after a successful save; a failed save keeps the page visible.
            this.Visible = false;
            return true;
        }

        /// <summary>
        /// Nothing is saved from the page itself, so this always returns true whatever pageIsValid
        /// is.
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
            // Raises the event only while a handler is attached.
            if (ValidationStateChanged == null) return;
            ValidationStateChanged(this, System.EventArgs.Empty);
        }

        internal void RefreshGrid()
        {
            // Redraws the grid so that it shows property values changed outside it.
            _propGrid.Refresh();
        }
    }
}
