/*
 * Provides the editor page for a partition-management SSIS task: a property grid bound to a
 * PartitionNode that mirrors the task's settings. OnInitialize builds the node from the TaskHost,
 * the connection service and GeneralConfig, then loads the task's values into it. The grid edits
 * the node. OnValidate checks the values, queries the database for partitioned tables, and may
 * rewrite PartitionTable into schema-qualified form. OnCommit writes the node back to the task.
 * The selected Action decides which properties the grid shows, and changing it resets every other
 * field.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Collections;

using Microsoft.SqlServer.Dts;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

using Microsoft.DataWarehouse.Controls;
using Microsoft.DataTransformationServices.Controls;
using System.Drawing.Design;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// The view the task editor hosts through the IDTSTaskUIView callbacks; every callback except
    /// the constructor and OnInitialize relies on the node that OnInitialize creates.
    /// </summary>
    [HelpContext("http://docs.vendor.example/ssis/database-partitions-task")]
    class PartitionView : UserControl, IDTSTaskUIView
    {
        #region static stuff
        private static class Sql
        {
            /// <summary>
            /// Joins sys.tables to the indexes whose data space is a partition scheme, so only
            /// tables with at least one partitioned index come back; DISTINCT collapses tables that
            /// have several such indexes.
            /// </summary>
            public static string SelectPartitionedTables =
                "SELECT DISTINCT S.name, T.name FROM sys.tables AS T " +
                "INNER JOIN sys.schemas AS S on T.schema_id = S.schema_id " +
                "INNER JOIN sys.indexes AS I ON T.object_id = I.object_id " +
                "INNER JOIN sys.partition_schemes AS PS ON I.data_space_id = PS.data_space_id";
        }

        /// <summary>
        /// Choices offered for Action through GetActionTypes; each string must match the case
        /// labels in PartitionNode.GetProperties and OnValidate exactly, or a chosen action would
        /// show only Action and skip its specific checks.
        /// </summary>
        private static string[] ActionTypesString =
            { "Create Partition", "Insert Partition", "Remove Partition", "Combine Partitions", "Get Partition"};
        #endregion

        #region embeded classes
        /// <summary>
        /// Object shown in the property grid: it holds an editable copy of the task's settings and,
        /// through ICustomTypeDescriptor, exposes only the properties the current Action uses.
        /// </summary>
        [SortProperties( 
            "Action", 
            "TargetTable", 
            "PartitionTable",
            "PartitionKey",
            "PartitionKeyNext", 
            "CreatePrimaryKeys", 
            "Granularity",
            "Filegroup",
            "ResultVariable" )]
        class PartitionNode : ICustomTypeDescriptor, ISelectionNode
        {
            /// <summary>
            /// Stores the task host and general configuration without checks. A null connection
            /// service throws ArgumentNullException with a resource message, because GetTables
            /// needs it to list connections.
            /// </summary>
            public PartitionNode(TaskHost taskHost, IDtsConnectionService connService, GeneralView.Configuration generalConfig)
            {
                m_taskHost = taskHost;
                m_generalConfig = generalConfig;


                if (connService == null)
                    throw new ArgumentNullException(
                        string.Format(Res.Common.CantAccess, typeof(IDtsConnectionService).Name));
                m_connService = connService;
            }

            /// <summary>
            /// These members hand off to TypeDescriptor with noCustomTypeDesc set to true, which
            /// reads the class's own metadata instead of calling back into this
            /// ICustomTypeDescriptor and recursing.
            /// </summary>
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

            /// <summary>
            /// Builds the visible property set from the current Action: Action always comes first,
            /// then the fields that action needs. For example, "Insert Partition" yields Action,
            /// TargetTable, PartitionTable, PartitionKey and PartitionKeyNext, while an empty or
            /// unknown Action yields Action alone.
            /// </summary>
            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                PropertyDescriptorCollection pds = TypeDescriptor.GetProperties(this, attributes, true);

                ArrayList propList = new ArrayList();
                propList.Add(pds.Find("Action", false));

                switch (this.Action)
                {
                    case "":
                        break;
                    case "Create Partition":
                        propList.Add(pds.Find("TargetTable", false));
                        propList.Add(pds.Find("PartitionTable", false));
                        propList.Add(pds.Find("CreatePrimaryKeys", false));
                        propList.Add(pds.Find("Filegroup", false));
                        break;
                    case "Insert Partition":
                        propList.Add(pds.Find("TargetTable", false));
                        propList.Add(pds.Find("PartitionTable", false));
                        propList.Add(pds.Find("PartitionKey", false));
                        propList.Add(pds.Find("PartitionKeyNext", false));
                        break;
                    case "Remove Partition":
                        propList.Add(pds.Find("TargetTable", false));
                        propList.Add(pds.Find("PartitionTable", false));
                        propList.Add(pds.Find("PartitionKey", false));
                        break;
                    case "Combine Partitions":
                        propList.Add(pds.Find("TargetTable", false));
                        propList.Add(pds.Find("Granularity", false));
                        break;
                    case "Get Partition":
                        propList.Add(pds.Find("TargetTable", false));
                        propList.Add(pds.Find("PartitionKey", false));
                        propList.Add(pds.Find("ResultVariable", false));
                        break;
                    default:
                        break;
                }

                // ArrayList holds the descriptors untyped, so ToArray with the element type is
                // needed to get the PropertyDescriptor[] that the collection constructor takes.
                PropertyDescriptor[] properties = (PropertyDescriptor[])propList.ToArray(typeof(PropertyDescriptor));
                return new PropertyDescriptorCollection(properties);
            }

            public PropertyDescriptorCollection GetProperties()
            {
                // An empty attribute array applies no filter, so this returns the same
                // Action-based set.
                return this.GetProperties(new Attribute[0]);
            }

            public object GetPropertyOwner(PropertyDescriptor pd)
            {
                // Every property the grid edits is declared on the node itself, so the node owns
                // any descriptor.
                return this;
            }

            #region public methods
            /// <summary>
            /// Copies the task's values into the node; the cast relies on OnInitialize having
            /// checked the inner object's type. Action must be assigned first: its setter clears
            /// every other field when the value changes, so assigning it later would wipe the
            /// values just loaded.
            /// </summary>
            public void LoadProps()
            {
                DBPartitions ex = (DBPartitions)m_taskHost.InnerObject;

                Action = ex.Action;
                TargetTable = ex.TargetTable;
                PartitionTable = ex.PartitionTable;
                PartitionKey = ex.PartitionKey;
                Granularity = ex.Granularity;
                Filegroup = ex.Filegroup;
                PartitionKeyNext = ex.PartitionKeyNext;
                CreatePrimaryKeys = ex.CreatePrimaryKeys;
                ResultVariable = ex.Result;
            }

            /// <summary>
            /// Writes every field back to the task, including ones the current Action hides; those
            /// keep the loaded values, or the reset values if the action changed.
            /// </summary>
            public void StoreProps()
            {
                DBPartitions ex = (DBPartitions)m_taskHost.InnerObject;

                ex.Action = Action;
                ex.TargetTable = TargetTable;
                ex.PartitionTable = PartitionTable;
                ex.PartitionKey = PartitionKey;
                ex.Granularity = Granularity;
                ex.Filegroup = Filegroup;
                ex.PartitionKeyNext = PartitionKeyNext;
                ex.CreatePrimaryKeys = CreatePrimaryKeys;
                ex.Result = ResultVariable;
            }
            #endregion

            #region table list
            /// <summary>
            /// Retrieves the list of tables available in the database
            /// </summary>
            /// <returns>List of tables in the database</returns>
            public object[] GetTables()
            {
                // Named by the ListAttribute on TargetTable; it always shows errors to the user
                // and returns the names as an array.
                return GetTables(true).ToArray();
            }

            /// <summary>
            /// Connects through the connection named in the general configuration, switches to its
            /// database, and returns each partitioned table as schema.table, with both parts passed
            /// through SsisConnection.MakeSqlBracket. On a missing connection or a query failure it
            /// returns whatever rows were added before the failure, and shows the error only when
            /// bShowMessage is true.
            /// </summary>
            public ArrayList GetTables(bool bShowMessage)
            {
                ArrayList tables = new ArrayList();

                string error = null;

                // show wait indicator
                WaitCursor wait = new WaitCursor();

                // get services
                SsisConnection sqlConn =
                    UtilsUI.GetConnection(m_connService.GetConnections(), m_generalConfig.Connection, bShowMessage);
                // A missing connection becomes the InvalidDBConnection message rather than an
                // exception, so callers always get a list back.
                if (sqlConn == null)
                    error = Res.Common.InvalidDBConnection;
                else
                {
                    try
                    {
                        // The inner catch turns a query failure into error text, and the outer
                        // finally disposes the connection and the wait cursor whether or not the
                        // query failed.
                        try
                        {
                            // assign initial catalog
                            sqlConn.Database = m_generalConfig.Database;

                            // get data
                            DataRowCollection rows = sqlConn.ExecuteQueryMulti(Sql.SelectPartitionedTables, new object[0], true);

                            // Columns 0 and 1 are the schema and table names, in the order the
                            // query selects them.
                            foreach (DataRow row in rows)
                                tables.Add(string.Format("{0}.{1}", SsisConnection.MakeSqlBracket(row[0]), SsisConnection.MakeSqlBracket(row[1])));
                        }
                        catch (Exception e)
                        {
                            error = e.Message;
                        }
                    }
                    finally
                    {
                        sqlConn.Dispose();
                        wait.Dispose();
                    }
                }

                // check error
                if (error != null)
                {
                    // With bShowMessage false, as OnValidate passes it, failures stay silent and
                    // show up only as an empty list.
                    if (bShowMessage)
                        UtilsUI.ShowException(error);
                }

                return tables;
            }
            #endregion
            #region properties
            /// <summary>
            /// RefreshProperties.All makes the grid re-read all properties after a change, so
            /// GetProperties runs again and the visible fields follow the new Action. The choices
            /// come from GetActionTypes, named in the ListAttribute.
            /// </summary>
            [LocalizablePropertyCategory(typeof(Res.DBPartitions), "TaskCategory")]
            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyDescription(typeof(Res.DBPartitions), "PartitionAction")]
            [ListAttribute("GetActionTypes")]
            [Editor(typeof(ListEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(ListConverter))]
            public string Action
            {
                get { return m_strAction; }
                set
                {
                    // Only an actual change clears the other fields; setting the same action again
                    // keeps them.
                    if (value != m_strAction)
                    {
                        m_strAction = value;
                        _ClearSelection();
                    }
                }
            }

            /// <summary>
            /// The chosen value must equal one of the strings GetTables builds, because OnValidate
            /// checks membership in that list with an exact string comparison.
            /// </summary>
            [ListAttribute("GetTables")]
            [LocalizablePropertyCategory(typeof(Res.DBPartitions), "TaskCategory")]
            [LocalizablePropertyDescription(typeof(Res.DBPartitions), "TargetTable")]
            [Editor(typeof(ListEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(ListConverter))]
            public string TargetTable
            {
                get { return m_strTargetTable; }
                set { m_strTargetTable = value; }
            }

            /// <summary>
            /// May be entered without a schema; OnValidate then prefixes it with TargetTable's
            /// schema.
            /// </summary>
            [LocalizablePropertyCategory(typeof(Res.DBPartitions), "TaskCategory")]
            [LocalizablePropertyDescription(typeof(Res.DBPartitions), "PartitionTable")]
            public string PartitionTable
            {
                get { return m_strPartitionTable; }
                set { m_strPartitionTable = value; }
            }

            [LocalizablePropertyCategory(typeof(Res.DBPartitions), "TaskCategory")]
            [LocalizablePropertyDescription(typeof(Res.DBPartitions), "PartitionKey")]
            public string PartitionKey
            {
                get
                {
                    return m_strPartitionKey;
                }
                set
                {
                    m_strPartitionKey = value;
                }
            }

            /// <summary>
            /// Checked only for "Combine Partitions", where OnValidate accepts 0 through 998
            /// inclusive; _ClearSelection resets it to 1.
            /// </summary>
            [LocalizablePropertyCategory(typeof(Res.DBPartitions), "TaskCategory")]
            [LocalizablePropertyDescription(typeof(Res.DBPartitions), "PartitionGranularity")]
            public int Granularity
            {
                get
                {
                    return m_nGranularity;
                }
                set
                {
                    m_nGranularity = value;
                }
            }

            [LocalizablePropertyCategory(typeof(Res.DBPartitions), "TaskCategory")]
            [LocalizablePropertyDescription(typeof(Res.DBPartitions), "Filegroup")]
            public string Filegroup
            {
                get
                {
                    return m_filegroup;
                }
                set { m_filegroup = value; }
            }

            [LocalizablePropertyCategory(typeof(Res.DBPartitions), "TaskCategory")]
            [LocalizablePropertyDescription(typeof(Res.DBPartitions), "PartitionKeyNext")]
            public string PartitionKeyNext
            {
                get
                {
                    return m_partitionKeyNext;
                }
                set { m_partitionKeyNext = value; }
            }

            [LocalizablePropertyCategory(typeof(Res.DBPartitions), "TaskCategory")]
            [LocalizablePropertyDescription(typeof(Res.DBPartitions), "CreatePrimaryKeys")]
            public bool CreatePrimaryKeys
            {
                get { return m_createPrimaryKeys; }
                set { m_createPrimaryKeys = value; }
            }

            /// <summary>
            /// Maps to the task's Result property in LoadProps and StoreProps.
            /// </summary>
            [LocalizablePropertyCategory(typeof(Res.DBPartitions), "TaskCategory")]
            [LocalizablePropertyDescription(typeof(Res.DBPartitions), "ResultVariableDescription")]
            [TypeConverter(typeof(VariableEditor))]
            [Variable]
            public string ResultVariable
            {
                get
                {
                    return m_result;
                }
                set
                {
                    m_result = value;
                }
            }
            #endregion

            /// <summary>
            /// Writes the backing fields directly, resetting every field except Action to an empty
            /// string, to false, or to 1 for Granularity. It is called only from the Action setter,
            /// when the value changes.
            /// </summary>
            private void _ClearSelection()
            {
                m_strTargetTable = string.Empty;
                m_strPartitionTable = string.Empty;
                m_strPartitionKey = string.Empty;
                m_nGranularity = 1;
                m_filegroup = string.Empty;
                m_partitionKeyNext = string.Empty;
                m_createPrimaryKeys = false;
                m_result = string.Empty;
            }

            /// <summary>
            /// Named by the ListAttribute on Action; it returns the five action names.
            /// </summary>
            public object[] GetActionTypes()
            {
                return ActionTypesString;
            }

            /// <summary>
            /// Hidden from the grid; it exists to satisfy ISelectionNode.
            /// </summary>
            [Browsable(false)]
            public TaskHost Host
            {
                get { return m_taskHost; }
            }

            /// <summary>
            /// Set once in the constructor; GetTables uses the connection service and the
            /// configuration on each call.
            /// </summary>
            TaskHost           m_taskHost;
            IDtsConnectionService m_connService;
            GeneralView.Configuration m_generalConfig;

            // properties
            string m_strAction;
            /// <summary>
            /// Backing fields for the grid properties; all except Action's are also written by
            /// _ClearSelection.
            /// </summary>
            string m_strTargetTable;
            string m_strPartitionTable;
            string m_strPartitionKey;
            int    m_nGranularity;
            string m_filegroup;
            string m_partitionKeyNext;
            bool   m_createPrimaryKeys;
            string m_result;
        }
        #endregion


        /// <summary>
        /// Builds only the grid; the view has no node until OnInitialize runs.
        /// </summary>
        internal PartitionView()
        {
            InitializeComponent();
        }

        #region IDTSTaskUIView Members

        /// <summary>
        /// Writes the node's values into the task the node was built for.
        /// </summary>
        public void OnCommit(object taskHost)
        {
            // save values into taskHost properties
            m_partNode.StoreProps();
        }

        /// <summary>
        /// Rejects a null host, a host whose inner object is not a DBPartitions task, and a null
        /// connection service. It then builds the node, loads the task's values into it and hands
        /// it to the grid. GeneralConfig must be set before this call, because the node receives it
        /// here.
        /// </summary>
        public void OnInitialize(IDTSTaskUIHost treeHost, TreeNode viewNode, object taskHost, object connections)
        {
            if (taskHost == null)
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

            TaskHost th = (TaskHost)taskHost;
            if (!(th.InnerObject is DBPartitions))
                throw new ArgumentException(Res.DBPartitions.MustInitializeToTask, "taskHost");

            if (connections == null)
                throw new ApplicationException(
                                string.Format(Res.Common.CantAccess, typeof(IDtsConnectionService).Name));

            IDtsConnectionService connService = (IDtsConnectionService)connections;

            m_partNode = new PartitionNode(th, connService, GeneralConfig);

            // assign values
            m_partNode.LoadProps();
            // this will "tag" property grid with custom property node
            propertyGridGeneral.LocalizableSelectedObject = m_partNode;
        }

        /// <summary>
        /// Assigned by the code that creates this view; the node reads the connection and database
        /// from it when listing tables.
        /// </summary>
        internal GeneralView.Configuration GeneralConfig;

        /// <summary>
        /// Leaving or entering the view needs no checks, so the ref values stay as the caller set
        /// them.
        /// </summary>
        public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
        {
        }

        public void OnSelection()
        {
        }

        /// <summary>
        /// Reports the first problem found and stops there. The method only ever sets bViewIsValid
        /// to false, so the caller must pass true; the database check below runs only while it is
        /// still true.
        /// </summary>
        public void OnValidate(ref bool bViewIsValid, ref string reason)
        {
            // these properties are required
            if (string.IsNullOrEmpty(m_partNode.Action))
            {
                bViewIsValid = false;
                reason = Res.DBPartitions.ActionInvalid;
                return;
            }

            if (string.IsNullOrEmpty(m_partNode.TargetTable))
            {
                bViewIsValid = false;
                reason = Res.DBPartitions.TargetTableInvalid;
                return;
            }

            //check for certain properties per each action type
            switch (m_partNode.Action)
            {
                // Each action requires its own fields. "Get Partition" and unknown actions add no
                // checks here, and "Remove Partition" checks only PartitionKey.
                case "Create Partition":
                    if (string.IsNullOrEmpty(m_partNode.PartitionTable))
                    { 
                        bViewIsValid = false;
                        reason = Res.DBPartitions.PartitionTableInvalid;
                    }
                    break;
                case "Insert Partition":
                    if (string.IsNullOrEmpty(m_partNode.PartitionTable))
                    {
                        bViewIsValid = false;
                        reason = Res.DBPartitions.PartitionTableInvalid;
                    }
                    else if (string.IsNullOrEmpty(m_partNode.PartitionKey))
                    {
                        bViewIsValid = false;
                        reason = Res.DBPartitions.PartitionKeyInvalid;
                    }
                    break;
                case "Remove Partition":
                    if (string.IsNullOrEmpty(m_partNode.PartitionKey))
                    {
                        bViewIsValid = false;
                        reason = Res.DBPartitions.PartitionKeyInvalid;
                    }
                    break;

                case "Combine Partitions":
                    // The accepted range is 0 to 998 inclusive, so 999 or -1 fails.
                    if (m_partNode.Granularity < 0 || m_partNode.Granularity > 998)
                    {
                        bViewIsValid = false;
                        reason = Res.DBPartitions.GranularityInvalid;
                    }
                    break;
                default:
                    break;
            }



            //additional global cross-field checks
            if (bViewIsValid)
            {
                // Lists partitioned tables without showing errors. If the query fails the list is
                // empty, so the target check below fails with TargetTableInvalid.
                ArrayList tables = m_partNode.GetTables(false);

                // chech target table name
                if (!tables.Contains(m_partNode.TargetTable))
                {
                    bViewIsValid = false;
                    reason = Res.DBPartitions.TargetTableInvalid;
                    return;
                }

                // make partition table name fully qualified, if possible
                if (!string.IsNullOrEmpty(m_partNode.PartitionTable) && m_partNode.PartitionTable.IndexOf("].[") == -1)
                {
                    m_partNode.PartitionTable =
                        string.Format("{0}.{1}",
                        SsisConnection.MakeSqlBracket(SsisConnection.GetSchema(m_partNode.TargetTable)),
                        SsisConnection.MakeSqlBracket(m_partNode.PartitionTable));
                }
            }
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Disposes the designer container when called with disposing true, then lets the base
        /// control release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Creates the categorized, toolbar-less property grid that fills the view; it has no
        /// selected object until OnInitialize assigns the node.
        /// </summary>
        private void InitializeComponent()
        {
            this.propertyGridGeneral = new BasePropertyGrid();
            this.SuspendLayout();
            // 
            // propertyGridGeneral
            // 
            this.propertyGridGeneral.CommandsVisibleIfAvailable = false;
            this.propertyGridGeneral.Dock = DockStyle.Fill;
            this.propertyGridGeneral.LocalizableSelectedObject = null;
            this.propertyGridGeneral.Location = new System.Drawing.Point(0, 0);
            this.propertyGridGeneral.Name = "propertyGridGeneral";
            this.propertyGridGeneral.PropertySort = PropertySort.Categorized;
            this.propertyGridGeneral.Size = new System.Drawing.Size(357, 376);
            this.propertyGridGeneral.TabIndex = 0;
            this.propertyGridGeneral.ToolbarVisible = false;
            // 
            // PartitionView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.propertyGridGeneral);
            this.Name = "PartitionView";
            this.Size = new System.Drawing.Size(357, 376);
            this.ResumeLayout(false);
        }
        #endregion

        #region Private members

        /// <summary>
        /// Null until OnInitialize; OnCommit and OnValidate use it without a null check, so they
        /// depend on OnInitialize having run.
        /// </summary>
        PartitionNode m_partNode;
        private IContainer components;
        private BasePropertyGrid propertyGridGeneral;
        #endregion
    }
}
