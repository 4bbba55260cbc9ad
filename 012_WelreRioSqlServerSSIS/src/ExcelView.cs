/*
 * Provides the property-grid page of an SSIS task editor for a host whose inner object is an
 * ExcelTask. OnInitialize wraps the task host in a nested ExcelNode, copies the task's settings
 * into it with LoadProps and hands the node to the grid. After that, OnValidate checks the edited
 * values for the chosen action and OnCommit writes them back with StoreProps. ExcelNode keeps a
 * few shared string slots (worksheet, three parameters, two results) and their variable flags, and
 * exposes them under different property names depending on the action. GetProperties picks which
 * of those names the grid shows. ActionTypesString ties display strings to the action enum by
 * position, so conversions in both directions depend on its order.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime.Design;

using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Grid-based editor view. OnInitialize must run before OnCommit, OnValidate or the explicit
	/// Dispose, because all three use m_excelNode and only OnInitialize assigns it.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	[Microsoft.SqlServer.Dts.Design.HelpContextAttribute("http://help.example/ssis/excel-task")]
	internal class ExcelView : System.Windows.Forms.UserControl, System.IDisposable, Microsoft.DataTransformationServices.Controls.IDTSTaskUIView
	{
		#region Fields

		/// <summary>
		/// Docked to fill the control. Its selected object is the ExcelNode, so every edit the user
		/// makes goes through that node's properties.
		/// </summary>
		private BasePropertyGrid propertyGridGeneral;
		/// <summary>
		/// Designer container, released in Dispose(bool).
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Created in OnInitialize. It holds the edited copy of the task settings until OnCommit
		/// stores them in the task.
		/// </summary>
		private ExcelNode m_excelNode;

		#endregion

		#region Constructors & Destructors

		/// <summary>
		/// Only builds the controls; the view has no task to show until OnInitialize.
		/// </summary>
		internal ExcelView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Inside the class, this call resolves to the public Dispose() inherited from the control
		/// base class. The explicit IDisposable.Dispose below is reached only through an
		/// IDisposable reference.
		/// </summary>
		~ExcelView()
		{
			this.Dispose();
		}

		#endregion
	
		#region IDisposable

		/// <summary>
		/// Releases the control first and then the node. m_excelNode is assigned only in
		/// OnInitialize, so the node call depends on the view having been initialized.
		/// </summary>
		void System.IDisposable.Dispose()
		{
			base.Dispose();
			m_excelNode.Dispose();
		}

		#endregion

		#region IDTSTaskUIView

		/// <summary>
		/// The taskHost argument is not used. The node already holds the TaskHost from
		/// OnInitialize, and StoreProps writes every edited value back into it, including the name
		/// and description.
		/// </summary>
		public virtual void OnCommit(object taskHost)
		{
			m_excelNode.StoreProps();
		}

		/// <summary>
		/// Rejects a null host, then requires the host's inner object to be an ExcelTask. LoadProps
		/// and StoreProps later cast InnerObject to ExcelTask without checking again. The
		/// connections argument is passed on to ExcelNode, which casts it to IDtsConnectionService.
		/// </summary>
		public void OnInitialize(Microsoft.DataTransformationServices.Controls.IDTSTaskUIHost treeHost, 
			System.Windows.Forms.TreeNode viewNode, object taskHost, object connections)
		{
			if(taskHost == null)
				throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

			// A non-null argument of another type makes this cast throw InvalidCastException
			// rather than the ArgumentException below.
			TaskHost host = (TaskHost)taskHost;
			if(!(host.InnerObject is ExcelTask))
				throw new ArgumentException(Res.Excel.MustInitializeToTask, "taskHost");

			m_excelNode = new ExcelNode(host, connections);
			// Loads the stored task values before the node reaches the grid, so the first display
			// shows them rather than the node's field defaults.
			m_excelNode.LoadProps();

			// The grid receives the node itself. Because the node implements
			// ICustomTypeDescriptor, the property list it offers depends on the current action.
			propertyGridGeneral.LocalizableSelectedObject = m_excelNode;
		}

		/// <summary>
		/// Leaves both ref arguments as the caller passed them, so the caller's initial values
		/// decide whether the user may leave the page.
		/// </summary>
		public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
		{

		}

		public void OnSelection()
		{
			
		}

		/// <summary>
		/// Checks run in a fixed order and stop at the first failure, so only one reason is
		/// reported at a time, and a missing connection is reported before any action-specific
		/// problem. Example: RenameSheet with a connection set, an empty worksheet and an empty new
		/// name reports WorksheetInvalid. OldName shares the worksheet field, and that check comes
		/// before the new-name check.
		/// </summary>
		public void OnValidate(ref bool bViewIsValid, ref string reason)
		{
			// Resolved once from the display string; every check below compares against this
			// value.
			ExcelTask.ActionTypes nAction = m_excelNode.GetAction();

			if(string.IsNullOrEmpty(m_excelNode.ExcelConnection))
			{
				bViewIsValid = false;
				reason = Res.Excel.ConnectionInvalid;
				return;
			}

			// SourceStream and TargetStream both read the first parameter slot, so these two
			// checks differ only in the action they apply to.
			if(string.IsNullOrEmpty(m_excelNode.SourceStream) && nAction == ExcelTask.ActionTypes.Load)
			{
				bViewIsValid = false;
				reason = Res.Excel.SourceInvalid;
				return;
			}

			if(string.IsNullOrEmpty(m_excelNode.TargetStream) && nAction == ExcelTask.ActionTypes.Save)
			{
				bViewIsValid = false;
				reason = Res.Excel.TargetInvalid;
				return;
			}

			// ResultVariable reads the first result slot, the same slot that FoundColumnVariable
			// and ReplaceCountVariable use.
			if(string.IsNullOrEmpty(m_excelNode.ResultVariable) && nAction == ExcelTask.ActionTypes.GetSheets)
			{
				bViewIsValid = false;
				reason = Res.Excel.ResultInvalid;
				return;
			}

			// Any action other than these four needs a worksheet name or variable. For RenameSheet
			// that is the old name, which OldName keeps in the same field as Worksheet.
			if(string.IsNullOrEmpty(m_excelNode.Worksheet) && (
				nAction != ExcelTask.ActionTypes.Load &&
				nAction != ExcelTask.ActionTypes.Save &&
				nAction != ExcelTask.ActionTypes.GetSheets &&
				nAction != ExcelTask.ActionTypes.SetPassword))
			{
				bViewIsValid = false;
				reason = Res.Excel.WorksheetInvalid;
				return;
			}

			// NewName reads the first parameter slot. It holds either a literal name or a variable
			// name, depending on IsNewNameVariable.
			if(string.IsNullOrEmpty(m_excelNode.NewName) && (nAction == ExcelTask.ActionTypes.RenameSheet))
			{
				bViewIsValid = false;
				reason = Res.Excel.NewNameInvalid;
				return;
			}

			// Value is required only for Find and CellVisible.
			if(string.IsNullOrEmpty(m_excelNode.Value) && (nAction == ExcelTask.ActionTypes.Find || nAction == ExcelTask.ActionTypes.CellVisible))
			{
				bViewIsValid = false;
				reason = Res.Excel.ValueInvalid;
				return;
			}

			// This is the last check, so it needs no return. If none of the checks fire, the
			// method never sets bViewIsValid, and both ref arguments keep the values the caller
			// passed in.
			if(string.IsNullOrEmpty(m_excelNode.OldValue) && (nAction == ExcelTask.ActionTypes.Replace))
			{
				bViewIsValid = false;
				reason = Res.Excel.OldValueInvalid;
			}
		}
		
		#endregion

		#region Designer

		/// <summary>
		/// Standard designer disposal: the components container is released only on an explicit
		/// dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer-generated layout: one categorized property grid with its toolbar, filling a 357
		/// by 376 control.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.propertyGridGeneral = new BasePropertyGrid();
			this.SuspendLayout();
			// 
			// propertyGridGeneral
			// 
			this.propertyGridGeneral.CommandsVisibleIfAvailable = false;
			this.propertyGridGeneral.Dock = System.Windows.Forms.DockStyle.Fill;
			this.propertyGridGeneral.LocalizableSelectedObject = null;
			this.propertyGridGeneral.Location = new System.Drawing.Point(0, 0);
			this.propertyGridGeneral.Name = "propertyGridGeneral";
			this.propertyGridGeneral.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			this.propertyGridGeneral.Size = new System.Drawing.Size(357, 376);
			this.propertyGridGeneral.TabIndex = 0;
			this.propertyGridGeneral.ToolbarVisible = true;
			// 
			// ExcelView
			// 
			this.Controls.Add(this.propertyGridGeneral);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "ExcelView";
			this.Size = new System.Drawing.Size(357, 376);
			this.ResumeLayout(false);
		}

		#endregion

		#region Constants & Tables

		/// <summary>
		/// Display strings for the actions. Each entry's position must equal the integer value of
		/// the matching ExcelTask.ActionTypes member. LoadProps indexes this array with the enum's
		/// value, and GetAction casts a found index back to the enum. Reordering or inserting
		/// entries without changing the enum in step would map actions wrongly in both directions.
		/// </summary>
		private static string[] ActionTypesString = {
														Res.Excel.ActionLoad,
														Res.Excel.ActionSave,
														Res.Excel.ActionGetSheets,
														Res.Excel.ActionNew,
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

		#endregion

		#region Editor Property

		/// <summary>
		/// Editable copy of the task's settings shown in the grid. Values live in a few shared
		/// slots, and the node gives them different names per action: for example, Value, NewName,
		/// OldValue, OpenPassword, SourceStream and IncludeHidden all use m_param1. GetProperties
		/// exposes only the names that fit the current Action. The setters of Action and of the
		/// Is...Variable flags clear the slots they affect, so a value entered under one meaning is
		/// not reused under another. The list in this attribute contains every property name that
		/// GetProperties can add.
		/// </summary>
		[SortProperties(
		new string[] { 
						"Name", 
						"Description",                    
						"StopOnFailure", 
						"Action", 
						"ExcelConnection", 
						"SaveAtEnd",
						"ResultVariable",
						"IncludeHidden",
						"SourceStream", 
						"TargetStream",
						"IsWorksheetVariable",                       
						"WorksheetVariable", 
						"Worksheet",  
						"IsOldNameVariable",
						"OldNameVariable",
						"OldName",
						"IsNewNameVariable",
						"NewNameVariable",
						"NewName",
						"IsValueVariable",
						"ValueVariable",						
						"Value", 
						"IsStartColumnVariable",
						"StartColumnVariable", 
						"StartColumn",
						"IsStartRowVariable",
						"StartRowVariable", 
						"StartRow",
						"IsCountVariable",						
						"CountVariable",
						"Count",
						"FoundColumnVariable",
						"FoundRowVariable",
						"IsOldValueVariable",
						"OldValueVariable",
						"OldValue",
						"IsNewValueVariable",
						"NewValueVariable",
						"NewValue",
						"ReplaceCountVariable", 
						"IsOpenPasswordVariable",
						"OpenPasswordVariable", 
						"OpenPassword", 
						"IsModifyPasswordVariable",						
						"ModifyPasswordVariable", 
						"ModifyPassword", 
		})]

		internal class ExcelNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
		{
			// Mirrors the host's name and description; copied to and from the TaskHost itself
			// rather than the inner task.
			private string m_name;
			private string m_description;
			// Name of the connection manager. Setting it through the property to a new value also
			// clears the sheet cache and the worksheet.
			private string m_excelConnection = string.Empty;
			// Defaults only; LoadProps overwrites both flags from the task.
			private bool m_stopOnFail = true;
			private bool m_saveAtEnd = true;
			// One of the ActionTypesString entries, converted to the enum by GetAction.
			private string m_action;
			// Worksheet name or variable name. For RenameSheet it also holds the old sheet name.
			private string m_worksheet = string.Empty;
			// Shared parameter slots whose meaning depends on the action. Numbers and booleans are
			// kept as text, so StartColumn 3 is stored as "3".
			private string m_param1 = string.Empty;
			private string m_param2 = string.Empty;
			private string m_param3 = string.Empty;
			// Shared result slots. m_result1 serves ResultVariable, FoundColumnVariable and
			// ReplaceCountVariable; m_result2 serves FoundRowVariable.
			private string m_result1 = string.Empty;
			private string m_result2 = string.Empty;

			// When a flag is set, the matching slot holds a variable name instead of a literal
			// value. m_isWorksheetVar also backs IsOldNameVariable.
			private bool m_isWorksheetVar = false;
			private bool m_isParam1Var = false;
			private bool m_isParam2Var = false;
			private bool m_isParam3Var = false;

			// Host whose name, description and inner ExcelTask are read by LoadProps and written
			// by StoreProps.
			private TaskHost m_taskHost;
			// Connection service taken from the view's connections argument; GetSheets uses it to
			// find the connection manager by name.
			private IDtsConnectionService m_connService;
			// Taken from the host's site; the constructor fails if the site does not provide it.
			private IDtsVariableService m_varService;

			// Sheet names from the last successful GetSheets call. Null means not yet loaded; it
			// is reset whenever ExcelConnection changes.
			private string[] m_sheetCache;

			// Casts connections to IDtsConnectionService, so a null argument fails with
			// ArgumentNullException and an object of another type with InvalidCastException.
			// Fetching the variable service needs both taskHost and its Site to be non-null.
			public ExcelNode(TaskHost taskHost, object connections)
			{
				m_taskHost = taskHost;
				IDtsConnectionService connService = (IDtsConnectionService)connections;
				if(connService == null)
					throw new ArgumentNullException(string.Format(Res.Common.CantAccess,"IDtsConnectionService"));
				m_connService = connService;

				m_varService = taskHost.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
				if(m_varService == null)
					throw new ArgumentNullException(string.Format(Res.Common.CantAccess,"IDtsVariableService"));
			}

			~ExcelNode()
			{
				Dispose();
			}
		
			// Copies the task's settings into the node, and the order matters because several
			// setters clear other fields. ExcelConnection clears the worksheet; Action clears the
			// worksheet and every parameter and result slot; IsWorksheetVariable clears the
			// worksheet. These run first and the worksheet is loaded after them. The parameter
			// flags and slots are assigned to the fields directly, bypassing the action-dependent
			// property setters.
			public void LoadProps()
			{
				this.Name			= m_taskHost.Name;
				this.Description	= m_taskHost.Description;

				ExcelTask cp				= (ExcelTask)m_taskHost.InnerObject;

				this.ExcelConnection		= cp.ExcelConnection;
				this.StopOnFailure			= cp.StopOnFailure;
				// Converts the enum to its display string by index. An enum value at or beyond the
				// array's length throws IndexOutOfRangeException.
				this.Action					= ExcelView.ActionTypesString[(int)cp.Action];
				this.SaveAtEnd				= cp.SaveAtEnd;

				this.IsWorksheetVariable	= cp.IsWorksheetVariable;
				this.Worksheet				= cp.Worksheet;
				this.m_isParam1Var			= cp.IsParameter1Variable;
				this.m_param1				= cp.Parameter1;
				this.m_isParam2Var			= cp.IsParameter2Variable;
				this.m_param2				= cp.Parameter2;
				this.m_isParam3Var			= cp.IsParameter3Variable;
				this.m_param3				= cp.Parameter3;
				this.m_result1				= cp.Result1;
				this.m_result2				= cp.Result2;
			}

			// Inverse of LoadProps. The slots are written unchanged, so whatever the per-action
			// properties stored in them reaches the task's Parameter and Result properties as is.
			public void StoreProps()
			{
				m_taskHost.Name				= this.Name;
				m_taskHost.Description		= this.Description;

				ExcelTask cp				= (ExcelTask)m_taskHost.InnerObject;

				cp.ExcelConnection			= this.ExcelConnection;
				cp.StopOnFailure			= this.StopOnFailure;

				// Display string to enum through the same lookup OnValidate and GetProperties use.
				cp.Action					= this.GetAction();
				cp.SaveAtEnd				= this.SaveAtEnd;

				cp.IsWorksheetVariable		= this.IsWorksheetVariable;
				cp.Worksheet				= this.Worksheet;
				cp.IsParameter1Variable		= this.m_isParam1Var;
				cp.Parameter1				= this.m_param1;
				cp.IsParameter2Variable		= this.m_isParam2Var;
				cp.Parameter2				= this.m_param2;
				cp.IsParameter3Variable		= this.m_isParam3Var;
				cp.Parameter3				= this.m_param3;
				cp.Result1					= this.m_result1;
				cp.Result2					= this.m_result2;
			}

			// Searches ActionTypesString for the current display string using ordinal string
			// equality and casts the found index to the enum. Example: if Action equals the entry
			// at index 2, the result is the enum member whose value is 2. If Action matches no
			// entry, FindIndex returns -1, and that value is cast as is.
			public ExcelTask.ActionTypes GetAction()
			{
				int nFind = Array.FindIndex(ActionTypesString, delegate(string item) { return item == Action; });
				return (ExcelTask.ActionTypes)nFind;
			}

			#region IDisposable

			// The node has nothing to release; the method exists to satisfy IDisposable.
			public void Dispose()
			{}

			#endregion

			#region ICustomTypeDescriptor

			// Every TypeDescriptor call in this region passes noCustomTypeDesc as true. That makes
			// it use the type's reflected metadata instead of calling back into this descriptor,
			// which would recurse.
			public AttributeCollection GetAttributes()
			{
				return TypeDescriptor.GetAttributes(this,true);
			}

			public string GetClassName()
			{
				return TypeDescriptor.GetClassName(this,true);
			}

			public string GetComponentName()
			{
				return TypeDescriptor.GetComponentName(this,true);
			}

			public TypeConverter GetConverter()
			{
				return TypeDescriptor.GetConverter(this,true);
			}

			public EventDescriptor GetDefaultEvent()
			{
				return TypeDescriptor.GetDefaultEvent(this,true);
			}

			public PropertyDescriptor GetDefaultProperty()
			{
				return TypeDescriptor.GetDefaultProperty(this,true);
			}

			public object GetEditor(Type editorBaseType)
			{
				return TypeDescriptor.GetEditor(this,editorBaseType,true);
			}

			public EventDescriptorCollection GetEvents(Attribute[] attributes)
			{
				return TypeDescriptor.GetEvents(this,attributes,true);
			}

			public EventDescriptorCollection GetEvents()
			{
				return TypeDescriptor.GetEvents(this,true);
			}

			// Starts from all reflected properties that match the attributes, then builds a new
			// collection in a fixed order: the five general settings first, then only the entries
			// that apply to the current action. For each value that can be a literal or a
			// variable, the Is...Variable flag is added, followed by exactly one of the pair.
			// Properties left out are hidden from the grid.
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				PropertyDescriptorCollection pdOriginal = TypeDescriptor.GetProperties(this,attributes,true);
				ArrayList alDynamic = new ArrayList();

				alDynamic.Add(pdOriginal.Find("Name",false));
				alDynamic.Add(pdOriginal.Find("Description",false));
				alDynamic.Add(pdOriginal.Find("StopOnFailure",false));
				alDynamic.Add(pdOriginal.Find("Action",false));
				alDynamic.Add(pdOriginal.Find("ExcelConnection",false));
				// An action outside these cases, including a -1 from a failed lookup, adds nothing
				// more, leaving only the general settings.
				switch(this.GetAction())
				{
					case ExcelTask.ActionTypes.Load:
						alDynamic.Add(pdOriginal.Find("SourceStream",false));
						break;

					case ExcelTask.ActionTypes.Save:
						alDynamic.Add(pdOriginal.Find("TargetStream",false));
						break;

					// GetSheets lists no worksheet and no SaveAtEnd. Its two settings live in
					// m_result1 and m_param1.
					case ExcelTask.ActionTypes.GetSheets:						
						alDynamic.Add(pdOriginal.Find("ResultVariable",false));
						alDynamic.Add(pdOriginal.Find("IncludeHidden",false));
						break;

					case ExcelTask.ActionTypes.NewSheet:
					case ExcelTask.ActionTypes.DeleteSheet:
					case ExcelTask.ActionTypes.ClearSheet:
						alDynamic.Add(pdOriginal.Find("SaveAtEnd",false));
						alDynamic.Add(pdOriginal.Find("IsWorksheetVariable",false));
						// The flag's current value picks which descriptor is listed: with
						// IsWorksheetVariable true the grid gets WorksheetVariable, otherwise
						// Worksheet. The flag carries RefreshProperties.All, so changing it makes
						// the grid ask for this list again.
						alDynamic.Add(this.IsWorksheetVariable ? pdOriginal.Find("WorksheetVariable",false) : pdOriginal.Find("Worksheet",false));						
						break;

					case ExcelTask.ActionTypes.RenameSheet:
						alDynamic.Add(pdOriginal.Find("SaveAtEnd",false));
						alDynamic.Add(pdOriginal.Find("IsOldNameVariable",false));
						// The old-name pair shares the worksheet field and flag, so it follows
						// IsWorksheetVariable exactly.
						alDynamic.Add(this.IsOldNameVariable ? pdOriginal.Find("OldNameVariable",false) : pdOriginal.Find("OldName",false));
						alDynamic.Add(pdOriginal.Find("IsNewNameVariable",false));
						alDynamic.Add(this.IsNewNameVariable ? pdOriginal.Find("NewNameVariable",false) : pdOriginal.Find("NewName",false));
						break;

					// The start column and the count live in m_param1 and m_param2 for this
					// action; StartColumn and IsCountVariable map to those slots.
					case ExcelTask.ActionTypes.DeleteColumns:
						alDynamic.Add(pdOriginal.Find("SaveAtEnd",false));
						alDynamic.Add(pdOriginal.Find("IsWorksheetVariable",false));
						alDynamic.Add(this.IsWorksheetVariable ? pdOriginal.Find("WorksheetVariable",false) : pdOriginal.Find("Worksheet",false));
						alDynamic.Add(pdOriginal.Find("IsStartColumnVariable",false));
						alDynamic.Add(this.IsStartColumnVariable ? pdOriginal.Find("StartColumnVariable",false) : pdOriginal.Find("StartColumn",false));
						alDynamic.Add(pdOriginal.Find("IsCountVariable",false));
						alDynamic.Add(this.IsCountVariable ? pdOriginal.Find("CountVariable",false) : pdOriginal.Find("Count",false));
						break;

					// Same layout as DeleteColumns, with the start row in m_param1 instead of the
					// start column.
					case ExcelTask.ActionTypes.DeleteRows:
						alDynamic.Add(pdOriginal.Find("SaveAtEnd",false));
						alDynamic.Add(pdOriginal.Find("IsWorksheetVariable",false));
						alDynamic.Add(this.IsWorksheetVariable ? pdOriginal.Find("WorksheetVariable",false) : pdOriginal.Find("Worksheet",false));
						alDynamic.Add(pdOriginal.Find("IsStartRowVariable",false));
						alDynamic.Add(this.IsStartRowVariable ? pdOriginal.Find("StartRowVariable",false) : pdOriginal.Find("StartRow",false));
						alDynamic.Add(pdOriginal.Find("IsCountVariable",false));
						alDynamic.Add(this.IsCountVariable ? pdOriginal.Find("CountVariable",false) : pdOriginal.Find("Count",false));
						break;

					// Find uses all three parameters: the value in m_param1, the start column in
					// m_param2 and the start row in m_param3. The hit position goes to the two
					// result variables.
					case ExcelTask.ActionTypes.Find:
						alDynamic.Add(pdOriginal.Find("IsWorksheetVariable",false));
						alDynamic.Add(this.IsWorksheetVariable ? pdOriginal.Find("WorksheetVariable",false) : pdOriginal.Find("Worksheet",false));
						alDynamic.Add(pdOriginal.Find("IsValueVariable",false));
						alDynamic.Add(this.IsValueVariable ? pdOriginal.Find("ValueVariable",false) : pdOriginal.Find("Value",false));
						alDynamic.Add(pdOriginal.Find("IsStartColumnVariable",false));
						alDynamic.Add(this.IsStartColumnVariable ? pdOriginal.Find("StartColumnVariable",false) : pdOriginal.Find("StartColumn",false));
						alDynamic.Add(pdOriginal.Find("IsStartRowVariable",false));
						alDynamic.Add(this.IsStartRowVariable ? pdOriginal.Find("StartRowVariable",false) : pdOriginal.Find("StartRow",false));
						alDynamic.Add(pdOriginal.Find("FoundColumnVariable",false));
						alDynamic.Add(pdOriginal.Find("FoundRowVariable",false));						
						break;

					// Replace keeps the old value in m_param1 and the new value in m_param2, and
					// the replacement count variable in m_result1.
					case ExcelTask.ActionTypes.Replace:
						alDynamic.Add(pdOriginal.Find("SaveAtEnd",false));
						alDynamic.Add(pdOriginal.Find("IsWorksheetVariable",false));
						alDynamic.Add(this.IsWorksheetVariable ? pdOriginal.Find("WorksheetVariable",false) : pdOriginal.Find("Worksheet",false));
						alDynamic.Add(pdOriginal.Find("IsOldValueVariable",false));
						alDynamic.Add(this.IsOldValueVariable ? pdOriginal.Find("OldValueVariable",false) : pdOriginal.Find("OldValue",false));						
						alDynamic.Add(pdOriginal.Find("IsNewValueVariable",false));
						alDynamic.Add(this.IsNewValueVariable ? pdOriginal.Find("NewValueVariable",false) : pdOriginal.Find("NewValue",false));
						alDynamic.Add(pdOriginal.Find("ReplaceCountVariable",false));
						break;

					// SetPassword needs no worksheet; the two passwords use m_param1 and m_param2.
					case ExcelTask.ActionTypes.SetPassword:
						alDynamic.Add(pdOriginal.Find("SaveAtEnd",false));
						alDynamic.Add(pdOriginal.Find("IsOpenPasswordVariable",false));
						alDynamic.Add(this.IsOpenPasswordVariable ? pdOriginal.Find("OpenPasswordVariable",false) : pdOriginal.Find("OpenPassword",false));
						alDynamic.Add(pdOriginal.Find("IsModifyPasswordVariable",false));
						alDynamic.Add(this.IsModifyPasswordVariable ? pdOriginal.Find("ModifyPasswordVariable",false) : pdOriginal.Find("ModifyPassword",false));						
						break;

					// GetCell has no SaveAtEnd. Its column is in m_param1, its row in m_param2 and
					// the result variable in m_result1.
					case ExcelTask.ActionTypes.GetCell:
						alDynamic.Add(pdOriginal.Find("ResultVariable",false));
						alDynamic.Add(pdOriginal.Find("IsWorksheetVariable",false));
						alDynamic.Add(this.IsWorksheetVariable ? pdOriginal.Find("WorksheetVariable",false) : pdOriginal.Find("Worksheet",false));						
						alDynamic.Add(pdOriginal.Find("IsStartColumnVariable",false));
						alDynamic.Add(this.IsStartColumnVariable ? pdOriginal.Find("StartColumnVariable",false) : pdOriginal.Find("StartColumn",false));
						alDynamic.Add(pdOriginal.Find("IsStartRowVariable",false));
						alDynamic.Add(this.IsStartRowVariable ? pdOriginal.Find("StartRowVariable",false) : pdOriginal.Find("StartRow",false));
						break;

					// SetCell uses the same slots as Find: value, column, row.
					case ExcelTask.ActionTypes.SetCell:
						alDynamic.Add(pdOriginal.Find("SaveAtEnd",false));
						alDynamic.Add(pdOriginal.Find("IsWorksheetVariable",false));
						alDynamic.Add(this.IsWorksheetVariable ? pdOriginal.Find("WorksheetVariable",false) : pdOriginal.Find("Worksheet",false));
						alDynamic.Add(pdOriginal.Find("IsValueVariable",false));
						alDynamic.Add(this.IsValueVariable ? pdOriginal.Find("ValueVariable",false) : pdOriginal.Find("Value",false));						
						alDynamic.Add(pdOriginal.Find("IsStartColumnVariable",false));
						alDynamic.Add(this.IsStartColumnVariable ? pdOriginal.Find("StartColumnVariable",false) : pdOriginal.Find("StartColumn",false));
						alDynamic.Add(pdOriginal.Find("IsStartRowVariable",false));
						alDynamic.Add(this.IsStartRowVariable ? pdOriginal.Find("StartRowVariable",false) : pdOriginal.Find("StartRow",false));
						break;

					// Needs only a worksheet and a value, the value kept in m_param1.
					case ExcelTask.ActionTypes.CellVisible:
						alDynamic.Add(pdOriginal.Find("SaveAtEnd",false));
						alDynamic.Add(pdOriginal.Find("IsWorksheetVariable",false));
						alDynamic.Add(this.IsWorksheetVariable ? pdOriginal.Find("WorksheetVariable",false) : pdOriginal.Find("Worksheet",false));						
						alDynamic.Add(pdOriginal.Find("IsValueVariable",false));
						alDynamic.Add(this.IsValueVariable ? pdOriginal.Find("ValueVariable",false) : pdOriginal.Find("Value",false));						
						break;

				}

				// A typed array is needed because the collection constructor takes
				// PropertyDescriptor[].
				PropertyDescriptor[] pdProperties = (PropertyDescriptor[])alDynamic.ToArray(typeof(PropertyDescriptor));
				return new PropertyDescriptorCollection(pdProperties);
			}

			// Same as calling the filtered overload with no attributes.
			public PropertyDescriptorCollection GetProperties()
			{
				return GetProperties(new Attribute[0]);
			}

			// This node owns every descriptor, including the reflected ones.
			public object GetPropertyOwner(PropertyDescriptor pd)
			{
				return this;
			}			

			#endregion

			#region Properties

			[LocalizablePropertyCategoryAttribute(typeof(Res.Common), "GeneralCategory"),
			LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "NameDescription")]
			public string Name
			{
				get
				{
					return m_name;
				}
				set
				{
					m_name = value;
				}
			}

			[LocalizablePropertyCategoryAttribute(typeof(Res.Common), "GeneralCategory"),
			LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "DescDescription")]
			public string Description
			{
				get
				{
					return m_description;
				}
				set
				{
					m_description = value;
				}
			}

			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SettingsCategory"),
			LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "StopOnFailDescription")]
			public bool StopOnFailure
			{
				get
				{
					return m_stopOnFail;
				}
				set
				{
					m_stopOnFail = value;
				}
			}

			// The list attribute names GetActionTypes, which returns ActionTypesString.
			// RefreshProperties.All makes the grid rebuild the property list after a change.
			[TypeConverter(typeof(ListConverter))]
			[Editor(typeof(ListEditor), typeof(UITypeEditor))]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "ActionDescription")]
			[RefreshProperties(RefreshProperties.All)]
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SettingsCategory")]
			[WelreRio.SqlServer.SSIS.Attributes.ListAttribute("GetActionTypes")]
			public string Action
			{
				get
				{
					return m_action;
				}
				// Only a change to a different string empties the worksheet and the parameter and
				// result slots, whose meaning depends on the action. Setting the same string keeps
				// them. The variable flags, SaveAtEnd and the connection are not reset.
				set
				{
					if(m_action != value)
					{
						m_action = value;
						m_worksheet = string.Empty;

						m_param1 = string.Empty;
						m_param2 = string.Empty;
						m_param3 = string.Empty;
						m_result1 = string.Empty;
						m_result2 = string.Empty;
					}
				}
			}

			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SettingsCategory"),
			LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "SaveAtEndDescription")]
			public bool SaveAtEnd
			{
				get
				{
					return m_saveAtEnd;
				}
				set
				{
					m_saveAtEnd = value;
				}
			}

			// The connection attribute names the ExcelConnectionType property below.
			[ConnectionAttribute("ExcelConnectionType")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SettingsCategory")]		
			[TypeConverter(typeof(ConnectionEditor))]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "ExcelConnectionDescription")]
			public string ExcelConnection
			{
				get
				{
					return m_excelConnection;
				}
				// A new name empties the sheet cache, so the next GetSheets call reads from the
				// new connection. It also clears the worksheet, which may not exist in the new
				// workbook.
				set
				{
					if(m_excelConnection != value)
					{
						m_excelConnection = value;
						m_sheetCache = null;

						Worksheet = string.Empty;
					}
				}
			}

			// Shares m_result1 with FoundColumnVariable and ReplaceCountVariable.
			[TypeConverter(typeof(VariableEditor))]
			[WelreRio.SqlServer.SSIS.Attributes.VariableAttribute]		
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SettingsCategory"),
			LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "ResultDescription")]
			public string ResultVariable
			{
				get
				{
					return m_result1;
				}
				set
				{
					m_result1 = value;
				}
			}

			// SourceStream and TargetStream are two names for m_param1. GetProperties shows
			// SourceStream for Load and TargetStream for Save.
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SettingsCategory"),
			LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "SourceVarDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.VariableAttribute]
			[TypeConverter(typeof(VariableEditor))]
			public string SourceStream
			{
				get
				{
					return m_param1;
				}
				set
				{
					m_param1 = value;
				}
			}

			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SettingsCategory"),
			LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "TargetVarDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.VariableAttribute]
			[TypeConverter(typeof(VariableEditor))]
			public string TargetStream
			{
				get
				{
					return m_param1;
				}
				set
				{
					m_param1 = value;
				}
			}

			// A change empties the worksheet, because a sheet name is not a variable name and the
			// reverse.
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SheetCategory"),
			LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "IsWorksheetDescription")]
			[NonEssential]
			[RefreshProperties(RefreshProperties.All)]
			public bool IsWorksheetVariable
			{
				get
				{
					return m_isWorksheetVar;
				}
				set
				{
					if(m_isWorksheetVar != value)
					{
						m_isWorksheetVar = value;
						m_worksheet = string.Empty;
					}
				}
			}

			// The list attribute names GetSheets, which supplies the sheet names from the
			// connection.
			[WelreRio.SqlServer.SSIS.Attributes.ListAttribute("GetSheets",false,true)]
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SheetCategory"),		
			Editor(typeof(ListEditor), typeof(UITypeEditor))]
			[TypeConverter(typeof(Microsoft.SqlServer.Dts.Runtime.Design.ListConverter))]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "WorksheetDescription")]
			public string Worksheet
			{
				get
				{
					return m_worksheet;
				}
				set
				{
					m_worksheet = value;
				}
			}

			// Same field as Worksheet. It is shown instead of Worksheet when IsWorksheetVariable
			// is set.
			[TypeConverter(typeof(VariableEditor))]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "WorksheetVarDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SheetCategory")]		
			[WelreRio.SqlServer.SSIS.Attributes.VariableAttribute]
			public string WorksheetVariable
			{
				get
				{
					return this.Worksheet;
				}
				set
				{
					this.Worksheet = value;
				}
			}

			// Another name for IsWorksheetVariable: both read and write m_isWorksheetVar and clear
			// m_worksheet.
			[LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "IsOldNameDescription")]
			[NonEssential]
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SheetCategory")]
			[RefreshProperties(RefreshProperties.All)]
			public bool IsOldNameVariable
			{
				get
				{
					return m_isWorksheetVar;
				}
				set
				{
					if(m_isWorksheetVar != value)
					{
						m_isWorksheetVar = value;
						m_worksheet = string.Empty;
					}
				}
			}

			// Another name for Worksheet, shown for RenameSheet; it offers the same sheet list.
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SheetCategory"),		
			TypeConverter(typeof(Microsoft.SqlServer.Dts.Runtime.Design.ListConverter))]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "OldNameDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.ListAttribute("GetSheets",false,true)]
			[Editor(typeof(ListEditor), typeof(UITypeEditor))]
			public string OldName
			{
				get
				{
					return m_worksheet;
				}
				set
				{
					m_worksheet = value;
				}
			}

			[LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "OldNameVarDescription")]
			[TypeConverter(typeof(VariableEditor))]
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SheetCategory")]
			[WelreRio.SqlServer.SSIS.Attributes.VariableAttribute]
			public string OldNameVariable
			{
				get
				{
					return this.OldName;
				}
				set
				{
					this.OldName = value;
				}
			}

			// Flag for m_param1. As with the other Is...Variable setters, the slot is cleared only
			// when the flag actually changes.
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SheetCategory")]
			[NonEssential]
			[RefreshProperties(RefreshProperties.All)]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "IsNewNameDescription")]
			public bool IsNewNameVariable
			{
				get
				{
					return m_isParam1Var;
				}
				set
				{
					if(m_isParam1Var != value)
					{
						m_isParam1Var = value;
						m_param1 = string.Empty;
					}
				}
			}

			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SheetCategory"),
			LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "NewNameDescription")]
			public string NewName
			{
				get
				{
					return m_param1;
				}
				set
				{
					m_param1 = value;
				}
			}

			[WelreRio.SqlServer.SSIS.Attributes.VariableAttribute]
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SheetCategory")]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "NewNameVarDescription")]
			[TypeConverter(typeof(VariableEditor))]
			public string NewNameVariable
			{
				get
				{
					return this.NewName;
				}
				set
				{
					this.NewName = value;
				}
			}

			// Same flag and slot as IsNewNameVariable, IsOldValueVariable and
			// IsOpenPasswordVariable; only the action decides which name the grid shows.
			[LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "IsValueDescription")]
			[RefreshProperties(RefreshProperties.All)]
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SheetCategory")]
			[NonEssential]
			public bool IsValueVariable
			{
				get
				{
					return m_isParam1Var;
				}
				set
				{
					if(m_isParam1Var != value)
					{
						m_isParam1Var = value;
						m_param1 = string.Empty;
					}
				}
			}

			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SheetCategory"),
			LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "ValueDescription")]
			public string Value
			{
				get
				{
					return m_param1;
				}
				set
				{
					m_param1 = value;
				}
			}

			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SheetCategory")]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "ValueVarDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.VariableAttribute]
			[TypeConverter(typeof(VariableEditor))]
			public string ValueVariable
			{
				get
				{
					return this.Value;
				}
				set
				{
					this.Value = value;
				}
			}

			// The start column is in m_param1 for DeleteColumns and GetCell, but in m_param2 for
			// Find and SetCell, where the value takes m_param1. For any other action the getter
			// returns false and the setter does nothing.
			[RefreshProperties(RefreshProperties.All)]
			[NonEssential]
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SheetCategory"),
			LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "IsStartColDescription")]
			public bool IsStartColumnVariable
			{
				get
				{
					bool bIsVariable = false;

					switch(this.GetAction())
					{
						case ExcelTask.ActionTypes.DeleteColumns:
						case ExcelTask.ActionTypes.GetCell:
							bIsVariable = m_isParam1Var;
							break;

						case ExcelTask.ActionTypes.Find:
						case ExcelTask.ActionTypes.SetCell:
							bIsVariable = m_isParam2Var;
							break;
					}

					return bIsVariable;
				}
				set
				{
					switch(this.GetAction())
					{
						case ExcelTask.ActionTypes.DeleteColumns:
						case ExcelTask.ActionTypes.GetCell:
							if(m_isParam1Var != value)
							{
								m_isParam1Var = value;
								m_param1 = string.Empty;
							}
							break;

						case ExcelTask.ActionTypes.Find:
						case ExcelTask.ActionTypes.SetCell:
							if(m_isParam2Var!= value)
							{
								m_isParam2Var = value;
								m_param2 = string.Empty;
							}
							break;
					}
				}
			}

			// Stored as text in the slot the action selects; the setter stores value.ToString(),
			// so 5 becomes "5".
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SheetCategory"),
			LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "StartColDescription")]
			public int StartColumn
			{
				get
				{
					// An empty slot is first filled with "1", so reading writes to the node. A
					// fresh DeleteColumns node reports column 1, and StoreProps will then save
					// "1".
					string sResult = string.Empty;

					switch(this.GetAction())
					{
						case ExcelTask.ActionTypes.DeleteColumns:
						case ExcelTask.ActionTypes.GetCell:
							if(string.IsNullOrEmpty(m_param1))
								m_param1 = "1";
							sResult = m_param1;
							break;

						case ExcelTask.ActionTypes.Find:
						case ExcelTask.ActionTypes.SetCell:
							if(string.IsNullOrEmpty(m_param2))
								m_param2 = "1";
							sResult = m_param2;
							break;						
					}

					return Convert.ToInt32 (sResult);
				}
				set
				{
					switch(this.GetAction())
					{
						case ExcelTask.ActionTypes.DeleteColumns:
						case ExcelTask.ActionTypes.GetCell:
							m_param1 = value.ToString();
							break;

						case ExcelTask.ActionTypes.Find:
						case ExcelTask.ActionTypes.SetCell:
							m_param2 = value.ToString();
							break;						
					}
				}
			}

			// Same slot as StartColumn for the current action, holding a variable name when
			// IsStartColumnVariable is set. Other actions read an empty string and ignore writes.
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SheetCategory"),
			LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "StartColVarDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.VariableAttribute]
			[TypeConverter(typeof(VariableEditor))]
			public string StartColumnVariable
			{
				get
				{
					string sResult = string.Empty;

					switch(this.GetAction())
					{
						case ExcelTask.ActionTypes.DeleteColumns:
						case ExcelTask.ActionTypes.GetCell:
							sResult = m_param1;
							break;

						case ExcelTask.ActionTypes.Find:
						case ExcelTask.ActionTypes.SetCell:
							sResult = m_param2;
							break;						
					}

					return sResult;
				}
				set
				{
					switch(this.GetAction())
					{
						case ExcelTask.ActionTypes.DeleteColumns:
						case ExcelTask.ActionTypes.GetCell:
							m_param1 = value;
							break;

						case ExcelTask.ActionTypes.Find:
						case ExcelTask.ActionTypes.SetCell:
							m_param2 = value;
							break;						
					}
				}
			}

			// The row slot depends on the action: m_param1 for DeleteRows, m_param2 for GetCell
			// (after the column), and m_param3 for Find and SetCell (after the value and column).
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SheetCategory")]
			[NonEssential]
			[RefreshProperties(RefreshProperties.All)]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "IsStartRowDescription")]
			public bool IsStartRowVariable
			{
				get
				{
					bool bIsVariable = false;

					switch(this.GetAction())
					{
						case ExcelTask.ActionTypes.DeleteRows:
							bIsVariable = m_isParam1Var;
							break;

						case ExcelTask.ActionTypes.GetCell:
							bIsVariable = m_isParam2Var;
							break;

						case ExcelTask.ActionTypes.Find:
						case ExcelTask.ActionTypes.SetCell:
							bIsVariable = m_isParam3Var;
							break;
					}

					return bIsVariable;
				}
				set
				{
					switch(this.GetAction())
					{
						case ExcelTask.ActionTypes.DeleteRows:
							if(m_isParam1Var != value)
							{
								m_isParam1Var = value;
								m_param1 = string.Empty;
							}
							break;

						case ExcelTask.ActionTypes.GetCell:
							if(m_isParam2Var != value)
							{
								m_isParam2Var = value;
								m_param2 = string.Empty;
							}
							break;

						case ExcelTask.ActionTypes.Find:
						case ExcelTask.ActionTypes.SetCell:
							if(m_isParam3Var != value)
							{
								m_isParam3Var = value;
								m_param3 = string.Empty;
							}
							break;
					}
				}
			}

			// Fills an empty slot with "1" before converting, in the same way as StartColumn.
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SheetCategory"),
			LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "StartRowDescription")]
			public int StartRow
			{
				get
				{
					string sResult = string.Empty;

					switch(this.GetAction())
					{
						case ExcelTask.ActionTypes.DeleteRows:
							if(string.IsNullOrEmpty(m_param1))
								m_param1 = "1";
							sResult = m_param1;
							break;

						case ExcelTask.ActionTypes.GetCell:
							if(string.IsNullOrEmpty(m_param2))
								m_param2 = "1";
							sResult = m_param2;
							break;						

						case ExcelTask.ActionTypes.Find:
						case ExcelTask.ActionTypes.SetCell:
							if(string.IsNullOrEmpty(m_param3))
								m_param3 = "1";
							sResult = m_param3;
							break;						
					}

					return Convert.ToInt32 (sResult);
				}
				set
				{
					switch(this.GetAction())
					{
						case ExcelTask.ActionTypes.DeleteRows:
							m_param1 = value.ToString();
							break;

						case ExcelTask.ActionTypes.GetCell:
							m_param2 = value.ToString();
							break;						

						case ExcelTask.ActionTypes.Find:
						case ExcelTask.ActionTypes.SetCell:
							m_param3 = value.ToString();
							break;						
					}
				}
			}

			// Reads and writes the same per-action slot as StartRow, as a variable name.
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SheetCategory"),
			LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "StartRowVarDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.VariableAttribute]
			[TypeConverter(typeof(VariableEditor))]
			public string StartRowVariable
			{
				get
				{
					string sResult = string.Empty;

					switch(this.GetAction())
					{
						case ExcelTask.ActionTypes.DeleteRows:
							sResult = m_param1;
							break;

						case ExcelTask.ActionTypes.GetCell:
							sResult = m_param2;
							break;						

						case ExcelTask.ActionTypes.Find:
						case ExcelTask.ActionTypes.SetCell:
							sResult = m_param3;
							break;						
					}

					return sResult;
				}
				set
				{
					switch(this.GetAction())
					{
						case ExcelTask.ActionTypes.DeleteRows:
							m_param1 = value;
							break;

						case ExcelTask.ActionTypes.GetCell:
							m_param2 = value;
							break;						

						case ExcelTask.ActionTypes.Find:
						case ExcelTask.ActionTypes.SetCell:
							m_param3 = value;
							break;						
					}
				}
			}

			// Fixed to m_param2, which is the count slot for both DeleteColumns and DeleteRows.
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SheetCategory"),
			LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "IsCountDescription")]
			[NonEssential]
			[RefreshProperties(RefreshProperties.All)]
			public bool IsCountVariable
			{
				get
				{
					return m_isParam2Var;
				}
				set
				{
					if(m_isParam2Var != value)
					{
						m_isParam2Var = value;
						m_param2 = string.Empty;
					}
				}
			}

			// An empty slot defaults to "0" rather than "1", and the getter writes that default
			// into m_param2.
			[LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "CountDescription"),
			LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SheetCategory")]
			public int Count
			{
				get
				{
					if(string.IsNullOrEmpty(m_param2))
						m_param2 = "0";
					return Convert.ToInt32(m_param2);
				}
				set
				{
					m_param2 = value.ToString();
				}
			}

			[TypeConverter(typeof(VariableEditor))]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "CountVarDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.VariableAttribute]
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SheetCategory")]
			public string CountVariable
			{
				get
				{
					return m_param2;
				}
				set
				{
					m_param2 = value;
				}
			}

			// Find's found column goes into m_result1 and its found row into m_result2.
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SettingsCategory"),
			LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "FoundColVarDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.VariableAttribute]
			[TypeConverter(typeof(VariableEditor))]
			public string FoundColumnVariable
			{
				get
				{
					return m_result1;
				}
				set
				{
					m_result1 = value;
				}
			}		

			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SettingsCategory"),
			LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "FoundRowVarDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.VariableAttribute]
			[TypeConverter(typeof(VariableEditor))]
			public string FoundRowVariable
			{
				get
				{
					return m_result2;
				}
				set
				{
					m_result2 = value;
				}
			}		
		
			// Flag for m_param1 under Replace; a change clears the old value.
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SheetCategory"),
			LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "IsOldValueDescription")]
			[RefreshProperties(RefreshProperties.All)]
			[NonEssential]
			public bool IsOldValueVariable
			{
				get
				{
					return m_isParam1Var;
				}
				set
				{
					if(m_isParam1Var != value)
					{
						m_isParam1Var = value;
						m_param1 = string.Empty;
					}
				}
			}		
		
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SheetCategory"),
			LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "OldValueDescription")]
			public string OldValue
			{
				get
				{
					return m_param1;
				}
				set
				{
					m_param1 = value;
				}
			}		

			[LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "OldValueVarDescription")]
			[TypeConverter(typeof(VariableEditor))]
			[WelreRio.SqlServer.SSIS.Attributes.VariableAttribute]
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SheetCategory")]
			public string OldValueVariable
			{
				get
				{
					return this.OldValue;
				}
				set
				{
					this.OldValue = value;
				}
			}

			[RefreshProperties(RefreshProperties.All)]
			[NonEssential]
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SheetCategory"),		
			LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "IsNewValueDescription")]
			public bool IsNewValueVariable
			{
				get
				{
					return m_isParam2Var;
				}
				set
				{
					if(m_isParam2Var != value)
					{
						m_isParam2Var = value;
						m_param2 = string.Empty;
					}
				}
			}		
		
			// Replace's new value, in m_param2.
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SheetCategory"),
			LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "NewValueDescription")]
			public string NewValue
			{
				get
				{
					return m_param2;
				}
				set
				{
					m_param2 = value;
				}
			}

			[TypeConverter(typeof(VariableEditor))]			
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SheetCategory")]		
			[LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "NewValueVarDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.VariableAttribute]
			public string NewValueVariable
			{
				get
				{
					return this.NewValue;
				}
				set
				{
					this.NewValue = value;
				}
			}

			// Same slot as ResultVariable and FoundColumnVariable.
			[TypeConverter(typeof(VariableEditor))]
			[WelreRio.SqlServer.SSIS.Attributes.VariableAttribute]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "ReplaceCountVarDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SettingsCategory")]
			public string ReplaceCountVariable
			{
				get
				{
					return m_result1;
				}
				set
				{
					m_result1 = value;
				}
			}	
		
			// Flag for m_param1 under SetPassword; a change clears the open password.
			[RefreshProperties(RefreshProperties.All)]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "IsOpenPwdDescription")]
			[NonEssential]
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SettingsCategory")]
			public bool IsOpenPasswordVariable
			{
				get
				{
					return m_isParam1Var;
				}
				set
				{
					if(m_isParam1Var != value)
					{
						m_isParam1Var = value;
						m_param1 = string.Empty;
					}
				}
			}		
		
			// PasswordPropertyText masks the value in the grid. The value is held in m_param1 as
			// plain text and written to Parameter1 by StoreProps.
			[LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "OpenPwdDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SettingsCategory"),		
			PasswordPropertyText(true)]
			public string OpenPassword
			{
				get
				{
					return m_param1;
				}
				set
				{
					m_param1 = value;
				}
			}		

			[LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "OpenPwdVarDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SettingsCategory")]
			[WelreRio.SqlServer.SSIS.Attributes.VariableAttribute]
			[TypeConverter(typeof(VariableEditor))]
			public string OpenPasswordVariable
			{
				get
				{
					return this.OpenPassword;
				}
				set
				{
					this.OpenPassword = value;
				}
			}

			[LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "IsModifyPwdDescription")]
			[RefreshProperties(RefreshProperties.All)]
			[NonEssential]
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SettingsCategory")]
			public bool IsModifyPasswordVariable
			{
				get
				{
					return m_isParam2Var;
				}
				set
				{
					if(m_isParam2Var != value)
					{
						m_isParam2Var = value;
						m_param2 = string.Empty;
					}
				}
			}		
		
			// Masked in the grid the same way, and held in m_param2.
			[LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "ModifyPwdDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SettingsCategory")]
			[PasswordPropertyText(true)]
			public string ModifyPassword
			{
				get
				{
					return m_param2;
				}
				set
				{
					m_param2 = value;
				}
			}		
			
			[TypeConverter(typeof(VariableEditor))]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "ModifyPwdVarDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.VariableAttribute]
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SettingsCategory")]
			public string ModifyPasswordVariable
			{
				get
				{
					return this.ModifyPassword;
				}
				set
				{
					this.ModifyPassword = value;
				}
			}		

			// Kept in m_param1 as "True" or "False". An empty slot becomes "True" on first read,
			// so the GetSheets action starts with this option on. Convert.ToBoolean accepts those
			// words in any case and throws on other text.
			[LocalizablePropertyCategoryAttribute(typeof(Res.Excel), "SheetCategory"),
			LocalizablePropertyDescriptionAttribute(typeof(Res.Excel), "IncludeHiddenDescription")]
			public bool IncludeHidden
			{
				get
				{
					if(string.IsNullOrEmpty(m_param1))
						m_param1 = "True";
					return Convert.ToBoolean(m_param1);
				}
				set
				{
					m_param1 = value.ToString();
				}
			}
		
			#endregion

			#region Functions

			[Browsable(false)]
			public string[] FileConnectionType
			{
				get{ return new string[] { "FILE", "FLATFILE" }; }
			}

			// The ConnectionAttribute on ExcelConnection names this property.
			[Browsable(false)]
			public string[] ExcelConnectionType
			{
				get{ return new string[] { "EXCEL+" }; }
			}

			// Returns the shared static array itself, not a copy. Writing into the result would
			// change the mapping that LoadProps and GetAction depend on.
			public object[] GetActionTypes()
			{
				return ExcelView.ActionTypesString;
			}
	
			// Returns cached names when they exist; otherwise it opens the named connection, reads
			// its sheet list and caches it. Any failure, including an empty connection name, is
			// shown to the user as a message. The method then returns the cache, still null, so
			// the next call tries again.
			public object[] GetSheets()
			{
				if(m_sheetCache != null)
					return m_sheetCache;

				// Shows a busy cursor while the workbook is opened; disposed in finally on both
				// paths.
				Microsoft.DataWarehouse.Controls.WaitCursor wCursor = new Microsoft.DataWarehouse.Controls.WaitCursor();
				IExcelConnection excelConn = null;
				
				try
				{
					if(string.IsNullOrEmpty(this.ExcelConnection))
						throw new ApplicationException(Res.Excel.ConnectionInvalid);

					Connections connections			  = m_connService.GetConnections();
					// Looks up the connection manager by the name stored in ExcelConnection.
					ConnectionManager connection      = connections[this.ExcelConnection];

					// The acquired object is used as an IExcelConnection and must be connected
					// before it can list sheets.
					excelConn						  = (IExcelConnection)connection.AcquireConnection(null);
					excelConn.Connect();

					m_sheetCache = excelConn.GetSheetsList();
				}
				catch(Exception e)
				{
					UtilsUI.ShowException(e.Message);
				}
				finally
				{
					// Closes the connection whenever it was acquired, even if Connect or
					// GetSheetsList threw.
					if(excelConn != null)
						excelConn.Close();

					wCursor.Dispose();
				}

				return m_sheetCache;
			}

			// Read-only access to the host passed to the constructor.
			[Browsable(false)]
			public TaskHost Host
			{
				get{ return m_taskHost; }
			}
			#endregion
		}

		#endregion
	}
}
