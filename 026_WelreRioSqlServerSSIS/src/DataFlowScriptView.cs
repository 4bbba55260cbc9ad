/*
 * Shows the script settings of a DataFlowTaskPlus10 task as one page of a task editor.
 * OnInitialize copies the inner ScriptTask's language, entry point and variable lists into a
 * ScriptNode, and the property grid edits that copy. The design button opens the script IDE
 * through the owning DataFlowTaskPlusUI. OnValidate checks the chosen language, and OnCommit
 * writes the copy back to the task. OnInitialize must run first, because validation, commit and
 * the design button all read the node it creates.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.VSTAHosting;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;
using Microsoft.DataTransformationServices.Controls;

namespace WelreRio.SqlServer.SSIS
{
	[HelpContext("sql10.dts.designer.scripttask.script.f1")]
	class DataFlowScriptView : UserControl, IDTSTaskUIView
	{
		#region Variables
		private ScriptNode m_scriptNode;
		private TaskHost m_taskHost;
		private IDTSTaskUIHost m_treeHost;

		/// <summary>
		/// Owner editor that holds the scripting engine and opens the IDE.
		/// </summary>
		private DataFlowTaskPlusUI m_dataFlowTaskUI;

		private Button designScriptButton;
		private LocalizablePropertyGrid propertyGridScript;
#endregion

		#region Constructor
		public DataFlowScriptView(DataFlowTaskPlusUI dataFlowTaskUI)
		{
			m_dataFlowTaskUI = dataFlowTaskUI;
			InitializeComponent();
		}
		#endregion

		#region Events
		/// <summary>
		/// The node keeps the language's internal name, but the task stores its display name, so
		/// the name is mapped back here. The IDE is closed only after the settings are written. If
		/// CloseIDE returns false, a message is shown, but the written values stay in place.
		/// </summary>
		public virtual void OnCommit(object taskHost)
		{
			DataFlowTaskPlus10 df = ((TaskHost)taskHost).InnerObject as DataFlowTaskPlus10;

			((ScriptTask)df.ScriptTask).ScriptLanguage		= VSTAScriptLanguages.GetLanguageInfoByInternalName(m_scriptNode.ScriptLanguage).DisplayName;
			((ScriptTask)df.ScriptTask).EntryPoint			= m_scriptNode.EntryPoint;
			((ScriptTask)df.ScriptTask).ReadOnlyVariables	= m_scriptNode.ReadOnlyVariables;
			((ScriptTask)df.ScriptTask).ReadWriteVariables	= m_scriptNode.ReadWriteVariables;

			if(!((VSTAScriptingEngine)m_dataFlowTaskUI.m_localDT).CloseIDE(true))
			{
				UtilsUI.ShowException(Res.ScriptTaskPlus.MustInitializeToTask);
			}
		}

		public void OnInitialize(IDTSTaskUIHost treeHost, TreeNode viewNode, object taskHost, object connections)
		{
			m_treeHost = treeHost;

			if (taskHost == null)
			{
				throw new System.ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
			}

			m_taskHost = (TaskHost)taskHost;

			// Only this inner type is accepted, because ScriptNode and OnCommit cast its
			// ScriptTask.
			if (!(m_taskHost.InnerObject is DataFlowTaskPlus10))
			{
				throw new System.ArgumentException("taskHost", Res.DataFlowTaskPlus.CantInitializeNonTask);
			}

			// The grid edits the node, not the task, so nothing reaches the task until OnCommit.
			m_scriptNode = new ScriptNode(m_taskHost);
			propertyGridScript.LocalizableSelectedObject = m_scriptNode;
		}

		public virtual void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
		{
		}

		public virtual void OnSelection()
		{
			m_dataFlowTaskUI.ResetShowIDE();
		}

		/// <summary>
		/// The view is invalid for a null, empty or all-whitespace language, or for a name whose
		/// lookup throws UnrecognizedScriptLanguageException. In both cases the host selects this
		/// page so the user sees the failing field. Any other exception from the lookup propagates.
		/// </summary>
		public virtual void OnValidate(ref bool bViewIsValid, ref string reason)
		{
			bViewIsValid = true;
			if (m_scriptNode.ScriptLanguage == null || m_scriptNode.ScriptLanguage.Trim().Length == 0)
			{
				bViewIsValid = false;
				reason = Res.DataFlowTaskPlus.InvalidScriptLanguage;
				m_treeHost.SelectView(this);
				return;
			}
			try
			{
				VSTAScriptLanguages.GetLanguageInfoByInternalName(m_scriptNode.ScriptLanguage);
			}
			catch (UnrecognizedScriptLanguageException)
			{
				bViewIsValid = false;
				reason = Res.DataFlowTaskPlus.InvalidScriptLanguage;
				m_treeHost.SelectView(this);
			}
		}
		#endregion

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(DataFlowScriptView));
			this.designScriptButton = new Button();
			this.propertyGridScript = new LocalizablePropertyGrid();
			this.SuspendLayout();
			// 
			// designScriptButton
			// 
			resources.ApplyResources(this.designScriptButton, "designScriptButton");
			this.designScriptButton.Name = "designScriptButton";
			this.designScriptButton.Click += new System.EventHandler(this.designScriptButton_Click);
			// 
			// propertyGridScript
			// 
			resources.ApplyResources(this.propertyGridScript, "propertyGridScript");
			this.propertyGridScript.CommandsVisibleIfAvailable = false;
			this.propertyGridScript.LocalizableSelectedObject = null;
			this.propertyGridScript.Name = "propertyGridScript";
			this.propertyGridScript.PropertySort = PropertySort.Categorized;
			this.propertyGridScript.ToolbarVisible = false;
			// 
			// DataFlowScriptView
			// 
			this.Controls.Add(this.propertyGridScript);
			this.Controls.Add(this.designScriptButton);
			resources.ApplyResources(this, "$this");
			this.Name = "DataFlowScriptView";
			this.ResumeLayout(false);
		}

		[SortProperties(new string[] { "ScriptLanguage", "EntryPoint" })]
		public class ScriptNode
		{
			#region Variables
			private string	m_entryPoint;
			private string	m_readOnlyVariables;
			private string	m_readWriteVariables;
			private string	m_scriptLanguage;
			private bool	m_languageEnabled;
			#endregion

			#region Constructor
			public ScriptNode(TaskHost taskHost)
			{
				DataFlowTaskPlus10 df = taskHost.InnerObject as DataFlowTaskPlus10;

				// The display name from the task is turned into the internal name, which
				// OnValidate and the design button look up.
				m_scriptLanguage	= VSTAScriptLanguages.GetLanguageInfoByDisplayName(((ScriptTask)df.ScriptTask).ScriptLanguage).InternalName;
				m_entryPoint		= ((ScriptTask)df.ScriptTask).EntryPoint;
				m_readOnlyVariables	= ((ScriptTask)df.ScriptTask).ReadOnlyVariables;
				m_readWriteVariables= ((ScriptTask)df.ScriptTask).ReadWriteVariables;
				// The language stays editable only while no script is loaded; the EnableDisable
				// attribute on ScriptLanguage names this flag.
				m_languageEnabled	= !((ScriptTask)df.ScriptTask).ScriptLoaded;
			}
			#endregion

			#region Properties
			[LocalizablePropertyCategory(typeof(Res.DataFlowTaskPlus), "ScriptCategory")]
			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "EntryPointDesc")]
			public string EntryPoint
			{
				get
				{
					return m_entryPoint;
				}
				set
				{
					m_entryPoint = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.DataFlowTaskPlus), "ScriptCategory")]
			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ReadOnlyVariablesDesc")]
			public string ReadOnlyVariables
			{
				get
				{
					return m_readOnlyVariables;
				}
				set
				{
					m_readOnlyVariables = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.DataFlowTaskPlus), "ScriptCategory")]
			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ReadWriteVariablesDesc")]
			public string ReadWriteVariables
			{
				get
				{
					return m_readWriteVariables;
				}
				set
				{
					m_readWriteVariables = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.DataFlowTaskPlus), "ScriptCategory")]
			[System.ComponentModel.TypeConverter(typeof(ScriptingLanguages))]
			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ScriptLanguageDesc")]
			[EnableDisable("ScriptLanguageEnabled", true)]
			public string ScriptLanguage
			{
				get
				{
					return m_scriptLanguage;
				}
				set
				{
					m_scriptLanguage = value;
				}
			}

			// RefreshProperties.All makes the grid re-read every property when this flag changes,
			// so the enabled state of ScriptLanguage follows it.
			[Browsable(false)]
			[RefreshProperties(RefreshProperties.All)]
			public bool ScriptLanguageEnabled
			{
				get
				{
					return m_languageEnabled;
				}
				set
				{
					m_languageEnabled = value;
				}
			}
			#endregion
		}

		/// <summary>
		/// An unknown language shows an information message, and the IDE is not opened. Otherwise
		/// the owner applies the language and opens the IDE. The language field is then locked and
		/// the grid is refreshed so the lock shows.
		/// </summary>
		private void designScriptButton_Click(object sender, System.EventArgs e)
		{
			VSTAScriptLanguageInfoBasic lib;
			try
			{
				lib = VSTAScriptLanguages.GetLanguageInfoByInternalName(m_scriptNode.ScriptLanguage); 
			}
			catch(UnrecognizedScriptLanguageException ex)
			{
				System.Exception ex2 = new System.ApplicationException(Res.DataFlowTaskPlus.InvalidScriptLanguage, ex);
				UtilsUI.ShowException(ex2, Microsoft.NetEnterpriseServers.ExceptionMessageBoxSymbol.Information);
				return;
			}

			m_dataFlowTaskUI.ApplyChanges(lib);
			// ShowIDE 
			m_dataFlowTaskUI.ShowIDE();

			// Disable Script Language choice
			m_scriptNode.ScriptLanguageEnabled = false;
			propertyGridScript.Refresh();
		}
	}
}
