/*
 * Replaces the stock buttons on a data flow column properties page with two buttons whose pop-up
 * menus add or remove inputs, outputs and columns. The constructor rebuilds the layout, reusing
 * the positions and sizes of the stock controls, which it then removes. Init must run before any
 * menu action, because the handlers rely on the metadata, design-time component and error services
 * it stores. Input changes go to the design-time component first, and the tree is updated only
 * when that call succeeds. Failures are reported through a reflected error-reporting object.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using DataFlowUI = Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// DataFlowColumnPropertiesPageEx is an extension to the column properties page of the data flow component
	/// editor.  The extension replaces the stock buttons with 2 buttons: "Add Input" and "More".  These two
	/// buttons allow the adding or removing of Inputs, Outputs and Columns.
	/// 
	/// This class expects the panel inside of the page and its buttons to be named
	/// the same way they are in the DataFlowComponentUI assembly.
	/// 
	/// </summary>
	internal sealed class DataFlowColumnPropertiesPageEx : DataFlowUI.DataFlowColumnPropertiesPage
	{
		Button m_addInputButton = null;
		Button m_moreButton = null;
		/// <summary>
		/// Both buttons share this menu, and it is cleared and refilled on every click so its items
		/// match the current tree selection.
		/// </summary>
		ContextMenu m_moreMenu;
		IDTSComponentMetaData100 m_metaData;
		IDTSDesigntimeComponent100 m_designTimeComponent;
		IServiceProvider m_serviceProvider;
		IErrorCollectionService m_errorCollectionService;
		/// <summary>
		/// Holds the object returned by UtilsUI.GetErrorReportingServiceType(); its methods are
		/// reached only through reflection in ShowError.
		/// </summary>
		private object m_errorReporterType;

		public DataFlowColumnPropertiesPageEx()
		{
			// The layout is rebuilt here, before Init has supplied any metadata, so this step
			// touches only controls.
			CreateExtensions();
		}

		new public void Init(IDTSComponentMetaData100 metaData, IDTSDesigntimeComponent100 designTimeComponent, IServiceProvider serviceProvider)
		{
			m_metaData = metaData;
			m_designTimeComponent = designTimeComponent;
			m_serviceProvider = serviceProvider;
			m_errorCollectionService = m_serviceProvider.GetService(typeof(IErrorCollectionService)) as IErrorCollectionService;
			m_errorReporterType = UtilsUI.GetErrorReportingServiceType();

			TreeView.Init(metaData, designTimeComponent, serviceProvider);
		}

		private void CreateExtensions()
		{
			//
			// Do UI work - we need to modify a few things
			//

			bool bHasParent = (this.Controls.Count == 1);
			Control.ControlCollection parent = bHasParent ? this.Controls[0].Controls : this.Controls;

			//
			// Resize some controls
			//

			Control cTreeView = parent["m_columnsTreeView"];
			Control cOkButton = parent["m_columnsPageOKButton"];
			Control cNewButton = parent["m_columnsPageNewButton"];
			if (bHasParent)
			{
				Control cCancelButton = parent["m_columnsPageCancelButton"];
				Control cErrOption = parent["m_columnsPageErrorOutputOptions"];
				// Shrinks the error-output control by half the gap between its left edge and the
				// Cancel button's right edge; for example, X 300 and Right 200 narrow it by 50.
				cErrOption.Width -= (cErrOption.Location.X - cCancelButton.Right) / 2;
			}
			// Stretches TreeView down to the bottom of the stock tree view, which is removed
			// below.
			TreeView.Height = cTreeView.Bottom - TreeView.Top;

			// 
			// AddSource Button
			// 

			m_addInputButton = new Button();
			// The new button takes the OK button's anchor, place, size and tab order, so it fills
			// the slot that OK leaves empty.
			m_addInputButton.Anchor = cOkButton.Anchor;
			m_addInputButton.Location = cOkButton.Location;
			m_addInputButton.Size = cOkButton.Size;
			m_addInputButton.TabIndex = cOkButton.TabIndex;
			m_addInputButton.Name = "m_columnsPageAddInputButton";
			m_addInputButton.Text = "Add &Input...";
			m_addInputButton.Click += new EventHandler(AddSourceClick);
			parent.Add(m_addInputButton);

			// 
			// More Button
			// 

			m_moreButton = new Button();
			m_moreButton.Anchor = cNewButton.Anchor;
			m_moreButton.Location = cNewButton.Location;
			m_moreButton.Size = cNewButton.Size;
			m_moreButton.TabIndex = cNewButton.TabIndex;
			m_moreButton.Name = "m_columnsPageMoreButton";
			m_moreButton.Text = "Mor&e...";
			// m_moreMenu is assigned after this handler is attached but before any click can
			// happen, so it is set whenever the lambda runs.
			m_moreButton.Click += new EventHandler((sender,e) =>
			{
				//
				// Show pop up menu
				//

				m_moreMenu.MenuItems.Clear();
				m_moreMenu.MenuItems.Add("Add &Output...").Click += new EventHandler(MenuRename_Click);

				if (TreeView.CanDeleteOutput())
				{
					m_moreMenu.MenuItems.Add("Remove Out&put...").Click += new EventHandler(MenuRenameOutput_Click);
				}

				if (TreeView.CanAddColumn())
				{
					m_moreMenu.MenuItems.Add("&Add Column...").Click += new EventHandler(MenuAdd_Click);
				}

				if (TreeView.CanDeleteColumn())
				{
					m_moreMenu.MenuItems.Add("Remove Co&lumn...").Click += new EventHandler(MenuRemove_Click);
					m_moreMenu.MenuItems.Add("Remove Column&s...").Click += new EventHandler(MenuRemoveAll_Click);
				}

				m_moreMenu.Show(m_moreButton, new System.Drawing.Point(0, m_moreButton.Height));
			});
			parent.Add(m_moreButton);

			// 
			// Main Menu
			// 

			m_moreMenu = new ContextMenu();

			//
			// Get rid of 
			//

			parent.RemoveByKey("m_columnsTreeView");
			// The stock controls are removed only now, because their layout had to be read by key
			// first.
			parent.RemoveByKey("m_columnsPageCancelButton");
			parent.RemoveByKey("m_columnsPageOKButton");
			parent.RemoveByKey("m_columnsPageNewButton");
		}

		private void AddSourceClick(object sender, EventArgs e)
		{
			//
			//Show pop up menu
			//

			m_moreMenu.MenuItems.Clear();
			m_moreMenu.MenuItems.Add("&Add Input...").Click += new EventHandler(MenuAddSource_Click);

			// Remove Input is offered only when the selected node's Tag is an input.
			if (CanDeleteInput())
				m_moreMenu.MenuItems.Add("Re&move Input...").Click += delegate { _DeleteSelectedInput(); };

			m_moreMenu.Show(m_addInputButton, new System.Drawing.Point(0, m_addInputButton.Height));
		}

		private void MenuAddSource_Click(object sender, EventArgs e)
		{
			AddInput();
		}

		private void MenuRename_Click(object sender, EventArgs e)
		{
			TreeView.AddOutput();
		}

		private void MenuRenameOutput_Click(object sender, EventArgs e)
		{
			TreeView.DeleteSelectedOutput();
		}

		private void MenuAdd_Click(object sender, EventArgs e)
		{
			TreeView.AddColumn();
		}

		private void MenuRemove_Click(object sender, EventArgs e)
		{
			TreeView.DeleteSelectedColumn();
		}

		private void MenuRemoveAll_Click(object sender, EventArgs e)
		{
			// Deletes the selected column, then continues while the new selection still has a Tag,
			// clearing columns one after another; the do-while deletes at least once.
			do
			{
				TreeView.DeleteSelectedColumn();
			}
			while (Utils.GetProperty(TreeView.SelectedNode, "Tag") != null);
		}

		private bool CanDeleteInput()
		{
			System.Windows.Forms.TreeNode node = TreeView.SelectedNode;
			IDTSObject100 selectedNode = null;
			
			if (node != null)
				selectedNode = (IDTSObject100) UtilsUI.GetProperty(node, "Tag");

			// Returns false when nothing is selected or when the selected node's Tag is not an
			// IDTSInput100.
			return node != null && selectedNode is IDTSInput100;
		}

		private IDTSInput100 AddInput()
		{
			try
			{
				// Errors are cleared first so ShowError can tell whether this call logged any new
				// messages.
				m_errorCollectionService.ClearErrors();

				IDTSInput100 input = null;

				if (TreeView.SelectedNode != null)
				{
					input = UtilsUI.GetProperty(TreeView.SelectedNode, "Tag") as IDTSInput100;
				}

				// Placement is after the selected input, else after the first input; with no
				// inputs the reference ID stays 0.
				if (input == null && m_metaData.InputCollection.Count > 0)
				{
					input = m_metaData.InputCollection[0];
				}

				int nInputID = 0;

				if (input != null)
				{
					nInputID = input.ID;
				}

				input = m_designTimeComponent.InsertInput(DTSInsertPlacement.IP_AFTER, nInputID);

				// The node type is loaded by reflection from the ScriptTask assembly, and its
				// constructors are chosen by their parameter lists.
				Type treeNodeType = Type.GetType("Microsoft.SqlServer.Dts.Tasks.ScriptTask.TreeViewBuilder+TreeNode,Microsoft.SqlServer.ScriptTask");
				TreeNode inputTreeNode = (TreeNode)treeNodeType.GetConstructor(BindingFlags.Instance | BindingFlags.Public, null, new [] { typeof(IDTSObject100) }, null).Invoke(new object[]{input});

				TreeView.Nodes.Add(inputTreeNode);
				TreeView.SelectedNode = inputTreeNode;

				string inputName = input.Name;

				// A null or blank name falls back to the default input name for the node's
				// caption.
				if (inputName == null || inputName.Trim() == String.Empty)
					inputName = Res.ScriptCommon.DefaultInputName;

				// Build column nodes for input columns
				TreeNode inputColumnsTreeNode = (TreeNode)treeNodeType.GetConstructor(BindingFlags.Instance | BindingFlags.Public, null, new[] { typeof(System.Collections.IEnumerable), typeof(string), typeof(string) }, null).Invoke(new object[]{ input.InputColumnCollection, Res.ScriptCommon.InputColumnsFolderCaption, ScriptTaskColumnContextHelp(input.ID) });
				// Builds the input-columns folder node, whose context-help key comes from the new
				// input's ID, and places it at index 1 among the input node's children.
				inputTreeNode.Nodes.Insert(1, inputColumnsTreeNode);

				inputTreeNode.Text = inputName;
				// Opens the label for editing at once so the user can rename the new input.
				inputTreeNode.BeginEdit();

				return input;
			}
			catch (Exception ex)
			{
				ShowError(ex);
			}

			// Reached only after ShowError has reported a failure.
			return null;
		}

		public void _DeleteSelectedInput()
		{
			System.Windows.Forms.TreeNode node = TreeView.SelectedNode;
			IDTSInput100 inputToDelete = UtilsUI.GetProperty(node, "Tag") as IDTSInput100;

			try
			{
				m_errorCollectionService.ClearErrors();
				if (inputToDelete == null)
				{
					// When no input is selected, an exception carrying help context is raised so
					// it goes through the same reporting path as component failures.
					var appEx = new System.ApplicationException(Res.ScriptCommon.MustSelectAnInputToDelete);
					Microsoft.SqlServer.Management.UI.SqlExceptionMessageBox.SetHelpContext(appEx, typeof(Res.ScriptCommon).FullName, "Microsoft_SqlServer_Dts_Tasks_ScriptCommon_MustSelectAnInputToDelete");
					throw appEx;
				}

				m_designTimeComponent.DeleteInput(inputToDelete.ID);
			}
			catch (Exception e)
			{
				ShowError(e);
				// Returning here keeps the tree node when the component refused the delete.
				return;
			}

			TreeView.Nodes.Remove(node);
		}

		private void ShowError(Exception ex)
		{
			// Messages present in the error collection service are shown together with the
			// exception; otherwise the exception is shown alone.
			if (m_errorCollectionService.GetErrors().Count > 0)
			{
				//someone besides the component has already made a call to the error reporting service so we generate a dialog using 
				//the component's message to the user
				m_errorReporterType.GetType().InvokeMember("ShowErrorWithException", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, m_errorReporterType, new object[] { m_errorCollectionService.GetErrorMessage(), ex });
			}
			else
			{
				//we don't have a user friendly message to report, so we report the exception only
				m_errorReporterType.GetType().InvokeMember("ShowErrorWithException", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, m_errorReporterType, new object[] { ex });
			}
		}

		private string ScriptTaskColumnContextHelp(int inputID)
		{
			// For example, input ID 42 gives "DataFlowTaskEditor_InputColumns_42".
			return "DataFlowTaskEditor_InputColumns_" + inputID.ToString();
		}
	}
}
