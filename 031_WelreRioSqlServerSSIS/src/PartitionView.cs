/*
 * Edits the settings of a DBPartitions task in the task dialog through a property grid.
 * OnInitialize checks that it was given a TaskHost wrapping DBPartitions and a connection service,
 * builds a PartitionNode, loads the task values into it and shows the node in the grid. The node
 * shows only the properties that matter for the chosen Action, and changing Action clears the
 * rest. OnValidate checks the fields required by that action and that the target table is among
 * the partitioned tables in the configured database. OnCommit writes the node's values back to the
 * task.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataTransformationServices.Controls;

using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

using WelreRio.SqlServer.SSIS.Attributes;


namespace WelreRio.SqlServer.SSIS
{
    [Microsoft.SqlServer.Dts.Design.HelpContext("http://www.docs.example/ssis/database-partitions-task")]
    internal sealed class PartitionView : UserControl, IDTSTaskUIView
    {
		private static class Sql
		{
			/// <summary>
			/// Lists schema and table names from sys.partitions rows whose partition number is
			/// above 1, which exist only for tables with more than one partition; GetTables turns
			/// each row into a bracketed [schema].[table] name.
			/// </summary>
			public static string SelectPartitionedTables =
@"
select
	s.name
	,t.name 
from sys.partitions p
	join sys.tables t on t.object_id = p.object_id
	join sys.schemas s on t.[schema_id] = s.[schema_id]
where p.partition_number > 1
";
		}

		/// <summary>
		/// Supplies the connection name and database that GetTables uses. It is handed to the node
		/// in OnInitialize, and GetTables dereferences it, so it needs a value before tables are
		/// listed.
		/// </summary>
		internal GeneralView.Configuration GeneralConfig = null;

		private PartitionNode partitionNode;
		private System.ComponentModel.IContainer components;
		private BasePropertyGrid propertyGrid;

		internal PartitionView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Choices offered for Action through GetActionTypes. OnValidate and GetProperties match on
		/// these exact strings, so a text changed here alone no longer matches their cases.
		/// </summary>
		static string[] ActionTypes = new string[]
        {
			"Create partition function",
			"Drop partition function",
			"Alter partition function",
			"Split partition",
			"Switch in table",
        };

		#region IDTSTaskUIView Members

		/// <summary>
		/// Copies the edited node values into the task; partitionNode exists only after
		/// OnInitialize has run.
		/// </summary>
		public void OnCommit(object sender)
		{
            partitionNode.StoreProps();
		}

		public void OnInitialize(IDTSTaskUIHost treeForm, TreeNode parentNode, object connections, object taskService)
		{
			if (connections == null)
				throw new ArgumentNullException("connections", Res.Common.CantInitializeToNull);

			// The cast throws InvalidCastException for anything that is not a TaskHost; the inner
			// object check then rejects hosts of other tasks.
			TaskHost dtsTask = (TaskHost)connections;
			if (!(dtsTask.InnerObject is DBPartitions))
				throw new ArgumentException(Res.DBPartitions.MustInitializeToTask, "dtsTask");

			if (taskService == null)
				throw new ApplicationException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
			IDtsConnectionService ds = (IDtsConnectionService)taskService;

			// LoadProps runs before the node is bound to the grid, so the grid opens on the task's
			// stored values.
			partitionNode = new PartitionNode(dtsTask, ds, GeneralConfig);
			partitionNode.LoadProps();
			propertyGrid.LocalizableSelectedObject = partitionNode;
		}

		public void OnLoseSelection(ref bool bCancelUISwitch, ref string sErrorMsg)
		{
		}

		public void OnSelection()
		{
		}

		/// <summary>
		/// Stops at the first failed check. isNodeValid is only ever set to false here, so the
		/// caller's incoming value stands when every check passes.
		/// </summary>
		public void OnValidate(ref bool isNodeValid, ref string validationErrorMsg)
		{
			if (string.IsNullOrEmpty(partitionNode.Action))
			{
				isNodeValid = false;
				validationErrorMsg = Res.DBPartitions.ActionInvalid;
				return;
			}

			if (string.IsNullOrEmpty(partitionNode.TargetTable))
			{
				isNodeValid = false;
				validationErrorMsg = Res.DBPartitions.TargetTableInvalid;
				return;
			}

			// Per-action required fields. Switch in table has no case of its own and relies only
			// on the checks above and below.
			switch (partitionNode.Action)
			{
				case "Create partition function":
					if (string.IsNullOrEmpty(partitionNode.PartitionTable))
					{
						isNodeValid = false;
						validationErrorMsg = Res.DBPartitions.PartitionTableInvalid;
					}
                    break;

				case "Drop partition function":
					if (string.IsNullOrEmpty(partitionNode.PartitionTable))
					{
						isNodeValid = false;
						validationErrorMsg = Res.DBPartitions.PartitionTableInvalid;
						break;
					}

					if (string.IsNullOrEmpty(partitionNode.PartitionKey))
					{
						isNodeValid = false;
						validationErrorMsg = Res.DBPartitions.PartitionKeyInvalid;
					}
                    break;

				case "Alter partition function":
					if (string.IsNullOrEmpty(partitionNode.PartitionKey))
					{
						isNodeValid = false;
						validationErrorMsg = Res.DBPartitions.PartitionKeyInvalid;
						break;
					}

					if (string.IsNullOrEmpty(partitionNode.PartitionKey))
					{
						isNodeValid = false;
						validationErrorMsg = Res.DBPartitions.PartitionKeyInvalid;
					}
                    break;

				case "Split partition":
					// Granularity must lie in 0 through 998: -1 or 999 fails, while the default of
					// 1 that InitVars sets passes.
					if (partitionNode.Granularity < 0 || partitionNode.Granularity > 998)
					{
						isNodeValid = false;
						validationErrorMsg = Res.DBPartitions.GranularityInvalid;
					}
                    break;

				default:
					break;
			}

			// Skips the database query when an action check has already failed.
			if (!isNodeValid)
				return;

			// Queries without showing errors. If the connection or query fails, the list is empty,
			// so the target table is reported invalid.
			if (!partitionNode.GetTables(false).Contains(partitionNode.TargetTable))
			{
				isNodeValid = false;
				validationErrorMsg = Res.DBPartitions.TargetTableInvalid;
				return;
			}

			// A partition table name without '[' is qualified with the schema taken from
			// TargetTable, and both parts are bracketed through MakeSqlBracket; a name that
			// already contains '[' is kept as entered. The node holds the qualified form from here
			// on.
			if (!string.IsNullOrEmpty(partitionNode.PartitionTable) && partitionNode.PartitionTable.IndexOf('[') == -1)
				partitionNode.PartitionTable = string.Format("[{0}].[{1}]", SsisConnection.MakeSqlBracket(SsisConnection.GetSchema(partitionNode.TargetTable)), SsisConnection.MakeSqlBracket(partitionNode.PartitionTable));
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.propertyGrid = new BasePropertyGrid();
			this.SuspendLayout();
			// 
			// propertyGrid
			// 
			this.propertyGrid.CommandsVisibleIfAvailable = false;
			this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.propertyGrid.LocalizableSelectedObject = null;
			this.propertyGrid.Location = new System.Drawing.Point(0, 0);
			this.propertyGrid.Name = "propertyGrid";
			this.propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			this.propertyGrid.Size = new System.Drawing.Size(357, 376);
			this.propertyGrid.TabIndex = 0;
			this.propertyGrid.ToolbarVisible = false;
			// 
			// PartitionView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.propertyGrid);
			this.Name = "PartitionView";
			this.Size = new System.Drawing.Size(357, 376);
			this.ResumeLayout(false);
		}

		#region PartitionNode Property Class
		/// <summary>
		/// Object shown in the property grid. It mirrors the task's properties in its own fields
		/// and implements ICustomTypeDescriptor, so the grid sees a property list that depends on
		/// Action.
		/// </summary>
		[Microsoft.DataTransformationServices.Controls.SortProperties(new string[] { "Action", "TargetTable", "PartitionTable", "PartitionKey", "PartitionKeyNext", "CreatePrimaryKeys", "Granularity", "Filegroup", "ResultVariable" })]
		sealed class PartitionNode : ICustomTypeDescriptor, ISelectionNode
		{
			private TaskHost task;
			private IDtsConnectionService dtsConnectionService;
			private GeneralView.Configuration generalConfig;
			private string action;
			private string targetTable;
			private string partitionTable;
			private string partitionKey;
			private int granularity;
			private string filegroup;
			private string partitionKeyNext;
			private bool createPrimaryKeys;
			private string resultVariable;

			// Throws when no connection service is given; the host and configuration are stored
			// without checks.
			public PartitionNode(TaskHost host, IDtsConnectionService dss, GeneralView.Configuration gc)
			{
				task = host;
				generalConfig = gc;
				if (dss == null)
					throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
				dtsConnectionService = dss;
			}

            #region ICustomTypeDescriptor Members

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

			// Builds the visible property list in a fixed order, with Action first and then the
			// properties used by the current action. For example, Split partition yields Action,
			// TargetTable, Granularity, while an empty or unknown Action yields only Action.
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				// Passing true bypasses this custom descriptor, so the lookup returns the class's
				// plain properties instead of recursing into this method.
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList orderedProperties = new ArrayList();

				orderedProperties.Add(pdc.Find("Action", false));
				switch (Action)
				{
					case "Create partition function":
						orderedProperties.Add(pdc.Find("TargetTable", false));
						orderedProperties.Add(pdc.Find("PartitionTable", false));
						orderedProperties.Add(pdc.Find("Filegroup", false));
						orderedProperties.Add(pdc.Find("CreatePrimaryKeys", false));
                        break;

					case "Drop partition function":
						orderedProperties.Add(pdc.Find("TargetTable", false));
						orderedProperties.Add(pdc.Find("PartitionTable", false));
						orderedProperties.Add(pdc.Find("PartitionKey", false));
						orderedProperties.Add(pdc.Find("PartitionKeyNext", false));
                        break;

					case "Alter partition function":
						orderedProperties.Add(pdc.Find("TargetTable", false));
						orderedProperties.Add(pdc.Find("PartitionTable", false));
						orderedProperties.Add(pdc.Find("PartitionKey", false));
                        break;

					case "Split partition":
						orderedProperties.Add(pdc.Find("TargetTable", false));
						orderedProperties.Add(pdc.Find("Granularity", false));
                        break;

					case "Switch in table":
						orderedProperties.Add(pdc.Find("TargetTable", false));
						orderedProperties.Add(pdc.Find("PartitionKey", false));
						orderedProperties.Add(pdc.Find("ResultVariable", false));
                        break;

					default:
						break;
				}

				return new PropertyDescriptorCollection((PropertyDescriptor[])orderedProperties.ToArray(typeof(PropertyDescriptor)));
			}

			// Uses an empty filter, so every declared property is a candidate before the
			// per-action selection.
			public PropertyDescriptorCollection GetProperties()
			{
				return GetProperties(new Attribute[] { });
			}

			public object GetPropertyOwner(PropertyDescriptor pd)
			{
				return this;
			}
			#endregion

			#region Loading and storing task properties
			/// <summary>
			/// Init proprties of tree node from SSIS task.
			/// </summary>
			public void LoadProps()
			{
				DBPartitions task = (DBPartitions)this.task.InnerObject;
				// Action is assigned first because its setter calls InitVars when the value
				// changes, and InitVars clears every other field. Assigned later, it would wipe
				// the values loaded below.
				this.Action = task.Action;
				this.TargetTable = task.TargetTable;
				this.PartitionTable = task.PartitionTable;
				this.PartitionKey = task.PartitionKey;
				this.Granularity = task.Granularity;
				this.Filegroup = task.Filegroup;
				this.PartitionKeyNext = task.PartitionKeyNext;
				this.CreatePrimaryKeys = task.CreatePrimaryKeys;
				this.ResultVariable = task.Result;
			}

			/// <summary>
			/// Store task properties from tree node.
			/// </summary>
			public void StoreProps()
			{
				// Writes every field regardless of action, including the defaults that InitVars
				// left in fields the current action does not use.
				DBPartitions task = (DBPartitions)this.task.InnerObject;
				task.Action = this.Action;
				task.TargetTable = this.TargetTable;
				task.PartitionTable = this.PartitionTable;
				task.PartitionKey = this.PartitionKey;
				task.Granularity = this.Granularity;
				task.Filegroup = this.Filegroup;
				task.PartitionKeyNext = this.PartitionKeyNext;
				task.CreatePrimaryKeys = this.CreatePrimaryKeys;
				task.Result = this.ResultVariable;
			}

			// Variant that reports connection or query errors to the user.
			public object[] GetTables()
			{
				return GetTables(true).ToArray();
			}

			// Returns the partitioned tables as [schema].[table] strings. On a missing connection
			// or a failed query it returns whatever was collected, possibly empty, and shows the
			// message only when reportError is true.
			public ArrayList GetTables(bool reportError)
			{
				ArrayList tables = new ArrayList();
				string errorMsg = null;
                Microsoft.DataWarehouse.Controls.WaitCursor wc = new Microsoft.DataWarehouse.Controls.WaitCursor();
				// A null result means no usable connection was obtained for the configured name;
				// that case becomes InvalidDBConnection.
				SsisConnection sc = UtilsUI.GetConnection(dtsConnectionService.GetConnections(), generalConfig.Connection, reportError);
				if (sc != null)
				{
					try
					{
						// Sets the database from the general configuration before the query runs.
						sc.Database = generalConfig.Database;

						// get tables
						foreach (DataRow r in sc.ExecuteQueryMulti(Sql.SelectPartitionedTables, new object[0], true))
							tables.Add(string.Format("[{0}].[{1}]", SsisConnection.MakeSqlBracket(r[0]), SsisConnection.MakeSqlBracket(r[1])));
					}
					catch (Exception e)
					{
						// Keeps only the message and does not rethrow, so callers get whatever
						// tables were added before the failure.
						errorMsg = e.Message;
					}
					finally
					{
						sc.Dispose();
                        wc.Dispose();
                    }
				}
				else
					errorMsg = Res.Common.InvalidDBConnection;

				if (errorMsg != null && reportError)
					UtilsUI.ShowException(errorMsg);

				return tables;
			}
            #endregion

            #region DBPartitions Properties Management
            // RefreshProperties.All makes the grid read GetProperties again after a change, so the
            // shown fields follow the new action.
            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyCategory(typeof(Res.DBPartitions), "TaskCategory")]
            [LocalizablePropertyDescription(typeof(Res.DBPartitions), "PartitionAction")]
            [List("GetActionTypes")]
            [TypeConverter(typeof(ListConverter))]
            [Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
            public string Action
			{
				get { return action; }

				set
				{
					// Only a real change resets the other fields, so setting the same action again
					// keeps what the user entered.
					if (value != action)
					{
						action = value;
						InitVars();
					}
				}
			}

			[TypeConverter(typeof(ListConverter))]
			[List("GetTables")]
			[Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
			[LocalizablePropertyCategory(typeof(Res.DBPartitions), "TaskCategory")]
			[LocalizablePropertyDescription(typeof(Res.DBPartitions), "TargetTable")]
			public string TargetTable
			{
				get { return targetTable; }
				set { targetTable = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.DBPartitions), "TaskCategory")]
			[LocalizablePropertyDescription(typeof(Res.DBPartitions), "PartitionTable")]
			public string PartitionTable
			{
				get { return partitionTable; }
				set { partitionTable = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.DBPartitions), "TaskCategory")]
			[LocalizablePropertyDescription(typeof(Res.DBPartitions), "PartitionKey")]
			public string PartitionKey
			{
				get { return partitionKey; }
				set { partitionKey = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.DBPartitions), "TaskCategory")]
			[LocalizablePropertyDescription(typeof(Res.DBPartitions), "PartitionGranularity")]
			public int Granularity
			{
				get { return granularity; }
				set { granularity = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.DBPartitions), "TaskCategory")]
			[LocalizablePropertyDescription(typeof(Res.DBPartitions), "Filegroup")]
			public string Filegroup
			{
				get { return filegroup; }
				set { filegroup = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.DBPartitions), "TaskCategory")]
			[LocalizablePropertyDescription(typeof(Res.DBPartitions), "PartitionKeyNext")]
			public string PartitionKeyNext
			{
				get { return partitionKeyNext; }
				set { partitionKeyNext = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.DBPartitions), "TaskCategory")]
			[LocalizablePropertyDescription(typeof(Res.DBPartitions), "CreatePrimaryKeys")]
			public bool CreatePrimaryKeys
			{
				get { return createPrimaryKeys; }
				set { createPrimaryKeys = value; }
			}

			[TypeConverter(typeof(VariableEditor))]
			[LocalizablePropertyCategory(typeof(Res.DBPartitions), "TaskCategory")]
			[LocalizablePropertyDescription(typeof(Res.DBPartitions), "ResultVariableDescription")]
			[Variable]
			public string ResultVariable
			{
				get { return resultVariable; }
				set { resultVariable = value; }
			}

			// Resets every action-dependent field to its default: empty strings, Granularity 1 and
			// no primary key creation.
			void InitVars()
			{
				targetTable = string.Empty;

				partitionTable = string.Empty;
				partitionKey = string.Empty;
				granularity = 1;
				filegroup = string.Empty;

				partitionKeyNext = string.Empty;
				createPrimaryKeys = false;

				resultVariable = string.Empty;
			}

			// Named by the List attribute on Action as the source of its choices.
			public object[] GetActionTypes()
			{
				return ActionTypes;
			}
			#endregion

			#region ISelectionNode Members

			// Hidden from the grid; exposes the task host as the ISelectionNode member.
			[Browsable(false)]
			public Microsoft.SqlServer.Dts.Runtime.TaskHost Host
			{
				get { return task; }
			}
			#endregion
		}
		#endregion

	}
}
