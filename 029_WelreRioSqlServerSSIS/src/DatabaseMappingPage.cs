/*
 * Provides the mapping step of a database destination editor as a tab control with four tab pages.
 * Each tab page hosts a mapping or match-clause control that is passed in by the caller. When
 * shown, the page reads the component's "OperationType" property and displays only the tabs that
 * operation uses. It keeps the current tab when that tab is still shown, and asks the hosted
 * control on the selected tab to show itself. Saving and hiding do not validate anything; they
 * only raise SavePageState so that listeners can store their state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS;
namespace WelreRio.SqlServer.SSIS
{
    public class DatabaseMappingPage : UserControl, IDataFlowComponentPage, ISupportSaveInvalidState
    {
        private IDTSComponentMetaData100 m_ComponentMetadata;

        private TabbedMappingControl m_WhereMappingControl;

        private TabbedMappingControl m_SetMappingControl;

        private TabbedMappingControl m_UpdateMappingControl;

        private MatchClauseControl m_MatchClauseControl;

        private TabControl tabControl;

        private TabPage setPage;

        private TabPage updatePage;

        private TabPage wherePage;

        private TabPage matchPage;

        public event SavePageStateEventHandler SavePageState;

        public event EventHandler BeforeShow;

        /// <summary>
        /// Stores the four hosted controls before InitializeComponent runs. InitializePage later
        /// attaches them to the tab pages that InitializeComponent creates.
        /// </summary>
        public DatabaseMappingPage(IDTSComponentMetaData100 componentMetadata, TabbedMappingControl setMappingControl, TabbedMappingControl updateMappingControl, TabbedMappingControl whereMappingControl, MatchClauseControl matchClauseControl)
        {
            m_ComponentMetadata = componentMetadata;
            m_SetMappingControl = setMappingControl;
            m_UpdateMappingControl = updateMappingControl;
            m_WhereMappingControl = whereMappingControl;
            m_MatchClauseControl = matchClauseControl;
            InitializeComponent();
        }

        public void Clear()
        {
            m_SetMappingControl.Clear();
            m_UpdateMappingControl.Clear();
            m_WhereMappingControl.Clear();
            tabControl.SelectedTab = null;
        }

        /// <summary>
        /// Must run before ShowPage. It docks the page into the parent and gives each hosted
        /// control its own tab page: set to setPage, update to updatePage, where to wherePage and
        /// match to matchPage.
        /// </summary>
        public void InitializePage(Control parentControl)
        {
            base.Dock = DockStyle.Fill;
            parentControl.Controls.Add(this);
            m_SetMappingControl.InitializePage(setPage);
            m_UpdateMappingControl.InitializePage(updatePage);
            m_WhereMappingControl.InitializePage(wherePage);
            m_MatchClauseControl.InitializeControl(matchPage);
        }

        public void ShowPage()
        {
            BeforeShow?.Invoke(this, EventArgs.Empty);
            TabPage selectedTab = tabControl.SelectedTab;
            TabPage[] array;
            // The cases map operation type to tabs: Upsert shows setPage only, Delete shows where
            // and match, and MergeJoin shows update, where and match. Any other value shows all
            // four tabs.
            switch (UpdatedSinkActionType)
            {
                default:
                    array = new TabPage[4] { setPage, updatePage, wherePage, matchPage };
                    break;
                case DatabaseDestination.ActionTypes.Upsert:
                    array = new TabPage[1] { setPage };
                    break;
                case DatabaseDestination.ActionTypes.Delete:
                    array = new TabPage[2] { wherePage, matchPage };
                    break;
                case DatabaseDestination.ActionTypes.MergeJoin:
                    array = new TabPage[3] { updatePage, wherePage, matchPage };
                    break;
            }
            // The tab collection is rebuilt only when the visible tabs or their order differ, so
            // repeated ShowPage calls with the same operation type leave the tabs as they are.
            if (!((from TabPage x in tabControl.TabPages
                   select x).ToArray().SequenceEqual(array)))
            {
                tabControl.TabPages.Clear();
                tabControl.TabPages.AddRange(array);
            }
            // If the tab selected before is no longer shown, the first visible tab is used. For
            // example, when the page was on updatePage and the operation becomes Delete, the array
            // is {wherePage, matchPage}, updatePage is not found and wherePage is chosen.
            if (Array.IndexOf(array, selectedTab) < 0)
            {
                selectedTab = array[0];
            }
            if (tabControl.SelectedTab == null)
            {
                tabControl.SelectedTab = selectedTab;
            }
            ShowSelectedTab(selectedTab);
            base.Visible = true;
        }

        public bool HidePage()
        {
            string msg;
            return HidePage(out msg);
        }

        public event ValidationStateChangedEventHandler ValidationStateChanged;

        public PageValidationStatus ValidatePage(out string msg)
        {
            msg = string.Empty;
            return PageValidationStatus.Valid;
        }

        public bool SavePage()
        {
            string msg;
            return SavePage(pageIsValid: true, out msg);
        }

        public void CancelPage()
        {
        }

        /// <summary>
        /// The page is hidden only when saving succeeds, and SavePage returns true, so the page is
        /// always hidden.
        /// </summary>
        public bool HidePage(out string msg)
        {
            if (!SavePage(pageIsValid: true, out msg))
            {
                return false;
            }
            base.Visible = false;
            return true;
        }

        /// <summary>
        /// Ignores pageIsValid and returns true after raising SavePageState.
        /// </summary>
        public bool SavePage(bool pageIsValid, out string msg)
        {
            msg = string.Empty;
            this.SavePageState?.Invoke(this, EventArgs.Empty);
            return true;
        }

        private void InitializeComponent()
        {
            tabControl = new System.Windows.Forms.TabControl();
            wherePage = new System.Windows.Forms.TabPage();
            setPage = new System.Windows.Forms.TabPage();
            updatePage = new System.Windows.Forms.TabPage();
            matchPage = new System.Windows.Forms.TabPage();
            tabControl.SuspendLayout();
            SuspendLayout();
            tabControl.Controls.Add(setPage);
            tabControl.Controls.Add(updatePage);
            tabControl.Controls.Add(wherePage);
            tabControl.Controls.Add(matchPage);
            tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            tabControl.Location = new System.Drawing.Point(0, 0);
            tabControl.Name = "tabControl";
            tabControl.SelectedIndex = 0;
            tabControl.Size = new System.Drawing.Size(400, 300);
            tabControl.TabIndex = 0;
            tabControl.Selected += new System.Windows.Forms.TabControlEventHandler(tabControl_Selected);
            setPage.Location = new System.Drawing.Point(4, 22);
            setPage.Name = "setPage";
            setPage.Padding = new System.Windows.Forms.Padding(3);
            setPage.Size = new System.Drawing.Size(392, 274);
            setPage.TabIndex = 0;
            setPage.Text = "Upsert";
            setPage.UseVisualStyleBackColor = true;
            updatePage.Location = new System.Drawing.Point(4, 22);
            updatePage.Name = "updatePage";
            updatePage.Padding = new System.Windows.Forms.Padding(3);
            updatePage.Size = new System.Drawing.Size(392, 274);
            updatePage.TabIndex = 1;
            updatePage.Text = "Update";
            updatePage.UseVisualStyleBackColor = true;
            wherePage.Location = new System.Drawing.Point(4, 22);
            wherePage.Name = "wherePage";
            wherePage.Padding = new System.Windows.Forms.Padding(3);
            wherePage.Size = new System.Drawing.Size(392, 274);
            wherePage.TabIndex = 2;
            wherePage.Text = "Delete";
            wherePage.UseVisualStyleBackColor = true;
            matchPage.Location = new System.Drawing.Point(4, 22);
            matchPage.Name = "matchPage";
            matchPage.Padding = new System.Windows.Forms.Padding(3);
            matchPage.Size = new System.Drawing.Size(392, 274);
            matchPage.TabIndex = 3;
            matchPage.Text = "Match";
            matchPage.UseVisualStyleBackColor = true;
            base.Controls.Add(tabControl);
            base.Name = "DatabaseMappingPage";
            base.Size = new System.Drawing.Size(400, 300);
            tabControl.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Shows the hosted control whenever the user selects a tab, and skips events that carry no
        /// tab page.
        /// </summary>
        private void tabControl_Selected(object sender, TabControlEventArgs e)
        {
            if (e.TabPage != null)
            {
                ShowSelectedTab(e.TabPage);
            }
        }

        /// <summary>
        /// Expects the tab page's first child control to be a TabbedMappingControl or a
        /// MatchClauseControl; any other first child is ignored. A tab page with no child controls
        /// makes Controls[0] throw.
        /// </summary>
        private void ShowSelectedTab(TabPage selectedTabPage)
        {
            Control control = selectedTabPage.Controls[0];
            if (control is TabbedMappingControl)
            {
                ((TabbedMappingControl)control).ShowPage();
            }
            else if (control is MatchClauseControl)
            {
                ((MatchClauseControl)control).ShowClause();
            }
        }

        protected void DummyEventExec()
        {
            if (ValidationStateChanged != null)
            {
                ValidationStateChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Reads "OperationType" from the component metadata and uses Upsert when the property
        /// value is null.
        /// </summary>
        private DatabaseDestination.ActionTypes UpdatedSinkActionType => (DatabaseDestination.ActionTypes)(Microsoft.DataTransformationServices.Design.PipelineUtils.GetComponentPropertyValue(m_ComponentMetadata, "OperationType") ?? ((object)DatabaseDestination.ActionTypes.Upsert));
    }
}
