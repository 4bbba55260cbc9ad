// Stand-in for the SSIS designer: the data-flow component editor frame, its pages and their events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace Microsoft.DataTransformationServices.DataFlowUI
{
    /// <summary>Outcome of a page's validation; the editors name the three outcomes in many ways.</summary>
    public enum PageValidationStatus
    {
        Valid = 0, Success = 0, OK = 0, Ok = 0, NoError = 0, NoErrors = 0, Complete = 0, Pass = 0, PassValidation = 0,
        Passed = 0, PageValid = 0, PageValidatedSuccessfully = 0, StatusOK = 0, VALIDATE_SUCCEEDED = 0, ValidOk = 0,
        ValidationOk = 0, ValidationSuccess = 0, ValidationSuccessKeepStatus = 0, NotValidated = 0, Undefined = 0,
        Warning = 1, FailButProceed = 1, Incomplete = 1,
        Error = 2, Fail = 2, FailNoProceed = 2, FailOnTab = 2, FailValidation = 2, Failed = 2, Failure = 2, FatalError = 2,
        Invalid = 2, VALIDATE_FAILED = 2, ValidationError = 2, ValidationFail = 2, ValidationFailed = 2, ValidationFailure = 2
    }

    public delegate void ValidationStateChangedEventHandler(object sender, EventArgs args);
    public delegate bool SavePageStateEventHandler(object sender, EventArgs args);

    /// <summary>A page of a component editor.</summary>
    public interface IDataFlowComponentPage
    {
        event ValidationStateChangedEventHandler ValidationStateChanged;
        void InitializePage(Control parentControl);
        void ShowPage();
        bool HidePage();
        PageValidationStatus ValidatePage(out string message);
        bool SavePage();
        void CancelPage();
    }

    /// <summary>A page that can save while it is not valid, and tell why it may not be left.</summary>
    public interface ISupportSaveInvalidState
    {
        bool HidePage(out string message);
        bool SavePage(bool pageIsValid, out string message);
    }

    /// <summary>A named data-flow object shown in a grid or list; Tag holds the object.</summary>
    public class DataFlowObject
    {
        public DataFlowObject() : this(string.Empty, null) { }
        public DataFlowObject(string name) : this(name, null) { }
        public DataFlowObject(string name, object tag)
        {
            Name = name;
            Tag = tag;
        }

        public string Name { get; set; }
        public object Tag { get; set; }
        public override string ToString() => Name;
    }

    public class GetErrorDispositionInputsAndOutputsEventArgs : EventArgs
    {
        public ArrayList InputsOutputs { get; set; }
    }

    public delegate void GetErrorDispositionInputsAndOutputsEventHandler(object sender, GetErrorDispositionInputsAndOutputsEventArgs args);

    public class GridColumnTooltipDataNeededEventArgs : EventArgs
    {
        public GridColumnTooltipDataNeededEventArgs(DataFlowObject column) { DataFlowColumn = column; }
        public DataFlowObject DataFlowColumn { get; }
        public string TooltipText { get; set; }
    }

    public delegate void GridColumnTooltipDataNeededEventHandler(object sender, GridColumnTooltipDataNeededEventArgs args);

    /// <summary>Base of the editors' pages: load, show, validate and save over the component.</summary>
    public class DataFlowComponentPage : UserControl, IDataFlowComponentPage, ISupportSaveInvalidState
    {
        bool loaded;

        public event ValidationStateChangedEventHandler ValidationStateChanged;
        public event SavePageStateEventHandler SavePageState;
        public event GridColumnTooltipDataNeededEventHandler GridColumnTooltipDataNeeded;
        public event GetInputsOutputsEventHandler GetInputs;
        public event GetColumnsEventHandler GetExternalColumns;
        public event GetColumnsEventHandler GetInternalColumns;
        public event GetMappedColumnsEventHandler GetMappedColumns;
        public event MapColumnsEventHandler MapColumns;
        public event UnmapColumnsEventHandler UnmapColumns;
        public event CanMapColumnsEventHandler CanMapColumns;

        /// <summary>The component's inputs, as the component's editor lists them.</summary>
        protected DataFlowObject[] LoadInputs()
        {
            var args = new GetInputsOutputsEventArgs();
            GetInputs?.Invoke(this, args);
            return args.Items ?? new DataFlowObject[0];
        }

        protected DataFlowObject[] LoadExternalColumns(int index)
        {
            var args = new GetColumnsEventArgs { Index = index };
            GetExternalColumns?.Invoke(this, args);
            return args.Columns ?? new DataFlowObject[0];
        }

        protected DataFlowObject[] LoadInternalColumns(int index)
        {
            var args = new GetColumnsEventArgs { Index = index };
            GetInternalColumns?.Invoke(this, args);
            return args.Columns ?? new DataFlowObject[0];
        }

        /// <summary>For each source column, the column it is mapped to (an empty object where none is).</summary>
        protected DataFlowObject[] LoadMappedColumns(int index, DataFlowObject[] sourceColumns)
        {
            var args = new GetMappedColumnsEventArgs { InputIndex = index, OutputIndex = index, SourceColumns = sourceColumns };
            GetMappedColumns?.Invoke(this, args);
            return args.MappedColumns ?? new DataFlowObject[sourceColumns.Length];
        }

        protected bool AskCanMapColumns(int sourceIndex, DataFlowObject sourceColumn, int destinationIndex, DataFlowObject destinationColumn)
        {
            return CanMapColumns == null || CanMapColumns(this, new MapColumnsEventArgs { SourceIndex = sourceIndex, SourceColumn = sourceColumn, DestinationIndex = destinationIndex, DestinationColumn = destinationColumn });
        }

        /// <summary>Asks the editor to map the two columns; false when it could not.</summary>
        protected bool DoMapColumns(int sourceIndex, DataFlowObject sourceColumn, int destinationIndex, DataFlowObject destinationColumn)
        {
            return MapColumns == null || MapColumns(this, new MapColumnsEventArgs { SourceIndex = sourceIndex, SourceColumn = sourceColumn, DestinationIndex = destinationIndex, DestinationColumn = destinationColumn });
        }

        protected void DoUnmapColumns(int sourceIndex, DataFlowObject sourceColumn, int destinationIndex, DataFlowObject destinationColumn)
        {
            UnmapColumns?.Invoke(this, new MapColumnsEventArgs { SourceIndex = sourceIndex, SourceColumn = sourceColumn, DestinationIndex = destinationIndex, DestinationColumn = destinationColumn });
        }

        public virtual void InitializePage(Control parentControl)
        {
            Dock = DockStyle.Fill;
            parentControl.Controls.Add(this);
            DoInitializePage();
        }

        protected virtual void DoInitializePage()
        {
            HookupHostEvents();
        }

        protected virtual void HookupHostEvents()
        {
        }

        /// <summary>Fills the page's controls from the component; runs when the page is first shown.</summary>
        protected virtual void LoadData()
        {
        }

        public virtual void ShowPage()
        {
            if (!loaded)
            {
                loaded = true;
                LoadData();
            }
            Visible = true;
        }

        public bool HidePage() => HidePage(out _);

        public bool HidePage(out string message)
        {
            bool ok = DoHidePage(out message);
            if (ok)
                Visible = false;
            return ok;
        }

        protected virtual bool DoHidePage(out string message)
        {
            message = null;
            return true;
        }

        public PageValidationStatus ValidatePage(out string message) => ValidatePageInternal(out message);

        protected virtual PageValidationStatus ValidatePageInternal(out string message)
        {
            message = null;
            return PageValidationStatus.Valid;
        }

        public bool SavePage() => SavePage(true, out _);

        public virtual bool SavePage(bool pageIsValid, out string message)
        {
            message = null;
            if (!loaded)
                return true;
            return SavePageInternal();
        }

        /// <summary>Asks the page's savers to write the page into the component.</summary>
        protected virtual bool SavePageInternal()
        {
            if (SavePageState == null)
                return true;
            foreach (SavePageStateEventHandler h in SavePageState.GetInvocationList())
                if (!h(this, EventArgs.Empty))
                    return false;
            return true;
        }

        public virtual void CancelPage()
        {
        }

        protected void FireValidationChangedEvent() => ValidationStateChanged?.Invoke(this, EventArgs.Empty);

        protected virtual void TooltipDataNeeded(GridColumnTooltipDataNeededEventArgs args) => GridColumnTooltipDataNeeded?.Invoke(this, args);

        protected virtual void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
        }

        protected void ClearError() => (ParentForm as DataFlowComponentForm)?.ShowError(null);

        protected virtual void ReportError(Exception e) => (ParentForm as DataFlowComponentForm)?.ShowError(e?.Message);
    }

    /// <summary>The frame of a component editor: tree of pages, error line, OK / Cancel.</summary>
    public partial class DataFlowComponentForm : DtsForm
    {
        readonly Panel outer;
        readonly Panel editor;
        readonly TreeView tree;
        readonly DialogErrorControl error;
        readonly List<IDataFlowComponentPage> pages = new List<IDataFlowComponentPage>();
        readonly Dictionary<Control, string> keywords = new Dictionary<Control, string>();
        IDataFlowComponentPage current;
        Rectangle bodyBounds = new Rectangle(16, 60, 612, 410);

        public DataFlowComponentForm()
        {
            ClientSize = new Size(640, 520);
            ShowInTaskbar = false;
            outer = new Panel { Name = "_outer_panel", Location = new Point(16, 60), Size = new Size(612, 410), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right };
            outer.LocationChanged += (s, e) => { if (outer.Parent == this) bodyBounds = outer.Bounds; };
            outer.SizeChanged += (s, e) => { if (outer.Parent == this) bodyBounds = outer.Bounds; };
            tree = new TreeView { Name = "_component_tree", Dock = DockStyle.Left, Width = 110, HideSelection = false };
            Splitter splitter = new Splitter { Name = "label3", Dock = DockStyle.Left, Width = 3 };
            editor = new Panel { Name = "_editor_panel", Dock = DockStyle.Fill };
            outer.Controls.Add(editor);
            outer.Controls.Add(splitter);
            outer.Controls.Add(tree);
            Label separator = new Label { Name = "SSISComponentConfigFrame_Separator", Location = new Point(12, 478), Size = new Size(620, 2), BorderStyle = BorderStyle.Fixed3D, Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right };
            error = new DialogErrorControl { Name = "_error_label", Location = new Point(12, 482), Size = new Size(440, 36), Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right };
            Button ok = new Button { Name = "_ok_button", Text = "OK", Location = new Point(470, 490), Size = new Size(75, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            Button cancel = new Button { Name = "_cancel_button", Text = "Cancel", Location = new Point(557, 490), Size = new Size(75, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, DialogResult = DialogResult.Cancel };
            Button available = new Button { Name = DataFlowComponentUIUtils.BUTTON_CONFIG, Visible = false, Location = new Point(12, 490), Size = new Size(26, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
            ok.Click += (s, e) => OnOK();
            cancel.Click += (s, e) => { foreach (var p in pages) p.CancelPage(); };
            AcceptButton = ok;
            CancelButton = cancel;
            tree.BeforeSelect += (s, e) =>
            {
                if (current != null && e.Node.Tag != current && !current.HidePage())
                    e.Cancel = true;
            };
            tree.AfterSelect += (s, e) => ShowPageOf(e.Node);
            Controls.AddRange(new Control[] { outer, separator, error, ok, cancel, available });
            Controls.Add(new ComponentTreePane(tree));
            outer.ParentChanged += (s, e) => KeepPagesInBody(outer);
        }

        /// <summary>
        /// An editor whose header takes the frame's outer panel (as the band beside its icon) gets the description there,
        /// while the tree and the pages stay in the body, in a panel of the same name and place that takes the old one's.
        /// </summary>
        void KeepPagesInBody(Panel moved)
        {
            if (moved.Parent == this || moved.Parent == null || !moved.Controls.Contains(editor))
                return;
            Panel body = new Panel { Name = moved.Name, Bounds = bodyBounds, Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right };
            Control[] parts = moved.Controls.Cast<Control>().ToArray();
            moved.Controls.Clear();
            body.Controls.AddRange(parts);
            Controls.Add(body);
            moved.Controls.Add(new Label { Name = "_description", Text = Description, Dock = DockStyle.Fill, AutoEllipsis = true });
        }

        /// <summary>Text shown above the pages.</summary>
        public string Description { get; set; }

        /// <summary>Whether the editor shows one page without its tree.</summary>
        public bool SinglePage
        {
            get => !tree.Visible;
            set => tree.Visible = !value;
        }

        /// <summary>Adds a page: a control, or an IDataFlowComponentPage (itself a control) as the editors hand either in.</summary>
        public void AddPage(string name, object pageObject)
        {
            Control page = (Control)pageObject;
            IDataFlowComponentPage p = page as IDataFlowComponentPage;
            TreeNode node = new TreeNode(name) { Tag = (object)p ?? page };
            tree.Nodes.Add(node);
            if (p != null)
            {
                pages.Add(p);
                p.InitializePage(editor);
            }
            else
            {
                page.Dock = DockStyle.Fill;
                editor.Controls.Add(page);
            }
            page.Visible = false;
        }

        public void AssociateF1Keyword(Control page, string keyword) => keywords[page] = keyword;

        internal void ShowError(string message) => error.Text = message ?? string.Empty;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (tree.Nodes.Count > 0 && tree.SelectedNode == null)
                tree.SelectedNode = tree.Nodes[0];
        }

        void ShowPageOf(TreeNode node)
        {
            foreach (Control c in editor.Controls)
                c.Visible = false;
            current = node.Tag as IDataFlowComponentPage;
            if (current != null)
                current.ShowPage();
            else if (node.Tag is Control c)
                c.Visible = true;
        }

        void OnOK()
        {
            foreach (var p in pages)
            {
                if (p.ValidatePage(out string msg) == PageValidationStatus.Error)
                {
                    ShowError(msg);
                    return;
                }
            }
            foreach (var p in pages)
            {
                if (!p.SavePage())
                    return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }

    /// <summary>The control that sets what a component does with error and truncation rows.</summary>
    public class ErrorDispositionControl : UserControl
    {
    }

    /// <summary>The page that sets the error rows of the component's inputs and outputs.</summary>
    public class ErrorDispositionPage : DataFlowComponentPage
    {
        public ErrorDispositionPage()
        {
            Panel content = new Panel { Name = "_content_panel", Dock = DockStyle.Fill };
            content.Controls.Add(new ErrorDispositionControl { Name = "m_disposition", Location = new Point(0, 0), Size = new Size(400, 300) });
            content.Controls.Add(new Button { Name = "_redirect_button", Text = "Redirect", Location = new Point(300, 310), Size = new Size(90, 23) });
            Controls.Add(content);
        }

        public event GetErrorDispositionInputsAndOutputsEventHandler GetErrorDispositionInputsAndOutputs;

        protected override void LoadData()
        {
            GetErrorDispositionInputsAndOutputs?.Invoke(this, new GetErrorDispositionInputsAndOutputsEventArgs());
        }
    }

    /// <summary>Names the editors share with the component editor frame.</summary>
    public static class DataFlowComponentUIUtils
    {
        /// <summary>The frame's button row control that editors place their own buttons beside.</summary>
        public const string BUTTON_CONFIG = "_available_button_panel";

        /// <summary>The main columns page of a source (its type name is the page's help keyword).</summary>
        public class CustomMainPageFSS : DataFlowSourceColumnsPage
        {
        }
    }
}
