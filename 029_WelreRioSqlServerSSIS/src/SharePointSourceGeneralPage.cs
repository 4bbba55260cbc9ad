/*
 * Provides the general tab of the SharePoint source editor, binding WinForms controls to the
 * component's custom properties: connection, list, view, batch size, include flags and a CAML
 * query. Each change handler compares the control's value with the stored property, writes only on
 * a difference, then raises validation. LoadData fills the combos in connection, list, view order,
 * because the view list depends on the stored connection and list. The query is edited in two
 * linked editors, a visual designer and an XML text box, kept in step through queryCached. On
 * save, a "connection,list,view" snapshot is compared with the one taken at load, and
 * SetupMetadata runs only when the snapshot differs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Res = WelreRio.SqlServer.SSIS.Resources.Resources;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://www.vendor.example/ssis/sharepoint-source")]
    internal sealed class SharePointSourceGeneralPage : BaseDataFlowComponentPage
    {
        System.Windows.Forms.Label lblConn;
        System.Windows.Forms.ComboBox cbConn;
        System.Windows.Forms.Button btnNewConn;
        System.Windows.Forms.ComboBox cbTable;
        System.Windows.Forms.Label lblTable;
        System.Windows.Forms.SplitContainer tlpCaml;
        CamlDesigner caml;
        EditBox txeCaml;
        System.Windows.Forms.ComboBox cbView;
        System.Windows.Forms.Label lblView;
        System.Windows.Forms.CheckBox chldbIncludeFolders;
        System.Windows.Forms.NumericUpDown nudRowLimit;
        System.Windows.Forms.Label lblRowLimit;
        System.Windows.Forms.CheckBox chbRetrieveQuery;
        System.Windows.Forms.ComboBox cbIncludeData;
        System.Windows.Forms.Label lblIncludeData;
        System.Windows.Forms.TableLayoutPanel mainLayout;
        /// <summary>
        /// Last formatted query written to the text box. txeCaml_LostFocus compares against it so
        /// that unedited text is not pushed back into the designer.
        /// </summary>
        string queryCached;
        /// <summary>
        /// Starts empty and is set only by LoadData or a successful save. If LoadData exits early,
        /// the first save with a connection always differs, because GetPageState yields at least
        /// ",,".
        /// </summary>
        string pageState = String.Empty;

        public SharePointSourceGeneralPage()
        {
            InitializeComponent();
            SavePageState += SavePage;
            // Hooked here rather than in InitializeComponent, so the designer's initial Value of 1
            // is not written into BatchSize.
            nudRowLimit.ValueChanged += nudRowLimit_ValueChanged;
        }

        #region Properties

        /// <summary>
        /// Each wrapper reads and writes one component custom property by key; the bool and int
        /// getters pass a default value.
        /// </summary>
        string List
        {
            get => GetPropertyAsString(SharePointSource.Consts.List);
            set => SetProperty(SharePointSource.Consts.List, value);
        }

        string View
        {
            get => GetPropertyAsString(SharePointSource.Consts.View);
            set => SetProperty(SharePointSource.Consts.View, value);
        }

        string Query
        {
            get => GetPropertyAsString(SharePointSource.Consts.Query);
            set => SetProperty(SharePointSource.Consts.Query, value);
        }

        bool IncludeFolders
        {
            get => GetPropertyAsBool(SharePointSource.Consts.IncludeFolders, false);
            set => SetProperty(SharePointSource.Consts.IncludeFolders, value);
        }

        bool IncludeHidden
        {
            get => GetPropertyAsBool(SharePointSource.Consts.IncludeHidden, false);
            set => SetProperty(SharePointSource.Consts.IncludeHidden, value);
        }

        bool IncludeDeleted
        {
            get => GetPropertyAsBool(SharePointSource.Consts.IncludeDeleted, false);
            set => SetProperty(SharePointSource.Consts.IncludeDeleted, value);
        }

        int BatchSize
        {
            // Default is 1000. The spinner accepts 1 to 10000, so a stored value outside that
            // range makes the assignment in LoadData throw, and its catch shows the error.
            get => GetPropertyAsInt(SharePointSource.Consts.BatchSize, 1000);
            set => SetProperty(SharePointSource.Consts.BatchSize, value);
        }

        #endregion

        /// <summary>
        /// Builds an 8-column, 5-row table. Row 3 is the only percent-sized row and holds the split
        /// container, with the designer on top and the XML editor below. Collapsing that row to
        /// height 0 hides the query area.
        /// </summary>
        void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(SharePointSourceGeneralPage));
            lblConn = new System.Windows.Forms.Label();
            cbConn = new System.Windows.Forms.ComboBox();
            btnNewConn = new System.Windows.Forms.Button();
            cbTable = new System.Windows.Forms.ComboBox();
            lblTable = new System.Windows.Forms.Label();
            tlpCaml = new System.Windows.Forms.SplitContainer();
            caml = new CamlDesigner();
            txeCaml = new EditBox();
            cbView = new System.Windows.Forms.ComboBox();
            lblView = new System.Windows.Forms.Label();
            chldbIncludeFolders = new System.Windows.Forms.CheckBox();
            nudRowLimit = new System.Windows.Forms.NumericUpDown();
            lblRowLimit = new System.Windows.Forms.Label();
            chbRetrieveQuery = new System.Windows.Forms.CheckBox();
            cbIncludeData = new System.Windows.Forms.ComboBox();
            lblIncludeData = new System.Windows.Forms.Label();
            mainLayout = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)tlpCaml).BeginInit();
            tlpCaml.Panel1.SuspendLayout();
            tlpCaml.Panel2.SuspendLayout();
            tlpCaml.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)nudRowLimit).BeginInit();
            mainLayout.SuspendLayout();
            SuspendLayout();
            // 
            // lblConn
            // 
            lblConn.AutoSize = true;
            lblConn.Location = new System.Drawing.Point(0, 3);
            lblConn.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            lblConn.Name = "lblConn";
            lblConn.Size = new System.Drawing.Size(55, 19);
            lblConn.TabIndex = 1;
            lblConn.Text = "Connection:";
            // 
            // cbConn
            // 
            cbConn.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            mainLayout.SetColumnSpan(cbConn, 4);
            cbConn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbConn.FormattingEnabled = true;
            cbConn.Location = new System.Drawing.Point(60, 0);
            cbConn.Margin = new System.Windows.Forms.Padding(0, 0, 10, 0);
            cbConn.Name = "cbConn";
            cbConn.Size = new System.Drawing.Size(196, 21);
            cbConn.TabIndex = 2;
            cbConn.SelectedIndexChanged += cbConn_SelectedIndexChanged;
            // 
            // btnNewConn
            // 
            mainLayout.SetColumnSpan(btnNewConn, 2);
            btnNewConn.Location = new System.Drawing.Point(266, 0);
            btnNewConn.Margin = new System.Windows.Forms.Padding(0);
            btnNewConn.Name = "btnNewConn";
            btnNewConn.Size = new System.Drawing.Size(60, 16);
            btnNewConn.TabIndex = 3;
            btnNewConn.Text = "New...";
            btnNewConn.UseVisualStyleBackColor = true;
            btnNewConn.Click += BtnNewConn_Click;
            // 
            // cbTable
            // 
            cbTable.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            mainLayout.SetColumnSpan(cbTable, 3);
            cbTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbTable.FormattingEnabled = true;
            cbTable.Location = new System.Drawing.Point(60, 22);
            cbTable.Margin = new System.Windows.Forms.Padding(0);
            cbTable.Name = "cbTable";
            cbTable.Size = new System.Drawing.Size(141, 21);
            cbTable.TabIndex = 5;
            cbTable.SelectedIndexChanged += cbTable_SelectedIndexChanged;
            // 
            // lblTable
            // 
            lblTable.AutoSize = true;
            lblTable.Location = new System.Drawing.Point(0, 25);
            lblTable.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
            lblTable.Name = "lblTable";
            lblTable.Size = new System.Drawing.Size(27, 13);
            lblTable.TabIndex = 4;
            lblTable.Text = "List:";
            // 
            // tlpCaml
            // 
            tlpCaml.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            mainLayout.SetColumnSpan(tlpCaml, 8);
            tlpCaml.Location = new System.Drawing.Point(0, 66);
            tlpCaml.Margin = new System.Windows.Forms.Padding(0, 0, 0, 6);
            tlpCaml.Name = "tlpCaml";
            tlpCaml.Orientation = System.Windows.Forms.Orientation.Horizontal;
            tlpCaml.Panel1.Controls.Add(caml);
            tlpCaml.Panel2.Controls.Add(txeCaml);
            tlpCaml.Size = new System.Drawing.Size(407, 254);
            tlpCaml.SplitterDistance = 144;
            tlpCaml.TabIndex = 11;
            // 
            // caml
            // 
            caml.AutoScroll = true;
            caml.AutoScrollMinSize = new System.Drawing.Size(440, 73);
            caml.BackColor = System.Drawing.SystemColors.Window;
            caml.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            caml.Dock = System.Windows.Forms.DockStyle.Fill;
            caml.Fields = (ArrayList)resources.GetObject("caml.Fields");
            caml.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            caml.Location = new System.Drawing.Point(0, 0);
            caml.Name = "caml";
            caml.Query = String.Empty;
            caml.Size = new System.Drawing.Size(407, 144);
            caml.TabIndex = 12;
            caml.QueryChanged += caml_QueryChanged;
            // 
            // txeCaml
            // 
            txeCaml.Dock = System.Windows.Forms.DockStyle.Fill;
            txeCaml.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            txeCaml.Format = "XML";
            txeCaml.Location = new System.Drawing.Point(0, 0);
            txeCaml.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            txeCaml.MinimumSize = new System.Drawing.Size(100, 20);
            txeCaml.Name = "txeCaml";
            txeCaml.ShowFormat = false;
            txeCaml.ShowLineNumbers = false;
            txeCaml.ShowToolbar = true;
            txeCaml.Size = new System.Drawing.Size(407, 106);
            txeCaml.TabIndex = 13;
            txeCaml.LostFocus += txeCaml_LostFocus;
            // 
            // cbView
            // 
            cbView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            mainLayout.SetColumnSpan(cbView, 3);
            cbView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbView.FormattingEnabled = true;
            cbView.Location = new System.Drawing.Point(267, 22);
            cbView.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            cbView.Name = "cbView";
            cbView.Size = new System.Drawing.Size(140, 21);
            cbView.TabIndex = 7;
            cbView.SelectedIndexChanged += cbView_SelectedIndexChanged;
            // 
            // lblView
            // 
            lblView.AutoSize = true;
            lblView.Location = new System.Drawing.Point(211, 25);
            lblView.Margin = new System.Windows.Forms.Padding(10, 3, 0, 0);
            lblView.Name = "lblView";
            lblView.Size = new System.Drawing.Size(33, 13);
            lblView.TabIndex = 6;
            lblView.Text = "View:";
            // 
            // chldbIncludeFolders
            // 
            chldbIncludeFolders.AutoSize = true;
            mainLayout.SetColumnSpan(chldbIncludeFolders, 2);
            chldbIncludeFolders.Location = new System.Drawing.Point(3, 329);
            chldbIncludeFolders.Margin = new System.Windows.Forms.Padding(3, 3, 0, 0);
            chldbIncludeFolders.Name = "chldbIncludeFolders";
            chldbIncludeFolders.Size = new System.Drawing.Size(127, 17);
            chldbIncludeFolders.TabIndex = 14;
            chldbIncludeFolders.Text = "Include hidden fields";
            chldbIncludeFolders.UseVisualStyleBackColor = true;
            chldbIncludeFolders.CheckedChanged += chldbIncludeFolders_CheckedChanged;
            // 
            // nudRowLimit
            // 
            mainLayout.SetColumnSpan(nudRowLimit, 2);
            nudRowLimit.Location = new System.Drawing.Point(267, 44);
            nudRowLimit.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            nudRowLimit.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            nudRowLimit.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            nudRowLimit.Name = "nudRowLimit";
            nudRowLimit.Size = new System.Drawing.Size(55, 21);
            nudRowLimit.TabIndex = 10;
            nudRowLimit.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // lblRowLimit
            // 
            lblRowLimit.AutoSize = true;
            lblRowLimit.Location = new System.Drawing.Point(211, 47);
            lblRowLimit.Margin = new System.Windows.Forms.Padding(10, 3, 0, 0);
            lblRowLimit.Name = "lblRowLimit";
            lblRowLimit.Size = new System.Drawing.Size(37, 19);
            lblRowLimit.TabIndex = 9;
            lblRowLimit.Text = "Batch:";
            // 
            // chbRetrieveQuery
            // 
            chbRetrieveQuery.AutoSize = true;
            mainLayout.SetColumnSpan(chbRetrieveQuery, 3);
            chbRetrieveQuery.Location = new System.Drawing.Point(3, 47);
            chbRetrieveQuery.Name = "chbRetrieveQuery";
            chbRetrieveQuery.Size = new System.Drawing.Size(80, 16);
            chbRetrieveQuery.TabIndex = 8;
            chbRetrieveQuery.Text = "Use query";
            chbRetrieveQuery.UseVisualStyleBackColor = true;
            chbRetrieveQuery.CheckedChanged += chbRetrieveQuery_CheckedChanged;
            // 
            // cbIncludeData
            // 
            cbIncludeData.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            mainLayout.SetColumnSpan(cbIncludeData, 3);
            cbIncludeData.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbIncludeData.FormattingEnabled = true;
            cbIncludeData.Location = new System.Drawing.Point(267, 326);
            cbIncludeData.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            cbIncludeData.Name = "cbIncludeData";
            cbIncludeData.Size = new System.Drawing.Size(140, 21);
            cbIncludeData.TabIndex = 16;
            cbIncludeData.SelectedIndexChanged += cbIncludeData_SelectedIndexChanged;
            // 
            // lblIncludeData
            // 
            lblIncludeData.AutoSize = true;
            mainLayout.SetColumnSpan(lblIncludeData, 2);
            lblIncludeData.Location = new System.Drawing.Point(186, 329);
            lblIncludeData.Margin = new System.Windows.Forms.Padding(5, 3, 0, 0);
            lblIncludeData.Name = "lblIncludeData";
            lblIncludeData.Size = new System.Drawing.Size(58, 19);
            lblIncludeData.TabIndex = 15;
            lblIncludeData.Text = "Include:";
            // 
            // mainLayout
            // 
            mainLayout.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            mainLayout.ColumnCount = 8;
            mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            mainLayout.Controls.Add(lblTable, 0, 1);
            mainLayout.Controls.Add(chldbIncludeFolders, 0, 4);
            mainLayout.Controls.Add(cbIncludeData, 5, 4);
            mainLayout.Controls.Add(cbTable, 1, 1);
            mainLayout.Controls.Add(lblIncludeData, 3, 4);
            mainLayout.Controls.Add(lblView, 4, 1);
            mainLayout.Controls.Add(nudRowLimit, 5, 2);
            mainLayout.Controls.Add(tlpCaml, 0, 3);
            mainLayout.Controls.Add(chbRetrieveQuery, 0, 2);
            mainLayout.Controls.Add(lblRowLimit, 4, 2);
            mainLayout.Controls.Add(cbView, 5, 1);
            mainLayout.Controls.Add(lblConn, 0, 0);
            mainLayout.Controls.Add(cbConn, 1, 0);
            mainLayout.Controls.Add(btnNewConn, 5, 0);
            mainLayout.Location = new System.Drawing.Point(0, 1);
            mainLayout.Name = "mainLayout";
            mainLayout.RowCount = 5;
            mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            mainLayout.Size = new System.Drawing.Size(407, 348);
            mainLayout.TabIndex = 22;
            // 
            // SharePointSourceGeneralPage
            // 
            Controls.Add(mainLayout);
            Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Name = "SharePointSourceGeneralPage";
            Size = new System.Drawing.Size(410, 350);
            tlpCaml.Panel1.ResumeLayout(false);
            tlpCaml.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)tlpCaml).EndInit();
            tlpCaml.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)nudRowLimit).EndInit();
            mainLayout.ResumeLayout(false);
            mainLayout.PerformLayout();
            ResumeLayout(false);
        }

        #region Validation

        /// <summary>
        /// The only check is that a connection name is present; list and view may be empty.
        /// </summary>
        protected override PageValidationStatus ValidatePageInternal(out string validationError)
        {
            validationError = String.Empty;
            if (String.IsNullOrEmpty(cbConn.Text))
            {
                validationError = Res.Common.ConnectionNotSpecified;

                return PageValidationStatus.Failed;
            }
            return PageValidationStatus.Passed;
        }
        #endregion

        protected override void LoadData()
        {
            // While the parent form is hidden, nothing is filled and no snapshot is taken.
            if (!ParentForm.Visible)
            {
                return;
            }

            try
            {
                InitConnectionsCombo();
                // Setting SelectedItem raises SelectedIndexChanged, but that handler returns at
                // once because the text equals the stored Connection, so List and View are not
                // reset. The same holds for the list and view selections below.
                cbConn.SelectedItem = Connection;

                InitTablesCombo();
                cbTable.SelectedItem = List;

                InitViewsCombo();
                cbView.SelectedItem = View;

                chldbIncludeFolders.Checked = IncludeHidden;

                nudRowLimit.Value = BatchSize;

                InitIncludeDataCombo();
                // Maps the two stored flags to a combo index from 0 to 3; see GetIncludeDataState.
                cbIncludeData.SelectedIndex = GetIncludeDataState();

                pageState = GetPageState();

                txeCaml.Variables = GetVariables(true, null);

                FireValidationChangedEvent();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Setting the checkbox here raises its handler, which returns because the checked
            // state already matches whether a query exists.
            SetupRetrieveQuery();
        }

        string GetPageState()
        {
            // For example, connection "SP1", list "Tasks" and view "All Items" give "SP1,Tasks,All
            // Items".
            return String.Format("{0},{1},{2}", Connection, List, View);
        }

        /// <summary>
        /// Hides the page before saving. The error text is always empty; the result comes from the
        /// base save.
        /// </summary>
        protected override bool DoHidePage(out string errors)
        {
            errors = String.Empty;
            Visible = false;

            return base.SavePage();
        }

        /// <summary>
        /// Handles SavePageState. Returns false after an exception, re-showing the page so the
        /// error is seen in context.
        /// </summary>
        bool SavePage(object sender, EventArgs e)
        {
            var ret = true;

            var waitCursor = new WaitCursor();

            try
            {
                Connection = cbConn.Text;

                string pageState = GetPageState();

                // Skips the refresh when no connection is chosen or the selection matches the last
                // snapshot.
                if (!String.IsNullOrEmpty(Connection) && pageState != this.pageState)
                {
                    SetupMetadata(true);

                    // Recorded only after SetupMetadata succeeds, so a failed refresh is retried
                    // on the next save.
                    this.pageState = pageState;
                }
            }
            catch (Exception ex)
            {
                ret = false;
                ShowPage();
                DisplayErrorMessage(ex);
            }
            finally
            {
                // Disposed in finally so the cursor is restored on every path.
                waitCursor.Dispose();
            }
            return ret;
        }

        /// <summary>
        /// A new connection invalidates both list and view. List is cleared before InitViewsCombo,
        /// so the view combo ends up empty and disabled.
        /// </summary>
        void cbConn_SelectedIndexChanged(object sender, EventArgs e)
        {
            var connection = cbConn.Text;
            if (connection == Connection) return;

            Connection = connection;

            List = String.Empty;
            InitTablesCombo();
            View = String.Empty;
            InitViewsCombo();

            FireValidationChangedEvent();
        }

        void BtnNewConn_Click(object sender, EventArgs e)
        {
            ConnectionManager cm = NewConnection(Res.Common.ConMgr_SHPPOINT);
            if (cm != null)
            {
                InitConnectionsCombo();
                // Selecting the new name raises cbConn_SelectedIndexChanged, which stores it and
                // resets list and view.
                cbConn.SelectedItem = cm.Name;
            }
        }

        void cbTable_SelectedIndexChanged(object sender, EventArgs e)
        {
            var list = cbTable.Text;
            if (list == List) return;

            List = list;
            try
            {
                // A blank list gives the designer no fields. Errors while loading fields are
                // swallowed, leaving the designer's previous fields in place.
                caml.Fields = String.IsNullOrWhiteSpace(list) ? new ArrayList() : CamlEditor.GetListFields((SharePointSource)Component, ComponentMetadata, GetConnections());
            }
            catch
            {
            }

            // Views belong to a list, so any stored view is dropped when the list changes.
            View = String.Empty;
            InitViewsCombo();
            FireValidationChangedEvent();
        }

        void cbView_SelectedIndexChanged(object sender, EventArgs e)
        {
            var view = cbView.Text;
            if (view == View) return;

            View = view;
            FireValidationChangedEvent();
        }

        void chldbIncludeFolders_CheckedChanged(object sender, EventArgs e)
        {
            var includeHidden = chldbIncludeFolders.Checked;
            if (includeHidden == IncludeHidden) return;

            IncludeHidden = includeHidden;
            FireValidationChangedEvent();
        }

        void chbRetrieveQuery_CheckedChanged(object sender, EventArgs e)
        {
            var retrieveQuery = chbRetrieveQuery.Checked;
            var hasQuery = !String.IsNullOrWhiteSpace(Query);
            // Returns when the checkbox already agrees with the stored query. Unchecking clears
            // Query, so the query is lost, not just hidden.
            if (retrieveQuery == hasQuery) return;

            if (retrieveQuery)
            {
                // Row 3 is percent-sized, so a height of 100 gives it all remaining space.
                mainLayout.RowStyles[3].Height = 100;
                tlpCaml.Show();
                caml.Query = Query;
            }
            else
            {
                tlpCaml.Hide();
                mainLayout.RowStyles[3].Height = 0;
                Query = String.Empty;
            }
            FireValidationChangedEvent();
        }

        /// <summary>
        /// Parses and formats the designer's query, then writes the same text to the XML box and
        /// the Query property. This is the only place Query receives edited text.
        /// </summary>
        void caml_QueryChanged(object sender, EventArgs e)
        {
            XmlDocument xml = Utils.LoadXmlDocSafe(caml.Query);
            queryCached = Utils.FormatXml(xml);

            txeCaml.Text = queryCached;
            Query = queryCached;
        }

        void txeCaml_LostFocus(object sender, EventArgs e)
        {
            // Text edits reach the component only by being loaded into the designer, and only when
            // the text differs from what the designer last produced.
            if (txeCaml.Text != queryCached)
            {
                caml.Query = txeCaml.Text;
            }
        }

        void nudRowLimit_ValueChanged(object sender, EventArgs e)
        {
            // Compares the decimal spinner value with the stored int; equal values store nothing
            // and raise no validation.
            if (nudRowLimit.Value == BatchSize)
            {
                return;
            }
            BatchSize = (int)nudRowLimit.Value;
            FireValidationChangedEvent();
        }

        void cbIncludeData_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An index of -1, with no selection, never equals a state, but it matches no case in
            // SetIncludeDataState, so no flags change.
            int index = cbIncludeData.SelectedIndex;
            int state = GetIncludeDataState();

            if (index == state)
            {
                return;
            }
            SetIncludeDataState(index);
            FireValidationChangedEvent();
        }

        void InitConnectionsCombo()
        {
            cbConn.Items.Clear();
            cbConn.Items.AddRange(GetConnections(Res.Common.ConMgr_SHPPOINT));
        }

        void InitTablesCombo()
        {
            cbTable.Items.Clear();
            cbTable.Items.AddRange(GetTables(null));
            cbTable.Enabled = cbTable.Items.Count > 0;
        }

        void InitViewsCombo()
        {
            cbView.Items.Clear();

            // Views can be fetched only when both a connection and a list are known; otherwise the
            // combo is left empty and disabled.
            if (!String.IsNullOrWhiteSpace(Connection) && !String.IsNullOrWhiteSpace(List))
            {
                cbView.Items.AddRange(SharePointViewsEditor.GetViews((SharePointSource)Component, ComponentMetadata, GetConnections()).ToArray());
            }
            cbView.Enabled = cbView.Items.Count > 0;
        }

        /// <summary>
        /// Sets the query area's visibility from the stored query and loads the designer's fields;
        /// failures while loading fields are ignored.
        /// </summary>
        void SetupRetrieveQuery()
        {
            if (String.IsNullOrWhiteSpace(Query))
            {
                chbRetrieveQuery.Checked = false;
                tlpCaml.Hide();
                mainLayout.RowStyles[3].Height = 0;
            }
            else
            {
                chbRetrieveQuery.Checked = true;
                mainLayout.RowStyles[3].Height = 100;
                tlpCaml.Show();
                caml.Query = Query;
            }
            if (!String.IsNullOrWhiteSpace(Connection) && !String.IsNullOrWhiteSpace(List))
            {
                try
                {
                    caml.Fields = CamlEditor.GetListFields((SharePointSource)Component, ComponentMetadata, GetConnections());
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Encodes the flags as folders = 1 and deleted = 2. For example, deleted true and folders
        /// false give 2, and both true give 3.
        /// </summary>
        int GetIncludeDataState()
        {
            bool includeDeleted = IncludeDeleted;
            bool includeFolders = IncludeFolders;

            if (!includeDeleted && !includeFolders)
            {
                return 0;
            }
            if (!includeDeleted && includeFolders)
            {
                return 1;
            }
            if (includeDeleted && !includeFolders)
            {
                return 2;
            }
            return 3;
        }

        /// <summary>
        /// Inverse of GetIncludeDataState. Values outside 0 to 3 leave both flags unchanged.
        /// </summary>
        void SetIncludeDataState(int state)
        {
            switch (state)
            {
                case 0:
                    IncludeDeleted = false;
                    IncludeFolders = false;
                    break;
                case 1:
                    IncludeDeleted = false;
                    IncludeFolders = true;
                    break;
                case 2:
                    IncludeDeleted = true;
                    IncludeFolders = false;
                    break;
                case 3:
                    IncludeDeleted = true;
                    IncludeFolders = true;
                    break;
            }
        }

        void InitIncludeDataCombo()
        {
            // Item positions are the state indices used by GetIncludeDataState and
            // SetIncludeDataState, so the add order must stay in step with them.
            cbIncludeData.Items.Clear();
            cbIncludeData.Items.Add(Res.SpSource.IncludeDataNone);
            cbIncludeData.Items.Add(Res.SpSource.IncludeDataFolders);
            cbIncludeData.Items.Add(Res.SpSource.IncludeDataHidden);
            cbIncludeData.Items.Add(Res.SpSource.IncludeDataHiddenAndDeleted);
        }
    }
}
