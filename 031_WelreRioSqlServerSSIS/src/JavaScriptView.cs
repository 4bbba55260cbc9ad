#region #using directives

using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataWarehouse.Controls;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Design;
using System.Drawing.Design;
using TaskHost = Microsoft.SqlServer.Dts.Runtime.TaskHost;
using System.Collections.Generic;
using WelreRio.SqlServer.SSIS.Attributes;
using EnvDTE80;
using EnvDTE;

#endregion

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Task editor view which shows the JavaScript task settings in a property grid.
    /// </summary>
    public class JavaScriptView : UserControl, IDTSTaskUIView
	{
		#region Events

        public event EventHandler JSFileChanged;

		#endregion


		#region Member Variables

        private readonly DTE2 dTE2;
        private readonly JavaScriptSetupParametersView setupParametersView;
        private readonly string dataFilesPath;
        private readonly string currentFilePath;
		private JavaScriptNode jsNode;
		private TaskHost taskHost;
		private IDTSTaskUIHost TreeHost;
        private BasePropertyGrid propertyGrid1;
        private System.ComponentModel.IContainer components;

        #endregion


        #region Constructor

        internal JavaScriptView(DTE2 dTE2, JavaScriptSetupParametersView setupParametersView, string currentFilePath, string dataFilesPath)
		{
            InitializeComponent();
			
			this.dTE2 = dTE2;
            this.setupParametersView = setupParametersView;
            this.dataFilesPath = dataFilesPath;
			this.currentFilePath = currentFilePath;
		}

		#endregion


		#region Properties

		/// <summary>
        /// The <see cref="JavaScriptNode"/> representing the current state of the Java Script view.
		/// </summary>
		public JavaScriptNode Node
		{
			get
			{
				return jsNode;
			}
		}

		#endregion


		#region Methods


		/// <summary>
        /// Save the modified information back to the underlying <see langword="Executable"/> object in the package.
		/// </summary>
		/// <param name="final">Whether this is the final commit.  If true, variables and breakpoints are stored
		/// and the edits are applied to the underlying <see langword="Executable"/>.</param>
		public void CommitData(bool final)
		{
			// OnInitialize has already rejected a host whose inner object is not a JavaScriptTask,
			// so this cast is expected to succeed once the view is initialized; calling this
			// before OnInitialize fails on taskHost.
			JavaScriptTask tk = (taskHost.InnerObject) as JavaScriptTask;
			
			// commit expression
			tk.EditedProperties.Expression = jsNode.Expression;

			// commit validation
			tk.EditedProperties.Validation = jsNode.Validation;

			// commit linkage
			tk.EditedProperties.PackageConnection = jsNode.PackageConnection;
			// The four edited values are written on every commit, final or not, so the linked-task
			// and import paths see the current node state before they load new properties.
			tk.EditedProperties.JavaScriptLinkedTask = jsNode.JavaScriptTask;

			// the rest is done on the final commit only
			if (!final) return;
			
			// disable validation when editing user vars to avoid same warning twice
			// since we will createing missing variables and validate them after
			tk._DisableValidation = true;
			// add new Vars to the Variable list from user parameters, if any
			UtilsUI.StorePropsToVars(this.taskHost, tk.EditedProperties.ParametersValues);

			// Validation is switched back on right after the variables are stored. If
			// StorePropsToVars throws, this line is skipped and validation stays disabled on the
			// task.
			tk._DisableValidation = false;

			// store break points
			List<JavaScriptBreakpoint> parentBreakpoints = new List<JavaScriptBreakpoint>();
			
			// Only breakpoints set in the script file this view opened are kept; breakpoints in
			// other files of the solution are skipped. Each one gets a fresh GUID on every final
			// commit, so identifiers do not survive between commits.
			foreach (Breakpoint breakpoint in dTE2.Debugger.Breakpoints)
			{
				if (breakpoint.File == currentFilePath)
				{
					var brPoint = new JavaScriptBreakpoint
					{
						GUID = Guid.NewGuid().ToString(),
						FileName = Path.GetFileName(breakpoint.File),
						LineNumber = breakpoint.FileLine,
						ColumnNumber = breakpoint.FileColumn,
						Enabled = breakpoint.Enabled
					};

					parentBreakpoints.Add(brPoint);
				}
			}

			// An empty list is stored as null, so a task with no breakpoints in this file carries
			// no breakpoint list at all.
			tk.EditedProperties.Breakpoints = parentBreakpoints.Count > 0 ? parentBreakpoints : null;

			// commit edits to task
			tk.ApplyUserEdits();

			// update parent breakpoints
			tk.ReportBreakpointChanges();
		}

		/// <summary>
		/// Reloads the parameters from the underlying <see langword="Executable"/>.
		/// </summary>
		public void RefreshData(bool final)
		{
			// Parameters are reloaded only for non-final refreshes; a final refresh does nothing.
			if (final) return;

			// The wait cursor is disposed in finally so it is restored even when the reload fails
			// and the error form is shown.
			WaitCursor cursor = new WaitCursor();
			try
			{
                this.setupParametersView.RefreshParameters();
			}
            catch (Exception exc)
			{
                ScriptUtils.ShowErrorForm(exc, this.dataFilesPath, Res.JavaScript.ExceptionWindowTitle, /*loadData: */true);
			}
			finally
			{
				cursor.Dispose();
			}
		}

		
		#region Event Handlers

		/// <summary>
		/// Event handler to forward the JSFileChanged events to any interested sites.
		/// </summary>
		/// <remarks>See <see cref="JavaScriptNode.FileChangedHandler"/>.</remarks>
		private void OnTextFileChanged(object sender, EventArgs e)
		{
            if (this.JSFileChanged != null) this.JSFileChanged(sender, e);
		}
		
		/// <summary>
		/// The CommitHandler will be called when changes need to be 
		/// sent back to the owning <see langword="Executable"/>.
		/// </summary>
		/// <param name="sender">The <see cref="JavaScriptNode"/>.</param>
		/// <param name="finalEventArgs">Whether this is the final edit to the node or not.</param>
		/// <remarks>See <see cref="JavaScriptNode.IsFinalEventArgs.IsFinal"/> and
		/// <see cref="JavaScriptNode.CommitHandler"/>.</remarks>
		private void CommitDataHandler(object sender, JavaScriptNode.IsFinalEventArgs finalEventArgs)
		{
			// A manual commit also refreshes the grid, so values loaded from an imported file
			// become visible.
			CommitData(finalEventArgs.IsFinal);

			if (finalEventArgs.IsManual)
			{
				RefreshGrid();
			}
		}

		#endregion Event Handlers


		/// <summary>
		/// Refreshes the property grid.
		/// </summary>
		public void RefreshGrid()
		{
			propertyGrid1.Refresh();
		}

		#endregion


		#region IDTSTaskUIView interface implementation

		public void OnInitialize(IDTSTaskUIHost treeHost, TreeNode viewNode, object taskHost, object connections)
		{
			// The tree host is stored before the argument checks, so it is kept even if
			// initialization then throws.
			TreeHost = treeHost;

			if (taskHost == null)
			{
				throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
			}
			this.taskHost = ((TaskHost)taskHost);
			if (!(this.taskHost.InnerObject is JavaScriptTask))
			{
				throw new ArgumentException("taskHost", Res.JavaScript.CantInitializeNonTask);
			}

			// Handlers are attached before the node is bound to the grid, so edits made in the
			// grid always reach this view.
			jsNode = new JavaScriptNode(this.taskHost);

			jsNode.CommitHandler += new JavaScriptNode.JSDataChangeHandler(this.CommitDataHandler);
			jsNode.RefreshHandler += new JavaScriptNode.JSDataChangeHandler((object sender, JavaScriptNode.IsFinalEventArgs e) =>
				{
					RefreshData(e.IsFinal);
				});
			jsNode.FileChangedHandler += new JavaScriptNode.FileChangeHandler(this.OnTextFileChanged);

			// Show the properties
			propertyGrid1.LocalizableSelectedObject = jsNode;
		}

		public void OnValidate(ref bool bViewIsValid, ref string reason)
		{
			// no need to do this for now
		}		

		public void OnSelection()
		{
			// no need to do this for now
		}

		public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
		{
			// no need to do this for now
		}

		public void OnCommit(object taskHost)
		{
		}


		#endregion


		#region IDisposable overrides

		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion


		#region Windows Form Designer generated code

		/// <summary>
		/// This method is required for Windows.Forms Designer support
		/// </summary>
		private void InitializeComponent()
		{
            this.propertyGrid1 = new BasePropertyGrid();
            this.SuspendLayout();
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.CommandsVisibleIfAvailable = false;
            this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid1.LocalizableSelectedObject = null;
            this.propertyGrid1.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGrid1.Size = new System.Drawing.Size(357, 376);
            this.propertyGrid1.TabIndex = 0;
            this.propertyGrid1.ToolbarVisible = false;
            // 
            // JavaScriptView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.propertyGrid1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "JavaScriptView";
            this.Size = new System.Drawing.Size(357, 376);
            this.ResumeLayout(false);

		}
		#endregion


		#region DotNet property browser extension classes

		/// <summary>
		/// Property browser node for the JavaScript task.  Implements <see cref="ISelectionNode"/>, which allows it to be bound to the
		/// property grid, and uses localizable attributes for its categories and descriptions.
		/// </summary>
		[HelpContext("http://docs.ssis-help.example/ssis/javascript-task")]
		[Microsoft.DataTransformationServices.Controls.SortProperties("Expression", "PackageConnection", "JavaScriptTask")]
		public class JavaScriptNode : ISelectionNode
		{
			#region Event delegates

			public delegate void JSDataChangeHandler(object sender, JavaScriptNode.IsFinalEventArgs e);
			public delegate void FileChangeHandler(object sender, EventArgs e);

			#endregion


			#region Event handler declarations

			/// <summary>
			/// Raised when the data in the node needs to be sent back to the task.
			/// <seealso cref="JavaScriptNode.IsFinalEventArgs.IsFinal"/>
			/// </summary>
			public event JSDataChangeHandler CommitHandler;

			/// <summary>
			/// Raised when the parameters need to be reloaded after the node's settings changed.
			/// </summary>
			public event JSDataChangeHandler RefreshHandler;

			/// <summary>
			/// Raised when the script may have changed and an open script file needs to be refreshed.
			/// </summary>
			public event FileChangeHandler FileChangedHandler;

			#endregion


			#region Member variables

			/// <summary>
			/// <see cref="TaskHost"/> corresponding to this <see cref="JavaScriptNode"/>.
			/// </summary>
			private readonly TaskHost taskHost;

			/// <summary>
			/// <see cref="JavaScriptTask"/> corresponding to this <see cref="JavaScriptNode"/>.
			/// </summary>
			private readonly JavaScriptTask jsTask;

			/// <summary>
			/// Current script expression.
			/// </summary>
			private string _expression;

			/// <summary>
			/// Current validation expression.
			/// </summary>
			private string _validationExpression;

			/// <summary>
			/// Selected package connection.
			/// </summary>
			private string packageConnection = string.Empty;

			/// <summary>
			/// Selected linked task.
			/// </summary>
			private string javaScriptTask = string.Empty;

			#endregion


			#region Constructor

			/// <summary>
			/// Standard constructor.  Takes <paramref name="taskHost"/> which is the TaskHost corresponding to
			/// the current script task and loads the edited properties of the task.
			/// </summary>
			/// <param name="taskHost">The TaskHost object corresponding to the current script task.</param>
			public JavaScriptNode(TaskHost taskHost)
			{
				this.taskHost = taskHost;
				jsTask = taskHost.InnerObject as JavaScriptTask;

				_expression = jsTask.EditedProperties.Expression;
				_validationExpression = jsTask.EditedProperties.Validation;

				packageConnection = jsTask.EditedProperties.PackageConnection;
				javaScriptTask = jsTask.EditedProperties.JavaScriptLinkedTask;
			}

			#endregion


			#region Methods

			/// <summary>
			/// Called when the user changes the linked task.  Commits the current edits, loads the linked
			/// properties and fires the refresh and file change handlers.
			/// </summary>
			private void RefreshEventsHandler()
			{
				// The script and validation are cleared before the commit, so the task's edited
				// values are emptied and LoadFromTask can fill them from the linked task.
				_expression = string.Empty;
				_validationExpression = string.Empty;

				// commit edits as for CommitHandler case - must commit before changing variables
				CommitHandler?.Invoke(this, new IsFinalEventArgs(false));

				// load undefined proeprties from linked task
				LoadFromTask();

				// reload parameters
				RefreshHandler?.Invoke(this, new IsFinalEventArgs(false));
				
				// fire FileChangedHandler to refresh expression if need
				FileChangedHandler?.Invoke(this, EventArgs.Empty);
			}

			/// <summary>
			/// Loads the linked task properties into the task's edited properties, using the package connections.
			/// </summary>
			private void LoadFromTask()
			{
				// Requires the task host to be sited in the designer; an unsited host has no Site
				// and this line throws.
				IDtsConnectionService service = (IDtsConnectionService)taskHost.Site.GetService(typeof(IDtsConnectionService));
				jsTask.EditedProperties.LoadLinkedProperties(service.GetConnections(), null, true);
			}

			/// <summary>
			/// Called when the user has selected a script file to import.  Clears the linkage and loads the
			/// properties from the selected file.
			/// </summary>
			internal void ImportFileSelected(string projectItemPath)
			{
				// Unlike the linked-task path, the linkage is cleared as well, so the commit below
				// writes an unlinked state before the file's properties are loaded.
				_expression = string.Empty;
			    _validationExpression = string.Empty;
                packageConnection = string.Empty;
                javaScriptTask = string.Empty;

				// commit edits as for CommitHandler case - must commit before changing variables
				CommitHandler?.Invoke(this, new IsFinalEventArgs(false, true));

				// The commit above marks itself manual, so CommitDataHandler also refreshes the
				// grid before the file is loaded.
				jsTask.EditedProperties.LoadUnlinkedProperties(projectItemPath);

				RefreshHandler?.Invoke(this, new IsFinalEventArgs(false));

				// fire FileChangedHandler to refresh expression if need
				FileChangedHandler?.Invoke(this, EventArgs.Empty);
			}

			#endregion


			#region Dot Net property browser

			/// <summary>
			/// Gets or sets the script.
			/// </summary>
			[LocalizablePropertyCategory(typeof(Res.JavaScript), "ScriptCategory")]
			[LocalizablePropertyDescription(typeof(Res.JavaScript), "ExpressionDescription")]
            public string Expression
			{
				get
				{
                    return _expression;
				}
				set
				{
                    _expression = value;
				}
			}

			/// <summary>
			/// Gets the validatetion expression.
			/// </summary>
			[LocalizablePropertyCategory(typeof(Res.JavaScript), "ScriptCategory")]
			[LocalizablePropertyDescription(typeof(Res.JavaScript), "ValidationDescription")]
			public string Validation
			{
				get
				{
					return _validationExpression;
				}
				set
				{
                    // Each change to the validation commits at once and reloads the parameters,
                    // unlike Expression, which is only held in the node until the next commit.
                    _validationExpression = value;

					// commit edits as for CommitHandler case - must commit before changing variables
					CommitHandler?.Invoke(this, new IsFinalEventArgs(false));

					RefreshHandler?.Invoke(this, new IsFinalEventArgs(false));
				}
			}

			/// <summary>
			/// Gets the types of connections that the <see cref="PackageConnection"/>
			/// is allowed to link to.
			/// </summary>
			[Browsable(false)]
			public string[] PkgConnectionType
			{
				get
				{
                    return new[] { "JavaScriptTask" };
				}
			}


			/// <summary>
			/// Gets the <see cref="TaskHost"/> for this task.
			/// A design-time-only item
			/// </summary>
			[Browsable(false)]
			public TaskHost Host
			{
				get
				{
					return taskHost;
				}
			}


			#region Conditional UI Settings implementation

			/// <summary>
			/// GetPropertyOwner can change the behavior of the properties grid
			/// </summary>
			/// <param name="pd"></param>
			/// <returns>The object which owns the property whose PropertyDescriptor is pd.</returns>
			public object GetPropertyOwner(PropertyDescriptor pd)
			{
				//return the class that implements the conditional properties
				return this;
			}

			#endregion Conditional UI Settings implementation

			#region LinkedTaskDialog
			/// <summary>
			/// Skip content is used with the LinkedTaskDialog attribute
			/// </summary>
			[Browsable(false)]
			public object SkipContent
			{
				get
				{
					return jsTask;
				}
			}

			/// <summary>
			/// Validate is used with the LinkedTaskDialog attribute
			/// </summary>
			public bool Validate(object foundContent)
			{
				JavaScriptTask content = (foundContent) as JavaScriptTask;
				// Only tasks that are not themselves linked can be picked, which prevents chains
				// of links. A non-task object throws here because the cast yields null.
				return !content.SavedProperties.IsLinkedToTask;
			}
			#endregion

			#endregion Dot Net property browser


			/// <summary>
			/// Package connection used to locate the linked <see cref="JavaScriptTask"/>.
			/// </summary>
			[TypeConverter(typeof(ConnectionEditor))]
			[Connection("PkgConnectionType")]
			[LocalizablePropertyCategory(typeof(Res.JavaScript), "ScriptCategoryLinked")]
			[LocalizablePropertyDescription(typeof(Res.JavaScript), "PkgConnectionDescription")]
			[RefreshProperties(RefreshProperties.All)]
			public string PackageConnection
			{
				get
				{
					return packageConnection;
				}
				// Changing the connection clears the linked task because a task name found through
				// one connection is not valid for another. Setting the same value keeps the link.
				set
				{
					//if we changed the connection, invalidate the linked task
					if (packageConnection != value)
					{
						packageConnection = value;
						javaScriptTask = string.Empty;
					}
				}
			}

			/// <summary>
			/// Name of another <see cref="JavaScriptTask"/> task, which is used to load additional properties from.
			/// </summary>
			[LinkedTaskDialog("PackageConnection", "JavaScriptTask", typeof(Res.JavaScript), "SkipContent", "Validate")]
			[RefreshProperties(RefreshProperties.All)]
			[Editor(typeof(LinkedTaskEditor), typeof(UITypeEditor))]
			[LocalizablePropertyCategory(typeof(Res.JavaScript), "ScriptCategoryLinked")]
			[LocalizablePropertyDescription(typeof(Res.JavaScript), "JavaScriptLinkDescription")]
			public string JavaScriptTask
			{
				get
				{
					return javaScriptTask;
				}
				// Any assignment, even of the same name, clears the script and validation and
				// reloads them from the linked task.
				set
				{
					javaScriptTask = value;
					RefreshEventsHandler();
				}
			}


			#region Helper class


			/// <summary>
			/// Used to give extra information regarding the chances made to the jsNode, so that it knows whether
			/// this is the final call to commit data, or just a tab refresh, etc.
			/// </summary>
			public class IsFinalEventArgs : EventArgs
			{
				bool _isFinal;
				bool _isManual;

				/// <summary>
				/// IsManual stays false with this constructor.
				/// </summary>
				public IsFinalEventArgs(bool isFinal) { _isFinal = isFinal; }
				public IsFinalEventArgs(bool isFinal, bool isManual) 
				{ 
					_isFinal = isFinal;
					_isManual = isManual;
				}
				public bool IsFinal
				{
					get { return (_isFinal); }
					set { _isFinal = value; }
				}

				public bool IsManual
				{
					get { return (_isManual); }
					set { _isManual = value; }
				}
			}

			#endregion
		}

		#endregion
	}

}
