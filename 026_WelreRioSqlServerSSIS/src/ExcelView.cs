/*
 * Provides the property-grid page that edits an Excel task inside its task host's designer.
 * OnInitialize wraps the host in an ExcelNode, whose LoadProps copies the task's settings into
 * fields, and then binds that node to the grid. OnCommit calls StoreProps to write the fields
 * back, and OnValidate checks the fields the chosen action needs. ExcelNode acts as its own type
 * descriptor, so the grid lists only the properties the current action uses, in a fixed order.
 * Many of those properties share three parameter slots and two result slots whose meaning depends
 * on the action, and changing the action clears them.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;

using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using DTSRuntimeWrap = Microsoft.SqlServer.Dts.Runtime.Wrapper;

using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataWarehouse.Controls;
using RuntimeConnection = Microsoft.SqlServer.Dts.Runtime;

using WelreRio.SqlServer.SSIS.Attributes;
#endregion

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Holds one property grid and one ExcelNode. The node exists only after OnInitialize has run,
    /// so OnCommit, OnValidate and explicit disposal all expect OnInitialize to have been called
    /// first.
    /// </summary>
    [HelpContext("http://www.vendor.example/ssis/excel-task")]
    internal class ExcelView : UserControl, IDTSTaskUIView, IDisposable
    {
        /// <summary>
        /// Created and laid out in InitializeComponent; its selected object is set to the node at
        /// the end of OnInitialize.
        /// </summary>
        private BasePropertyGrid propertyGridGeneral;

        /// <summary>
        /// Editable copy of the task's settings, built anew by each OnInitialize call and written
        /// back by OnCommit.
        /// </summary>
        private ExcelNode m_excelNode;

        /// <summary>
        /// Builds only the grid control; binding to a task host happens later, in OnInitialize.
        /// </summary>
        internal ExcelView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The unqualified Dispose call binds to the inherited public Component.Dispose, not to the
        /// explicit IDisposable.Dispose below, so finalization does not reach the node.
        /// </summary>
        ~ExcelView()
        {
            Dispose();
        }

        #region IDisposable Members

        /// <summary>
        /// Reached only through an IDisposable reference. It first runs the inherited disposal of
        /// the control and its designer components, then disposes the node, which must already have
        /// been created by OnInitialize.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
            m_excelNode.Dispose();
        }

        #endregion

        #region IDTSTaskUIView Members

        /// <summary>
        /// The taskHost argument is not read; the node already holds the host it was built from in
        /// OnInitialize, and StoreProps writes the grid's edits back to that host and its inner
        /// task.
        /// </summary>
        public virtual void OnCommit(object taskHost)
        {
            m_excelNode.StoreProps();
        }

        /// <summary>
        /// The steps run in a fixed order: check the host, build the node from it, load the task's
        /// values into the node, and only then give the node to the grid, so the grid's first read
        /// already sees loaded values.
        /// </summary>
        public void OnInitialize(
            IDTSTaskUIHost treeHost,
            TreeNode viewNode,
            object taskHost, object connections)
        {
            // A null host is rejected here, before the cast below could pass it on.
            if (taskHost == null)
            {
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
            }

            // A non-null object that is not a TaskHost fails this cast with InvalidCastException
            // rather than the argument exception below.
            TaskHost thTaskHost = (TaskHost)taskHost;
            // The inner object must be an ExcelTask, because LoadProps and StoreProps both cast
            // InnerObject to that type.
            if (thTaskHost.InnerObject as ExcelTask == null)
            {
                throw new ArgumentException(Res.Excel.MustInitializeToTask, "taskHost");
            }

            // The node's constructor also requires connections to be a connection service and the
            // host's site to supply a variable service, and throws if either is missing.
            m_excelNode = new ExcelNode(thTaskHost, connections);
            m_excelNode.LoadProps();
            // From here on the grid asks the node for its descriptors through GetProperties and
            // reads and writes values through its properties.
            propertyGridGeneral.LocalizableSelectedObject = m_excelNode;
        }

        /// <summary>
        /// Leaving the view is never blocked: both ref values are returned exactly as the caller
        /// passed them.
        /// </summary>
        public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
        {
        }

        /// <summary>
        /// Nothing is refreshed on selection; the grid stays bound to the same node.
        /// </summary>
        public void OnSelection()
        {
        }

        /// <summary>
        /// Checks run in order and the first one that fails sets both outputs and returns. When
        /// every check passes, bViewIsValid and reason are left as the caller passed them. Each
        /// check pairs an empty field with the actions that need it, so an empty field is accepted
        /// for actions that do not use it.
        /// </summary>
        public void OnValidate(ref bool bViewIsValid, ref string reason)
        {
            // Resolved once from the Action display name; see GetAction for how the name maps back
            // to the enum.
            ExcelTask.ActionTypes action = m_excelNode.GetAction();

            // Every action needs a connection, so this check comes before all others.
            if (String.IsNullOrEmpty(m_excelNode.ExcelConnection))
            {
                bViewIsValid = false;
                reason = Res.Excel.ConnectionInvalid;
                return;
            }
            // SourceStream and TargetStream read the same first parameter slot; each one is
            // checked only for its own action.
            if (String.IsNullOrEmpty(m_excelNode.SourceStream) && action == ExcelTask.ActionTypes.ActionLoad)
            {
                bViewIsValid = false;
                reason = Res.Excel.SourceInvalid;
                return;
            }
            if (String.IsNullOrEmpty(m_excelNode.TargetStream) && action == ExcelTask.ActionTypes.ActionSave)
            {
                bViewIsValid = false;
                reason = Res.Excel.TargetInvalid;
                return;
            }
            // ResultVariable reads the first result slot, and only GetSheets requires it at this
            // point.
            if (String.IsNullOrEmpty(m_excelNode.ResultVariable) && 
                action == ExcelTask.ActionTypes.ActionGetSheets)
            {
                bViewIsValid = false;
                reason = Res.Excel.ResultInvalid;
                return;
            }
            // Every action outside these four needs a sheet. Rename keeps its old name in the same
            // worksheet slot, so a Rename with an empty OldName fails here with the worksheet
            // reason. Example: action Rename, OldName empty, NewName set, so this check fails
            // before the new-name check is reached.
            if (String.IsNullOrEmpty(m_excelNode.Worksheet) &&
                action != ExcelTask.ActionTypes.ActionLoad &&
                action != ExcelTask.ActionTypes.ActionSave &&
                action != ExcelTask.ActionTypes.ActionGetSheets &&
                action != ExcelTask.ActionTypes.ActionSetPwd)
            {
                bViewIsValid = false;
                reason = Res.Excel.WorksheetInvalid;
                return;
            }
            // For Rename the new name is held in the first parameter slot.
            if (String.IsNullOrEmpty(m_excelNode.NewName) &&
                 action == ExcelTask.ActionTypes.ActionRename)
            {
                bViewIsValid = false;
                reason = Res.Excel.NewNameInvalid;
                return;
            }
            // For Find and SheetVisible the first parameter slot holds the value, either literal
            // text or a variable name, and it must not be empty in either mode.
            if (String.IsNullOrEmpty(m_excelNode.Value) &&
                (action == ExcelTask.ActionTypes.ActionFind ||
                action == ExcelTask.ActionTypes.ActionSheetVisible))
            {
                bViewIsValid = false;
                reason = Res.Excel.ValueInvalid;
                return;
            }
            // For Replace the old value is held in the first parameter slot.
            if (String.IsNullOrEmpty(m_excelNode.OldValue) &&
                action == ExcelTask.ActionTypes.ActionReplace)
            {
                bViewIsValid = false;
                reason = Res.Excel.OldValueInvalid;
                return;
            }
        }

        #endregion

        /// <summary>
        /// The designer container is disposed only on explicit disposal; when disposing is false
        /// only the base class runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds a single property grid that fills the control, groups properties by category and
        /// shows its toolbar. Layout is suspended while the grid's settings are applied and resumed
        /// once at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode =
                System.Windows.Forms.AutoScaleMode.Font;

            this.propertyGridGeneral = new BasePropertyGrid();
            this.SuspendLayout();

            this.propertyGridGeneral.CommandsVisibleIfAvailable = false;
            this.propertyGridGeneral.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGridGeneral.LocalizableSelectedObject = null;
            this.propertyGridGeneral.Location = new System.Drawing.Point(0, 0);
            this.propertyGridGeneral.Name = "propertyGridGeneral";
            this.propertyGridGeneral.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGridGeneral.Size = new System.Drawing.Size(357, 376);
            this.propertyGridGeneral.TabIndex = 0;
            this.propertyGridGeneral.ToolbarVisible = true;
            this.Controls.Add(this.propertyGridGeneral);

            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ExcelView";
            this.Size = new System.Drawing.Size(357, 376);
            this.ResumeLayout(false);

        }

        #endregion

        #region ExcelNode class

        /// <summary>
        /// Display names for the actions, indexed by the numeric value of ExcelTask.ActionTypes.
        /// LoadProps reads entry (int)et.Action, and GetAction casts a name's position back to the
        /// enum, so entry k must be the name of enum value k. Example: if Action holds the third
        /// entry, GetAction returns (ActionTypes)2.
        /// </summary>
        static private string[] ActionTypesString = new string[]
        {
            Res.Excel.ActionLoad,
            Res.Excel.ActionSave,
            Res.Excel.ActionGetSheets,
            Res.Excel.ActionNew ,
            Res.Excel.ActionRename,
            Res.Excel.ActionDelete,
            Res.Excel.ActionClear,
            Res.Excel.ActionDeleteCols,
            Res.Excel.ActionDeleteRows,
            Res.Excel.ActionFind,
            Res.Excel.ActionReplace,
            Res.Excel.ActionSetPwd,
            Res.Excel.ActionGetCell,
            Res.Excel.ActionSetCell,
            Res.Excel.ActionSheetVisible
        };

        /// <summary>
        /// Editable copy of one task's settings. The parameter fields are generic slots whose
        /// meaning depends on the action. For Find and SetCell the first slot is the value, the
        /// second the start column and the third the start row. For DeleteCols the first slot is
        /// the start column and the second the count. Each slot holds text, either a literal or a
        /// variable name, and has its own is-variable flag.
        /// </summary>
        [SortProperties( new string[]{
            "Name", "Description",

            // General
            "StopOnFailure", "Action", "ExcelConnection", 

            "SaveAtEnd", "ResultVariable", "IncludeHidden",

            // Load / Save
            "SourceStream", "TargetStream",

            // Group
            "IsWorksheetVariable", "WorksheetVariable", "Worksheet",

            "IsOldNameVariable", "OldNameVariable", "OldName",
            "IsNewNameVariable", "NewNameVariable", "NewName",
            "IsValueVariable", "ValueVariable", "Value",
            "IsStartColumnVariable", "StartColumnVariable", "StartColumn",
            "IsStartRowVariable", "StartRowVariable", "StartRow",
            "IsCountVariable", "CountVariable", "Count",

            "FoundColumnVariable", "FoundRowVariable",

            "IsOldValueVariable", "OldValueVariable", "OldValue",
            "IsNewValueVariable", "NewValueVariable", "NewValue",
            "ReplaceCountVariable",

            "IsOpenPasswordVariable", "OpenPasswordVariable", "OpenPassword",
            "IsModifyPasswordVariable", "ModifyPasswordVariable", "ModifyPassword"
        })]
        internal class ExcelNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
        {
            private string m_name;
            private string m_description;
            // Defaults that apply only until LoadProps overwrites them from the task.
            private bool m_stopOnFail = true;

            // Holds a display name from ActionTypesString, not the enum value; GetAction converts
            // it. It is null until LoadProps assigns it.
            private string m_action;
            // Empty means no connection has been chosen; OnValidate and GetSheets both reject that
            // state.
            private string m_excelConnection = string.Empty;
            bool m_saveAtEnd = true;

            // Also backs IsOldNameVariable, because Rename stores its old name in the worksheet
            // slot.
            bool m_isWorksheetVar = false;
            private string m_worksheet = string.Empty;

            // Is-variable flags for the three parameter slots. Every property pair that uses a
            // slot also uses its flag, and toggling a flag through a property clears that slot.
            bool m_isParam1Var = false;
            bool m_isParam2Var = false;
            bool m_isParam3Var = false;

            // Generic parameter slots kept as strings, numbers and booleans included. For example,
            // StartColumn 3 is stored as "3" and IncludeHidden as "True" or "False".
            private string m_param1 = string.Empty;
            private string m_param2 = string.Empty;
            private string m_param3 = string.Empty;

            // Result slots. The first serves ResultVariable, FoundColumnVariable and
            // ReplaceCountVariable; the second serves FoundRowVariable.
            private string m_result1 = string.Empty;
            private string m_result2 = string.Empty;

            // The host being edited: LoadProps reads from it and StoreProps writes to it.
            private TaskHost m_taskHost;
            // Used by GetSheets to look up the connection manager that ExcelConnection names.
            private IDtsConnectionService m_connService;
            // Required at construction; the constructor throws if the host's site cannot supply
            // it.
            private IDtsVariableService m_varService;
            // Sheet names from the last successful GetSheets call; null means they have not been
            // fetched yet. A change of connection clears it.
            private string[] m_sheetCache;

            // Fails at once if either designer service is missing, so that later members can use
            // both services without null checks.
            public ExcelNode(TaskHost taskHost, object connections)
            {
                m_taskHost = taskHost;

                // A direct cast, so null passes through it and is caught by the check below, while
                // an object of another type throws InvalidCastException.
                IDtsConnectionService connService =
                    (IDtsConnectionService)connections;
                if (connService == null)
                {
                    throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
                }
                m_connService = connService;

                // The variable service comes from the host's site, not from the connections
                // argument.
                m_varService =
                    taskHost.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
                if (m_varService == null)
                {
                    throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsVariableService"));
                }
            }

            // Calls the empty Dispose below, so finalization has no work to do.
            ~ExcelNode()
            {
                Dispose();
            }

            // Order matters here. The ExcelConnection and IsWorksheetVariable setters clear the
            // worksheet, and the Action setter also clears every parameter and result slot, so all
            // three are assigned before Worksheet and the slots. Moving any of them later would
            // blank values that had just been loaded.
            public void LoadProps()
            {
                Name = m_taskHost.Name;
                Description = m_taskHost.Description;

                ExcelTask et = (ExcelTask)m_taskHost.InnerObject;
                ExcelConnection = et.ExcelConnection;
                StopOnFailure = et.StopOnFailure;
                // Converts the stored enum to its display name by index; an enum value outside the
                // array's range throws IndexOutOfRangeException.
                Action = ActionTypesString[(int)et.Action];
                SaveAtEnd = et.SaveAtEnd;
                IsWorksheetVariable = et.IsWorksheetVariable;
                Worksheet = et.Worksheet;

                // Flags and slots are written straight to the fields, bypassing the property
                // setters that would clear them.
                m_isParam1Var = et.IsParameter1Variable;
                m_param1 = et.Parameter1;

                m_isParam2Var = et.IsParameter2Variable;
                m_param2 = et.Parameter2;

                m_isParam3Var = et.IsParameter3Variable;
                m_param3 = et.Parameter3;

                m_result1 = et.Result1;
                m_result2 = et.Result2;
            }

            // Writes every slot back whatever the action, including slots the current action does
            // not use. Those slots were cleared when the action last changed, and getters such as
            // StartColumn and Count may have stored defaults like "1" or "0" while the grid
            // displayed them.
            public void StoreProps()
            {
                m_taskHost.Name = Name;
                m_taskHost.Description = Description;

                ExcelTask et = (ExcelTask)m_taskHost.InnerObject;
                et.ExcelConnection = ExcelConnection;
                et.StopOnFailure = StopOnFailure;
                // Turns the display name back into the enum value; see GetAction for a name that
                // is not found.
                et.Action = GetAction();
                et.SaveAtEnd = SaveAtEnd;
                et.IsWorksheetVariable = IsWorksheetVariable;
                et.Worksheet = Worksheet;

                et.IsParameter1Variable = m_isParam1Var;
                et.Parameter1 = m_param1;

                et.IsParameter2Variable = m_isParam2Var;
                et.Parameter2 = m_param2;

                et.IsParameter3Variable = m_isParam3Var;
                et.Parameter3 = m_param3;

                et.Result1 = m_result1;
                et.Result2 = m_result2;
            }

            // Linear search of ActionTypesString by exact string equality. Example: if Action
            // equals the second entry, n is 1 and the result is (ActionTypes)1. If Action is null
            // or matches no entry, FindIndex returns -1 and the cast yields an enum value that no
            // case label in this class matches.
            public ExcelTask.ActionTypes GetAction()
            {
                int n = Array.FindIndex<string>(
                    ActionTypesString, item => item == Action);
                return (ExcelTask.ActionTypes)n;
            }

            // The node holds no resources of its own, so there is nothing to release.
            public void Dispose()
            {
            }

            #region ICustomTypeDescriptor Members

            // Every member of this interface except GetProperties and GetPropertyOwner defers to
            // TypeDescriptor with noCustomTypeDesc set to true. That flag makes TypeDescriptor
            // read the class's declared metadata instead of calling back into this descriptor,
            // which would otherwise recurse without end.
            public AttributeCollection GetAttributes()
            {
                return TypeDescriptor.GetAttributes(this, true);
            }

            public string GetClassName()
            {
                return TypeDescriptor.GetClassName(this, true);
            }

            public string GetComponentName()
            {
                return TypeDescriptor.GetComponentName(this, true);
            }

            public TypeConverter GetConverter()
            {
                return TypeDescriptor.GetConverter(this, true);
            }

            public EventDescriptor GetDefaultEvent()
            {
                return TypeDescriptor.GetDefaultEvent(this, true);
            }

            public PropertyDescriptor GetDefaultProperty()
            {
                return TypeDescriptor.GetDefaultProperty(this, true);
            }

            public object GetEditor(Type editorBaseType)
            {
                return TypeDescriptor.GetEditor(this, editorBaseType, true);
            }

            public EventDescriptorCollection GetEvents(Attribute[] attributes)
            {
                return TypeDescriptor.GetEvents(this, attributes, true);
            }

            public EventDescriptorCollection GetEvents()
            {
                return TypeDescriptor.GetEvents(this, true);
            }

            // Builds the visible set by hand. It starts from all declared properties that match
            // the attributes, adds the five shared ones, and then adds only those the current
            // action uses. For each parameter it picks either the literal property or the variable
            // property, according to the matching is-variable flag. The returned collection keeps
            // the order in which descriptors were added.
            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                // With noCustomTypeDesc set to true this returns the class's declared properties
                // instead of calling this method again.
                PropertyDescriptorCollection pdc =
                    TypeDescriptor.GetProperties(this, attributes, true);

                ArrayList l = new ArrayList();

                // Find is called with ignoreCase false and returns null for a name that is not
                // found, so renaming a property also requires changing its string in this method.
                l.Add(pdc.Find("Name", false));
                l.Add(pdc.Find("Description", false));

                l.Add(pdc.Find("StopOnFailure", false));
                l.Add(pdc.Find("Action", false));
                l.Add(pdc.Find("ExcelConnection", false));

                // An action with no case here, including the -1 from an unmatched name, shows only
                // the five properties above.
                switch (GetAction())
                {
                    case ExcelTask.ActionTypes.ActionLoad:
                        l.Add(pdc.Find("SourceStream", false));
                        break;

                    case ExcelTask.ActionTypes.ActionSave:
                        l.Add(pdc.Find("TargetStream", false));
                        break;

                    // Both properties shown for GetSheets live in shared storage: ResultVariable
                    // in the first result slot and IncludeHidden in the first parameter slot.
                    case ExcelTask.ActionTypes.ActionGetSheets:
                        l.Add(pdc.Find("ResultVariable", false));
                        l.Add(pdc.Find("IncludeHidden", false));
                        break;

                    // These three actions need only a sheet, given either as a name or through a
                    // variable.
                    case ExcelTask.ActionTypes.ActionNew:
                    case ExcelTask.ActionTypes.ActionDelete:
                    case ExcelTask.ActionTypes.ActionClear:
                        l.Add(pdc.Find("SaveAtEnd", false));
                        l.Add(pdc.Find("IsWorksheetVariable", false));
                        // Only one property of the pair is shown. IsWorksheetVariable carries
                        // RefreshProperties.All, so toggling it makes the grid call this method
                        // again and swap the pair.
                        l.Add(IsWorksheetVariable ?
                            pdc.Find("WorksheetVariable", false) :
                            pdc.Find("Worksheet", false));
                        break;

                    // Rename shows OldName in place of Worksheet; both use the worksheet slot and
                    // its flag.
                    case ExcelTask.ActionTypes.ActionRename:
                        l.Add(pdc.Find("SaveAtEnd", false));
                        l.Add(pdc.Find("IsOldNameVariable", false));
                        l.Add(IsOldNameVariable ?
                            pdc.Find("OldNameVariable", false) :
                            pdc.Find("OldName", false));
                        l.Add(pdc.Find("IsNewNameVariable", false));
                        l.Add(IsNewNameVariable ?
                            pdc.Find("NewNameVariable", false) :
                            pdc.Find("NewName", false));
                        break;

                    // Slot use for DeleteCols: start column in the first slot and count in the
                    // second, each with its own flag.
                    case ExcelTask.ActionTypes.ActionDeleteCols:
                        l.Add(pdc.Find("SaveAtEnd", false));
                        l.Add(pdc.Find("IsWorksheetVariable", false));
                        l.Add(IsWorksheetVariable ?
                            pdc.Find("WorksheetVariable", false) :
                            pdc.Find("Worksheet", false));
                        l.Add(pdc.Find("IsStartColumnVariable", false));
                        l.Add(IsStartColumnVariable ?
                            pdc.Find("StartColumnVariable", false) :
                            pdc.Find("StartColumn", false));
                        l.Add(pdc.Find("IsCountVariable", false));
                        l.Add(IsCountVariable ?
                            pdc.Find("CountVariable", false) :
                            pdc.Find("Count", false));
                        break;

                    // Same layout as DeleteCols, with the start row in the first slot instead of
                    // the start column.
                    case ExcelTask.ActionTypes.ActionDeleteRows:
                        l.Add(pdc.Find("SaveAtEnd", false));
                        l.Add(pdc.Find("IsWorksheetVariable", false));
                        l.Add(IsWorksheetVariable ?
                            pdc.Find("WorksheetVariable", false) :
                            pdc.Find("Worksheet", false));
                        l.Add(pdc.Find("IsStartRowVariable", false));
                        l.Add(IsStartRowVariable ?
                            pdc.Find("StartRowVariable", false) :
                            pdc.Find("StartRow", false));
                        l.Add(pdc.Find("IsCountVariable", false));
                        l.Add(IsCountVariable ?
                            pdc.Find("CountVariable", false) :
                            pdc.Find("Count", false));
                        break;

                    // Find uses all three parameter slots (value, start column, start row) and
                    // both result slots to receive where a match was found. Unlike the actions
                    // that change the workbook, it does not show SaveAtEnd.
                    case ExcelTask.ActionTypes.ActionFind:
                        l.Add(pdc.Find("IsWorksheetVariable", false));
                        l.Add(IsWorksheetVariable ?
                            pdc.Find("WorksheetVariable", false) :
                            pdc.Find("Worksheet", false));
                        l.Add(pdc.Find("IsValueVariable", false));
                        l.Add(IsValueVariable ?
                            pdc.Find("ValueVariable", false) :
                            pdc.Find("Value", false));
                        l.Add(pdc.Find("IsStartColumnVariable", false));
                        l.Add(IsStartColumnVariable ?
                            pdc.Find("StartColumnVariable", false) :
                            pdc.Find("StartColumn", false));
                        l.Add(pdc.Find("IsStartRowVariable", false));
                        l.Add(IsStartRowVariable ?
                            pdc.Find("StartRowVariable", false) :
                            pdc.Find("StartRow", false));
                        l.Add(pdc.Find("FoundColumnVariable", false));
                        l.Add(pdc.Find("FoundRowVariable", false));
                        break;

                    // The old and new values take the first and second slots, and the replacement
                    // count goes to the first result slot.
                    case ExcelTask.ActionTypes.ActionReplace:
                        l.Add(pdc.Find("SaveAtEnd", false));
                        l.Add(pdc.Find("IsWorksheetVariable", false));
                        l.Add(IsWorksheetVariable ?
                            pdc.Find("WorksheetVariable", false) :
                            pdc.Find("Worksheet", false));
                        l.Add(pdc.Find("IsOldValueVariable", false));
                        l.Add(IsOldValueVariable ?
                            pdc.Find("OldValueVariable", false) :
                            pdc.Find("OldValue", false));
                        l.Add(pdc.Find("IsNewValueVariable", false));
                        l.Add(IsNewValueVariable ?
                            pdc.Find("NewValueVariable", false) :
                            pdc.Find("NewValue", false));
                        l.Add(pdc.Find("ReplaceCountVariable", false));
                        break;

                    // The passwords take the first and second slots. PasswordPropertyText on the
                    // literal properties masks them in the grid.
                    case ExcelTask.ActionTypes.ActionSetPwd:
                        l.Add(pdc.Find("SaveAtEnd", false));
                        l.Add(pdc.Find("IsOpenPasswordVariable", false));
                        l.Add(IsOpenPasswordVariable ?
                            pdc.Find("OpenPasswordVariable", false) :
                            pdc.Find("OpenPassword", false));
                        l.Add(pdc.Find("IsModifyPasswordVariable", false));
                        l.Add(IsModifyPasswordVariable ?
                            pdc.Find("ModifyPasswordVariable", false) :
                            pdc.Find("ModifyPassword", false));
                        break;

                    // GetCell returns its value through ResultVariable, with the start column in
                    // the first slot and the start row in the second.
                    case ExcelTask.ActionTypes.ActionGetCell:
                        l.Add(pdc.Find("ResultVariable", false));
                        l.Add(pdc.Find("IsWorksheetVariable", false));
                        l.Add(IsWorksheetVariable ?
                            pdc.Find("WorksheetVariable", false) :
                            pdc.Find("Worksheet", false));
                        l.Add(pdc.Find("IsStartColumnVariable", false));
                        l.Add(IsStartColumnVariable ?
                            pdc.Find("StartColumnVariable", false) :
                            pdc.Find("StartColumn", false));
                        l.Add(pdc.Find("IsStartRowVariable", false));
                        l.Add(IsStartRowVariable ?
                            pdc.Find("StartRowVariable", false) :
                            pdc.Find("StartRow", false));
                        break;

                    // Same slot layout as Find: value, start column, start row.
                    case ExcelTask.ActionTypes.ActionSetCell:
                        l.Add(pdc.Find("SaveAtEnd", false));
                        l.Add(pdc.Find("IsWorksheetVariable", false));
                        l.Add(IsWorksheetVariable ?
                            pdc.Find("WorksheetVariable", false) :
                            pdc.Find("Worksheet", false));
                        l.Add(pdc.Find("IsValueVariable", false));
                        l.Add(IsValueVariable ?
                            pdc.Find("ValueVariable", false) :
                            pdc.Find("Value", false));
                        l.Add(pdc.Find("IsStartColumnVariable", false));
                        l.Add(IsStartColumnVariable ?
                            pdc.Find("StartColumnVariable", false) :
                            pdc.Find("StartColumn", false));
                        l.Add(pdc.Find("IsStartRowVariable", false));
                        l.Add(IsStartRowVariable ?
                            pdc.Find("StartRowVariable", false) :
                            pdc.Find("StartRow", false));
                        break;

                     // SheetVisible keeps Value in the first slot.
                     case ExcelTask.ActionTypes.ActionSheetVisible:
                        l.Add(pdc.Find("SaveAtEnd", false));
                        l.Add(pdc.Find("IsWorksheetVariable", false));
                        l.Add(IsWorksheetVariable ?
                            pdc.Find("WorksheetVariable", false) :
                            pdc.Find("Worksheet", false));
                        l.Add(pdc.Find("IsValueVariable", false));
                        l.Add(IsValueVariable ?
                            pdc.Find("ValueVariable", false) :
                            pdc.Find("Value", false));
                        break;
                }

                // ToArray with an element type builds the typed PropertyDescriptor array that the
                // collection constructor takes.
                PropertyDescriptor[] rgPdc =
                    (PropertyDescriptor[])l.ToArray(typeof(PropertyDescriptor));

                return new PropertyDescriptorCollection(rgPdc);
            }

            // An empty attribute array applies no filter, so every declared property is a
            // candidate.
            public PropertyDescriptorCollection GetProperties()
            {
                return GetProperties(new Attribute[] { });
            }

            // Every descriptor comes from this class, so this instance owns all of them.
            public object GetPropertyOwner(PropertyDescriptor pd)
            {
                return this;
            }

            #endregion

            // Copied to and from the task host's Name, not from a property of the task itself.
            [LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
            [LocalizablePropertyDescription(typeof(Res.Common), "NameDescription")]
            public string Name
            {
                get { return m_name; }
                set { m_name = value; }
            }

            [LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
            [LocalizablePropertyDescription(typeof(Res.Common), "DescDescription")]
            public string Description
            {
                get { return m_description; }
                set { m_description = value; }
            }

            [LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "StopOnFailDescription")]
            public bool StopOnFailure
            {
                get { return m_stopOnFail; }
                set { m_stopOnFail = value; }
            }

            // The List attribute names GetActionTypes as the source of choices.
            // RefreshProperties.All makes the grid rebuild its property set after a change, so the
            // per-action layout from GetProperties appears at once.
            [List("GetActionTypes")]
            [LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "ActionDescription")]
            [RefreshProperties(RefreshProperties.All)]
            [Editor(typeof(ListEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(ListConverter))]
            public string Action
            {
                get { return m_action; }
                // Switching actions clears the worksheet and every parameter and result slot,
                // because each action gives those slots a different meaning. Example: a start
                // column "3" entered for DeleteCols would otherwise turn up as the Value for Find.
                // The is-variable flags are not reset, and assigning the same action again changes
                // nothing.
                set
                {
                    if (m_action != value)
                    {
                        m_action = value;
                        Worksheet = String.Empty;
                        m_param1 = string.Empty;
                        m_param2 = string.Empty;
                        m_param3 = string.Empty;

                        m_result1 = String.Empty;
                        m_result2 = String.Empty;
                    }
                }
            }

            [LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "SaveAtEndDescription")]
            public bool SaveAtEnd
            {
                get { return m_saveAtEnd; }
                set { m_saveAtEnd = value; }
            }

            // The Connection attribute names ExcelConnectionType, whose single type string limits
            // which connections are offered.
            [LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "ExcelConnectionDescription")]
            [Connection("ExcelConnectionType")]
            [TypeConverter(typeof(ConnectionEditor))]
            public string ExcelConnection
            {
                get { return m_excelConnection; }
                // A new connection clears the cached sheet list and the chosen sheet, so the next
                // GetSheets call reads from the new connection. Assigning the same value again
                // keeps both.
                set
                {
                    if (m_excelConnection != value)
                    {
                        m_excelConnection = value;
                        m_sheetCache = null;
                        Worksheet = String.Empty;
                    }
                }
            }

            // Kept in the first result slot, which FoundColumnVariable and ReplaceCountVariable
            // also use.
            [LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "ResultDescription")]
            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string ResultVariable
            {
                get { return m_result1; }
                set { m_result1 = value; }
            }

            // SourceStream and TargetStream both use the first parameter slot; GetProperties shows
            // one or the other depending on whether the action is Load or Save.
            [LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "SourceVarDescription")]
            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string SourceStream
            {
                get { return m_param1; }
                set { m_param1 = value; }
            }

            [LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "TargetVarDescription")]
            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string TargetStream
            {
                get { return m_param1; }
                set { m_param1 = value; }
            }

            // Switching between a literal sheet and a variable clears the worksheet slot, so a
            // sheet name is never read as a variable name, nor the reverse.
            [NonEssential]
            [LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "IsWorksheetDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsWorksheetVariable
            {
                get { return m_isWorksheetVar; }
                set
                {
                    if (m_isWorksheetVar != value)
                    {
                        m_isWorksheetVar = value;
                        Worksheet = String.Empty;
                    }
                }
            }

            // The List attribute names GetSheets as the source of sheet names for this property.
            [LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "WorksheetDescription")]
            [Editor(typeof(ListEditor), typeof(UITypeEditor))]
            [List("GetSheets", false, true)]
            [TypeConverter(typeof(ListConverter))]
            public string Worksheet
            {
                get { return m_worksheet; }
                set { m_worksheet = value; }
            }

            // A second view of the worksheet slot, shown instead of Worksheet when
            // IsWorksheetVariable is set.
            [LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "WorksheetVarDescription")]
            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string WorksheetVariable
            {
                get { return Worksheet; }
                set { Worksheet = value; }
            }

            // Uses the same flag and slot as IsWorksheetVariable, because Rename keeps its old
            // name where other actions keep the sheet. This setter clears the field directly
            // rather than through Worksheet.
            [NonEssential]
            [LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "IsOldNameDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsOldNameVariable
            {
                get { return m_isWorksheetVar; }
                set
                {
                    if (m_isWorksheetVar != value)
                    {
                        m_isWorksheetVar = value;
                        m_worksheet = string.Empty;
                    }
                }
            }

            // Same storage as Worksheet, with the same sheet list as its choices.
            [LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "OldNameDescription")]
            [Editor(typeof(ListEditor), typeof(UITypeEditor))]
            [List("GetSheets", false, true)]
            [TypeConverter(typeof(ListConverter))]
            public string OldName
            {
                get { return m_worksheet; }
                set { m_worksheet = value; }
            }

            [LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "OldNameVarDescription")]
            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string OldNameVariable
            {
                get { return OldName; }
                set { OldName = value; }
            }

            // Flag for the first parameter slot, shared with IsValueVariable, IsOldValueVariable
            // and IsOpenPasswordVariable; GetProperties shows at most one of them for any action.
            [NonEssential]
            [LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "IsNewNameDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsNewNameVariable
            {
                get { return m_isParam1Var; }
                set
                {
                    if (m_isParam1Var != value)
                    {
                        m_isParam1Var = value;
                        m_param1 = String.Empty;
                    }
                }
            }

            // The first parameter slot, entered as text with no list of choices.
            [LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "NewNameDescription")]
            public string NewName
            {
                get { return m_param1; }
                set { m_param1 = value; }
            }

            [LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "NewNameVarDescription")]
            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string NewNameVariable
            {
                get { return NewName; }
                set { NewName = value; }
            }

            // Same flag and slot as IsNewNameVariable, used by Find, SetCell and SheetVisible.
            [NonEssential]
            [LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "IsValueDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsValueVariable
            {
                get { return m_isParam1Var; }
                set
                {
                    if (m_isParam1Var != value)
                    {
                        m_isParam1Var = value;
                        m_param1 = String.Empty;
                    }
                }
            }

            // The first parameter slot: a literal for Find, SetCell and SheetVisible.
            [LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "ValueDescription")]
            public string Value
            {
                get { return m_param1; }
                set { m_param1 = value; }
            }

            [LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "ValueVarDescription")]
            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string ValueVariable
            {
                get { return Value; }
                set { Value = value; }
            }

            // The flag depends on the action because the start column sits in different slots: the
            // first for DeleteCols and GetCell, the second for Find and SetCell. For any other
            // action the getter reports false and the setter does nothing.
            [NonEssential]
            [LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "IsStartColDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsStartColumnVariable
            {
                get
                {
                    bool b = false;
                    switch (GetAction())
                    {
                        case ExcelTask.ActionTypes.ActionDeleteCols:
                        case ExcelTask.ActionTypes.ActionGetCell:
                            b = m_isParam1Var;
                            break;

                        case ExcelTask.ActionTypes.ActionFind:
                        case ExcelTask.ActionTypes.ActionSetCell:
                            b = m_isParam2Var;
                            break;
                    }
                    return b;
                }
                set
                {
                    switch (GetAction())
                    {
                        case ExcelTask.ActionTypes.ActionDeleteCols:
                        case ExcelTask.ActionTypes.ActionGetCell:
                            if (m_isParam1Var != value)
                            {
                                m_isParam1Var = value;
                                m_param1 = String.Empty;
                            }
                            break;

                        case ExcelTask.ActionTypes.ActionFind:
                        case ExcelTask.ActionTypes.ActionSetCell:
                            if (m_isParam2Var != value)
                            {
                                m_isParam2Var = value;
                                m_param2 = String.Empty;
                            }
                            break;
                    }
                }
            }

            // Kept as text in the slot that the action selects and converted with Convert.ToInt32.
            // Reading an empty slot first writes "1" into it, so merely showing the property sets
            // a default that StoreProps later saves. Example: for Find with an empty second slot,
            // the getter stores "1" and returns 1.
            [LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "StartColDescription")]
            public int StartColumn
            {
                get
                {
                    string s = string.Empty;
                    switch (GetAction())
                    {
                        case ExcelTask.ActionTypes.ActionDeleteCols:
                        case ExcelTask.ActionTypes.ActionGetCell:
                            if (string.IsNullOrEmpty(m_param1))
                            {
                                m_param1 = "1";
                            }
                            s = m_param1;
                            break;

                        case ExcelTask.ActionTypes.ActionFind:
                        case ExcelTask.ActionTypes.ActionSetCell:
                            if (string.IsNullOrEmpty(m_param2))
                            {
                                m_param2 = "1";
                            }
                            s = m_param2;
                            break;
                    }
                    // Convert.ToInt32 throws FormatException if the slot holds text that is not a
                    // number.
                    return Convert.ToInt32(s);
                }
                // Writes the number back as text to the same slot the getter uses; for any other
                // action the value is dropped.
                set
                {
                    switch (GetAction())
                    {
                        case ExcelTask.ActionTypes.ActionDeleteCols:
                        case ExcelTask.ActionTypes.ActionGetCell:
                            m_param1 = value.ToString();
                            break;

                        case ExcelTask.ActionTypes.ActionFind:
                        case ExcelTask.ActionTypes.ActionSetCell:
                            m_param2 = value.ToString();
                            break;
                    }
                }
            }

            // Reads and writes the same slot as StartColumn, but as a raw variable name, with no
            // numeric conversion and no default.
            [LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "StartColVarDescription")]
            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string StartColumnVariable
            {
                get
                {
                    string s = string.Empty;
                    switch (GetAction())
                    {
                        case ExcelTask.ActionTypes.ActionDeleteCols:
                        case ExcelTask.ActionTypes.ActionGetCell:
                            s = m_param1;
                            break;

                        case ExcelTask.ActionTypes.ActionFind:
                        case ExcelTask.ActionTypes.ActionSetCell:
                            s = m_param2;
                            break;
                    }
                    return s;
                }
                set
                {
                    switch (GetAction())
                    {
                        case ExcelTask.ActionTypes.ActionDeleteCols:
                        case ExcelTask.ActionTypes.ActionGetCell:
                            m_param1 = value;
                            break;

                        case ExcelTask.ActionTypes.ActionFind:
                        case ExcelTask.ActionTypes.ActionSetCell:
                            m_param2 = value;
                            break;
                    }
                }
            }

            // The start row slot depends on the action: the first for DeleteRows, the second for
            // GetCell and the third for Find and SetCell. Other actions read false and ignore
            // writes.
            [NonEssential]
            [LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "IsStartRowDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsStartRowVariable
            {
                get
                {
                    bool b = false;
                    switch (GetAction())
                    {
                        case ExcelTask.ActionTypes.ActionDeleteRows:
                            b = m_isParam1Var;
                            break;

                        case ExcelTask.ActionTypes.ActionGetCell:
                            b = m_isParam2Var;
                            break;

                        case ExcelTask.ActionTypes.ActionFind:
                        case ExcelTask.ActionTypes.ActionSetCell:
                            b = m_isParam3Var;
                            break;
                    }
                    return b;
                }
                set
                {
                    switch (GetAction())
                    {
                        case ExcelTask.ActionTypes.ActionDeleteRows:
                            if (m_isParam1Var != value)
                            {
                                m_isParam1Var = value;
                                m_param1 = String.Empty;
                            }
                            break;

                        case ExcelTask.ActionTypes.ActionGetCell:
                            if (m_isParam2Var != value)
                            {
                                m_isParam2Var = value;
                                m_param2 = String.Empty;
                            }
                            break;

                        case ExcelTask.ActionTypes.ActionFind:
                        case ExcelTask.ActionTypes.ActionSetCell:
                            if (m_isParam3Var != value)
                            {
                                m_isParam3Var = value;
                                m_param3 = String.Empty;
                            }
                            break;
                    }
                }
            }

            // Same default-on-read rule as StartColumn. Example: for GetCell with an empty second
            // slot, reading stores "1" and returns 1; for SetCell the third slot is used instead.
            [LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "StartRowDescription")]
            public int StartRow
            {
                get
                {
                    string s = string.Empty;
                    switch (GetAction())
                    {
                        case ExcelTask.ActionTypes.ActionDeleteRows:
                            if (string.IsNullOrEmpty(m_param1))
                            {
                                m_param1 = "1";
                            }
                            s = m_param1;
                            break;

                        case ExcelTask.ActionTypes.ActionGetCell:
                            if (string.IsNullOrEmpty(m_param2))
                            {
                                m_param2 = "1";
                            }
                            s = m_param2;
                            break;

                        case ExcelTask.ActionTypes.ActionFind:
                        case ExcelTask.ActionTypes.ActionSetCell:
                            if (string.IsNullOrEmpty(m_param3))
                            {
                                m_param3 = "1";
                            }
                            s = m_param3;
                            break;
                    }
                    return Convert.ToInt32(s);
                }
                set
                {
                    switch (GetAction())
                    {
                        case ExcelTask.ActionTypes.ActionDeleteRows:
                            m_param1 = value.ToString();
                            break;

                        case ExcelTask.ActionTypes.ActionGetCell:
                            m_param2 = value.ToString();
                            break;

                        case ExcelTask.ActionTypes.ActionFind:
                        case ExcelTask.ActionTypes.ActionSetCell:
                            m_param3 = value.ToString();
                            break;
                    }
                }
            }

            // Raw text of the same action-dependent slot that StartRow uses.
            [LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "StartRowVarDescription")]
            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string StartRowVariable
            {
                get
                {
                    string s = string.Empty;
                    switch (GetAction())
                    {
                        case ExcelTask.ActionTypes.ActionDeleteRows:
                            s = m_param1;
                            break;

                        case ExcelTask.ActionTypes.ActionGetCell:
                            s = m_param2;
                            break;

                        case ExcelTask.ActionTypes.ActionFind:
                        case ExcelTask.ActionTypes.ActionSetCell:
                            s = m_param3;
                            break;
                    }
                    return s;
                }
                set
                {
                    switch (GetAction())
                    {
                        case ExcelTask.ActionTypes.ActionDeleteRows:
                            m_param1 = value;
                            break;

                        case ExcelTask.ActionTypes.ActionGetCell:
                            m_param2 = value;
                            break;

                        case ExcelTask.ActionTypes.ActionFind:
                        case ExcelTask.ActionTypes.ActionSetCell:
                            m_param3 = value;
                            break;
                    }
                }
            }

            // Count always uses the second slot, which fits DeleteCols and DeleteRows, the only
            // actions that show it.
            [NonEssential]
            [LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "IsCountDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsCountVariable
            {
                get { return m_isParam2Var; }
                set
                {
                    if (m_isParam2Var != value)
                    {
                        m_isParam2Var = value;
                        m_param2 = String.Empty;
                    }
                }
            }

            // An empty slot reads as 0, and that "0" is written into the slot. Example: right
            // after switching to DeleteRows the second slot is empty, so Count shows 0 and
            // StoreProps would save "0".
            [LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "CountDescription")]
            public int Count
            {
                get
                {
                    if (String.IsNullOrEmpty(m_param2)) m_param2 = "0";
                    return Convert.ToInt32(m_param2);
                }
                set { m_param2 = value.ToString(); }
            }

            // Raw text of the second slot, shown when IsCountVariable is set.
            [LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "CountVarDescription")]
            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string CountVariable
            {
                get { return m_param2; }
                set { m_param2 = value; }
            }

            // The first result slot, the same storage as ResultVariable and ReplaceCountVariable.
            [LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "FoundColVarDescription")]
            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string FoundColumnVariable
            {
                get { return m_result1; }
                set { m_result1 = value; }
            }

            // The second result slot, which GetProperties shows only for Find.
            [LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "FoundRowVarDescription")]
            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string FoundRowVariable
            {
                get { return m_result2; }
                set { m_result2 = value; }
            }

            // Flag for the first slot when it holds Replace's old value.
            [NonEssential]
            [LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "IsOldValueDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsOldValueVariable
            {
                get { return m_isParam1Var; }
                set
                {
                    if (m_isParam1Var != value)
                    {
                        m_isParam1Var = value;
                        m_param1 = String.Empty;
                    }
                }
            }

            // The first parameter slot, holding the text that Replace looks for.
            [LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "OldValueDescription")]
            public string OldValue
            {
                get { return m_param1; }
                set { m_param1 = value; }
            }

            [LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "OldValueVarDescription")]
            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string OldValueVariable
            {
                get { return OldValue; }
                set { OldValue = value; }
            }

            // Flag for the second slot, shared with IsCountVariable and IsModifyPasswordVariable.
            [NonEssential]
            [LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "IsNewValueDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsNewValueVariable
            {
                get { return m_isParam2Var; }
                set
                {
                    if (m_isParam2Var != value)
                    {
                        m_isParam2Var = value;
                        m_param2 = String.Empty;
                    }
                }
            }

            [LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "NewValueDescription")]
            public string NewValue
            {
                // The second parameter slot, holding Replace's new text.
                get { return m_param2; }
                set { m_param2 = value; }
            }

            [LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "NewValueVarDescription")]
            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string NewValueVariable
            {
                get { return NewValue; }
                set { NewValue = value; }
            }


            // The first result slot, shown only for Replace.
            [LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "ReplaceCountVarDescription")]
            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string ReplaceCountVariable
            {
                get { return m_result1; }
                set { m_result1 = value; }
            }

            // Flag for the first slot when it holds the open password.
            [NonEssential]
            [LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "IsOpenPwdDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsOpenPasswordVariable
            {
                get { return m_isParam1Var; }
                set
                {
                    if (m_isParam1Var != value)
                    {
                        m_isParam1Var = value;
                        m_param1 = String.Empty;
                    }
                }
            }

            // Kept as text in the first slot and copied to the task as Parameter1;
            // PasswordPropertyText only masks it in the grid.
            [LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "OpenPwdDescription")]
            [PasswordPropertyText(true)]
            public string OpenPassword
            {
                get { return m_param1; }
                set { m_param1 = value; }
            }

            [LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "OpenPwdVarDescription")]
            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string OpenPasswordVariable
            {
                get { return OpenPassword; }
                set { OpenPassword = value; }
            }

            [NonEssential]
            [LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "IsModifyPwdDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsModifyPasswordVariable
            {
                // Flag for the second slot when it holds the modify password.
                get { return m_isParam2Var; }
                set
                {
                    if (m_isParam2Var != value)
                    {
                        m_isParam2Var = value;
                        m_param2 = String.Empty;
                    }
                }
            }

            [LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "ModifyPwdDescription")]
            [PasswordPropertyText(true)]
            public string ModifyPassword
            {
                // The second parameter slot, copied to the task as Parameter2.
                get { return m_param2; }
                set { m_param2 = value; }
            }

            [LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "ModifyPwdVarDescription")]
            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string ModifyPasswordVariable
            {
                get { return ModifyPassword; }
                set { ModifyPassword = value; }
            }

            // Kept as "True" or "False" text in the first slot. Reading an empty slot writes
            // "True", so the default is true. Convert.ToBoolean throws FormatException for any
            // other text.
            [LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Excel), "IncludeHiddenDescription")]
            public bool IncludeHidden
            {
                get 
                {
                    if (String.IsNullOrEmpty(m_param1)) m_param1 = "True";
                    return Convert.ToBoolean(m_param1);
                }
                set { m_param1 = value.ToString(); }
            }

            // Hidden from the grid; each read returns a new two-element array.
            [Browsable(false)]
            public string[] FileConnectionType
            {
                get
                {
                    return new string[] { "FILE", "FLATFILE" };
                }
            }

            // Named by the Connection attribute on ExcelConnection and hidden from the grid
            // itself.
            [Browsable(false)]
            public string[] ExcelConnectionType
            {
                get
                {
                    return new string[] { "EXCEL+" };
                }
            }
            
            // Named by the List attribute on Action. It returns the shared static array itself, so
            // a caller that changed an entry would also change the names that LoadProps and
            // GetAction rely on.
            public object[] GetActionTypes()
            {
                return ActionTypesString;
            }

            // Returns the cached list when there is one. Otherwise it shows a wait cursor, looks
            // up the connection manager named by ExcelConnection, acquires and connects an
            // IExcelConnection, and caches and returns its sheet list. Any exception is shown to
            // the user, and null is returned without caching, so the next call tries again.
            public object[] GetSheets()
            {
                if (m_sheetCache != null) return m_sheetCache;

                WaitCursor waiter = new WaitCursor();

                IExcelConnection c = null;

                try
                {
                    // Routed through the catch below, so an empty connection is reported to the
                    // user like any other failure.
                    if (String.IsNullOrEmpty(ExcelConnection))
                    {
                        throw new ApplicationException(Res.Excel.ConnectionInvalid);
                    }

                    RuntimeConnection.Connections connections =
                    m_connService.GetConnections();

                    // Any failure in this lookup or the steps after it is handled by the catch
                    // below.
                    RuntimeConnection.ConnectionManager CM =
                        connections[ExcelConnection];

                    // AcquireConnection receives null as its transaction. The result is cast to
                    // IExcelConnection, and an object of another type would throw at the cast.
                    c = (IExcelConnection) CM.AcquireConnection(null);

                    c.Connect();

                    // The assignment stores the list in the cache and returns it; the finally
                    // block still runs and closes the connection.
                    return m_sheetCache = c.GetSheetsList();
                }
                catch (Exception ex)
                {
                    WelreRio.SqlServer.SSIS.UtilsUI.ShowException(ex.Message);
                }
                finally
                {
                    // c stays null when the failure comes before acquisition, so only a connection
                    // that was actually acquired is closed.
                    if (c != null) c.Close();
                    waiter.Dispose();
                }
                // Reached only after the catch has run, so a failed fetch yields null.
                return null;
            }


            // Read-only access to the edited host, hidden from the grid.
            [Browsable(false)]
            public TaskHost Host { get { return m_taskHost; } }
        }
        #endregion
    }
}
